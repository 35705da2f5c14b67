/*
 * Tag helper for `<NordeLor:Button runat="server">` that renders a button as a div wrapping a
 * span. ProcessAsync parses the markup style attribute into Style. If code-behind registered a
 * Button under the same ID, it then overlays every property that code set, replaces Attributes and
 * merges in the code-behind Style. WriteTo maps Size and Theme to a base CSS class, then writes
 * the id, classes, attributes, onclick handler and style, followed by optional bold markup, an
 * image and the text.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using System;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Microsoft.AspNetCore.Html;
using System.IO;
using System.Text.Encodings.Web;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:Button", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class Button : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region Properties

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("Size")]
        public ControlSize Size { get; set; } = ControlSize.Medium;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        /// <summary>
        /// Extra attributes written as raw text into the div tag; ProcessAsync replaces this
        /// collection with the code-behind control's.
        /// </summary>
        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        /// <summary>
        /// Inline styles parsed from the markup style attribute and later combined with the
        /// code-behind control's styles.
        /// </summary>
        public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();

        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        [HtmlAttributeName("Theme")]
        public ControlTheme Theme { get; set; } = ControlTheme.Normal;

        [HtmlAttributeName("TextWeight")]
        public ControlTextWeight TextWeight { get; set; } = ControlTextWeight.Normal;

        [HtmlAttributeName("TextColor")]
        public string TextColor { get; set; }

        [HtmlAttributeName("ImageUrl")]
        public string ImageUrl { get; set; }

        [HtmlAttributeName("OnClickEvent")]
        public string OnClickEvent { get; set; }

        #endregion

        #region Interface： IResetHtmlContent

        /// <summary>
        /// None marks each of these as unset, so ProcessAsync keeps the markup value unless
        /// code-behind assigns one; the string properties use their default null as the unset
        /// marker.
        /// </summary>
        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
            Size = ControlSize.None;
            Theme = ControlTheme.None;
            TextWeight = ControlTextWeight.None;
        }
        #endregion

        #region TagHelper

        public override System.Threading.Tasks.Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(string.Empty, TagMode.SelfClosing);

            var viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            // Parsed before the code-behind overlay, so markup styles are already in Style when
            // the code-behind Style is combined into it.
            if (context.AllAttributes.ContainsName("style"))
            {
                var styleParam = context.AllAttributes["style"].Value.ToString();

                char[] splitChars = { ':' };
                // Declarations are split on ';' with empty pieces dropped, then each is split on
                // its first ':' only, so "background:url(a:b)" keeps "url(a:b)" as its value.
                // Names and values are not trimmed: "color:red; width:10px" gives the keys "color"
                // and " width".
                foreach (var param in styleParam.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var data = param.Split(splitChars, 2, StringSplitOptions.RemoveEmptyEntries);
                    // A declaration with no ':' or with an empty side, such as "color:" or ":red",
                    // leaves a single piece and is skipped.
                    if (data.Length < 2)
                    {
                        continue;
                    }
                    Style[data[0]] = data[1];
                }
            }

            // Code-behind values override the markup only where they differ from the unset markers
            // (None or null).
            if (!string.IsNullOrEmpty(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                var control = (Button)viewModel.AllOfControls[ID];
                if (control.Visible != Visibility.None)
                {
                    Visible = control.Visible;
                }
                if (control.CssClass != null)
                {
                    CssClass = control.CssClass;
                }
                if (control.Size != ControlSize.None)
                {
                    Size = control.Size;
                }
                if (control.Theme != ControlTheme.None)
                {
                    Theme = control.Theme;
                }
                if (control.Text != null)
                {
                    Text = control.Text;
                }
                if (control.TextWeight != ControlTextWeight.None)
                {
                    TextWeight = control.TextWeight;
                }
                if (control.TextColor != null)
                {
                    TextColor = control.TextColor;
                }
                if (control.ImageUrl != null)
                {
                    ImageUrl = control.ImageUrl;
                }
                if (control.OnClickEvent != null)
                {
                    OnClickEvent = control.OnClickEvent;
                }
                Attributes = control.Attributes;
                Style.Combine(control.Style);
            }
            // WriteTo runs when the tag output is written.
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Only Hidden suppresses output; None renders like Visible.
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            // Size and Theme pick the base class. A pair not listed, such as Small with Blue, or a
            // None size leaves it empty, so only CssClass applies. For example, Medium with Blue
            // and CssClass "wide" gives class="btn_m_b wide".
            string cssClass = "";
            switch (Size)
            {
                case ControlSize.Small:
                    switch (Theme)
                    {
                        case ControlTheme.Normal:
                            cssClass = "btn_s_n";
                            break;
                        case ControlTheme.OverRedText:
                            cssClass = "btn_s_rt";
                            break;
                        case ControlTheme.Convex:
                            cssClass = "btn_s_c";
                            break;
                        case ControlTheme.ConvexOverRedBack:
                            cssClass = "btn_s_r";
                            break;
                        case ControlTheme.Black:
                            cssClass = "btn_s_b";
                            break;
                        case ControlTheme.ConvexNo:
                            cssClass = "btn_convexno";
                            break;
                    }
                    break;
                case ControlSize.Medium:
                    switch (Theme)
                    {
                        case ControlTheme.Normal:
                            cssClass = "btn_m_n";
                            break;
                        case ControlTheme.Blue:
                            cssClass = "btn_m_b";
                            break;
                        case ControlTheme.Red:
                            cssClass = "btn_m_r";
                            break;
                        case ControlTheme.ConvexNo:
                            cssClass = "btn_convexno";
                            break;
                    }
                    break;
                case ControlSize.Big:
                    switch (Theme)
                    {
                        case ControlTheme.Normal:
                            cssClass = "btn_b_n";
                            break;
                        case ControlTheme.OverRed:
                            cssClass = "btn_b_r";
                            break;
                        case ControlTheme.Blue:
                            cssClass = "btn_b_b";
                            break;
                        case ControlTheme.Red:
                            cssClass = "btn_b_rb";
                            break;
                        case ControlTheme.ConvexNo:
                            cssClass = "btn_convexno";
                            break;
                    }
                    break;
            }

            // Placeholders in order: id when set, base class, user CssClass after a space, raw
            // Attributes text, onclick when set. The tag is left open with a trailing space so
            // Style.WriteTo can add to it before '>'.
            writer.Write(String.Format("<div{0} class=\"{1}{2}\"{3}{4} ",
                                        String.IsNullOrEmpty(ID) ? "" : String.Format(" id=\"{0}\"", encoder.Encode(ID)),
                                        cssClass,
                                        String.IsNullOrWhiteSpace(CssClass) ? "" : " " + encoder.Encode(CssClass),
                                        Attributes.ToString(),
                                        String.IsNullOrEmpty(OnClickEvent) ? "" : String.Format(" onclick=\"{0}\"", encoder.Encode(OnClickEvent))
                                        )
                        );
            Style.WriteTo(writer, encoder);
            writer.Write(">");

            // A TextColor becomes an inline color on the span; otherwise the span has no style.
            writer.Write(String.IsNullOrWhiteSpace(TextColor) ? "<span>" : String.Format("<span style=\"color:{0}\">", encoder.Encode(TextColor)));
            if (TextWeight == ControlTextWeight.Bold) writer.Write("<b>");
            // The image repeats Text as its alt and title.
            if (!String.IsNullOrWhiteSpace(ImageUrl))
                writer.Write(String.Format("<img align=\"absmiddle\" style=\"cursor:pointer;\" src=\"{0}\" alt=\"{1}\" title=\"{1}\" />", encoder.Encode(ImageUrl), encoder.Encode(Text ?? string.Empty)));
            // With ConvexNo the text is not shown, so only the image and its alt/title remain.
            if (Theme != ControlTheme.ConvexNo) writer.Write(encoder.Encode(Text ?? string.Empty));
            if (TextWeight == ControlTextWeight.Bold) writer.Write("</b>");

            writer.Write("</span>");

            writer.Write("</div>");
        }
        #endregion
    }
}
