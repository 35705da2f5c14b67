/*
 * Renders a row of segmented buttons inside one div whose base CSS class comes from Size and
 * Theme. ProcessAsync merges overrides from a registered instance with the same ID and captures
 * the rendered child tags. WriteTo writes the div, then the captured children, then each entry in
 * Items. Before the items are written it stores itself in ViewData under a shared key and changes
 * DivCssClass for each position. GroupButtonItem.WriteTo reads that value as its own class, so the
 * parent and item work through this shared state.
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
    [HtmlTargetElement("NordeLor:GroupButton", TagStructure = TagStructure.NormalOrSelfClosing, 
                        Attributes = "[runat='server']")]
    public class GroupButton : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region HTML Attributes

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("Size")]
        public ControlSize Size { get; set; } = ControlSize.Medium;

        [HtmlAttributeName("Theme")]
        public ControlTheme Theme { get; set; } = ControlTheme.Normal;

        public GroupButtonItems Items { get; private set; } = new GroupButtonItems();

        #endregion

        #region HTML Control Methods

        /// <summary>
        /// Child markup captured in ProcessAsync; null if WriteTo runs without ProcessAsync.
        /// </summary>
        private TagHelperContent InnerHtml;

        /// <summary>
        /// None marks a value as unset for the merge, and ProcessAsync turns a Visible of None back
        /// into Visible.
        /// </summary>
        public void ResetHtmlContent()
        {
            //Reset Attribute
            Visible = Visibility.None;
            Size = ControlSize.None;
            Theme = ControlTheme.None;
        }
        #endregion

        #region Recursive Properties

        /// <summary>
        /// ViewData key under which WriteTo publishes the parent for GroupButtonItem.
        /// </summary>
        public const string _welmevex_platform_group_button_parent_ = "_welmevex_platform_group_button_parent_";

        #endregion

        #region TagHelper Methods

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        /// <summary>
        /// Public so items can read it. It starts as the base class, and during the item loop it
        /// holds the current position's class, so after WriteTo it keeps the last item's class.
        /// </summary>
        public string DivCssClass { get; set; } = "";

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            //런타임 시점에, 값이 비어 있을 경우 기본값으로 초기화함
            if (Visible == Visibility.None) Visible = Visibility.Visible;

            output.Reinitialize("", TagMode.SelfClosing); //태그 이름 재정의

            #region 서버 컨트롤 동적 생성 or 정적 초기화에 대한 구분

            CCControllerViewModel viewModel = (CCControllerViewModel)
            HttpContextHelper.HttpContext.Items[Consts._welmevex_platform_view_model_];

            // Same merge rule as the other controls: non-null, non-None values on the registered
            // instance win.
            if (!string.IsNullOrEmpty(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                var item = (GroupButton)viewModel.AllOfControls[ID];

                if (item.Visible != Visibility.None) Visible = item.Visible;

                if (item.CssClass != null) CssClass = item.CssClass;
                if (item.Size != ControlSize.None) Size = item.Size;
                if (item.Theme != ControlTheme.None) Theme = item.Theme;

                // Items is taken by reference from the registered instance.
                Items = item.Items;
            }

            #endregion

            // Blocks on .Result until the children's ProcessAsync has run. Their content is
            // written later, by GetContent.
            InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this); //태그 안의 HTML 콘텐츠
            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            #region 공통 출력

            if (Visible == Visibility.Hidden) return;

            // Only Medium/Normal, Big/Normal and Big/OverRed set a class. Any other pair leaves
            // DivCssClass unchanged, which is "" at first. For example, Big plus OverRed gives
            // "gbtn_rb".
            if (Size == ControlSize.Medium)
            {
                if (Theme == ControlTheme.Normal) DivCssClass = "gbtn_m";
            }

            else if (Size == ControlSize.Big)
            {
                if (Theme == ControlTheme.Normal) DivCssClass = "gbtn_b";
                else if (Theme == ControlTheme.OverRed) DivCssClass = "gbtn_rb";
            }

            // For example, ID "g1", DivCssClass "gbtn_m" and CssClass "x" give <div id="g1"
            // class="gbtn_m x">.
            writer.Write(string.Format("<div{0} class=\"{1}{2}\">",
                                        //ID
                                        string.IsNullOrEmpty(ID) ? "" : string.Format(" id=\"{0}\"", ID),
                
                                        //DivCssClass
                                        DivCssClass,

                                        //CssClass
                                        string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass));

            
            if(InnerHtml != null)  writer.Write(InnerHtml.GetContent(encoder));


            // Must come before the loop, because each item copies parent.DivCssClass in its
            // WriteTo.
            ViewContext.ViewData[_welmevex_platform_group_button_parent_] = this;
            GroupButtonItem item;
            int itemTotalCount = Items.Count;
            // Keeps the base class, because DivCssClass is rewritten for every item.
            string classUnderbar = DivCssClass;
            DivCssClass += "_l";
            for (int i = 0; i < itemTotalCount; i++)
            {
                item = Items[i];
                // Set here so that items added in code, which Razor never bound, still have a
                // ViewContext.
                item.ViewContext = ViewContext;

                // With base "gbtn_b", three items get gbtn_b_l, gbtn_b_c and gbtn_b_r. Because i
                // == 0 is tested first, a single item gets _l.
                if (i == 0)
                {
                    DivCssClass = classUnderbar + "_l";
                }
                else if (i == itemTotalCount - 1)
                {
                    DivCssClass = classUnderbar + "_r";
                }
                else
                {
                    DivCssClass = classUnderbar + "_c";
                }
                item.WriteTo(writer, encoder);
            }
            writer.Write("</div>");
            #endregion
        }
        #endregion
    }
}
