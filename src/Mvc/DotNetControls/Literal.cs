/*
 * Renders an asp:Literal element that has runat='server' as bare text with no tag of its own.
 * ProcessAsync drops the element's tag and copies Visible and Text from the same-ID control
 * registered in the request's view model. It then captures the child content and sets itself as
 * the output content, so WriteTo produces the final text.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
    [HtmlTargetElement("asp:Literal", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class Literal : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        /// <summary>
        /// Holds the child content captured in ProcessAsync; WriteTo falls back to it only when
        /// Text is empty.
        /// </summary>
        private TagHelperContent InnerHtml;

        public void ResetHtmlContent()
        {
            // None is the unset marker that the merge in ProcessAsync skips, so a reset instance
            // registered in the view model leaves the markup's Visible in place.
            this.Visible = Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(tagName: "", tagMode: TagMode.SelfClosing);

            var viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrEmpty(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                var control = (Literal)viewModel.AllOfControls[ID];
                if (control.Visible != Visibility.None) this.Visible = control.Visible;
                if (control.Text != null) this.Text = control.Text;
            }

            InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) return;

            // A non-empty Text replaces the child content and is written without encoding.
            // Example: Text "Hi" with child content "x" writes Hi; empty Text writes x.
            if (string.IsNullOrEmpty(this.Text))
                writer.Write(InnerHtml?.GetContent(encoder));
            else
                writer.Write(this.Text);
        }
    }
}
