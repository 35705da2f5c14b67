/*
 * Tag helper for `<NordeLor:ContentTitle runat="server">` that renders a titled section: a title
 * row with an icon and the encoded Text, a right-hand area holding the tag's child content, and a
 * bottom bar. ProcessAsync overlays the Visible, CssClass and Text that code-behind set on a
 * control registered under the same ID, then captures the child content for WriteTo.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System;
using System.IO;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:ContentTitle", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class ContentTitle : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region Properties

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        /// <summary>
        /// Child content captured in ProcessAsync and written raw into the rightcontent div.
        /// </summary>
        private Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContent InnerHtml;
        #endregion

        #region Interface： IResetHtmlContent

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
        }
        #endregion

        #region TagHelper

        public override System.Threading.Tasks.Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(string.Empty, TagMode.SelfClosing);

            var viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            // Code-behind values override the markup only where set; Visible None and null strings
            // count as unset.
            if (!string.IsNullOrEmpty(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                var control = (ContentTitle)viewModel.AllOfControls[ID];
                if (control.Visible != Visibility.None)
                {
                    Visible = control.Visible;
                }
                if (control.CssClass != null)
                {
                    CssClass = control.CssClass;
                }
                if (control.Text != null)
                {
                    Text = control.Text;
                }
            }

            // Captured synchronously before output.Content is replaced by this control.
            InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, System.Text.Encodings.Web.HtmlEncoder encoder)
        {
            // Only Hidden suppresses output; None renders like Visible.
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            // CssClass is appended after bz_contenttitle with a space, so "wide" gives
            // class="bz_contenttitle wide"; a null Text leaves the span empty.
            writer.Write(String.Format("<div{0} class=\"bz_contenttitle{1}\">"
                           + "<div class=\"title\">"
                           + "<div class=\"text\"><img src=\"/common/controlimgs/contenttitle/tack.png?ver=1\" /><span>{2}</span></div>"
                           + "<div class=\"titlebar\"></div>"
                           + "</div>"
                           + "<div class=\"rightcontent\">",
                           String.IsNullOrEmpty(this.ID) ? "" : String.Format(" id=\"{0}\"", encoder.Encode(this.ID)),
                           String.IsNullOrEmpty(this.CssClass) ? "" : String.Format(" {0}", encoder.Encode(this.CssClass)),
                           encoder.Encode(this.Text ?? string.Empty)
                        )
                        );

            //Inner Html
            if (this.InnerHtml != null)
            {
                writer.Write(this.InnerHtml.GetContent(encoder));
            }
            // Closes the rightcontent div; the outer div closes after the bottom bar.
            writer.Write("</div>");
            writer.Write("<div class=\"bottombar\"></div>");

            writer.Write("</div>");
        }
        #endregion
    }
}
