/*
 * Signs a user in from a posted ID and password. A failed check returns code 401 with the result's
 * name as the message. A passing check sets the company number, records the sign-in on the current
 * UserInfoHelper and returns the user number as text.
 */
using Microsoft.AspNetCore.Mvc;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Mvc;

namespace WelmeVex.Platform.Web.Controllers
{
    /// <summary>
    /// The example sign-in API: checks the ID and password and writes the sign-in cookies.
    /// </summary>
    public class LoginApiController : BaseLoginApiController
    {
        public class LoginRequest
        {
            public string UserID { get; set; }

            public string Password { get; set; }
        }

        [HttpPost("api/Main/Login")]
        public ViewModel Login([FromBody] LoginRequest request)
        {
            LoginConfirmResult result = new AuthenticationBiz().GetLoginConfirmResult(request.UserID, request.Password);

            // Any result other than Complete stops here, before any sign-in state is touched.
            if (result.ConfirmResult != ConfirmResult.Complete)
            {
                return new ViewModel() { ResCd = "401", ResMsg = result.ConfirmResult.ToString() };
            }

            UserInfoHelper userInfoHelper = UserInfoHelper.GetCurrent();
            if (AppSettings.BuildSingleSite)
            {
                userInfoHelper.SetCompanyNo(1);
            }
            else
            {
                Company company = new CompanyBiz().GetCompanyByDomain(this.Request.Host.Value);
                // Host.Value carries the port when the request has one, and a host with no
                // matching company gives -1.
                userInfoHelper.SetCompanyNo(company == null ? -1 : company.CompanyNo);
            }
            userInfoHelper.Login(1, result.UserNo, result.UserID, "EN");

            return new ViewModel() { ResData = result.UserNo.ToString() };
        }
    }
}
