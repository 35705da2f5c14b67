/*
 * Requests the example pages and APIs of web/ through the in-memory test server. It checks the
 * HTML, JSON, redirects, cookies and database rows they produce. Each test creates its own
 * signed-in user through the fixture, so per-user counts such as access-log rows start at zero.
 * Send builds every request, Post wraps a url-encoded form around it, and panel posts add two
 * hidden field names that turn a post into a partial update answered with JSON. AccessLogCount and
 * RestrictMain work on the database for application number 1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json.Linq;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Authority.Business;
using WelmeVex.Platform.Authority.DataModel;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Configuration;
using Xunit;

namespace WelmeVex.Platform.Tests
{
    /// <summary>
    /// The example pages of web/, requested through the program.
    /// </summary>
    [Collection("web")]
    public class PagesTests
    {
        /// <summary>
        /// Field names the page reads on a post. With both present, the post updates panels and
        /// returns JSON instead of the whole page. PanelID names the panel, or ScriptManager for a
        /// history step; TriggerID names the control, or carries the history entry.
        /// </summary>
        private const string PanelID = "_welmevex_platform_update_panel_id_";
        private const string TriggerID = "_welmevex_platform_update_panel_trigger_id_";

        private readonly WebFixture fixture;

        public PagesTests(WebFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Sends one request through the program from 127.0.0.1 (the test server gives no remote
        /// address, which a real connection always has) and returns the context and its body.
        /// </summary>
        private async Task<(HttpContext Context, string Body)> Send(string method, string path, SignedInUser user, HttpContent content = null)
        {
            // SendAsync lets the test fill in the HttpContext itself, so the method, path, cookies
            // and body are set directly.
            HttpContext context = await fixture.Factory.Server.SendAsync(request =>
            {
                request.Connection.RemoteIpAddress = IPAddress.Loopback;
                request.Request.Method = method;
                request.Request.Path = path;
                // Anonymous requests pass null and send no cookie.
                if (user != null)
                    request.Request.Headers.Cookie = user.CookieHeader;
                if (content != null)
                {
                    // The content type carries the form or multipart boundary the program needs to
                    // parse the body.
                    request.Request.ContentType = content.Headers.ContentType.ToString();
                    request.Request.Body = content.ReadAsStream();
                }
            });
            return (context, await new StreamReader(context.Response.Body).ReadToEndAsync());
        }

        /// <summary>
        /// Fields are kept in list order and may repeat, which a dictionary would not allow.
        /// </summary>
        private Task<(HttpContext Context, string Body)> Post(string path, SignedInUser user, params (string Name, string Value)[] form)
        {
            var fields = new List<KeyValuePair<string, string>>();
            foreach (var field in form)
                fields.Add(new KeyValuePair<string, string>(field.Name, field.Value));
            return Send("POST", path, user, new FormUrlEncodedContent(fields));
        }

        /// <summary>
        /// Counts access-log rows for the user and application 1 straight from PostgreSQL, outside
        /// any request. The connection string is written with Server=, which is rewritten to Host=
        /// for Npgsql.
        /// </summary>
        private static long AccessLogCount(int userNo)
        {
            using var connection = new Npgsql.NpgsqlConnection(ConnectionStrings.WelmeVex_Company.Replace("Server=", "Host="));
            connection.Open();
            using var command = new Npgsql.NpgsqlCommand("SELECT count(*) FROM Center_AccessLogs WHERE UserNo = @userno AND ApplicationNo = 1", connection);
            command.Parameters.AddWithValue("userno", userNo);
            return (long)command.ExecuteScalar();
        }

        /// <summary>
        /// Adds a restriction on application 1 for this user alone (DepartNo 0, kind U). After
        /// this, pages of that application redirect the user.
        /// </summary>
        private void RestrictMain(SignedInUser user)
        {
            fixture.InRequest(context => new AuthorityBiz().InsertModuleAccessrestriction(new ModuleAccessrestriction { ApplicationNo = 1, UserNo = user.UserNo, DepartNo = 0, UserofDepart = "U", RegUserNo = user.UserNo }));
        }

        [Fact]
        public async Task E1_PageRendersHeadAndCodeValues_RedirectsOthers_LogsAccess()
        {
            // A first GET returns status 200 with head values and text set in code, and writes one
            // access-log row.
            SignedInUser user = fixture.CreateSignedInUser("EN");
            var page = await Send("GET", "/UI/Main/Default", user);

            Assert.Equal(200, page.Context.Response.StatusCode);
            Assert.Contains("<title>Main example</title>", page.Body);
            Assert.Contains("<meta name=\"description\" content=\"WelmeVex example page\"/>", page.Body);
            Assert.Contains("window.UserInfoHelper.UserID = '" + user.UserID + "';", page.Body);
            // Script order matters here: jQuery must appear before ScriptManager.js in the body.
            Assert.True(page.Body.IndexOf("/Mobile/Js/jquery-1.7.2.min.js") < page.Body.IndexOf("/Mobile/Js/Common/ScriptManager.js"));
            Assert.Contains("<span id=\"lblMessage\" style=\"\">Hello " + user.UserID + "</span>", page.Body);
            Assert.Contains("<p id=\"viewData\">Shown from the view data</p>", page.Body);
            Assert.Equal(1, AccessLogCount(user.UserNo));

            // Without a cookie the page redirects to the login page; after RestrictMain it
            // redirects to the access restriction page.
            var anonymous = await Send("GET", "/UI/Main/Default", null);
            Assert.Equal("/UI/Login/UserLogin.aspx", anonymous.Context.Response.Headers.Location.ToString());

            RestrictMain(user);
            var restricted = await Send("GET", "/UI/Main/Default", user);
            Assert.Equal("/UI/Login/AccessrestrictionPage.aspx", restricted.Context.Response.Headers.Location.ToString());
        }

        [Fact]
        public async Task E2_FormPostRestoresPostedValues_AndWritesPageScriptFirst()
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");
            // A full-form post restores each posted value into its control and writes no
            // access-log row. The page's own script is the very first thing in the body.
            var page = await Post("/UI/Main/Default", user, ("txtName", "Posted name"), ("ddlColor", "red"), ("chkAgree", "on"), ("hdnState", "second"));

            Assert.Equal(200, page.Context.Response.StatusCode);
            Assert.StartsWith("<script type=\"text/javascript\">window.PostedName = \"Posted name\";</script>", page.Body);
            Assert.Contains("<input type=\"text\" id=\"txtName\" name=\"txtName\" value=\"Posted name\" />", page.Body);
            Assert.Contains("<option value=\"red\"  selected=\"selected\" >Red</option>", page.Body);
            Assert.Contains("<input type=\"hidden\" name=\"hdnState\" id=\"hdnState\" value=\"second\" />", page.Body);
            Assert.Contains("Posted Posted name / red / Checked", page.Body);
            // The checked attribute must fall within the 60 characters from the checkbox's id.
            Assert.Contains("checked", page.Body.Substring(page.Body.IndexOf("id=\"chkAgree\""), 60));
            Assert.Equal(0, AccessLogCount(user.UserNo));
        }

        [Fact]
        public async Task E3_TriggerReturnsPanelJson_HistoryNavigates_ErrorsReachTheHandler()
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");

            // Posting btnAdd for upCounter with count 4 returns JSON naming the trigger and one
            // updated panel, whose HTML shows 5. The HTML also holds a script that binds the
            // trigger again and a history entry.
            var trigger = await Post("/UI/Main/Default", user, ("txtCount", "4"), (PanelID, "upCounter"), (TriggerID, "btnAdd"));
            JObject json = JObject.Parse(trigger.Body);
            Assert.Equal("btnAdd", (string)json["triggerID"]);
            Assert.False((bool)json["hasException"]);
            Assert.Equal("upCounter", (string)json["updatePanels"][0]);
            string html = (string)json["listOfHtmlContents"][0];
            Assert.StartsWith("<div id=\"upCounter\">", html);
            Assert.Contains("<input type=\"text\" id=\"txtCount\" name=\"txtCount\" value=\"5\">", html);
            Assert.Contains("window.Sys._welmevex_platform_update_panel_trigger(\"upCounter\", \"btnAdd\", \"/UI/Main/Default\")", html);
            // The history entry is the Base64 of the UTF-8 JSON {"count":"5"}; the test builds the
            // same string to find it.
            string history = Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"count\":\"5\"}"));
            Assert.Contains("window.Sys._welmevex_platform_add_history_item('" + history + "');", html);

            // Sending that entry back as TriggerID, with ScriptManager as the panel, restores
            // count 5 even though 9 is posted.
            var navigate = await Post("/UI/Main/Default", user, ("txtCount", "9"), (PanelID, "ScriptManager"), (TriggerID, history));
            json = JObject.Parse(navigate.Body);
            Assert.Contains("<span id=\"lblCount\" style=\"\">5</span>", (string)json["listOfHtmlContents"][0]);

            // A count that is not a number makes the handler fail: hasException is true, the parse
            // error text is returned, and no panel is updated.
            var error = await Post("/UI/Main/Default", user, ("txtCount", "many"), (PanelID, "upCounter"), (TriggerID, "btnAdd"));
            json = JObject.Parse(error.Body);
            Assert.True((bool)json["hasException"]);
            Assert.Contains("not in a correct format", (string)json["errorMessage"]);
            Assert.Empty(json["updatePanels"]);
        }

        [Fact]
        public async Task E4_UserControlsRenderFromTagAndEachLoadControlForm()
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");
            string body = (await Send("GET", "/UI/Main/Default", user)).Body;

            // Counts occurrences between the User controls and Lists headings. The greeting
            // control appears three times and the plain control once. The markup greeting never
            // appears, because text set in code replaces it.
            string section = body.Substring(body.IndexOf("<h3>User controls</h3>"), body.IndexOf("<h3>Lists</h3>") - body.IndexOf("<h3>User controls</h3>"));
            Assert.Equal(3, section.Split("Greeting from SampleUserControl").Length - 1);
            Assert.Equal(1, section.Split("Plain user control").Length - 1);
            Assert.DoesNotContain("Markup greeting", section);
        }

        [Fact]
        public async Task E5_RepeaterAndTableBindUsersOfTheDepartment()
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");
            // A second member with no mail address, listed after the first, whose mail is the title.
            string mail = user.UserID + "@example.invalid";
            // The first user gets a mail address, so its table row carries it both as the title
            // and as the cell text.
            WebFixture.Sql(ConnectionStrings.WelmeVex_Company, "UPDATE Organization_Users SET MailAddress = @mail WHERE UserNo = @userno", ("mail", mail), ("userno", user.UserNo));
            // A second member with an empty mail address joins the same department through
            // UserBiz, inside a request.
            fixture.InRequest(context =>
            {
                var userBiz = new WelmeVex.Platform.Organization.Business.UserBiz();
                int second = userBiz.InsertUser(new WelmeVex.Platform.Organization.DataModel.User
                {
                    ModDate = DateTime.Now, UserID = user.UserID + "_2", Password = "pw", Name_Default = "Zeta", Name_EN = "Zeta", Name_CH = "", Name_JP = "", Name_VN = "",
                    MailAddress = "", CellPhone = "", CompanyPhone = "", ExtensionNumber = "", Photo = "", EntranceDate = DateTime.Today, BirthDate = DateTime.Today, Enabled = true
                });
                userBiz.InsertBelongToDepartment(new WelmeVex.Platform.Organization.DataModel.BelongToDepartment { UserNo = second, DepartNo = user.DepartNo });
            });
            string body = (await Send("GET", "/UI/Main/Default", user)).Body;

            string name = null;
            // The expected name is read back through UserBiz.
            fixture.InRequest(context => name = new WelmeVex.Platform.Organization.Business.UserBiz().GetUser(user.UserNo).Name);
            Assert.Contains("<div class=\"user\"><span id=\"lblUserName\" style=\"\">" + name + "</span></div>", body);
            Assert.Contains("<td>" + user.UserID + "</td>", body);
            Assert.Contains("<td title=\"" + mail + "\">" + mail + "</td>", body);
            // The second member's row has an empty mail cell; \s* lets the cells sit on separate
            // lines.
            Assert.Matches("<td>" + user.UserID + "_2</td>\\s*<td>Zeta</td>\\s*<td></td>", body);
            // The empty-list text must not appear once the department has members.
            Assert.DoesNotContain("No users", body);
        }

        [Fact]
        public async Task E6_EveryControlFamilyRenders()
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");
            string body = (await Send("GET", "/UI/Main/Default", user)).Body;

            // Each marker is a fragment of one control family's rendered HTML; each only has to
            // appear somewhere in the page.
            foreach (string marker in new[]
            {
                "<form id=\"mainForm\" runat=\"server\" method=\"POST\">",
                "<div id=\"bz_pagetitle\">", "class=\"bz_contenttitle\"", "<div id=\"bz_detailtitle\">",
                "<select id=\"ddlColor\" name=\"ddlColor\"", "<input name=\"rblSize\" id=\"rblSize_0\" type=\"radio\" value=\"S\"/>",
                "<a name=\"lnkHome\" id=\"lnkHome\"  href=\"/UI/Main/Default\">Home &amp; help</a>", "<div id=\"pnlBox\" style=\"\" class=\"box\">Panel content</div>",
                "<li id=\"liHtml\" mode=\"\" style=\"color:red;\"",
                "<input type=\"submit\" name=\"btnSave\" id=\"btnSave\" value=\"Save\" />", "<span class='hb-c'>Mobile</span>",
                "<span id=\"spnHtml\">Span from code</span>", "<input id=\"txtHtml\" type=\"text\" style=\"\" value=\"Html text\" />",
                "<textarea id=\"taHtml\" style=\"\">Text area</textarea>", "<th id=\"thHtml\" >Head</th>",
                "<span>Button from code</span>", "<div id=\"gbiSecond\" class=\"gbtn_b_l\"><span>Second</span></div>",
                "value=\"NordeLor text\"", "<li index=\"1\" key=\"2\" key2=\"\" imgurl=\"\">Two</li>", "key=\"1\" key2=\"\">First entry</li>",
                "<iframe id='bz_ifmContent' name='bz_ifmContent' src='about:blank'", "<div class=\"content\">Window body</div>",
                "<div class=\"bz_calendar_window\">", "<div id=\"cmiOpen\" class=\"menuItem\"><div>Open</div></div>",
                "key=\"b\"><span>Tab B</span></li>", "<span title='Root'>Root</span>", "<span title='Node from code'>Node from code</span>",
                "<div id=\"nhbWrite\" class=\"bz_navigation_header_button1\"><span>Write</span></div>",
                "<div id='nbInbox' class='bz_navigation_button'><span class='text'>Inbox</span></div>", "<div id=\"nbpMain\" class=\"bz_navigation_bottom\">Bottom</div>",
                "window._bz_file_upload_options_.uploadHandlerUrl = '/api/Main/Files';", "<input type=\"hidden\" name=\"flMain\" id=\"flMain\" />",
                "<span class=\"name\">readme.txt</span>", "<li class='num current' idx='2'>2</li>",
                "<textarea id=\"weMain\" rows=\"0\" cols=\"0\" style=\"display:none;\">Editor content</textarea>",
            })
            {
                Assert.Contains(marker, body);
            }
        }

        [Fact]
        public async Task E7_HeaderMenusShowEachApplicationType()
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");
            // A short unique suffix keeps the three project codes and titles apart from those of
            // other runs.
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 10);
            string[] codes = { "App" + suffix, "Popup" + suffix, "Script" + suffix };
            // Options are JSON: a plain Application, a PopupUrl whose $$id$$ becomes the user id,
            // and a JavaScript entry with a script file and an onclick.
            string[] options =
            {
                "{\"type\":\"Application\"}",
                "{\"type\":\"PopupUrl\",\"url\":\"http://127.0.0.1/sso?id=$$id$$\",\"title\":{\"EN\":\"Popup " + suffix + "\"}}",
                "{\"type\":\"JavaScript\",\"javascriptsrc\":\"/Js/" + suffix + ".js\",\"onclick\":\"open" + suffix + "()\",\"title\":{\"EN\":\"Script " + suffix + "\"}}",
            };
            for (int i = 0; i < codes.Length; i++)
                WebFixture.Sql(ConnectionStrings.WelmeVex_Company, "INSERT INTO Center_Applications (ProjectCode, SortNo, Status, Option) VALUES (@code, 100, 1, @option)", ("code", codes[i]), ("option", options[i]));
            try
            {
                string body = (await Send("GET", "/UI/Main/Default", user)).Body;
                // The current application's block gets the current class. The popup block carries
                // popup='true' and its English title.
                Assert.Contains("<div class='block current' url='/UI/Main' isaccess='true'>", body);
                Assert.Contains("<div class='block' url='/UI/" + codes[0] + "' isaccess='true'>", body);
                Assert.Contains("<div class='block' url='http://127.0.0.1/sso?id=" + user.UserID + "' isaccess='true' popup='true'>", body);
                Assert.Contains("<div class='text'>Popup " + suffix + "</div>", body);

                // The setting is changed through ConfigurationBiz for the current user, inside a
                // request carrying this user's cookies. The JavaScript application's block with
                // its onclick is checked only with menu 2 on.
                fixture.InRequest(context => new ConfigurationBiz(UserInfoHelper.GetCurrent()).USE_HEADER_MENU_2 = true, user.Cookies);
                body = (await Send("GET", "/UI/Main/Default", user)).Body;
                Assert.Contains("<div id='bz_header_menus_2'>", body);
                Assert.Contains("<div class='block' onclick='open" + suffix + "()' isaccess='true'>", body);
            }
            finally
            {
                // The setting and the three rows are undone even on failure, so other tests see
                // the usual header menu.
                fixture.InRequest(context => new ConfigurationBiz(UserInfoHelper.GetCurrent()).USE_HEADER_MENU_2 = false, user.Cookies);
                foreach (string code in codes)
                    WebFixture.Sql(ConnectionStrings.WelmeVex_Company, "DELETE FROM Center_Applications WHERE ProjectCode = @code", ("code", code));
            }
        }

        [Fact]
        public async Task E8_CenterPageRendersItsUserControl()
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");
            // The Center page loads ScriptManager.js with a t= query value and renders its own
            // label and the sample user control.
            var page = await Send("GET", "/UI/Main/Center", user);

            Assert.Equal(200, page.Context.Response.StatusCode);
            Assert.Contains("<script src=\"/Js/Common/ScriptManager.js?t=", page.Body);
            Assert.Contains("<span id=\"lblCenter\" style=\"\">Centre page of " + user.UserID + "</span>", page.Body);
            Assert.Contains("<span id=\"lblGreeting\" style=\"\">Greeting from SampleUserControl</span>", page.Body);
        }

        [Fact]
        public async Task E9_BaseControllerPageUsesTheConfiguredLayout_RestrictsAndLogs()
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");
            // Home goes through the base controller: it uses the configured layout and logs access
            // once.
            var page = await Send("GET", "/UI/Main/Home", user);

            Assert.Equal(200, page.Context.Response.StatusCode);
            Assert.Contains("<body class=\"layout\">", page.Body);
            Assert.Contains("<p id=\"firstProject\">Main</p>", page.Body);
            Assert.Equal(1, AccessLogCount(user.UserNo));

            // Anonymous users go to /login with the page as url, unlike the .aspx login of the
            // Default page; a restricted user gets the same redirect as there.
            var anonymous = await Send("GET", "/UI/Main/Home", null);
            Assert.Equal("/login?&url=/UI/Main/Home", anonymous.Context.Response.Headers.Location.ToString());

            RestrictMain(user);
            var restricted = await Send("GET", "/UI/Main/Home", user);
            Assert.Equal("/UI/Login/AccessrestrictionPage.aspx", restricted.Context.Response.Headers.Location.ToString());
        }

        [Fact]
        public async Task E10_ApiAnswersTheSignedInUser_AndLoginApiSignsIn()
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");

            // Answers carry resCd and resData in the body. For Me, resData is itself a JSON
            // string, so it is parsed twice; an anonymous call gets 401 in resCd.
            JObject me = JObject.Parse((await Send("GET", "/api/Main/Me", user)).Body);
            Assert.Equal("200", (string)me["resCd"]);
            Assert.Equal(user.UserID, (string)JObject.Parse((string)me["resData"])["UserID"]);
            Assert.Equal("401", (string)JObject.Parse((await Send("GET", "/api/Main/Me", null)).Body)["resCd"]);

            // The login API takes JSON credentials and returns the user number. The cookies it
            // sets are enough to make a new SignedInUser signed in.
            var login = await Send("POST", "/api/Main/Login", null, new StringContent("{\"UserID\":\"" + user.UserID + "\",\"Password\":\"" + user.Password + "\"}", Encoding.UTF8, "application/json"));
            Assert.Equal(user.UserNo.ToString(), (string)JObject.Parse(login.Body)["resData"]);
            var signedIn = new SignedInUser { Cookies = WebFixture.CookiesOf(login.Context) };
            Assert.Equal("200", (string)JObject.Parse((await Send("GET", "/api/Main/Me", signedIn)).Body)["resCd"]);

            // A wrong password also answers 401 in resCd.
            var wrong = await Send("POST", "/api/Main/Login", null, new StringContent("{\"UserID\":\"" + user.UserID + "\",\"Password\":\"wrong\"}", Encoding.UTF8, "application/json"));
            Assert.Equal("401", (string)JObject.Parse(wrong.Body)["resCd"]);
        }

        [Fact]
        public async Task E11_UploadFiltersCheckFiles_DownloadStreams_PagesGetAntiForgeryToken()
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");
            byte[] png = { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A, 1, 2, 3 };

            var upload = await Send("POST", "/api/Main/Files", user, Upload("picture.png", png));
            Assert.Equal(200, upload.Context.Response.StatusCode);
            // The upload returns the stored file name in resData, which the download uses.
            string name = (string)JObject.Parse(upload.Body)["resData"];

            var download = await Send("GET", "/api/Main/Files/" + name, user);
            // The download is served as image/png with an attachment header starting with the
            // stored name.
            Assert.Equal("image/png", download.Context.Response.ContentType);
            Assert.StartsWith("attachment; filename=" + name, download.Context.Response.Headers.ContentDisposition.ToString());
            // Both sides go through UTF-8 decoding, so the bytes compare equal even where they are
            // not valid text.
            Assert.Equal(Encoding.UTF8.GetString(png), download.Body);

            // An .exe name is refused with 400 and a message naming the extension.
            var exe = await Send("POST", "/api/Main/Files", user, Upload("tool.exe", new byte[] { 0x4D, 0x5A, 0x90, 0 }));
            Assert.Equal(400, exe.Context.Response.StatusCode);
            Assert.Contains("허용되지 않은 확장자: .exe", exe.Body);

            // The same bytes named .png are refused too, with a message marking the extension as
            // disguised.
            var disguised = await Send("POST", "/api/Main/Files", user, Upload("tool.png", new byte[] { 0x4D, 0x5A, 0x90, 0 }));
            Assert.Equal(400, disguised.Context.Response.StatusCode);
            Assert.Contains("(확장자 위장)", disguised.Body);

            var page = await Send("GET", "/UI/Main/Default", user);
            // A plain page GET issues an XSRF-TOKEN cookie.
            Assert.Contains(page.Context.Response.Headers.SetCookie, cookie => cookie.StartsWith("XSRF-TOKEN="));
        }

        [Fact]
        public async Task CodeValuesWinOverMarkup_UnsetValuesKeepMarkup_HiddenControlsAreLeftOut()
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");
            string body = (await Send("GET", "/UI/Main/Default", user)).Body;

            // Text set in code replaces markup text, and controls hidden by code are left out.
            // Unset values keep their markup defaults, such as the selected green option.
            Assert.DoesNotContain("Markup message", body);
            Assert.DoesNotContain("Literal text", body);
            Assert.Contains("<span id=\"lblShown\" style=\"\">Shown by code</span>", body);
            Assert.Contains("<div id=\"pnlBox\" style=\"\" class=\"box\">Panel content</div>", body);
            Assert.Contains("<option value=\"green\"  selected=\"selected\" >Green</option>", body);
        }

        /// <summary>
        /// Only the posted value "on" checks the box. "true" leaves it unchecked, and with no field
        /// posted the state stays None.
        /// </summary>
        [Theory]
        [InlineData("on", "Checked")]
        [InlineData("true", "Unchecked")]
        [InlineData(null, "None")]
        public async Task PostedCheckBoxIsCheckedOnlyByOn_AndKeepsItsDefaultWhenAbsent(string posted, string state)
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");
            var form = new List<(string, string)> { ("txtName", "n"), ("ddlColor", "green") };
            if (posted != null)
                form.Add(("chkAgree", posted));

            string body = (await Post("/UI/Main/Default", user, form.ToArray())).Body;

            Assert.Contains("Posted n / green / " + state + "</span>", body);
        }

        [Fact]
        public async Task PanelPostOfUnknownPanelUpdatesNothing_AndEmptyHistoryNavigatesToNoState()
        {
            SignedInUser user = fixture.CreateSignedInUser("EN");

            // A panel name the page does not have returns the trigger with no updates and no
            // error.
            JObject json = JObject.Parse((await Post("/UI/Main/Default", user, ("txtCount", "1"), (PanelID, "upOther"), (TriggerID, "btnAdd"))).Body);
            Assert.Equal("btnAdd", (string)json["triggerID"]);
            Assert.False((bool)json["hasException"]);
            Assert.Empty(json["updatePanels"]);

            // An empty history entry still updates upCounter, whose count label is then empty.
            json = JObject.Parse((await Post("/UI/Main/Default", user, ("txtCount", "7"), (PanelID, "ScriptManager"), (TriggerID, ""))).Body);
            Assert.Equal("upCounter", (string)json["updatePanels"][0]);
            Assert.Contains("<span id=\"lblCount\" style=\"\"></span>", (string)json["listOfHtmlContents"][0]);
        }

        /// <summary>
        /// Sends the bytes as a multipart field named file, under the given file name.
        /// </summary>
        private static HttpContent Upload(string fileName, byte[] bytes)
        {
            var content = new MultipartFormDataContent();
            content.Add(new ByteArrayContent(bytes), "file", fileName);
            return content;
        }
    }
}
