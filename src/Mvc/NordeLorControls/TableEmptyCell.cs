/*
 * Renders a single table cell for an empty-row element: ProcessAsync merges settings from a
 * control stored in the request's view model under the same ID, captures the child markup and
 * defers rendering to WriteTo. WriteTo writes a <td> with optional id, class and column span. The
 * column span is taken from a column count another control leaves in ViewData. The cell body is
 * either the encoded Text or the captured child markup.
 */
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Mvc.HtmlControls;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:TableEmptyCell", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:TableEmptyRow")]
    public class TableEmptyCell : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        TagHelperContent InnerHtml;

        [HtmlAttributeName("ID")]
        public string ID { get; set; }


        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }
        
        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        [HtmlAttributeName("IsAutoColumnSpan")]
        public TrueOrFalse IsAutoColumnSpan { get; set; } = TrueOrFalse.False;

        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
            // Resetting marks both settings as unset (None), so ProcessAsync will not copy them
            // over the markup's values.
            this.IsAutoColumnSpan = TrueOrFalse.None;
        }

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(string.Empty, TagMode.SelfClosing);

            var vmodel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrWhiteSpace(ID) && vmodel.AllOfControls.ContainsKey(ID))
            {
                var control = (TableEmptyCell)vmodel.AllOfControls[ID];

                if (control.Visible != Visibility.None)
                {
                    this.Visible = control.Visible;
                }

                if (control.CssClass != null)
                {
                    this.CssClass = control.CssClass;
                }

                if (control.Text != null)
                {
                    this.Text = control.Text;
                }
                
                // None means the stored control left the column-span choice open, so the markup's
                // value is kept.
                if (control.IsAutoColumnSpan != TrueOrFalse.None)
                {
                    this.IsAutoColumnSpan = control.IsAutoColumnSpan;
                }
            }

            this.InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            // Only False omits colspan, so True and None both add it. The count is inserted as it
            // stands, and a missing ViewData key gives colspan="".
            writer.Write("<td{0}{1}{2}>",
                string.IsNullOrEmpty(ID) ? "" : $@" id=""{encoder.Encode(ID)}""",
                string.IsNullOrEmpty(CssClass) ? "" : $@" class=""{encoder.Encode(CssClass)}""",
                IsAutoColumnSpan == TrueOrFalse.False ? "" : $@" colspan=""{ViewContext.ViewData["_welmevex_platform_table_head_count_columns_"]}""");

            // Any non-null Text, even an empty string, replaces the child markup. Text is
            // HTML-encoded, while the child markup is written as already-rendered HTML.
            if (this.Text != null)
            {
                encoder.Encode(writer, this.Text);
            }
            else if (this.InnerHtml != null)
            {
                writer.Write(this.InnerHtml.GetContent(encoder));
            }

            writer.Write("</td>");
        }
    }
}
