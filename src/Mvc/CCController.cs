/*
 * A base MVC controller that runs a page lifecycle like Web Forms on ASP.NET Core. A derived
 * controller's action calls InitController with a view path. That call loads the current user and
 * builds the view model, redirects users who are not logged in or who are restricted, fills Head
 * with scripts, styles and meta tags, and writes an access log. It then runs FindControls,
 * postback setup and the Page_Load overrides. Controls created through FindControlByID and
 * LoadControl are registered in AllOfControls, AllOfUserControls and DicOfUpdatePanels, and on a
 * POST they take their values from the form. An update panel postback gets JSON with each marked
 * panel's rendered HTML; otherwise the view is rendered.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Logging;
using WelmeVex.Platform.Repository;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Authority.Business;
using WelmeVex.Platform.Authority.DataModel;
using WelmeVex.Platform.Organization.Business;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.ViewEngines;

namespace WelmeVex.Platform.Mvc
{
	/// <summary>
	/// UserInfoHelper, StringHelper and ViewModel stay null until InitController runs, so members
	/// that use them, such as GetSitePermissionType, must be called after it.
	/// </summary>
	public class CCController : Microsoft.AspNetCore.Mvc.Controller
	{
		#region ----------------------------- 속성 -----------------------------
		/// <summary>
		/// Set only by the constructor; when false, InitController puts IsDefaultContextMenu.js
		/// into the head. The parameterless constructor passes false.
		/// </summary>
		private bool IsContextMenu = false;
		/// <summary>
		/// Cache for GetSitePermissionType, where 0 means not loaded yet; a stored PermissionType
		/// of 0 is therefore looked up again on every call.
		/// </summary>
		private int _SitePermissionType;
		/// <summary>
		/// Set by InitController. It is compared with Start.cshtml to skip the default stylesheet,
		/// and RenderViewAsString uses it to find the view file under AppRootPath.
		/// </summary>
		private string ControllerViewName;

		public bool Is64Bit
		{
			get
			{
				string userAgent = (string)this.Request.Headers["User-Agent"];

				// Both substrings must appear, matched case-sensitively; for example, "Windows NT
				// 10.0; Win64; x64" gives true and "WOW64" alone gives false.
				if (userAgent.Contains("Win64") && userAgent.Contains("x64"))
				{
					return true;
				}

				return false;
			}
		}

		public UserInfoHelper UserInfoHelper { get; private set; }

		public StringHelper StringHelper { get; private set; }

		public int GetSitePermissionType()
		{
			// Loaded once per controller instance. When the user has no SitePermission row, the
			// value falls back to 3.
			if (this._SitePermissionType == 0)
			{
				AuthorityBiz authorityBiz = new AuthorityBiz();

				SitePermission sitePermission = authorityBiz.GetSitePermission(this.UserInfoHelper.UserNo);

				if (sitePermission != null)
				{
					this._SitePermissionType = sitePermission.PermissionType;
				}
				else
				{
					this._SitePermissionType = 3;
				}
			}

			return this._SitePermissionType;
		}

		public bool GetModulePermissionType()
		{
			try
			{
				string path = (string)this.Request.Path;

				// The application key is the path segment right after "/ui/", found
				// case-insensitively. For example, in "/UI/Board/List" firstIndex is 0 and the
				// next "/" is at 9, so Substring(4, 5) gives "Board". The indices come from the
				// lowered copy but are applied to the original path, so the segment keeps its
				// case.
				int firstIndex = path.ToLower().IndexOf("/ui/");

				int lastIndex = path.IndexOf("/", firstIndex + 4);

				// With no "/" after the segment, the key runs to the end of the path, so
				// "/UI/Board" gives "Board".
				if (lastIndex == -1)
				{
					lastIndex = path.Length;
				}

				string applicationPath = path.Substring(firstIndex + 4, lastIndex - firstIndex - 4);

				_Application application = new ApplicationBiz().GetApplication(applicationPath);

				if (application == null)
				{
					return false;
				}

				AuthorityBiz authorityBiz = new AuthorityBiz();

				return authorityBiz.GetModulePermission(application.ApplicationNo, this.UserInfoHelper.UserNo);

			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Uses the given project code directly as the application key instead of parsing it from
		/// the request path.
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

				AuthorityBiz authorityBiz = new AuthorityBiz();

				return authorityBiz.GetModulePermission(application.ApplicationNo, this.UserInfoHelper.UserNo);

			}
			catch
			{
				return false;
			}
		}

		public CCControllerViewModel ViewModel { get; private set; }
		#endregion

		#region ----------------------------- 메서드 -----------------------------

		/// <summary>
		/// Chains to the main constructor, turning the login check on and adding the default
		/// context menu script.
		/// </summary>
		public CCController()
			: this(true, false)
		{

		}
		/// <summary>
		/// When false, InitController skips the login redirect. The access restriction check still
		/// runs.
		/// </summary>
		private bool IsCheckAvailability = true;
		/// <summary>
		/// Head elements are rendered in list order: Add appends and Insert(0) puts an element at
		/// the top, so later "first" tags end up ahead of earlier ones.
		/// </summary>
		public HtmlControls.HtmlHead Head { get; private set; } = new HtmlControls.HtmlHead();

		/// <summary>
		/// Keyed by control ID. FindControlByID uses Dictionary.Add, so registering the same ID
		/// twice throws.
		/// </summary>
		public Dictionary<string, Microsoft.AspNetCore.Html.IHtmlContent> AllOfControls { get; private set; } = new Dictionary<string, Microsoft.AspNetCore.Html.IHtmlContent>();

		/// <summary>
		/// User controls keyed by their ID, or by a fresh GUID when created by LoadControl. Each
		/// gets Call_Page_Load after the page's own Page_Load overloads.
		/// </summary>
		public Dictionary<string, DotNetControls.UserControl> AllOfUserControls { get; private set; } = new Dictionary<string, DotNetControls.UserControl>();

		public WelmeVex.Platform.Common.HttpServerUtility Server { get; private set; } = WelmeVex.Platform.Common.HttpServerUtility.GetCurrent();

		/// <summary>
		/// Trigger element ID posted with an update panel request. It is returned as TriggerID in
		/// the JSON and, for the "ScriptManager" pseudo-panel, used as history data.
		/// </summary>
		private string MainTriggerID = "";
		/// <summary>
		/// Filled only during postbacks by FindControlByID. InitPostBackEnvironment marks the
		/// posted panel for update, and only panels with CanUpdatingPanel set are rendered into the
		/// JSON result.
		/// </summary>
		public Dictionary<string, DotNetControls.UpdatePanel> DicOfUpdatePanels = new Dictionary<string, DotNetControls.UpdatePanel>();
		/// <summary>
		/// One instance per controller, also returned by GetScriptManager. It carries the async
		/// postback, navigation and history state for the request.
		/// </summary>
		private DotNetControls.ScriptManager CurrentScriptManager = new DotNetControls.ScriptManager();
		/// <summary>
		/// The greedy ".*" without Singleline matches from "&lt;cshtml" to the last "/&gt;" on the
		/// same line. The second pattern then takes the first Inherits="..." out of that match.
		/// </summary>
		private Regex mRegEx_cshtml = new Regex("<cshtml.*/>", RegexOptions.Compiled);
		private Regex mRegEx_inherits = new Regex("Inherits=\"[^\"]*\"", RegexOptions.Compiled);

		public CCController(bool isCheckAvailability, bool isContextMenu)
		{
			this.IsCheckAvailability = isCheckAvailability;
			this.IsContextMenu = isContextMenu;
		}

		/// <summary>
		/// True for any POST request, whether a full postback or an update panel request.
		/// </summary>
		public bool IsPostBack { get; private set; }

		/// <summary>
		/// The numbered steps depend on their order: the user and view model must exist before the
		/// login check, head tags are inserted in a set order, and FindControls must run before
		/// postback setup reads the update panels.
		/// </summary>
		public Microsoft.AspNetCore.Mvc.IActionResult InitController(string viewName)
		{
			this.ControllerViewName = viewName;

			if (this.Request.Method == "POST")
			{
				this.IsPostBack = true;
			}

			this.UserInfoHelper = UserInfoHelper.GetCurrent();

			this.StringHelper = new StringHelper(this.UserInfoHelper.LanguageCode);

			this.ViewModel = new CCControllerViewModel(this.UserInfoHelper, this.StringHelper, this.Head, this.AllOfControls);

			// Stores the view model in the request's Items so other code in the same request can
			// reach it under this key.
			this.HttpContext.Items["_welmevex_platform_view_model_"] = this.ViewModel;

			#region ----------------------------- 1. 로그인 여부 확인. -----------------------------
			string path = (string)this.Request.Path;

			// The redirect happens only off the main domain, with checking on, for a user who is
			// not available, and on none of the listed login paths. That keeps the login pages
			// themselves from redirecting. The path tests are case-sensitive.
			if (this.Request.Host.Value != AppSettings.MainDomain && this.IsCheckAvailability == true && this.UserInfoHelper.IsAvailability == false && path.Contains("/UI/Login/UserLogin.aspx") == false &&
				path.Contains("/UI/Login/UserLogin_jalmenex.aspx") == false &&
				path.Contains("/UI/Login/SSOLogin.ubi") == false &&
				path.Contains("/UI/_EAPP/ERPRLogin.aspx") == false &&
				path.Contains("/UI/_EAPP/ERPRGenuineLogin.aspx") == false &&
				path.Contains("AutoLogin.aspx") == false
			)
			{
				// Before redirecting, the company number is set: 1 on a single-site build,
				// otherwise looked up by host name, with -1 when no company matches.
				if (AppSettings.BuildSingleSite)
				{
					this.UserInfoHelper.SetCompanyNo(1);
				}
				else
				{
					CompanyBiz companyBiz = new CompanyBiz();

					Company company = companyBiz.GetCompanyByDomain(this.Request.Host.Value);

					if (company == null)
					{
						this.UserInfoHelper.SetCompanyNo(-1);
					}
					else
					{
						this.UserInfoHelper.SetCompanyNo(company.CompanyNo);
					}
				}

				ConfigurationBiz configurationBiz = new ConfigurationBiz(this.UserInfoHelper);
				if (configurationBiz.USE_HEADER_MENU_3)
				{
					this.Response.Redirect("/UI/Login/UserLogin_jalmenex.aspx");
				}
				else
				{
					this.Response.Redirect("/UI/Login/UserLogin.aspx");
				}
				// Response.Redirect only sets the redirect; returning EmptyResult here stops the
				// rest of the setup and the view from running.
				return new Microsoft.AspNetCore.Mvc.EmptyResult();
			}
			// Runs for every request that passes the login check. For UserNo 0 it returns false,
			// so anonymous requests are not blocked here.
			if (Accessrestriction())
			{
				this.Response.Redirect("/UI/Login/AccessrestrictionPage.aspx");
				return new Microsoft.AspNetCore.Mvc.EmptyResult();
			}
			#endregion

			#region ----------------------------- 2. 컨텍스트 메뉴 삽입. -----------------------------
			if (IsContextMenu == false)
			{
				this.AddFirstScriptTag("/Mobile/Js/Common/IsDefaultContextMenu.js");
			}
			#endregion

			#region ----------------------------- 3. 파비콘 삽입 -----------------------------
			if (AppSettings.BuildSingleSite)
			{
				// The icon file is named after the company number, for example "1.ico" under the
				// shortcut repository path, and links are added only when that file exists on
				// disk.
				string icoPath = new RepositoryHelper().GetRepositoryWebPath("shortcut") + "/" + this.UserInfoHelper.CompanyNo + ".ico";

				if (System.IO.File.Exists(HttpServerUtility.GetCurrent().MapPath(icoPath)))
				{
					HtmlControls.HtmlLink ln = new HtmlControls.HtmlLink();
					ln.Attributes["rel"] = "shortcut icon";
					ln.Attributes["href"] = icoPath;
					ln.Attributes["type"] = "image/x-icon";
					this.Head.Controls.Add(ln);

					ln = new HtmlControls.HtmlLink();
					ln.Attributes["rel"] = "icon";
					ln.Attributes["href"] = icoPath;
					ln.Attributes["type"] = "image/x-icon";
					this.Head.Controls.Add(ln);
				}
			}
			#endregion

			#region ---------------------- 4-1. Css & Js 삽입. ---------------------
			// Each call inserts at index 0, so these scripts end up in reverse call order:
			// jquery-1.7.2.min.js first, then jquery-extend.js, Prototype.js, ControlEvents.js,
			// TimeZoneOffset_Cookie.js and ScriptManager.js, all ahead of the context menu script
			// and icon links added earlier.
			this.AddFirstScriptTag("/Mobile/Js/Common/ScriptManager.js");
			this.AddFirstScriptTag("/Mobile/Js/Common/TimeZoneOffset_Cookie.js");
			this.AddFirstScriptTag("/Mobile/Js/Common/ControlEvents.js");
			this.AddFirstScriptTag("/Mobile/Js/Common/Prototype.js");
			this.AddFirstScriptTag("/Mobile/Js/jquery-extend.js");
			this.AddFirstScriptTag("/Mobile/Js/jquery-1.7.2.min.js");

			// Appended, so Controls/min.js comes after every tag inserted at the top.
			this.AddScriptTag("/Mobile/Js/Controls/min.js");

			// Start.cshtml gets no default stylesheet. KO, EN and VN each have their own file, and
			// any other language code falls back to Default_EN.css.
			if (this.ControllerViewName != "Views/UI/Center/Start.cshtml")
			{
				string langeuageCode = this.UserInfoHelper.LanguageCode;

				if (langeuageCode == "KO" || langeuageCode == "EN" || langeuageCode == "VN")
				{
					this.AddFirstLinkStyleTag("/Mobile/CSS/Default_" + this.UserInfoHelper.LanguageCode + ".css");
				}
				else
				{
					this.AddFirstLinkStyleTag("/Mobile/CSS/Default_EN.css");
				}
			}

			this.AddLinkStyleTag("/Mobile/CSS/Controls/min.css");

			#endregion

			#region ---------------------- 4-2. 타임 존 오프셋 & 사용자 정보 삽입. ---------------------
			// UserNo is written as a bare number, while UserID and LanguageCode are
			// JavaScript-string-encoded so quotes in them cannot end the single-quoted literals.
			StringBuilder scriptBuilder = new StringBuilder();
			scriptBuilder.Append("window.UserInfoHelper = {};");
			scriptBuilder.AppendFormat("window.UserInfoHelper.UserNo = {0};", this.UserInfoHelper.UserNo);
			scriptBuilder.AppendFormat("window.UserInfoHelper.UserID = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(this.UserInfoHelper.UserID));
			scriptBuilder.AppendFormat("window.UserInfoHelper.LanguageCode = '{0}';", System.Web.HttpUtility.JavaScriptStringEncode(this.UserInfoHelper.LanguageCode));

			HtmlControls.HtmlScript script = new HtmlControls.HtmlScript();
			script.Attributes["type"] = "text/javascript";
			script.InnerHtml = scriptBuilder.ToString();

			this.Head.Controls.Insert(0, script);
			#endregion

			#region ---------------------- 5. IE 메타 태그 삽입. ---------------------
			// Inserted last at index 0, so the final head starts with this meta tag, then the user
			// info script, the default stylesheet, then jquery and the other first scripts, and
			// ends with min.js, min.css and anything Page_Load adds.
			this.AddIEMetaTag("IE=edge");
			#endregion

			#region ----------------------------- 6. 캐시 금지 태그. -----------------------------
			// Each header is added in its own try block, so a failure on one, such as Add throwing
			// on a header that already exists, does not stop the others.
			try
			{
				this.Response.Headers.Add("X-UA-Compatible", "requiresActiveX=true");
			}
			catch
			{
			}
			
			try
			{
				this.Response.Headers.Add("Cache-Control", "no-cache, no-store, max-age=0, must-revalidate");
			}
			catch
			{
			}
			

			try
			{
				this.Response.Headers.Add("Pragma", "no-cache");
			}
			catch
			{
			}			

			try
			{
				this.Response.Headers.Add("Expires", "0");
			}
			catch
			{
			}
			#endregion
						
			#region ----------------------------- 7. 로그 작성. -----------------------------
			// Logging never blocks the page: any exception is swallowed.
			try
			{
				string url;

				url = this.Request.Path.ToString().ToLower();

				// Logs only non-POST requests by available users. The URL must end in start.aspx
				// or start.ubi, or contain none of .aspx, .ascx and .asmx.
				if (IsPostBack == false && this.UserInfoHelper.IsAvailability == true)
				{
					// Start.aspx Or   Html 파일 또는 .aspx가 아닌 파일
					if (url.EndsWith("start.aspx") == true || url.EndsWith("start.ubi") == true || (url.IndexOf(".aspx") == -1 && url.IndexOf(".ascx") == -1 && url.IndexOf(".asmx") == -1) == true)
					{
						int firstIndex = url.IndexOf("/ui/");

						int lastIndex = url.IndexOf("/", firstIndex + 4);

						if (lastIndex == -1)
						{
							lastIndex = url.Length;
						}

						string applicationPath = url.Substring(firstIndex + 4, lastIndex - firstIndex - 4);

						_Application application = new ApplicationBiz().GetApplication(applicationPath);

						// An unknown application gives 0, and no log row is written for it.
						int applicationNo = application == null ? 0 : application.ApplicationNo;

						if (applicationNo != 0)
						{
							string remortIP = this.Request.HttpContext.Connection.RemoteIpAddress.ToString();
							// Falls back to the connection feature when the address text is blank.
							if (string.IsNullOrWhiteSpace(remortIP))
							{
								remortIP = this.HttpContext.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpConnectionFeature>()?.RemoteIpAddress?.ToString();
							}

							AccessLog accessLog = new AccessLog()
							{
								UserNo = this.UserInfoHelper.UserNo,
								ClientIP = remortIP,
								AccessDate = DateTime.Now,
								ApplicationNo = applicationNo,
							};

							new LogBiz().InsertAccessLog(accessLog);
						}
					}
				}
			}
			catch
			{
			}
			#endregion

			#region ----------------------------- 8. 이벤트 수행. -----------------------------

			// FindControls must come first: InitPostBackEnvironment looks up the posted panel in
			// DicOfUpdatePanels, which FindControlByID fills during FindControls.
			this.FindControls();

			if (this.IsPostBack == true)
			{
				this.InitPostBackEnvironment();
			}

			// In an async postback, exceptions from Page_Load or user controls go to
			// CallOnAsyncPostBackError, and the navigation callback runs only in that mode. In the
			// other branch, exceptions propagate.
			if (this.CurrentScriptManager.IsInAsyncPostBack == true)
			{
				try
				{
					this.Page_Load();

					this.Page_Load(this.ViewModel.ViewData);

					foreach (DotNetControls.UserControl childUserControl in this.AllOfUserControls.Values)
					{
						childUserControl.Call_Page_Load(this.ViewModel.ViewData);
					}

					if (this.CurrentScriptManager.IsNavigating == true)
					{
						this.CurrentScriptManager.CallOnNavigate(this);
					}
				}
				catch (Exception ex)
				{
					this.CurrentScriptManager.CallOnAsyncPostBackError(this, ex);
				}
			}
			else
			{
				this.Page_Load();

				this.Page_Load(this.ViewModel.ViewData);

				foreach (DotNetControls.UserControl childUserControl in this.AllOfUserControls.Values)
				{
					childUserControl.Call_Page_Load(this.ViewModel.ViewData);
				}
			}

			#endregion

			#region ----------------------------- 9. 주소창을 이동. -----------------------------
			// On an update panel postback the history script is registered against the first panel
			// marked for update, and nothing is registered when there is none. Otherwise it is
			// registered against the controller. Both use the same key.
			if (this.CurrentScriptManager.IsAddHistoryPoint == true)
			{
				if (IsPostBack == true && this.UseUpdatePanel == true)
				{
					DotNetControls.UpdatePanel[] updatePanels = this.DicOfUpdatePanels.Where(t => t.Value.CanUpdatingPanel == true).Select(t => t.Value).ToArray();

					if (updatePanels.Length > 0)
					{
						DotNetControls.ScriptManager.RegisterClientScriptBlock(updatePanels[0], updatePanels[0].GetType(), "D43D2F204FB24483B8D5838E91D75795", string.Format("window.Sys._welmevex_platform_add_history_item('{0}');", this.CurrentScriptManager.GetHistoryToString()), true);
					}
				}
				else
				{
					DotNetControls.ScriptManager.RegisterClientScriptBlock(this, this.GetType(), "D43D2F204FB24483B8D5838E91D75795", string.Format("window.Sys._welmevex_platform_add_history_item('{0}');", this.CurrentScriptManager.GetHistoryToString()), true);
				}
			}
			#endregion

			#region ----------------------------- 10. PostBack 진행시 UpdatePanel의 데이터를 반환. -----------------------------

			// Update panel requests return JSON here, so the editor scripts and the full view are
			// skipped.
			if (IsPostBack == true && this.UseUpdatePanel == true)
			{
				return ReturnUpdatePanelDataForJSON();
			}
			#endregion

			#region ----------------- 11. 웹에디터 위지윅형식 사용시 xfe js파일 생성 ---------------- 
			// Searches the registered controls, and one level into user controls, for a WebEditor
			// by full type name, then adds the two editor scripts. A match at top level ends the
			// search.
			WelmeVex.Platform.Center.Business.ConfigurationBiz configurationBizEditor = new WelmeVex.Platform.Center.Business.ConfigurationBiz(this.UserInfoHelper);
			if (configurationBizEditor.USE_EDITORTYPE == "XTagFreeWebEditor")
			{
				foreach (Microsoft.AspNetCore.Html.IHtmlContent modelOfControl in this.AllOfControls.Values)
				{
					TypeInfo typeInfo = modelOfControl.GetType().GetTypeInfo();
					if (typeInfo.FullName == "WelmeVex.Platform.Mvc.NordeLorControls.WebEditor")
					{
						this.AddScriptTag("/Js/Controls/XTagFreeWebEditor.js");
						this.AddScriptTag("/XTagFree2/js/xfe_main.js?1");

						break;
					}

					if (typeInfo.IsSubclassOf(typeof(DotNetControls.UserControl)))
					{
						foreach (Microsoft.AspNetCore.Html.IHtmlContent userControlOfControl in ((DotNetControls.UserControl)modelOfControl).AllOfControls.Values)
						{
							if (userControlOfControl.GetType().GetTypeInfo().FullName == "WelmeVex.Platform.Mvc.NordeLorControls.WebEditor")
							{
								this.AddScriptTag("/Js/Controls/XTagFreeWebEditor.js");
								this.AddScriptTag("/XTagFree2/js/xfe_main.js?1");

								break;
							}
						}
					}
				}
			}
			#endregion

			#region ----------------------------- 12. 결과 반환 -----------------------------
			// Reached only by non-redirected requests that are not update panel postbacks.
			return View(viewName, this.ViewModel);
			#endregion
		}

		// 사용자별 접근차단기능
		public bool Accessrestriction()
		{
			try
			{
				if (this.UserInfoHelper.UserNo == 0)
				{
					return false;
				}
				string url;
				url = this.Request.Path.ToString().ToLower();
				int firstIndex = url.IndexOf("/ui/");

				if (firstIndex == -1)
				{
					return false;
				}
				int lastIndex = url.IndexOf("/", firstIndex + 4);
				if (lastIndex == -1)
				{
					lastIndex = url.Length;
				}
				string applicationPath = url.Substring(firstIndex + 4, lastIndex - firstIndex - 4);

				WelmeVex.Platform.Center.DataModel._Application application = new WelmeVex.Platform.Center.Business.ApplicationBiz().GetApplication(applicationPath);

				int applicationNo = application == null ? 0 : application.ApplicationNo;

				AuthorityBiz authorityBiz = new AuthorityBiz();

				UserBiz userBiz = new UserBiz();

				// Only the department of the user's first membership is checked; a user with no
				// department is checked by user alone.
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

		/// <summary>
		/// Set only when the form carries the update panel ID field; a POST without it is treated
		/// as a full postback.
		/// </summary>
		protected bool UseUpdatePanel { get; private set; }

		/// <summary>
		/// The pseudo-panel ID "ScriptManager" means history navigation: the trigger value becomes
		/// HistoryData and the method returns before marking any panel. Otherwise the named panel
		/// is marked for update if registered, so an unknown ID is ignored, and the trigger becomes
		/// the async source element.
		/// </summary>
		private void InitPostBackEnvironment()
		{
			if (this.Request.Form.ContainsKey("_welmevex_platform_update_panel_id_") == true)
			{
				this.UseUpdatePanel = true;

				string updatePanelID = (string)this.Request.Form["_welmevex_platform_update_panel_id_"];

				this.MainTriggerID = (string)this.Request.Form["_welmevex_platform_update_panel_trigger_id_"];

				if (updatePanelID == "ScriptManager")
				{
					this.CurrentScriptManager.HistoryData = this.MainTriggerID;

					this.CurrentScriptManager.IsNavigating = true;

					this.CurrentScriptManager.IsInAsyncPostBack = true;

					return;
				}

				if (this.DicOfUpdatePanels.ContainsKey(updatePanelID))
				{
					this.DicOfUpdatePanels[updatePanelID].Update();
				}

				this.CurrentScriptManager.AsyncPostBackSourceElementID = this.MainTriggerID;

				this.CurrentScriptManager.IsInAsyncPostBack = true;
			}
		}

		/// <summary>
		/// On an exception only the error message is returned. Otherwise the whole view is rendered
		/// and parsed, and each marked panel's outer HTML is cut out by element ID. This requires
		/// each panel to render an element whose id equals its ID.
		/// </summary>
		private Microsoft.AspNetCore.Mvc.IActionResult ReturnUpdatePanelDataForJSON()
		{
			UpdatePanelJsonResult updatePanelJsonResult = new UpdatePanelJsonResult();

			updatePanelJsonResult.TriggerID = this.MainTriggerID;

			if (this.CurrentScriptManager.HasException == true)
			{
				updatePanelJsonResult.HasException = true;

				updatePanelJsonResult.ErrorMessage = this.CurrentScriptManager.AsyncPostBackErrorMessage;
			}
			else
			{
				// HasException keeps its default false when no panel is marked, leaving both lists
				// empty.
				DotNetControls.UpdatePanel[] updatePanels = this.DicOfUpdatePanels.Values.Where(t => t.CanUpdatingPanel == true).ToArray();

				if (updatePanels.Length > 0)
				{
					string old_html = this.RenderViewAsString();

					HtmlAgilityPack.HtmlDocument htmlDocument = new HtmlAgilityPack.HtmlDocument();

					htmlDocument.LoadHtml(old_html);

					foreach (DotNetControls.UpdatePanel updatePanel in updatePanels)
					{
						// The two lists are filled in step, so index i of UpdatePanels names the
						// HTML at index i of ListOfHtmlContents.
						updatePanelJsonResult.UpdatePanels.Add(updatePanel.ID);
						updatePanelJsonResult.ListOfHtmlContents.Add(htmlDocument.GetElementbyId(updatePanel.ID).OuterHtml);
					}

					updatePanelJsonResult.HasException = false;
				}
			}

			return Json(updatePanelJsonResult);
		}

		/// <summary>
		/// Renders synchronously by waiting on RenderAsync into a StringWriter. The view is
		/// resolved by its absolute file path and by "/" plus ControllerViewName, with ViewModel as
		/// the model.
		/// </summary>
		private string RenderViewAsString()
		{
			using (var writer = new StringWriter())
			{
				this.ViewData.Model = this.ViewModel;

				var filePath = new FileInfo(Configuration.FolderPaths.AppRootPath + "/" + this.ControllerViewName);
				var file = WelmeVex.Platform.Common.ViewEngineHelper.ViewEngine.GetView(filePath.FullName, "/" + this.ControllerViewName, false).View;

				file.RenderAsync(new Microsoft.AspNetCore.Mvc.Rendering.ViewContext(this.ControllerContext, file, this.ViewData, this.TempData, writer, new Microsoft.AspNetCore.Mvc.ViewFeatures.HtmlHelperOptions())).Wait();

				return writer.GetStringBuilder().ToString();
			}
		}

		#region ----------------------------- 오버라이딩 가능 메서드 -----------------------------
		public DotNetControls.ScriptManager GetScriptManager()
		{
			return this.CurrentScriptManager;
		}

		/// <summary>
		/// Runs on every request after FindControls and postback setup, before the ViewData
		/// overload and the user controls' Page_Load.
		/// </summary>
		protected virtual void Page_Load()
		{

		}

		protected virtual void Page_Load(Dictionary<string, object> viewData)
		{

		}

		/// <summary>
		/// Derived controllers call FindControlByID here, so controls exist and hold posted values
		/// before Page_Load.
		/// </summary>
		protected virtual void FindControls()
		{

		}
		#endregion

		#region ----------------------------- 사용자 정의 메서드 -----------------------------
		/// <summary>
		/// Creates the control through its parameterless constructor, registers it, sets its ID and
		/// resets it. On a postback, form values are copied in by exact type, so subclasses of
		/// these types are not filled. A missing form key leaves the control's default.
		/// </summary>
		public Microsoft.AspNetCore.Html.IHtmlContent FindControlByID(string controlID, Type controlType)
		{
			Microsoft.AspNetCore.Html.IHtmlContent control = (Microsoft.AspNetCore.Html.IHtmlContent)Activator.CreateInstance(controlType);

			this.AllOfControls.Add(controlID, control);

			((IDefaultAttributesHtmlContent)control).ID = controlID;

			((IResetHtmlContent)control).ResetHtmlContent();

			if (this.IsPostBack == true)
			{
				if (controlType == typeof(DotNetControls.UpdatePanel))
				{
					this.DicOfUpdatePanels[controlID] = (DotNetControls.UpdatePanel)control;
				}
				else if (controlType == typeof(DotNetControls.HiddenField))
				{
					if (this.Request.Form.ContainsKey(controlID))
					{
						((DotNetControls.HiddenField)control).Value = (string)this.Request.Form[controlID];
					}
				}
				else if (controlType == typeof(NordeLorControls.FileLinkage))
				{
					if (this.Request.Form.ContainsKey(controlID))
					{
						((NordeLorControls.FileLinkage)control).Value = (string)this.Request.Form[controlID];
					}
				}
				else if (controlType == typeof(DotNetControls.TextBox))
				{
					if (this.Request.Form.ContainsKey(controlID))
					{
						((DotNetControls.TextBox)control).Text = (string)this.Request.Form[controlID];
					}
				}
				else if (controlType == typeof(NordeLorControls.TextBox))
				{
					if (this.Request.Form.ContainsKey(controlID))
					{
						((NordeLorControls.TextBox)control).Text = (string)this.Request.Form[controlID];
					}
				}

				else if (controlType == typeof(DotNetControls.CheckBox))
				{
					if (this.Request.Form.ContainsKey(controlID))
					{
						HtmlControls.CheckedState checkedState = HtmlControls.CheckedState.Unchecked;
						// Only the posted value "on" gives Checked; any other posted value gives
						// Unchecked.
						if ((string)this.Request.Form[controlID] == "on")
						{
							checkedState = HtmlControls.CheckedState.Checked;
						}
						((DotNetControls.CheckBox)control).Checked = checkedState;
					}
				}
				else if (controlType == typeof(DotNetControls.DropDownList))
				{
					if (this.Request.Form.ContainsKey(controlID))
					{
						((DotNetControls.DropDownList)control).SelectedValue = (string)this.Request.Form[controlID];
					}
				}
				else if (controlType == typeof(HtmlControls.HtmlCheckBox))
				{
					if (this.Request.Form.ContainsKey(controlID))
					{
						WelmeVex.Platform.Mvc.HtmlControls.CheckedState checkedState = HtmlControls.CheckedState.Unchecked;
						if ((string)this.Request.Form[controlID] == "on")
						{
							checkedState = HtmlControls.CheckedState.Checked;
						}
						((HtmlControls.HtmlCheckBox)(object)control).Checked = checkedState;
					}
				}
				else if (controlType == typeof(DotNetControls.RadioButtonList))
				{
					if (this.Request.Form.ContainsKey(controlID))
					{
						((DotNetControls.RadioButtonList)(object)control).SelectedValue = (string)this.Request.Form[controlID];
					}
				}
			}

			// IsSubclassOf is false for the exact type, so only derived Repeater and UserControl
			// types take these branches. User controls then run their own FindControls, which can
			// register nested controls.
			System.Reflection.TypeInfo typeInfo = control.GetType().GetTypeInfo();

			if (typeInfo.IsSubclassOf(typeof(DotNetControls.Repeater)))
			{
				((DotNetControls.Repeater)(object)control).Page = this;
			}
			else if (typeInfo.IsSubclassOf(typeof(DotNetControls.UserControl)))
			{
				this.AllOfUserControls[controlID] = (DotNetControls.UserControl)(object)control;

				((DotNetControls.UserControl)(object)control).Page = this;

				((DotNetControls.UserControl)(object)control).InitUserControl();

				((DotNetControls.UserControl)(object)control).FindControls();
			}

			return control;
		}

		/// <summary>
		/// Casts through object so any T, including the control types above, can be returned from
		/// the IHtmlContent result.
		/// </summary>
		public T FindControlByID<T>(string controlID)
		{
			return (T)(object)this.FindControlByID(controlID, typeof(T));
		}

		/// <summary>
		/// The GUID key keeps repeated loads of the same view from colliding and keeps them out of
		/// AllOfControls. ViewPath and Page are set before InitUserControl and FindControls.
		/// </summary>
		public DotNetControls.UserControl LoadControl(string viewPath, Type controlType)
		{
			DotNetControls.UserControl control = (DotNetControls.UserControl)Activator.CreateInstance(controlType);

			this.AllOfUserControls[Guid.NewGuid().ToString("N")] = control;

			control.ViewPath = viewPath;

			control.Page = this;

			control.InitUserControl();

			control.FindControls();

			return control;
		}

		public DotNetControls.UserControl LoadControl<T>(string viewPath)
		{
			return this.LoadControl(viewPath, typeof(T));
		}

		/// <summary>
		/// The type is read from the Inherits attribute of the first &lt;cshtml .../&gt; tag in the
		/// file and cached per view path, so the file is read once per path. Without an attribute,
		/// the base UserControl is used. The type is looked up in the entry assembly, then in this
		/// library.
		/// </summary>
		public DotNetControls.UserControl LoadControl(string viewPath)
		{
			// The file is read from AppRootPath plus the directory separator plus viewPath. For
			// example, the tag <cshtml Inherits="My.Ctl" /> yields Inherits="My.Ctl", and
			// stripping the quotes and the "Inherits=" prefix leaves "My.Ctl".
			CSHtmlInformation cshtmlInformation = CSHtmlInformationCaching.GetCSHtmlInformation(viewPath);

			if (cshtmlInformation == null)
			{
				cshtmlInformation = new CSHtmlInformation();

				string fileString = System.IO.File.ReadAllText(string.Format("{0}{1}{2}", Configuration.FolderPaths.AppRootPath, Path.DirectorySeparatorChar, viewPath));
				String cshtml = mRegEx_cshtml.Match(fileString).ToString();
				String inherits = mRegEx_inherits.Match(cshtml).ToString();
				inherits = inherits.Replace("\"", "").Replace("Inherits=", "");
				if (inherits == "")
				{
					inherits = "WelmeVex.Platform.Mvc.DotNetControls.UserControl";
				}
				var entryAssembly = Assembly.GetEntryAssembly();

				cshtmlInformation.Inherits = inherits;
				cshtmlInformation.InheritsType = entryAssembly.GetType(inherits) ?? typeof(DotNetControls.UserControl).Assembly.GetType(inherits);

				CSHtmlInformationCaching.SetCSHtmlInformation(viewPath, cshtmlInformation);
			}

			return this.LoadControl(viewPath, cshtmlInformation.InheritsType);
		}

		/// <summary>
		/// Inserted at index 0, like the other meta helpers, so each lands ahead of everything
		/// already in the head.
		/// </summary>
		protected void AddIEMetaTag(string content)
		{
			HtmlControls.HtmlMeta meta = new HtmlControls.HtmlMeta();
			meta.Attributes["http-equiv"] = "x-ua-compatible";
			meta.Attributes["content"] = content;
			this.Head.Controls.Insert(0, meta);
		}

		protected void AddMetaTag(string property, string content)
		{
			HtmlControls.HtmlMeta meta = new HtmlControls.HtmlMeta();
			meta.Attributes["property"] = property;
			meta.Attributes["content"] = content;
			this.Head.Controls.Insert(0, meta);
		}

		protected void AddMetaTagForName(string name, string content)
		{
			HtmlControls.HtmlMeta meta = new HtmlControls.HtmlMeta();
			meta.Attributes["name"] = name;
			meta.Attributes["content"] = content;
			this.Head.Controls.Insert(0, meta);
		}

		protected void AddViewPortMetaTag(string content)
		{
			HtmlControls.HtmlMeta meta = new HtmlControls.HtmlMeta();
			meta.Attributes["name"] = "viewport";
			meta.Attributes["content"] = content;
			this.Head.Controls.Insert(0, meta);
		}

		/// <summary>
		/// Appends "?t=" and CacheQueryString, so "/a.css" becomes "/a.css?t=" plus that value, and
		/// a new setting changes every asset URL.
		/// </summary>
		protected void AddLinkStyleTag(string href)
		{
			HtmlControls.HtmlLink html_link = new HtmlControls.HtmlLink();
			html_link.Attributes["href"] = href + "?t=" + AppSettings.CacheQueryString;
			html_link.Attributes["rel"] = "Stylesheet";
			html_link.Attributes["type"] = "text/css";
			this.Head.Controls.Add(html_link);
		}

		protected void AddScriptTag(string src)
		{
			HtmlControls.HtmlScript script = new HtmlControls.HtmlScript();
			script.Attributes["src"] = src + "?t=" + AppSettings.CacheQueryString;
			script.Attributes["type"] = "text/javascript";
			this.Head.Controls.Add(script);
		}
		/// <summary>
		/// Same as the single-argument form, plus an id attribute on the script element.
		/// </summary>
		protected void AddScriptTag(string id, string src)
		{
			HtmlControls.HtmlScript script = new HtmlControls.HtmlScript();
			script.Attributes["src"] = src + "?t=" + AppSettings.CacheQueryString;
			script.Attributes["type"] = "text/javascript";
			script.Attributes["id"] = id;
			this.Head.Controls.Add(script);
		}
		/// <summary>
		/// Inserted at index 0, so it precedes tags added earlier.
		/// </summary>
		protected void AddFirstLinkStyleTag(string href)
		{
			HtmlControls.HtmlLink html_link = new HtmlControls.HtmlLink();
			html_link.Attributes["href"] = href + "?t=" + AppSettings.CacheQueryString;
			html_link.Attributes["rel"] = "Stylesheet";
			html_link.Attributes["type"] = "text/css";
			this.Head.Controls.Insert(0, html_link);
		}

		/// <summary>
		/// Inserted at index 0; calling this for A then B renders B before A.
		/// </summary>
		protected void AddFirstScriptTag(string src)
		{
			HtmlControls.HtmlScript script = new HtmlControls.HtmlScript();
			script.Attributes["src"] = src + "?t=" + AppSettings.CacheQueryString;
			script.Attributes["type"] = "text/javascript";
			this.Head.Controls.Insert(0, script);
		}
		#endregion

		#endregion

		#region ----------------------------- 자식 클래스 -----------------------------
		/// <summary>
		/// The JSON body for update panel postbacks. UpdatePanels and ListOfHtmlContents are
		/// index-aligned, and both lists are empty when an exception is reported.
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
	}
}
