/*
 * Serves the centre example page and fills the label lblCenter with the signed-in user's ID.
 * Page_Load relies on FindControls having run first, because lblCenter is only assigned there.
 */
using Microsoft.AspNetCore.Mvc;
using WelmeVex.Platform.Mvc;
using WelmeVex.Platform.Mvc.DotNetControls;

namespace WelmeVex.Platform.Web.Controllers
{
    /// <summary>
    /// The example centre page: a label and a user control set from code.
    /// </summary>
    public class CenterController : CCControllerCenter
    {
        private Label lblCenter;

        [CCRoute("UI/Main/Center")]
        public IActionResult Center()
        {
            return this.InitController("Views/UI/Main/Center.cshtml");
        }

        protected override void FindControls()
        {
            this.lblCenter = this.FindControlByID<Label>("lblCenter");
            this.FindControlByID<SampleUserControl>("ucCenter");
        }

        protected override void Page_Load()
        {
            // A null UserID leaves only the fixed prefix, since string concatenation treats null
            // as empty.
            this.lblCenter.Text = "Centre page of " + this.UserInfoHelper.UserID;
        }
    }
}
