/*
 * Serves as a base for MVC controllers that, before every action, either fills the ViewBag with
 * what the shared layout needs or sends an unavailable user to the login page. OnActionExecuting
 * sets userInfoHelper and StringHelper, which the permission and logging methods read afterwards,
 * so those methods assume it has already run. GetModuleAccessrestrictionType is the one method
 * that loads the user itself when the helper is unset. The access checks map a request path or
 * project code to an application number, ask AuthorityBiz for the answer and return false on any
 * exception. AccessLog records a user's visit to an application with the client address and local
 * time.
 */
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Authority.Business;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Logging;
using WelmeVex.Platform.Main.Business;
using WelmeVex.Platform.Main.DataModel;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Repository;
using Microsoft.AspNetCore.Antiforgery;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using System;
using System.IO;
using System.Linq;

namespace WelmeVex.Platform.Mvc
{
    public class BaseController : Controller
    {
        /// <summary>
        /// Cached site permission type for this controller instance; 0 means it has not yet been
        /// looked up.
        /// </summary>
        private int _SitePermissionType = 0;

        #region 페이지 처리 오버라이드 메서드

        public StringHelper StringHelper { get; private set; }
        public UserInfoHelper userInfoHelper { get; private set; }



        public override void OnActionExecuting(ActionExecutingContext context)
        {

            // Read on every action, so the helper reflects the current request's user.
            userInfoHelper = UserInfoHelper.GetCurrent();
            //session
            if (userInfoHelper.IsAvailability)
            {
                StringHelper = new StringHelper(userInfoHelper.LanguageCode);
                ViewBag.Lang = StringHelper;
                ViewBag.LanguageCode = userInfoHelper.LanguageCode;

                ConfigurationBiz configurationbiz = new ConfigurationBiz(userInfoHelper);
                ViewBag.DesignType = configurationbiz.USE_DesignType;
                var USE_UILayout = configurationbiz.USE_UILayout;

                // The layout setting names a view file, e.g. "_LayoutTop" becomes
                // "~/Areas/Layout/Views/_LayoutTop.cshtml".
                ViewBag.UILayout = String.Format("~/Areas/Layout/Views/{0}.cshtml", USE_UILayout);

                // Default logo, kept for the "_LayoutTop" layout and whenever no company file
                // exists.
                string CompanyMarksimg = "~/Img/logo.png";

                if (USE_UILayout != "_LayoutTop")
                {
                    string RepositoryURL = new RepositoryHelper().GetRepositoryWebPath("CompanyMarks");
                    // The company mark is a PNG named by company number under the repository's
                    // CompanyMarks web path, e.g. company 5 looks for a file named 5.png there.
                    string markPath = String.Format("{0}/{1}.png", RepositoryURL, userInfoHelper.CompanyNo);
                    // The web path is mapped to a disk path only to test that the file exists; the
                    // view receives the web path.
                    string tmpPath = HttpServerUtility.GetCurrent().MapPath(markPath);
                    if (System.IO.File.Exists(tmpPath))
                    {
                        CompanyMarksimg = markPath; // 회사 로고
                    }
                }

                ViewBag.CompanyMarksimg = CompanyMarksimg;

                CompanyInformationBiz CompanyInformationBiz = new CompanyInformationBiz(userInfoHelper);
                ViewBag.COMPANY_NAME = CompanyInformationBiz.COMPANY_NAME.ToString();
                // Also fills the per-instance site permission cache for later calls.
                ViewBag.SitePermission = GetSitePermissionType();

                //20221107 상단 제목을 DB에서 가져오는것이 아닌 Controller 프로젝트경로와 상수텍스트사전에 저장되어있는 이름을 출력.

                var path = Request.Path;

                // The first path segment names the module. For example, "/Main/UI/Index" splits
                // into "", "Main", "UI" and "Index", giving "Main"; a bare "/" gives an empty
                // name.
                string[] path_ary = path.ToString().Split('/');
                string layout_Emodulename = string.Empty;
                if (path_ary.Length > 1)
                {
                    layout_Emodulename = path_ary[1];
                }

                // The module title is shown only when the configuration turns it on; otherwise the
                // title is empty.
                if (configurationbiz.USE_Browser_Tap_ModuleTitle == true)
                    ViewBag.Layout_ModuleTitle = StringHelper.GetStringForModuleTitle_V2(layout_Emodulename);
                else
                    ViewBag.Layout_ModuleTitle = "";

                //20221109 상단 부분 빼기 마지막에 iframe추가하였지만 C#은 오픈로드를 안해줌으로 빼둠. 그래서 다시 넣어줌
                ViewBag.windowopen = Request.Query.ContainsKey("windowopen") ? Request.Query["windowopen"].ToString() : "";


                ViewBag.BrowserTap_Name = AppSettings.BrowserTap_Name;

                //메인화면 첫 접속경로: 사용자 설정이 없으면 환경설정의 기본값에서 메인화면으로 지정할 메뉴를 가져오는 식으로 적용.
                SettingBiz settingBiz = new SettingBiz();
                UserSetting userSetting = settingBiz.GetUserSetting(userInfoHelper.UserNo);
                String? mFirstProjectCode = "Main";

                // A user without a saved setting gets the default FirstProjectCode setting, and a
                // user with one gets its stored value.
                if (userSetting == null)
                {
                    mFirstProjectCode = settingBiz.GetDefaultUserSetting("FirstProjectCode").SettingValue;
                }
                else
                {
                    mFirstProjectCode = userSetting.FirstProjectCode;
                }

                ViewBag.mFirstProjectCode = mFirstProjectCode;

                ViewBag.Company = AppSettings.Company;

            }
            else
            {
                // Path and query string are passed to the login page in its url parameter below.
                string url = Request.Path;
                string Query = Request.QueryString.ToString();

                // 전자결재 로그인
                if (!(url.Contains("/UI/_EAPP/ERPRLogin.aspx") || url.Contains("/UI/_EAPP/ERPRGenuineLogin.aspx") || url.Contains("/Eapp/UI/EAContentView")))
                {
                    // Except for the listed electronic-approval login and content-view paths, an
                    // unavailable user is logged out and redirected.
                    userInfoHelper.Logout();
                    if(url.Contains("/Main/UI/Password"))
                    {
                        // The password page redirects to login without a return url.
                        context.Result = new RedirectResult("/login");
                    }
                    else
                    {
                        // Path and query are appended as they are, e.g. "/Main/UI/List" with
                        // "?a=1" gives "/login?&url=/Main/UI/List?a=1".
                        context.Result = new RedirectResult(string.Format("/login?&url={0}", url + Query));
                    }
                }
            }
        }

        /// <summary>
        /// Decides module access from the path segment after "/ui/" in the lowercased path. For
        /// example, "/Main/UI/Notice/List" becomes "/main/ui/notice/list", with "/ui/" at 5 and the
        /// segment running from 9 to the slash at 15, giving "notice".
        /// </summary>
        public bool Accessrestriction()
        {
            try
            {
                string path = Request.Path.ToString().ToLower();
                int ApplicationPathIndex = path.IndexOf("/ui/");
                if (ApplicationPathIndex == -1)
                {
                    // Paths without a "/ui/" segment are denied.
                    return false;
                }

                int ApplicationPathIndexEnd = path.IndexOf("/", ApplicationPathIndex + 4);
                if (ApplicationPathIndexEnd == -1)
                {
                    ApplicationPathIndexEnd = path.Length;
                }

                string ApplicationPath = path.Substring(ApplicationPathIndex + 4, ApplicationPathIndexEnd - ApplicationPathIndex - 4);

                _Application application = new ApplicationBiz().GetApplication(ApplicationPath);

                // An unknown application is still checked, as application 0, whereas
                // GetModuleAccessrestrictionType denies it outright.
                int applicationNo = application == null ? 0 : application.ApplicationNo;

                AuthorityBiz authoritybiz = new AuthorityBiz();
                UserBiz _UserBiz = new UserBiz();

                // Only the user's first department is used; a user with no department is checked
                // by user alone.
                var belongs = _UserBiz.GetUser(userInfoHelper.UserNo).Belongs;
                int DepartNo = belongs.Count > 0 ? belongs[0].DepartNo : 0;

                return authoritybiz.GetModuleAccessrestriction(applicationNo, userInfoHelper.UserNo, DepartNo);
            }
            catch (Exception ex)
            {
                // Failures are logged and deny access.
                LogHelper.ExceptionLog(ex);
                return false;
            }
        }

        public void AccessLog(int applicationNo)
        {
            // The connection's remote address is tried first; a blank result falls back to the
            // connection feature.
            string clientIP = Request.HttpContext.Connection.RemoteIpAddress.ToString();
            if (string.IsNullOrWhiteSpace(clientIP))
            {
                // get IP address from the current HTTP context
                clientIP = HttpContext.Features.Get<IHttpConnectionFeature>()?.RemoteIpAddress?.ToString();
            }

            // The access time uses the server's local clock, not UTC.
            AccessLog accesslog = new AccessLog()
            {
                UserNo = userInfoHelper.UserNo,
                ClientIP = clientIP,
                AccessDate = DateTime.Now,
                ApplicationNo = applicationNo
            };

            LogBiz accesslogbiz = new LogBiz();
            accesslogbiz.InsertAccessLog(accesslog);

        }

        public int GetSitePermissionType()
        {
            // A stored 0 cannot be told from an unloaded value, so it is looked up again.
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

        /// <summary>
        /// Denies access for an unknown project code or any exception; otherwise the answer comes
        /// from the user's module permission.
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

        public bool GetModuleAccessrestrictionType(string projectCode)
        {
            try
            {
                _Application application = new ApplicationBiz().GetApplication(projectCode);

                if (application == null)
                {
                    return false;
                }

                AuthorityBiz authoritybiz = new AuthorityBiz();
                // Can run before OnActionExecuting has set the helper, so it loads the current
                // user itself.
                if (userInfoHelper == null)
                {
                    userInfoHelper = UserInfoHelper.GetCurrent();
                }
                // Uses the helper's DepartNo, whereas Accessrestriction uses the user's first
                // department.
                return authoritybiz.GetModuleAccessrestriction(application.ApplicationNo, userInfoHelper.UserNo, userInfoHelper.DepartNo);
            }
            catch
            {
                return false;
            }
        }
        #endregion
    }
}
