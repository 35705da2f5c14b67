/*
 * Renders a server-marked span as a Razor tag helper whose text and attributes can be set through
 * a same-ID control in the view model stored in HttpContext.Items. ProcessAsync overlays that
 * control's Visible and InnerText, adopts its attribute collection, then captures the child
 * content and makes itself the output content. WriteTo writes the id, the attributes and, as the
 * body, only InnerText.
 */
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    [HtmlTargetElement("span", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class HtmlSpan : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        private Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContent InnerHtml;
        /// <summary>
        /// Not bound to markup; it is HTML-encoded on output, e.g. '&lt;b&gt;' becomes
        /// '&amp;lt;b&amp;gt;'.
        /// </summary>
        public string InnerText { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            //get from HttpContext
            var mControllerViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            // No style or class handling here; only Visible, InnerText and Attributes come from
            // the stored control.
            if (!String.IsNullOrWhiteSpace(ID) && mControllerViewModel.AllOfControls.ContainsKey(ID))
            {
                var mControl = (HtmlSpan)mControllerViewModel.AllOfControls[ID];
                if (mControl.Visible != Visibility.None)
                {
                    Visible = mControl.Visible;
                }
                if (mControl.InnerText is not null)
                {
                    InnerText = mControl.InnerText;
                }
                Attributes = mControl.Attributes;
            }

            InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Only Hidden suppresses the span; None renders like Visible.
            if (Visible == Visibility.Hidden)
                return;

            writer.Write("<span id=\"{0}\"", encoder.Encode(ID ?? String.Empty));
            Attributes.WriteTo(writer, encoder);
            writer.Write(">");
            // A null InnerText gives an empty span.
            if (InnerText != null)
            {
                writer.Write(encoder.Encode(InnerText));
            }
            writer.Write("</span>");
        }
    }
}
