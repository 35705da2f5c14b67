/*
 * Renders a NordeLor:PageTitle element as a title block: an image, the encoded Text, and the
 * element's child content inside a content div. ProcessAsync runs first. It merges any control
 * with the same ID that is stored in the request's view model into this instance, captures the
 * child content, and hands itself to the output as content. The framework then calls WriteTo to
 * write the markup. The NordeLor tag itself is not emitted, because its tag name is cleared.
 */
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:PageTitle", Attributes = "[runat='server']", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class PageTitle : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region < Public Property > 필드 - 일반 태그

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        #endregion

        #region < Public Method > 메서드 - 기본 HTML 콘텐츠

        public void ResetHtmlContent()
        {
            // None means "not set". ProcessAsync copies a stored control's Visible only when it is
            // not None, and WriteTo suppresses output only for Hidden, so None still renders.
            Visible = Visibility.None;
        }

        #endregion

        #region < Core Method > 메서드 - ASP.NET Core

        private TagHelperContent InnerHtml;

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(string.Empty, TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"]; // ViewModel에 추가된 컨트롤 정보를 가져옵니다.

            // The view model is only read when ID is non-empty, so it must be present in
            // HttpContext.Items whenever an ID is given.
            if (!string.IsNullOrEmpty(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                // ViewModel 이 존재하고 ID 로 찾아진 컨트롤이라면
                PageTitle findControl = (PageTitle)viewModel.AllOfControls[ID]; // ID로 ViewModel에 추가된 컨트롤 정보를 가져옵니다.

                if (findControl.Visible != Visibility.None)
                {
                    Visible = findControl.Visible;
                }

                if (findControl.Text != null)
                {
                    Text = findControl.Text;
                }
            }

            // Child content is rendered here and kept so that WriteTo can place it inside the
            // content div. A null InnerHtml leaves that div empty.
            InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        #endregion

        #region < IHtmlContent > 메서드 - ASP.NET Core

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) return;

            // The div id is the fixed value bz_pagetitle and does not come from ID. A null Text is
            // written as an empty span.
            writer.Write(string.Format("<div id=\"bz_pagetitle\"><img src=\"/Common/ControlImgs/ServiceContent/pagetitletack.png?ver=1\" /><span>{0}</span><div class=\"bz_pagetitle_content\">", encoder.Encode(Text ?? "")));
            if (InnerHtml != null) writer.Write(InnerHtml.GetContent(encoder));
            writer.Write("</div></div>");
        }

        #endregion
    }
}
