/*
 * Renders one segment of a group button as a div with a span. When it is a button, it renders an
 * empty div with class gbtn_b_bt instead. The tag is matched only inside NordeLor:GroupButton.
 * ProcessAsync merges overrides from an instance registered under the same ID and sets the item
 * itself as the output content. At write time the item takes its CSS class from the GroupButton
 * stored in ViewData, using that parent's current DivCssClass, which depends on the item's
 * position.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    /// <summary>
    /// Matched only inside NordeLor:GroupButton.
    /// </summary>
    [HtmlTargetElement("NordeLor:GroupButtonItem", TagStructure = TagStructure.NormalOrSelfClosing, 
                        ParentTag = "NordeLor:GroupButton")]
    public class GroupButtonItem : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region HTML Attributes

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        [HtmlAttributeName("ImageUrl")]
        public string ImageUrl { get; set; }

        [HtmlAttributeName("TextWeight")]
        public ControlTextWeight TextWeight { get; set; } = ControlTextWeight.Normal;

        /// <summary>
        /// Has no initializer, so it starts as the enum default. WriteTo renders a text segment for
        /// False or None and an empty button div for anything else.
        /// </summary>
        [HtmlAttributeName("IsButton")]
        public TrueOrFalse IsButton { get; set; }

        #endregion

        #region HTML Control Methods


        public void ResetHtmlContent()
        {
            //Reset Attribute
            Visible = Visibility.None;
            TextWeight = ControlTextWeight.None;
            IsButton = TrueOrFalse.None;
        }
        #endregion

        #region TagHelper Methods

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing); //태그 이름 재정의

            CCControllerViewModel viewModel = (CCControllerViewModel)
            HttpContextHelper.HttpContext.Items[Consts._welmevex_platform_view_model_];

            // Uses IsNullOrWhiteSpace, so an ID made only of spaces skips the merge; otherwise the
            // merge rule matches the parent's.
            if (!string.IsNullOrWhiteSpace(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                var item = (GroupButtonItem)viewModel.AllOfControls[ID];

                if (item.Visible != Visibility.None) Visible = item.Visible;

                if (item.CssClass != null) CssClass = item.CssClass;
                if (item.Text != null) Text = item.Text;
                if (item.ImageUrl != null) ImageUrl = item.ImageUrl;
                if (item.TextWeight != ControlTextWeight.None) TextWeight = item.TextWeight;
                if (item.IsButton != TrueOrFalse.None) IsButton = item.IsButton;
            }

            // The item itself is the content, so WriteTo runs when the output is written.
            output.Content.SetHtmlContent(this); //태그 안의 HTML 콘텐츠
            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) return;

            // When a parent is published, its DivCssClass replaces any CssClass from the markup or
            // the merge.
            if (ViewContext.ViewData[GroupButton._welmevex_platform_group_button_parent_] != null)
            {
                var parent = (GroupButton)ViewContext.ViewData[GroupButton._welmevex_platform_group_button_parent_];
                CssClass = parent.DivCssClass;
            }

            if (IsButton == TrueOrFalse.False || IsButton == TrueOrFalse.None)
            {
                // The fallback applies only to null. An empty string is written as class="".
                if (CssClass == null)
                {
                    CssClass = "gbtn_b_l";
                    // ID is written as given, so a null ID produces id="".
                    writer.Write(string.Format("<div id=\"{0}\" class=\"{1}\"><span>", ID, CssClass));
                }

                else
                {
                    writer.Write(string.Format("<div id=\"{0}\" class=\"{1}\"><span>", ID, CssClass));
                }

                if (!string.IsNullOrWhiteSpace(ImageUrl))
                {
                    // The image goes inside the span, before the text.
                    writer.Write(string.Format("<img align=\"absmiddle\" src=\"{0}\" alt=\"\" />", ImageUrl));
                }

                // Bold wraps Text in <b>. Any other weight writes Text as is.
                writer.Write(string.Format("{0}</span></div>",
                    TextWeight == ControlTextWeight.Bold ? string.Format("<b>{0}</b>", Text) : Text));
            }

            else
            {
                // Button mode ignores Text, ImageUrl and CssClass.
                writer.Write(string.Format("<div id=\"{0}\" class=\"gbtn_b_bt\"></div>", ID));
            }
        }
        #endregion
    }
}
