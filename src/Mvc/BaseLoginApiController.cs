/*
 * Base API controller with caching disabled whose constructor, unlike BaseApiController's, loads
 * no user, language or company.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace WelmeVex.Platform.Mvc
{
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public class BaseLoginApiController : ControllerBase
    {


        #region 페이지 처리 오버라이드 메서드

        public BaseLoginApiController() : base()
        {
        }

        #endregion
    }
}
