/*
 * Tag helper for `<NordeLor:CalendarWindow runat="server">` that renders a popup window holding a
 * title bar, the tag's child content and a calendar skeleton. ProcessAsync overlays the Visible,
 * CssClass and Title that code-behind set on a control registered under the same ID. It also
 * captures the child content and keeps the view model for its StringHelper. WriteTo writes the
 * frame, the child content, navigation blocks and a table with seven localized header cells and an
 * empty body. It ends with a script that publishes two of the localized strings as a JSON object.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:CalendarWindow", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class CalendarWindow : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region Properties

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("Title")]
        public string Title { get; set; }

        /// <summary>
        /// Child content of the tag, captured in ProcessAsync and written inside the content div.
        /// </summary>
        private Microsoft.AspNetCore.Razor.TagHelpers.TagHelperContent InnerHtml;

        /// <summary>
        /// Stored because WriteTo needs its StringHelper, so WriteTo relies on ProcessAsync having
        /// run first.
        /// </summary>
        private CCControllerViewModel ViewModel;
        #endregion

        #region Interface： IResetHtmlContent

        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
        }
        #endregion

        #region TagHelper

        public override System.Threading.Tasks.Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(string.Empty, TagMode.SelfClosing);

            ViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            // Code-behind values override the markup only where set; Visible None and null strings
            // count as unset.
            if (!string.IsNullOrEmpty(ID) && ViewModel.AllOfControls.ContainsKey(ID))
            {
                var control = (CalendarWindow)ViewModel.AllOfControls[ID];
                if (control.Visible != Visibility.None)
                {
                    Visible = control.Visible;
                }
                if (control.CssClass != null)
                {
                    CssClass = control.CssClass;
                }
                if (control.Title != null)
                {
                    Title = control.Title;
                }
            }

            // The child content is rendered synchronously after the overlay and held until
            // WriteTo.
            InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, System.Text.Encodings.Web.HtmlEncoder encoder)
        {
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            StringHelper sh = ViewModel.StringHelper;

            // Frame: the id when set and the encoded Title in the header, then an open content div
            // that is closed further down.
            writer.Write(String.Format("<div{0} class=\"bz_window bz_contextpopup\">"
                                                      + "<div class=\"header\"><div class=\"left\"></div><div class=\"center\"><span>{1}</span><div class=\"btn_close\"></div></div><div class=\"right\"></div></div>"
                                                      + "<div class=\"content\">",
                                                        String.IsNullOrEmpty(this.ID) ? "" : String.Format(" id=\"{0}\"", encoder.Encode(this.ID)),
                                                        encoder.Encode(this.Title ?? string.Empty)
                                                      )
                                    );

            // Child content is already rendered HTML and is written unencoded.
            if (this.InnerHtml != null)
            {
                writer.Write(this.InnerHtml.GetContent(encoder));
            }

            // Calendar skeleton: year and month navigation plus a table whose seven header cells
            // come from StringHelper; the body with id bz_calendar_window_body is emitted empty.
            writer.Write("<div class=\"bz_calendar_window\">");
            writer.Write("<div>");
            writer.Write("<div id=\"bz_calendar_window_yearprev\" class=\"gBtn_listPrev02\"></div>");
            writer.Write("<div id=\"bz_calendar_window_year\">2013" + sh.GetStringForAccessories("CalendarWindow_008") + "</div>");
            writer.Write("<div id=\"bz_calendar_window_yearnext\" class=\"gBtn_listNext02\"></div>");
            writer.Write("<div id=\"bz_calendar_window_monthnext\" class=\"gBtn_listNext02\"></div>");
            writer.Write("<div id=\"bz_calendar_window_month\">08" + sh.GetStringForAccessories("CalendarWindow_001") + "</div>");
            writer.Write("<div id=\"bz_calendar_window_monthprev\" class=\"gBtn_listPrev02\"></div>");
            writer.Write("</div>");
            writer.Write("<table>");
            writer.Write("<thead>");
            writer.Write("<tr>");
            writer.Write("<th>" + sh.GetStringForAccessories("CalendarWindow_007") + "</th>");
            writer.Write("<th>" + sh.GetStringForAccessories("CalendarWindow_001") + "</th>");
            writer.Write("<th>" + sh.GetStringForAccessories("CalendarWindow_002") + "</th>");
            writer.Write("<th>" + sh.GetStringForAccessories("CalendarWindow_003") + "</th>");
            writer.Write("<th>" + sh.GetStringForAccessories("CalendarWindow_004") + "</th>");
            writer.Write("<th>" + sh.GetStringForAccessories("CalendarWindow_005") + "</th>");
            writer.Write("<th>" + sh.GetStringForAccessories("CalendarWindow_006") + "</th>");
            writer.Write("</tr>");
            writer.Write("</thead>");
            writer.Write("<tbody id=\"bz_calendar_window_body\"></tbody>");
            writer.Write("</table>");
            writer.Write("</div>");
            writer.Write("</div><div class=\"footer\"><div class=\"left\"></div><div class=\"center\"></div><div class=\"right\"></div></div></div>");

            // The two strings are serialized as a JSON object keyed by resource name, such as
            // {"CalendarWindow_001":"…","CalendarWindow_008":"…"}, and assigned to
            // window._CalendarWindow_strings.
            var scriptContent = new Dictionary<string, string>();

            scriptContent["CalendarWindow_001"] = sh.GetStringForAccessories("CalendarWindow_001");
            scriptContent["CalendarWindow_008"] = sh.GetStringForAccessories("CalendarWindow_008");
            var validateScript = string.Format("window._CalendarWindow_strings = {0};",
                                                JsonConvert.SerializeObject(scriptContent));

            var script = new HtmlScript();
            script.Attributes["type"] = "text/javascript";
            // Removing src keeps the script inline, with the assignment as its body.
            script.Attributes.Remove("src");
            script.InnerHtml = validateScript;

            script.WriteTo(writer, encoder);
        }
        #endregion
    }
}
