/*
 * Integration tests that drive the sign-in, password, session, failed-login, one-time passcode, IP
 * filter, log and permission business classes against the shared web fixture and a real database.
 * Most tests create their own signed-in user through the fixture and run every business call
 * through In, so request-scoped helpers such as UserInfoHelper.GetCurrent see that request's
 * cookies. State passes from one request to the next only through the database and through
 * cookies. WebFixture.CookiesOf lifts those cookies from a finished request so the next request
 * can carry them. Tests that change rows or settings every request reads, such as the SHA256
 * switch and the site IP filters, put them back in finally blocks. Application numbers and IP
 * prefixes are picked at random so that rows from different tests rarely meet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Authority;
using WelmeVex.Platform.Authority.Business;
using WelmeVex.Platform.Authority.DataModel;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.Utility;
using Xunit;

namespace WelmeVex.Platform.Tests
{
    /// <summary>
    /// Sign-in and security: sign-in state, password check, sessions, failed logins, passcodes, IP
    /// filters, logs, site and module permissions.
    /// </summary>
    [Collection("web")]
    public class SecurityTests
    {
        /// <summary>
        /// One fixture instance is shared by every test class in the "web" collection, and xUnit
        /// does not run tests in the same collection in parallel.
        /// </summary>
        private readonly WebFixture mFixture;

        /// <summary>
        /// xUnit passes the collection's fixture instance to this constructor.
        /// </summary>
        public SecurityTests(WebFixture fixture)
        {
            mFixture = fixture;
        }

        /// <summary>
        /// Runs the function as the body of one request and returns its result.
        /// </summary>
        private T In<T>(Func<T> function, IDictionary<string, string> cookies = null)
        {
            // InRequest takes an action over the request context rather than a function, so the
            // value is captured into this local through the closure and returned once the request
            // has finished.
            T result = default;
            mFixture.InRequest(context => result = function(), cookies);
            return result;
        }

        /// <summary>
        /// Reports the user as a fresh request carrying exactly these cookies would see them, which
        /// is how the tests check what a sign-in or sign-out left behind.
        /// </summary>
        private UserInfoHelper CurrentOf(IDictionary<string, string> cookies) => In(() => UserInfoHelper.GetCurrent(), cookies);

        /// <summary>
        /// The English name is the default name plus " EN", which lets tests tell which of the two
        /// names a lookup returned.
        /// </summary>
        private int NewDepartment(string name, int parentNo = 0) => In(() => new DepartmentBiz().InsertDepartment(new Department
        {
            ModDate = DateTime.Now, ParentNo = parentNo, Name_Default = name, Name_EN = name + " EN", ShortName = "", Enabled = true
        }));

        #region Sign-in state

        [Fact]
        public void Login_is_read_back_on_the_next_request_and_logout_ends_it()
        {
            // The language code given here is what LanguageCode reads back on later requests.
            var user = mFixture.CreateSignedInUser("EN");

            var current = CurrentOf(user.Cookies);
            Assert.True(current.IsAvailability);
            Assert.Equal(user.UserNo, current.UserNo);
            Assert.Equal(user.UserID, current.UserID);
            Assert.Equal(user.DepartNo, current.DepartNo);
            Assert.Equal(user.BelongNo, current.BelongNo);
            // The fixture's department name is "Depart " plus the user ID with its first five
            // characters dropped; a user ID of "test-1a2b" would give "Depart 1a2b".
            Assert.Equal("Depart " + user.UserID.Substring(5), current.DepartName);
            Assert.Equal("EN", current.LanguageCode);
            Assert.Equal(1, current.CompanyNo);

            // The session and key cookies of a sign-in are kept from page scripts.
            var login = mFixture.InRequest(context => UserInfoHelper.GetCurrent().Login(1, user.UserNo, user.UserID, "EN", false, false, ""), user.Cookies);
            // A response can set the same cookie more than once and the browser keeps the last
            // one, so the check below looks only at the last Set-Cookie header for each name.
            var written = Microsoft.Net.Http.Headers.SetCookieHeaderValue.ParseList(login.Response.Headers.SetCookie.ToArray());
            Assert.All(new[] { "ckey3", "ckey4" }, name => Assert.True(written.Last(cookie => cookie.Name == name).HttpOnly));

            // The logout runs with the signed-in cookies so that it acts on this user's session.
            var context = mFixture.InRequest(context => UserInfoHelper.GetCurrent().Logout(), user.Cookies);
            // The cookies as they stand after the logout response no longer identify anyone.
            Assert.False(CurrentOf(WebFixture.CookiesOf(context, user.Cookies)).IsAvailability);
            // The session went with the logout: the cookies of before no longer sign in either.
            Assert.False(CurrentOf(user.Cookies).IsAvailability);
        }

        [Fact]
        public void Short_login_form_and_SetUserNo_keep_the_user_signed_in()
        {
            var user = mFixture.CreateSignedInUser();

            // The request starts with no cookies, so the cookies read afterwards come from this
            // short sign-in alone.
            var context = mFixture.InRequest(context =>
            {
                var userInfoHelper = UserInfoHelper.GetCurrent();
                userInfoHelper.SetCompanyNo(1);
                userInfoHelper.Login(1, user.UserNo, user.UserID, "KO");
            });
            // Only the cookies written by the sign-in response are carried to the next request.
            var cookies = WebFixture.CookiesOf(context);
            Assert.Equal(user.UserNo, CurrentOf(cookies).UserNo);

            // UserNo is read inside the same request right after SetVirtualUserNo, to see the
            // virtual number that request reports.
            int virtualUserNo = 0;
            context = mFixture.InRequest(context =>
            {
                var userInfoHelper = UserInfoHelper.GetCurrent();
                userInfoHelper.SetUserNo(user.UserNo);
                // Lower-case "jp" is stored and read back upper-case, as the check below shows.
                userInfoHelper.SetLanguageCode("jp");
                // The offset is given as a string of minutes, so "60" means one hour, and the next
                // request reads it back as the time zone ID for that span.
                userInfoHelper.SetTimeZoneOffset("60");
                userInfoHelper.SetVirtualUserNo(user.UserNo + 1);
                virtualUserNo = userInfoHelper.UserNo;
            }, cookies);
            var current = CurrentOf(WebFixture.CookiesOf(context, cookies));

            // Inside the request UserNo reports the virtual user, but the next request reports the
            // real user again, so the virtual number is not carried in the cookies.
            Assert.Equal(user.UserNo + 1, virtualUserNo);
            Assert.True(current.IsAvailability);
            Assert.Equal((user.UserNo, "JP"), (current.UserNo, current.LanguageCode));
            Assert.Equal(WelmeVex.Platform.Common.TimeZoneHelper.GetTimeZoneId(System.TimeSpan.FromMinutes(60)), current.TimeZone);

            // Deleting the user's sessions signs every browser of theirs out.
            Assert.True(In(() => new AuthenticationDac().DeleteSessionInfo(user.UserNo)));
            Assert.False(CurrentOf(cookies).IsAvailability);
            // Once the first delete has removed the user's sessions there is nothing left to
            // remove, so the second delete returns false.
            Assert.False(In(() => new AuthenticationDac().DeleteSessionInfo(user.UserNo)));
        }

        [Fact]
        public void Mobile_session_cookie_signs_in_until_the_mobile_logout()
        {
            var user = mFixture.CreateSignedInUser();
            // The insert returns the session with its generated SessionID, which the request
            // cookies below carry.
            var session = In(() => new AuthenticationBiz().InsertMobileSession(new MobileSession { UserNo = user.UserNo, DeviceNo = 7 }));
            // Only these two cookies are sent, so any sign-in that follows comes from the mobile
            // session row named by skey0.
            var cookies = new Dictionary<string, string> { ["skey0"] = session.SessionID, ["skey2"] = "zh" };

            var current = CurrentOf(cookies);
            Assert.True(current.IsAvailability);
            Assert.Equal(user.UserNo, current.UserNo);
            Assert.Equal(user.UserID, current.UserID);
            Assert.Equal(user.DepartNo, current.DepartNo);
            // The "zh" sent in skey2 is reported as "CH".
            Assert.Equal("CH", current.LanguageCode);
            Assert.Equal(7, In(() => new AuthenticationBiz().GetMobileSession(session.SessionID)).DeviceNo);

            // The result is a tuple with a confirmResult field; the first logout removes the
            // mobile session and reports Complete.
            Assert.Equal(ConfirmResult.Complete, In(() => new AuthenticationBiz().GetMobileLogoutConfirmResult(user.UserNo)).confirmResult);
            Assert.False(CurrentOf(cookies).IsAvailability);
            // With the session already gone, a second mobile logout for the same user reports
            // Error.
            Assert.Equal(ConfirmResult.Error, In(() => new AuthenticationBiz().GetMobileLogoutConfirmResult(user.UserNo)).confirmResult);
        }

        [Fact]
        public void SetBelongToDepartment_switches_the_department_of_the_next_request()
        {
            var user = mFixture.CreateSignedInUser();
            int departNo = NewDepartment("Second " + user.UserID);
            // The user's second membership, in a new department, so there is a belong number other
            // than the default one to switch to.
            long belongNo = In(() => new UserBiz().InsertBelongToDepartment(new BelongToDepartment { UserNo = user.UserNo, DepartNo = departNo }));

            // The switch writes cookies, and the next request takes its belong number, department
            // number and department name from them.
            var context = mFixture.InRequest(context => UserInfoHelper.GetCurrent().SetBelongToDepartment(belongNo), user.Cookies);
            var current = CurrentOf(WebFixture.CookiesOf(context, user.Cookies));

            Assert.True(current.IsAvailability);
            Assert.Equal(belongNo, current.BelongNo);
            Assert.Equal(departNo, current.DepartNo);
            // The user was created without a language code, so the default name is read back
            // rather than the " EN" one.
            Assert.Equal("Second " + user.UserID, current.DepartName);
        }

        [Fact]
        public void BelongToDepartment_EmpId_writes_the_membership_and_its_top_department()
        {
            var user = mFixture.CreateSignedInUser();
            // The child sits under the user's own department, which becomes its top department.
            int childNo = NewDepartment("Child " + user.UserID, user.DepartNo);
            // Moving the default membership to the child changes the department that the EmpId
            // lookup below resolves.
            In(() => new UserBiz().UpdateBelongToDepartment(new BelongToDepartment { BelongNo = user.BelongNo, DepartNo = childNo, IsDefault = true }));
            string empID = "E" + user.UserID;
            // The EmpId is set with plain SQL on the company database because it is what
            // BelongToDepartment_EmpId and the EmpId sign-in look users up by.
            WebFixture.Sql(ConnectionStrings.WelmeVex_Company, "UPDATE Organization_Users SET EmpId = @empid WHERE UserNo = @userno",
                ("empid", empID), ("userno", user.UserNo));
            // A fresh random key is used to AES-encrypt the values written to the cookies; the
            // checks below decrypt them with the same key.
            string key = Guid.NewGuid().ToString("N");

            var cookieHelper = In(() =>
            {
                UserInfoHelper.GetCurrent().BelongToDepartment_EmpId(user.UserNo, empID, key, "EN");
                return CookieHelper.GetCurrent();
            });

            // Each cookie value decrypts with the given key: the department is the child, its name
            // is the English one because "EN" was passed, and the top department is the user's
            // original department.
            Assert.Equal(childNo.ToString(), Encryption.AesDecrypt(key, cookieHelper.DepartNo));
            Assert.Equal("Child " + user.UserID + " EN", Encryption.AesDecrypt(key, cookieHelper.DepartName));
            Assert.Equal("Depart " + user.UserID.Substring(5), Encryption.AesDecrypt(key, cookieHelper.TopDepartName));
            var result = In(() => new AuthenticationBiz().GetLoginConfirmResult_empID(empID));
            Assert.Equal((ConfirmResult.Complete, user.UserNo), (result.ConfirmResult, result.UserNo));
            // An EmpId no user has gives NoUserID.
            Assert.Equal(ConfirmResult.NoUserID, In(() => new AuthenticationBiz().GetLoginConfirmResult_empID("E" + Guid.NewGuid())).ConfirmResult);
        }

        #endregion

        #region Password check

        [Fact]
        public void Password_check_tells_right_wrong_unknown_and_disabled_apart()
        {
            var user = mFixture.CreateSignedInUser();
            var leaver = mFixture.CreateSignedInUser();
            // After this update the leaver's sign-in checks report LeaveUser instead of Complete.
            In(() => new UserBiz().UpdateUser_Enabled(leaver.UserNo, 0, DateTime.Now, false));
            // The business object is made inside one request and reused in later ones.
            var biz = In(() => new AuthenticationBiz());

            var complete = In(() => biz.GetLoginConfirmResult(user.UserID, user.Password));
            Assert.Equal((ConfirmResult.Complete, user.UserNo, user.UserID), (complete.ConfirmResult, complete.UserNo, complete.UserID));
            // A known user ID with a wrong password gives PasswordMust, while an unknown ID gives
            // NoUserID.
            Assert.Equal(ConfirmResult.PasswordMust, In(() => biz.GetLoginConfirmResult(user.UserID, user.Password + "x")).ConfirmResult);
            Assert.Equal(ConfirmResult.NoUserID, In(() => biz.GetLoginConfirmResult(user.UserID + "x", user.Password)).ConfirmResult);
            Assert.Equal(ConfirmResult.LeaveUser, In(() => biz.GetLoginConfirmResult(leaver.UserID, leaver.Password)).ConfirmResult);

            Assert.Equal(ConfirmResult.Complete, In(() => biz.GetMobileLoginConfirmResult(user.UserID, user.Password)).ConfirmResult);
            // An empty password on the mobile check gives PasswordMust.
            Assert.Equal(ConfirmResult.PasswordMust, In(() => biz.GetMobileLoginConfirmResult(user.UserID, "")).ConfirmResult);
            Assert.Equal(ConfirmResult.LeaveUser, In(() => biz.GetMobileLoginConfirmResult(leaver.UserID, leaver.Password)).ConfirmResult);
            // The hot-key sign-in asks for no password.
            Assert.Equal(ConfirmResult.Complete, In(() => biz.GetLoginConfirmResult_HotKey(user.UserID, "")).ConfirmResult);
            Assert.Equal(ConfirmResult.LeaveUser, In(() => biz.GetLoginConfirmResult_HotKey(leaver.UserID, "")).ConfirmResult);
            // The stored password is returned as it stands, which for a fixture user is the plain
            // password.
            Assert.Equal(user.Password, In(() => biz.GetLoginPassword(user.UserID)));
        }

        [Theory]
        [InlineData("SHA256")]
        [InlineData("SHA256_Bit")]
        [InlineData("SHA512")]
        [InlineData("SHA512_Bit")]
        public void Hashed_password_signs_in_while_SHA256_is_on(string form)
        {
            var user = mFixture.CreateSignedInUser();
            byte[] bytes = Encoding.UTF8.GetBytes(user.Password);
            // The prefix of the form picks the algorithm: SHA-256 gives 32 bytes and SHA-512 gives
            // 64.
            byte[] hash = form.StartsWith("SHA256") ? SHA256.HashData(bytes) : SHA512.HashData(bytes);
            // The _Bit forms are lower-case hex and the others Base64; SHA-256 gives 64 hex or 44
            // Base64 characters, and SHA-512 gives 128 hex or 88 Base64 characters.
            string expected = form.EndsWith("_Bit") ? Convert.ToHexString(hash).ToLower() : Convert.ToBase64String(hash);
            var biz = In(() => new AuthenticationBiz());
            // The default arm covers "SHA512_Bit", the one form the named arms leave out.
            Func<string, string> hasher = form switch
            {
                "SHA256" => biz.Get_SHA256, "SHA256_Bit" => biz.Get_SHA256_Bit, "SHA512" => biz.Get_SHA512, _ => biz.Get_SHA512_Bit
            };
            // The switch is read first so that the finally block can restore it for the tests that
            // come after.
            bool wasOn = In(() => new ConfigurationBiz(UserInfoHelper.GetCurrent()).USE_SHA256);
            try
            {
                In(() => new ConfigurationBiz(UserInfoHelper.GetCurrent()).USE_SHA256 = false);
                // With the switch off, each hasher returns its input unchanged.
                Assert.Equal(user.Password, In(() => hasher(user.Password)));

                In(() => new ConfigurationBiz(UserInfoHelper.GetCurrent()).USE_SHA256 = true);
                Assert.Equal(expected, In(() => hasher(user.Password)));
                // The user's password is replaced by its hash, so the sign-in check below must
                // hash the typed password to match it.
                In(() => new UserBiz().UpdateUser_Password(user.UserNo, user.UserNo, DateTime.Now, expected));
                // For each of the four forms, the plain password signs in against the stored hash.
                Assert.Equal(ConfirmResult.Complete, In(() => biz.GetLoginConfirmResult(user.UserID, user.Password)).ConfirmResult);
                Assert.Equal(ConfirmResult.PasswordMust, In(() => biz.GetLoginConfirmResult(user.UserID, expected + "x")).ConfirmResult);
            }
            finally
            {
                // The restore runs in finally so that a failed assertion cannot leave the switch
                // changed for other tests.
                In(() => new ConfigurationBiz(UserInfoHelper.GetCurrent()).USE_SHA256 = wasOn);
            }
        }

        #endregion

        #region Sessions

        [Fact]
        public void PC_and_mobile_sessions_are_inserted_found_and_deleted()
        {
            var user = mFixture.CreateSignedInUser();
            var biz = In(() => new AuthenticationBiz());

            // InsertPCSession returns the session with its generated SessionID.
            var made = In(() => biz.InsertPCSession(new PCSession { UserNo = user.UserNo }));
            Assert.Equal(user.UserNo, In(() => biz.GetPCSession(made.SessionID)).UserNo);
            string given = Guid.NewGuid().ToString("N");
            // The _All insert keeps the caller's SessionID and returns the new session number,
            // which the lookup by that ID must give back.
            long sessionNo = In(() => biz.InsertPCSession_All(new PCSession { UserNo = user.UserNo, SessionID = given }));
            Assert.Equal(sessionNo, In(() => biz.GetPCSession(given)).SessionNo);
            Assert.True(In(() => biz.DeletePCSession(given)));
            // A second delete of the same ID finds no row and returns false.
            Assert.False(In(() => biz.DeletePCSession(given)));
            // After the delete, the lookup gives null rather than an empty session.
            Assert.Null(In(() => biz.GetPCSession(given)));

            string mobileID = Guid.NewGuid().ToString("N");
            long mobileNo = In(() => biz.InsertMobileSession_All(new MobileSession { UserNo = user.UserNo, SessionID = mobileID, DeviceNo = 3 }));
            var mobile = In(() => biz.GetMobileSession(mobileID));
            // DeviceNo is compared as the long 3L so that the tuple's element types match.
            Assert.Equal((mobileNo, user.UserNo, 3L), (mobile.SessionNo, mobile.UserNo, mobile.DeviceNo));
            Assert.True(In(() => biz.DeleteMobileSession(mobileID)));
            Assert.False(In(() => biz.DeleteMobileSession(mobileID)));
        }

        #endregion

        #region Failed logins

        [Fact]
        public void Failed_logins_are_counted_listed_and_logged()
        {
            var user = mFixture.CreateSignedInUser();
            var biz = In(() => new AuthenticationBiz());

            // A user with no failed logins counts 0 when looked up by user ID with user number 0.
            Assert.Equal(0, In(() => biz.Center_GetUserFailedLoginCount(user.UserID, 0)));
            // The count is set to 2 directly rather than raised by one.
            Assert.True(In(() => biz.Center_UpdateUserFailedLogin(user.UserID, 0, 2)));
            // The same row is found by user number with an empty user ID, so either key alone is
            // enough.
            Assert.Equal(2, In(() => biz.Center_GetUserFailedLoginCount("", user.UserNo)));
            var listed = In(() => biz.Center_GetUserFailedLoginList()).Single(failed => failed.UserNo == user.UserNo);
            Assert.Equal((user.UserID, "User " + user.UserID.Substring(5), 2), (listed.UserID, listed.Name, listed.FailedLoginCount));

            // Setting the count back to 0 takes the user out of the failed-login list.
            Assert.True(In(() => biz.Center_UpdateUserFailedLogin(user.UserID, user.UserNo, 0)));
            Assert.DoesNotContain(In(() => biz.Center_GetUserFailedLoginList()), failed => failed.UserNo == user.UserNo);
            // An unknown user ID updates nothing and returns false.
            Assert.False(In(() => biz.Center_UpdateUserFailedLogin(user.UserID + "x", 0, 1)));
            // The failed-login entry is written to the log separately from the count, and its
            // insert returns a positive number.
            Assert.True(In(() => new LogBiz().InsertFailedLoginDate(new LoginFailed { UserNo = user.UserNo, ClientIP = "127.0.0.1", FailedLoginDate = DateTime.Now })) > 0);
        }

        #endregion

        #region One-time passcodes

        [Fact]
        public void OTP_number_passes_only_while_unexpired_and_equal()
        {
            var user = mFixture.CreateSignedInUser();
            var biz = In(() => new AuthenticationBiz());
            // Before any number has been issued, the check fails.
            Assert.False(In(() => biz.GetOTPAuthenticationWhether(user.UserNo, "000000")));

            // The number is made for device 5 and expires three minutes from now, and the insert
            // returns it with its generated digits.
            var otp = In(() => biz.InsertOTPNumber(new OTPNumber(user.UserNo, 5, DateTime.Now.AddMinutes(3))));
            Assert.Matches("^[0-9]{6}$", otp.Number);
            Assert.Equal(5, In(() => biz.GetOTPNumber(user.UserNo)).DeviceNo);
            Assert.True(In(() => biz.GetOTPAuthenticationWhether(user.UserNo, otp.Number)));
            // A number with one extra digit does not pass, so only an exact match is accepted.
            Assert.False(In(() => biz.GetOTPAuthenticationWhether(user.UserNo, otp.Number + "0")));

            // The newest number is the one checked: once it has expired, it no longer passes.
            var expired = In(() => biz.InsertOTPNumber(new OTPNumber(user.UserNo, 5, DateTime.Now.AddSeconds(-1))));
            Assert.False(In(() => biz.GetOTPAuthenticationWhether(user.UserNo, expired.Number)));
        }

        [Fact]
        public void OTP_exclusion_by_user_or_department_decides_the_check()
        {
            var user = mFixture.CreateSignedInUser();
            var otpBiz = In(() => new OtpBiz());
            var biz = In(() => new AuthenticationBiz());
            // Without an exclusion row the user is not excluded.
            Assert.False(In(() => biz.GetExclusionUserWhether(user.UserNo)));

            // The window runs from today to tomorrow with Allow set, so the check today finds it.
            int byUser = In(() => otpBiz.InsertExclusionUsersForOTP(new ExclusionUserForOTP
            {
                UserNo = user.UserNo, StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(1), Allow = true
            }));
            var listed = In(() => biz.GetExclusionUsersForOTP()).Single(exclusion => exclusion.ExclusionNo == byUser);
            Assert.Equal("User " + user.UserID.Substring(5), listed.UserName);
            Assert.True(In(() => biz.GetExclusionUserWhether(user.UserNo)));
            Assert.True(In(() => otpBiz.DeleteExclusionUsersForOTP(byUser)));
            // A second delete of the same exclusion finds nothing and returns false.
            Assert.False(In(() => otpBiz.DeleteExclusionUsersForOTP(byUser)));

            // A department exclusion covers the user because the fixture user belongs to that
            // department.
            int byDepartment = In(() => otpBiz.InsertExclusionUsersForOTP(new ExclusionUserForOTP
            {
                DepartNo = user.DepartNo, StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(1), Allow = true
            }));
            Assert.True(In(() => biz.GetExclusionUserWhether(user.UserNo)));
            In(() => otpBiz.DeleteExclusionUsersForOTP(byDepartment));
            // With the department exclusion deleted, nothing exempts the user any more.
            Assert.False(In(() => biz.GetExclusionUserWhether(user.UserNo)));
        }

        #endregion

        #region IP filters

        [Fact]
        public void Site_IP_filter_denies_and_allows_by_the_first_match_in_sort_order()
        {
            var random = new Random();
            // The prefix is two random middle octets, such as "10.37.201", so these filters are
            // unlikely to match addresses other tests use.
            string prefix = "10." + random.Next(1, 255) + "." + random.Next(1, 255);
            var biz = In(() => new IPFilterBiz());
            // Filters are inserted in this order, so the deny filter for .7 comes before the allow
            // range.
            int deny = In(() => biz.InsertIPFilter(new IPFilter(prefix + ".7", false)));
            int allow = In(() => biz.InsertIPFilter(new IPFilter(prefix + ".1-9", true)));
            // Substring(2) drops the leading "10", so for the prefix "10.37.201" the pattern is
            // "*.37.201.9".
            int wildcard = In(() => biz.InsertIPFilter(new IPFilter("*" + prefix.Substring(2) + ".9", false)));
            try
            {
                // The loopback address passes with these filters in place.
                Assert.True(In(() => biz.IPComparison("::1")));
                // The .7 address matches both the deny filter and the allow range, and the deny
                // filter comes first, so it is refused.
                Assert.False(In(() => biz.IPComparison(prefix + ".7")));
                // The .8 address matches only the allow range, so it passes.
                Assert.True(In(() => biz.IPComparison(prefix + ".8")));
                Assert.Equal(prefix + ".1-9", In(() => biz.GetIPFilters()).Single(filter => filter.FilterNo == allow).ClientIP);

                // Moving the allow filter up puts it ahead of the deny filter, so .7 now matches
                // the allow first and passes.
                Assert.True(In(() => biz.UpdateIPFilter_SortNo(allow, true)));
                Assert.True(In(() => biz.IPComparison(prefix + ".7")));

                // The allow filter is rewritten to deny the whole prefix, so .200, which the 1-9
                // range never covered, is now refused.
                Assert.True(In(() => biz.UpdateIPFilter(new IPFilter(allow, prefix + ".*", false))));
                Assert.False(In(() => biz.IPComparison(prefix + ".200")));
            }
            finally
            {
                // Site filters are rows every IPComparison reads, so they are removed in finally
                // even when an assertion fails.
                In(() => biz.DeleteIPFilter(deny));
                In(() => biz.DeleteIPFilter(allow));
                In(() => biz.DeleteIPFilter(wildcard));
            }
            Assert.True(In(() => biz.IPComparison(prefix + ".7")));
            // The filter is already gone, so a second delete returns false.
            Assert.False(In(() => biz.DeleteIPFilter(allow)));
        }

        [Fact]
        public void Application_IP_filter_applies_to_its_application_only_and_exclusions_exempt()
        {
            var user = mFixture.CreateSignedInUser();
            // A random application number in 100000 up to int.MaxValue keeps these filters off
            // other applications.
            int applicationNo = new Random().Next(100000, int.MaxValue);
            var biz = In(() => new IPFilterBiz());

            int deny = In(() => biz.InsertIPFilterForApplication(new IPFilterForApplication(applicationNo, "10.1-5.*.*", false)));
            int allow = In(() => biz.InsertIPFilterForApplication(new IPFilterForApplication(applicationNo, "*.*.*.*", true)));
            Assert.False(In(() => biz.IPComparisonForApplication(applicationNo, "10.3.0.1")));
            Assert.True(In(() => biz.IPComparisonForApplication(applicationNo, "10.6.0.1")));
            // The next application number has no filters, so the same address passes there.
            Assert.True(In(() => biz.IPComparisonForApplication(applicationNo + 1, "10.3.0.1")));

            // Moving the deny filter down puts it after the allow filter, and the list comes back
            // in the new order.
            Assert.True(In(() => biz.UpdateIPFilterForApplication_SortNo(deny, false)));
            Assert.Equal(new[] { allow, deny }, In(() => biz.GetIPFiltersForApplication(applicationNo)).Select(filter => filter.FilterNo));
            // The deny filter is already last, so moving it down again returns false.
            Assert.False(In(() => biz.UpdateIPFilterForApplication_SortNo(deny, false)));
            Assert.True(In(() => biz.UpdateIPFilterForApplication(new IPFilterForApplication(allow, applicationNo, "10.3.*.*", false))));
            Assert.False(In(() => biz.IPComparisonForApplication(applicationNo, "10.3.0.1")));
            Assert.True(In(() => biz.DeleteIPFilterForApplication(allow)));
            Assert.True(In(() => biz.DeleteIPFilterForApplication(deny)));
            // With no filters left for the application, the address passes.
            Assert.True(In(() => biz.IPComparisonForApplication(applicationNo, "10.3.0.1")));

            Assert.False(In(() => biz.GetExclusionUserWhether(user.UserNo)));
            int exclusion = In(() => biz.InsertExclusionUsersForIPFilter(new ExclusionUserForIPFilter
            {
                DepartNo = user.DepartNo, StartDate = DateTime.Today, EndDate = DateTime.Today.AddDays(1), Allow = true
            }));
            // The exclusion list reports the department by name, using the fixture's "Depart "
            // naming.
            Assert.Equal("Depart " + user.UserID.Substring(5), In(() => biz.GetExclusionUsersForIPFilter()).Single(e => e.ExclusionNo == exclusion).DepartName);
            Assert.True(In(() => biz.GetExclusionUserWhether(user.UserNo)));
            Assert.True(In(() => biz.DeleteExclusionUsersForIPFilter(exclusion)));
            Assert.False(In(() => biz.GetExclusionUserWhether(user.UserNo)));

            // This window ended yesterday, so the row exists but does not exempt the user.
            exclusion = In(() => biz.InsertExclusionUsersForIPFilter(new ExclusionUserForIPFilter
            {
                UserNo = user.UserNo, StartDate = DateTime.Today.AddDays(-2), EndDate = DateTime.Today.AddDays(-1), Allow = true
            }));
            Assert.False(In(() => biz.GetExclusionUserWhether(user.UserNo)));
            Assert.True(In(() => biz.DeleteExclusionUsersForIPFilter(exclusion)));
        }

        #endregion

        #region Logs

        [Fact]
        public void Login_and_access_logs_are_listed_and_paged()
        {
            var user = mFixture.CreateSignedInUser();
            var biz = In(() => new LogBiz());
            DateTime now = DateTime.Now;

            long loginNo = In(() => biz.InsertLoginLog(new LoginLog { UserNo = user.UserNo, ClientIP = "127.0.0.1", LoginDate = now }));
            Assert.Equal("127.0.0.1", In(() => biz.GetLoginLogs(user.UserNo)).Single(log => log.LogNo == loginNo).ClientIP);

            // Three access logs with IPs ending .0, .1 and .2, each one minute older than the one
            // before.
            for (int i = 0; i < 3; i++)
                In(() => biz.InsertAccessLog(new AccessLog { UserNo = user.UserNo, ClientIP = "127.0.0." + i, AccessDate = now.AddMinutes(-i), ApplicationNo = 1 }));
            Assert.Equal(3, In(() => biz.GetAccessLogs(user.UserNo)).Count);

            string name = "User " + user.UserID.Substring(5);
            // With three logs and pages of two there are two pages; page 2 holds only the oldest
            // log, .2, so the list runs newest first.
            var page = In(() => biz.GetAccessLogCollection(2, 2, 1, name, "", now.AddHours(-1), now.AddHours(1)));
            Assert.Equal((3, 2, 2), (page.TotalAccessCount, page.TotalPageCount, page.CurrentPageIndex));
            Assert.Equal("127.0.0.2", Assert.Single(page.AccessLogs).ClientIP);
            Assert.Equal(name, page.AccessLogs[0].UserName);
            // A page past the end gives the last page; the IP narrows the search.
            Assert.Equal(2, In(() => biz.GetAccessLogCollection(2, 9, 1, name, "", now.AddHours(-1), now.AddHours(1))).CurrentPageIndex);
            // Giving an IP as well narrows the three logs to the one from that address.
            Assert.Equal(1, In(() => biz.GetAccessLogCollection(2, 1, 0, name, "127.0.0.1", now.AddHours(-1), now.AddHours(1))).TotalAccessCount);
        }

        #endregion

        #region Site and custom-organisation permissions

        [Fact]
        public void Site_and_custom_org_permissions_are_set_and_read()
        {
            var user = mFixture.CreateSignedInUser();
            var biz = In(() => new AuthorityBiz());
            // A user with no permission rows gets null, not a default permission.
            Assert.Null(In(() => biz.GetSitePermission(user.UserNo)));
            Assert.Null(In(() => biz.GetCustomOrgPermission(user.UserNo)));

            Assert.True(In(() => biz.UpdateSitePermission(new SitePermission { UserNo = user.UserNo, ModUserNo = 1, ModDate = DateTime.Now, PermissionType = SitePermissionType.DepartAdministrator })));
            // The second update replaces the first, so the stored type and ModUserNo come from the
            // later call.
            Assert.True(In(() => biz.UpdateSitePermission(new SitePermission { UserNo = user.UserNo, ModUserNo = 2, ModDate = DateTime.Now, PermissionType = SitePermissionType.SuperAdministrator })));
            var site = In(() => biz.GetSitePermission(user.UserNo));
            Assert.Equal((SitePermissionType.SuperAdministrator, 2), (site.PermissionType, site.ModUserNo));
            Assert.Contains(In(() => biz.GetSitePermissions()), permission => permission.UserNo == user.UserNo);

            // Custom organisation permissions are stored apart from site permissions, so setting
            // one leaves the other unchanged.
            Assert.True(In(() => biz.UpdateCustomOrgPermissions(new SitePermission { UserNo = user.UserNo, ModUserNo = 1, ModDate = DateTime.Now, PermissionType = SitePermissionType.GeneralUser })));
            Assert.Equal(SitePermissionType.GeneralUser, In(() => biz.GetCustomOrgPermission(user.UserNo)).PermissionType);
            Assert.Equal(SitePermissionType.GeneralUser, In(() => biz.GetCustomOrgPermissions()).Single(permission => permission.UserNo == user.UserNo).PermissionType);
            Assert.Equal(SitePermissionType.SuperAdministrator, In(() => biz.GetSitePermission(user.UserNo)).PermissionType);
        }

        #endregion

        #region Module permissions and access restrictions

        [Fact]
        public void Module_permission_is_granted_to_a_user_or_department_and_refused_otherwise()
        {
            var granted = mFixture.CreateSignedInUser();
            var member = mFixture.CreateSignedInUser();
            var other = mFixture.CreateSignedInUser();
            int applicationNo = new Random().Next(100000, int.MaxValue);
            var biz = In(() => new AuthorityBiz());

            // "U" marks a grant to a user, whose number goes in UserNo, and "D" marks a grant to a
            // department, whose number goes in DepartNo.
            Assert.True(In(() => biz.InsertModulePermission(new ModulePermission { ApplicationNo = applicationNo, UserNo = granted.UserNo, UserofDepart = "U", RegUserNo = 1 })));
            Assert.True(In(() => biz.InsertModulePermission(new ModulePermission { ApplicationNo = applicationNo, DepartNo = member.DepartNo, UserofDepart = "D", RegUserNo = 1 })));
            Assert.True(In(() => biz.GetModulePermission(applicationNo, granted.UserNo)));
            // The member has no grant of their own and is allowed through the grant to their
            // department.
            Assert.True(In(() => biz.GetModulePermission(applicationNo, member.UserNo)));
            // The third user has neither a personal grant nor a department grant, so they are
            // refused.
            Assert.False(In(() => biz.GetModulePermission(applicationNo, other.UserNo)));
            Assert.False(In(() => biz.GetModulePermission(applicationNo + 1, granted.UserNo)));

            var list = In(() => biz.ListModulePermission(applicationNo));
            // The list shows the user grant before the department grant, and Code holds the user
            // number for "U" rows and the department number for "D" rows.
            Assert.Equal(new[] { (granted.UserNo, "User " + granted.UserID.Substring(5), "U"), (member.DepartNo, "Depart " + member.UserID.Substring(5), "D") },
                list.Select(permission => (permission.Code, permission.Name, permission.UserofDepart)));
            // Removing the first row removes the user grant, so that user loses the permission.
            Assert.True(In(() => biz.DeleteModulePermission(list[0].ModulePermissionNo)));
            Assert.False(In(() => biz.DeleteModulePermission(list[0].ModulePermissionNo)));
            Assert.False(In(() => biz.GetModulePermission(applicationNo, granted.UserNo)));
        }

        [Fact]
        public void Module_access_restriction_holds_a_user_or_department_back()
        {
            var restricted = mFixture.CreateSignedInUser();
            var member = mFixture.CreateSignedInUser();
            int applicationNo = new Random().Next(100000, int.MaxValue);
            var biz = In(() => new AuthorityBiz());

            Assert.True(In(() => biz.InsertModuleAccessrestriction(new ModuleAccessrestriction { ApplicationNo = applicationNo, UserNo = restricted.UserNo, UserofDepart = "U", RegUserNo = 1 })));
            Assert.True(In(() => biz.InsertModuleAccessrestriction(new ModuleAccessrestriction { ApplicationNo = applicationNo, DepartNo = member.DepartNo, UserofDepart = "D", RegUserNo = 1 })));
            // The check takes both the user and the department, and matches a restriction on
            // either one.
            Assert.True(In(() => biz.GetModuleAccessrestriction(applicationNo, restricted.UserNo, restricted.DepartNo)));
            Assert.True(In(() => biz.GetModuleAccessrestriction(applicationNo, member.UserNo, member.DepartNo)));
            // The member's user number with the restricted user's department matches neither the
            // restriction on the other user nor any department restriction, so it is not held
            // back.
            Assert.False(In(() => biz.GetModuleAccessrestriction(applicationNo, member.UserNo, restricted.DepartNo)));

            var list = In(() => biz.ListModuleAccessrestriction(applicationNo));
            Assert.Equal(new[] { restricted.UserNo, member.DepartNo }, list.Select(restriction => restriction.Code));
            // The second row is the department restriction; once it is removed the member is no
            // longer held back.
            Assert.True(In(() => biz.DeleteModuleAccessrestriction(list[1].ModuleAccessrestrictionNo)));
            Assert.False(In(() => biz.DeleteModuleAccessrestriction(list[1].ModuleAccessrestrictionNo)));
            Assert.False(In(() => biz.GetModuleAccessrestriction(applicationNo, member.UserNo, member.DepartNo)));
        }

        #endregion
    }
}
