/*
 * Wraps the stored procedures behind three sets of records: global IP filters, per-application IP
 * filters and users exempted from IP filtering. Every method builds its own SqlHelper from the
 * inherited GetSqlConnectionString, sets a stored procedure, adds named parameters and executes.
 * It then closes the connection, and only after that converts the result, so no connection or
 * state is shared between calls. Inserts return the procedure's scalar as an int key, updates and
 * deletes report whether the executed count was nonzero, and list methods return the DataTable
 * unchanged.
 */
using System;
using System.Data;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class IPFilterDac : BaseDac
    {
        /// <summary>
        /// IP필터 목록을 가져온다.
        /// </summary>
        public DataTable GetIPFilters()
        {
            // A new helper is made for each call and is not reused after CloseConnection.
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_GetIPFilters", CommandType.StoredProcedure);
            // No parameters are sent, so every global filter comes back in one table.
            DataTable dt = objSqlHelper.ExecuteForDataTable();
            objSqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// IP필터를 추가한다.
        /// </summary>
        public int InsertIPFilter(string clientIP, bool allow)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_InsertIPFilter", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@ClientIP", clientIP);
            objSqlHelper.AddParamWithValue("@Allow", allow);
            // The scalar is taken as the new filter number.
            object result = objSqlHelper.ExecuteForScalar();
            objSqlHelper.CloseConnection();

            // Only a null scalar maps to 0. Any other value must be a boxed int, since the
            // unboxing cast throws for a long, a decimal or DBNull.
            if (result == null) return 0;

            return (int)result;
        }

        /// <summary>
        /// IP필터를 갱신한다.
        /// </summary>
        public bool UpdateIPFilter(int filterNo, string clientIP, bool allow)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_UpdateIPFilter", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@FilterNo", filterNo);
            objSqlHelper.AddParamWithValue("@ClientIP", clientIP);
            objSqlHelper.AddParamWithValue("@Allow", allow);
            // The count from ExecuteQuery decides the result: 0 gives false, and any other value,
            // -1 included, gives true.
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            return result != 0;
        }

        /// <summary>
        /// IP필터의 정렬순서를 갱신한다.
        /// </summary>
        public bool UpdateIPFilter_SortNo(int filterNo, bool isUp)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // Only the filter number and an up/down flag are sent; the new position is worked out
            // by the procedure, not here.
            objSqlHelper.SetCommand("Center_UpdateIPFilter_SortNo", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@FilterNo", filterNo);
            objSqlHelper.AddParamWithValue("@IsUp", isUp);
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            return result != 0;
        }

        /// <summary>
        /// IP필터를 삭제한다.
        /// </summary>
        public bool DeleteIPFilter(int filterNo)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // Deletes by filter number alone; the result follows the same nonzero rule as
            // UpdateIPFilter.
            objSqlHelper.SetCommand("Center_DeleteIPFilter", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@FilterNo", filterNo);
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            return result != 0;
        }

        /// <summary>
        /// IP필터 예외대상자 목록을 가져온다.
        /// </summary>
        public DataTable GetExclusionUsersForIPFilter()
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // Takes no parameters, so the whole exclusion list comes back in one table.
            objSqlHelper.SetCommand("Center_GetExclusionUsersForIPFilter", CommandType.StoredProcedure);
            DataTable dt = objSqlHelper.ExecuteForDataTable();
            objSqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 애플리케이션 IP필터 목록을 가져온다.
        /// </summary>
        public DataTable GetIPFiltersForApplication(int applicationNo)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // Filters are scoped by application number here, unlike GetIPFilters.
            objSqlHelper.SetCommand("Center_GetIPFiltersForApplication", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@ApplicationNo", applicationNo);
            DataTable dt = objSqlHelper.ExecuteForDataTable();
            objSqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 애플리케이션 IP필터를 추가한다.
        /// </summary>
        public int InsertIPFilterForApplication(int applicationNo, string clientIP, bool allow)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // Same insert contract as InsertIPFilter, with the application number as an extra
            // parameter: a null scalar gives 0, and otherwise a boxed int is required.
            objSqlHelper.SetCommand("Center_InsertIPFilterForApplication", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@ApplicationNo", applicationNo);
            objSqlHelper.AddParamWithValue("@ClientIP", clientIP);
            objSqlHelper.AddParamWithValue("@Allow", allow);
            object result = objSqlHelper.ExecuteForScalar();
            objSqlHelper.CloseConnection();

            if (result == null) return 0;

            return (int)result;
        }

        /// <summary>
        /// 애플리케이션 IP필터를 갱신한다.
        /// </summary>
        public bool UpdateIPFilterForApplication(int filterNo, string clientIP, bool allow)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // No application number is sent. The filter is found by FilterNo alone, so the number
            // from InsertIPFilterForApplication is all a caller needs.
            objSqlHelper.SetCommand("Center_UpdateIPFilterForApplication", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@FilterNo", filterNo);
            objSqlHelper.AddParamWithValue("@ClientIP", clientIP);
            objSqlHelper.AddParamWithValue("@Allow", allow);
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            return result != 0;
        }

        /// <summary>
        /// 애플리케이션 IP필터의 정렬순서를 갱신한다.
        /// </summary>
        public bool UpdateIPFilterForApplication_SortNo(int filterNo, bool isUp)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // Mirrors UpdateIPFilter_SortNo for application filters; the move is again decided by
            // the procedure from the up/down flag.
            objSqlHelper.SetCommand("Center_UpdateIPFilterForApplication_SortNo", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@FilterNo", filterNo);
            objSqlHelper.AddParamWithValue("@IsUp", isUp);
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            return result != 0;
        }

        /// <summary>
        /// 애플리케이션 IP필터를 삭제한다.
        /// </summary>
        public bool DeleteIPFilterForApplication(int filterNo)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // Also keyed only by FilterNo, not by application.
            objSqlHelper.SetCommand("Center_DeleteIPFilterForApplication", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@FilterNo", filterNo);
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            return result != 0;
        }


        /// <summary>
        /// IP필터 예외대상자를 추가한다.
        /// </summary>
        public int InsertExclusionUsersForIPFilter(int UserNo, int DepartNo, System.DateTime StartDate, System.DateTime EndDate, bool Allow, int SortNo)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // Both UserNo and DepartNo are sent, along with the StartDate to EndDate window. The
            // DateTime values go as given, time parts included.
            objSqlHelper.SetCommand("Center_InsertExclusionUsersForIPFilter", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@UserNo", UserNo);
            objSqlHelper.AddParamWithValue("@DepartNo", DepartNo);
            objSqlHelper.AddParamWithValue("@StartDate", StartDate);
            objSqlHelper.AddParamWithValue("@EndDate", EndDate);
            objSqlHelper.AddParamWithValue("@Allow", Allow);
            objSqlHelper.AddParamWithValue("@SortNo", SortNo);
            object result = objSqlHelper.ExecuteForScalar();
            objSqlHelper.CloseConnection();

            if (result == null) return 0;

            // The key comes back as an int, while DeleteExclusionUsersForIPFilter takes a long; an
            // int key widens to long implicitly when passed there.
            return (int)result;
        }

        /// <summary>
        /// 예외 대상자를 삭제한다.
        /// </summary>
        public bool DeleteExclusionUsersForIPFilter(long exclusionno)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_DeleteExclusionUsersForIPFilter", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@ExclusionNo", exclusionno);
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            return result != 0;
        }
    }
}
