/*
 * Builds pages from Razor views while running a postback-style page lifecycle around them. A
 * derived action calls InitController with a view name, which loads the current user, redirects
 * users who are not logged in or are restricted, and fills the shared HtmlHead with scripts,
 * styles, meta tags and an inline user-info script. It then logs module access and lets the
 * FindControls and Page_Load overrides run. FindControlByID creates each control, stores it in
 * AllOfControls, which the view model is also given, and on POST copies the submitted form value
 * into it. On a POST that names an update panel, the whole view is rendered to a string and only
 * the panels marked for updating go back as JSON; otherwise the named view is returned with the
 * view model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Reflection;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.Extensions.Primitives;
using Microsoft.AspNetCore.Http.Features;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Authority.Business;
using WelmeVex.Platform.Authority.DataModel;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Mvc.DotNetControls;
using WelmeVex.Platform.Mvc.HtmlControls;
using WelmeVex.Platform.Mvc.NordeLorControls;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Logging;
using HtmlAgilityPack;

namespace WelmeVex.Platform.Mvc
{
    public class CCControllerCenter : Controller
    {
        /// <summary>
        /// When false, InitController adds IsDefaultContextMenu.js to the head. Only the
        /// two-argument constructor sets it, and the parameterless constructor passes false.
        /// </summary>
        bool IsContextMenu = false;  // default contextmenu script.
             
        #region public bool Is64Bit
        /// <summary>
        /// True only when the User-Agent header contains both "Win64" and "x64", matched
        /// case-sensitively; e.g. "Windows NT 10.0; Win64; x64" gives true, while "WOW64" alone
        /// gives false.
        /// </summary>
        public bool Is64Bit
        {
            get
            {
                string tempAgent = (string)this.Request.Headers["User-Agent"];  
                if (tempAgent.Contains("Win64") && tempAgent.Contains("x64"))
                {
                   return true;
                }

                return false;
            }
        }
        #endregion

        #region public UserInfoHelper UserInfoHelper
        /// <summary>
        /// Assigned in InitController from UserInfoHelper.GetCurrent(), so the members that read it
        /// depend on InitController having run first.
        /// </summary>
        public UserInfoHelper UserInfoHelper { get; private set; }
        #endregion
        #region public StringHelper StringHelper
        /// <summary>
        /// Built in InitController for the current user's language code.
        /// </summary>
        public StringHelper StringHelper { get; private set; }
        #endregion

        /// <summary>
        /// Cache for GetSitePermissionType; 0 means not loaded yet.
        /// </summary>
        int _SitePermissionType = 0;
        #region public int GetSitePermissionType()
        /// <summary>
        /// Loads the current user's site permission once per controller instance and caches it,
        /// caching 3 when no record exists. Because 0 marks the cache as empty, a stored
        /// PermissionType of 0 is looked up again on every call.
        /// </summary>
        public int GetSitePermissionType()
        {
            if (_SitePermissionType == 0)
            {
                AuthorityBiz authBiz = new AuthorityBiz();
                SitePermission sitePermission = authBiz.GetSitePermission(UserInfoHelper.UserNo);

                if (sitePermission != null)
                {
                    _SitePermissionType = sitePermission.PermissionType;
                }
                else
                {
                    _SitePermissionType = 3;
                }
            }
     
            return _SitePermissionType;
        }

        #endregion

        #region public bool GetModulePermissionType()
        /// <summary>
        /// Takes the application ID from the path segment after "/ui/", found case-insensitively
        /// but cut from the original path, so its case is kept. Example: "/UI/Board/List" gives
        /// nFirst 0 and nEnd 9, so Substring(4, 5) is "Board"; "/UI/Board" has no later slash, so
        /// nEnd becomes its length 9 and the result is again "Board". An unknown application, or
        /// any exception, gives false.
        /// </summary>
        public bool GetModulePermissionType()
        {
            try
            {
                string reqestURL = (string)this.Request.Path; ;
                int nFirst = reqestURL.ToLower().IndexOf("/ui/");
                int nEnd = reqestURL.IndexOf("/", nFirst + 4);

                // With no slash after the segment, the segment runs to the end of the path.
                if (nEnd == -1)
                {
                    nEnd = reqestURL.Length;
                }

                string applicationID = reqestURL.Substring(nFirst + 4, nEnd - nFirst - 4);
                ApplicationBiz applicationBiz = new ApplicationBiz();
                _Application application = applicationBiz.GetApplication(applicationID);
                if (application == null)
                {
                    return false;
                }

                AuthorityBiz authorityBiz = new AuthorityBiz();

                return authorityBiz.GetModulePermission(application.ApplicationNo, UserInfoHelper.UserNo);
            }
            catch
            {
                return false;
            }
        }
        #endregion

        #region public CCControllerViewModel ViewModel
        /// <summary>
        /// Created in InitController and also put into HttpContext.Items under a fixed key, so
        /// other code in the same request can reach it without a controller reference. It is given
        /// Head and AllOfControls when it is constructed.
        /// </summary>
        public CCControllerViewModel ViewModel { get; private set; }
        #endregion

        #region public CCControllerCenter()
        /// <summary>
        /// Defaults to checking the login and adding the default context-menu script.
        /// </summary>
        public CCControllerCenter()
            :this(true, false)
        {

        }
        #endregion

        #region public CCControllerCenter(bool isCheckAvailability, bool isContextMenu)
        /// <summary>
        /// isCheckAvailability turns the login redirect in InitController on or off; a true
        /// isContextMenu leaves out IsDefaultContextMenu.js.
        /// </summary>
        public CCControllerCenter(bool isCheckAvailability, bool isContextMenu)
        {
            IsCheckAvailability = isCheckAvailability;
            IsContextMenu = isContextMenu;
        }
        #endregion

        #region public HtmlHead Head
        /// <summary>
        /// Collects head elements. The AddFirst* and meta helpers insert at index 0, so among them
        /// the last one added ends up first, while AddScriptTag and AddLinkStyleTag append to the
        /// end.
        /// </summary>
        public HtmlHead Head { get; private set; } = new HtmlHead();
        #endregion

        #region public Dictionary<string, IHtmlContent> AllOfControls
        /// <summary>
        /// Keyed by control ID. FindControlByID uses Dictionary.Add, so registering the same ID
        /// twice throws an ArgumentException.
        /// </summary>
        public Dictionary<string, IHtmlContent> AllOfControls { get; private set; } = new Dictionary<string, IHtmlContent>();
        #endregion

        #region public Dictionary<string, UserControl> AllOfUserControls
        /// <summary>
        /// Holds user controls found by ID under that ID, and user controls from LoadControl under
        /// a fresh GUID key; InitController calls Call_Page_Load on each of them.
        /// </summary>
        public Dictionary<string, UserControl> AllOfUserControls { get; private set; } = new Dictionary<string, UserControl>();
        #endregion

        bool IsCheckAvailability = true; // 로그인 계정 체크.

        #region public HttpServerUtility Server
        public HttpServerUtility Server { get; private set;} = HttpServerUtility.GetCurrent();
        #endregion
        
        #region public bool IsPostBack
        /// <summary>
        /// True only when the request method is "POST". It is set in InitController before
        /// FindControls, so FindControlByID knows whether to read form values.
        /// </summary>
        public bool IsPostBack { get; private set; }
        #endregion

        #region public IActionResult InitController(string viewName)
        /// <summary>
        /// ID of the element that started an update-panel post, read from the form. It is sent back
        /// as TriggerID in the JSON, or becomes history data when the panel ID is "ScriptManager".
        /// </summary>
        string MainTriggerID = "";
        /// <summary>
        /// Filled by FindControlByID on POST only. InitPostBackEnvironment looks up the posted
        /// panel here, and the JSON response sends every panel whose CanUpdatingPanel is true.
        /// </summary>
        public Dictionary<string, UpdatePanel> DicOfUpdatePanels = new Dictionary<string, UpdatePanel>();
        /// <summary>
        /// One per controller. InitPostBackEnvironment sets its async state, and InitController
        /// reads that state to decide how Page_Load errors are handled and whether a history script
        /// is emitted.
        /// </summary>
        ScriptManager CurrentScriptManager = new ScriptManager();
        /// <summary>
        /// Kept so that RenderViewAsString can render the same view again for update-panel
        /// responses.
        /// </summary>
        string ControllerViewName = "";

        /// <summary>
        /// The order of steps matters. User and view model come first because every later step
        /// reads them. The login and access checks redirect and return an EmptyResult, so nothing
        /// else runs for those requests. FindControls runs before InitPostBackEnvironment so the
        /// posted panel is already registered. Page_Load runs after posted values are in the
        /// controls, and update-panel posts return JSON before the full view is built.
        /// </summary>
        public IActionResult InitController(string viewName)
        {
            ControllerViewName = viewName;

            if (this.Request.Method == "POST")
            {
                IsPostBack = true;
            }

            UserInfoHelper = UserInfoHelper.GetCurrent();
            StringHelper = new WelmeVex.Platform.Common.StringHelper(UserInfoHelper.LanguageCode);
            ViewModel = new CCControllerViewModel(UserInfoHelper, StringHelper, Head, AllOfControls);
            this.HttpContext.Items["_welmevex_platform_view_model_"] = ViewModel;

            string requestPath = (string)this.Request.Path;

            #region 로그인
            // Requests whose host equals AppSettings.MainDomain skip the login check. On other
            // hosts, a user who is not available is redirected unless the path is one of the login
            // pages below or ends in AutoLogin.aspx, which keeps the login pages from redirecting
            // to themselves.
            if (this.Request.Host.Value != AppSettings.MainDomain)
            {
                if (IsCheckAvailability && !UserInfoHelper.IsAvailability)
                {
                    if (!(string.Equals(requestPath, "/UI/Login/UserLogin.aspx", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(requestPath, "/UI/Login/UserLogin_jalmenex.aspx", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(requestPath, "/UI/Login/SSOLogin.ubi", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(requestPath, "/UI/_EAPP/ERPRLogin.aspx", StringComparison.OrdinalIgnoreCase)
                        || string.Equals(requestPath, "/UI/_EAPP/ERPRGenuineLogin.aspx", StringComparison.OrdinalIgnoreCase)
                        || requestPath.EndsWith("AutoLogin.aspx", StringComparison.OrdinalIgnoreCase))
                    )
                    {
                        // Before the redirect, the company number is set: 1 for a single-site
                        // build, otherwise the company matched by the request host, or -1 when no
                        // company matches. The configuration flag then picks which login page to
                        // send the user to.
                        if (AppSettings.BuildSingleSite)
                        {
                            UserInfoHelper.SetCompanyNo(1);
                        }
                        else
                        {
                            CompanyBiz companyBiz = new CompanyBiz();
                            Company company = companyBiz.GetCompanyByDomain(base.Request.Host.Value);
                            if (company == null)
                            {
                                UserInfoHelper.SetCompanyNo(-1); 
                            }
                            else
                            {
                                UserInfoHelper.SetCompanyNo(company.CompanyNo);
                            }
                        }
                        var configurationBiz = new ConfigurationBiz(UserInfoHelper);
                        if (configurationBiz.USE_HEADER_MENU_3)
                        {
                            this.Response.Redirect("/UI/Login/UserLogin_jalmenex.aspx");
                        }
                        else
                        {
                            this.Response.Redirect("/UI/Login/UserLogin.aspx");
                        }
                        
                        // The redirect is only set on the response; returning here stops the rest
                        // of the setup from running.
                        return new EmptyResult();
                    }
                }
            }
            #endregion

            #region 접근제한
            if (Accessrestriction())
            {
                this.Response.Redirect("/UI/Login/AccessrestrictionPage.aspx");

                return new EmptyResult();
            }
            #endregion

            #region 스크립트 로딩
            #region 공통
            // Each AddFirstScriptTag inserts at index 0, so these end up in reverse order:
            // jquery-1.7.2.min.js first, then jquery-extend.js, Prototype.js, ControlEvents.js,
            // TimeZoneOffset_Cookie.js, ScriptManager.js and, if added, IsDefaultContextMenu.js.
            // Controls/min.js is appended after them.
            if (!IsContextMenu)
            {
                AddFirstScriptTag("/Js/Common/IsDefaultContextMenu.js");
            }

            AddFirstScriptTag("/Js/Common/ScriptManager.js");
            AddFirstScriptTag("/Js/Common/TimeZoneOffset_Cookie.js");
            AddFirstScriptTag("/Js/Common/ControlEvents.js");
            AddFirstScriptTag("/Js/Common/Prototype.js");
            AddFirstScriptTag("/Js/jquery-extend.js");
            AddFirstScriptTag("/Js/jquery-1.7.2.min.js");
            #endregion

            #region 컨트롤
            AddScriptTag("/Js/Controls/min.js");

            if (AppSettings.BuildSingleSite)
            {
                var configurationBiz = new ConfigurationBiz(UserInfoHelper);
                bool useEditorType = (configurationBiz.USE_EDITORTYPE == "XTagFreeWebEditor");
            }
            #endregion

            #region CSS
            string language = UserInfoHelper.LanguageCode;

            // Only KO, EN and VN have their own stylesheets. Any other code, e.g. "JA", falls back
            // to Default_EN.css, and because the comparison is case-sensitive, "ko" falls back as
            // well.
            if (language == "KO" || language == "EN" || language == "VN")
            {
                AddFirstLinkStyleTag("/CSS/Default_" + UserInfoHelper.LanguageCode + ".css");
            }
            else
            {
                AddFirstLinkStyleTag("/CSS/Default_EN.css");
            }

            AddLinkStyleTag("/CSS/Controls/min.css");
            #endregion

            #region UserInfo
            // Exposes the user's number, ID and language to client scripts as
            // window.UserInfoHelper. String values go through JavaScriptStringEncode so quotes or
            // backslashes in them cannot end the quoted literal; UserNo is written unquoted as a
            // number.
            StringBuilder userInfoScript = new StringBuilder();

            userInfoScript.Append("window.UserInfoHelper = {};");
            userInfoScript.AppendFormat("window.UserInfoHelper.UserNo = {0};", UserInfoHelper.UserNo);
            userInfoScript.AppendFormat("window.UserInfoHelper.UserID = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(UserInfoHelper.UserID));
            userInfoScript.AppendFormat("window.UserInfoHelper.LanguageCode = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(UserInfoHelper.LanguageCode));

            HtmlScript userInfoHtmlScript = new HtmlScript();
            userInfoHtmlScript.Attributes["type"] = "text/javascript";
            userInfoHtmlScript.InnerHtml = userInfoScript.ToString();
            // Inserted at index 0 after the script tags, so window.UserInfoHelper is defined
            // before the common scripts run.
            this.Head.Controls.Insert(0, userInfoHtmlScript);
            #endregion
            #endregion

            #region Brower 함수 및 옵션
            #region Meta
            // Added last at index 0, so the head starts with this meta tag, then the user-info
            // script, the language stylesheet, and the jQuery and common scripts.
            AddIEMetaTag("IE=Edge");
            #endregion

            #region Header
            // Headers.Add throws if a header with the same name is already set, so these lines
            // expect none of them to exist yet. The three caching headers tell browsers and
            // proxies not to reuse a stored copy of the page.
            this.Response.Headers.Add("X-UA-Compatible", "requiresActiveX=true");
            this.Response.Headers.Add("Cache-Control", "no-cache, no-store, max-age=0, must-revalidate");
            this.Response.Headers.Add("Pragma", "no-cache"); // 하위호환성
            this.Response.Headers.Add("Expires", "0"); // 컨텐츠 만료일
            #endregion
            #endregion

            #region 모듈 접근 로그
            // Logs one access for each non-postback request from an available user when the
            // lowercased path ends in start.aspx or start.ubi or has no .aspx, .ascx or .asmx in
            // it. For example, "/ui/board/start.aspx" and "/ui/board/list" are logged, but
            // "/ui/board/list.aspx" is not. Only paths whose ID resolves to a nonzero application
            // number are logged, and any exception is swallowed so logging cannot stop the page.
            try
            {
                if (!IsPostBack && UserInfoHelper.IsAvailability)
                {
                    string reqestURL;
                    reqestURL = this.Request.Path.ToString().ToLower();

                    if (reqestURL.EndsWith("start.aspx") || reqestURL.EndsWith("start.ubi") || (reqestURL.IndexOf(".aspx") == -1 && reqestURL.IndexOf(".ascx") == -1 && reqestURL.IndexOf(".asmx") == -1))
                    {
                        int nFirst = reqestURL.IndexOf("/ui/");
                        int nEnd = reqestURL.IndexOf("/", nFirst + 4);

                        if (nEnd == -1)
                        {
                            nEnd = reqestURL.Length;
                        }

                        string applicationID = reqestURL.Substring(nFirst + 4, nEnd - nFirst - 4);
                        _Application application = (new ApplicationBiz()).GetApplication(applicationID);
                        int applicationNo = (application == null ? 0 : application.ApplicationNo);

                        if (applicationNo != 0)
                        {
                            // Falls back to the connection feature's address when the first value
                            // is empty or whitespace.
                            string remoteIP = this.Request.HttpContext.Connection.RemoteIpAddress.ToString();
                            if (string.IsNullOrWhiteSpace(remoteIP))
                            {
                                remoteIP = this.HttpContext.Features.Get<IHttpConnectionFeature>()?.RemoteIpAddress?.ToString();
                            }
                            AccessLog accessLog = new AccessLog();

                            accessLog.UserNo = UserInfoHelper.UserNo;
                            accessLog.ClientIP = remoteIP;
                            accessLog.AccessDate = DateTime.Now;
                            accessLog.ApplicationNo = applicationNo;

                            (new LogBiz()).InsertAccessLog(accessLog);
                        }
                    }
                }
            }
            catch
            {
            }
            #endregion

            #region 컨트롤

            // Derived controllers override this to call FindControlByID for their controls. It
            // runs after IsPostBack is known, so posted values get copied in, and before
            // InitPostBackEnvironment, which needs the update panels it registers.
            FindControls();

            #endregion

            #region 서버이벤트

            if (IsPostBack)
            {
                InitPostBackEnvironment();
            }

            // In an async post, any exception thrown by a Page_Load override or a user control is
            // swallowed so that the JSON response is still produced; on other requests it
            // propagates. Both overloads run, the parameterless one first, then each user
            // control's Call_Page_Load with the same view data.
            if(CurrentScriptManager.IsInAsyncPostBack)
            {
                try
                {
                    Page_Load();
                    Page_Load((Dictionary<string, object>)ViewModel.ViewData);

                    foreach (UserControl userControl in AllOfUserControls.Values)
                    {
                        userControl.Call_Page_Load(ViewModel.ViewData);
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                Page_Load();
                Page_Load((Dictionary<string, object>)ViewModel.ViewData);

                foreach (UserControl userControl in AllOfUserControls.Values)
                {
                    userControl.Call_Page_Load(ViewModel.ViewData);
                }
            }
            #endregion

            #region 비동기호출
            // When Page_Load added a history point, a script that calls the client history
            // function is registered. In an update-panel post it is attached to the first panel
            // being sent back, so it reaches the client with that panel; with no updating panel,
            // nothing is registered. Otherwise it is attached to the controller itself under the
            // same key.
            if (CurrentScriptManager.IsAddHistoryPoint)
            {
                if (IsPostBack && UseUpdatePanel)
                {
                    var updatePanels = DicOfUpdatePanels.Where(t => t.Value.CanUpdatingPanel).Select(t => t.Value).ToArray();
                    if (updatePanels.Length > 0)
                    {
                        ScriptManager.RegisterClientScriptBlock(updatePanels[0], updatePanels[0].GetType(), "D43D2F204FB24483B8D5838E91D75795", string.Format("window.Sys._welmevex_platform_add_history_item('{0}');", this.CurrentScriptManager.GetHistoryToString()), true);
                    }
                }
                else
                {
                    ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "D43D2F204FB24483B8D5838E91D75795", string.Format("window.Sys._welmevex_platform_add_history_item('{0}');", this.CurrentScriptManager.GetHistoryToString()), true);
                }
            }

            // Update-panel posts end here with JSON; the editor scripts and the full view below
            // apply only to other responses.
            if (IsPostBack && UseUpdatePanel)
            {
                return ReturnUpdatePanelDataForJSON();
            }
            #endregion

            #region WebEditor
            // Adds the editor scripts when a WebEditor is found among the page's controls or among
            // the controls of a user control. Types are matched by full name, so a subclass of
            // WebEditor does not match, and IsSubclassOf leaves out the base UserControl type
            // itself. The scripts are added only for single-site builds configured with
            // XTagFreeWebEditor. A direct WebEditor stops the whole scan.
            foreach (var value in AllOfControls.Values)
            {
                TypeInfo type = value.GetType().GetTypeInfo();

                if (type.FullName == "WelmeVex.Platform.Mvc.NordeLorControls.WebEditor")
                {
                    if (AppSettings.BuildSingleSite)
                    {
                        var configurationBiz = new ConfigurationBiz(UserInfoHelper);
                        if (configurationBiz.USE_EDITORTYPE == "XTagFreeWebEditor")
                        {
                            AddScriptTag("/Js/Controls/XTagFreeWebEditor.js");
                            AddScriptTag("/XTagFree2/js/xfe_main.js?1");
                        }
                    }

                    break;
                }
                else if (type.IsSubclassOf(typeof(UserControl)))
                {
                    var ui = (UserControl)value;

                    foreach (var innerControl in ui.AllOfControls.Values)
                    {
                        type = innerControl.GetType().GetTypeInfo();
                        if (type.FullName == "WelmeVex.Platform.Mvc.NordeLorControls.WebEditor")
                        {
                            if (AppSettings.BuildSingleSite)
                            {
                                var configurationBiz = new ConfigurationBiz(UserInfoHelper);
                                if (configurationBiz.USE_EDITORTYPE == "XTagFreeWebEditor")
                                {
                                    AddScriptTag("/Js/Controls/XTagFreeWebEditor.js");
                                    AddScriptTag("/XTagFree2/js/xfe_main.js?1");
                                }
                            }
                            break;
                        }
                    }

                }
            }
            #endregion

            // The same view name serves as the view path here and in RenderViewAsString.
            return (View(viewName, ViewModel));
        }
        #endregion

        #region public bool Accessrestriction()
        /// <summary>
        /// Asks AuthorityBiz whether the module named after "/ui/" in the lowercased path is
        /// restricted for this user, passing the user number and the department of their first
        /// Belongs entry, or 0 when they have none. For example, "/UI/HR/Main" yields the ID "hr",
        /// and an unknown ID is passed on as application 0. User 0 and paths without "/ui/" are
        /// never restricted, and any exception is logged and counted as not restricted.
        /// </summary>
        public bool Accessrestriction()
        {
            try
            {
                if (this.UserInfoHelper.UserNo == 0)
                {
                    return false;
                }

                string reqestURL;
                reqestURL = this.Request.Path.ToString().ToLower();

                int nFirst = reqestURL.IndexOf("/ui/");

                if (nFirst == -1)
                {
                    return false;
                }

                int nEnd = reqestURL.IndexOf("/", nFirst + 4);

                if (nEnd == -1)
                {
                    nEnd = reqestURL.Length;
                }

                string applicationID = reqestURL.Substring(nFirst + 4, nEnd - nFirst - 4);
                _Application application = (new ApplicationBiz()).GetApplication(applicationID);
                int applicationNo = (application == null ? 0 : application.ApplicationNo);

                AuthorityBiz authorityBiz = new AuthorityBiz();
                UserBiz userBiz = new UserBiz();
                var belongs = userBiz.GetUser(this.UserInfoHelper.UserNo).Belongs;
                int departNo = belongs.Count > 0 ? belongs[0].DepartNo : 0;

                return authorityBiz.GetModuleAccessrestriction(applicationNo, this.UserInfoHelper.UserNo, departNo);
            }
            catch (Exception ex)
            {
                LogHelper.ExceptionLog(ex);
                return false; 
            }
        }
		#endregion

        /// <summary>
        /// Set only by InitPostBackEnvironment when the form carries the update-panel ID field; it
        /// decides whether InitController returns JSON.
        /// </summary>
        protected bool UseUpdatePanel { get; private set; }

        #region private void InitPostBackEnvironment()
        /// <summary>
        /// The reserved panel ID "ScriptManager" marks a history navigation: the trigger field
        /// holds the history data and no panel is updated. For any other ID, the matching
        /// registered panel, if there is one, is told to update and the trigger ID becomes the
        /// async source element. In both cases the script manager enters async mode, which changes
        /// how InitController handles Page_Load errors.
        /// </summary>
        private void InitPostBackEnvironment()
        {
            if (this.Request.Form.ContainsKey("_welmevex_platform_update_panel_id_"))
            {
                this.UseUpdatePanel = true;
                string updatePanelId = (string)this.Request.Form["_welmevex_platform_update_panel_id_"];
                this.MainTriggerID = (string)this.Request.Form["_welmevex_platform_update_panel_trigger_id_"];

                if (updatePanelId == "ScriptManager")
                {
                    CurrentScriptManager.HistoryData = this.MainTriggerID;
                    CurrentScriptManager.IsNavigating = true; 
                    CurrentScriptManager.IsInAsyncPostBack = true;

                    return;
                }

                // An unknown panel ID is ignored, and the request is still handled as an async
                // post.
                if (DicOfUpdatePanels.ContainsKey(updatePanelId))
                {
                    DicOfUpdatePanels[updatePanelId].Update();
                }
                CurrentScriptManager.AsyncPostBackSourceElementID = this.MainTriggerID;
                CurrentScriptManager.IsInAsyncPostBack = true;
            }
        }
        #endregion

        #region private IActionResult ReturnUpdatePanelDataForJSON()
        /// <summary>
        /// Renders the whole view, parses it with HtmlAgilityPack and takes the outer HTML of each
        /// element whose id equals an updating panel's ID, so UpdatePanels and ListOfHtmlContents
        /// line up index by index. When the script manager reports an exception, only the error
        /// message is sent. With no updating panel, HasException stays at its default false and
        /// both lists stay empty.
        /// </summary>
        private IActionResult ReturnUpdatePanelDataForJSON()
        {
            UpdatePanelJsonResult result = new UpdatePanelJsonResult();
            
            result.TriggerID = MainTriggerID;

            if (CurrentScriptManager.HasException)
            {
                result.HasException = true;
                result.ErrorMessage = CurrentScriptManager.AsyncPostBackErrorMessage;
            }
            else
            {
                var updatePanels = DicOfUpdatePanels.Values.Where(t => t.CanUpdatingPanel).ToArray();
                if (updatePanels.Length > 0)
                {
                    string htmlText = this.RenderViewAsString();
                    HtmlAgilityPack.HtmlDocument doc = new HtmlAgilityPack.HtmlDocument();
                    doc.LoadHtml(htmlText);

                    foreach(var updatePanel in updatePanels)
                    {
                        result.UpdatePanels.Add(updatePanel.ID);
                        // The rendered view must contain an element whose id equals the panel ID;
                        // GetElementbyId returns null otherwise, and reading OuterHtml would then
                        // throw.
                        result.ListOfHtmlContents.Add(doc.GetElementbyId(updatePanel.ID).OuterHtml);
                    }

                    result.HasException = false;
                }
            }

            return Json(result);
        }
        #endregion

        #region private string RenderViewAsString()
        /// <summary>
        /// Renders the view saved by InitController into a string. The view engine gets the file's
        /// full path under the app root and a root-relative path, and RenderAsync is waited on
        /// until the output is complete. The model is the same ViewModel, so the view sees the
        /// control state left by Page_Load.
        /// </summary>
        private string RenderViewAsString()
        {
            using (var sw = new StringWriter())
            {
                 this.ViewData.Model = this.ViewModel;
 
                 IView view = WelmeVex.Platform.Common.ViewEngineHelper.ViewEngine.GetView(new System.IO.FileInfo(FolderPaths.AppRootPath + "/" + this.ControllerViewName).FullName, "/" + this.ControllerViewName, false).View;
 
                 // Create view context  
                 ViewContext viewContext = new ViewContext(
                     this.ControllerContext,
                     view,
                     this.ViewData,
                     this.TempData,
                     sw,
                     new HtmlHelperOptions()
                 );
 
                 // Render it  
                 view.RenderAsync(viewContext).Wait();
 
                 return sw.GetStringBuilder().ToString();
            }
        }

        /// <summary>
        /// JSON shape for update-panel responses; UpdatePanels and ListOfHtmlContents are parallel,
        /// with a panel ID and its HTML at the same index.
        /// </summary>
        protected class UpdatePanelJsonResult
        {
            public string TriggerID { get; set; }
            public bool HasException { get; set; }
            public string ErrorMessage { get; set; }
            public List<string> UpdatePanels { get; set; } = new List<string>();
            public List<string> ListOfHtmlContents { get; set; } = new List<string>();
        }
        #endregion

        #region public ScriptManager GetScriptManager()
        /// <summary>
        /// Gives callers this controller's script manager so they can read or change its async and
        /// history state.
        /// </summary>
        public ScriptManager GetScriptManager()
        {
            return CurrentScriptManager;
        }
        #endregion

        #region protected virtual void Page_Load()
        /// <summary>
        /// Hook for derived controllers. It runs after FindControls and after posted values are
        /// copied, and the base version does nothing.
        /// </summary>
        protected virtual void Page_Load()
        {
           
        }
        #endregion

        /// <summary>
        /// Second hook, run right after the parameterless one with the view model's view data.
        /// </summary>
        protected virtual void Page_Load(Dictionary<string, object> viewData)
        {
            
        }
        #region protected virtual void FindControls()

        /// <summary>
        /// Override to register controls through FindControlByID; InitController calls it once per
        /// request, and the base version registers none.
        /// </summary>
        protected virtual void FindControls()
        {
        }
        #endregion

        #region public IHtmlContent FindControlByID(string controlID, Type controlType)
        /// <summary>
        /// Creates a fresh instance of controlType, which therefore needs a public parameterless
        /// constructor and must implement IDefaultAttributesHtmlContent and IResetHtmlContent, or
        /// the casts throw. The control is registered, given its ID and reset before any form value
        /// is applied. On POST, only exact type matches pick up their submitted value; subclasses
        /// of these types keep their reset state.
        /// </summary>
        public IHtmlContent FindControlByID(string controlID, Type controlType)
        {
            IHtmlContent control = (IHtmlContent)Activator.CreateInstance(controlType);
            AllOfControls.Add(controlID, control);

            ((IDefaultAttributesHtmlContent)control).ID = controlID;
            ((IResetHtmlContent)control).ResetHtmlContent();

            if (IsPostBack)
            {
                #region UpdatePanel
                if (controlType == typeof(UpdatePanel))
                {
                    // Registered on POST only, since only InitPostBackEnvironment and the JSON
                    // response read this dictionary.
                    this.DicOfUpdatePanels[controlID] = (UpdatePanel)control;
                }
                #endregion

                #region HiddenField
                else if (controlType == typeof(HiddenField))
                {
                    // A missing form key leaves the reset value in place; when a key is posted
                    // several times, the string cast joins the values with commas.
                    if (this.Request.Form.ContainsKey(controlID))
                    {
                        ((HiddenField)control).Value = (string)this.Request.Form[controlID];
                    }
                }
                #endregion

                #region FileLinkage
                else if (controlType == typeof(WelmeVex.Platform.Mvc.NordeLorControls.FileLinkage))
                {
                    if (this.Request.Form.ContainsKey(controlID))
                    {
                        ((FileLinkage)control).Value = (string)this.Request.Form[controlID];
                    }
                }
                #endregion

                #region TextBox
                else if (controlType == typeof(WelmeVex.Platform.Mvc.DotNetControls.TextBox))
                {
                    if (this.Request.Form.ContainsKey(controlID))
                    {
                        ((WelmeVex.Platform.Mvc.DotNetControls.TextBox)control).Text = (string)this.Request.Form[controlID];
                    }
                }
                else if (controlType == typeof(WelmeVex.Platform.Mvc.NordeLorControls.TextBox))
                {
                    if (this.Request.Form.ContainsKey(controlID))
                    {
                        ((WelmeVex.Platform.Mvc.NordeLorControls.TextBox)control).Text = (string)this.Request.Form[controlID];
                    }
                }
                #endregion

                #region CheckBox
                else if (controlType == typeof(WelmeVex.Platform.Mvc.DotNetControls.CheckBox))
                {
                    // Checked only when the posted value is exactly "on", which browsers send for
                    // a checked box that has no value attribute. An unchecked box is not posted at
                    // all, so it keeps its reset state.
                    if (this.Request.Form.ContainsKey(controlID))
                    {
                        var checkState = CheckedState.Unchecked;
                        if ((string)this.Request.Form[controlID] == "on")
                        {
                            checkState = CheckedState.Checked;
                        }

                        ((WelmeVex.Platform.Mvc.DotNetControls.CheckBox)control).Checked = checkState;
                    }
                }
                #endregion

                #region DropDownList
                else if (controlType == typeof(DropDownList))
                {
                    if (this.Request.Form.ContainsKey(controlID))
                    {
                        ((DropDownList)control).SelectedValue = (string)this.Request.Form[controlID];
                    }
                }
                #endregion

                #region HtmlCheckBox
                else if (controlType == typeof(HtmlCheckBox))
                {
                    // Same "on" rule as the DotNetControls CheckBox.
                    if (this.Request.Form.ContainsKey(controlID))
                    {
                        var checkState = CheckedState.Unchecked;
                        if ((string)this.Request.Form[controlID] == "on")
                        {
                            checkState = CheckedState.Checked;
                        }

                        ((HtmlCheckBox)control).Checked = checkState;
                    }
                }
                #endregion

                #region RadioButtonList
                else if (controlType == typeof(RadioButtonList))
                {

                    if (this.Request.Form.ContainsKey(controlID))
                    {
                        ((RadioButtonList)control).SelectedValue = (string)this.Request.Form[controlID];
                    }

                }
                #endregion
            }

            // Checks the runtime type. For user controls, PageCenter is set before InitUserControl
            // and FindControls run, so their setup can reach this controller.
            TypeInfo controlTypeInfo = control.GetType().GetTypeInfo();

            if (controlTypeInfo.IsSubclassOf(typeof(Repeater)))
            {
                Repeater repeater = (Repeater)control;
            }
            else if (controlTypeInfo.IsSubclassOf(typeof(UserControl)))
            {
                // Stored under the same ID as in AllOfControls; the indexer replaces an earlier
                // user control with the same ID.
                var userControl = AllOfUserControls[controlID] = (UserControl)control;
                userControl.PageCenter = this;
                userControl.InitUserControl();
                userControl.FindControls();
            }

            return control;
        }
        #endregion

        #region public T FindControlByID<T>(string controlID)
        /// <summary>
        /// Typed wrapper; the cast through object lets any T be requested, but the created control
        /// must actually be a T.
        /// </summary>
        public T FindControlByID<T>(string controlID)
        {
            return (T)(object)FindControlByID(controlID, typeof(T));
        }
        #endregion

        #region public UserControl LoadControl(string viewPath)
        /// <summary>
        /// Creates a user control for a partial view. It goes only into AllOfUserControls, under a
        /// new GUID key so that each load gets its own entry, and not into AllOfControls. ViewPath
        /// and PageCenter are set before its InitUserControl and FindControls run, and its
        /// Call_Page_Load runs in InitController if it is in the dictionary when that loop starts.
        /// </summary>
        public UserControl LoadControl(string viewPath, Type controlType)
        {
            UserControl control = (UserControl)Activator.CreateInstance(controlType);

            AllOfUserControls[Guid.NewGuid().ToString("N")] = control;
            control.ViewPath = viewPath;
            control.PageCenter = this;
            control.InitUserControl();
            control.FindControls();
            return control;
        }

        public UserControl LoadControl<T>(string viewPath)
        {
            return LoadControl(viewPath, typeof(T));
        }

        /// <summary>
        /// Reads the control type from the view file. The first "&lt;cshtml ... /&gt;" tag and its
        /// Inherits="..." attribute give the type name; e.g. &lt;cshtml Inherits="My.Ns.Panel"
        /// /&gt; yields "My.Ns.Panel", and with no tag or attribute the base UserControl type is
        /// used. The type is looked up in the entry assembly, then in UserControl's assembly, and
        /// the result is cached per view path so the file is read once.
        /// </summary>
        public UserControl LoadControl(string viewPath)
        {
            CSHtmlInformation cshtmlInformation;

            cshtmlInformation = CSHtmlInformationCaching.GetCSHtmlInformation(viewPath);

            if (cshtmlInformation == null)
            {
                cshtmlInformation = new CSHtmlInformation();

                string filePath = string.Format("{0}{1}{2}", FolderPaths.AppRootPath, System.IO.Path.DirectorySeparatorChar, viewPath);
                string fileText = System.IO.File.ReadAllText(filePath);
                
                string cshtml_matches = mRegEx_cshtml.Match(fileText).ToString();
                var str_Inherits = mRegEx_inherits.Match(cshtml_matches).ToString();

                // Strips the quotes and the attribute name, leaving the bare type name; an empty
                // result means no attribute was found.
                str_Inherits = str_Inherits.Replace("\"", "").Replace("Inherits=", "");
                if (str_Inherits == "")
                    str_Inherits = "WelmeVex.Platform.Mvc.DotNetControls.UserControl";

                Assembly assembly = Assembly.GetEntryAssembly();
                cshtmlInformation.Inherits = str_Inherits;
                // A name that neither assembly knows leaves InheritsType null, and that null is
                // cached for this view path.
                cshtmlInformation.InheritsType = assembly.GetType(str_Inherits) ?? typeof(UserControl).Assembly.GetType(str_Inherits);

                CSHtmlInformationCaching.SetCSHtmlInformation(viewPath, cshtmlInformation);
            }

            return LoadControl(viewPath, cshtmlInformation.InheritsType);
        }
        #endregion


        /// <summary>
        /// Instance fields, so each controller builds its own compiled regexes. Without Singleline,
        /// ".*" stops at line ends, so the tag must sit on one line, and because it is greedy, the
        /// match runs to the last "/&gt;" on that line.
        /// </summary>
        Regex mRegEx_cshtml = new Regex("<cshtml.*/>", RegexOptions.Compiled);
        Regex mRegEx_inherits = new Regex("Inherits=\"[^\"]*\"", RegexOptions.Compiled);

        #region protected void AddIEMetaTag(string content)
        /// <summary>
        /// Inserts an http-equiv X-UA-Compatible meta tag at index 0; e.g. "IE=Edge" produces the
        /// tag that InitController puts first in the head.
        /// </summary>
        protected void AddIEMetaTag(string content)
        {
            WelmeVex.Platform.Mvc.HtmlControls.HtmlMeta htmlMeta = new WelmeVex.Platform.Mvc.HtmlControls.HtmlMeta();
            htmlMeta.Attributes["http-equiv"] = "X-UA-Compatible";
            htmlMeta.Attributes["content"] = content;

            this.Head.Controls.Insert(0, htmlMeta);
        }
        #endregion

        #region protected void AddMetaTag(string property, string content)
        /// <summary>
        /// Inserts a meta tag keyed by the property attribute at the front of the head, so several
        /// calls end up in reverse order.
        /// </summary>
        protected void AddMetaTag(string property, string content)
        {
            WelmeVex.Platform.Mvc.HtmlControls.HtmlMeta htmlMeta = new WelmeVex.Platform.Mvc.HtmlControls.HtmlMeta();
            htmlMeta.Attributes["property"] = property;
            htmlMeta.Attributes["content"] = content;

            this.Head.Controls.Insert(0, htmlMeta);
        }
        #endregion

        #region protected void AddMetaTagForName(string name, string content)
        /// <summary>
        /// Same as AddMetaTag, but keyed by the name attribute.
        /// </summary>
        protected void AddMetaTagForName(string name, string content)
        {
            WelmeVex.Platform.Mvc.HtmlControls.HtmlMeta htmlMeta = new WelmeVex.Platform.Mvc.HtmlControls.HtmlMeta();
            htmlMeta.Attributes["name"] = name;
            htmlMeta.Attributes["content"] = content;

            this.Head.Controls.Insert(0, htmlMeta);
        }
        #endregion

        #region protected void AddViewPortMetaTag(string content)
        /// <summary>
        /// Inserts a meta tag named "viewport" with the given content at the front of the head.
        /// </summary>
        protected void AddViewPortMetaTag(string content)
        {
            WelmeVex.Platform.Mvc.HtmlControls.HtmlMeta htmlMeta = new WelmeVex.Platform.Mvc.HtmlControls.HtmlMeta();
            htmlMeta.Attributes["name"] = "viewport";
            htmlMeta.Attributes["content"] = content;

            this.Head.Controls.Insert(0, htmlMeta);
        }
        #endregion

        #region protected void AddLinkStyleTag(string href)
        /// <summary>
        /// Appends a stylesheet link whose href gets "?t=" plus AppSettings.CacheQueryString; e.g.
        /// "/CSS/a.css" with the value "5" becomes "/CSS/a.css?t=5", so changing that setting
        /// changes every asset URL.
        /// </summary>
        protected void AddLinkStyleTag(string href)
        {
            WelmeVex.Platform.Mvc.HtmlControls.HtmlLink htmlLink = new WelmeVex.Platform.Mvc.HtmlControls.HtmlLink();
            htmlLink.Attributes["href"] = href + "?t=" + AppSettings.CacheQueryString;
            htmlLink.Attributes["rel"] = "Stylesheet";
            htmlLink.Attributes["type"] = "text/css";

            this.Head.Controls.Add(htmlLink);
        }
        #endregion

        #region protected void AddScriptTag(string src)
        /// <summary>
        /// Appends a script tag with the same "?t=" suffix as the stylesheet links.
        /// </summary>
        protected void AddScriptTag(string src)
        {
            WelmeVex.Platform.Mvc.HtmlControls.HtmlScript htmlScript = new WelmeVex.Platform.Mvc.HtmlControls.HtmlScript();
            htmlScript.Attributes["src"] = src + "?t=" + AppSettings.CacheQueryString;
            htmlScript.Attributes["type"] = "text/javascript";

            this.Head.Controls.Add(htmlScript);
        }
        #endregion

        #region protected void AddScriptTag(string id, string src)
        /// <summary>
        /// Same as AddScriptTag, and also sets the tag's id attribute.
        /// </summary>
        protected void AddScriptTag(string id, string src)
        {
            WelmeVex.Platform.Mvc.HtmlControls.HtmlScript htmlScript = new WelmeVex.Platform.Mvc.HtmlControls.HtmlScript();
            htmlScript.Attributes["src"] = src + "?t=" + AppSettings.CacheQueryString;
            htmlScript.Attributes["type"] = "text/javascript";
            htmlScript.Attributes["id"] = id;

            this.Head.Controls.Add(htmlScript);
        }
        #endregion

        #region protected void AddFirstLinkStyleTag(string href)
        /// <summary>
        /// Inserts the stylesheet link at index 0 instead of appending, placing it before every
        /// head element added so far.
        /// </summary>
        protected void AddFirstLinkStyleTag(string href)
        {
            WelmeVex.Platform.Mvc.HtmlControls.HtmlLink htmlLink = new WelmeVex.Platform.Mvc.HtmlControls.HtmlLink();
            htmlLink.Attributes["href"] = href + "?t=" + AppSettings.CacheQueryString;
            htmlLink.Attributes["rel"] = "Stylesheet";
            htmlLink.Attributes["type"] = "text/css";

            this.Head.Controls.Insert(0, htmlLink);
        }
        #endregion

        #region protected void AddFirstScriptTag(string src)
        /// <summary>
        /// Inserts at index 0, so each call goes before every head element added so far, and a
        /// series of calls ends up in reverse order.
        /// </summary>
        protected void AddFirstScriptTag(string src)
        {
            WelmeVex.Platform.Mvc.HtmlControls.HtmlScript htmlScript = new WelmeVex.Platform.Mvc.HtmlControls.HtmlScript();
            htmlScript.Attributes["src"] = src + "?t=" + AppSettings.CacheQueryString;
            htmlScript.Attributes["type"] = "text/javascript";

            this.Head.Controls.Insert(0, htmlScript);
        }
        #endregion
    }
}
