/*
 * Drives one example page through three kinds of request. The first request fills the controls
 * with starting values, a full post-back echoes the posted values and queues a startup script, and
 * an async post-back from btnAdd raises a counter and records a history point. FindControls
 * assigns every control field and hooks the ScriptManager events, so Page_Load and the handlers
 * depend on it having run. Whatever the kind of request, Page_Load then adds three user controls
 * and binds the department's users to a repeater and a table.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using WelmeVex.Platform.Mvc;
using WelmeVex.Platform.Mvc.DotNetControls;
using WelmeVex.Platform.Mvc.HtmlControls;
using WelmeVex.Platform.Mvc.NordeLorControls;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Organization.DataModel;

namespace WelmeVex.Platform.Web.Controllers
{
    /// <summary>
    /// The example page of the application "Main": every control family, a full post-back, an
    /// update panel with history, user controls and data-bound lists.
    /// </summary>
    public class MainController : CCController
    {
        private WelmeVex.Platform.Mvc.DotNetControls.Label lblMessage;
        private WelmeVex.Platform.Mvc.DotNetControls.TextBox txtName;
        private WelmeVex.Platform.Mvc.DotNetControls.CheckBox chkAgree;
        private DropDownList ddlColor;
        private HiddenField hdnState;
        private UpdatePanel upCounter;
        private WelmeVex.Platform.Mvc.DotNetControls.TextBox txtCount;
        private WelmeVex.Platform.Mvc.DotNetControls.Label lblCount;
        private Repeater rptUsers;
        private Table tblUsers;
        private PlaceHolder phLoaded;
        private HeaderMenus hmMain;
        private Literal litNote;
        private WelmeVex.Platform.Mvc.DotNetControls.Label lblShown;
        private HtmlSpan spnHtml;
        private WelmeVex.Platform.Mvc.NordeLorControls.Button btnNordeLor;
        private Tree treeMain;
        private Paging pgMain;

        [CCRoute("UI/Main/Default")]
        public IActionResult Default()
        {
            return this.InitController("Views/UI/Main/Default.cshtml");
        }

        protected override void FindControls()
        {
            this.lblMessage = this.FindControlByID<WelmeVex.Platform.Mvc.DotNetControls.Label>("lblMessage");
            this.txtName = this.FindControlByID<WelmeVex.Platform.Mvc.DotNetControls.TextBox>("txtName");
            this.chkAgree = this.FindControlByID<WelmeVex.Platform.Mvc.DotNetControls.CheckBox>("chkAgree");
            this.ddlColor = this.FindControlByID<DropDownList>("ddlColor");
            this.hdnState = this.FindControlByID<HiddenField>("hdnState");
            this.upCounter = this.FindControlByID<UpdatePanel>("upCounter");
            this.txtCount = this.FindControlByID<WelmeVex.Platform.Mvc.DotNetControls.TextBox>("txtCount");
            this.lblCount = this.FindControlByID<WelmeVex.Platform.Mvc.DotNetControls.Label>("lblCount");
            this.rptUsers = this.FindControlByID<Repeater>("rptUsers");
            this.tblUsers = this.FindControlByID<Table>("tblUsers");
            this.phLoaded = this.FindControlByID<PlaceHolder>("phLoaded");
            this.hmMain = this.FindControlByID<HeaderMenus>("hmMain");
            this.litNote = this.FindControlByID<Literal>("litNote");
            this.lblShown = this.FindControlByID<WelmeVex.Platform.Mvc.DotNetControls.Label>("lblShown");
            this.spnHtml = this.FindControlByID<HtmlSpan>("spnHtml");
            this.btnNordeLor = this.FindControlByID<WelmeVex.Platform.Mvc.NordeLorControls.Button>("btnNordeLor");
            this.treeMain = this.FindControlByID<Tree>("treeMain");
            this.pgMain = this.FindControlByID<Paging>("pgMain");
            this.FindControlByID<SampleUserControl>("ucSample");

            // OnNavigate restores the counter from a history point written in Page_Load, and
            // OnAsyncPostBackError supplies the message for a failed async post-back.
            this.GetScriptManager().OnNavigate += this.ScriptManager_OnNavigate;
            this.GetScriptManager().OnAsyncPostBackError += this.ScriptManager_OnAsyncPostBackError;
        }

        protected override void Page_Load()
        {
            this.Head.Title = "Main example";
            this.AddMetaTagForName("description", "WelmeVex example page");
            this.hmMain.CurrentModuleCode = "Main";

            // Values from code win over the markup; a control left unset keeps its markup.
            this.litNote.Visible = Visibility.Hidden;
            this.lblShown.Visible = Visibility.Visible;
            this.spnHtml.InnerText = "Span from code";
            this.btnNordeLor.Text = "Button from code";
            this.treeMain.RootNodes.Add(new TreeNode() { ID = "tnCode", Text = "Node from code" });
            this.pgMain.CurrentPageIndex = 2;

            // IsPostBack false marks the first request, and only then are starting values written,
            // so later requests keep what the user posted.
            if (this.IsPostBack == false)
            {
                this.lblMessage.Text = "Hello " + this.UserInfoHelper.UserID;
                this.txtName.Text = "Name from code";
                this.ddlColor.SelectedValue = "green";
                this.hdnState.Value = "first";
                this.txtCount.Text = "0";
                this.lblCount.Text = "0";
            }
            else if (this.GetScriptManager().IsInAsyncPostBack == false)
            {
                // With nothing changed by the user this reads "Posted Name from code / green /
                // False", since the check box prints as True or False.
                this.lblMessage.Text = string.Format("Posted {0} / {1} / {2}", this.txtName.Text, this.ddlColor.SelectedValue, this.chkAgree.Checked);

                // Written to the response ahead of the page.
                WelmeVex.Platform.Mvc.DotNetControls.ScriptManager.RegisterStartupScript(this, this.GetType(), "posted", "window.PostedName = " + JsonConvert.SerializeObject(this.txtName.Text) + ";", true);
            }
            else if (this.GetScriptManager().AsyncPostBackSourceElementID == "btnAdd")
            {
                // A count that is not a number throws: the error reaches OnAsyncPostBackError.
                int count = int.Parse(this.txtCount.Text) + 1;
                // For a posted count of "4", both the text box and the label become "5".
                this.txtCount.Text = count.ToString();
                this.lblCount.Text = count.ToString();

                // The history point stores the new count under the key "count", which
                // ScriptManager_OnNavigate reads back, so both places must use the same key.
                NameValueCollection state = new NameValueCollection();
                state.Add("count", count.ToString());
                this.GetScriptManager().AddHistoryPoint(state);
            }

            // These run for every kind of request, including async post-backs from elements that
            // none of the branches above handle.
            this.LoadControls();
            this.BindUsers();
        }

        protected override void Page_Load(Dictionary<string, object> viewData)
        {
            // This overload only adds the Note entry to the view data and leaves the controls
            // alone.
            viewData["Note"] = "Shown from the view data";
        }

        private void LoadControls()
        {
            // Three ways to load a control: by path and type, by path with a generic type, and by
            // path alone for a control with no class. Each call adds one child to phLoaded.
            this.phLoaded.Controls.Add(this.LoadControl("/Views/UI/Main/SampleUserControl.cshtml", typeof(SampleUserControl)));
            this.phLoaded.Controls.Add(this.LoadControl<SampleUserControl>("/Views/UI/Main/SampleUserControl.cshtml"));
            this.phLoaded.Controls.Add(this.LoadControl("/Views/UI/Main/PlainUserControl.cshtml"));
        }

        private void BindUsers()
        {
            // The same list of the signed-in user's department feeds both the repeater and the
            // table.
            List<User> users = new UserBiz().GetUsersOfDepartment(this.UserInfoHelper.DepartNo);

            this.rptUsers.CCDataSource = users;
            // The handler is attached before DataBind so it is in place while the repeater's items
            // are bound.
            this.rptUsers.OnItemDataBound += this.RptUsers_OnItemDataBound;
            this.rptUsers.DataBind();

            this.tblUsers.CCDataSource = users;
        }

        private void RptUsers_OnItemDataBound(object sender, RepeaterItemEventArgs e)
        {
            // Each item's DataItem is one User from the list bound in BindUsers, so the cast holds
            // for that source.
            User user = (User)e.Item.DataItem;
            e.Item.FindControlByID<WelmeVex.Platform.Mvc.DotNetControls.Label>("lblUserName").Text = user.Name;
        }

        private void ScriptManager_OnNavigate(object sender, HistoryEventArgs e)
        {
            // Restores both counter controls from the history state, e.g. going back to a point
            // stored with count 3 shows 3.
            this.txtCount.Text = e.State["count"];
            this.lblCount.Text = e.State["count"];
            this.upCounter.Update();
        }

        private void ScriptManager_OnAsyncPostBackError(object sender, AsyncPostBackErrorEventArgs e)
        {
            // Passes on the exception's own text, e.g. the FormatException message when txtCount
            // held "abc" in the btnAdd branch.
            this.GetScriptManager().AsyncPostBackErrorMessage = e.Exception.Message;
        }
    }
}
