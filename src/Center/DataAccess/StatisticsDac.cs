/*
 * Runs three read-only report procedures with the Statistics_ prefix and hands each result table
 * back unchanged, using one SqlHelper per call that is closed before returning. Nothing is
 * aggregated in C#: year, month, date and rank count are passed straight to the procedures.
 */
using System;
using System.Data;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class StatisticsDac : BaseDac
    {
        /// <summary>
        /// 월별 애플리케이션 별 접속 현황을 가져온다.
        /// </summary>
        public DataTable GetAccessByMonthAndApplication(int year, int month)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Statistics_GetAccessByMonthAndApplication", CommandType.StoredProcedure);
            // Year and month are sent as separate ints with no range check, so a month of 0 or 13
            // reaches the procedure as is.
            objSqlHelper.AddParamWithValue("@Year", year);
            objSqlHelper.AddParamWithValue("@Month", month);
            DataTable dt = objSqlHelper.ExecuteForDataTable();
            objSqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 애플리케이션별 사용자 별 접속 현황을 가져온다.
        /// </summary>
        public DataTable GetAccessByApplicationAndUser(int year, int applicationNo, int rankCount)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Statistics_GetAccessByApplicationAndUser", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@Year", year);
            objSqlHelper.AddParamWithValue("@ApplicationNo", applicationNo);
            // rankCount is sent as @RankCount; how many rows come back is decided by the
            // procedure.
            objSqlHelper.AddParamWithValue("@RankCount", rankCount);
            DataTable dt = objSqlHelper.ExecuteForDataTable();
            objSqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 일자별 사용자 별 로그인 횟수를 가져온다.
        /// </summary>
        public DataTable GetLoginCountByDayAndUser(DateTime date, int rankCount)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Statistics_GetLoginCountByDayAndUser", CommandType.StoredProcedure);
            // The full DateTime is sent, time part included; the method does not strip it to a
            // day.
            objSqlHelper.AddParamWithValue("@Date", date);
            objSqlHelper.AddParamWithValue("@RankCount", rankCount);
            DataTable dt = objSqlHelper.ExecuteForDataTable();
            objSqlHelper.CloseConnection();

            return dt;
        }
    }
}
