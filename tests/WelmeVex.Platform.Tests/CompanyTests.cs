/*
 * Checks the platform's company data (applications, companies and their databases, central users,
 * company profile values and configuration flags) against the database shared by the "web" test
 * collection. Most checks run inside mFixture.InRequest, so the business classes have a request
 * and a current user to work with. Each test builds its names, ids and domains from a fresh GUID
 * suffix, so rows left by an earlier run don't collide with new inserts. Rows a test adds are
 * deleted, and settings it changes are written back, in finally blocks or at the end of the
 * request. One test switches AppSettings.BuildSingleSite to false through reflection and sets it
 * back to true afterwards.
 */
using System;
using System.Linq;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Authority.Business;
using WelmeVex.Platform.Authority.DataModel;
using WelmeVex.Platform.Center;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Organization.Business;
using Xunit;

namespace WelmeVex.Platform.Tests
{
    /// <summary>
    /// Applications, companies and their databases, central users, company profile values and
    /// site configuration flags.
    /// </summary>
    [Collection("web")]
    public class CompanyTests
    {
        /// <summary>
        /// xUnit injects the same fixture instance into every test class of the "web" collection,
        /// and tests of one collection don't run in parallel with each other.
        /// </summary>
        private readonly WebFixture mFixture;

        public CompanyTests(WebFixture fixture)
        {
            mFixture = fixture;
        }

        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, and the first 12 are kept. That is
        /// enough to keep user ids, company names and domains unique between runs.
        /// </summary>
        private static string NewSuffix()
        {
            return Guid.NewGuid().ToString("N").Substring(0, 12);
        }

        /// <summary>
        /// The company is named "Company &lt;suffix&gt;" with the domain "&lt;suffix&gt;.example".
        /// Tests later find it by that domain, by regUserNo, or by the expected name.
        /// </summary>
        private static Company NewCompany(int regUserNo, string suffix)
        {
            return new Company { RegUserNo = regUserNo, CreationDate = DateTime.Now, Name = "Company " + suffix, Domain = suffix + ".example", State = CompanyState.Running };
        }

        // The multi-company branch of the platform: each request's company database comes from the centre.
        private static void SetBuildSingleSite(bool value)
        {
            // SetValue gets a null target because the property is static. The change holds for the
            // whole process until it is set again, so it also affects other tests of the
            // collection while it lasts.
            typeof(AppSettings).GetProperty(nameof(AppSettings.BuildSingleSite)).SetValue(null, value);
        }

        [Fact]
        public void Applications_are_read_by_number_and_code_sorted_and_given_a_status()
        {
            // No job adds applications: the rows behind the "Mail3" and "_EAPP" aliases are made here.
            WebFixture.Sql(ConnectionStrings.WelmeVex_Company, @"INSERT INTO Center_Applications (ProjectCode, SortNo, Status, Option)
                VALUES ('Mail', 90, 0, '{""type"":""Application""}'), ('Eapp', 91, 0, '{""type"":""Application""}') ON CONFLICT DO NOTHING");
            // The rows are inserted with ON CONFLICT DO NOTHING, so rows left over by a failed run
            // don't stop the insert. The finally block removes them even when an assertion fails.
            try
            {
                mFixture.InRequest(context =>
                {
                    var applicationBiz = new ApplicationBiz();
                    // Application number 1 is expected to be "Main", with an Option JSON object
                    // whose "type" is "Application". Looking "Main" up by code must give number 1
                    // back.
                    _Application main = applicationBiz.GetApplication(1);
                    Assert.Equal("Main", main.ProjectCode);
                    Assert.Equal("Application", (string)main.Option["type"]);
                    Assert.Equal(1, applicationBiz.GetApplication("Main").ApplicationNo);

                    // The aliases "Mail3" and "_EAPP" must resolve to the rows with the project
                    // codes Mail and Eapp inserted above.
                    _Application mail = applicationBiz.GetApplication("Mail3");
                    _Application eapp = applicationBiz.GetApplication("_EAPP");
                    Assert.Equal("Mail", mail.ProjectCode);
                    Assert.Equal("Eapp", eapp.ProjectCode);
                    // The GUID suffix makes sure no application has this code, so null is the only
                    // right answer.
                    Assert.Null(applicationBiz.GetApplication("NoSuch" + NewSuffix()));

                    Assert.True(applicationBiz.UpdateApplication_SortNo(mail.ApplicationNo, 95));
                    Assert.True(applicationBiz.UpdateApplication_Status(eapp.ApplicationNo, ApplicationStatus.Enabled));
                    // No application has number -1, so both updates must report false instead of
                    // throwing.
                    Assert.False(applicationBiz.UpdateApplication_SortNo(-1, 1));
                    Assert.False(applicationBiz.UpdateApplication_Status(-1, ApplicationStatus.Enabled));

                    var applications = applicationBiz.GetApplications();
                    Assert.Equal(95, applications.Single(a => a.ApplicationNo == mail.ApplicationNo).SortNo);
                    Assert.Equal(ApplicationStatus.Enabled, applications.Single(a => a.ApplicationNo == eapp.ApplicationNo).Status);
                    // Assert.Equal compares the two sequences element by element. The list must
                    // therefore already come back in ascending SortNo, with Mail's new 95 placed
                    // after every lower number.
                    Assert.Equal(applications.Select(a => a.SortNo).OrderBy(n => n), applications.Select(a => a.SortNo));
                });
            }
            finally
            {
                WebFixture.Sql(ConnectionStrings.WelmeVex_Company, "DELETE FROM Center_Applications WHERE ProjectCode IN ('Mail', 'Eapp')");
            }
        }

        [Fact]
        public void Custom_organisation_right_is_read_from_the_permissions_written()
        {
            // GetHashCode % 1000000000 lies between -999999999 and 999999999, so Math.Abs can't
            // overflow. Adding 1000000 gives a user number from 1,000,000 to 1,000,999,999, which
            // most likely has no permission row yet.
            int userNo = Math.Abs(Guid.NewGuid().GetHashCode() % 1000000000) + 1000000;
            // Both flags start at the opposite of what is asserted, so a lambda that never ran
            // fails both assertions.
            bool before = true, after = false;
            mFixture.InRequest(context =>
            {
                before = new ApplicationBiz().GetCustomOrg_AuthInfo(userNo);
                // Writing a permission of type 1 for the user is what must turn the custom
                // organisation right from false to true.
                new AuthorityBiz().UpdateCustomOrgPermissions(new SitePermission { UserNo = userNo, ModUserNo = 1, ModDate = DateTime.Now, PermissionType = 1 });
                after = new ApplicationBiz().GetCustomOrg_AuthInfo(userNo);
            });

            Assert.False(before);
            Assert.True(after);
        }

        [Fact]
        public void Companies_are_inserted_found_by_domain_and_user_renamed_and_deleted()
        {
            string suffix = NewSuffix();
            mFixture.InRequest(context =>
            {
                var companyBiz = new CompanyBiz();
                int userNo = new CenterUserBiz().InsertUser(new User("owner_" + suffix, "pw", "Owner", suffix, "owner@" + suffix + ".example", "010"));
                int companyNo = companyBiz.InsertCompany(NewCompany(userNo, suffix));
                int otherNo = companyBiz.InsertCompany(NewCompany(userNo, suffix + "b"));
                // Company 1 already exists (it maps to WelmeVex_Company below), so new numbers are
                // above 1 and grow in insertion order.
                Assert.True(companyNo > 1 && otherNo > companyNo);

                Company company = companyBiz.GetCompany(companyNo);
                Assert.Equal(string.Format(ConnectionStrings.WelmeVex_NewCompany, companyNo), company.ConnectionString);
                // The connection string's Server key is rewritten as Host before Npgsql's builder
                // reads it. The database name must then be "welmevex_company_" followed by the
                // company number.
                Assert.Equal("welmevex_company_" + companyNo, new Npgsql.NpgsqlConnectionStringBuilder(company.ConnectionString.Replace("Server=", "Host=")).Database);
                // A host reached through port 8080 finds the company of the bare host.
                Assert.Equal(companyNo, companyBiz.GetCompanyByDomain(suffix + ".example:8080").CompanyNo);
                Assert.Null(companyBiz.GetCompanyByDomain("none-" + suffix + ".example"));
                // The user's companies come back in ascending number order. GetCompanies with a
                // list must return company 1 and the second company in that order.
                Assert.Equal(new[] { companyNo, otherNo }, companyBiz.GetCompaniesByUserNo(userNo).Select(c => c.CompanyNo));
                Assert.Equal(new[] { 1, otherNo }, companyBiz.GetCompanies(new[] { 1, otherNo }).Select(c => c.CompanyNo));
                Assert.Contains(companyBiz.GetCompanies(), c => c.CompanyNo == companyNo);

                var companyBus = new CompanyBus();
                // The user registered two companies, and the expected name, domain and connection
                // string are those of the first one, companyNo.
                Assert.Equal("Company " + suffix, companyBus.GetNameByUserNo(userNo));
                Assert.Equal(suffix + ".example", companyBus.GetDoaminByUserNo(userNo));
                Assert.Equal(company.ConnectionString, companyBus.GetConnectionStringByUserNo(userNo));
                // An unknown user gives an empty name, not null.
                Assert.Equal("", companyBus.GetNameByUserNo(-1));

                Assert.True(companyBiz.UpdateCompany_Name(companyNo, "Renamed " + suffix));
                Assert.Equal("Renamed " + suffix, companyBiz.GetCompany(companyNo).Name);

                Assert.True(companyBiz.DeleteCompany(companyNo));
                Assert.True(companyBiz.DeleteCompany(otherNo));
                Assert.Null(companyBiz.GetCompany(companyNo));
                // A second delete, and a rename of the deleted company, both report false because
                // no row matches.
                Assert.False(companyBiz.DeleteCompany(companyNo));
                Assert.False(companyBiz.UpdateCompany_Name(companyNo, "Gone"));
                new CenterUserBiz().DeleteUser(userNo);
            });
        }

        [Fact]
        public void Company_connection_string_comes_from_the_centre()
        {
            // Company 1 gives the main company connection string, and a number with no company
            // (-7) gives "".
            Assert.Equal(ConnectionStrings.WelmeVex_Company, ConnectionStrings.GetConnectionStringOfCompany(1));
            Assert.Equal("", ConnectionStrings.GetConnectionStringOfCompany(-7));
        }

        [Fact]
        public void New_company_database_is_made_from_the_scripts_and_serves_its_first_manager()
        {
            string suffix = NewSuffix();
            var companyBiz = new CompanyBiz();
            int companyNo = 0;
            // duplicateAdded starts as true, so the later Assert.False only passes if the second
            // insert really returned false. Every value is captured here and asserted only after
            // the finally block, so the database is dropped and the setting restored before any
            // assertion can throw.
            bool created = false, memberAdded = false, duplicateAdded = true;
            int managerNo = 0;
            LoginConfirmResult managerLogin = null, memberLogin = null;
            string companyName = null;
            _Application main = null;
            bool languageSelection = false;
            try
            {
                // The company is registered with RegUserNo 0, and then its own database is created
                // for it.
                companyNo = companyBiz.InsertCompany(NewCompany(0, suffix));
                Company company = companyBiz.GetCompany(companyNo);
                created = companyBiz.CreateNewDatabase(company);

                // With BuildSingleSite false, each request takes its company database from the
                // centre. Setting the current user's company number then points this request at
                // the new database.
                SetBuildSingleSite(false);
                mFixture.InRequest(context =>
                {
                    UserInfoHelper.GetCurrent().SetCompanyNo(companyNo);
                    managerNo = new UserBiz().InsertFirstManager("manager_" + suffix, "Pw-" + suffix, "Manager", "Manager", "manager@" + suffix + ".example");
                    var companyBus = new CompanyBus();
                    memberAdded = companyBus.InsertUser(company.ConnectionString, managerNo, "member_" + suffix, "Pw2-" + suffix, "Member", "Member", "member@" + suffix + ".example", "010");
                    // The same user id is added a second time with other details, and the call
                    // must return false.
                    duplicateAdded = companyBus.InsertUser(company.ConnectionString, managerNo, "member_" + suffix, "x", "Again", "Again", "again@" + suffix + ".example", "010");

                    var authenticationBiz = new AuthenticationBiz();
                    managerLogin = authenticationBiz.GetLoginConfirmResult("manager_" + suffix, "Pw-" + suffix);
                    memberLogin = authenticationBiz.GetLoginConfirmResult("member_" + suffix, "Pw2-" + suffix);
                    // This is the first read of the company name in the new company, and the test
                    // expects the centre's name, "Company <suffix>".
                    companyName = new CompanyInformationBiz(UserInfoHelper.GetCurrent()).COMPANY_NAME;
                    main = new ApplicationBiz().GetApplication("Main");
                    languageSelection = new ConfigurationBiz(UserInfoHelper.GetCurrent()).USE_LANGUAGE_SELECTION;
                });
            }
            finally
            {
                SetBuildSingleSite(true);
                if (companyNo > 0)
                {
                    // DROP DATABASE ... WITH (FORCE) closes connections still open to the new
                    // database; without it, the drop would fail while the pool holds one. The
                    // central company row is deleted afterwards.
                    WebFixture.Sql(ConnectionStrings.WelmeVex_Center, $"DROP DATABASE IF EXISTS welmevex_company_{companyNo} WITH (FORCE)");
                    companyBiz.DeleteCompany(companyNo);
                }
            }

            Assert.True(created);
            Assert.True(managerNo > 0);
            Assert.True(memberAdded);
            Assert.False(duplicateAdded);
            Assert.Equal(ConfirmResult.Complete, managerLogin.ConfirmResult);
            Assert.Equal(managerNo, managerLogin.UserNo);
            Assert.Equal(ConfirmResult.Complete, memberLogin.ConfirmResult);
            // Read for the first time in a company of the multi-company site, the name is the centre's.
            Assert.Equal("Company " + suffix, companyName);
            Assert.Equal(1, main.ApplicationNo);
            Assert.True(languageSelection);
        }

        [Fact]
        public void Central_users_are_added_read_by_number_and_id_and_deleted()
        {
            string suffix = NewSuffix();
            mFixture.InRequest(context =>
            {
                var centerUserBiz = new CenterUserBiz();
                int userNo = centerUserBiz.InsertUser(new User("central_" + suffix, "pw-" + suffix, "First", "Last", "c@" + suffix + ".example", "010-1"));
                Assert.True(userNo > 0);
                // Inserting an existing user id must return 0 instead of a new number.
                Assert.Equal(0, centerUserBiz.InsertUser(new User("central_" + suffix, "other", "A", "B", "", "")));
                int companyNo = new CompanyBiz().InsertCompany(NewCompany(userNo, suffix));

                User byNo = centerUserBiz.GetUser(userNo);
                Assert.Equal("central_" + suffix, byNo.UserID);
                Assert.Equal("pw-" + suffix, byNo.Password);
                Assert.Equal("010-1", byNo.Phone);
                Assert.True(byNo.Enabled);
                // CompanyNos lists the one company the user registered above.
                Assert.Equal(new[] { companyNo }, byNo.CompanyNos);
                Assert.Equal(userNo, centerUserBiz.GetUser("central_" + suffix).UserNo);
                // The user name is the first and last names joined by a space: "First" and "Last"
                // give "First Last".
                Assert.Equal("First Last", new CompanyBus().GetUserName(userNo, ""));

                // The company is deleted before its registering user.
                new CompanyBiz().DeleteCompany(companyNo);
                Assert.True(centerUserBiz.DeleteUser(userNo));
                Assert.Null(centerUserBiz.GetUser(userNo));
                Assert.False(centerUserBiz.DeleteUser(userNo));
            });
        }

        [Fact]
        public void Company_profile_values_are_saved_and_read_back()
        {
            string suffix = NewSuffix();
            mFixture.InRequest(context =>
            {
                var information = new CompanyInformationBiz(UserInfoHelper.GetCurrent());
                // The current fax and homepage are saved so the finally block can write them back
                // whether or not an assertion fails.
                string fax = information.COMPANY_FAX, homepage = information.COMPANY_HOMEPAGE;
                try
                {
                    information.COMPANY_FAX = "02-" + suffix;
                    information.COMPANY_HOMEPAGE = "http://127.0.0.1/" + suffix;
                    Assert.Equal("02-" + suffix, information.COMPANY_FAX);
                    Assert.Equal("http://127.0.0.1/" + suffix, information.COMPANY_HOMEPAGE);
                    Assert.NotEqual("_Empty_", information.COMPANY_NAME);
                }
                finally
                {
                    information.COMPANY_FAX = fax;
                    information.COMPANY_HOMEPAGE = homepage;
                }
            });
        }

        [Fact]
        public void Configuration_flags_are_read_with_their_defaults_and_written_back()
        {
            mFixture.InRequest(context =>
            {
                var configuration = new ConfigurationBiz(UserInfoHelper.GetCurrent());
                // These are the values expected before any change: USE_Annualgoal false, a mail
                // address display length of 3 and the editor type "WebEditor".
                Assert.False(configuration.USE_Annualgoal);
                Assert.Equal(3, configuration.MAIL_ADDR_DISPLAY_LENGTH);
                Assert.Equal("WebEditor", configuration.USE_EDITORTYPE);
                try
                {
                    configuration.USE_Annualgoal = true;
                    configuration.MAIL_ADDR_DISPLAY_LENGTH = 5;
                    Assert.True(configuration.USE_Annualgoal);
                    Assert.Equal(5, configuration.MAIL_ADDR_DISPLAY_LENGTH);
                }
                finally
                {
                    // The restore writes the stored keys directly, as "KEY_" plus the setting
                    // name, with string values. It asserts that each write succeeded, and the
                    // reads below confirm the defaults are back.
                    Assert.True(configuration.UpdateConfiguration("KEY_USE_Annualgoal", "False"));
                    Assert.True(configuration.UpdateConfiguration("KEY_MAIL_ADDR_DISPLAY_LENGTH", "3"));
                }
                Assert.False(configuration.USE_Annualgoal);
                Assert.Equal(3, configuration.MAIL_ADDR_DISPLAY_LENGTH);
                // Only a key already stored (or read once) can be updated.
                Assert.False(configuration.UpdateConfiguration("KEY_NO_SUCH_" + NewSuffix(), "True"));
            });
        }
    }
}
