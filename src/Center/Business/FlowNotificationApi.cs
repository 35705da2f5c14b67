/*
 * Posts JSON requests to the server at AppSettings.Flow_SERVER_URL and writes each request and
 * response body to a daily text file. Each public method builds an inner dictionary and wraps it
 * in a CertificationData together with the API name and AppSettings.Flow_CNTS_CRTC_KEY. That
 * wrapper goes under a single JSONData key, is serialized with Json.NET and is posted
 * synchronously. AppendLog masks the key before writing and serializes file writes through one
 * static lock. Any failure in a call is logged through LogHelper, and the method returns an empty
 * string instead of throwing.
 */
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using WelmeVex.Platform.Center.DataAccess;
using System.IO;


namespace WelmeVex.Platform.Center.Business
{
    public class FlowNotificationApi
    {
        /// <summary>
        /// Shared by every call to AppendLog, so only one thread in this process at a time appends
        /// to the log files.
        /// </summary>
        static object mLockObject = new object();

        // JSON 데이터를 application/json으로 전송
        public static string FLOW_DVSN_API(List<object> datalist)
        {
            // Stays empty unless the post succeeds and the body is read, so an empty return means
            // failure or an empty response.
            string returnString = string.Empty;

            try
            {
                using (var client = new HttpClient())
                {
                    string requestUrl = AppSettings.Flow_SERVER_URL;
                    Dictionary<string, object> sendJSONDataOuter = new Dictionary<string, object>();
                    Dictionary<string, object> sendJSONDataInner = new Dictionary<string, object>();

                    sendJSONDataInner.Clear();
                    // USE_INTT_ID comes from settings. DVSN_REC carries the caller's list as
                    // given, and Json.NET serializes each element.
                    sendJSONDataInner.Add("USE_INTT_ID", AppSettings.Flow_USE_INTT_ID);
                    sendJSONDataInner.Add("DVSN_REC", datalist);

                    // The first argument names the API being called; the same string is used as
                    // the log file tag below.
                    var Certification_Key = new CertificationData<string, string, Dictionary<string, object>>("FLOW_DVSN_API"
                        , AppSettings.Flow_CNTS_CRTC_KEY, sendJSONDataInner);

                    sendJSONDataOuter.Clear();
                    sendJSONDataOuter.Add("JSONData", Certification_Key);

                    // The body ends up as a single-key object whose JSONData value is the
                    // serialized CertificationData.
                    string content = JsonConvert.SerializeObject(sendJSONDataOuter);

                    // 로그 파일에 전체 내용 기록
                    AppendLog("FLOW_DVSN_API", 0, "", "", content);

                    // The request body is logged before sending, so it is on file even when the
                    // post fails. .Result blocks the calling thread until the response arrives.
                    using (HttpResponseMessage response = client.PostAsync(requestUrl
                                                                            , new StringContent(content, Encoding.UTF8, "application/json"))
                                                                            .Result)
                    {
                        // A non-success status throws here, which skips the read and the response
                        // log, and the catch leaves returnString empty. For example, a 500 reply
                        // gives "" back.
                        response.EnsureSuccessStatusCode();
                        returnString = response.Content.ReadAsStringAsync().Result;

                        // 로그 파일에 전체 내용 기록
                        AppendLog("FLOW_DVSN_API", 0, "", "", returnString);
                    }
                }

            }
            catch (Exception ex)
            {
                // Exceptions from settings, serialization, the network or the status check all end
                // here.
                LogHelper.ExceptionLog(ex);
            }

            return returnString;
        }

        // JSON 데이터를 application/json으로 전송
        public static string FLOW_EMPL_API(List<object> datalist)
        {
            string returnString = string.Empty;

            try
            {
                using (var client = new HttpClient())
                {
                    string requestUrl = AppSettings.Flow_SERVER_URL;
                    Dictionary<string, object> sendJSONDataOuter = new Dictionary<string, object>();
                    Dictionary<string, object> sendJSONDataInner = new Dictionary<string, object>();

                    sendJSONDataInner.Clear();
                    sendJSONDataInner.Add("USE_INTT_ID", AppSettings.Flow_USE_INTT_ID);
                    // Same flow as FLOW_DVSN_API, except the list goes under EMPL_REC and the tag
                    // is FLOW_EMPL_API.
                    sendJSONDataInner.Add("EMPL_REC", datalist);

                    var Certification_Key = new CertificationData<string, string, Dictionary<string, object>>("FLOW_EMPL_API"
                        , AppSettings.Flow_CNTS_CRTC_KEY, sendJSONDataInner);

                    sendJSONDataOuter.Clear();
                    sendJSONDataOuter.Add("JSONData", Certification_Key);

                    string content = JsonConvert.SerializeObject(sendJSONDataOuter);

                    // 로그 파일에 전체 내용 기록
                    AppendLog("FLOW_EMPL_API", 0, "", "", content);

                    using (HttpResponseMessage response = client.PostAsync(requestUrl
                                                                            , new StringContent(content, Encoding.UTF8, "application/json"))
                                                                            .Result)
                    {
                        response.EnsureSuccessStatusCode();
                        returnString = response.Content.ReadAsStringAsync().Result;

                        // 로그 파일에 전체 내용 기록
                        AppendLog("FLOW_EMPL_API", 0, "", "", returnString);
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
            }

            return returnString;
        }

        // JSON 데이터를 application/json으로 전송
        public static string FLOW_BOT_NOTI_API(string RCVR_USER_ID
                                              , string CNTN
                                              , string PREVIEW_LINK
                                              , string PREVIEW_TTL
                                              , string PREVIEW_CNTN)
        {
            string returnString = string.Empty;

            try
            {
                using (var client = new HttpClient())
                {
                    string requestUrl = AppSettings.Flow_SERVER_URL;
                    Dictionary<string, object> sendJSONDataOuter = new Dictionary<string, object>();
                    Dictionary<string, object> sendJSONDataInner = new Dictionary<string, object>();

                    List<Object> pushData = new List<Object>();
                    // BOT_ID comes from AppSettings.Flow_API_USER_ID. The five arguments are added
                    // as given, null values included, under their own keys.
                    sendJSONDataInner.Add("BOT_ID", AppSettings.Flow_API_USER_ID);
                    sendJSONDataInner.Add("RCVR_USER_ID", RCVR_USER_ID);
                    sendJSONDataInner.Add("CNTN", CNTN);
                    sendJSONDataInner.Add("PREVIEW_LINK", PREVIEW_LINK);
                    sendJSONDataInner.Add("PREVIEW_TTL", PREVIEW_TTL);
                    sendJSONDataInner.Add("PREVIEW_CNTN", PREVIEW_CNTN);
                    pushData.Add(sendJSONDataInner);

                    // Unlike the other two methods, the payload here is the flat inner dictionary
                    // itself rather than a list under a *_REC key.
                    var Certification_Key = new CertificationData<string, string, Dictionary<string, object>>("FLOW_BOT_NOTI_API"
                    , AppSettings.Flow_CNTS_CRTC_KEY, sendJSONDataInner);


                    sendJSONDataOuter.Clear();
                    sendJSONDataOuter.Add("JSONData", Certification_Key);


                    string content = JsonConvert.SerializeObject(sendJSONDataOuter);


                    // 로그 파일에 전체 내용 기록
                    AppendLog("FLOW_BOT_NOTI_API", 0, "", "", content);

                    using (HttpResponseMessage response = client.PostAsync(requestUrl
                                                                            , new StringContent(content, Encoding.UTF8, "application/json"))
                                                                            .Result)
                    {
                        response.EnsureSuccessStatusCode();
                        returnString = response.Content.ReadAsStringAsync().Result;

                        // 로그 파일에 전체 내용 기록
                        AppendLog("FLOW_BOT_NOTI_API", 0, "", "", returnString);
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
            }

            return returnString;
        }

        /// <summary>
        /// Writes one entry to Log/Notification under the parent of FolderPaths.WebRootPath, in a
        /// file named {tag}_{yyyyMMdd}.txt, so each tag gets a new file per local day. Does nothing
        /// when AppSettings.UseNotificationLogFile is false.
        /// </summary>
        private static void AppendLog(string tag, int resultCode, string resultMessage, string receiverIds, string json)
        {
            if (!AppSettings.UseNotificationLogFile)
            {
                return;
            }

            // 인증 키는 로그에 남기지 않음
            string certificationKey = AppSettings.Flow_CNTS_CRTC_KEY;
            // Every occurrence of the configured key is replaced with ****. An empty key is
            // skipped, because string.Replace rejects an empty search string.
            if (!string.IsNullOrEmpty(certificationKey) && json != null)
            {
                json = json.Replace(certificationKey, "****");
            }

            // Masking happens outside the lock; only building the entry, creating the folder and
            // appending are serialized.
            lock (mLockObject)
            {
                // Any failure here is discarded, so a logging problem never changes what the
                // public methods return.
                try
                {
                    var stringBuilder = new StringBuilder();
                    // An entry is a timestamp and result line, the receiver line, the JSON, then a
                    // blank line. Callers here pass 0 and empty strings, so the header reads
                    // "Result: 0, " and the second line is empty.
                    stringBuilder.AppendLine($"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}] Result: {resultCode}, {resultMessage}");
                    stringBuilder.AppendLine(receiverIds);
                    stringBuilder.AppendLine(json);
                    stringBuilder.AppendLine("");

                    // Example: a web root of /app/wwwroot gives /app/Log/Notification.
                    string logFolderPath = $"{Path.GetFullPath(Path.Combine(FolderPaths.WebRootPath, ".."))}/Log/Notification";

                    if (!Directory.Exists(logFolderPath))
                    {
                        Directory.CreateDirectory(logFolderPath);
                    }

                    // FileMode.Append creates the file when it is missing and writes at its end.
                    // FileShare.Write lets other handles write to the same file while this one is
                    // open.
                    using (var fs = new FileStream(
                                        $"{logFolderPath}/{tag}_{DateTime.Now.ToString("yyyyMMdd")}.txt",
                                        FileMode.Append,
                                        FileAccess.Write,
                                        FileShare.Write))
                    {
                        using (var sw = new StreamWriter(fs))
                        {
                            sw.Write(stringBuilder.ToString());
                            sw.Flush();
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
