using System.Collections.Generic;
using WelmeVex.Platform.Mvc.DotNetControls;

namespace WelmeVex.Platform.Web.Controllers
{
    /// <summary>
    /// The example user control: sets its label from code on each load.
    /// </summary>
    public class SampleUserControl : UserControl
    {
        private Label lblGreeting;

        public override void FindControls()
        {
            this.lblGreeting = this.FindControlByID<Label>("lblGreeting");
        }

        public override void Page_Load()
        {
            this.lblGreeting.Text = "Greeting from " + this.GetType().Name;
        }
    }
}
