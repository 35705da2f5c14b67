/*
 * Renders a table header as a thead holding a single tr, with the header cells supplied through
 * its child content. Like the cell helper, it merges overrides from a control registered under its
 * ID in the request's view model, captures its children, and sets itself as the output content so
 * WriteTo runs at render time. Its isasc value is not merged from the registered instance, so it
 * comes only from the markup.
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
    /// Matches only as a direct child of NordeLor:Table.
    /// </summary>
    [HtmlTargetElement("NordeLor:TableHeadRow", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:Table")]
    public class TableHeadRow : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        private TagHelperContent InnerHtml;

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public HtmlControls.Visibility Visible { get; set; } = HtmlControls.Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("isasc")]
        public string isasc { get; set; }

        public HtmlControls.HtmlAttributes Attributes { get; private set; } = new HtmlControls.HtmlAttributes();

        /// <summary>
        /// Marks Visible as None so the merge in ProcessAsync ignores it unless it is set again.
        /// </summary>
        public void ResetHtmlContent()
        {
            Visible = HtmlControls.Visibility.None;
        }

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            var controlDic = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            // A blank ID skips the lookup; a registered entry of another type makes the cast
            // throw.
            if (!string.IsNullOrWhiteSpace(ID) && controlDic.AllOfControls.ContainsKey(ID))
            {
                var c = (TableHeadRow)controlDic.AllOfControls[ID];

                if (c.Visible != HtmlControls.Visibility.None) Visible = c.Visible;

                if (c.CssClass != null) CssClass = c.CssClass;

                if (c.Attributes != null) Attributes = c.Attributes;
            }

            // Executing the child content runs the processing of the nested TableHeadCell helpers
            // before this row writes them.
            InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Hidden drops the whole thead together with its cells.
            if (Visible == HtmlControls.Visibility.Hidden) return;

            writer.Write("<thead><tr{0}{1}{2}{3}>",
                string.IsNullOrEmpty(ID) ? "" : string.Format(" id=\"{0}\"", ID),
                string.IsNullOrEmpty(CssClass) ? "" : string.Format(" class=\"{0}\"", CssClass),
                string.IsNullOrEmpty(Attributes.ToString()) ? "" : string.Format(" {0}", Attributes.ToString()),
                string.IsNullOrEmpty(isasc) ? "" : string.Format(" isasc=\"{0}\"", isasc));

            // GetContent turns the captured cells into a string with the given encoder and places
            // them inside the tr.
            if (InnerHtml != null) writer.Write(InnerHtml.GetContent(encoder));

            writer.Write("</tr></thead>");
        }
    }
}
