/*
 * Result filter that, for view results only, creates antiforgery tokens for the request and copies
 * the request token into an "XSRF-TOKEN" cookie. HttpOnly is false so page script can read the
 * token. API and other non-view results get no cookie.
 */
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Mvc.Filters;
using System.Linq;

namespace WelmeVex.Platform.Mvc
{
    public sealed class CCAntiForgeryTokenFilter : ResultFilterAttribute
    {
        private readonly IAntiforgery antiforgery;

        public CCAntiForgeryTokenFilter(IAntiforgery antiforgery)
        {
            this.antiforgery = antiforgery;
        }

        public override void OnResultExecuting(ResultExecutingContext context)
        {

            if (context.Result is Microsoft.AspNetCore.Mvc.ViewResult)
            {
                var tokens = antiforgery.GetAndStoreTokens(context.HttpContext);
                context.HttpContext.Response.Cookies.Append("XSRF-TOKEN", tokens.RequestToken, new Microsoft.AspNetCore.Http.CookieOptions { HttpOnly = false });
            }
        }
    }
}
