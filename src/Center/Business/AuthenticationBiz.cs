/*
 * Turns rows from AuthenticationDac into session, login-result, OTP and failed-login objects, and
 * checks passwords against stored values. Each method creates its own AuthenticationDac, so the
 * class keeps no state between calls. Session methods map a returned DataRow to a MobileSession or
 * PCSession and return null when no row comes back. Login checks choose their lookup by
 * AppSettings.Company: for three specific values the row carries a pwdcompare result, and
 * otherwise the stored Password is compared here against the raw input and four digests from the
 * Get_SHA* methods. OTP checks read the user's stored number and test both the match and the
 * expiry.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data;
using System.IO;
using System.Text;
using System.Security.Cryptography;


using WelmeVex.Platform.Common;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Logging;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Organization.Business;
using WelmeVex.Platform.Configuration;

namespace WelmeVex.Platform.Center.Business
{
    /// <summary>
    /// 로그인에 대한 전반적인 비즈니스를 담당한다.
    /// </summary>
    public class AuthenticationBiz : BaseBiz
    {
        /// <summary>
        /// SessionID로 모바일 세션정보를 구한다.
        /// </summary>
        /// <param name="sessionId">사용자의 SessionID</param>
        /// <returns>null(실패), !null(세션정보)</returns>
        public MobileSession GetMobileSession(string sessionId)
        {
            // A new data-access object is made on every call; nothing is cached on the instance.
            AuthenticationDac cldacAut = new AuthenticationDac();

            DataRow data = cldacAut.GetMobileSession(sessionId);

            // The casts below expect SessionNo and DeviceNo as long and UserNo as int; a column of
            // any other type, or DBNull, throws InvalidCastException.
            if (data == null)
            {
                return null;
            }
            else
            {
                // SessionID is echoed from the argument rather than read from the row.
                return new MobileSession()
                {
                    SessionNo = (long)data["SessionNo"],
                    UserNo = (int)data["UserNo"],
                    SessionID = sessionId,
                    DeviceNo = (long)data["DeviceNo"],
                };
            }
        }
        /// <summary>
        /// 사용자번호 정보로 세션등록.
        /// </summary>
        /// <param name="session">세션정보</param>
        /// <returns>null(실패), !null(사용자번호정보로 세션등록)</returns>
        public MobileSession InsertMobileSession(MobileSession session)
        {
            DataAccess.AuthenticationDac cldacAut = new DataAccess.AuthenticationDac();

            // Only UserNo and DeviceNo are sent; the session number and session ID are produced by
            // the data layer and read back from the returned row.
            DataRow data = cldacAut.InsertMobileSession(session.UserNo, session.DeviceNo);

            if (data == null)
            {
                return null;
            }
            else
            {
                // UserNo and DeviceNo come from the input, while SessionNo and SessionID come from
                // the row, so any SessionID the caller set is not used here.
                return new MobileSession()
                {
                    SessionNo = (long)data["SessionNo"],
                    UserNo = session.UserNo,
                    SessionID = (string)data["SessionID"],
                    DeviceNo = session.DeviceNo

                };
            }
        }
        /// <summary>
        /// 사용자번호 정보로 세션을 등록.
        /// </summary>
        /// <param name="session">세션정보</param>
        public long InsertMobileSession_All(MobileSession session)
        {
            AuthenticationDac cldacAut = new AuthenticationDac();

            // Unlike InsertMobileSession, the caller supplies the SessionID, and the long returned
            // by the data layer is passed straight through.
            return cldacAut.InsertMobileSession_All(session.UserNo, session.SessionID, session.DeviceNo);
        }
        /// <summary>
        /// 세션ID로 세션을 삭제.
        /// </summary>
        /// <param name="sessionId">삭제할 세션ID</param>
        /// <returns>성공여부(true/false)</returns>
        public bool DeleteMobileSession(string sessionId)
        {
            AuthenticationDac cldacAut = new AuthenticationDac();
            // The result is the data layer's own success flag; no lookup runs first.
            return cldacAut.DeleteMobileSession(sessionId);
        }

        /// <summary>
        /// 세션ID로 PC세션정보를 찾는다.
        /// </summary>
        /// <param name="sessionId">세션ID</param>
        /// <returns>null(실패), !null(세션정보)</returns>
        public PCSession GetPCSession(string sessionId)
        {
            AuthenticationDac cldacAut = new AuthenticationDac();
            // Same mapping as GetMobileSession without DeviceNo, since PCSession is built with no
            // device.
            DataRow data = cldacAut.GetPCSession(sessionId);

            if (data == null)
            {
                return null;
            }
            else
            {
                return new PCSession()
                {
                    SessionNo = (long)data["SessionNo"],
                    UserNo = (int)data["UserNo"],
                    SessionID = sessionId
                };
            }
        }
        /// <summary>
        /// 세션정보를 이용해 등록
        /// </summary>
        /// <param name="session">등록할 세션정보</param>
        /// <returns>null(실패), !null(세션정보)</returns>
        public PCSession InsertPCSession(PCSession session)
        {
            DataAccess.AuthenticationDac cldacAut = new DataAccess.AuthenticationDac();

            // Only UserNo is sent; SessionNo and SessionID come back in the row.
            DataRow data = cldacAut.InsertPCSession(session.UserNo);

            if (data == null)
            {
                return null;
            }
            else
            {
                return new PCSession()
                {
                    SessionNo = (long)data["SessionNo"],
                    UserNo = session.UserNo,
                    SessionID = (string)data["SessionID"]
                };
            }
        }

        /// <summary>
        /// 세션정보를 이용해 등록.
        /// </summary>
        /// <param name="session">등록할 세션정보</param>
        public long InsertPCSession_All(PCSession session)
        {
            AuthenticationDac cldacAut = new AuthenticationDac();
            // The caller's SessionID is stored as given, and the returned long comes straight from
            // the data layer.
            return cldacAut.InsertPCSession_All(session.UserNo, session.SessionID);
        }

        /// <summary>
        /// 세션ID로 PC세션을 삭제.
        /// </summary>
        /// <param name="sessionId">삭제할 세션ID</param>
        /// <returns>성공여부(true/false)</returns>
        public bool DeletePCSession(string sessionId)
        {
            AuthenticationDac cldacAut = new AuthenticationDac();

            return cldacAut.DeletePCSession(sessionId);
        }


        /// <summary>
        /// Hashes the UTF-8 bytes of str with SHA-512 and returns Base64, so 64 digest bytes become
        /// an 88-character string. The USE_SHA256 setting gates this SHA-512 method as well: when
        /// it is false the input comes back unchanged, so every digest comparison in the login
        /// checks becomes plain equality.
        /// </summary>
        public string Get_SHA512(string str)
        {
            // A new ConfigurationBiz is built on each call to read USE_SHA256.
            ConfigurationBiz config = new ConfigurationBiz(new UserInfoHelper());
            if (config.USE_SHA256)
            {
                byte[] hashValue = null;
                try
                {
                    using (SHA512 sha512Hash = SHA512.Create())
                    {
                        // Null or empty input yields "" rather than a digest of zero bytes; the
                        // check sits inside the using block, so the hasher is still disposed.
                        if (str is null || str.Length == 0)
                        {
                            return "";
                        }

                        byte[] bytes = Encoding.UTF8.GetBytes(str);
                        hashValue = sha512Hash.ComputeHash(bytes);
                    }

                    return Convert.ToBase64String(hashValue);
                }
                catch (Exception ex)
                {
                    // Any failure is logged and reported as "", which matches only an empty stored
                    // Password.
                    LogHelper.ExceptionLog(ex);
                    return "";
                }
            }
            else
            {
                return str;
            }

        }

        /// <summary>
        /// Same flow as Get_SHA512 but with SHA-256: 32 digest bytes give a 44-character Base64
        /// string.
        /// </summary>
        public string Get_SHA256(string str)
        {
            ConfigurationBiz config = new ConfigurationBiz(new UserInfoHelper());
            if (config.USE_SHA256)
            {
                byte[] hashValue = null;
                try
                {
                    using (SHA256 sha256Hash = SHA256.Create())
                    {
                        if (str is null || str.Length == 0)
                        {
                            return "";
                        }
                        byte[] bytes = Encoding.UTF8.GetBytes(str);
                        hashValue = sha256Hash.ComputeHash(bytes);
                    }
                    return Convert.ToBase64String(hashValue);
                }
                catch (Exception ex)
                {
                    LogHelper.ExceptionLog(ex);
                    return "";
                }
            }
            else
            {
                return str;
            }

        }

        /// <summary>
        /// Same as Get_SHA512 but encoded as lowercase hex with no separators, so 64 bytes give 128
        /// characters.
        /// </summary>
        public string Get_SHA512_Bit(string str)
        {
            ConfigurationBiz config = new ConfigurationBiz(new UserInfoHelper());
            if (config.USE_SHA256)
            {
                byte[] hashValue = null;
                try
                {
                    using (SHA512 sha512Hash = SHA512.Create())
                    {
                        if (str is null || str.Length == 0)
                        {
                            return "";
                        }

                        byte[] bytes = Encoding.UTF8.GetBytes(str);
                        hashValue = sha512Hash.ComputeHash(bytes);
                    }
                    // BitConverter yields text like "AB-01"; lowering it and removing the dashes
                    // turns that into "ab01".
                    return BitConverter.ToString(hashValue).ToLower().Replace("-", "");
                }
                catch (Exception ex)
                {
                    LogHelper.ExceptionLog(ex);
                    return "";
                }
            }
            else
            {
                return str;
            }

        }


        /// <summary>
        /// SHA-256 digest as lowercase hex: 32 bytes give 64 characters.
        /// </summary>
        public string Get_SHA256_Bit(string str)
        {
            ConfigurationBiz config = new ConfigurationBiz(new UserInfoHelper());
            if (config.USE_SHA256)
            {
                byte[] hashValue = null;
                try
                {
                    using (SHA256 sha256Hash = SHA256.Create())
                    {
                        if (str is null || str.Length == 0)
                        {
                            return "";
                        }
                        byte[] bytes = Encoding.UTF8.GetBytes(str);
                        hashValue = sha256Hash.ComputeHash(bytes);
                    }
                    return BitConverter.ToString(hashValue).ToLower().Replace("-", "");
                }
                catch (Exception ex)
                {
                    LogHelper.ExceptionLog(ex);
                    return "";
                }
            }
            else
            {
                return str;
            }

        }



        /// <summary>
        /// Returns the stored Password column for userID, passing 0 as the user number, or an empty
        /// string when no row is found; a DBNull Password also becomes "" through ToString.
        /// </summary>
        public string GetLoginPassword(String userID)
        {
            string cpassword = string.Empty;
            AuthenticationDac cldacAut = new AuthenticationDac();
            System.Data.DataRow userInfo = cldacAut.GetAuthUserInfo(0, userID);

            if (userInfo != null)
            {
                cpassword = userInfo["Password"].ToString();
            }
            return cpassword;

        }

        /// <summary>
        /// Confirms an account without comparing passwords: any enabled user that is found gets
        /// Complete. For the three company values the password is passed to GetAuthUserInfo_EmpId;
        /// elsewhere it is not used at all.
        /// </summary>
        public LoginConfirmResult GetLoginConfirmResult_HotKey(string userID, string password)
        {
            LoginConfirmResult result = null;
            AuthenticationDac cldacAut = new AuthenticationDac();
            System.Data.DataRow dataAut;

            // These three Company values look the user up by employee ID through a call that also
            // receives the password.
            if (AppSettings.Company == "pelrizo" || AppSettings.Company == "zalbefen" || AppSettings.Company == "solsafen")
            {
                dataAut = cldacAut.GetAuthUserInfo_EmpId(userID, password);
            }
            else
            {
                dataAut = cldacAut.GetAuthUserInfo(0, userID);
            }

            if (dataAut == null)
            {
                //없는사용자
                result = new LoginConfirmResult()
                {
                    ConfirmResult = ConfirmResult.NoUserID,
                    UserNo = 0,
                    UserID = ""
                };
            }
            else if ((bool)dataAut["Enabled"])
            {//퇴사자는 접속X
                // For those companies the result takes UserID from the row, since the input was an
                // employee ID; otherwise the input ID is echoed.
                if (AppSettings.Company == "pelrizo" || AppSettings.Company == "zalbefen" || AppSettings.Company == "solsafen")
                {
                    result = new LoginConfirmResult()
                    {
                        ConfirmResult = ConfirmResult.Complete,
                        UserNo = (int)dataAut["UserNo"],
                        UserID = (string)dataAut["UserID"]
                    };
                }
                else
                {
                    result = new LoginConfirmResult()
                    {
                        ConfirmResult = ConfirmResult.Complete,
                        UserNo = (int)dataAut["UserNo"],
                        UserID = userID
                    };
                }
            }
            else
            {//비활성화된 사용자
                // A disabled account reports LeaveUser with UserNo 0 and an empty UserID.
                result = new LoginConfirmResult()
                {
                    ConfirmResult = ConfirmResult.LeaveUser,
                    UserNo = 0,
                    UserID = ""
                };
            }
            return result;
        }

        /// <summary>
        /// Outcomes are checked in this order: no row gives NoUserID, a disabled row gives
        /// LeaveUser with UserNo 0, and then the password decides between Complete and
        /// PasswordMust. PasswordMust still carries the real UserNo and the row's UserID.
        /// </summary>
        public LoginConfirmResult GetLoginConfirmResult(string userID, string password)
        {
            LoginConfirmResult result = null;
            AuthenticationDac cldacAut = new AuthenticationDac();
            System.Data.DataRow dataAut;

            if (AppSettings.Company == "pelrizo" || AppSettings.Company == "zalbefen" || AppSettings.Company == "solsafen")
            {
                dataAut = cldacAut.GetAuthUserInfo_EmpId(userID, password);
            }
            else
            {
                dataAut = cldacAut.GetAuthUserInfo(0, userID);
            }

            // The digests start empty so they are defined on every branch, although only the
            // non-company branch fills them.
            string password_SHA256, password_SHA256_Bit, password_SHA512, password_SHA512_Bit, cPassword;
            password_SHA256 = string.Empty;
            password_SHA256_Bit = string.Empty;
            password_SHA512 = string.Empty;
            password_SHA512_Bit = string.Empty;
            cPassword = string.Empty;

            if (dataAut == null)
            {
                //없는사용자
                result = new LoginConfirmResult()
                {
                    ConfirmResult = ConfirmResult.NoUserID,
                    UserNo = 0,
                    UserID = ""
                };
            }
            else if ((bool)dataAut["Enabled"])
            {//퇴사자는 접속X
                if (AppSettings.Company == "pelrizo" || AppSettings.Company == "zalbefen" || AppSettings.Company == "solsafen")
                {
                    // For these companies the row's pwdcompare column decides, and only the value
                    // 1 counts as a match.
                    if ((int)dataAut["pwdcompare"] == 1)
                    {
                        //패스워드가 일치 
                        result = new LoginConfirmResult()
                        {
                            ConfirmResult = ConfirmResult.Complete,
                            UserNo = (int)dataAut["UserNo"],
                            UserID = (string)dataAut["UserID"]
                        };
                    }
                    else
                    {
                        //패스워드가 다름 
                        result = new LoginConfirmResult()
                        {
                            ConfirmResult = ConfirmResult.PasswordMust,
                            UserNo = (int)dataAut["UserNo"],
                            UserID = (string)dataAut["UserID"]
                        };
                    }

                }
                else
                {

                    // A DBNull in Password turns into "" through ToString.
                    cPassword = dataAut["Password"].ToString();
                    // All four encodings are computed so that one stored value can be matched in
                    // whichever form it was saved.
                    password_SHA256 = Get_SHA256(password);
                    password_SHA256_Bit = Get_SHA256_Bit(password);
                    password_SHA512 = Get_SHA512(password);
                    password_SHA512_Bit = Get_SHA512_Bit(password);

                    // Accepts a stored value equal to the raw input or to any digest form. With
                    // USE_SHA256 on, a stored 128-character lowercase hex value matches
                    // password_SHA512_Bit, and uppercase SHA-512 hex matches only through the
                    // ToLower comparisons, which exist for the SHA-512 forms but not the SHA-256
                    // ones. With the setting off, every digest equals the input.
                    if (cPassword == password || cPassword == password_SHA256 || cPassword == password_SHA256_Bit
                        || cPassword == password_SHA512 || cPassword == password_SHA512_Bit
                        || cPassword.ToLower() == password_SHA512.ToLower() || cPassword.ToLower() == password_SHA512_Bit.ToLower()
                        ) //12345, SHA256 가입자들
                    {
                        //패스워드가 일치 
                        result = new LoginConfirmResult()
                        {
                            ConfirmResult = ConfirmResult.Complete,
                            UserNo = (int)dataAut["UserNo"],
                            UserID = userID
                        };
                    }
                    else
                    {
                        //패스워드가 다름 
                        result = new LoginConfirmResult()
                        {
                            ConfirmResult = ConfirmResult.PasswordMust,
                            UserNo = (int)dataAut["UserNo"],
                            UserID = (string)dataAut["UserID"]
                        };
                    }
                }



            }
            else
            {//비활성화된 사용자
                result = new LoginConfirmResult()
                {
                    ConfirmResult = ConfirmResult.LeaveUser,
                    UserNo = 0,
                    UserID = ""
                };
            }
            return result;
        }

        /// <summary>
        /// Same checks as GetLoginConfirmResult, but the disabled check comes before the company
        /// split and keeps the real UserNo, and every result echoes the input userID instead of the
        /// row's.
        /// </summary>
        public LoginConfirmResult GetMobileLoginConfirmResult(string userID, string password)
        {
            LoginConfirmResult result = null;
            AuthenticationDac cldacAut = new AuthenticationDac();
            System.Data.DataRow dataAut;

            if (AppSettings.Company == "pelrizo" || AppSettings.Company == "zalbefen" || AppSettings.Company == "solsafen")
            {
                dataAut = cldacAut.GetAuthUserInfo_EmpId(userID, password);
            }
            else
            {
                dataAut = cldacAut.GetAuthUserInfo(0, userID);
            }


            string password_SHA256, password_SHA256_Bit, password_SHA512, password_SHA512_Bit, cPassword;
            password_SHA256 = string.Empty;
            password_SHA256_Bit = string.Empty;
            password_SHA512 = string.Empty;
            password_SHA512_Bit = string.Empty;
            cPassword = string.Empty;

            if (dataAut == null)
            {
                //없는사용자
                result = new LoginConfirmResult()
                {
                    ConfirmResult = ConfirmResult.NoUserID,
                    UserNo = 0,
                    UserID = ""
                };
            }
            else if ((bool)dataAut["Enabled"] == false)
            {//퇴사자는 접속X
                // Unlike the PC check, LeaveUser here carries the real UserNo.
                result = new LoginConfirmResult()
                {
                    ConfirmResult = ConfirmResult.LeaveUser,
                    UserNo = (int)dataAut["UserNo"],
                    UserID = userID
                };
            }
            else if (AppSettings.Company == "pelrizo" || AppSettings.Company == "zalbefen" || AppSettings.Company == "solsafen")
            {
                // pwdcompare equal to 1 means a match; the result echoes the input ID even for the
                // three companies.
                if ((int)dataAut["pwdcompare"] == 1)
                {
                    //패스워드가 일치 
                    result = new LoginConfirmResult()
                    {
                        ConfirmResult = ConfirmResult.Complete,
                        UserNo = (int)dataAut["UserNo"],
                        UserID = userID
                    };
                }
                else
                {
                    //패스워드가 다름 
                    result = new LoginConfirmResult()
                    {
                        ConfirmResult = ConfirmResult.PasswordMust,
                        UserNo = (int)dataAut["UserNo"],
                        UserID = userID
                    };
                }
            }
            else
            {

                // The password comparison is the same as in GetLoginConfirmResult's non-company
                // branch.
                cPassword = dataAut["Password"].ToString();

                password_SHA256 = Get_SHA256(password);
                password_SHA256_Bit = Get_SHA256_Bit(password);
                password_SHA512 = Get_SHA512(password);
                password_SHA512_Bit = Get_SHA512_Bit(password);

                if (cPassword == password || cPassword == password_SHA256 || cPassword == password_SHA256_Bit
                        || cPassword == password_SHA512 || cPassword == password_SHA512_Bit
                        || cPassword.ToLower() == password_SHA512.ToLower() || cPassword.ToLower() == password_SHA512_Bit.ToLower()
                        ) //12345, SHA256 가입자들
                {
                    //패스워드가 일치 
                    result = new LoginConfirmResult()
                    {
                        ConfirmResult = ConfirmResult.Complete,
                        UserNo = (int)dataAut["UserNo"],
                        UserID = userID
                    };
                }
                else
                {
                    //패스워드가 다름 
                    result = new LoginConfirmResult()
                    {
                        ConfirmResult = ConfirmResult.PasswordMust,
                        UserNo = (int)dataAut["UserNo"],
                        UserID = userID
                    };
                }
            }
            return result;
        }

        /// <summary>
        /// Removes mobile session info by user number and maps the data layer's boolean to Complete
        /// or Error; no other field of the result is set here.
        /// </summary>
        public LogoutConfirmResult GetMobileLogoutConfirmResult(int userNo)
        {
            LogoutConfirmResult result = new LogoutConfirmResult();
            AuthenticationDac cldacAut = new AuthenticationDac();

            if (cldacAut.DeleteMobileSessionInfo(userNo))
            {
                result.confirmResult = ConfirmResult.Complete;
            }
            else
            {
                result.confirmResult = ConfirmResult.Error;
            }

            return result;
        }

        /// <summary>
        /// Resolves a user by employee ID with no password at all; enabled rows give Complete, and
        /// disabled rows give LeaveUser with their UserNo and UserID.
        /// </summary>
        public LoginConfirmResult GetLoginConfirmResult_empID(string empID)
        {
            LoginConfirmResult result = null;
            AuthenticationDac cldacAut = new AuthenticationDac();

            System.Data.DataRow dataAut = cldacAut.Center_UserInfo_EmpId(empID);

            if (dataAut == null)
            {
                //없는사용자
                result = new LoginConfirmResult()
                {
                    ConfirmResult = ConfirmResult.NoUserID,
                    UserNo = 0,
                    UserID = ""
                };
            }
            else if ((bool)dataAut["Enabled"] == false)
            {//퇴사자는 접속X
                result = new LoginConfirmResult()
                {
                    ConfirmResult = ConfirmResult.LeaveUser,
                    UserNo = (int)dataAut["UserNo"],
                    UserID = (string)dataAut["UserID"]
                };
            }
            else
            {
                result = new LoginConfirmResult()
                {
                    ConfirmResult = ConfirmResult.Complete,
                    UserNo = (int)dataAut["UserNo"],
                    UserID = (string)dataAut["UserID"]
                };

            }
            return result;
        }

        /// <summary>
        /// OTP 번호를 등록한다.
        /// </summary>
        /// <param name="otpNumber">등록할 정보</param>
        /// <returns>null(실패), !null(등록한 정보.OTPNumber)</returns>
        public OTPNumber InsertOTPNumber(OTPNumber otpNumber)
        {
            // Only user, device and expiration go to the data layer; the Number in the result
            // comes from the returned row.
            DataRow data = new AuthenticationDac().InsertOTPNumber(otpNumber.UserNo, otpNumber.DeviceNo, otpNumber.ExpirationTime);

            if (data == null)
            {
                return null;
            }

            return new OTPNumber((int)data["UserNo"], (long)data["DeviceNo"], (string)data["Number"], (DateTime)data["ExpirationTime"]);
        }

        /// <summary>
        /// 사용자정보로 OPT 번호 정보를 구한다.
        /// </summary>
        /// <param name="userNo">사용자번호</param>
        /// <returns>null(실패), !null(OPT 번호 정보)</returns>
        public OTPNumber GetOTPNumber(int userNo)
        {
            DataRow data = new AuthenticationDac().GetOTPNumber(userNo);

            if (data == null)
            {
                return null;
            }

            return new OTPNumber((int)data["UserNo"], (long)data["DeviceNo"], (string)data["Number"], (DateTime)data["ExpirationTime"]);
        }

        /// <summary>
        /// OTP 번호로 인증을 완료하였는지 확인한다.
        /// </summary>
        /// <param name="userNo">사용자번호</param>
        /// <param name="number">번호</param>
        /// <returns>인증여부(true/false)</returns>
        public bool GetOTPAuthenticationWhether(int userNo, string number)
        {
            // A code is valid only when all three checks pass: a stored record exists, Number
            // matches exactly (case-sensitive), and the current time is not past ExpirationTime.
            OTPNumber otpNumber = GetOTPNumber(userNo);

            DateTime now = DateTime.Now;

            if (otpNumber == null)
            {
                return false;
            }
            if (otpNumber.Number != number)
            {
                return false;
            }
            // The comparison is strictly greater, so a code checked at exactly its ExpirationTime
            // is accepted: an expiry of 10:05:00 passes at 10:05:00 and fails at 10:05:01.
            // DateTime.Now is local time, so the comparison assumes ExpirationTime is local too.
            if (now > otpNumber.ExpirationTime)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// OTP 인증을 체크를 제외할 사용자 데이터 가져오기 
        /// </summary>
        /// <returns>제외 사용자 목록</returns>
        public ReadOnlyCollection<ExclusionUserForOTP> GetExclusionUsersForOTP()
        {
            // Every exclusion row is mapped with direct casts, so each listed column must be
            // non-null and of the cast type.
            DataTable data = new AuthenticationDac().GetExclusionUsersForOTP();

            List<ExclusionUserForOTP> exclusionUsersForOTP = new List<ExclusionUserForOTP>();
            foreach (DataRow row in data.Rows)
            {
                exclusionUsersForOTP.Add(new ExclusionUserForOTP()
                {
                    ExclusionNo = (long)row["ExclusionNo"],
                    UserNo = (int)row["UserNo"],
                    DepartNo = (int)row["DepartNo"],
                    StartDate = (DateTime)row["StartDate"],
                    EndDate = (DateTime)row["EndDate"],
                    Allow = (bool)row["Allow"],
                    SortNo = (int)row["SortNo"],
                    UserName = (string)row["UserName"],
                    UserName_EN = (string)row["UserName_EN"],
                    DepartName = (string)row["DepartName"],
                    DepartName_EN = (string)row["DepartName_EN"],
                });
            }

            return new ReadOnlyCollection<ExclusionUserForOTP>(exclusionUsersForOTP);
        }
        /*
         * OTP 인증을 체크를 제외시킬 사용자의 OTP 체크여부 반환
         * int userNo, 사용자 번호
         * return boolean : true인경우 otp 인증 체크를 통과 시키고, false인 경우 인증을 체크
         */
        public bool GetExclusionUserWhether(int userNo)
        {
            //사용자 정보 가져오기
            int[] deptNoArr = new UserBiz().GetUser(userNo).Belongs.Select(t => t.DepartNo).ToArray();

            // Entries are checked in list order, and the first one naming this user or any of the
            // user's departments decides by its Allow flag. For example, a department entry with
            // Allow true listed before a user entry with Allow false lets the user skip OTP. No
            // match returns false, so the OTP check applies.
            ReadOnlyCollection<ExclusionUserForOTP> exclusionUsers = GetExclusionUsersForOTP();

            foreach (ExclusionUserForOTP u in exclusionUsers)
            {
                if (u.UserNo == userNo)
                {
                    return u.Allow;
                }
                if (deptNoArr.Contains(u.DepartNo))
                {
                    return u.Allow;
                }
            }

            return false;
        }

        /// <summary>
        /// 사용자의 로그인 실패 횟수 확인
        /// </summary>
        /// <param name="userID">사용자ID</param>
        /// <param name="userNo">사용자번호</param>
        /// <returns>로그인 시도 실패 횟수를 반환</returns>
        public int Center_GetUserFailedLoginCount(string userID, int userNo)
        {
            AuthenticationDac cldacAut = new AuthenticationDac();

            return cldacAut.Center_GetUserFailedLoginCount(userID, userNo);
        }

        /// <summary>
        /// 사용자의 로그인 실패 횟수 갱신
        /// </summary>
        /// <param name="userID">사용자ID</param>
        /// <param name="userNo">사용자번호</param>
        /// <param name="failedLoginCount">로그인 실패 횟수</param>
        /// <returns>수정성공여부</returns>
        public bool Center_UpdateUserFailedLogin(string userID, int userNo, int failedLoginCount)
        {
            AuthenticationDac cldacAut = new AuthenticationDac();

            return cldacAut.Center_UpdateUserFailedLogin(userID, userNo, failedLoginCount);
        }

        /// <summary>
        /// 사용자의 로그인 실패의 정보 확인
        /// </summary>
        /// <returns>로그인 시도 실패 스키마 리스트</returns>
        public ReadOnlyCollection<LoginFailed> Center_GetUserFailedLoginList()
        {
            AuthenticationDac cldacAut = new AuthenticationDac();

            DataTable dtAut = cldacAut.Center_GetUserFailedLoginList();

            List<LoginFailed> dataRtn = new List<LoginFailed>();
            // Convert.ToInt32 accepts any numeric column type, and ToString turns a DBNull UserID
            // or Name into "", unlike the direct casts used elsewhere in this class.
            foreach (DataRow row in dtAut.Rows)
            {
                dataRtn.Add(new LoginFailed()
                {
                    UserNo = Convert.ToInt32(row["UserNo"]),
                    UserID = row["UserID"].ToString(),
                    Name = row["Name"].ToString(),
                    FailedLoginCount = Convert.ToInt32(row["FailedLoginCount"])
                });
            }

            return new ReadOnlyCollection<LoginFailed>(dataRtn);
        }
    }
}
