/*
 * Renders a month calendar: a div with year and month navigation controls, a weekday header
 * starting on Sunday, and a fixed grid of 42 day cells. ProcessAsync merges values from the
 * ID-matched control in the request's CCControllerViewModel. WriteTo then calls the private
 * helpers in order to write the container, navigation, table head and table body. Each cell
 * carries data-year, data-month and data-day, plus an isSchedule value taken from ListSchedule at
 * the same cell position. Cells outside the selected month show the neighbouring months' days with
 * class 'gray'.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Newtonsoft.Json;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{

    /// <summary>
    /// Unlike the other controls here, matched without requiring a runat attribute.
    /// </summary>
    [HtmlTargetElement("NordeLor:NavigationCalendar", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class NavigationCalendar : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }
        [HtmlAttributeName("SelectedDate")]
        public System.DateTime SelectedDate { get; set; }
        /// <summary>
        /// One entry per grid cell, by position from 0 to 41, written as that cell's isSchedule
        /// value. ProcessAsync may replace it with the matching control's list.
        /// </summary>
        public List<string> ListSchedule { get; private set; } = new List<string>();

        public void ResetHtmlContent() { Visible = Visibility.None; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            // 생성된 컨트롤 가져옴 : 탭헬퍼 생성되는 시점의 뷰 컨텍스트 아이템컬렉션에는 만들어둔 컨트롤이 없음
            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items[CCControllerViewModel.ViewContextKey];
            if (!string.IsNullOrEmpty(this.ID) && viewModel.AllOfControls.ContainsKey(this.ID))
            {
                var control = (NavigationCalendar)viewModel.AllOfControls[this.ID];
                if (control.Visible != Visibility.Empty) { this.Visible = control.Visible; }
                if (control.CssClass != null) { this.CssClass = control.CssClass; }
                // DateTime.MinValue counts as unset, so a control without a date leaves the
                // markup's SelectedDate in place.
                if (control.SelectedDate != DateTime.MinValue) { this.SelectedDate = control.SelectedDate; }
                this.ListSchedule = control.ListSchedule;
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }
        
        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden) { return; }

            NavigationCalendarToHtml(writer);
        }


        private void NavigationCalendarToHtml(TextWriter writer)
        {
            writer.Write(string.Format(@"<div id='{0}' class='bz_navigation_calendar{1}'>", this.ID, string.IsNullOrWhiteSpace(this.CssClass) ? "" : " " + this.CssClass));

            NavigationToHtml(writer);

            writer.Write("<table>");
            TableHeadToHtml(writer);
            TableBodyToHtml(writer);
            writer.Write("</table>");
            writer.Write("</div>");
        }

        private void NavigationToHtml(TextWriter writer)
        {
            writer.Write("<div>");
            writer.Write("<div id='bz_navigation_calendar_yearprev' class='gBtn_listPrev02'></div>");
            // Year and month come from SelectedDate, and the month is padded to two digits; for
            // example, 3 is written as 03.
            writer.Write(string.Format("<span id='bz_navigation_calendar_year'>{0}년</span>", this.SelectedDate.Year));
            writer.Write("<div id='bz_navigation_calendar_yearnext' class='gBtn_listNext02'></div>");

            // The month buttons are written next-then-prev, the reverse of the year buttons'
            // order.
            writer.Write("<div id='bz_navigation_calendar_monthnext' class='gBtn_listNext02'></div>");
            writer.Write(string.Format("<span id='bz_navigation_calendar_month'>{0}월</span>", this.SelectedDate.Month.ToString("00")));
            writer.Write("<div id='bz_navigation_calendar_monthprev' class='gBtn_listPrev02'></div>");
            writer.Write("</div>");

        }
        private void TableHeadToHtml(TextWriter writer) {
            writer.Write("<thead><tr>");
            writer.Write("<th>일</th>");
            writer.Write("<th>월</th>");
            writer.Write("<th>화</th>");
            writer.Write("<th>수</th>");
            writer.Write("<th>목</th>");
            writer.Write("<th>금</th>");
            writer.Write("<th>토</th>");
            writer.Write("</tr></thead>");
        }

        private void TableBodyToHtml(TextWriter writer)
        {
            // An empty list is filled in place with 42 "0" entries, which also fills the matching
            // control's list when ProcessAsync shared it. A non-empty list needs at least 42
            // entries, because every cell indexes it by position.
            if (ListSchedule.Count == 0) {

                for (int i = 0; i < 42; i++) {
                    ListSchedule.Add("0");
                }
            }

            int nCnt = 0;       // nCnt 는 처음 시작하는 요일
            // Day number for the next cell of the selected month; it runs from 1 up to dt.
            int nLast = 1;

            // Read from the server clock, so the 'today' highlight follows the server's local
            // date.
            DateTime thisDate = DateTime.Now;
            DateTime firstDate = new DateTime(this.SelectedDate.Year, this.SelectedDate.Month, 1);
            // The MinValue guard avoids stepping back before the earliest DateTime, which
            // AddMonths would reject with an exception.
            DateTime prevDate = firstDate > System.DateTime.MinValue ? firstDate.AddMonths(-1) : firstDate;
            DateTime nextDate = firstDate.AddMonths(1);
            bool bIsThisMonth = false;       // 이번달인지 확인

            if (thisDate.Year == this.SelectedDate.Year && thisDate.Month == this.SelectedDate.Month)
            {
                bIsThisMonth = true;
            }

            int thisday = thisDate.Day; // 오늘 날짜


            writer.Write(@"<tbody>");
            DayOfWeek dayOfWeek = firstDate.DayOfWeek;
            // Maps the weekday of the 1st to its cell, with Sunday as column 0. Sunday gives 7
            // rather than 0, so a month starting on Sunday leaves the whole first row to the
            // previous month.
            if (dayOfWeek == DayOfWeek.Sunday)
            {
                nCnt = 7;
            }
            else if (dayOfWeek == DayOfWeek.Monday)
            {
                nCnt = 1;
            }
            else if (dayOfWeek == DayOfWeek.Tuesday)
            {
                nCnt = 2;
            }
            else if (dayOfWeek == DayOfWeek.Wednesday)
            {
                nCnt = 3;
            }
            else if (dayOfWeek == DayOfWeek.Thursday)
            {
                nCnt = 4;
            }
            else if (dayOfWeek == DayOfWeek.Friday)
            {
                nCnt = 5;
            }
            else if (dayOfWeek == DayOfWeek.Saturday)
            {
                nCnt = 6;
            }

            int dt = firstDate > System.DateTime.MinValue ? nextDate.AddDays(-1).Day : nextDate.Day; // 이번달 마지막 날짜
            // For example, a month starting on Wednesday has nCnt 3. If the previous month has 30
            // days, pt = 30 - 2 = 28, and cells 0 to 2 show 28, 29 and 30.
            int pt = firstDate > System.DateTime.MinValue ? firstDate.AddDays(-1).Day - (nCnt - 1) : firstDate.AddDays(0).Day; // 달력에 보여질 지난달의 일자 시작
            int pthree = 1; // 달력에 보여질 다음달의 일자 시작

            // 42일 단위 달력
            for (int i = 0; i < 42; i++)
            {
                // Every seventh cell starts a new row. Six rows of seven cells hold even a 31-day
                // month that starts on Sunday, since 7 + 31 = 38 is within 42.
                if (i % 7 == 0)
                {
                    if (i != 0) { writer.Write(@"</tr><tr>"); }
                    else { writer.Write(@"<tr>"); }
                }

                // 이번달일때
                if ((i >= nCnt) && (nLast <= dt))
                {
                    // Classes are chosen in the order today, Sunday, Saturday. Previous- and
                    // next-month cells only ever get 'gray'.
                    if (bIsThisMonth && nLast == thisday)
                    {
                        writer.Write(string.Format(@"<td data-year='{0}' data-month='{1}' data-day='{2}' isSchedule='{3}' class='today'>", this.SelectedDate.Year, this.SelectedDate.Month, nLast, this.ListSchedule[i]));
                    }
                    else if (i % 7 == 0)
                    {
                        writer.Write(string.Format(@"<td data-year='{0}' data-month='{1}' data-day='{2}' isSchedule='{3}' class='sun'>", this.SelectedDate.Year, this.SelectedDate.Month, nLast, this.ListSchedule[i]));
                    }
                    else if (i / 6 - 1 == i % 6)
                    {
                        // The Saturday test i / 6 - 1 == i % 6 holds exactly when i = 7q - 1,
                        // which means cells 6, 13, 20, 27, 34 and 41, the last column. For
                        // example, i = 13 gives 2 - 1 = 1, and 13 % 6 = 1.
                        writer.Write(string.Format(@"<td data-year='{0}' data-month='{1}' data-day='{2}' isSchedule='{3}' class='sat'>", this.SelectedDate.Year, this.SelectedDate.Month, nLast, this.ListSchedule[i]));
                    }
                    else
                    {
                        writer.Write(string.Format(@"<td data-year='{0}' data-month='{1}' data-day='{2}' isSchedule='{3}'>", this.SelectedDate.Year, this.SelectedDate.Month, nLast, this.ListSchedule[i]));
                    }

                    writer.Write(nLast);
                    nLast++;
                }
                // 지난달 날짜
                else if (i < nCnt)
                {
                    // Leading cells use prevDate's year and month, so in a January grid they carry
                    // December of the prior year.
                    writer.Write(string.Format(@"<td data-year='{0}' data-month='{1}' data-day='{2}' isSchedule='{3}' class='gray'>", prevDate.Year, prevDate.Month, pt, this.ListSchedule[i]));
                    writer.Write(pt);
                    pt++;
                }
                else if (i > nCnt)
                {
                    // 다음달 날짜
                    writer.Write(string.Format(@"<td data-year='{0}' data-month='{1}' data-day='{2}' isSchedule='{3}' class='gray'>", nextDate.Year, nextDate.Month, pthree, this.ListSchedule[i]));
                    // After the selected month's last day, the remaining cells count up from 1,
                    // labelled with nextDate's year and month.
                    writer.Write(pthree);
                    pthree++;
                }

                writer.Write("</td>");
            }

            // Closes the sixth row; inside the loop, only the boundaries between rows are written.
            writer.Write("</tr>");
            writer.Write("</tbody>");
        }
    }
}
