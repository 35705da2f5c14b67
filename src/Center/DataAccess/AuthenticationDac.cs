/*
 * Stores and looks up login data through stored procedures, one per method: user lookups by number
 * and ID or by employee number, PC and mobile session rows, one-time-password records, and
 * failed-login counters. Each method opens a fresh SqlHelper on BaseDac's connection string, binds
 * named parameters, runs one command and closes the connection, so calls are independent and may
 * come in any order. Results come back in four shapes: a single DataRow, a DataTable, a scalar
 * converted to a number, or a bool that is false only when the helper's integer result is zero.
 * Sessions can be created either from the user number alone or with a session ID the caller
 * supplies.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data;
using System;
using System.Data;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class AuthenticationDac : BaseDac
    {
        public DataRow GetAuthUserInfo(int userNo, string userID)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_GetAuthUserInfo", CommandType.StoredProcedure);
            helper.AddParamWithValue("@UserNo", userNo);
            helper.AddParamWithValue("@UserID", userID);
            DataRow row = helper.ExecuteForDataRow();
            helper.CloseConnection();
            return row;

        }
        /// <summary>
        /// EmpId로 유저 조회 (사원번호 로그인)
        /// </summary>
        /// <param name="EmpId"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public DataRow GetAuthUserInfo_EmpId(string EmpId, string password)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_GetAuthUserInfo_EmpId", CommandType.StoredProcedure);
            helper.AddParamWithValue("@EmpId", EmpId);
            // The password is passed through exactly as given. This method does no hashing or
            // comparison, so whatever matching happens is done in Center_GetAuthUserInfo_EmpId.
            helper.AddParamWithValue("@Password", password);
            DataRow row = helper.ExecuteForDataRow();
            helper.CloseConnection();
            return row;

        }

        /// <summary>
        /// 유저조회 EmpId로 조회
        /// </summary>
        /// <param name="EmpId"></param>
        /// <returns></returns>
        public DataRow Center_UserInfo_EmpId(string EmpId)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_UserInfo_EmpId", CommandType.StoredProcedure);
            helper.AddParamWithValue("@EmpId", EmpId);
            DataRow row = helper.ExecuteForDataRow();
            helper.CloseConnection();
            return row;

        }


        public bool DeleteSessionInfo(int userNo)
        {
            // Starts false, so failure is reported unless the helper returns a nonzero result.
            bool result = false;
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_DeleteSessionInfo", CommandType.StoredProcedure);
            helper.AddParamWithValue("@UserNo", userNo);
            // This follows the same rule as the ternaries elsewhere: any nonzero value, negative
            // included, counts as success.
            if (helper.ExecuteQuery() != 0)
            {
                result = true;
            }
            helper.CloseConnection();
            return result;
        }

        /// <summary>
        /// Takes only the session ID; no user number is sent.
        /// </summary>
        public DataRow GetMobileSession(string sessionId)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_GetMobileSession", CommandType.StoredProcedure);
            helper.AddParamWithValue("@SessionID", sessionId);
            DataRow row = helper.ExecuteForDataRow();
            helper.CloseConnection();
            return row;
        }

        /// <summary>
        /// Unlike InsertMobileSession_All, no session ID is sent. Any ID for the new session can
        /// therefore only come back in the returned row.
        /// </summary>
        public DataRow InsertMobileSession(int userNo, long deviceNo)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_InsertMobileSession", CommandType.StoredProcedure);
            helper.AddParamWithValue("@UserNo", userNo);
            helper.AddParamWithValue("@DeviceNo", deviceNo);
            DataRow row = helper.ExecuteForDataRow();
            helper.CloseConnection();
            return row;
        }
        /// <summary>
        /// The caller supplies the session ID instead of leaving it to the procedure, and the
        /// procedure's scalar is returned as a long.
        /// </summary>
        public long InsertMobileSession_All(int userNo, string sessionId, long deviceNo)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_InsertMobileSession_All", CommandType.StoredProcedure);
            helper.AddParamWithValue("@UserNo", userNo);
            helper.AddParamWithValue("@SessionID", sessionId);
            helper.AddParamWithValue("@DeviceNo", deviceNo);
            object result = helper.ExecuteForScalar();
            helper.CloseConnection();
            // A null scalar maps to 0, so 0 tells callers that nothing was returned.
            if (result == null)
            {
                return 0;
            }
            // Unboxing with (long) needs the scalar to be a boxed long, as a SQL bigint gives. A
            // boxed int or DBNull.Value would throw InvalidCastException instead of converting.
            return (long)result;
        }
        /// <summary>
        /// Takes a user number, whereas DeleteMobileSession takes a single session ID.
        /// </summary>
        public bool DeleteMobileSessionInfo(int userNo)
        {
            bool result = false;
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_DeleteMobileSessionInfo", CommandType.StoredProcedure);
            helper.AddParamWithValue("@UserNo", userNo);
            if (helper.ExecuteQuery() != 0)
            {
                result = true;
            }
            helper.CloseConnection();
            return result;
        }

        public bool DeleteMobileSession(string sessionId)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_DeleteMobileSession", CommandType.StoredProcedure);
            helper.AddParamWithValue("@SessionId", sessionId);
            int result = helper.ExecuteQuery();
            helper.CloseConnection();
            return result == 0 ? false : true;
        }

        public DataRow GetPCSession(string sessionID)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_GetPCSession", CommandType.StoredProcedure);
            helper.AddParamWithValue("@SessionID", sessionID);
            DataRow row = helper.ExecuteForDataRow();
            helper.CloseConnection();
            return row;
        }

        /// <summary>
        /// This is the PC counterpart of InsertMobileSession and sends no device number. The same
        /// pairing holds between InsertPCSession_All and InsertMobileSession_All.
        /// </summary>
        public DataRow InsertPCSession(int userNo)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_InsertPCSession", CommandType.StoredProcedure);
            helper.AddParamWithValue("@UserNo", userNo);
            DataRow row = helper.ExecuteForDataRow();
            helper.CloseConnection();
            return row;
        }

        public long InsertPCSession_All(int userNo, string sessionID)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_InsertPCSession_All", CommandType.StoredProcedure);
            helper.AddParamWithValue("@UserNo", userNo);
            helper.AddParamWithValue("@SessionID", sessionID);
            object result = helper.ExecuteForScalar();
            helper.CloseConnection();
            // The conversion rules match InsertMobileSession_All: null gives 0, and the cast below
            // requires a boxed long.
            if (result == null)
            {
                return 0;
            }
            return (long)result;
        }

        /// <summary>
        /// Removes by session ID, whereas DeleteSessionInfo works by user number. The bool follows
        /// the same nonzero rule.
        /// </summary>
        public bool DeletePCSession(string sessionID)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_DeletePCSession", CommandType.StoredProcedure);
            helper.AddParamWithValue("@SessionID", sessionID);
            int result = helper.ExecuteQuery();
            helper.CloseConnection();
            return result == 0 ? false : true;
        }

        /// <summary>
        /// The caller computes the expiration time and it is stored as given; this method adds no
        /// clock logic. The number itself is not an input, so it can only come back in the returned
        /// row.
        /// </summary>
        public DataRow InsertOTPNumber(int userNo, long deviceNo, DateTime expirationTime)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_InsertOTPNumber", CommandType.StoredProcedure);
            helper.AddParamWithValue("@UserNo", userNo);
            helper.AddParamWithValue("@DeviceNo", deviceNo);
            helper.AddParamWithValue("@ExpirationTime", expirationTime);
            DataRow row = helper.ExecuteForDataRow();
            helper.CloseConnection();
            return row;
        }

        /// <summary>
        /// Takes only the user number, although the insert also records a device number.
        /// </summary>
        public DataRow GetOTPNumber(int userNo)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_GetOTPNumber", CommandType.StoredProcedure);
            helper.AddParamWithValue("@UserNo", userNo);
            DataRow row = helper.ExecuteForDataRow();
            helper.CloseConnection();
            return row;
        }

        /// <summary>
        /// Nothing is cached here, so each call queries the list again.
        /// </summary>
        public DataTable GetExclusionUsersForOTP()
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_GetExclusionUsersForOTP", CommandType.StoredProcedure);
            DataTable dt = helper.ExecuteForDataTable();
            helper.CloseConnection();
            return dt;
        }
        /// <summary>
        /// 사용자의 로그인실패 카운트 조회
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="userNo"></param>
        /// <returns></returns>
        public int Center_GetUserFailedLoginCount(string userID ,int userNo)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_GetUserFailedLoginCount", CommandType.StoredProcedure);
            helper.AddParamWithValue("@UserNo", userNo);
            helper.AddParamWithValue("@UserID", userID);
            object result = helper.ExecuteForScalar();
            helper.CloseConnection();
            // A null scalar is reported as a count of 0. Otherwise Convert.ToInt32 accepts any
            // numeric type the procedure returns; for example, a boxed short 3 becomes 3.
            if (result == null)
            {
                return 0;
            }
            return Convert.ToInt32(result);
        }
        /// <summary>
        /// 로그인 실패횟수를 업데이트 한다.
        /// </summary>
        /// <param name="userID"></param>
        /// <param name="userNo"></param>
        /// <param name="FailedLoginCount"></param>
        /// <returns></returns>
        public bool Center_UpdateUserFailedLogin(string userID, int userNo, int FailedLoginCount)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_UpdateUserFailedLogin", CommandType.StoredProcedure);

            helper.AddParamWithValue("@UserNo", userNo);
            helper.AddParamWithValue("@UserID", userID);
            // The caller decides the new count, whether incremented or reset. This method sends
            // the value as given and does no arithmetic on it.
            helper.AddParamWithValue("@FailedLoginCount", FailedLoginCount);
            int result = helper.ExecuteQuery();
            helper.CloseConnection();
            return result == 0 ? false : true;

        }

        /// <summary>
        /// Takes no filter, so every call asks the procedure for its full list.
        /// </summary>
        public DataTable Center_GetUserFailedLoginList()
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_GetUserFailedLoginList", CommandType.StoredProcedure);
            DataTable dt = helper.ExecuteForDataTable();
            helper.CloseConnection();
            return dt;
        }

    }
}
