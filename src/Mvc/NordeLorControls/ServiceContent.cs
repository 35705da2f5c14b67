/*
 * Renders the NordeLor:ServiceContent element as a wrapper div holding an iframe that loads
 * ContentUrl. ProcessAsync keeps the request's view model in a field and overlays any same-ID
 * control stored there. WriteTo then uses the view model's user info to pick a layout class from
 * configuration flags. So ProcessAsync must run before WriteTo, and the view model must be present
 * even when ID is empty, because WriteTo reads it every time it renders.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:ServiceContent", Attributes = "[runat='server']", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class ServiceContent : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region < Public Property > 필드 - 일반 태그

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("ContentUrl")]
        public string ContentUrl { get; set; }

        [HtmlAttributeName("IsFullSize")]
        public TrueOrFalse IsFullSize { get; set; } = TrueOrFalse.False;
        #endregion

        #region < Public Method > 메서드 - 기본 HTML 콘텐츠

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
            // None marks both properties as "not set", matching the checks in ProcessAsync that
            // copy a stored value only when it is not None.
            IsFullSize = TrueOrFalse.None;
        }

        #endregion

        #region < Core Method > 메서드 - ASP.NET Core
        /// <summary>
        /// Set by ProcessAsync and read by WriteTo for the configuration lookup.
        /// </summary>
        private CCControllerViewModel ViewModel;
        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(string.Empty, TagMode.SelfClosing);

            ViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"]; // ViewModel에 추가된 컨트롤 정보를 가져옵니다.

            if (!string.IsNullOrEmpty(ID) && ViewModel.AllOfControls.ContainsKey(ID))
            {
                // ViewModel 이 존재하고 ID 로 찾아진 컨트롤이라면
                ServiceContent findControl = (ServiceContent)ViewModel.AllOfControls[ID]; // ID로 ViewModel에 추가된 컨트롤 정보를 가져옵니다.

                if (findControl.Visible != Visibility.None)
                {
                    Visible = findControl.Visible;
                }

                if (findControl.ContentUrl != null)
                {
                    ContentUrl = findControl.ContentUrl;
                }

                if (findControl.IsFullSize != TrueOrFalse.None)
                {
                    IsFullSize = findControl.IsFullSize;
                }
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        #endregion

        #region < IHtmlContent > 메서드 - ASP.NET Core

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) return;
            writer.Write("<div id='bz_servicecontent' class='");
            // Header menu options 2 or 4 give "two"; otherwise option 3 gives "three"; otherwise
            // there is no layout class. Example: option 3 with full size yields class='three
            // full', while neither option with full size yields class=' full'.
            if (new ConfigurationBiz(ViewModel.UserInfoHelper).USE_HEADER_MENU_2 || new ConfigurationBiz(ViewModel.UserInfoHelper).USE_HEADER_MENU_4)
            {
                writer.Write("two");
            }
            else if (new ConfigurationBiz(ViewModel.UserInfoHelper).USE_HEADER_MENU_3)
            {
                writer.Write("three");
            }
            if (IsFullSize == TrueOrFalse.True)
            {
                writer.Write(" full");
            }
           
            // A null ContentUrl gives an empty src. The iframe's id and name are fixed values and
            // are not derived from ID.
            writer.Write($"'><iframe id='bz_ifmContent' name='bz_ifmContent' src='{encoder.Encode(ContentUrl ?? "")}' frameborder='0' scrolling='yes'></iframe></div>");
        }

        #endregion
    }
}
