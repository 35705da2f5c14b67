/*
 * Serves as a base for API controllers that resolves the current user's context when the
 * controller is constructed. The constructor calls GetUserInfoHelper, which fetches the current
 * user and settles a language code. When the user record is not available, it also assigns a
 * company number, and it builds the StringHelper that later code reads. The permission methods
 * then use the user number held by that helper, so they depend on the constructor having run. The
 * site permission type is cached per controller instance, and the Result helpers wrap codes,
 * messages and data into a ViewModel for responses.
 */
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Authority.Business;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;

namespace WelmeVex.Platform.Mvc
{
    /// <summary>
    /// Asks that no response from these actions be cached or stored.
    /// </summary>
    [ResponseCache(Location = ResponseCacheLocation.None, NoStore = true)]
    public class BaseApiController : ControllerBase
    {
        /// <summary>
        /// Cached site permission type for this controller instance; 0 means it has not yet been
        /// looked up.
        /// </summary>
        private int _SitePermissionType = 0;
        public StringHelper StringHelper { get; private set; }
        public UserInfoHelper userInfoHelper { get; private set; }

        #region 페이지 처리 오버라이드 메서드

        public BaseApiController() : base()
        {
            // With an empty argument, a user who has no language code is given an empty code.
            userInfoHelper = GetUserInfoHelper(string.Empty);
        }

        /// <summary>
        /// 회사별 사용하는 텍스트 객체 가져오기
        /// </summary>
        /// <param name="languageCode"></param>
        /// <returns></returns>
        public UserInfoHelper GetUserInfoHelper(string languageCode)
        {
            // Taken before any branch because the multi-site company lookup below reads the
            // request host from it.
            var context = new HttpContextAccessor().HttpContext;

            userInfoHelper = UserInfoHelper.GetCurrent();

            if (string.IsNullOrWhiteSpace(userInfoHelper.LanguageCode))
            {
                // Only the exact lowercase "ko" is upper-cased; any other value, such as "en", is
                // passed through unchanged.
                if (languageCode == "ko")
                {
                    languageCode = "KO";
                }
                userInfoHelper.SetLanguageCode(languageCode);
            }
            else
            {
                // Re-applies the code the user already has, so a stored language wins over the
                // argument.
                userInfoHelper.SetLanguageCode(userInfoHelper.LanguageCode);
            }

            // api 회사정보 SET
            if (!userInfoHelper.IsAvailability)
            {
                // 웹서비스 실행시 확인 후 예외처리 추가.
                if (AppSettings.BuildSingleSite)
                {
                    userInfoHelper.SetCompanyNo(1); // 기본값
                }
                else
                {
                    var companyBiz = new CompanyBiz();
                    // Host.Value carries the port when one is present, e.g. "localhost:8080", so
                    // the domain lookup sees host and port together.
                    var company = companyBiz.GetCompanyByDomain(context.Request.Host.Value); // localhost:8080/api/login
                    if (company != null)
                    {
                        userInfoHelper.SetCompanyNo(company.CompanyNo);
                    }
                    else
                    {
                        // 0 marks that no company matched the request host.
                        userInfoHelper.SetCompanyNo(0);
                    }
                }
            }

            // Built after the language is settled, so texts follow the final code.
            StringHelper = new StringHelper(userInfoHelper.LanguageCode);

            return userInfoHelper;
        }

        public int GetSitePermissionType()
        {
            // The type is fetched at most once per instance, except that a stored value of 0
            // cannot be told from an unloaded one and is looked up again.
            if (_SitePermissionType == 0)
            {
                var authoritybiz = new AuthorityBiz();
                var sitepermission = authoritybiz.GetSitePermission(userInfoHelper.UserNo);

                if (sitepermission != null)
                {
                    _SitePermissionType = sitepermission.PermissionType;
                }
                else
                {

                    // A user without a site permission record gets type 3.
                    _SitePermissionType = 3;
                }
            }

            return _SitePermissionType;
        }

        public bool GetModulePermissionType()
        {
            try
            {
                string path = Request.Path;
                // The application code is the path segment after "/ui/", found case-insensitively
                // but cut from the original path. For example, "/api/UI/Board" gives index 4 and
                // start 8; with no further slash the end is 13, which yields "Board".
                int ApplicationPathIndex = path.ToLower().IndexOf("/ui/");
                int ApplicationPathIndexEnd = path.IndexOf("/", ApplicationPathIndex + 4);
                if (ApplicationPathIndexEnd == -1)
                {
                    ApplicationPathIndexEnd = path.Length;
                }

                string ApplicationPath = path.Substring(ApplicationPathIndex + 4, ApplicationPathIndexEnd - ApplicationPathIndex - 4);

                _Application application = new ApplicationBiz().GetApplication(ApplicationPath);

                // An unknown application denies access.
                if (application == null)
                {
                    return false;
                }

                AuthorityBiz authoritybiz = new AuthorityBiz();
                return authoritybiz.GetModulePermission(application.ApplicationNo, userInfoHelper.UserNo);
            }
            catch
            {
                // Any failure during parsing or lookup denies access.
                return false;
            }
        }

        /// <summary>
        /// Same check as the overload above, with the application code given directly instead of
        /// read from the path.
        /// </summary>
        public bool GetModulePermissionType(string projectCode)
        {
            try
            {
                _Application application = new ApplicationBiz().GetApplication(projectCode);

                if (application == null)
                {
                    return false;
                }

                AuthorityBiz authoritybiz = new AuthorityBiz();
                return authoritybiz.GetModulePermission(application.ApplicationNo, userInfoHelper.UserNo);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds a response with only code and data; ResMsg and Status stay null.
        /// </summary>
        protected ViewModel Result_Event(string resCd, string resData)
        {
            return new ViewModel()
            {
                ResCd = resCd,
                ResData = resData
            };
        }
        protected ViewModel Result_Event(string resCd, string resData, string resMsg)
        {
            return new ViewModel()
            {
                ResCd = resCd,
                ResData = resData,
                ResMsg = resMsg
            };
        }
        protected ViewModel Result(string resCd, string resMsg)
        {
            return new ViewModel()
            {
                ResCd = resCd,
                ResMsg = resMsg
            };
        }
        protected ViewModel Result(string resCd,string status, string resData, string resMsg)
        {
            return new ViewModel()
            {
                ResCd = resCd,
                Status = status,
                ResData = resData,
                ResMsg = resMsg
            };
        }
        /// <summary>
        /// Standard success response with code "200" and a fixed success message.
        /// </summary>
        protected ViewModel ResultOK()
        {
            return new ViewModel()
            {
                ResCd = "200",
                ResMsg = "성공"
            };
        }


        #endregion
    }

}
