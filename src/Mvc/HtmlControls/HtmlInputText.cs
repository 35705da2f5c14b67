/*
 * Renders a server-marked text input as a Razor tag helper, overlaying markup values with those of
 * a same-ID control in the view model stored in HttpContext.Items. ProcessAsync parses the style
 * attribute into Style. It then copies from the stored control each of Visible, Disabled, Value
 * and CssClass that the control has set, merges its style entries and adopts its attribute
 * collection. The instance then becomes the output content, so WriteTo produces the final tag.
 * ResetHtmlContent puts Visible and Disabled into None, which the overlay skips, so a reset
 * control only overrides what is later assigned to it.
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
    [HtmlTargetElement("input", TagStructure = TagStructure.WithoutEndTag, Attributes = "[runat='server'],[type=text]")]
    public  class HtmlInputText : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("id")]
        public string ID { get; set; }

        [HtmlAttributeName("class")]
        public string CssClass { get; set; }

        //hack: cannot figure out how this style attribute is bined to the TagHelper.
        [HtmlAttributeName("style")]
        public string _Style { get; set; }

        [HtmlAttributeName("value")]
        public string Value { get; set; }

        [HtmlAttributeName("visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        /// <summary>
        /// Bound from an attribute named Disabled; True renders disabled="disabled", while False
        /// and None omit it.
        /// </summary>
        [HtmlAttributeName("Disabled")]
        public TrueOrFalse Disabled { get; set; } = TrueOrFalse.False;

        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
        public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
            Disabled = TrueOrFalse.None;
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
                // Same parsing as the other controls: ';' separates declarations and only the
                // first ':' splits the name from the value.
                foreach (var mStyleAttr in mStyle.Split(";", StringSplitOptions.RemoveEmptyEntries))
                {
                    var mSplit = mStyleAttr.Split(":", 2, StringSplitOptions.RemoveEmptyEntries);
                    if (mSplit.Length == 2)
                        Style[mSplit[0]] = mSplit[1];
                }
            }

            // A blank ID, or one absent from AllOfControls, leaves the markup values as they are;
            // a present entry must be an HtmlInputText or the cast throws.
            if (!String.IsNullOrWhiteSpace(ID) && mControllerViewModel.AllOfControls.ContainsKey(ID))
            {
                var mControl = (HtmlInputText)mControllerViewModel.AllOfControls[ID];
                if (mControl.Visible != Visibility.None)
                    Visible = mControl.Visible;
                if (mControl.Disabled != TrueOrFalse.None)
                    Disabled = mControl.Disabled;
                if (mControl.Value is not null)
                    Value = mControl.Value;
                if (mControl.CssClass is not null)
                    CssClass = mControl.CssClass;
                // Incoming style entries overwrite markup entries of the same name and add the
                // rest.
                Style.Combine(mControl.Style);
                Attributes = mControl.Attributes;
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden)
                return;

            writer.Write("<input id=\"{0}\" type=\"text\"{1}", encoder.Encode(ID ?? String.Empty), (Disabled == TrueOrFalse.True) ? " disabled=\"disabled\"" : "");
            Style.WriteTo(writer, encoder);
            Attributes.WriteTo(writer, encoder);
            // An empty CssClass writes no class attribute at all.
            if (!String.IsNullOrEmpty(CssClass))
            {
                writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));
            }
            if (Value is not null)
            {
                writer.Write(" value=\"{0}\"", encoder.Encode(Value));
            }
            writer.Write(" />");
        }

    }
}
