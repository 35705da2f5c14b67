/*
 * Renders an asp:RadioButtonList as a one-row table with one cell per radio item, taking items
 * from both the ListItem children in the markup and the Items collection. ProcessAsync drops the
 * element's tag, overlays state from the same-ID list in the request's view model, taking its
 * Items and Attributes by reference, and captures the child content. WriteTo publishes the list
 * and a running item index in ViewData; each RadioButtonListItem reads them to build its id and
 * decide whether it is checked, then advances the index.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
    [HtmlTargetElement("asp:RadioButtonList", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class RadioButtonList : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        public RadioButtonList()
        {
        }

        /// <summary>
        /// ViewData keys through which items find the list being rendered and the index to give the
        /// next item.
        /// </summary>
        public const string ViewContextKey_RadioButtonList = "_welmevex_platform_radio_button_list_";
        public const string ViewContextKey_RadioButtonListCurrentIndexItem = "_welmevex_platform_radio_button_list_current_index_item_";

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        /// <summary>
        /// -1 means no index is selected; the merge in ProcessAsync copies only other values.
        /// </summary>
        [HtmlAttributeName("SelectedIndex")]
        public int SelectedIndex { get; set; } = -1;

        [HtmlAttributeName("SelectedValue")]
        public string SelectedValue { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        public RadioButtonListItems Items { get; private set; } = new RadioButtonListItems();

        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        private TagHelperContent InnerHtml;

        public void ResetHtmlContent()
        {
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
                var control = (RadioButtonList)viewModel.AllOfControls[ID];
                if (control.Visible != Visibility.None) this.Visible = control.Visible;
                if (control.CssClass != null) this.CssClass = control.CssClass;
                if (control.SelectedIndex != -1) this.SelectedIndex = control.SelectedIndex;
                if (control.SelectedValue != null) this.SelectedValue = control.SelectedValue;
                this.Attributes = control.Attributes;
                this.Items = control.Items;
            }

            InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) return;

            writer.Write("<table");
            if (this.ID != null) writer.Write(" id=\"{0}\"", encoder.Encode(this.ID));
            if (this.CssClass != null) writer.Write(" class=\"{0}\"", encoder.Encode(this.CssClass));
            writer.Write("><tbody><tr>");

            // These entries must be set before the child content is written, because the ListItem
            // children's WriteTo runs inside GetContent and reads them. Example: two markup items
            // get indexes 0 and 1, and a code-added item then gets 2.
            this.ViewContext.ViewData[ViewContextKey_RadioButtonList] = this;
            this.ViewContext.ViewData[ViewContextKey_RadioButtonListCurrentIndexItem] = 0;//index
            writer.Write(InnerHtml?.GetContent(encoder));

            foreach (var li in Items)
            {
                // Code-added items got no ViewContext from the view, so the list hands its own to
                // each one before it writes.
                li.ViewContext = this.ViewContext;
                li.WriteTo(writer, encoder);
            }

            writer.Write("</tr></tbody></table>");
        }
    }
}
