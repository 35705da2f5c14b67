/*
 * Tests the messaging business classes (pushes, scheduled notifications, the mail queue, Mailplug,
 * Flow, TORLAVEL, OpenAI and the HTTP helpers) against the local server at StandIn, which records
 * each call it gets and the answer it gave. Every test makes a GUID marker and puts it in what it
 * sends, so the server's `_received` lookup and the SQL checks match only its own records.
 * Received and Arrived poll because many sends finish in the background. WithSettings swaps
 * AppSettings for one action and rebuilds them from config.json afterwards. The tests share one
 * WebFixture through the "web" collection, and InRequest runs code inside a request context,
 * optionally with cookies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Utility;
using Xunit;

namespace WelmeVex.Platform.Tests
{
    /// <summary>
    /// The messaging jobs against the stand-ins of stubs/ServiceStandIn (started by stubs/start.sh):
    /// each test checks what the stand-in received and what the job gave back.
    /// </summary>
    [Collection("web")]
    public class MessagingTests
    {
        /// <summary>
        /// Base address of the recording server; Received queries its `/_received` endpoint, and
        /// several tests pass URLs under it.
        /// </summary>
        private const string StandIn = "http://127.0.0.1:5180";
        /// <summary>
        /// One static client shared by all tests, used only by Received for polling.
        /// </summary>
        private static readonly HttpClient mHttp = new HttpClient();
        private readonly WebFixture mFixture;

        /// <summary>
        /// xUnit injects the shared fixture through the "web" collection; it supplies signed-in
        /// users, request contexts and the Sql helper.
        /// </summary>
        public MessagingTests(WebFixture fixture)
        {
            mFixture = fixture;
        }

        #region Notifications

        [Fact]
        public void PC_pop_up_reaches_the_relay_and_user_status_and_chat_reset_follow()
        {
            // The "N" format gives 32 hex digits without dashes, which keeps the marker a single
            // token inside URLs, JSON and SQL LIKE patterns.
            string marker = Guid.NewGuid().ToString("N");
            string userId = "u" + marker;
            // The titles and contents contain quotes so the JSON parse below proves they were
            // escaped in the request.
            NotificationBiz.SendToCrewNotification(new List<string> { "1_" + userId },
                new List<Notification> { new Notification { Title = "새 \"글\"", Content = "He said \"hi\" " + marker },
                                         new Notification { Title = "새 메일", Content = "second " + marker } });

            // The request is a path of "pc=" plus the recipient, then a slash and a JSON array;
            // Single requires exactly one recorded call for this user.
            var popUp = Received("CrewDDS", "pc=1_" + userId + "/").Single();
            Assert.Equal("OK1,1", popUp.Answer);
            // Parses what follows the first '/', which works because the recipient string itself
            // has no slash.
            var array = JsonDocument.Parse(popUp.Request.Substring(popUp.Request.IndexOf('/') + 1)).RootElement;
            Assert.Equal(2, array.GetArrayLength());
            Assert.Equal("He said \"hi\" " + marker, array[0].GetProperty("content").GetString());
            Assert.Equal("새 \"글\"", array[0].GetProperty("title").GetString());
            Assert.Equal("second " + marker, array[1].GetProperty("content").GetString());
            // Only the length of each generated id is checked, since its value differs on every
            // run.
            Assert.Equal(32, array[0].GetProperty("id").GetString().Length);

            // Two comma-separated recipients; only the one that got the pop-up comes back, keyed
            // without its "1_" prefix and with value 1, while an empty string gives an empty
            // dictionary.
            var status = NotificationBiz.CheckStatusOfUsers("1_" + userId + ",1_nobody" + marker);
            Assert.Equal(new Dictionary<string, double> { [userId] = 1 }, status);
            Assert.Empty(NotificationBiz.CheckStatusOfUsers(""));

            // A random company number from 100000 upward, so the reset request found below belongs
            // to this run.
            int companyNo = Random.Shared.Next(100000, int.MaxValue);
            NotificationBiz.CrewChatReset(companyNo);
            Assert.Equal("OK1,1", Received("CrewDDS", "pc=" + companyNo + "_*/CrewChat$${Code:100}").Single().Answer);
        }

        /// <summary>
        /// Each row gives the NotificationType value, then where the Android push must arrive and
        /// text its answer must contain, then the same for iOS; "db" means a
        /// Center_NotificationData row, "log" the APN log, and a null iOS target skips that check.
        /// </summary>
        [Theory]
        [InlineData("CrewDDS", "CrewDDS", "OK,1,1", "CrewDDS", "OK,1,1")]
        [InlineData("CrewNotification", "CrewNotification", "OK", "CrewNotification", "accepted")]
        [InlineData("InnerCrewNotification", "FCM", "\"success\":1", "log", "MissingTopic")]
        [InlineData("CrewDDS_FCM", "CrewDDS", "OK,1,1", null, null)]
        [InlineData("DataBaseNotification", "db", "crewchat", "db", "crewchat")]
        public void Android_and_iOS_pushes_go_where_the_notification_type_sends_them(string notificationType, string androidTo, string androidAnswer, string iosTo, string iosAnswer)
        {
            string marker = Guid.NewGuid().ToString("N");
            // The token is the marker twice, 64 hex characters.
            string token = marker + marker;
            string androidJson = "{\"to\":\"tok" + marker + "\",\"data\":{\"title\":\"새 알림 " + marker + "\"}}";
            string iosJson = "{\"aps\":{\"alert\":\"새 메일 " + marker + "\"}}";

            // Both sends run under the overridden setting; the checks come after it is restored,
            // because Arrived polls until the background send shows up.
            WithSettings(new Dictionary<string, string> { ["AppSettings:NotificationType"] = notificationType }, () =>
            {
                NotificationBiz.SendGCMNotificationToCrewDDS(new List<string> { "<FCM_SERVER_KEY_CHAT_1>" }, androidJson);
                NotificationBiz.SendAPNSNotificationToCrewDDS("crewchat", token, iosJson);
            });

            // The Android push is found by "tok" plus the marker, the value of its "to" field.
            Assert.Contains(androidAnswer, Arrived(androidTo, "Android", "tok" + marker));
            if (iosTo != null)
                Assert.Contains(iosAnswer, Arrived(iosTo, "iOS", "메일 " + marker));
        }

        /// <summary>
        /// Rows: one good FCM token, one good GCM id, an FCM token text the server refuses, and a
        /// GCM list naming the same token twice; only the first two must give true.
        /// </summary>
        [Theory]
        [InlineData("FCM", "{\"to\":\"tok{0}\"}", true)]
        [InlineData("GCM", "{\"registration_ids\":[\"tok{0}\"]}", true)]
        [InlineData("FCM", "{\"to\":\"not a token {0}\"}", false)]
        [InlineData("GCM", "{\"registration_ids\":[\"tok{0}\",\"tok{0}\"]}", false)]
        public void Google_push_is_true_only_without_failures_or_canonical_ids(string service, string jsonFormat, bool expected)
        {
            string marker = Guid.NewGuid().ToString("N");
            string json = jsonFormat.Replace("{0}", marker);

            bool result = service == "FCM"
                ? NotificationBiz.SendFCMNotification("<FCM_SERVER_KEY_NOTICE>", "<FCM_SENDER_ID_NOTICE>", json)
                : NotificationBiz.SendGoogleNotification("<GCM_PROJECT_KEY>", json);

            Assert.Equal(expected, result);
            // The recorded request starts with its Authorization header, proving the key is sent
            // in the "key=" form.
            Assert.StartsWith("Authorization: key=<", Received(service, marker).Single().Request);
        }

        [Theory]
        [InlineData("crewchat", true, true)]
        [InlineData("crewchat", false, false)]
        [InlineData("crewnone", true, false)]
        public void Apple_push_through_PushSharp_needs_the_module_certificate_and_a_good_token(string module, bool goodToken, bool expected)
        {
            // A good token is 64 hex characters from two GUIDs, a bad one just "12ab"; the
            // "crewnone" row must fail even with a good token.
            string token = goodToken ? Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N") : "12ab";

            Assert.Equal(expected, NotificationBiz.SendApplePushSharp(token, module, "{\"aps\":{\"alert\":\"알림\"}}"));
        }

        #endregion

        #region Scheduled notifications

        [Fact]
        public void Scheduled_notification_with_alarm_is_stored_and_deleted()
        {
            var biz = new NotificationServiceBiz();
            // A random connection key, because deleting by key removes every row that carries it.
            int key = Random.Shared.Next(1, int.MaxValue);
            // Set inside the first request and read by the SQL checks and the second request.
            long no = 0;
            mFixture.InRequest(context =>
            {
                no = biz.InsertNotificationService(1, "Main", key, 7, "7,8", "3", DateTime.Today, DateTime.Today.AddDays(7), "D", "{}");
                Assert.True(no > 0);
                Assert.True(biz.InsertNotificationService_AlarmDetail(no, "A1", TimeSpan.FromHours(9), 10, "회의", "{\"room\":1}") > 0);
                // An alarm for a notification number one million past the new one returns 0
                // instead of a row number.
                Assert.Equal(0, biz.InsertNotificationService_AlarmDetail(no + 1000000, "A1", TimeSpan.FromHours(9), 10, "x", "{}"));
            });
            // The nine-hour TimeSpan must be stored as a PostgreSQL interval; Scalar returns text,
            // hence "1".
            Assert.Equal("1", Scalar(ConnectionStrings.WelmeVex_Company,
                "SELECT count(*) FROM Center_NotificationService_AlarmDetail WHERE NotificationNo = @no AND AlarmStartTime = interval '9 hours'", no));

            mFixture.InRequest(context =>
            {
                // The second delete of the same number returns false, so the result tells whether
                // a row was removed.
                Assert.True(biz.DeleteNotificationService(no));
                Assert.False(biz.DeleteNotificationService(no));
                // A second notification with the same key, made only to be removed through the
                // connection-key delete.
                biz.InsertNotificationService(1, "Main", key, 7, "7", "", DateTime.Today, DateTime.Today, "N", "");
                Assert.True(biz.DeleteNotificationService_Connectionkey(1, "Main", key));
                Assert.False(biz.DeleteNotificationService_Connectionkey(1, "Main", key));
            });
            // Deleting the notification also removed its alarm row.
            Assert.Equal("0", Scalar(ConnectionStrings.WelmeVex_Company, "SELECT count(*) FROM Center_NotificationService_AlarmDetail WHERE NotificationNo = @no", no));
        }

        #endregion

        #region Mail queue

        [Fact]
        public void SendMail_in_each_form_queues_a_row_in_the_mail_centre()
        {
            var sender = MailUser("sender");
            var first = MailUser("first");
            var second = MailUser("second");
            string marker = Guid.NewGuid().ToString("N");
            var lib = new Sendmail_CmSendLib();

            // The first two forms take the sender from the signed-in cookies; the third names
            // sender and receiver itself and runs without cookies.
            mFixture.InRequest(context =>
            {
                Assert.True(lib.SendMail("one " + marker, "본문", first.User.UserNo));
                Assert.True(lib.SendMail("list " + marker, "본문", new List<int> { first.User.UserNo, second.User.UserNo }));
            }, sender.User.Cookies);
            mFixture.InRequest(context => Assert.True(lib.SendMail("given " + marker, "본문", sender.User.UserNo, second.User.UserNo, 1)));

            Assert.Equal(first.To, MailTo("one " + marker));
            // The list form joins addresses with a comma in list order.
            Assert.Equal(first.To + "," + second.To, MailTo("list " + marker));
            Assert.Equal(second.To, MailTo("given " + marker));
            // The row keeps the sender's number, the local part as PopID, the domain, "A" and "N",
            // joined with '|' by concat_ws.
            Assert.Equal(sender.User.UserNo + "|" + sender.LocalPart + "|welmevex.test|A|N", Scalar(ConnectionStrings.WelmeVex_MailCenter,
                "SELECT concat_ws('|', UserNo, PopID, Domain, SType, PriorityYn) FROM CMSend WHERE Subject = @no", "given " + marker));
        }

        [Fact]
        public void SendMail_is_false_and_queues_nothing_when_the_sender_address_has_no_domain()
        {
            var sender = mFixture.CreateSignedInUser();
            var receiver = MailUser("receiver");
            // An address without "@" leaves SendMail no domain to split off.
            WebFixture.Sql(ConnectionStrings.WelmeVex_Company, "UPDATE Organization_Users SET MailAddress = 'nodomain' WHERE UserNo = @no", ("no", sender.UserNo));
            string subject = "bad " + Guid.NewGuid().ToString("N");

            mFixture.InRequest(context => Assert.False(new Sendmail_CmSendLib().SendMail(subject, "x", receiver.User.UserNo)), sender.Cookies);

            // Null means no CMSend row has this subject.
            Assert.Null(MailTo(subject));
        }

        #endregion

        #region Mailplug, Flow, TORLAVEL

        [Fact]
        public void Mailplug_sync_SSO_webhook_count_and_list_reach_the_mail_service()
        {
            var user = MailUser("mp");
            string marker = Guid.NewGuid().ToString("N");
            // The anonymous records go into the request bodies, each id carrying the marker.
            var records = new List<object> { new { id = "g1" + marker }, new { id = "g2" + marker } };

            Assert.Equal("success", Json(MailplugNotificationApi.Mailplug_group_Api(records)).GetProperty("msg").GetString());
            Assert.Equal(2, Json(MailplugNotificationApi.Mailplug_member_Api(records)).GetProperty("count").GetInt32());
            // Last is needed because both the group and member calls contain "g1" plus the marker;
            // the member call is sent second.
            Assert.Contains("type=member&host_domain=welmevex.test&data=[{\"id\":\"g1" + marker, Received("Mailplug", "g1" + marker).Last().Request);

            string link = null;
            mFixture.InRequest(context => link = MailplugNotificationApi.Mailplug_sso_Api(user.User.UserNo));
            Assert.StartsWith(StandIn + "/lw_api/token_sso/", link);

            string count = null, list = null;
            mFixture.InRequest(context =>
            {
                // Points the user's Mailplug_Webhook_Url field at a StandIn path with their local
                // part before the webhook call.
                new UserBiz().Update_Addfields(user.User.UserNo, user.User.UserID, StandIn + "/mailplug/webhook/" + user.LocalPart, "Mailplug_Webhook_Url");
                Assert.Contains("\"mail_cnt\":1", MailplugNotificationApi.Mailplug_Webhook_Api(user.User.UserNo, "{\"subject\":\"" + marker + "\"}"));
                count = MailplugNotificationApi.Mailplug_Mail_Cnt_Api(user.User.UserNo);
                list = MailplugNotificationApi.Mailplug_Mail_List_Api(user.User.UserNo, 5);
            });
            // After one webhook mail the count is "1", and the list's first subject is the marker.
            Assert.Equal("1", count);
            Assert.Equal(marker, Json(list).GetProperty("list")[0].GetProperty("subject").GetString());
        }

        [Fact]
        public void Flow_APIs_send_the_certification_data_and_return_the_answer()
        {
            string marker = Guid.NewGuid().ToString("N");
            var records = new List<object> { new { DVSN_CD = "D" + marker }, new { DVSN_CD = "E" + marker } };

            // REC_CNT echoes the number of records sent: 2 for departments, 1 for the single
            // employee.
            string departments = FlowNotificationApi.FLOW_DVSN_API(records);
            string employees = FlowNotificationApi.FLOW_EMPL_API(records.Take(1).ToList<object>());
            string notice = FlowNotificationApi.FLOW_BOT_NOTI_API("user" + marker, "결재 요청", "http://127.0.0.1/x", "제목", "내용");

            Assert.Equal(2, Json(departments).GetProperty("RESP_DATA").GetProperty("REC_CNT").GetInt32());
            Assert.Equal(1, Json(employees).GetProperty("RESP_DATA").GetProperty("REC_CNT").GetInt32());
            Assert.False(Json(notice).GetProperty("COMMON_HEAD").GetProperty("ERROR").GetBoolean());
            // The bot notice is sent as JSON under JSONData; the API name, CNTS_CRTC_KEY and
            // BOT_ID are checked in it.
            var sent = Json(Received("Flow", "user" + marker).Single().Request).GetProperty("JSONData");
            Assert.Equal("FLOW_BOT_NOTI_API", sent.GetProperty("API_KEY").GetString());
            Assert.Equal("dev-flow-key", sent.GetProperty("CNTS_CRTC_KEY").GetString());
            Assert.Equal("welmevex-bot", sent.GetProperty("REQ_DATA").GetProperty("BOT_ID").GetString());
        }

        [Theory]
        [InlineData("user", true)]
        [InlineData("", false)]
        public void TORLAVEL_message_is_posted_to_the_room_and_a_refusal_gives_empty(string toUsername, bool accepted)
        {
            string marker = Guid.NewGuid().ToString("N");

            string result = TORLAVELNotificationApi.MESSAGES_API(toUsername, "topic", "title", "회의 " + marker, "http://127.0.0.1/meeting");

            var received = Received("TORLAVEL", marker).Single();
            // The request is form-encoded; an empty user name yields "sawonNo=&", and the server
            // still records it.
            Assert.StartsWith("newsSeq=1001&sawonNo=" + toUsername + "&msg=회의 " + marker, received.Request);
            // An accepted message returns the server's answer unchanged, a refusal returns ""
            // although the request was sent.
            Assert.Equal(accepted ? received.Answer : "", result);
            if (accepted)
                Assert.Equal(2, Json(result).GetProperty("lines").GetInt32());
        }

        #endregion

        #region OpenAI

        [Fact]
        public void OpenAI_answers_each_request_and_stores_summary_and_qna_rows()
        {
            string marker = Guid.NewGuid().ToString("N");
            // A random user number so string_agg reads only this run's rows.
            int userNo = Random.Shared.Next(1000000, int.MaxValue);
            var biz = new OpenAIBiz();

            // The three calls made outside a request only return prefixed text; only the summary
            // and Q&A calls below, made in a request, store rows.
            Assert.Equal("한글을 영어로 번역: 안녕 " + marker, biz.KoreanConvertEnglishtranslation("안녕 " + marker));
            Assert.Equal("영어를 한글로 번역: hello", biz.EnglishConverKoreanttranslation("hello"));
            Assert.Equal("내용 정리: a b", biz.ContentArrangement("a b"));
            mFixture.InRequest(context =>
            {
                Assert.Equal("내용 요약: 긴 글 " + marker, biz.ContentSummary(userNo, "긴 글 " + marker));
                Assert.Equal("Answer to: 질문 " + marker, biz.ContentQna(userNo, "질문 " + marker));
            });

            Assert.Contains("\"model\":\"gpt-4o-mini\"", Received("OpenAI", "질문 " + marker).Single().Request);
            // Rows in OpenAINo order: each question has Type 0 and its answer Type 1, the summary
            // pair before the Q&A pair.
            Assert.Equal("0:긴 글 " + marker + "|1:내용 요약: 긴 글 " + marker + "|0:질문 " + marker + "|1:Answer to: 질문 " + marker,
                Scalar(ConnectionStrings.WelmeVex_Company,
                    "SELECT string_agg(Type || ':' || Messages, '|' ORDER BY OpenAINo) FROM Center_OpenAI WHERE UserNo = @no", userNo));
        }

        #endregion

        #region HTTP helpers

        [Fact]
        public void HTTP_helpers_return_what_the_server_answered()
        {
            string marker = Guid.NewGuid().ToString("N");
            string page = StandIn + "/echo/" + marker;
            var client = new System.Net.WebClient_WelmeVex();
            var writer = new StringWriter();

            // These two helpers run in a request carrying cookie wv=marker, and the echo shows the
            // cookie forwarded; the calls below run outside and send none.
            mFixture.InRequest(context =>
            {
                // The echo answers with method, path with query, "cookie=" and "body=".
                Assert.Equal("GET /echo/" + marker + " cookie=wv=" + marker + "; body=", client.WebPageDownloadString(page));
                Assert.Equal("POST /echo/" + marker + " cookie=wv=" + marker + "; body={\"a\":1}", client.WebPageDownloadString_Post(page, "{\"a\":1}"));
            }, new Dictionary<string, string> { ["wv"] = marker });
            Assert.Equal("GET /echo/" + marker + "?q=1 cookie= body=", client.HttpGetService(page + "?q=1"));
            Assert.Equal("GET /echo/" + marker + " cookie= body=", client.DownloadString(page));
            // Execute writes the fetched page into the writer instead of returning it.
            HttpServerUtility.GetCurrent().Execute(page + "?x=2", writer);
            Assert.Equal("GET /echo/" + marker + "?x=2 cookie= body=", writer.ToString());
        }

        #endregion

        #region Helpers

        /// <summary>
        /// What the stand-ins got for one service with the text in it, waiting up to ten seconds for
        /// the first item (many sends run in the background).
        /// </summary>
        private static List<(string Request, string Answer)> Received(string service, string contains)
        {
            // Up to 101 queries 100 ms apart, about ten seconds; on timeout it returns the empty
            // list, so a caller's Single then fails.
            for (int attempt = 0; ; attempt++)
            {
                // Both values are escaped because markers can come with Korean text, spaces or
                // slashes.
                string url = StandIn + "/_received?service=" + Uri.EscapeDataString(service) + "&contains=" + Uri.EscapeDataString(contains);
                var items = JsonDocument.Parse(mHttp.GetStringAsync(url).Result).RootElement.EnumerateArray()
                    .Select(item => (item.GetProperty("request").GetString(), item.GetProperty("answer").GetString())).ToList();
                // Returns as soon as anything matches, so later arrivals of the same text are not
                // waited for.
                if (items.Count > 0 || attempt == 100)
                    return items;
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Where a push with the marker arrived: a stand-in's answer, the Center_NotificationData row's
        /// module, or the iOS sender's line of the notification log.
        /// </summary>
        private static string Arrived(string where, string deviceType, string marker)
        {
            // Up to 100 tries 100 ms apart; "" on timeout makes the caller's Contains fail.
            for (int attempt = 0; attempt < 100; attempt++)
            {
                // "db" reads the module of the row whose JsonData holds the marker, "log" reads
                // the APN log, and any other value is a service whose single answer is used, each
                // Received call itself waiting up to ten seconds.
                string found = where switch
                {
                    "db" => Scalar(ConnectionStrings.WelmeVex_Company,
                                "SELECT ModuleName FROM Center_NotificationData WHERE DeviceType = @type AND JsonData LIKE '%' || @no || '%'", marker, deviceType),
                    "log" => ReadLog("APN", marker),
                    _ => Received(where, marker).Select(item => item.Answer).SingleOrDefault()
                };
                if (found != null)
                    return found;
                Thread.Sleep(100);
            }
            return "";
        }

        private static string ReadLog(string tag, string marker)
        {
            // The log sits in Log/Notification beside the web root, named tag, underscore and
            // today's date as yyyyMMdd.
            string path = string.Format("{0}/../Log/Notification/{1}_{2:yyyyMMdd}.txt", FolderPaths.WebRootPath, tag, DateTime.Now);
            if (!File.Exists(path))
                return null;
            // FileShare.ReadWrite lets the file open while the sender still holds it for writing.
            using var stream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            string text = new StreamReader(stream).ReadToEnd();
            int at = text.IndexOf(marker, StringComparison.Ordinal);
            // Up to 400 characters from the marker on: a marker at 1000 in a 1200-character log
            // gives 200.
            return at < 0 ? null : text.Substring(at, Math.Min(400, text.Length - at));
        }

        /// <summary>
        /// Runs the action with AppSettings read from config.json and the given values over it, then
        /// reads config.json again.
        /// </summary>
        private void WithSettings(IDictionary<string, string> values, Action action)
        {
            string root = mFixture.Factory.Services.GetRequiredService<IWebHostEnvironment>().ContentRootPath;
            // The in-memory collection is added last, so its keys override the same keys from
            // config.json.
            IConfigurationRoot Load(IDictionary<string, string> extra) =>
                new ConfigurationBuilder().SetBasePath(root).AddJsonFile("config.json").AddInMemoryCollection(extra).Build();
            AppSettings.Build(Load(values));
            try
            {
                action();
            }
            finally
            {
                // Runs even when the action throws, so the overridden setting does not reach the
                // next test.
                AppSettings.Build(Load(new Dictionary<string, string>()));
            }
        }

        /// <summary>
        /// A signed-in user with a mail address of its own; To is how a mail addresses them.
        /// </summary>
        private (SignedInUser User, string LocalPart, string To) MailUser(string prefix)
        {
            var user = mFixture.CreateSignedInUser();
            // The prefix plus UserID without its first five characters gives each user a distinct
            // local part.
            string localPart = prefix + user.UserID.Substring(5);
            WebFixture.Sql(ConnectionStrings.WelmeVex_Company, "UPDATE Organization_Users SET MailAddress = @mail WHERE UserNo = @no",
                ("mail", localPart + "@welmevex.test"), ("no", user.UserNo));
            string name = null;
            // The display name is read inside a request because UserBiz is used there elsewhere
            // too.
            mFixture.InRequest(context => name = new UserBiz().GetUser(user.UserNo).Name);
            return (user, localPart, name + "<" + localPart + "@welmevex.test>");
        }

        private static string MailTo(string subject)
        {
            return Scalar(ConnectionStrings.WelmeVex_MailCenter, "SELECT MailTo FROM CMSend WHERE Subject = @no", subject);
        }

        private static JsonElement Json(string text)
        {
            return JsonDocument.Parse(text).RootElement;
        }

        private static string Scalar(string connectionString, string sql, object no, string type = null)
        {
            using var connection = new NpgsqlConnection(connectionString.Replace("Server=", "Host="));
            connection.Open();
            using var command = new NpgsqlCommand(sql, connection);
            command.Parameters.AddWithValue("no", no);
            if (type != null)
                command.Parameters.AddWithValue("type", type);
            return command.ExecuteScalar()?.ToString();
        }

        #endregion
    }
}
