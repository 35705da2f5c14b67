/*
 * Base API controller that keeps the injected IHttpContextAccessor in a public field so subclasses
 * can reach the current request.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;


namespace WelmeVex.Platform.Mvc
{
    public class BaseHttpContext : ControllerBase
    {
        public IHttpContextAccessor _httpContextAccessor;

        public BaseHttpContext(IHttpContextAccessor httpContextAccessor)
        {
            this._httpContextAccessor = httpContextAccessor;
        }
    }
}
