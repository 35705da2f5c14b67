/*
 * Renders one entry of a context menu and is matched only inside a NordeLor:ContextMenu tag.
 * ProcessAsync merges Visible and Text from a control with the same ID in the request's view
 * model, then defers output to WriteTo. WriteTo writes a menuItem div around the HTML-encoded
 * text.
 */
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:ContextMenuItem", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:ContextMenu")]
    public class ContextMenuItem : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("Text")]
        public string Text { get; set; }
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        /// <summary>
        /// Extra attributes that WriteTo writes into the opening menuItem div.
        /// </summary>
        private HtmlAttributes Attributes = new HtmlAttributes();

        /// <summary>
        /// Sets Visible to None so that a stored copy of this item does not override the markup's
        /// Visible during the merge.
        /// </summary>
        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            // Only Visible and Text are merged; a stored None or null leaves the markup value in
            // place.
            if (!string.IsNullOrEmpty(this.ID) && viewModel.AllOfControls.ContainsKey(this.ID))
            {
                ContextMenuItem _control = (ContextMenuItem)viewModel.AllOfControls[this.ID];

                if (_control.Visible != Visibility.None)
                {
                    this.Visible = _control.Visible;
                }

                if (_control.Text != null)
                {
                    this.Text = _control.Text;
                }
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            // The opening tag is left open so that Attributes can add to it before the closing '>'
            // in the next write.
            writer.Write(string.Format("<div id=\"{0}\" class=\"menuItem\"", this.ID));

            this.Attributes.WriteTo(writer, encoder);

            // A null Text gives an empty inner div, because string.Format writes null as empty.
            writer.Write(string.Format("><div>{0}</div></div>",
                this.Text == null ? null : encoder.Encode(this.Text)
            ));
        }
    }
}
