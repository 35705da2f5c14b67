using Microsoft.AspNetCore.Mvc;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Mvc;

namespace WelmeVex.Platform.Web.Controllers
{
    /// <summary>
    /// The example MVC page: the layout chosen by the site configuration, the access restriction
    /// and one access log a visit.
    /// </summary>
    public class HomeController : BaseController
    {
        [HttpGet("UI/Main/Home")]
        public IActionResult Home()
        {
            if (this.Accessrestriction())
            {
                return this.Redirect("/UI/Login/AccessrestrictionPage.aspx");
            }

            _Application application = new ApplicationBiz().GetApplication("Main");
            this.AccessLog(application.ApplicationNo);

            return this.View("~/Views/UI/Main/Home.cshtml");
        }
    }
}
