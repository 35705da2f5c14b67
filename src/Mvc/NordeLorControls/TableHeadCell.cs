/*
 * Renders one header cell of a NordeLor table as a th element. During tag-helper processing it
 * looks up a control instance registered under the same ID in the request's view model and merges
 * that instance's property values into its own. It then captures its child content and hands
 * itself to the output as the content to render. At render time WriteTo emits the markup and adds
 * one to a column counter in ViewData. ProcessAsync must run before WriteTo, because WriteTo reads
 * the merged values and the captured content.
 */
using WelmeVex.Platform.Common;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    /// <summary>
    /// Matches only when nested directly inside NordeLor:TableHeadRow, whose captured child content
    /// is where this cell's output ends up.
    /// </summary>
    [HtmlTargetElement("NordeLor:TableHeadCell", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:TableHeadRow")]
    public class TableHeadCell : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// Child markup captured in ProcessAsync; written only when Text is null.
        /// </summary>
        private TagHelperContent InnerHtml;

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public HtmlControls.Visibility Visible { get; set; } = HtmlControls.Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        [HtmlAttributeName("ToolTip")]
        public string ToolTip { get; set; }

        [HtmlAttributeName("col")]
        public string col { get; set; }

        public HtmlControls.HtmlAttributes Attributes { get; private set; } = new HtmlControls.HtmlAttributes();

        /// <summary>
        /// Sets Visible to None, the value ProcessAsync skips when merging, so a reset registered
        /// instance overrides only the properties set on it afterwards.
        /// </summary>
        public void ResetHtmlContent()
        {
            Visible = HtmlControls.Visibility.None;
        }

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // An empty tag name drops the element's own tags, so only the content set below is
            // rendered.
            output.Reinitialize("", TagMode.SelfClosing);

            var controlDic = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            // The view model is dereferenced only when ID is non-blank. The registered entry must
            // be a TableHeadCell or the cast throws, and its null or None values leave the
            // markup's values in place.
            if (!string.IsNullOrWhiteSpace(ID) && controlDic.AllOfControls.ContainsKey(ID))
            {
                var c = (TableHeadCell)controlDic.AllOfControls[ID];

                if (c.Visible != HtmlControls.Visibility.None) Visible = c.Visible;

                if (c.CssClass != null) CssClass = c.CssClass;

                if (c.Text != null) Text = c.Text;

                if (c.ToolTip != null) ToolTip = c.ToolTip;

                if (c.Attributes != null) Attributes = c.Attributes;

                if (c.col != null) col = c.col;
            }

            // Blocks on child rendering so InnerHtml is ready before WriteTo can run.
            InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Only Hidden suppresses output; None still renders.
            if (Visible == HtmlControls.Visibility.Hidden) return;

            // The counter must already hold a boxed int, or the unboxing cast throws. Each
            // rendered cell adds one, so three visible cells raise 0 to 3.
            ViewContext.ViewData["_welmevex_platform_table_head_count_columns_"] = ((int)ViewContext.ViewData["_welmevex_platform_table_head_count_columns_"]) + 1;

            writer.Write("<th{0}{1}{2}{3}{4}>",
                string.IsNullOrEmpty(ID) ? "" : string.Format(" id=\"{0}\"", ID),
                string.IsNullOrEmpty(CssClass) ? "" : string.Format(" class=\"{0}\"", CssClass),
                string.IsNullOrEmpty(ToolTip) ? "" : string.Format(" title=\"{0}\"", ToolTip),
                string.IsNullOrEmpty(Attributes.ToString()) ? "" : string.Format(" {0}", Attributes.ToString()),
                string.IsNullOrEmpty(col) ? "" : string.Format(" col=\"{0}\"", col));

            // A non-null Text, even an empty one, replaces the captured child content entirely.
            if (Text != null) writer.Write(Text);
            else if (InnerHtml != null) writer.Write(InnerHtml.GetContent(encoder));

            writer.Write("</th>");
        }
    }
}
