/*
 * Renders one tab entry of a NordeLor:Tab as an li element holding its text in a span.
 * ProcessAsync first overlays settings from the control registered under the same ID in the
 * request's view model, then hands itself to the output as content. The markup is written later,
 * in WriteTo, which uses a running item index and the selected index kept in ViewData to decide
 * which entry gets the " over" class.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Razor.TagHelpers;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.Text.Encodings.Web;
using System.IO;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:TabItem", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:Tab")]
    public class TabItem : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("ID")]
        public string? ID { get; set; }

        [HtmlAttributeName("CssClass")]
        public string? CssClass { get; set; }

        [HtmlAttributeName("Key")]
        public string? Key { get; set; }

        [HtmlAttributeName("Text")]
        public string? Text { get; set; }

        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
        }

        [ViewContext]
        public ViewContext? ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // An empty tag name drops the tag's own element, so the only markup is what WriteTo
            // writes.
            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel ccViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"]!;
            // Only set values override the markup attributes: null strings and a Visible of
            // Default are skipped.
            if (!string.IsNullOrWhiteSpace(ID) && ccViewModel.AllOfControls.ContainsKey(ID))
            {
                TabItem item = (TabItem)ccViewModel.AllOfControls[ID];
                if (item.Visible != Visibility.Default) this.Visible = item.Visible;
                if (item.CssClass != null) this.CssClass = item.CssClass;
                if (item.Key != null) this.Key = item.Key;
                if (item.Text != null) this.Text = item.Text;
            }

            // Passing the item itself defers writing until the content is rendered, which calls
            // WriteTo.
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Hidden items return before the counter is advanced, so they use up no index.
            if (this.Visible == Visibility.Hidden) return;

            // Both entries must already hold ints; unboxing a missing entry throws. If the
            // selected index is 1, the first item rendered sees 0 and the second sees 1 and gets "
            // over".
            int _welmevex_platform_current_index_tab_item_ = (int)ViewContext!.ViewData["_welmevex_platform_current_index_tab_item_"]!;
            int _welmevex_platform_selected_index_tab_ = (int)ViewContext!.ViewData["_welmevex_platform_selected_index_tab_"]!;

            writer.Write($"<li id=\"{encoder.Encode(ID ?? "")}\" class=\"{encoder.Encode(CssClass ?? "")}{(_welmevex_platform_current_index_tab_item_ == _welmevex_platform_selected_index_tab_ ? " over" : "")}\" key=\"{encoder.Encode(Key ?? "")}\"><span>{encoder.Encode(Text ?? "")}</span></li>");

            // Advancing the shared counter gives the next sibling its position.
            ViewContext!.ViewData["_welmevex_platform_current_index_tab_item_"] = _welmevex_platform_current_index_tab_item_ + 1;
        }
    }
}
