/*
 * Renders a server-marked table as a Razor tag helper, combining its captured child content with
 * child controls supplied by a same-ID control in the view model stored in HttpContext.Items.
 * ProcessAsync overlays that control's Visible, Controls and attribute collection, captures the
 * child content, and makes itself the output content. WriteTo writes the captured content first
 * and then each child control, handing each one this tag helper's ViewContext before it renders.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    [HtmlTargetElement("table", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class HtmlTable : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("id")]
        public string ID { get; set; }

        private Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContent InnerHtml;

        [HtmlAttributeName("visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        public List<IHtmlContent> Controls { get; private set; } = new List<IHtmlContent>();

        /// <summary>
        /// Injected by Razor through the ViewContext attribute and passed on to child controls in
        /// WriteTo.
        /// </summary>
        [ViewContext]
        public ViewContext ViewContext { get; set; }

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

            if (!String.IsNullOrWhiteSpace(ID) && mControllerViewModel.AllOfControls.ContainsKey(ID))
            {
                var mControl = (HtmlTable)mControllerViewModel.AllOfControls[ID];
                if (mControl.Visible != Visibility.None)
                {
                    Visible = mControl.Visible;
                }
                // Adopts the stored control's list itself, so the controls it holds are the ones
                // rendered after the child content.
                Controls = mControl.Controls;
                Attributes = mControl.Attributes;
            }

            InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden)
                return;

            writer.Write("<table");
            // The id attribute is written only when ID is non-null.
            if (ID is not null)
                writer.Write(" id=\"{0}\"", encoder.Encode(ID));
            Attributes.WriteTo(writer, encoder);
            writer.Write(">");
            writer.Write(InnerHtml.GetContent(encoder));

            foreach (var mControl in Controls)
            {

                // Reflection looks up a public property named ViewContext on each child; controls
                // without one are written unchanged.
                var mProperty = mControl.GetType().GetProperty("ViewContext");
                if (mProperty != null)
                {
                    mProperty.SetValue(mControl, ViewContext);
                }
                mControl.WriteTo(writer, encoder);
            }
            writer.Write("</table>");
        }
    }
}
