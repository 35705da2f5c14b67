/*
 * Tag helper for `<asp:UC runat="server">` and base class for the code-behind of a user control. A
 * parent creates an instance through FindControlByID or LoadControl. InitUserControl then copies
 * the page's request state and builds a view model around the control's own AllOfControls, and
 * FindControls lets the subclass register its children. Call_Page_Load runs the load hooks down
 * the resulting tree. During view rendering, the tag helper instance with the same ID copies that
 * prepared state. WriteTo then renders the control's view with the view-model slot in
 * HttpContext.Items swapped to the control's model, so nested tags bind to its children.
 */
using WelmeVex.Platform.Authority.Business;
using WelmeVex.Platform.Authority.DataModel;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Mvc.NordeLorControls;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Microsoft.AspNetCore.Routing;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using System.IO;
using System.Text.Encodings.Web;
using System.Reflection;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
    [HtmlTargetElement("asp:UC", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class UserControl : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region Properties

        /// <summary>
        /// Set for controls of a CCController page; when this is null, InitUserControl and WriteTo
        /// use PageCenter instead.
        /// </summary>
        public CCController Page { get; set; }

        public CCControllerCenter PageCenter { get; set; }

        public bool IsPostBack { get; private set; }

        public HttpRequest Request { get; private set; }

        public HttpResponse Response { get; private set; }

        /// <summary>
        /// Built by InitUserControl around this control's AllOfControls; WriteTo makes it the model
        /// of the nested view.
        /// </summary>
        public CCControllerViewModel ViewModel { get; private set; }

        public UserInfoHelper UserInfoHelper { get; private set; }

        public StringHelper StringHelper { get; private set; }

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        /// <summary>
        /// Controls registered by FindControlByID, keyed by ID; the view model shares this
        /// dictionary, so tag helpers in this control's view find them.
        /// </summary>
        public Dictionary<string, IHtmlContent> AllOfControls { get; private set; } = new Dictionary<string, IHtmlContent>();

        /// <summary>
        /// Children that Call_Page_Load recurses into: those found by ID and those added by
        /// LoadControl under a random key.
        /// </summary>
        public Dictionary<string, UserControl> AllOfUserControls { get; private set; } = new Dictionary<string, UserControl>();

        [HtmlAttributeName("View")]
        public string ViewPath { get; set; }

        /// <summary>
        /// Cache for GetSitePermissionType; 0 means not yet looked up.
        /// </summary>
        int _SitePermissionType = 0;
        #endregion
        #region Interface： IResetHtmlContent

        /// <summary>
        /// None is the unset marker: FindControlByID calls this on every new instance, so the tag
        /// in the view keeps its markup value unless code assigns one later.
        /// </summary>
        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
        }

        #endregion
        #region TagHelper

        /// <summary>
        /// Runs when the view reaches the tag; if code-behind registered a control with this ID,
        /// its runtime state is copied here, and the markup values of Visible and View survive only
        /// where code left them unset.
        /// </summary>
        public override System.Threading.Tasks.Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // An empty tag name emits no wrapper element, only the content set below.
            output.Reinitialize(string.Empty, TagMode.SelfClosing);

            // The current view model is handed through HttpContext.Items; WriteTo of an enclosing
            // user control sets it to that control's model.
            var viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            // Without a matching registered ID, the tag keeps only its markup values and no page
            // state is copied.
            if (!string.IsNullOrEmpty(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                var control = (UserControl)viewModel.AllOfControls[ID];
                if (control.Visible != Visibility.None)
                {
                    Visible = control.Visible;
                }
                if (control.ViewPath != null)
                {
                    ViewPath = control.ViewPath;
                }
                Page = control.Page;
                PageCenter = control.PageCenter;
                IsPostBack = control.IsPostBack;
                Request = control.Request;
                Response = control.Response;
                ViewModel = control.ViewModel;
                AllOfControls = control.AllOfControls;
                AllOfUserControls = control.AllOfUserControls;
                UserInfoHelper = control.UserInfoHelper;
                StringHelper = control.StringHelper;
            }
            // Rendering is deferred: writing the output calls WriteTo on this object.
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        /// <summary>
        /// Only Hidden suppresses output; None renders like Visible.
        /// </summary>
        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }
            using (var stringWriter = new StringWriter())
            {
                // The page model and the items slot are swapped to this control's view model for
                // the nested render. Tag helpers inside the child view then resolve their IDs
                // against this control's AllOfControls, not the page's.
                // A control of a CCControllerCenter page has PageCenter in place of Page.
                Microsoft.AspNetCore.Mvc.Controller page = (Microsoft.AspNetCore.Mvc.Controller)this.Page ?? this.PageCenter;
                // Saved so the page's own model can be put back once the nested view has rendered.
                var oldModel = page.ViewData.Model;
                page.ViewData.Model = this.ViewModel;
                HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"] = this.ViewModel;

                // The absolute file path of the child view is built by appending ViewPath to the
                // application root.
                var fileInfo = new FileInfo(FolderPaths.AppRootPath + this.ViewPath);

                // isMainPage false resolves the view as a partial rather than a main page.
                var view = ViewEngineHelper.ViewEngine.GetView(fileInfo.FullName, this.ViewPath, false).View;

                // The render is waited on synchronously into a buffer, sharing the page's
                // controller context, ViewData and TempData.
                view.RenderAsync(new ViewContext(page.ControllerContext, view, page.ViewData, page.TempData, stringWriter, new HtmlHelperOptions())).Wait();
                // The buffered output reaches the page writer only after the whole view has
                // rendered.
                writer.Write(stringWriter.GetStringBuilder().ToString());

                page.ViewData.Model = oldModel;
                HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"] = oldModel;
            }
        }
        #endregion

        #region UserControl Virtual Method

        /// <summary>
        /// Overridden to call FindControlByID for the control's children; it runs right after
        /// InitUserControl, so IsPostBack and Request are already set.
        /// </summary>
        public virtual void FindControls()
        {

        }

        public virtual void Page_Load()
        {

        }

        public virtual void Page_Load(Dictionary<string, dynamic> viewData)
        {

        }

        /// <summary>
        /// Runs both Page_Load overloads on this control, the parameterless one first, then repeats
        /// for every child user control, so a parent loads before its children and the whole tree
        /// gets the same viewData.
        /// </summary>
        public void Call_Page_Load(Dictionary<string, dynamic> viewData)
        {
            this.Page_Load();
            this.Page_Load(viewData);

            foreach (var userControl in AllOfUserControls.Values)
            {
                userControl.Call_Page_Load(viewData);
            }
        }

        #endregion

        #region FindControlByID

        /// <summary>
        /// Creates a fresh control of controlType and registers it under controlID so the tag with
        /// that ID can later copy its state. Dictionary.Add throws if the ID is already registered
        /// on this control. The type must implement IDefaultAttributesHtmlContent and
        /// IResetHtmlContent, or the casts below throw.
        /// </summary>
        public IHtmlContent FindControlByID(string controlID, Type controlType)
        {
            var control = (IHtmlContent)Activator.CreateInstance(controlType);
            AllOfControls.Add(controlID, control);
            ((IDefaultAttributesHtmlContent)control).ID = controlID;
            ((IResetHtmlContent)control).ResetHtmlContent();

            // On a post back, submitted form values are copied into matching input controls; types
            // are compared exactly, so a subclass of TextBox gets no value here.
            if (IsPostBack)
            {
                if (controlType == typeof(UpdatePanel))
                {
                    // Registered with the page by ID, replacing any earlier panel with the same
                    // ID.
                    Page.DicOfUpdatePanels[controlID] = (UpdatePanel)control;
                }
                else if (controlType == typeof(HiddenField))
                {
                    // A field missing from the form keeps the reset state.
                    if (Request.Form.ContainsKey(controlID))
                    {
                        ((HiddenField)control).Value = (string)Request.Form[controlID];
                    }
                }
                else if (controlType == typeof(FileLinkage))
                {
                    if (Request.Form.ContainsKey(controlID))
                    {
                        ((FileLinkage)control).Value = (string)Request.Form[controlID];
                    }
                }
                else if (controlType == typeof(TextBox))
                {
                    if (Request.Form.ContainsKey(controlID))
                    {
                        ((TextBox)control).Text = Request.Form[controlID];
                    }
                }
                else if (controlType == typeof(HtmlCheckBox))
                {
                    // Browsers post a checked box without a value attribute as "on" and leave out
                    // an unchecked one, so a missing key keeps the reset state and any other
                    // posted value gives Unchecked.
                    if (Request.Form.ContainsKey(controlID))
                    {
                        var checkedState = CheckedState.Unchecked;

                        if (Request.Form[controlID] == "on")
                        {
                            checkedState = CheckedState.Checked;
                        }
                        ((HtmlCheckBox)control).Checked = checkedState;
                    }
                }
            }
            // IsSubclassOf is false for the type itself, so only types derived from Repeater or
            // UserControl take these branches.
            var controlTypeInfo = control.GetType().GetTypeInfo();
            if (controlTypeInfo.IsSubclassOf(typeof(Repeater)))
            {
                ((Repeater)control).Page = this.Page;
            }
            else if (controlTypeInfo.IsSubclassOf(typeof(UserControl)))
            {
                UserControl subControl;
                // The indexer replaces an earlier child with the same ID instead of throwing.
                AllOfUserControls[controlID] = subControl = (UserControl)control;
                subControl.Page = this.Page;
                subControl.PageCenter = this.PageCenter;
                // InitUserControl must come before FindControls, because the child's FindControls
                // reads IsPostBack and Request, which InitUserControl sets.
                subControl.InitUserControl();
                subControl.FindControls();
            }

            return control;
        }

        public T FindControlByID<T>(string controlID)
        {
            // Same registration as the Type overload, with the result cast to T.
            return (T)FindControlByID(controlID, typeof(T));
        }

        #endregion

        #region LoadControl

        /// <summary>
        /// Creates a child user control for a view chosen at run time. It is stored under a new
        /// GUID in "N" form (32 hex digits, no hyphens), so it never replaces another child and
        /// still receives Call_Page_Load. It is not added to AllOfControls, so no tag in the view
        /// binds to it by ID.
        /// </summary>
        public UserControl LoadControl(string viewPath, Type controlType)
        {
            var control = (UserControl)Activator.CreateInstance(controlType);
            AllOfUserControls[Guid.NewGuid().ToString("N")] = control;

            // ViewPath is set directly, since no tag attribute will supply it.
            control.ViewPath = viewPath;
            control.Page = this.Page;
            control.PageCenter = this.PageCenter;
            control.InitUserControl();
            control.FindControls();

            return control;
        }

        public UserControl LoadControl<T>(string viewPath)
        {
            return LoadControl(viewPath, typeof(T));
        }

        #endregion

        #region InitUserControl

        /// <summary>
        /// Copies the post-back flag, request, response and helpers from the owning page, then
        /// builds this control's view model around its own AllOfControls while sharing the page
        /// view model's ViewData. Page or PageCenter must be set first; when both are set, Page
        /// wins.
        /// </summary>
        public void InitUserControl()
        {
            if (this.Page == null)
            {
                // The same from a CCControllerCenter page.
                this.IsPostBack = this.PageCenter.IsPostBack;
                this.Request = this.PageCenter.Request;
                this.Response = this.PageCenter.Response;
                this.UserInfoHelper = this.PageCenter.UserInfoHelper;
                this.StringHelper = this.PageCenter.StringHelper;
                ViewModel = new CCControllerViewModel(this.UserInfoHelper, this.StringHelper, this.PageCenter.Head, this.AllOfControls, this.PageCenter.ViewModel.ViewData);
                return;
            }

            this.IsPostBack = this.Page.IsPostBack;
            this.Request = this.Page.Request;
            this.Response = this.Page.Response;
            this.UserInfoHelper = this.Page.UserInfoHelper;
            this.StringHelper = this.Page.StringHelper;
            ViewModel = new CCControllerViewModel(this.UserInfoHelper, this.StringHelper, this.Page.Head, this.AllOfControls, this.Page.ViewModel.ViewData);
        }

        #endregion

        #region GetSitePermissionType
        public int GetSitePermissionType()
        {
            // The first call looks up the current user's permission record and later calls return
            // the cached value; with no record the result is 3. A record whose PermissionType is 0
            // leaves the cache unset, so the lookup repeats.
            if (_SitePermissionType == 0)
            {
                AuthorityBiz authorityBiz = new AuthorityBiz();
                SitePermission sitePermission = authorityBiz.GetSitePermission(UserInfoHelper.UserNo);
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

        public bool GetModulePermissionType()
        {
            string path = (string)Request.Path;

            // The application key is the path segment after "/ui/". For example, "/ui/crm/list"
            // gives "crm". When no slash follows, the key runs to the end of the path:
            // "/ui/crm" gives "crm".
            int appIndex = path.ToLower().IndexOf("/ui/");
            // The marker is searched in a lowercased copy, but the key is cut from the original
            // path and keeps its case, so "/UI/Crm/list" gives "Crm".
            int lastIndex = path.IndexOf("/", appIndex + 4);

            if (lastIndex == -1)
            {
                lastIndex = path.Length;
            }

            // For "/ui/crm/list": appIndex is 0 and lastIndex is 7, so this is Substring(4, 3).
            string appkey = path.Substring(appIndex + 4, lastIndex - appIndex - 4);

            ApplicationBiz applicationBiz = new ApplicationBiz();
            _Application app = applicationBiz.GetApplication(appkey);

            // A key with no registered application gives false without a permission lookup.
            if (app == null)
            {
                return false;
            }

            AuthorityBiz authorityBiz = new AuthorityBiz();

            return authorityBiz.GetModulePermission(app.ApplicationNo, UserInfoHelper.UserNo);
        }
        #endregion

        #region Is64Bit

        /// <summary>
        /// 获取是否64位操作系统
        /// </summary>
        public bool Is64Bit
        {
            // True only when the User-Agent contains both "Win64" and "x64", matched
            // case-sensitively; a missing header gives false.
            get
            {
                string agent = Request.Headers["User-Agent"];
                if (agent != null && agent.Contains("Win64") && agent.Contains("x64"))
                    return true;
                return false;
            }
        }
        #endregion
    }
}
