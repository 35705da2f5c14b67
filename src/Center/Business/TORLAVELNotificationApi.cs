/*
 * Posts a message for one user to a notification endpoint set in application settings and returns
 * the endpoint's response body. The fields are sent form-encoded; their JSON form and the response
 * are appended to a daily log file when file logging is enabled. Failures are logged and yield an
 * empty string.
 */
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Logging;

using Microsoft.AspNetCore.Html;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace WelmeVex.Platform.Center.Business
{
    /// <summary>TORLAVEL Notification API를 이용한 사용자 메시지 전송</summary>
    public class TORLAVELNotificationApi
    {
        /// <summary>TORLAVEL Notification API로 Messages를 호출합니다.</summary>
        public static string MESSAGES_API(string toUsername, string topic, string title, string body, string linkUri)
        {
            string returnValue = string.Empty;
            try
            {
                using (var client = new HttpClient())
                {
                    string url = AppSettings.TORLAVEL_noticePush_URL;
                    // The room value from settings is sent as the newsSeq field.
                    string newsSeq = AppSettings.TORLAVEL_noticePush_Room;  
                    var values = new Dictionary<string, string>();
                    values.Clear();
                    values.Add("newsSeq", newsSeq);
                    values.Add("sawonNo", toUsername);
                    // The link is appended on its own line after the body; title and topic are not
                    // sent.
                    values.Add("msg", $"{body}{Environment.NewLine}{linkUri}");
                    string jsonMessage = JsonConvert.SerializeObject(values);
                    // The JSON copy exists only for the log; the request itself is
                    // form-url-encoded.
                    AppendLog("messages", 0, "", "", jsonMessage);
                    FormUrlEncodedContent content = new FormUrlEncodedContent(values);
                    // Blocks on the async post and read through Result, so the calling thread
                    // waits for the whole exchange.
                    using (var response = client.PostAsync(url, content).Result)
                    {
                        // A non-success status throws here and lands in the catch, so the caller
                        // gets an empty string.
                        response.EnsureSuccessStatusCode();
                        returnValue = response.Content.ReadAsStringAsync().Result;
                        AppendLog("messages", 0, "", "", returnValue);
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
            }
            return returnValue;
        }

        /// <summary>Notification API 사용시 요청 로그를 기록합니다.</summary>
        private static void AppendLog(string tag, int resultCode, string resultMessage, string receiverIds, string json)
        {
            // With logging disabled the method returns before touching the lock or the file
            // system.
            if (!AppSettings.UseNotificationLogFile)
            {
                return;
            }

            // The shared static lock serializes writers so entries from concurrent calls in this
            // process do not interleave.
            lock (mLockObject)
            {
                try
                {
                    StringBuilder sb = new StringBuilder();
                    sb.AppendLine(string.Format("[{0}] Result: {1}, {2}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), resultCode, resultMessage));
                    sb.AppendLine(receiverIds);
                    sb.AppendLine(json);
                    sb.AppendLine("");

                    // Logs go to Log/Notification under the parent of the web root, created on
                    // first use.
                    string directory = string.Format("{0}/Log/Notification", Path.GetFullPath(Path.Combine(FolderPaths.WebRootPath, "..")));
                    if (!Directory.Exists(directory))
                    {
                        Directory.CreateDirectory(directory);
                    }

                    // Opens in append mode a file named from the tag and the current day, such as
                    // messages_yyyyMMdd.txt, so each call adds to that day's file.
                    using (FileStream fs = new FileStream(string.Format("{0}/{1}_{2}.txt", directory, tag, DateTime.Now.ToString("yyyyMMdd")), FileMode.Append, FileAccess.Write, FileShare.Write))
                    {
                        using (StreamWriter sw = new StreamWriter(fs))
                        {
                            sw.Write(sb.ToString());
                            sw.Flush();
                        }
                    }
                }
                catch (Exception)
                {
                    
                }
            }
        }

        private static object mLockObject = new object();
    }
}
