/*
 * Renders an asp:MobileButton as a div holding three spans, with the button text in the middle
 * one. ProcessAsync strips the element's tag and overlays Visible, CssClass and Text from the
 * same-ID control in the request's view model. It then sets the instance as the output content so
 * that WriteTo emits the markup.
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
    /// <summary>
    /// WithoutEndTag means the element never has child content, so ProcessAsync does not read any.
    /// </summary>
    [HtmlTargetElement("asp:MobileButton", TagStructure = TagStructure.WithoutEndTag, Attributes = "[runat='server']")]
    public class MobileButton : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        public void ResetHtmlContent()
        {
            // None is skipped by the merge in ProcessAsync, so a reset instance does not override
            // the markup's Visible.
            this.Visible = Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(tagName: "", tagMode: TagMode.SelfClosing);

            var viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrWhiteSpace(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                var control = (MobileButton)viewModel.AllOfControls[ID];
                if (control.Visible != Visibility.None) this.Visible = control.Visible;
                if (control.CssClass != null) this.CssClass = control.CssClass;
                if (control.Text != null) this.Text = control.Text;
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) return;

            // Example: ID "btn", CssClass "big", Text "Go" writes a div with id btn and class big
            // around the spans hb-l, hb-c holding Go, and hb-r; an empty CssClass omits the class
            // attribute.
            writer.Write("<div id=\"{0}\"", encoder.Encode(this.ID ?? string.Empty));
            if (!string.IsNullOrEmpty(this.CssClass)) writer.Write(" class=\"{0}\"", encoder.Encode(this.CssClass));
            writer.Write(">");
            writer.Write("<span class='hb-l'></span>");
            // Text is written without encoding, so markup in it renders as HTML, unlike ID and
            // CssClass.
            writer.Write("<span class='hb-c'>{0}</span>", this.Text);
            writer.Write("<span class='hb-r'></span>");
            writer.Write("</div>");
        }
    }
}
