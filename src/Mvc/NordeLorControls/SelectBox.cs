/*
 * Renders a NordeLor:SelectBox element as a custom drop-down: a header showing the selected item,
 * a button, and a popup list. Items come from inline SelectBoxItem children and from the Items
 * collection. A same-ID control stored in the request's view model can replace that collection
 * wholesale. Selection state lives on Items, and the selection properties here only delegate to
 * it. WriteTo numbers every written item through a counter kept in ViewData, so inline children
 * are numbered first and collection items continue after them.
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
    [HtmlTargetElement("NordeLor:SelectBox", Attributes = "[runat='server']", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class SelectBox : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region < Public Property > 필드 - 일반 태그

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        public SelectBoxItems Items { get; set; } = new SelectBoxItems();

        /// <summary>
        /// Because the selection is stored on Items, a SelectedIndex set from markup is lost when
        /// ProcessAsync swaps in a stored control's collection.
        /// </summary>
        [HtmlAttributeName("SelectedIndex")]
        public int SelectedIndex
        {
            get { return Items.SelectedIndex; }
            set { Items.SelectedIndex = value; }
        }

        public string SelectedKey
        {
            get { return Items.SelectedKey; }
            set { Items.SelectedKey = value; }
        }

        public string SelectedKey2
        {
            get { return Items.SelectedKey2; }
            set { Items.SelectedKey2 = value; }
        }

        public string SelectedText
        {
            get { return Items.SelectedText; }
            set { Items.SelectedText = value; }
        }

        public SelectBoxItem SelectedItem
        {
            get { return Items.SelectedItem; }
        }

        #endregion

        #region < Public Const > 필드 - 내부적으로 사용되는 뷰 컨텍스트 키

        /// <summary>
        /// Key of the shared item counter in ViewData. Each SelectBoxItem reads it as its own index
        /// and stores it back incremented.
        /// </summary>
        public const string ViewContextKey_SelectBoxCurrentIndexItem = "_welmevex_platform_select_box_current_index_item_"; // 뷰에서 TagHelperContext 접근(Items)이 불가능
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

            if (!string.IsNullOrEmpty(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                // ViewModel 이 존재하고 ID 로 찾아진 컨트롤이라면
                SelectBox findControl = (SelectBox)viewModel.AllOfControls[ID]; // ID로 ViewModel에 추가된 컨트롤 정보를 가져옵니다.

                if (findControl.Visible != Visibility.None)
                {
                    Visible = findControl.Visible;
                }

                if (findControl.ID != null)
                {
                    ID = findControl.ID;
                }

                if (findControl.CssClass != null)
                {
                    CssClass = findControl.CssClass;
                }

                Items = findControl.Items;
            }

            // This runs the inline items' ProcessAsync now. Their WriteTo runs later, when WriteTo
            // calls GetContent.
            InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        #endregion

        #region < IHtmlContent > 메서드 - ASP.NET Core

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) return;

            // The counter is reset before the inline content is written, because writing that
            // content runs each inline item's WriteTo, which takes and advances the counter.
            if (ViewContext != null) ViewContext.ViewData[ViewContextKey_SelectBoxCurrentIndexItem] = 0;
            string innerHtml = InnerHtml != null ? InnerHtml.GetContent(encoder) : null;
            // After the inline items are written, the counter holds how many were written, with
            // hidden ones skipped. That count offsets the collection's SelectedIndex. Example: two
            // inline items and SelectedIndex 1 give selectedindex="3". A negative index is written
            // unchanged.
            int inlineCount = ViewContext != null && ViewContext.ViewData[ViewContextKey_SelectBoxCurrentIndexItem] is int count ? count : 0;

            writer.Write("<div" + (string.IsNullOrEmpty(ID) ? "" : " id=\"" + encoder.Encode(ID) + "\"") + " class=\"sb_m" + (string.IsNullOrWhiteSpace(CssClass) ? "" : " " + encoder.Encode(CssClass)) + "\" selectedindex=\"" + (SelectedIndex < 0 ? SelectedIndex : SelectedIndex + inlineCount) + "\" selectedkey=\"" + encoder.Encode(SelectedKey ?? "") + "\" selectedkey2=\"" + encoder.Encode(SelectedKey2 ?? "") + "\" selectedtext=\"" + encoder.Encode(SelectedText ?? "") + "\">");
            // When Items is empty, SelectedItem is a shared blank item whose flags default to
            // False, and SelectedText is empty, so the header shows nothing.
            writer.Write("<div class=\"sb_m_l\"><span>" + (SelectedItem.IsBoxColor == TrueOrFalse.True ? "<div class=\"sb_boxcolor\" style=\"background-color:#" + encoder.Encode(SelectedItem.BoxColor ?? "") + ";\"></div> " : "") + (SelectedItem.IsItemImage == TrueOrFalse.True ? "<img align=\"absmiddle\" src=\"" + encoder.Encode(SelectedItem.ImageUrl ?? "") + "\" />" : "") + encoder.Encode(SelectedText ?? "") + "</span></div>");
            writer.Write("<div class=\"sb_m_bt\"><span></span></div>");
            writer.Write("<div class=\"sb_popup\">");

            writer.Write("<ul>");

            if (innerHtml != null) writer.Write(innerHtml);

            for (int i = 0; i < Items.Count; i++)
            {
                // Collection items built with Add have no injected ViewContext. Without this
                // assignment, their WriteTo could not reach the counter.
                Items[i].ViewContext = this.ViewContext;
                Items[i].WriteTo(writer, encoder);
            }

            writer.Write("</ul>");

            writer.Write("</div>");
            writer.Write("</div>");
        }

        #endregion
    }
}
