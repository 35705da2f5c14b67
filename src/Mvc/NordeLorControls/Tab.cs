/*
 * Renders a NordeLor:Tab element as a list of tabs taken from inline child content and from the
 * Items collection. A stored control with the same ID in the request's view model can replace that
 * collection. Selection lives on the collection, and the selection properties delegate to it.
 * Before writing any tab, WriteTo places a counter starting at 0 and the selected index in
 * ViewData, so the inline tabs and the collection tabs written after them share that state.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:Tab", Attributes = "[runat='server']", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class Tab : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region < Public Property > 필드 - 일반 태그

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        public TabItems Items { get; set; } = new TabItems();

        /// <summary>
        /// Selection attributes set from markup write into the current Items. If ProcessAsync then
        /// swaps in a stored control's collection, the stored selection replaces them.
        /// </summary>
        [HtmlAttributeName("SelectedIndex")]
        public int SelectedIndex
        {
            get { return Items.SelectedIndex; }
            set { Items.SelectedIndex = value; }
        }

        [HtmlAttributeName("SelectedKey")]
        public string SelectedKey
        {
            get { return Items.SelectedKey; }
            set { Items.SelectedKey = value; }
        }

        [HtmlAttributeName("SelectedText")]
        public string SelectedText
        {
            get { return Items.SelectedText; }
            set { Items.SelectedText = value; }
        }

        public TabItem SelectedItem
        {
            get { return Items.SelectedItem; }
        }

        #endregion

        #region < Public Const > 필드 - 내부적으로 사용되는 뷰 컨텍스트 키

        // 뷰에서 TagHelperContext 접근(Items)이 불가능으로 문제 우회용
        public const string ViewContextKey_CurrentIndexTabItem = "_welmevex_platform_current_index_tab_item_";
        /// <summary>
        /// Key under which WriteTo stores SelectedIndex for the tabs it writes.
        /// </summary>
        public const string ViewContextKey_SelectedIndexTab = "_welmevex_platform_selected_index_tab_";

        #endregion

        #region < Public Method > 메서드 - 기본 HTML 콘텐츠

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
        }

        #endregion

        #region < Core Method > 메서드 - ASP.NET Core

        [ViewContext]
        public ViewContext ViewContext { get; set; }
        private TagHelperContent InnerHtml;

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(string.Empty, TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"]; // ViewModel에 추가된 컨트롤 정보를 가져옵니다.

            // ViewModel 이 존재하고 ID 로 찾아진 컨트롤이라면
            if (ID != null && viewModel.AllOfControls.ContainsKey(ID))
            {
                Tab findControl = (Tab)viewModel.AllOfControls[ID]; // ID로 ViewModel에 추가된 컨트롤 정보를 가져옵니다.

                if (findControl.Visible != Visibility.None)
                {
                    Visible = findControl.Visible;
                }

                if (findControl.CssClass != null)
                {
                    CssClass = findControl.CssClass;
                }

                Items = findControl.Items;
            }
            // Inline child tabs are executed here. Their markup is written later, when WriteTo
            // calls GetContent after setting up ViewData.
            InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        #endregion

        #region < IHtmlContent > 메서드 - ASP.NET Core

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) return;

            // WriteTo uses ViewContext without a null check, so it must have been injected before
            // rendering.
            writer.Write("<div" + (string.IsNullOrEmpty(ID) ? "" : " id=\"" + encoder.Encode(ID) + "\"") + " class=\"bz_tab" + (string.IsNullOrWhiteSpace(CssClass) ? "" : " " + encoder.Encode(CssClass)) + "\"><ul>");

            // 뷰에서 TagHelperContext 접근(Items)이 불가능으로 ViewContext.ViewData 이용해야함
            ViewContext.ViewData[ViewContextKey_CurrentIndexTabItem] = 0;
            // 뷰에서 TagHelperContext 접근(Items)이 불가능으로 ViewContext.ViewData 이용해야함
            ViewContext.ViewData[ViewContextKey_SelectedIndexTab] = SelectedIndex;

            // The ViewData values are set before this line, so the inline tabs and then the
            // collection tabs see counter 0 and the selected index. Inline tabs come first in the
            // list.
            if (InnerHtml != null) writer.Write(InnerHtml.GetContent(encoder));

            for (int i = 0; i < Items.Count; i++)
            {
                // Each collection tab is given this helper's ViewContext so that it shares the
                // same ViewData as the inline tabs.
                Items[i].ViewContext = this.ViewContext;
                Items[i].WriteTo(writer, encoder);
            }

            writer.Write("</ul></div>");
        }

        #endregion
    }
}
