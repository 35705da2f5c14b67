/*
 * Route attribute that also reports GET and POST as the action's allowed HTTP methods through
 * IActionHttpMethodProvider, so an action carrying it answers both verbs at its template.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Routing;

namespace WelmeVex.Platform.Mvc
{
    public class CCRouteAttribute : RouteAttribute, IActionHttpMethodProvider
    {
        /// <summary>
        /// A single static sequence shared by every instance; each attribute returns the same two
        /// methods.
        /// </summary>
        private static IEnumerable<string> mHttpMethods = new[] { "GET", "POST" }.AsEnumerable();
        public IEnumerable<string> HttpMethods
        {
            get { return mHttpMethods; }
        }
        public CCRouteAttribute(string template)
            : base(template)
        { }
    }
}
