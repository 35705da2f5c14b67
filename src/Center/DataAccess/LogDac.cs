/*
 * Writes and reads login, failed-login and access log rows through Center_ stored procedures. Each
 * call opens its own SqlHelper on the inherited connection string, runs one procedure and closes
 * the helper before converting or returning the result. The insert methods return the new row's
 * key as a long. The read methods either list one user's logs or run a filtered, paged search over
 * access logs.
 */
using System;
using System.Data;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class LogDac : BaseDac
    {
        /// <summary>
        /// 로그인 로그 목록을 가져온다.
        /// </summary>
        public DataTable GetLoginLogs(int userNo)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_GetLoginLogs", CommandType.StoredProcedure);
            // Only the user number filters this list; there is no date range or paging here.
            objSqlHelper.AddParamWithValue("@UserNo", userNo);
            DataTable dt = objSqlHelper.ExecuteForDataTable();
            objSqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 로그인 로그를 추가한다.
        /// </summary>
        public long InsertLoginLog(int userNo, string clientIP, DateTime loginDate)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_InsertLoginLog", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@UserNo", userNo);
            objSqlHelper.AddParamWithValue("@ClientIP", clientIP);
            // The login time is supplied by the caller and sent as is.
            objSqlHelper.AddParamWithValue("@LoginDate", loginDate);
            object result = objSqlHelper.ExecuteForScalar();
            objSqlHelper.CloseConnection();

            // Only a null scalar gives 0. The unboxing cast needs a boxed long, so an int or
            // decimal scalar throws instead of converting.
            if (result == null) return 0;

            return (long)result;
        }

        /// <summary>
        /// 로그인 실패 로그를 추가한다.
        /// </summary>
        public long InsertFailedLoginDate(int userNo, string clientIP, DateTime failedLoginDate)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // The method name says Date, but it calls Center_InsertFailedLoginLogs. It returns the
            // new key under the same long-cast rule as InsertLoginLog.
            objSqlHelper.SetCommand("Center_InsertFailedLoginLogs", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@UserNo", userNo);
            objSqlHelper.AddParamWithValue("@ClientIP", clientIP);
            objSqlHelper.AddParamWithValue("@FailedLoginDate", failedLoginDate);
            object result = objSqlHelper.ExecuteForScalar();
            objSqlHelper.CloseConnection();

            if (result == null) return 0;

            return (long)result;
        }

        /// <summary>
        /// 접속 로그 목록을 가져온다.
        /// </summary>
        public DataTable GetAccessLogs(int userNo)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_GetAccessLogs", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@UserNo", userNo);
            DataTable dt = objSqlHelper.ExecuteForDataTable();
            objSqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 접속 로그를 추가한다.
        /// </summary>
        public long InsertAccessLog(int userNo, string clientIP, DateTime accessDate, int applicationNo)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_InsertAccessLog", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@UserNo", userNo);
            objSqlHelper.AddParamWithValue("@ClientIP", clientIP);
            objSqlHelper.AddParamWithValue("@AccessDate", accessDate);
            // Unlike login rows, access rows also carry the application number.
            objSqlHelper.AddParamWithValue("@ApplicationNo", applicationNo);
            object result = objSqlHelper.ExecuteForScalar();
            objSqlHelper.CloseConnection();

            if (result == null) return 0;

            return (long)result;
        }

        public DataSet GetAccessLog(int countPerPage, int currentPageIndex, int applicationNo, string userName, string clientIP, DateTime starDate, DateTime endDate)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_GetAccessLog", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@UserName", userName);
            objSqlHelper.AddParamWithValue("@ClientIP", clientIP);
            objSqlHelper.AddParamWithValue("@StartDate", starDate);
            objSqlHelper.AddParamWithValue("@EndDate", endDate);
            objSqlHelper.AddParamWithValue("@ApplicationNo", applicationNo);
            objSqlHelper.AddParamWithValue("@CountPerPage", countPerPage);
            objSqlHelper.AddParamWithValue("@CurrentPageIndex", currentPageIndex);

            DataSet ds = objSqlHelper.ExecuteForDataSet();
            objSqlHelper.CloseConnection();

            return ds;
        }
    }
}
