/*
 * Reads the sign-in, preference, mobile, time-zone, organisation and name cookies of the current
 * HTTP request into string properties, and writes them back to the response. The constructor does
 * the reading, and GetCurrent hands out one instance per request by keeping it in
 * HttpContext.Items, so setters called anywhere in that request change the same object. Each
 * SetCookie_ method appends one response cookie and updates the matching property, while
 * SetResponseCookies writes the whole set at once. Lifetimes come from the private SetCookie and
 * SetCookie_Expires helpers: fourteen days when kept, otherwise a browser-session cookie, except
 * the session ID cookie ckey4, which always carries an expiry. If reading fails, the response
 * deletes the cookies listed in ClearCookies.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelmeVex.Platform.Authentication
{
    /// <summary>
    /// After a constructor run inside a request that does not throw, every property is a non-null
    /// string, empty when its cookie is missing, except isKeeping, which defaults to "false", and
    /// TimeZoneOffset, which gets a fallback.
    /// </summary>
    public class CookieHelper
    {
        /// <summary>
        /// User Device Type (PC, PC_H(for useless HTTP only), iOS, Android)
        /// </summary>
        public string DeviceType { get; set; }
        /// <summary>
        /// Site Company No
        /// </summary>
        public string CompanyNo { get; set; }
        /// <summary>
        /// User No
        /// </summary>
        public string UserNo { get; set; }
        /// <summary>
        /// Login Account ID
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// Employee No 직원번호
        /// </summary>
        public string EmpID { get; set; }
        /// <summary>
        /// Fake Key
        /// </summary>
        public string FakeKey { get; set; }
        /// <summary>
        /// Session ID
        /// </summary>
        public string SessionID { get; set; }
        /// <summary>
        /// Remember ID
        /// </summary>
        public string RememberUserID { get; set; }
        /// <summary>
        /// is Keep me login
        /// </summary>
        public string isKeeping { get; set; }
        /// <summary>
        /// Language Code (KO, EN, ...)
        /// </summary>
        public string LanguageCode { get; set; }
        /// <summary>
        /// MobileSessionID
        /// </summary>
        public string MobileSessionID { get; set; }
        /// <summary>
        /// MobileFakeKey (SignInPlatform)
        /// </summary>
        public string MobileFakeKey { get; set; }
        /// <summary>
        /// Mobile Language Code (KO, EN, ...)
        /// </summary>
        public string MobileLanguageCode { get; set; }
        /// <summary>
        /// Mobile Company No (signin receive zipcode)
        /// </summary>
        public string MobileCompanyNo { get; set; }
        /// <summary>
        /// TimeZoneOffset
        /// </summary>
        public string TimeZoneOffset { get; set; }
        /// <summary>
        /// 부서
        /// </summary>
        public string DepartNo { get; set; }
        /// <summary>
        /// Filled by the constructor from ukey2, as DutyNo is from ukey3 and BelongNo from ukey0;
        /// DepartName, PositionName, DutyName, TopDepartName and SenderName come from uname1 to
        /// uname5 in that order, each empty when its cookie is absent.
        /// </summary>
        public string PositionNo { get; set; }
        public string DutyNo { get; set; }
        public string DepartName { get; set; }
        public string TopDepartName { get; set; }
        public string SenderName { get; set; }
        public string PositionName { get; set; }
        public string DutyName { get; set; }
        public string BelongNo { get; set; }

        /// <summary>
        /// Values are read from the request cookies only; the constructor writes to the response
        /// only for the time-zone fallback and in the catch path. If HttpContextHelper.HttpContext
        /// is null, the Request access throws at once and the catch touches nothing, so every
        /// property stays null. A throw part-way through keeps the properties assigned so far and
        /// leaves the later ones null.
        /// </summary>
        public CookieHelper()
        {
            try
            {
                IRequestCookieCollection kv = HttpContextHelper.HttpContext.Request.Cookies;

                var DT = kv["ckey0"];
                var UN = kv["ckey1"];
                var UI = kv["ckey2"];
                var FK = kv["ckey3"];
                var SI = kv["ckey4"];
                // The employee number is empty for a user signed in without one, and a cookie of
                // empty value does not come back in the request's cookies.
                var ED = kv["ckey5"] ?? "";
                // The five web sign-in cookies are all-or-nothing: a request carrying ckey0 to
                // ckey3 but no ckey4 leaves DeviceType, UserNo, UserID, FakeKey, SessionID and
                // EmpID all empty, even though four of them were sent.
                if (DT == null || UN == null || UI == null || FK == null || SI == null || ED == null)
                {
                    DeviceType = "";
                    UserNo = "";
                    UserID = "";
                    FakeKey = "";
                    SessionID = "";
                    EmpID = "";
                }
                else
                {
                    DeviceType = DT;
                    UserNo = UN;
                    UserID = UI;
                    FakeKey = FK;
                    SessionID = SI;
                    EmpID = ED;
                }


                var rid = kv["rkey1"];
                var lgn = kv["rkey2"];
                var Comps = kv["rkey3"];
                var rkey4 = kv["rkey4"];

                if (rid != null)
                {
                    RememberUserID = rid;
                }
                else
                {
                    RememberUserID = "";
                }

                // rkey4 is copied as sent, so isKeeping holds whatever string the cookie has; only
                // a missing cookie gives "false".
                if (rkey4 != null)
                {
                    isKeeping = rkey4;
                }
                else
                {
                    isKeeping = "false";
                }

                if (lgn != null)
                {
                    LanguageCode = lgn;
                }
                else
                {
                    LanguageCode = "";
                }

                if (Comps != null)
                {
                    CompanyNo = Comps;
                }
                else
                {
                    CompanyNo = "";
                }

                // Mobile
                var skey0 = kv["skey0"];
                var skey1 = kv["skey1"];
                var skey2 = kv["skey2"];
                var skey3 = kv["skey3"];

                if (skey0 != null)
                {
                    MobileSessionID = skey0;
                }
                else
                {
                    MobileSessionID = "";
                }

                if (skey1 != null)
                {
                    MobileFakeKey = skey1;
                }
                else
                {
                    MobileFakeKey = "";
                }

                if (skey2 != null)
                {
                    // Only the mobile language code is upper-cased; LanguageCode from rkey2 keeps
                    // the case it arrived in. For example, skey2 "zh" becomes "ZH" here and then
                    // "CH" below.
                    MobileLanguageCode = skey2.ToUpper();
                }
                else
                {
                    MobileLanguageCode = "";
                }

                #region legacy temp code
                // Runs after upper-casing, so any casing of "zh" reaches callers as "CH".
                if (MobileLanguageCode == "ZH")
                {
                    MobileLanguageCode = "CH";
                }
                #endregion

                if (skey3 != null)
                {
                    MobileCompanyNo = skey3;
                }
                else
                {
                    MobileCompanyNo = "";
                }
                // Timezone
                var oTimeZoneOffset = kv["oTimeZoneOffset"];

                // Unlike the other values, an empty string counts as missing here as well as null.
                if (oTimeZoneOffset != null && oTimeZoneOffset != "")
                {
                    TimeZoneOffset = oTimeZoneOffset;
                }
                else
                {
                    // Sets the property and also appends a session cookie, without HttpOnly, to
                    // the response, so constructing the helper can itself write a cookie.
                    SetCookie_TimeZoneOffset("540");
                }
                // 직원
                var BelongNo = kv["ukey0"];
                var DepartNo = kv["ukey1"];
                var PositionNo = kv["ukey2"];
                var DutyNo = kv["ukey3"];

                // The locals share the properties' names, so "this." is needed to reach the
                // properties; without it each local would just be assigned to itself and the
                // property would stay null.
                if (BelongNo != null)
                {
                    this.BelongNo = BelongNo;
                }
                else
                {
                    this.BelongNo = "";
                }

                if (DepartNo != null)
                {
                    this.DepartNo = DepartNo;
                }
                else
                {
                    this.DepartNo = "";
                }

                if (PositionNo != null)
                {
                    this.PositionNo = PositionNo;
                }
                else
                {
                    this.PositionNo = "";
                }
                if (DutyNo != null)
                {
                    this.DutyNo = DutyNo;
                }
                else
                {
                    this.DutyNo = "";
                }

                // 이름
                var uname1 = kv["uname1"];
                var uname2 = kv["uname2"];
                var uname3 = kv["uname3"];
                var uname4 = kv["uname4"];
                var uname5 = kv["uname5"];

                if (uname1 != null)
                {
                    this.DepartName = uname1;
                }
                else
                {
                    this.DepartName = "";
                }

                if (uname2 != null)
                {
                    this.PositionName = uname2;
                }
                else
                {
                    this.PositionName = "";
                }
                if (uname3 != null)
                {
                    this.DutyName = uname3;
                }
                else
                {
                    this.DutyName = "";
                }
                if (uname4 != null)
                {
                    this.TopDepartName = uname4;
                }
                else
                {
                    this.TopDepartName = "";
                }
                if (uname5 != null)
                {
                    SenderName = uname5;
                }
                else
                {
                    SenderName = "";
                }
            }
            catch (Exception)
            {
                // ClearCookies writes deletions through Response.Cookies, so it is skipped when no
                // context exists. It does not reset the properties, and oTimeZoneOffset is not
                // among the deleted names.
                if (HttpContextHelper.HttpContext != null)
                {
                    ClearCookies();
                }
            }
        }

        /// <summary>
        /// Returns the instance stored in HttpContext.Items under a fixed key, building and storing
        /// it on the first call, so request cookies are parsed once per request and every caller
        /// sees the same setter changes. Without a context, each call returns a new, uncached
        /// instance.
        /// </summary>
        public static CookieHelper GetCurrent()
        {
            if (HttpContextHelper.HttpContext != null)
            {
                System.Collections.Generic.IDictionary<object, object> items = HttpContextHelper.HttpContext.Items;

                if (items.ContainsKey("_welmevex_platform_cookie_helper_"))
                {
                    return (CookieHelper)items["_welmevex_platform_cookie_helper_"];
                }
                else
                {
                    CookieHelper cookieHelper = new CookieHelper();
                    items["_welmevex_platform_cookie_helper_"] = cookieHelper;
                    return cookieHelper;
                }
            }

            return new CookieHelper();
        }

        #region setter, removter

        /// <summary>
        /// Appends one response cookie with SameSite Lax, marked Secure only when the request came
        /// over HTTPS. With isKeeping true it expires 14 days from the server's local now;
        /// otherwise no Expires is set, which makes it a browser-session cookie. HttpOnly is set
        /// only for names starting with ckey or skey, so rkey, ukey, uname and oTimeZoneOffset
        /// cookies are sent without it.
        /// </summary>
        private void SetCookie(string name, string value, bool isKeeping)
        {
            IRequestCookieCollection kv = HttpContextHelper.HttpContext.Request.Cookies;
            IResponseCookies responseCookies = HttpContextHelper.HttpContext.Response.Cookies;
            CookieOptions cookieOptions = new CookieOptions();
            cookieOptions.SameSite = SameSiteMode.Lax;
            // The sign-in cookies (ckey, skey) are for the server alone; page scripts set their own
            // time zone cookie.
            cookieOptions.HttpOnly = name.StartsWith("ckey") || name.StartsWith("skey");
            cookieOptions.Secure = HttpContextHelper.HttpContext.Request.IsHttps;

            if (isKeeping)
            {
                cookieOptions.Expires = DateTime.Now.AddDays(14);
            }

            responseCookies.Append(name, value, cookieOptions);
            kv.Append(new KeyValuePair<string, string>(name, value));
        }

        /// <summary>
        /// Like SetCookie, but always HttpOnly and always with an expiry: 14 days when kept,
        /// otherwise AppSettings.Expires minutes from now. With AppSettings.Expires at 30, a cookie
        /// written at 10:00 expires at 10:30 even if the browser stays open. Only ckey4 is written
        /// through this method.
        /// </summary>
        private void SetCookie_Expires(string name, string value, bool isKeeping)
        {
            IRequestCookieCollection kv = HttpContextHelper.HttpContext.Request.Cookies;
            IResponseCookies responseCookies = HttpContextHelper.HttpContext.Response.Cookies;
            CookieOptions cookieOptions = new CookieOptions();
            cookieOptions.SameSite = SameSiteMode.Lax;
            cookieOptions.HttpOnly = true;
            cookieOptions.Secure = HttpContextHelper.HttpContext.Request.IsHttps;

            if (isKeeping)
            {
                cookieOptions.Expires = DateTime.Now.AddDays(14);
            }
            else
            {
                cookieOptions.Expires = DateTime.Now.AddMinutes(AppSettings.Expires);
            }

            responseCookies.Append(name, value, cookieOptions);
            kv.Append(new KeyValuePair<string, string>(name, value));
        }

        public void SetCookie_TimeZoneOffset(string timeZoneOffset)
        {
            // Written as a session cookie here, whereas SetResponseCookies gives the same cookie
            // the 14-day lifetime.
            SetCookie("oTimeZoneOffset", timeZoneOffset, false);
            this.TimeZoneOffset = timeZoneOffset;
        }

        public void SetCookie_LanguageCode(string languageCode)
        {
            // Language and company cookies are always kept for 14 days, whatever the sign-in
            // choice.
            SetCookie("rkey2", languageCode, true);
            this.LanguageCode = languageCode;
        }

        public void SetCookie_CompanyNo(string companyNo)
        {
            SetCookie("rkey3", companyNo, true);
            this.CompanyNo = companyNo;
        }

        public void SetCookie_UserNo(string userNo)
        {
            // Always a session cookie, marked HttpOnly because of its ckey prefix, regardless of
            // the keep-login choice.
            SetCookie("ckey1", userNo, false);
            this.UserNo = userNo;
        }

        /// <summary>
        /// 소속
        /// </summary>
        public void SetCookie_BelongNo(string belongNo)
        {
            // The organisation and name setters always keep their cookie for 14 days, while
            // SetResponseCookies gives the same cookies the lifetime of its Keeping argument.
            SetCookie("ukey0", belongNo, true);
            this.BelongNo = belongNo;
        }

        /// <summary>
        /// 부서번호
        /// </summary>
        public void SetCookie_DepartNo(string departNo)
        {
            SetCookie("ukey1", departNo, true);
            this.DepartNo = departNo;
        }

        /// <summary>
        /// 직위번호
        /// </summary>
        public void SetCookie_PositionNo(string positionNo)
        {
            SetCookie("ukey2", positionNo, true);
            this.PositionNo = positionNo;
        }

        /// <summary>
        /// 직급번호
        /// </summary>
        public void SetCookie_DutyNo(string dutyNo)
        {
            SetCookie("ukey3", dutyNo, true);
            this.DutyNo = dutyNo;
        }

        /// <summary>
        /// 부서이름
        /// </summary>
        public void SetCookie_DepartName(string departName)
        {
            SetCookie("uname1", departName, true);
            this.DepartName = departName;
        }
        /// <summary>
        /// 직위명
        /// </summary>
        public void SetCookie_PositionName(string positionName)
        {
            SetCookie("uname2", positionName, true);
            this.PositionName = positionName;
        }

        /// <summary>
        /// 직급명
        /// </summary>
        public void SetCookie_DutyName(string dutyName)
        {
            SetCookie("uname3", dutyName, true);
            this.DutyName = dutyName;
        }

        /// <summary>
        /// 상위부서
        /// </summary>
        public void SetCookie_TopDepartName(string topdepartName)
        {
            SetCookie("uname4", topdepartName, true);
            this.TopDepartName = topdepartName;
        }

        /// <summary>
        /// SenderName
        /// </summary>
        public void SetCookie_SenderName(string sendername)
        {
            SetCookie("uname5", sendername, true);
            this.SenderName = sendername;
        }

        public void SetCookie_SessionID(string SessionID, bool isKeeping)
        {
            // Only the ckey4 cookie is written; unlike the other setters, the SessionID property
            // keeps its earlier value.
            SetCookie_Expires("ckey4", SessionID, isKeeping);
        }

        private void RemoveCookie(string name)
        {
            // Adds an expired cookie of this name to the response; the name stays in the request's
            // cookie collection for the rest of the request.
            HttpContextHelper.HttpContext.Response.Cookies.Delete(name);
        }

        /// <summary>
        /// Deletes every ckey, rkey, skey, ukey and uname cookie that the class writes, but not
        /// oTimeZoneOffset.
        /// </summary>
        private void ClearCookies()
        {
            // 웹
            RemoveCookie("ckey0");
            RemoveCookie("ckey1");
            RemoveCookie("ckey2");
            RemoveCookie("ckey3");
            RemoveCookie("ckey4");
            RemoveCookie("ckey5");


            RemoveCookie("rkey1");
            RemoveCookie("rkey2");
            RemoveCookie("rkey3");
            RemoveCookie("rkey4");

            // 모바일
            RemoveCookie("skey0");
            RemoveCookie("skey1");
            RemoveCookie("skey2");
            RemoveCookie("skey3");

            // 직원
            RemoveCookie("ukey0");
            RemoveCookie("ukey1");
            RemoveCookie("ukey2");
            RemoveCookie("ukey3");

            // 이름
            RemoveCookie("uname1");
            RemoveCookie("uname2");
            RemoveCookie("uname3");
            RemoveCookie("uname4");
            RemoveCookie("uname5");
        }
        #endregion

        /// <summary>
        /// Writes every property to its cookie. Keeping decides the lifetime of the ckey, skey,
        /// ukey and uname cookies, while rkey1 to rkey4 and oTimeZoneOffset are always kept for 14
        /// days. rkey4 stores the isKeeping property, not the Keeping argument, so the two can
        /// differ: with Keeping false and isKeeping "true", the sign-in cookies end with the
        /// browser session while rkey4 says "true" for 14 days.
        /// </summary>
        public void SetResponseCookies(bool Keeping)
        {

            SetCookie("ckey0", DeviceType, Keeping);
            SetCookie("ckey1", UserNo, Keeping);
            SetCookie("ckey2", UserID, Keeping);
            SetCookie("ckey3", FakeKey, Keeping);
            // Because ckey4 goes through SetCookie_Expires, it still expires after
            // AppSettings.Expires minutes when Keeping is false, while the other ckey cookies last
            // until the browser closes.
            SetCookie_Expires("ckey4", SessionID, Keeping);
            SetCookie("ckey5", EmpID, Keeping);

            // The remembered ID, language, company and keep-login flag outlive the browser session
            // whatever Keeping is.
            SetCookie("rkey1", RememberUserID, true);
            SetCookie("rkey2", LanguageCode, true);
            SetCookie("rkey3", CompanyNo, true);
            SetCookie("rkey4", isKeeping, true);

            // 모바일
            SetCookie("skey0", MobileSessionID, Keeping);
            SetCookie("skey1", MobileFakeKey, Keeping);
            SetCookie("skey2", MobileLanguageCode, Keeping);
            SetCookie("skey3", MobileCompanyNo, Keeping);

            // Timezone
            SetCookie("oTimeZoneOffset", TimeZoneOffset, true);

            // 직원
            SetCookie("ukey0", BelongNo, Keeping);
            SetCookie("ukey1", DepartNo, Keeping);
            SetCookie("ukey2", PositionNo, Keeping);
            SetCookie("ukey3", DutyNo, Keeping);

            // 이름
            SetCookie("uname1", DepartName, Keeping);
            SetCookie("uname2", PositionName, Keeping);
            SetCookie("uname3", DutyName, Keeping);
            SetCookie("uname4", TopDepartName, Keeping);
            SetCookie("uname5", SenderName, Keeping);
        }
    }
}
