/*
 * Static helpers that call a remote mail service's HTTP API, using the key, base URL and host
 * domain from AppSettings, and that post JSON to a per-user webhook URL. Each service call builds
 * its own HttpClient and posts form-encoded fields (api_key, an optional type, host_domain, and
 * data holding a JSON string). It then blocks on the result. Every public method catches all
 * exceptions, logs them and returns a string instead of throwing. Group and member sync return the
 * raw response or the exception text, the SSO call turns success into a login link, and the count,
 * list and webhook calls return a field, the raw text or an empty string. The webhook call also
 * records its request and response through AppendLog, which shares one lock.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WelmeVex.Platform.Center.Business
{
    /// <summary>
    /// No instance state is kept; the only shared state is the lock used by AppendLog.
    /// </summary>
    public class MailplugNotificationApi
    {
        /// <summary>
        /// Held while an entry is written, so concurrent webhook calls in this process do not
        /// interleave text in the same daily file.
        /// </summary>
        private static object mLockObject = new object();

        /// <summary>
        /// 조직도 동기화 API
        /// </summary>
        /// <param name="datalist">동기화할 그룹 데이터</param>
        public static string Mailplug_group_Api(List<object> datalist)
        {
            string ResultJson = string.Empty;
            try
            {
                string apikey = AppSettings.Mailplug_API_KEY;
                string url = AppSettings.Mailplug_URL;
                string domain = AppSettings.Mailplug_Domain;
                string uuid = Guid.NewGuid().ToString();

                string URL = url + "/mail_api/set";

                // A new HttpClient is created and disposed per call. Waiting on .Result makes the
                // request synchronous and blocks the calling thread until the response arrives.
                using (var client = new HttpClient())
                {

                    Dictionary<string, string> postdata = new Dictionary<string, string>();
                    // The whole list goes in one request, as a JSON array string inside the 'data'
                    // form field rather than as a JSON body.
                    string datastr = JsonConvert.SerializeObject(datalist.ToArray());


                    postdata.Clear();
                    postdata.Add("api_key", apikey);
                    // 'type' selects the operation at the shared '/mail_api/set' endpoint. The
                    // value is 'group' here; the member, count and list calls use 'member',
                    // 'mail_cnt' and 'mail_list'.
                    postdata.Add("type", "group");
                    postdata.Add("host_domain", domain);
                    postdata.Add("data", datastr);

                    // The request is logged with api_key removed, so the payload is recorded but
                    // the key is not.
                    LogHelper.ExceptionLog(JsonConvert.SerializeObject(postdata.Where(p => p.Key != "api_key").ToDictionary(p => p.Key, p => p.Value)), "MailplugAPI");
                    using (HttpResponseMessage RESPONSE = client.PostAsync(URL, new FormUrlEncodedContent(postdata)).Result)
                    {
                        // A non-success status throws HttpRequestException, which the catch below
                        // handles.
                        RESPONSE.EnsureSuccessStatusCode();

                        ResultJson = (string)RESPONSE.Content.ReadAsStringAsync().Result;
                    }
                }

                // The response is logged and returned unparsed, leaving interpretation to the
                // caller.
                LogHelper.ExceptionLog(ResultJson, "MailplugAPI");
                return ResultJson;
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                // On any failure the exception text is returned in place of a response, so callers
                // get a non-JSON string rather than an exception.
                return ex.ToString();
            }
        }

        /// <summary>
        /// 조직도 동기화 API
        /// </summary>
        /// <param name="datalist">동기화할 사용자 데이터</param>
        public static string Mailplug_member_Api(List<object> datalist)
        {
            string ResultJson = string.Empty;
            try
            {
                string apikey = AppSettings.Mailplug_API_KEY;
                string url = AppSettings.Mailplug_URL;
                string domain = AppSettings.Mailplug_Domain;
                string uuid = Guid.NewGuid().ToString();

                string URL = url + "/mail_api/set";

                using (var client = new HttpClient())
                {

                    Dictionary<string, string> postdata = new Dictionary<string, string>();
                    string datastr = JsonConvert.SerializeObject(datalist.ToArray());


                    postdata.Clear();
                    postdata.Add("api_key", apikey);
                    // The request has the same shape as Mailplug_group_Api but carries member
                    // records.
                    postdata.Add("type", "member");
                    postdata.Add("host_domain", domain);
                    postdata.Add("data", datastr);

                    LogHelper.ExceptionLog(JsonConvert.SerializeObject(postdata.Where(p => p.Key != "api_key").ToDictionary(p => p.Key, p => p.Value)), "MailplugAPI");
                    using (HttpResponseMessage RESPONSE = client.PostAsync(URL, new FormUrlEncodedContent(postdata)).Result)
                    {
                        RESPONSE.EnsureSuccessStatusCode();

                        ResultJson = (string)RESPONSE.Content.ReadAsStringAsync().Result;
                    }
                }

                LogHelper.ExceptionLog(ResultJson, "MailplugAPI");
                return ResultJson;
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                return ex.ToString();
            }
        }


        /// <summary>
        /// sso 토큰 api
        /// </summary>
        /// <param name="UserNo">사용자 번호</param>
        public static string Mailplug_sso_Api(int UserNo)
        {
            string ResultJson = string.Empty;
            try
            {
                string apikey = AppSettings.Mailplug_API_KEY;
                string url = AppSettings.Mailplug_URL;
                string domain = AppSettings.Mailplug_Domain;
                string uuid = Guid.NewGuid().ToString();

                // SSO has its own endpoint and sends no 'type' field.
                string URL = url + "/mail_api/token_sso";
                WelmeVex.Platform.Organization.Business.UserBiz userbiz = new Organization.Business.UserBiz();
                // The remote user id is the part of the user's mail address before the first '@'.
                // An address without '@' is used whole, and a null address throws into the catch.
                var userid = userbiz.GetUser(UserNo).MailAddress.Split('@')[0];
                using (var client = new HttpClient())
                {

                    Dictionary<string, string> postdata = new Dictionary<string, string>();
                    // The uuid generated above is sent as lw_unique_code, and the same value
                    // becomes the token in the link returned on success.
                    string datastr = JsonConvert.SerializeObject(new { lw_user_id = userid, lw_unique_code = uuid });


                    postdata.Clear();
                    postdata.Add("api_key", apikey);
                    postdata.Add("host_domain", domain);
                    postdata.Add("data", datastr);

                    JsonConvert.SerializeObject(postdata);
                    using (HttpResponseMessage RESPONSE = client.PostAsync(URL, new FormUrlEncodedContent(postdata)).Result)
                    {
                        RESPONSE.EnsureSuccessStatusCode();

                        ResultJson = (string)RESPONSE.Content.ReadAsStringAsync().Result;
                    }
                }
                // Success depends only on the 'msg' field equalling 'success'. A response without
                // 'msg', or one that is not JSON, throws and ends in the catch.
                if (JObject.Parse(ResultJson)["msg"].ToString() == "success")
                {
                    // The link has the form '{url}/lw_api/token_sso/{uuid}?host_domain={domain}'.
                    return url + "/lw_api/token_sso/" + uuid + "?host_domain=" + domain;
                }
                else
                {
                    LogHelper.ExceptionLog(ResultJson, "Exception");
                    // A refused request is logged with its full response and gives an empty
                    // string, the same value as an exception, so callers test for empty to detect
                    // failure.
                    return "";
                }
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                return "";
            }
        }

        /// <summary>
        /// 메일 수 조회 api
        /// </summary>
        /// <param name="UserNo">사용자 번호</param>
        public static string Mailplug_Mail_Cnt_Api(int UserNo)
        {
            string ResultJson = string.Empty;
            try
            {
                string apikey = AppSettings.Mailplug_API_KEY;
                string url = AppSettings.Mailplug_URL;
                string domain = AppSettings.Mailplug_Domain;
                string uuid = Guid.NewGuid().ToString();

                string URL = url + "/mail_api/set";
                WelmeVex.Platform.Organization.Business.UserBiz userbiz = new Organization.Business.UserBiz();
                var userid = userbiz.GetUser(UserNo).MailAddress.Split('@')[0];
                using (var client = new HttpClient())
                {

                    Dictionary<string, string> postdata = new Dictionary<string, string>();
                    string datastr = JsonConvert.SerializeObject(new { lw_user_id = userid });


                    postdata.Clear();
                    postdata.Add("api_key", apikey);
                    postdata.Add("type", "mail_cnt");
                    postdata.Add("host_domain", domain);
                    postdata.Add("data", datastr);

                    JsonConvert.SerializeObject(postdata);
                    using (HttpResponseMessage RESPONSE = client.PostAsync(URL, new FormUrlEncodedContent(postdata)).Result)
                    {
                        RESPONSE.EnsureSuccessStatusCode();

                        ResultJson = (string)RESPONSE.Content.ReadAsStringAsync().Result;
                    }
                }

                // Returns the text of the 'mail_cnt' field. If that field is missing, the access
                // throws and the catch returns an empty string.
                return JObject.Parse(ResultJson)["mail_cnt"].ToString();


            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                return "";
            }
        }

        /// <summary>
        /// 메일 목록 조회 api
        /// </summary>
        /// <param name="UserNo">사용자 번호</param>
        /// <param name="countPerPage">조회할 메일 수</param>
        public static string Mailplug_Mail_List_Api(int UserNo, int countPerPage)
        {
            string ResultJson = string.Empty;
            try
            {
                string apikey = AppSettings.Mailplug_API_KEY;
                string url = AppSettings.Mailplug_URL;
                string domain = AppSettings.Mailplug_Domain;
                string uuid = Guid.NewGuid().ToString();

                string URL = url + "/mail_api/set";
                WelmeVex.Platform.Organization.Business.UserBiz userbiz = new Organization.Business.UserBiz();
                var userid = userbiz.GetUser(UserNo).MailAddress.Split('@')[0];
                using (var client = new HttpClient())
                {

                    Dictionary<string, string> postdata = new Dictionary<string, string>();
                    // countPerPage is sent as 'limit', and the char flag is written by the JSON
                    // serializer as the one-letter string "N".
                    string datastr = JsonConvert.SerializeObject(new { lw_user_id = userid, limit = countPerPage, flags = 'N' });


                    postdata.Clear();
                    postdata.Add("api_key", apikey);
                    postdata.Add("type", "mail_list");
                    postdata.Add("host_domain", domain);
                    postdata.Add("data", datastr);

                    JsonConvert.SerializeObject(postdata);
                    using (HttpResponseMessage RESPONSE = client.PostAsync(URL, new FormUrlEncodedContent(postdata)).Result)
                    {
                        RESPONSE.EnsureSuccessStatusCode();

                        ResultJson = (string)RESPONSE.Content.ReadAsStringAsync().Result;
                    }
                }

                // The response is returned raw and not logged. Failure gives an empty string,
                // unlike the group and member calls, which return the exception text.
                return ResultJson;


            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                return "";
            }
        }

        /// <summary>
        /// 메일플러그웹훅 API
        /// </summary>
        public static string Mailplug_Webhook_Api(int UserNo, string Josn)
        {
            string ResultJson = string.Empty;
            try
            {
                // The target URL comes from the user's additional field 'Mailplug_Webhook_Url' and
                // is held in apikey. An empty or malformed value makes PostAsync throw, which ends
                // in the catch.
                string apikey = new Organization.Business.UserBiz().Get_Scalar_UserAddfields(UserNo, "Mailplug_Webhook_Url");
                using (var client = new HttpClient())
                {
                    // The body is logged before sending, so it is kept even when the post fails.
                    AppendLog("Mailplug_Webhook_Api", 0, "", "", Josn);
                    // Josn is posted unchanged as a UTF-8 'application/json' body, unlike the
                    // form-encoded calls above.
                    using (HttpResponseMessage RESPONSE = client.PostAsync(apikey, new StringContent(Josn, Encoding.UTF8, "application/json")).Result)
                    {
                        RESPONSE.EnsureSuccessStatusCode();

                        ResultJson = (string)RESPONSE.Content.ReadAsStringAsync().Result;
                        AppendLog("Mailplug_Webhook_Api", 0, "", "", ResultJson);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
            }

            // Returns the response body, or an empty string if the lookup, the send or the status
            // check failed.
            return ResultJson;
        }

        private static void AppendLog(string tag, int resultCode, string resultMessage, string receiverIds, string json)
        {
            // When UseNotificationLogFile is off, nothing is written and the lock is never taken.
            if (!AppSettings.UseNotificationLogFile)
                return;

            lock (mLockObject)
            {
                try
                {
                    // An entry is a '[yyyy-MM-dd HH:mm:ss] Result: code, message' line, then the
                    // receiver ids line, then the JSON, then a blank line that separates entries.
                    StringBuilder logstr = new StringBuilder();

                    // 시간, 결과, 응답메시지
                    logstr.AppendLine(string.Format("[{0}] Result: {1}, {2}",
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), resultCode, resultMessage));

                    // User Ids
                    logstr.AppendLine(receiverIds);

                    // Request
                    logstr.AppendLine(json);

                    // 공백
                    logstr.AppendLine("");

                    // Notification logs go beside the web root, not inside it, in Log/Notification,
                    // which is created when it is missing.
                    string folderPath = string.Format(@"{0}/Log/Notification", Path.GetFullPath(Path.Combine(FolderPaths.WebRootPath, "..")));

                    // The folder is created on first use, along with any missing parent folders.
                    if (!Directory.Exists(folderPath))
                        Directory.CreateDirectory(folderPath);

                    // There is one file per tag per day, named tag_yyyyMMdd.txt. Append mode
                    // creates the file if it is absent and writes at its end, and FileShare.Write
                    // lets another writer hold the file open at the same time.
                    using (FileStream fs = new FileStream(
                        string.Format(@"{0}/{1}_{2}.txt", folderPath, tag, DateTime.Now.ToString("yyyyMMdd")),
                        FileMode.Append, FileAccess.Write, FileShare.Write))
                    {
                        using (var sw = new StreamWriter(fs))
                        {
                            // Any I/O error here is swallowed by the empty catch, so a failed log
                            // write never fails the webhook call.
                            sw.Write(logstr.ToString());
                            sw.Flush();
                        }
                    }
                }
                catch (Exception) { }
            }
        }
    }
}
