/*
 * Renders a numbered pager for a NordeLor:Paging element, with pages grouped in tens and buttons
 * for previous, next, previous group and next group. ProcessAsync overlays values from a same-ID
 * control in the request's view model, treating -1 and None as "not set". It then passes itself as
 * output content so that WriteTo emits the list. Each button carries its target page in an idx
 * attribute, using 0 where there is no target. The total, the current index and the item total are
 * echoed as attributes on the outer div.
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
    [HtmlTargetElement("NordeLor:Paging", Attributes = "[runat='server']", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class Paging : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region < Public Property > 필드 - 일반 태그

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("TotalPageCount")]
        public int TotalPageCount { get; set; } = -1;

        [HtmlAttributeName("CurrentPageIndex")]
        public int CurrentPageIndex { get; set; } = -1;

        [HtmlAttributeName("TotalCount")]
        public int TotalCount { get; set; } = -1;

        #endregion

        #region < Public Method > 메서드 - 기본 HTML 콘텐츠

        public void ResetHtmlContent()
        {
            // Resetting to the sentinels lets a stored control override only the values it sets.
            // TotalCount is not reset here and keeps whatever it held.
            Visible = Visibility.None;
            TotalPageCount = -1;
            CurrentPageIndex = -1;
        }

        #endregion

        #region < Core Method > 메서드 - ASP.NET Core

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(string.Empty, TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"]; // ViewModel에 추가된 컨트롤 정보를 가져옵니다.

            // Each overlay step below skips a value still at its sentinel, so markup attributes
            // survive where the stored control left a value unset.
            if (!string.IsNullOrEmpty(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                // ViewModel 이 존재하고 ID 로 찾아진 컨트롤이라면
                Paging findControl = (Paging)viewModel.AllOfControls[ID]; // ID로 ViewModel에 추가된 컨트롤 정보를 가져옵니다.

                if (findControl.Visible != Visibility.None)
                {
                    Visible = findControl.Visible;
                }

                if (findControl.CssClass != null)
                {
                    CssClass = findControl.CssClass;
                }

                if (findControl.TotalPageCount != -1)
                {
                    TotalPageCount = findControl.TotalPageCount;
                }

                if (findControl.CurrentPageIndex != -1)
                {
                    CurrentPageIndex = findControl.CurrentPageIndex;
                }

                if (findControl.TotalCount != -1)
                {
                    TotalCount = findControl.TotalCount;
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

            // Pages are 1-based and grouped by ten, so a multiple of ten belongs to the group
            // below it. For example, page 20 gives group 2 with remainder 0, which is adjusted to
            // group 1, the group spanning pages 11 to 20.
            int _pageGroupIndex = CurrentPageIndex / 10;
            int _currentMod = CurrentPageIndex % 10;
            int _beginNum = 0;
            int _endNum = 0;

            int _prevNum = CurrentPageIndex - 1;
            int _nextNum = CurrentPageIndex + 1;

            int _bgnNum = 0;

            if (_currentMod == 0)
            {
                _pageGroupIndex = _pageGroupIndex - 1;
            }

            // Trace for CurrentPageIndex 23 with TotalPageCount 25: group 2, begin 21, end 20
            // (last page of the previous group), bgn 31 (first page of the next group). Since 31
            // exceeds 25, the next-group button gets 0, and the loop stops at 25 instead of 30. In
            // the first group there is no previous group, so end is 0.
            if (_pageGroupIndex == 0)
            {
                _beginNum = 1;
                _endNum = 0;

                _bgnNum = 11;
            }
            else
            {
                _beginNum = (_pageGroupIndex * 10) + 1;
                _endNum = ((_pageGroupIndex - 1) * 10) + 10;

                _bgnNum = ((_pageGroupIndex + 1) * 10) + 1;
            }

            if (_bgnNum > TotalPageCount)
            {
                _bgnNum = 0;
            }

            int _loopCnt = _beginNum + 9;

            if (_loopCnt > TotalPageCount)
            {
                _loopCnt = TotalPageCount;
            }

            // Next becomes 0 once it passes the last page. Previous is not clamped, so page 1
            // yields a previous idx of 0.
            if (_nextNum > TotalPageCount)
            {
                _nextNum = 0;
            }

            writer.Write("<div" + (string.IsNullOrEmpty(ID) ? "" : " id=\"" + encoder.Encode(ID) + "\"") + " class='bz_paging" + (string.IsNullOrWhiteSpace(CssClass) ? "" : " " + encoder.Encode(CssClass)) + "' total='" + TotalPageCount + "' index='" + CurrentPageIndex + "' listtotalcout='" + TotalCount + "' ><ul>");
            writer.Write("<li class='dblprev' idx='" + _endNum + "'></li>");
            writer.Write("<li class='prev' idx='" + _prevNum + "'></li>");

            // With the -1 defaults, the group is 0 and the loop limit becomes -1, so no number
            // items are written. The current page gets the extra class "current".
            for (int i = _beginNum; i <= _loopCnt; i++)
            {
                if (i == CurrentPageIndex)
                {
                    writer.Write("<li class='num current' idx='" + i + "'>" + i + "</li>");
                }
                else
                {
                    writer.Write("<li class='num' idx='" + i + "'>" + i + "</li>");
                }
            }

            writer.Write("<li class='next' idx='" + _nextNum + "'></li>");
            writer.Write("<li class='dblnext' idx='" + _bgnNum + "'></li>");
            writer.Write("</ul></div>");
        }

        #endregion
    }
}
