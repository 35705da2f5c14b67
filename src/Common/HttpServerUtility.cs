/*
 * Shared request helpers behind one static instance. They map site paths under the web root, read
 * the client address of the current request, and copy a downloaded page's text into a writer.
 */
using WelmeVex.Platform.Configuration;
using Microsoft.AspNetCore.Http;
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace WelmeVex.Platform.Common
{
    public class HttpServerUtility
    {
        static HttpServerUtility mServerUtility = new HttpServerUtility();
        public static HttpServerUtility GetCurrent()
        {
            return mServerUtility;
        }
        public string MapPath(string path)
        {
            // Only rooted paths are accepted: "/UI/App/x.xml" is appended to WebRootPath, and
            // FileInfo.FullName returns the result as a full path.
            if (path.StartsWith("/"))
            {
                FileInfo fileInfo = new FileInfo(FolderPaths.WebRootPath + path);
                return fileInfo.FullName;
            }
            else
            {
                throw new ArgumentException("value is wrong.", "path");
            }
        }
        public string GetRemoteIP()
        {
            HttpRequest request = HttpContextHelper.HttpContext.Request;
            if (request.Headers.ContainsKey("X-Forwarded-For"))
            {
                // Takes the first entry of the forwarded chain, so the header "client, proxy1,
                // proxy2" gives "client"; empty entries are dropped before picking.
                return request.Headers["X-Forwarded-For"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)[0];
            }
            else
            {
                // Without the header, the remote address of the connection itself is used.
                return request.HttpContext.Connection.RemoteIpAddress.ToString();
            }
        }
        public void Execute(string path, StringWriter writer)
        {
            HttpClient httpClient = new HttpClient();
            // This blocks on .Result until the download finishes, and decodes the body as UTF-8,
            // so non-ASCII text is kept.
            StreamReader streamReader = new StreamReader(httpClient.GetStreamAsync(path).Result, Encoding.UTF8);
            writer.Write(streamReader.ReadToEnd());
        }

    }
}
