/*
 * Renders a server-marked label as a Razor tag helper, filling it from the markup, a same-ID
 * control in the view model stored in HttpContext.Items, and the element's own child content.
 * ProcessAsync parses the style attribute and overlays the stored control's Visible, CssClass,
 * style entries, attribute collection and child Controls. It then synchronously captures the
 * rendered child content before making itself the output content. WriteTo uses the InnerHtml
 * string when it is set; otherwise it writes the captured child content followed by each control
 * in Controls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    [HtmlTargetElement("label", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class HtmlLable : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("id")]
        public string ID { get; set; }

        /// <summary>
        /// Bound from an attribute named CssClass, not class, and written out as the class
        /// attribute.
        /// </summary>
        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        //hack: cannot figure out how this style attribute is bined to the TagHelper.
        [HtmlAttributeName("style")]
        public string _Style { get; set; }

        //hack: cannot figure out how the innerHTML/innerText gets binded to the TagHelper
        private Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContent _InnerHtml;
        /// <summary>
        /// Not bound to any attribute; when set, it is written verbatim without encoding and
        /// replaces the captured content and Controls.
        /// </summary>
        public string InnerHtml { get; set; }

        [HtmlAttributeName("visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
        public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();
        public List<IHtmlContent> Controls { get; private set; } = new List<IHtmlContent>();

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            //get from HttpContext
            var mControllerViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            //get 'style' attribute because it automatically gets binded to _Style
            if (context.AllAttributes.ContainsName("style"))
            {
                var mStyle = context.AllAttributes["style"].Value.ToString();
                foreach (var mStyleAttr in mStyle.Split(";", StringSplitOptions.RemoveEmptyEntries))
                {
                    var mSplit = mStyleAttr.Split(":", 2, StringSplitOptions.RemoveEmptyEntries);
                    // Declarations without a ':' are skipped, e.g. 'bold' in 'color:red;bold'.
                    if (mSplit.Length < 2)
                        continue;
                    Style[mSplit[0]] = mSplit[1];
                }
            }

            if (!String.IsNullOrWhiteSpace(ID) && mControllerViewModel.AllOfControls.ContainsKey(ID))
            {
                var mControl = (HtmlLable)mControllerViewModel.AllOfControls[ID];
                if (mControl.Visible != Visibility.None)
                    Visible = mControl.Visible;
                if (mControl.CssClass is not null)
                    CssClass = mControl.CssClass;
                Attributes = mControl.Attributes;
                Style.Combine(mControl.Style);
                // Adopts the stored control's list itself, so children added to it in code render
                // inside this label.
                Controls = mControl.Controls;
            }

            // Captured after the overlay and kept for WriteTo, which runs later when the output
            // content is written.
            _InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden)
                return;

            writer.Write("<label id=\"{0}\"", encoder.Encode(ID ?? String.Empty));
            Style.WriteTo(writer, encoder);
            if (!String.IsNullOrEmpty(CssClass))
            {
                writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));
            }
            Attributes.WriteTo(writer, encoder);
            writer.Write(">");
            if (InnerHtml != null)
            {
                writer.Write(InnerHtml);
            }
            else
            {
                // Captured child content comes first, then each child control writes itself with
                // the same encoder.
                if (_InnerHtml != null)
                {
                    writer.Write(_InnerHtml.GetContent(encoder));
                }

                foreach (var mControl in Controls)
                {
                    mControl.WriteTo(writer, encoder);
                }
            }
            writer.Write("</label>");
        }
    }
}
