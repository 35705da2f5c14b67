/*
 * Keeps one IHttpContextAccessor in a static field so static code can reach the current request;
 * Configure must run before HttpContext is read.
 */
using Microsoft.AspNetCore.Http;

namespace WelmeVex.Platform.Common
{
    public class HttpContextHelper
    {
        static IHttpContextAccessor mHttpContextAccessor;
        public static void Configure(IHttpContextAccessor httpContextAccessor)
        {
            mHttpContextAccessor = httpContextAccessor;
        }
        public static HttpContext HttpContext
        {
            get { return mHttpContextAccessor.HttpContext; }
        }
    }
}
