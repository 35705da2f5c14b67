/*
 * Builds a per-request view of the signed-in user from encrypted cookies and a stored session
 * record, and rewrites those cookies on login, logout and settings changes. The constructor takes
 * a mobile path when a mobile session id cookie is present. Otherwise it decrypts the company
 * number and a per-login key (the session id) with the application key, checks that key against
 * the session row in the database, and then decodes the profile cookies, which are encrypted under
 * that key. Login creates the key, encrypts user and department values with it, sends the cookies
 * and saves the session row, and Logout blanks them and deletes the row. GetCurrent caches one
 * instance per request, so code in the same request shares its state.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Logging;
using WelmeVex.Platform.Utility;
using System;
using System.Collections.Generic;
using System.Data;





namespace WelmeVex.Platform.Authentication
{
    /// <summary>
    /// Holds decoded user data for one request. Apart from SessionID and the Cookie* getters, the
    /// instance methods use the CookieHelper field without a null check.
    /// </summary>
    public class UserInfoHelper
    {
        /// <summary>
        /// Cookie wrapper for the current request, assigned first thing in the constructor. It
        /// stays null only if CookieHelper.GetCurrent throws; in that case the Cookie* properties
        /// and SessionID return empty strings.
        /// </summary>
        private CookieHelper CookieHelper = null;

        /// <summary>
        /// Real user number taken from the session or from Login. The UserNo setter writes here,
        /// and so does the mobile path directly.
        /// </summary>
        private int _UserNo = 0;
        /// <summary>
        /// Override set only by SetVirtualUserNo. Any non-zero value makes UserNo return it instead
        /// of _UserNo, and setting it back to 0 restores the real number.
        /// </summary>
        private int _VirtualUserNo = 0;




        /// <summary>
        /// Set to false at the start of each constructor branch and on its failure paths. It
        /// becomes true only after a user has been matched, either by session row or mobile
        /// session, or after a successful Login. Logout sets it back to false.
        /// </summary>
        public bool IsAvailability { get; private set; }
        /// <summary>
        /// Decrypts the SessionID cookie with the application key to recover the per-login key that
        /// encrypts the user-specific cookies. It returns an empty string when there is no cookie
        /// wrapper or when decryption throws.
        /// </summary>
        public string SessionID
        {
            get
            {
                try
                {
                    if (CookieHelper != null)
                        return Encryption.AesDecrypt(AppSettings.EncryptionKey, CookieHelper.SessionID);
                    else
                        return "";
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }
        /// <summary>
        /// On the multi-site mobile path this is 2, or 5 for an iPhone, iPad or iPod user agent.
        /// The single-site mobile path leaves it at 0. Otherwise it is decrypted from the cookie or
        /// set by Login.
        /// </summary>
        public int DeviceType { get; private set; }
        /// <summary>
        /// Decrypted from the CompanyNo cookie; 0 or -1 makes the constructor skip the session
        /// check. The mobile path sets it to 1 in single-site builds and to the mobile company
        /// cookie in other builds. In multi-site builds it selects the database used by every query
        /// here.
        /// </summary>
        public int CompanyNo { get; private set; }
        public int UserNo
        {
            get
            {
                // Reads prefer the virtual override, but the setter below only changes the real
                // number. So after SetVirtualUserNo(7) and then UserNo = 3, reading UserNo still
                // gives 7.
                if (_VirtualUserNo == 0)
                    return _UserNo;
                else
                    return _VirtualUserNo;
            }
            private set
            {
                _UserNo = value;
            }
        }
        public string UserID { get; private set; }
        public string EmpID { get; private set; }
        /// <summary>
        /// Login stores the user id here when the id is to be remembered, and a fixed placeholder
        /// text otherwise.
        /// </summary>
        public string RememberUserID { get; private set; }
        /// <summary>
        /// Holds text, not a bool. The constructor passes it through Convert.ToBoolean when it
        /// re-writes the session cookie.
        /// </summary>
        public string isKeeping { get; private set; }
        public string LanguageCode { get; private set; }
        /// <summary>
        /// Zone id derived from the cookie's offset in minutes. It falls back to a 540-minute
        /// offset when the cookie is missing or not an integer.
        /// </summary>
        public string TimeZone { get; private set; }
        public int DepartNo { get; private set; }
        public int PositionNo { get; private set; }
        public int DutyNo { get; private set; }
        public string TopDepartName { get; private set; }
        public string DepartName { get; private set; }
        public string SenderName { get; private set; }
        public string PositionName { get; private set; }
        public string DutyName { get; private set; }
        /// <summary>
        /// Parsed as a long in the constructor, matching the type SetBelongToDepartment takes.
        /// </summary>
        public long BelongNo { get; private set; }

        /// <summary>
        /// The Cookie* properties return cookie values exactly as stored, still encrypted where the
        /// cookie is encrypted. Each returns an empty string when no cookie wrapper was obtained.
        /// </summary>
        public string CookieSessionID
        {
            get
            {
                if (CookieHelper != null)
                    return CookieHelper.SessionID;
                else
                    return "";
            }
        }
        public string CookieCompanyNo
        {
            get
            {
                if (CookieHelper != null)
                    return CookieHelper.CompanyNo;
                else
                    return "";
            }
        }
        public string CookieDeviceType
        {
            get
            {
                if (CookieHelper != null)
                    return CookieHelper.DeviceType;
                else
                    return "";
            }
        }
        public string CookieUserNo
        {
            get
            {
                if (CookieHelper != null)
                    return CookieHelper.UserNo;
                else
                    return "";
            }
        }
        public string CookieUserID
        {
            get
            {
                if (CookieHelper != null)
                    return CookieHelper.UserID;
                else
                    return "";
            }
        }
        public string CookieRememberUserID
        {
            get
            {
                if (CookieHelper != null)
                    return CookieHelper.RememberUserID;
                else
                    return "";
            }
        }
        public string CookieisKeeping
        {
            get
            {
                if (CookieHelper != null)
                    return CookieHelper.isKeeping;
                else
                    return "";
            }
        }
        public string CookieLanguageCode
        {
            get
            {
                if (CookieHelper != null)
                    return CookieHelper.LanguageCode;
                else
                    return "";
            }
        }



        /// <summary>
        /// Exceptions raised in the body are logged without a user number and leave IsAvailability
        /// false instead of propagating. The finally block closes the database helper again even
        /// when the try or a catch already did, so CloseConnection can run more than once on a
        /// path.
        /// </summary>
        public UserInfoHelper()
        {
            SqlHelper DB = null;
            string ConnectionString = "";

            try
            {
                CookieHelper = CookieHelper.GetCurrent();

                try
                {
                    // The offset cookie is read as minutes; for example, "-300" becomes a TimeSpan
                    // of minus five hours. A missing or non-numeric value makes int.Parse throw,
                    // and the catch substitutes 540.
                    TimeZone = WelmeVex.Platform.Common.TimeZoneHelper.GetTimeZoneId(TimeSpan.FromMinutes(int.Parse(CookieHelper.TimeZoneOffset)));
                }
                catch (Exception)
                {
                    TimeZone = WelmeVex.Platform.Common.TimeZoneHelper.GetTimeZoneId(TimeSpan.FromMinutes(540));
                }

                // This runs before the mobile check. If decryption throws here, the outer catch
                // logs it and neither path runs.
                string SessionID = Encryption.AesDecrypt(AppSettings.EncryptionKey, CookieHelper.SessionID);
                string MobileSessionID = CookieHelper.MobileSessionID;

                // A non-blank mobile session id takes precedence. The desktop cookies are not
                // read, and the constructor returns after this block.
                if (!string.IsNullOrWhiteSpace(MobileSessionID))
                {
                    // Single-site builds query the shared company connection and fix CompanyNo to
                    // 1. Other builds parse the mobile company cookie to choose the database.
                    if (AppSettings.BuildSingleSite)
                    {
                        IsAvailability = false;

                        DB = new SqlHelper(ConnectionStrings.WelmeVex_Company);
                        // Looks up the mobile session by its id. A null row means no match, and
                        // IsAvailability stays false.
                        DB.SetCommand("Center_GetMobileSession", CommandType.StoredProcedure);
                        DB.AddParamWithValue("@SessionID", MobileSessionID);

                        DataRow DR_MobileSession = DB.ExecuteForDataRow();

                        if (DR_MobileSession != null)
                        {
                            // The same helper is reused for the user query, with table 0 supplying
                            // UserID and table 1 DepartNo. An empty table throws
                            // IndexOutOfRangeException, which the outer catch logs.
                            DB.SetCommand("Organization_GetUser", CommandType.StoredProcedure);
                            DB.AddParamWithValue("@UserNo", (int)DR_MobileSession["UserNo"]);
                            DB.AddParamWithValue("@UserID", "");

                            DataSet DS_User = DB.ExecuteForDataSet();
                            DataRow Drow1 = DS_User.Tables[0].Rows[0];
                            DataRow Drow2 = DS_User.Tables[1].Rows[0];

                            // Only company, user number, user id, department number and language
                            // are filled on the mobile paths. Position, duty, the names and
                            // BelongNo keep their defaults.
                            CompanyNo = 1;
                            _UserNo = int.Parse(DR_MobileSession["UserNo"].ToString());
                            UserID = (String)Drow1["UserID"];
                            DepartNo = Convert.ToInt32(Drow2["DepartNo"].ToString());

                            LanguageCode = CookieHelper.MobileLanguageCode;

                            IsAvailability = true;
                        }

                        DB.CloseConnection();
                    }
                    else
                    {
                        IsAvailability = false;

                        // int.Parse throws on a missing or non-numeric cookie, which ends in the
                        // outer catch with IsAvailability false.
                        int mobileCompanyNo = int.Parse(CookieHelper.MobileCompanyNo);

                        DB = new SqlHelper(ConnectionStrings.GetConnectionStringOfCompany(mobileCompanyNo));
                        DB.SetCommand("Center_GetMobileSession", CommandType.StoredProcedure);
                        DB.AddParamWithValue("@SessionID", MobileSessionID);

                        DataRow DR_MobileSession = DB.ExecuteForDataRow();

                        if (DR_MobileSession != null)
                        {
                            DB.SetCommand("Organization_GetUser", CommandType.StoredProcedure);
                            DB.AddParamWithValue("@UserNo", (int)DR_MobileSession["UserNo"]);
                            DB.AddParamWithValue("@UserID", "");

                            DataSet DS_User = DB.ExecuteForDataSet();
                            DataRow Drow1 = DS_User.Tables[0].Rows[0];
                            DataRow Drow2 = DS_User.Tables[1].Rows[0];

                            // The default of 2 is kept for Android and for any agent that matches
                            // none of the tested names. The comparisons ignore case, so "IPHONE"
                            // also gives 5.
                            DeviceType = 2;

                            string UserAgent = (string)HttpContextHelper.HttpContext.Request.Headers["User-Agent"];
                            if (UserAgent.IndexOf("Android", StringComparison.CurrentCultureIgnoreCase) != -1)
                            {
                                DeviceType = 2;
                            }
                            else if (UserAgent.IndexOf("iPhone", StringComparison.CurrentCultureIgnoreCase) != -1 ||
                                UserAgent.IndexOf("iPad", StringComparison.CurrentCultureIgnoreCase) != -1 ||
                                UserAgent.IndexOf("iPod", StringComparison.CurrentCultureIgnoreCase) != -1)
                            {
                                DeviceType = 5;
                            }

                            CompanyNo = mobileCompanyNo;
                            _UserNo = int.Parse(DR_MobileSession["UserNo"].ToString());
                            UserID = (String)Drow1["UserID"];
                            DepartNo = Convert.ToInt32(Drow2["DepartNo"].ToString());

                            LanguageCode = CookieHelper.MobileLanguageCode;

                            IsAvailability = true;
                        }

                        DB.CloseConnection();
                    }

                    // Skips the desktop cookie path; the finally block still runs.
                    return;
                }

                // Each cookie decryption below has its own empty catch, so one unreadable value
                // leaves only that property at its default. A CompanyNo that cannot be read stays
                // 0 and fails the company check further down.
                try
                {
                    CompanyNo = int.Parse(Encryption.AesDecrypt(AppSettings.EncryptionKey, CookieHelper.CompanyNo));
                }
                catch (Exception)
                {
                }

                try
                {
                    RememberUserID = Encryption.AesDecrypt(AppSettings.EncryptionKey, CookieHelper.RememberUserID);
                }
                catch (Exception)
                {
                }

                try
                {
                    isKeeping = Encryption.AesDecrypt(AppSettings.EncryptionKey, CookieHelper.isKeeping);
                    // Re-issues the session cookie with the same key on each request, passing the
                    // keep flag to SetCookie_SessionID. Convert.ToBoolean accepts "True" or
                    // "False" in any case, which is what Login writes via bool.ToString(); other
                    // text throws and skips the re-write.
                    CookieHelper.SetCookie_SessionID(Encryption.AesEncrypt(AppSettings.EncryptionKey, SessionID), Convert.ToBoolean(isKeeping));
                }
                catch (Exception)
                {
                }

                try
                {
                    LanguageCode = Encryption.AesDecrypt(AppSettings.EncryptionKey, CookieHelper.LanguageCode);
                }
                catch (Exception)
                {
                }

                // 0 is the default when the cookie is absent or cannot be decrypted. -1 is also
                // treated as no company, which leaves the instance unavailable.
                if (CompanyNo != 0 && CompanyNo != -1)
                {
                    if (AppSettings.BuildSingleSite)
                    {
                        ConnectionString = ConnectionStrings.WelmeVex_Company;
                    }
                    else
                    {
                        ConnectionString = ConnectionStrings.GetConnectionStringOfCompany(CompanyNo);
                    }

                    DB = new SqlHelper(ConnectionString);
                    DB.SetCommand("Center_GetSessionInfo", CommandType.StoredProcedure);
                    // The session lookup here is by session id, with UserNo 0 and an empty UserID
                    // passed alongside it.
                    DB.AddParamWithValue("@UserNo", 0);
                    DB.AddParamWithValue("@UserID", "");
                    DB.AddParamWithValue("@SessionID", SessionID);

                    DataRow DR_SessionInfo = DB.ExecuteForDataRow();
                    // Closed before the cookie checks, so any later CloseConnection call on this
                    // path is a repeat.
                    DB.CloseConnection();

                    try
                    {
                        // Decrypts with the per-login key rather than the application key,
                        // mirroring how Login encrypts this cookie with the new key. A decryption
                        // or parse failure returns with IsAvailability false, and the finally
                        // block still runs.
                        UserNo = int.Parse(Encryption.AesDecrypt(SessionID, CookieHelper.UserNo));
                    }
                    catch (Exception)
                    {
                        IsAvailability = false;
                        return;
                    }

                    // Reset before the comparison so that a missing session row, or one naming
                    // another user, leaves the instance unavailable. For example, if the cookie
                    // decodes to 42 and the row holds 17, the profile is not loaded.
                    IsAvailability = false;

                    // UserNo reads through the getter, so a non-zero virtual override would take
                    // part in this comparison. The cast requires the row's UserNo column to hold
                    // an int.
                    if (DR_SessionInfo != null && UserNo == (int)DR_SessionInfo["UserNo"])
                    {
                        // DeviceType and UserID sit outside the inner try, so a failure there
                        // reaches the outer catch. The remaining profile values are inside it, and
                        // if any one fails the session is marked unavailable and the error is
                        // logged.
                        DeviceType = int.Parse(Encryption.AesDecrypt(SessionID, CookieHelper.DeviceType));

                        UserID = Encryption.AesDecrypt(SessionID, CookieHelper.UserID);

                        try
                        {
                            EmpID = Encryption.AesDecrypt(SessionID, CookieHelper.EmpID);
                            DepartNo = int.Parse(Encryption.AesDecrypt(SessionID, CookieHelper.DepartNo));
                            PositionNo = int.Parse(Encryption.AesDecrypt(SessionID, CookieHelper.PositionNo));
                            DutyNo = int.Parse(Encryption.AesDecrypt(SessionID, CookieHelper.DutyNo));
                            TopDepartName = Encryption.AesDecrypt(SessionID, CookieHelper.TopDepartName);
                            DepartName = Encryption.AesDecrypt(SessionID, CookieHelper.DepartName);
                            SenderName = Encryption.AesDecrypt(SessionID, CookieHelper.SenderName);
                            PositionName = Encryption.AesDecrypt(SessionID, CookieHelper.PositionName);
                            DutyName = Encryption.AesDecrypt(SessionID, CookieHelper.DutyName);
                            // Written by the department methods as the string form of the BelongNo
                            // column; long.Parse throws if that cookie is blank.
                            BelongNo = long.Parse(Encryption.AesDecrypt(SessionID, CookieHelper.BelongNo));

                            IsAvailability = true;
                        }
                        catch (Exception ex)
                        {
                            // The helper was already closed after the session query, so this
                            // repeats that close.
                            if (DB != null)
                                DB.CloseConnection();

                            IsAvailability = false;

                            LogHelper.ExceptionLog_NoUserNo(ex);
                        }
                    }

                }
                else
                {
                    IsAvailability = false;
                }
            }
            catch (InvalidOperationException ex)
            {
                if (DB != null)
                    DB.CloseConnection();

                IsAvailability = false;

                LogHelper.ExceptionLog_NoUserNo(ex);
            }
            catch (Exception ex)
            {
                if (DB != null)
                    DB.CloseConnection();

                IsAvailability = false;

                LogHelper.ExceptionLog_NoUserNo(ex);
            }
            finally
            {
                if (DB != null)
                    DB.CloseConnection();
            }
        }

        /// <summary>
        /// Caches the instance in HttpContext.Items under a fixed key. The constructor's cookie
        /// decryption and database queries therefore run once per request, and every caller in that
        /// request sees the same object, including changes made by Login or the setters. Outside a
        /// request context a fresh, uncached instance is built on each call.
        /// </summary>
        public static UserInfoHelper GetCurrent()
        {
            if (HttpContextHelper.HttpContext != null)
            {
                IDictionary<object, object> items = HttpContextHelper.HttpContext.Items;

                if (items.ContainsKey("_welmevex_platform_user_info_helper_"))
                    return (UserInfoHelper)items["_welmevex_platform_user_info_helper_"];
                else
                {
                    UserInfoHelper userInfoHelper = new UserInfoHelper();
                    items["_welmevex_platform_user_info_helper_"] = userInfoHelper;

                    return userInfoHelper;
                }
            }
            else
            {
                return new UserInfoHelper();
            }
        }

        /// <summary>
        /// Reads only the language cookie, without building a UserInfoHelper or touching the
        /// database. It returns an empty string if the cookie wrapper or decryption throws.
        /// </summary>
        public static string GetLanguageCode()
        {
            try
            {
                CookieHelper CookieHelper = CookieHelper.GetCurrent();
                return Encryption.AesDecrypt(AppSettings.EncryptionKey, CookieHelper.LanguageCode);
            }
            catch (Exception)
            { }

            return "";
        }

        /// <summary>
        /// Loads a user by number and assigns the department cookie values from table 1's first
        /// row, each encrypted with the given per-login key. It only assigns CookieHelper
        /// properties; Login sends them afterwards through SetResponseCookies. Errors are logged
        /// and swallowed, and values assigned before the failure stay in place.
        /// </summary>
        public void BelongToDepartment(int UserNo, string sessionID, string languageCode)
        {
            SqlHelper DB = null;

            try
            {
                string ConnectionString = "";

                if (AppSettings.BuildSingleSite)
                {
                    ConnectionString = ConnectionStrings.WelmeVex_Company;
                }
                else
                {
                    // In multi-site builds CompanyNo must already be set, because it picks the
                    // database.
                    ConnectionString = ConnectionStrings.GetConnectionStringOfCompany(CompanyNo);
                }

                DB = new SqlHelper(ConnectionString);
                DB.SetCommand("Organization_GetUser", CommandType.StoredProcedure);
                DB.AddParamWithValue("@UserNo", UserNo);
                DB.AddParamWithValue("@UserID", "");

                DataSet DS_User = DB.ExecuteForDataSet();
                // Only the first row of table 1 is read. An empty table throws into the catch
                // before any cookie is assigned.
                DataRow DR_User = DS_User.Tables[1].Rows[0];
                DB.CloseConnection();

                // Encrypted with the same per-login key that the constructor later uses to decrypt
                // these values.
                CookieHelper.BelongNo = Encryption.AesEncrypt(sessionID, DR_User["BelongNo"].ToString());
                CookieHelper.DepartNo = Encryption.AesEncrypt(sessionID, DR_User["DepartNo"].ToString());
                CookieHelper.PositionNo = Encryption.AesEncrypt(sessionID, DR_User["PositionNo"].ToString());
                CookieHelper.DutyNo = Encryption.AesEncrypt(sessionID, DR_User["DutyNo"].ToString());

                // SenderName is filled only for one configured company value and blanked for all
                // others.
                if (AppSettings.Company == "minetra")
                {
                    CookieHelper.SenderName = Encryption.AesEncrypt(sessionID, DR_User["SenderName"].ToString());
                }
                else
                {
                    CookieHelper.SenderName = "";
                }

                // The language match is case-sensitive. "KO" and any unrecognised code, including
                // "en" in lower case, use the unsuffixed columns, while "EN", "CH", "JP" and "VN"
                // use the columns with that suffix.
                if (languageCode == "KO")
                {
                    CookieHelper.DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName"].ToString());
                    CookieHelper.PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName"].ToString());
                    CookieHelper.DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName"].ToString());
                }
                else if (languageCode == "EN")
                {
                    CookieHelper.DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName_EN"].ToString());
                    CookieHelper.PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName_EN"].ToString());
                    CookieHelper.DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName_EN"].ToString());
                }
                else if (languageCode == "CH")
                {
                    CookieHelper.DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName_CH"].ToString());
                    CookieHelper.PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName_CH"].ToString());
                    CookieHelper.DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName_CH"].ToString());
                }
                else if (languageCode == "JP")
                {
                    CookieHelper.DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName_JP"].ToString());
                    CookieHelper.PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName_JP"].ToString());
                    CookieHelper.DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName_JP"].ToString());
                }
                else if (languageCode == "VN")
                {
                    CookieHelper.DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName_VN"].ToString());
                    CookieHelper.PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName_VN"].ToString());
                    CookieHelper.DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName_VN"].ToString());
                }
                else
                {
                    CookieHelper.DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName"].ToString());
                    CookieHelper.PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName"].ToString());
                    CookieHelper.DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName"].ToString());
                }
            }
            catch (Exception ex)
            {
                if (DB != null)
                {
                    DB.CloseConnection();
                    DB = null;
                }

                LogHelper.ExceptionLog_NoUserNo(ex);
            }
        }

        /// <summary>
        /// Works like BelongToDepartment, but looks the user up by employee id through a different
        /// procedure. It also writes TopDepartName and leaves SenderName untouched.
        /// </summary>
        public void BelongToDepartment_EmpId(int UserNo, string empID, string sessionID, string languageCode)
        {
            SqlHelper DB = null;

            try
            {
                string ConnectionString = "";

                if (AppSettings.BuildSingleSite)
                {
                    ConnectionString = ConnectionStrings.WelmeVex_Company;
                }
                else
                {
                    ConnectionString = ConnectionStrings.GetConnectionStringOfCompany(CompanyNo);
                }

                DB = new SqlHelper(ConnectionString);
                DB.SetCommand("Organization_GetUser_Belong_EmpId", CommandType.StoredProcedure);
                DB.AddParamWithValue("@EmpId", empID);

                DataSet DS_User = DB.ExecuteForDataSet();
                // As in BelongToDepartment, only table 1's first row is used, and an empty table
                // throws into the catch.
                DataRow DR_User = DS_User.Tables[1].Rows[0];
                DB.CloseConnection();

                CookieHelper.BelongNo = Encryption.AesEncrypt(sessionID, DR_User["BelongNo"].ToString());
                CookieHelper.DepartNo = Encryption.AesEncrypt(sessionID, DR_User["DepartNo"].ToString());
                CookieHelper.PositionNo = Encryption.AesEncrypt(sessionID, DR_User["PositionNo"].ToString());
                CookieHelper.DutyNo = Encryption.AesEncrypt(sessionID, DR_User["DutyNo"].ToString());
                CookieHelper.TopDepartName = Encryption.AesEncrypt(sessionID, DR_User["TopDepartName"].ToString());

                if (languageCode == "KO")
                {
                    CookieHelper.DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName"].ToString());
                    CookieHelper.PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName"].ToString());
                    CookieHelper.DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName"].ToString());
                }
                else if (languageCode == "EN")
                {
                    CookieHelper.DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName_EN"].ToString());
                    CookieHelper.PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName_EN"].ToString());
                    CookieHelper.DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName_EN"].ToString());
                }
                else if (languageCode == "CH")
                {
                    CookieHelper.DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName_CH"].ToString());
                    CookieHelper.PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName_CH"].ToString());
                    CookieHelper.DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName_CH"].ToString());
                }
                else if (languageCode == "JP")
                {
                    CookieHelper.DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName_JP"].ToString());
                    CookieHelper.PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName_JP"].ToString());
                    CookieHelper.DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName_JP"].ToString());
                }
                else if (languageCode == "VN")
                {
                    CookieHelper.DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName_VN"].ToString());
                    CookieHelper.PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName_VN"].ToString());
                    CookieHelper.DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName_VN"].ToString());
                }
                else
                {
                    CookieHelper.DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName"].ToString());
                    CookieHelper.PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName"].ToString());
                    CookieHelper.DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName"].ToString());
                }
            }
            catch (Exception ex)
            {
                if (DB != null)
                {
                    DB.CloseConnection();
                    DB = null;
                }

                LogHelper.ExceptionLog_NoUserNo(ex);
            }
        }

        /// <summary>
        /// Switches the current user to the membership row for belongNo. It reads the session key
        /// and language from the cookies, encrypts that row's values with the key, and writes each
        /// through a SetCookie_ method. The in-memory DepartNo, names and BelongNo are not updated
        /// here; the next construction decodes the new cookies.
        /// </summary>
        public void SetBelongToDepartment(long belongNo)
        {
            SqlHelper DB = null;

            try
            {
                string ConnectionString = "";
                // Both values use the application key. A decryption failure throws into the catch
                // before any cookie changes.
                string sessionID = Encryption.AesDecrypt(AppSettings.EncryptionKey, CookieHelper.SessionID);
                string languageCode = Encryption.AesDecrypt(AppSettings.EncryptionKey, CookieHelper.LanguageCode);

                if (AppSettings.BuildSingleSite)
                {
                    ConnectionString = ConnectionStrings.WelmeVex_Company;
                }
                else
                {
                    ConnectionString = ConnectionStrings.GetConnectionStringOfCompany(CompanyNo);
                }

                DB = new SqlHelper(ConnectionString);
                DB.SetCommand("Organization_GetBelongUser", CommandType.StoredProcedure);
                DB.AddParamWithValue("@BelongNo", belongNo);

                // A null row makes the first column read throw NullReferenceException, which is
                // caught and logged with no cookie written.
                DataRow DR_User = DB.ExecuteForDataRow();
                DB.CloseConnection();

                string BelongNo = Encryption.AesEncrypt(sessionID, DR_User["BelongNo"].ToString());
                string DepartNo = Encryption.AesEncrypt(sessionID, DR_User["DepartNo"].ToString());
                string PositionNo = Encryption.AesEncrypt(sessionID, DR_User["PositionNo"].ToString());
                string DutyNo = Encryption.AesEncrypt(sessionID, DR_User["DutyNo"].ToString());

                string SenderName = "";
                if (AppSettings.Company == "minetra")
                {
                    SenderName = Encryption.AesEncrypt(sessionID, DR_User["SenderName"].ToString());
                }

                // This is written before any name column is read. If a later column read throws,
                // only this cookie has changed.
                CookieHelper.SetCookie_SenderName(SenderName);

                string DepartName = "", TopDepartName = "", PositionName = "", DutyName = "";
                if (languageCode == "KO")
                {
                    DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName"].ToString());
                    PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName"].ToString());
                    DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName"].ToString());
                }
                else if (languageCode == "EN")
                {
                    DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName_EN"].ToString());
                    PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName_EN"].ToString());
                    DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName_EN"].ToString());
                }
                else if (languageCode == "CH")
                {
                    DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName_CH"].ToString());
                    PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName_CH"].ToString());
                    DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName_CH"].ToString());
                }
                else if (languageCode == "JP")
                {
                    DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName_JP"].ToString());
                    PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName_JP"].ToString());
                    DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName_JP"].ToString());
                }
                else if (languageCode == "VN")
                {
                    DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName_VN"].ToString());
                    PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName_VN"].ToString());
                    DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName_VN"].ToString());
                }
                else
                {
                    DepartName = Encryption.AesEncrypt(sessionID, DR_User["DepartName"].ToString());
                    PositionName = Encryption.AesEncrypt(sessionID, DR_User["PositionName"].ToString());
                    DutyName = Encryption.AesEncrypt(sessionID, DR_User["DutyName"].ToString());
                }

                // TopDepartName is refreshed only for three configured company values; for others
                // the existing cookie is left as it was.
                if (AppSettings.Company == "pelrizo" || AppSettings.Company == "zalbefen" || AppSettings.Company == "solsafen")
                {
                    TopDepartName = Encryption.AesEncrypt(sessionID, DR_User["TopDepartName"].ToString());
                    CookieHelper.SetCookie_TopDepartName(TopDepartName);
                }

                CookieHelper.SetCookie_BelongNo(BelongNo);
                CookieHelper.SetCookie_DepartNo(DepartNo);
                CookieHelper.SetCookie_PositionNo(PositionNo);
                CookieHelper.SetCookie_DutyNo(DutyNo);
                CookieHelper.SetCookie_DepartName(DepartName);
                CookieHelper.SetCookie_PositionName(PositionName);
                CookieHelper.SetCookie_DutyName(DutyName);
            }
            catch (Exception ex)
            {
                if (DB != null)
                {
                    DB.CloseConnection();
                    DB = null;
                }

                LogHelper.ExceptionLog_NoUserNo(ex);
            }
        }

        /// <summary>
        /// Starts a new session under a fresh random key. It encrypts the per-user values with that
        /// key, stores the key itself under the application key in SessionID, fills the department
        /// cookies, sends all cookies, and then records the key in the session table. That row is
        /// what the constructor's session lookup matches on later requests. Any failure is
        /// swallowed and only sets IsAvailability false; if the database write fails, the cookies
        /// have already been sent.
        /// </summary>
        public void Login(int deviceType, int userNo, string userID, string languageCode, bool isRememberId, bool isKeeping, string empID)
        {
            SqlHelper DB = null;

            try
            {
                // The "N" format gives 32 hex digits with no hyphens. The key serves as both the
                // AES key for per-user cookies and the session id stored in the database.
                string key = Guid.NewGuid().ToString("N");

                DeviceType = deviceType;
                // Sets the real user number; an earlier virtual override would still win on reads.
                UserNo = userNo;
                UserID = userID;
                EmpID = empID;
                LanguageCode = languageCode;

                CookieHelper.DeviceType = Encryption.AesEncrypt(key, DeviceType.ToString());
                CookieHelper.UserNo = Encryption.AesEncrypt(key, userNo.ToString());
                CookieHelper.UserID = Encryption.AesEncrypt(key, userID);
                CookieHelper.EmpID = Encryption.AesEncrypt(key, empID);
                // The FakeKey cookie holds a fixed string encrypted with the new key, so its
                // stored value differs on each login.
                CookieHelper.FakeKey = Encryption.AesEncrypt(key, "FC67EA57A2494A6283F2A53394D9954A");
                // The constructor decrypts this cookie first to recover the key, then uses the key
                // for the per-user cookies, so both must come from the same login.
                CookieHelper.SessionID = Encryption.AesEncrypt(AppSettings.EncryptionKey, key);

                if (isRememberId)
                {
                    CookieHelper.RememberUserID = Encryption.AesEncrypt(AppSettings.EncryptionKey, userID);
                }
                else
                {
                    // A fixed placeholder is stored instead of the user id when the id should not
                    // be remembered.
                    CookieHelper.RememberUserID = Encryption.AesEncrypt(AppSettings.EncryptionKey, "__Empty__");
                }

                CookieHelper.isKeeping = Encryption.AesEncrypt(AppSettings.EncryptionKey, isKeeping.ToString());
                CookieHelper.LanguageCode = Encryption.AesEncrypt(AppSettings.EncryptionKey, languageCode);

                // For three configured company values, a non-empty employee id selects the lookup
                // by employee id. In all other cases the lookup is by user number.
                if (AppSettings.Company == "pelrizo" || AppSettings.Company == "zalbefen" || AppSettings.Company == "solsafen")
                {
                    if (EmpID == "")
                    {
                        BelongToDepartment(UserNo, key, languageCode);
                    }
                    else
                    {
                        BelongToDepartment_EmpId(UserNo, EmpID, key, languageCode);
                    }
                }
                else
                {
                    BelongToDepartment(UserNo, key, languageCode);
                }

                // Called after every cookie value is assigned, including the department values
                // from the call above, with the keep flag passed through.
                CookieHelper.SetResponseCookies(isKeeping);

                string ConnectionString = "";
                if (AppSettings.BuildSingleSite)
                {
                    ConnectionString = ConnectionStrings.WelmeVex_Company;
                }
                else
                {
                    // CompanyNo comes from the constructor or from SetCompanyNo and selects the
                    // database in multi-site builds.
                    ConnectionString = ConnectionStrings.GetConnectionStringOfCompany(CompanyNo);
                }

                DB = new SqlHelper(ConnectionString);
                // Stores the plain key with the user. Later requests decrypt SessionID to this
                // same key and look it up.
                DB.SetCommand("Center_SetSessionInfo", CommandType.StoredProcedure);
                DB.AddParamWithValue("@UserNo", UserNo);
                DB.AddParamWithValue("@UserID", UserID);
                DB.AddParamWithValue("@SessionID", key);
                DB.ExecuteQuery();
                DB.CloseConnection();

                IsAvailability = true;
            }
            catch (Exception)
            {
                if (DB != null)
                {
                    DB.CloseConnection();
                    DB = null;
                }

                IsAvailability = false;
            }
        }

        /// <summary>
        /// A shorter login using the same key scheme. It writes no employee id, remember-id or keep
        /// cookies, always looks the department up by user number, and sends the cookies with
        /// keeping set to false. Existing RememberUserID and isKeeping cookie values are not
        /// changed.
        /// </summary>
        public void Login(int deviceType, int userNo, string userID, string languageCode)
        {
            SqlHelper DB = null;

            try
            {
                string key = Guid.NewGuid().ToString("N");

                DeviceType = deviceType;
                UserNo = userNo;
                UserID = userID;
                LanguageCode = languageCode;

                CookieHelper.DeviceType = Encryption.AesEncrypt(key, DeviceType.ToString());
                CookieHelper.UserNo = Encryption.AesEncrypt(key, userNo.ToString());
                CookieHelper.UserID = Encryption.AesEncrypt(key, userID);
                CookieHelper.FakeKey = Encryption.AesEncrypt(key, "FC67EA57A2494A6283F2A53394D9954A");
                CookieHelper.SessionID = Encryption.AesEncrypt(AppSettings.EncryptionKey, key);
                CookieHelper.LanguageCode = Encryption.AesEncrypt(AppSettings.EncryptionKey, languageCode);

                BelongToDepartment(UserNo, key, languageCode);
                CookieHelper.SetResponseCookies(false);

                string ConnectionString = "";
                if (AppSettings.BuildSingleSite)
                {
                    ConnectionString = ConnectionStrings.WelmeVex_Company;
                }
                else
                {
                    ConnectionString = ConnectionStrings.GetConnectionStringOfCompany(CompanyNo);
                }

                DB = new SqlHelper(ConnectionString);
                DB.SetCommand("Center_SetSessionInfo", CommandType.StoredProcedure);
                DB.AddParamWithValue("@UserNo", UserNo);
                DB.AddParamWithValue("@UserID", UserID);
                DB.AddParamWithValue("@SessionID", key);
                DB.ExecuteQuery();
                DB.CloseConnection();

                IsAvailability = true;
            }
            catch (Exception)
            {
                if (DB != null)
                {
                    DB.CloseConnection();
                    DB = null;
                }

                IsAvailability = false;
            }
        }

        /// <summary>
        /// Blanks the per-user cookies and SessionID, sends them, and deletes the session row.
        /// RememberUserID, isKeeping, LanguageCode and CompanyNo are left unchanged in the wrapper.
        /// </summary>
        public void Logout()
        {
            SqlHelper DB = null;

            try
            {
                // Captured before the cookie is blanked, because the SessionID property reads the
                // cookie. It returns the decrypted key, which is the value Login stored in the
                // session table.
                string encrySessionID = SessionID;

                CookieHelper.DeviceType = "";
                CookieHelper.UserNo = "";
                CookieHelper.UserID = "";
                CookieHelper.EmpID = "";
                CookieHelper.DepartNo = "";
                CookieHelper.PositionNo = "";
                CookieHelper.DutyNo = "";
                CookieHelper.TopDepartName = "";
                CookieHelper.DepartName = "";
                CookieHelper.PositionName = "";
                CookieHelper.DutyName = "";
                CookieHelper.BelongNo = "";
                CookieHelper.FakeKey = "";
                CookieHelper.SessionID = "";

                CookieHelper.SetResponseCookies(false);

                string ConnectionString = "";
                if (AppSettings.BuildSingleSite)
                {
                    ConnectionString = ConnectionStrings.WelmeVex_Company;
                }
                else
                {
                    ConnectionString = ConnectionStrings.GetConnectionStringOfCompany(CompanyNo);
                }

                DB = new SqlHelper(ConnectionString);
                DB.SetCommand("Center_DeleteSessionInfo", CommandType.StoredProcedure);
                // Passes UserNo, which gives the virtual override if one is set.
                DB.AddParamWithValue("@UserNo", UserNo);
                DB.AddParamWithValue("@SessionID", encrySessionID);
                DB.ExecuteQuery();
                DB.CloseConnection();

                DeviceType = 0;
                // Clears only the real number; a virtual override set earlier still shows through
                // UserNo.
                UserNo = 0;
                UserID = "";

                IsAvailability = false;
            }
            catch (Exception)
            {
                if (DB != null)
                {
                    DB.CloseConnection();
                    DB = null;
                }
            }
        }

        /// <summary>
        /// There is no try block, so a non-integer offset throws FormatException to the caller
        /// before the cookie is written. The cookie stores the offset unencrypted, as the
        /// constructor reads it.
        /// </summary>
        public void SetTimeZoneOffset(string timeZoneOffset)
        {
            TimeZone = WelmeVex.Platform.Common.TimeZoneHelper.GetTimeZoneId(TimeSpan.FromMinutes(int.Parse(timeZoneOffset)));
            CookieHelper.SetCookie_TimeZoneOffset(timeZoneOffset);
        }

        /// <summary>
        /// Upper-casing means "en" is stored as "EN" and matches the EN branch in the department
        /// methods. A null argument throws.
        /// </summary>
        public void SetLanguageCode(string languageCode)
        {
            LanguageCode = languageCode.ToUpper();
            CookieHelper.SetCookie_LanguageCode(Encryption.AesEncrypt(AppSettings.EncryptionKey, LanguageCode));
        }

        /// <summary>
        /// Updates the property and the encrypted cookie. In multi-site builds with an available
        /// session and a real company number, it also saves the current key in that company's
        /// database, so the constructor's session lookup there succeeds on later requests. Database
        /// errors reach the caller, since there is no try block.
        /// </summary>
        public void SetCompanyNo(int companyNo)
        {
            CompanyNo = companyNo;

            string encryCompanyNo = Encryption.AesEncrypt(AppSettings.EncryptionKey, companyNo.ToString());
            CookieHelper.SetCookie_CompanyNo(encryCompanyNo);

            if (!AppSettings.BuildSingleSite)
            {
                if (IsAvailability && companyNo != 0 && companyNo != -1)
                {
                    var DB = new SqlHelper(ConnectionStrings.GetConnectionStringOfCompany(companyNo));
                    DB.SetCommand("Center_SetSessionInfo", CommandType.StoredProcedure);
                    DB.AddParamWithValue("@UserNo", UserNo);
                    DB.AddParamWithValue("@UserID", UserID);
                    DB.AddParamWithValue("@SessionID", SessionID);
                    DB.ExecuteQuery();
                    DB.CloseConnection();
                }
            }
        }

        public void SetUserNo(int userNo)
        {
            UserNo = userNo;
            // UserNo is read back through the getter, so with a virtual override active the cookie
            // receives the override rather than userNo. The session row is not updated, so a
            // number that differs from that row fails the constructor's match on the next request.
            CookieHelper.SetCookie_UserNo(Encryption.AesEncrypt(SessionID, UserNo.ToString()));
        }

        /// <summary>
        /// Changes only this instance's reads of UserNo; no cookie or database value changes.
        /// Through GetCurrent the override therefore lasts for the rest of the request only.
        /// </summary>
        public void SetVirtualUserNo(int userNo)
        {
            _VirtualUserNo = userNo;
        }
    }
}
