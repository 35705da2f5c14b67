using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Net.Http.Headers;
using Npgsql;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Data_WelmeVex;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Organization.DataModel;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelmeVex.Platform.Tests
{
    /// <summary>
    /// Boots web/Program.cs once for every test, and runs platform code inside a request of it.
    /// </summary>
    public class WebFixture : IDisposable
    {
        public WebApplicationFactory<Program> Factory { get; } = new WebApplicationFactory<Program>();

        public WebFixture()
        {
            Factory.CreateClient();
            // `dotnet run` starts the program in web/, which FolderPaths takes as the application
            // root (views read by path); the test host keeps the test folder as current directory.
            FolderPaths.AppRootPath = Factory.Services.GetRequiredService<Microsoft.AspNetCore.Hosting.IWebHostEnvironment>().ContentRootPath;
        }

        /// <summary>
        /// Runs the action as the body of one request of the program, with the given cookies, and
        /// closes the request's SqlHelpers afterwards as Program.cs does.
        /// </summary>
        public HttpContext InRequest(Action<HttpContext> action, IDictionary<string, string> cookies = null, string path = "/")
        {
            var accessor = Factory.Services.GetRequiredService<IHttpContextAccessor>();
            using var scope = Factory.Services.CreateScope();
            var context = new DefaultHttpContext { RequestServices = scope.ServiceProvider };
            context.Request.Path = path;
            context.Request.Host = new HostString("127.0.0.1");
            if (cookies != null)
            {
                var header = new List<string>();
                foreach (var cookie in cookies)
                    header.Add(cookie.Key + "=" + cookie.Value);
                context.Request.Headers["Cookie"] = string.Join("; ", header);
            }
            accessor.HttpContext = context;
            try
            {
                action(context);
            }
            finally
            {
                if (context.Items["_welmevex_platform_sql_helper_list_"] is List<SqlHelper> sqlHelpers)
                    foreach (var sqlHelper in sqlHelpers)
                        sqlHelper.CloseConnection_EndRequest();
                if (context.Items["_welmevex_platform_sql_helper_welmevex_list_"] is List<SqlHelper_WelmeVex> sqlHelpers_WelmeVex)
                    foreach (var sqlHelper_WelmeVex in sqlHelpers_WelmeVex)
                        sqlHelper_WelmeVex.CloseConnection_EndRequest();
                accessor.HttpContext = null;
            }
            return context;
        }

        /// <summary>
        /// Makes a user of its own (a department, one default membership, a known password, stored
        /// as given, which the password check takes as it is) through the organisation's jobs and
        /// signs them in with UserInfoHelper.Login inside a request. Pass the returned Cookies to
        /// InRequest, or send CookieHeader as the Cookie header of an HttpClient request, and
        /// UserInfoHelper.GetCurrent() there is this user. In the single-site build a sign-in is
        /// SetCompanyNo(1) then Login, in one request.
        /// </summary>
        public SignedInUser CreateSignedInUser(string languageCode = "KO")
        {
            string suffix = Guid.NewGuid().ToString("N").Substring(0, 12);
            var user = new SignedInUser { UserID = "user_" + suffix, Password = "Pw-" + suffix, LanguageCode = languageCode };
            InRequest(context =>
            {
                user.DepartNo = new DepartmentBiz().InsertDepartment(new Department
                {
                    ModDate = DateTime.Now, Name_Default = "Depart " + suffix, Name_EN = "Depart " + suffix, ShortName = "", Enabled = true
                });
                var userBiz = new UserBiz();
                user.UserNo = userBiz.InsertUser(new User
                {
                    ModDate = DateTime.Now, UserID = user.UserID, Password = user.Password, Name_Default = "User " + suffix, Name_EN = "User " + suffix,
                    Name_CH = "", Name_JP = "", Name_VN = "", MailAddress = "", CellPhone = "", CompanyPhone = "", ExtensionNumber = "", Photo = "",
                    EntranceDate = DateTime.Today, BirthDate = DateTime.Today, Enabled = true
                });
                user.BelongNo = userBiz.InsertBelongToDepartment(new BelongToDepartment { UserNo = user.UserNo, DepartNo = user.DepartNo, IsDefault = true });
            });
            if (user.DepartNo <= 0 || user.UserNo <= 0 || user.BelongNo <= 0)
                throw new InvalidOperationException("The department, user or membership of " + user.UserID + " was not made");

            bool signedIn = false;
            var context = InRequest(context =>
            {
                var userInfoHelper = UserInfoHelper.GetCurrent();
                userInfoHelper.SetCompanyNo(1);
                userInfoHelper.Login(1, user.UserNo, user.UserID, languageCode, false, false, "");
                signedIn = userInfoHelper.IsAvailability;
            });
            if (!signedIn)
                throw new InvalidOperationException("UserInfoHelper.Login did not sign in " + user.UserID);
            user.Cookies = CookiesOf(context);
            return user;
        }

        /// <summary>
        /// The cookies a client holds after the response of the context: those it sent, changed by
        /// the Set-Cookie headers of the response (a cookie set to expire is dropped).
        /// </summary>
        public static IDictionary<string, string> CookiesOf(HttpContext context, IDictionary<string, string> sent = null)
        {
            var cookies = sent == null ? new Dictionary<string, string>() : new Dictionary<string, string>(sent);
            foreach (var setCookie in SetCookieHeaderValue.ParseList(context.Response.Headers.SetCookie.ToArray()))
            {
                if (setCookie.Expires.HasValue && setCookie.Expires.Value < DateTimeOffset.UtcNow)
                    cookies.Remove(setCookie.Name.ToString());
                else
                    cookies[setCookie.Name.ToString()] = setCookie.Value.ToString();
            }
            return cookies;
        }

        /// <summary>
        /// Runs SQL of a test's own on a database, for data that no job writes.
        /// </summary>
        public static void Sql(string connectionString, string sql, params (string Name, object Value)[] parameters)
        {
            using var connection = new NpgsqlConnection(connectionString.Replace("Server=", "Host="));
            connection.Open();
            using var command = new NpgsqlCommand(sql, connection);
            foreach (var parameter in parameters)
                command.Parameters.AddWithValue(parameter.Name, parameter.Value ?? DBNull.Value);
            command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            Factory.Dispose();
        }
    }

    /// <summary>
    /// A user made and signed in by WebFixture.CreateSignedInUser.
    /// </summary>
    public class SignedInUser
    {
        public int UserNo { get; set; }
        public string UserID { get; set; }
        public string Password { get; set; }
        public int DepartNo { get; set; }
        public long BelongNo { get; set; }
        public string LanguageCode { get; set; }
        public IDictionary<string, string> Cookies { get; set; }
        public string CookieHeader => string.Join("; ", Cookies.Select(cookie => cookie.Key + "=" + cookie.Value));
    }

    [CollectionDefinition("web")]
    public class WebCollection : ICollectionFixture<WebFixture>
    {
    }
}
