/*
 * Renders a server-side list box as a div that holds a titled header and a ul with one li per
 * item. ListBox and ListBoxItem each replace their tag with themselves as HTML content, so their
 * markup is written later, when WriteTo runs. A ListBox with an ID first takes values from the
 * control of the same ID in the request's CCControllerViewModel, which lets controller code
 * override attributes and supply items. Item indexes come from a ViewData counter: ListBox resets
 * it to 0, and each rendered item reads it and then increments it.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{

    [HtmlTargetElement("NordeLor:ListBox", TagStructure = TagStructure.NormalOrSelfClosing , Attributes = "[runat='server']")]
    public class ListBox : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// ViewData key for the running item index. ListBox.WriteTo sets it, and each
        /// ListBoxItem.WriteTo reads it and advances it.
        /// </summary>
        public const string ViewContextKey_ListBoxCurrentIndexItem = "_welmevex_platform_list_box_current_index_item_";

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }
        [HtmlAttributeName("Title")]
        public string Title { get; set; }
        [HtmlAttributeName("Count")]
        public string Count { get; set; }

        private TagHelperContent InnerHtml;

        /// <summary>
        /// Items built in code. When a matching control exists, ProcessAsync replaces this list
        /// with that control's list instead of copying it.
        /// </summary>
        public ListBoxItems Items { get; set; } = new ListBoxItems();

        public void ResetHtmlContent() { Visible = Visibility.None; }

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            // 생성된 컨트롤 가져옴 : 탭헬퍼 생성되는 시점의 뷰 컨텍스트 아이템컬렉션에는 만들어둔 컨트롤이 없음
            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items[CCControllerViewModel.ViewContextKey];
            // The matching control's values win only where they are non-null, and Visible only
            // where it isn't Empty, so attributes the controller leaves unset keep their markup
            // values.
            if (!string.IsNullOrEmpty(this.ID) && viewModel.AllOfControls.ContainsKey(this.ID))
            {
                var control = (ListBox)viewModel.AllOfControls[this.ID];
                if (control.Visible != Visibility.Empty) { this.Visible = control.Visible; }
                if (control.CssClass != null) { this.CssClass = control.CssClass; }
                if (control.Title != null) { this.Title = control.Title; }
                if (control.Count != null) { this.Count = control.Count; }
                this.Items = control.Items;
            }

            // Child tags are processed here; the captured content is written by WriteTo after the
            // header.
            InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Only Hidden suppresses output; every other value, including the None set by
            // ResetHtmlContent, still renders.
            if (Visible == Visibility.Hidden) { return; }
            writer.Write(
                    string.Format(@"<div id=""{0}"" class=""lb_m{3}""><div id=""dl_bt""><span id=""s_lb"">{1}{2}</span></div><div class=""dl_al""><ul>"
                    , this.ID
                    , encoder.Encode(this.Title ?? "")
                    , string.IsNullOrEmpty(this.Count) ? "" : string.Format(@"<span class=""count"">{0}</span>", encoder.Encode(this.Count))
                    , string.IsNullOrWhiteSpace(this.CssClass) ? "" : " " + this.CssClass
                )
                );
            // The counter is reset before the inner markup is written, so markup items are
            // numbered from 0 and code items continue after them. For example, two markup items
            // get 0 and 1, and one code item then gets 2.
            ViewContext.ViewData[ViewContextKey_ListBoxCurrentIndexItem] = 0;
            if (InnerHtml != null) { writer.Write(this.InnerHtml.GetContent(encoder)); }

            for (int i= 0; i< Items.Count; i++) 
            {
                // Items built in code have no injected ViewContext, and their WriteTo needs one to
                // read the shared index.
                Items[i].ViewContext = this.ViewContext;
                Items[i].WriteTo(writer, encoder);
            }
            writer.Write("</ul></div></div>");
        }
    }
    
    /// <summary>
    /// Only valid inside NordeLor:ListBox. It never looks up an ID-matched control, so its values
    /// come from markup or from code.
    /// </summary>
    [HtmlTargetElement("NordeLor:ListBoxItem", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:ListBox")]
    public class ListBoxItem : TagHelper, IHtmlContent, IResetHtmlContent
    {
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("Key")]
        public string Key { get; set; }
        [HtmlAttributeName("Key2")]
        public string Key2 { get; set; }
        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        public void ResetHtmlContent() { Visible = Visibility.None; }

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) { return; }

            // Unboxes the counter set by the enclosing ListBox; if ViewData holds no value under
            // this key, the cast to int throws.
            int ListBoxCurrentIndexItem = (int)ViewContext.ViewData[ListBox.ViewContextKey_ListBoxCurrentIndexItem];

            writer.Write(
                    string.Format(
                        @"<li class=""cli"" index=""{0}"" key=""{1}"" key2=""{2}"">{3}</li>"
                    , ListBoxCurrentIndexItem
                    , encoder.Encode(this.Key ?? "")
                    , encoder.Encode(this.Key2 ?? "")
                    , encoder.Encode(this.Text ?? "")
                    )
                );

            // Hidden items return before this point, so they take no index and the visible items
            // are numbered without gaps.
            ViewContext.ViewData[ListBox.ViewContextKey_ListBoxCurrentIndexItem] = ListBoxCurrentIndexItem+1;
        }
    }

    public class ListBoxItems : List<ListBoxItem>
    {
    }
}
