/*
 * Fetches web content with HttpClient and blocks on each asynchronous call through Result or Wait,
 * so every method returns a plain string synchronously. The two WebPage methods copy every cookie
 * of the current incoming request, read through HttpContextHelper, into a Cookie header on the
 * outgoing request, so they need an active request context. The GET download paths decode bytes
 * with the Encoding property, while the POST and HttpGetService paths read the body through
 * ReadAsStringAsync instead.
 */
using System.Net.Http;
using System.Text;

namespace System.Net
{
    public class WebClient_WelmeVex
    {
        /// <summary>
        /// Defaults to ASCII, which decodes response bytes above 127 as '?'. Set it before calling
        /// for pages in other encodings.
        /// </summary>
        public Encoding Encoding { get; set; } = Encoding.ASCII;

        public string DownloadString(string address)
        {
            var httpClient = new HttpClient();
            return new IO.StreamReader(httpClient.GetStreamAsync(address).Result, Encoding).ReadToEnd();
        }

        public string WebPageDownloadString(string address)
        {
            string htmlResult = string.Empty;

            using (var httpClient = new HttpClient())
            {
                var uri = address;
                httpClient.BaseAddress = new Uri(uri);

                var cookies = WelmeVex.Platform.Common.HttpContextHelper.HttpContext.Request.Cookies;

                System.Text.StringBuilder cookieStr = new System.Text.StringBuilder();

                foreach (var cookie in cookies)
                {
                    // Builds name=value; pairs with no escaping, so cookies a=1 and b=2 give the
                    // header a=1;b=2;.
                    cookieStr.Append(string.Format("{0}={1};", cookie.Key.ToString(), cookie.Value.ToString()));
                }

                httpClient.DefaultRequestHeaders.Add("Cookie", cookieStr.ToString());

                htmlResult = new IO.StreamReader(httpClient.GetStreamAsync(uri).Result, Encoding).ReadToEnd();
            }

            return htmlResult;
        }
        public string WebPageDownloadString_Post(string address, string json)
        {
            string respContent = string.Empty;

            using (var client = new HttpClient())
            {
                var uri = address;
                client.BaseAddress = new Uri (uri);

                var cookies = WelmeVex.Platform.Common.HttpContextHelper.HttpContext.Request.Cookies;

                System.Text.StringBuilder cookieStr = new System.Text.StringBuilder();

                foreach (var cookie in cookies)
                {
                    cookieStr.Append(string.Format("{0}={1};", cookie.Key.ToString(), cookie.Value.ToString()));
                }

                client.DefaultRequestHeaders.Add("Cookie", cookieStr.ToString());

                var Response = System.Threading.Tasks.Task.Run(
                  () => { 
                      // The body is sent as UTF-8 JSON, and the response body is returned whatever
                      // its status code.
                      return client.PostAsync(uri,
                          new StringContent(json, Encoding.UTF8, "application/json"));
                      }
                    );

                Response.Wait();

                respContent = Response.Result.Content.ReadAsStringAsync().Result;
            }

            return respContent;
        }

        public string HttpGetService(string url)
        {
            HttpResponseMessage response = new HttpResponseMessage();

            using (var httpClient = new HttpClient())
            {
                var uri = url;
                // The body is returned whether or not the status code indicates success.
                response = httpClient.GetAsync(url).Result;

                bool Flag = response.IsSuccessStatusCode;
                return response.Content.ReadAsStringAsync().Result;
            }
        }

    }
}
