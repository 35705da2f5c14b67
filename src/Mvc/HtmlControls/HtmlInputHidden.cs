/*
 * Renders an input marked runat='server' with type=hidden as a Razor tag helper, overlaying the
 * markup's values with those of a same-ID control held in the view model stored in
 * HttpContext.Items. ProcessAsync parses the style attribute into Style. When ID names an entry in
 * AllOfControls, it then copies that control's Visible and Value where set, merges its style
 * entries and adopts its attribute collection. The instance then becomes the output content, so
 * the final tag comes from WriteTo. ResetHtmlContent puts Visible into None, which the overlay
 * skips.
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
    /// <summary>
    /// Both attributes are required, so only input elements carrying runat='server' and type=hidden
    /// are handled here.
    /// </summary>
    [HtmlTargetElement("input", TagStructure = TagStructure.WithoutEndTag, Attributes = "[runat='server'],[type=hidden]")]
    public  class HtmlInputHidden : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("id")]
        public string ID { get; set; }

        //hack: cannot figure out how this style attribute is bined to the TagHelper.
        [HtmlAttributeName("style")]
        public string _Style { get; set; }

        [HtmlAttributeName("value")]
        public string Value { get; set; }

        [HtmlAttributeName("visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
        public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // An empty tag name drops the element Razor would write, leaving only the content set
            // below.
            output.Reinitialize("", TagMode.SelfClosing);

            //get from HttpContext
            var mControllerViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            //get 'style' attribute because it automatically gets binded to _Style
            if (context.AllAttributes.ContainsName("style"))
            {
                var mStyle = context.AllAttributes["style"].Value.ToString();
                // Splits declarations on ';' and each one on its first ':', e.g.
                // 'color:red;background:url(a:b)' gives color=red and background=url(a:b); pieces
                // without a colon are skipped and nothing is trimmed.
                foreach (var mStyleAttr in mStyle.Split(";", StringSplitOptions.RemoveEmptyEntries))
                {
                    var mSplit = mStyleAttr.Split(":", 2, StringSplitOptions.RemoveEmptyEntries);
                    if (mSplit.Length == 2)
                        Style[mSplit[0]] = mSplit[1];
                }
            }

            if (!String.IsNullOrWhiteSpace(ID) && mControllerViewModel.AllOfControls.ContainsKey(ID))
            {
                var mControl = (HtmlInputHidden)mControllerViewModel.AllOfControls[ID];
                if (mControl.Visible != Visibility.None)
                    Visible = mControl.Visible;
                if (mControl.Value is not null)
                    Value = mControl.Value;
                Style.Combine(mControl.Style);
                // Assigns the stored control's collection itself, so both instances share one
                // attribute set.
                Attributes = mControl.Attributes;
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Only Hidden suppresses output; Visible and None both render.
            if (Visible == Visibility.Hidden)
                return;

            // The id attribute is always written, empty when ID is null, followed by style, the
            // extra attributes and value.
            writer.Write("<input id=\"{0}\" type=\"hidden\"", encoder.Encode(ID ?? String.Empty));
            Style.WriteTo(writer, encoder);
            Attributes.WriteTo(writer, encoder);
            if (Value is not null)
            {
                writer.Write(" value=\"{0}\"", encoder.Encode(Value));
            }
            writer.Write(" />");
        }

    }
}
