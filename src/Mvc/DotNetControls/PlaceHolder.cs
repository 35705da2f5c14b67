/*
 * Renders an asp:PlaceHolder with no markup of its own: its output is the view's child content
 * followed by each control in Controls. ProcessAsync removes the element's tag, takes Visible and
 * the Controls collection from the same-ID PlaceHolder in the request's view model, captures the
 * child content and sets itself as the output content. WriteTo then writes the child content and
 * the controls in that order.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
    [HtmlTargetElement("asp:PlaceHolder", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class PlaceHolder : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        private TagHelperContent InnerHtml;

        public HtmlControls.HtmlControls Controls { get; private set; }

        public PlaceHolder()
        {
            this.Controls = new HtmlControls.HtmlControls(this);
        }

        public void ResetHtmlContent()
        {
            // None is skipped by the merge in ProcessAsync, so a reset instance leaves the
            // markup's Visible in place.
            this.Visible = Visibility.None;
        }

        /// <summary>
        /// 하위 Controls에 ViewContext를 재할당해준다
        /// </summary>
        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(tagName: "", tagMode: TagMode.SelfClosing);

            var viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrWhiteSpace(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                var control = (PlaceHolder)viewModel.AllOfControls[ID];
                if (control.Visible != Visibility.None) this.Visible = control.Visible;
                // Controls is taken by reference, so controls the controller added to its instance
                // render here and this instance's own collection is dropped.
                this.Controls = control.Controls;
            }

            InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) return;
            //단순 wrapper

            writer.Write(InnerHtml?.GetContent(encoder));

            foreach (IHtmlContent control in Controls)
            {
                // Controls created outside the view receive no injected ViewContext, so one is
                // assigned by reflection when the control exposes a public ViewContext property,
                // before it writes.
                var prop = control.GetType().GetProperty("ViewContext");
                if (prop != null)
                {
                    prop.SetValue(control, this.ViewContext);
                }
                control.WriteTo(writer, encoder);
            }
        }
    }
}
