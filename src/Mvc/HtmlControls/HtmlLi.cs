/*
 * Renders a server-marked list item as a Razor tag helper, combining markup attributes, a same-ID
 * control from the view model in HttpContext.Items, and the element's child content. ProcessAsync
 * parses the style attribute and copies every markup attribute not matched by mRegex_Attributes
 * into Attributes. It then overlays the stored control's Visible, CssClass, Mode, style entries,
 * attribute collection and Controls. Child content is captured last; WriteTo writes it and falls
 * back to Controls only when none was captured. Because the overlay replaces Attributes, the
 * copied markup attributes survive only when no stored control matches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    [HtmlTargetElement("li", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class HtmlLi : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        /// <summary>
        /// Written out as the mode attribute; the overlay copies it from the stored control when
        /// that value is non-null.
        /// </summary>
        [HtmlAttributeName("Mode")]
        public string Mode { get; set; }

        [HtmlAttributeName("class")]
        public string CssClass { get; set; }

        //hack: cannot figure out how this style attribute is bined to the TagHelper.
        [HtmlAttributeName("style")]
        public string _Style { get; set; }

        //hack: cannot figure out how the innerHTML/innerText gets binded to the TagHelper
        private Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContent _InnerHtml;
        public string InnerHtml { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
        public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();
        public List<IHtmlContent> Controls { get; private set; } = new List<IHtmlContent>();

        /// <summary>
        /// Unanchored and case-insensitive, so it matches any name containing one of the words,
        /// e.g. 'data-id' or 'width', and those attributes are not copied below.
        /// </summary>
        private static Regex mRegex_Attributes = new Regex("id|mode|visible|class|style", RegexOptions.IgnoreCase | RegexOptions.Compiled);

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
                    if (mSplit.Length == 2)
                        Style[mSplit[0]] = mSplit[1];
                }
            }

            foreach (var mAttribute in context.AllAttributes)
            {
                if (!mRegex_Attributes.IsMatch(mAttribute.Name))
                    Attributes[mAttribute.Name] = mAttribute.Value?.ToString() ?? String.Empty;
            }

            if (!String.IsNullOrWhiteSpace(ID) && mControllerViewModel.AllOfControls.ContainsKey(ID))
            {
                var mControl = (HtmlLi)mControllerViewModel.AllOfControls[ID];
                if (mControl.Visible != Visibility.None)
                    Visible = mControl.Visible;
                if (mControl.CssClass is not null)
                    CssClass = mControl.CssClass;
                if (mControl.Mode is not null)
                    Mode = mControl.Mode;
                // Replaces the collection filled above with the stored control's own instance.
                Attributes = mControl.Attributes;
                Style.Combine(mControl.Style);
                Controls = mControl.Controls;
            }

            _InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden)
                return;

            // The id and mode attributes are always written, each empty when its property is null.
            writer.Write("<li id=\"{0}\" mode=\"{1}\"", encoder.Encode(ID ?? String.Empty), encoder.Encode(Mode ?? String.Empty));
            if (!String.IsNullOrEmpty(CssClass))
            {
                writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));
            }
            Style.WriteTo(writer, encoder);
            Attributes.WriteTo(writer, encoder);
            writer.Write(">");
            // Controls render only when no child content was captured; the two are never both
            // written.
            if (_InnerHtml != null)
            {
                writer.Write(_InnerHtml.GetContent(encoder));
            }
            else
            {
                foreach (var mControl in Controls)
                {
                    mControl.WriteTo(writer, encoder);
                }
            }
            writer.Write("</li>");
        }
    }
}
