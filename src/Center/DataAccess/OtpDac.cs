/*
 * Adds and removes users exempted from OTP through two stored procedures, each call on its own
 * SqlHelper that is closed before the result is converted. The parameter set matches the IP filter
 * exclusion methods.
 */
using System;
using System.Data;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class OtpDac : BaseDac
    {
        /// <summary>
        /// OTP 예외대상자를 추가한다.
        /// </summary>
        public int InsertExclusionUsersForOTP(int UserNo, int DepartNo, System.DateTime StartDate, System.DateTime EndDate, bool Allow, int SortNo)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_InsertExclusionUsersForOTP", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@UserNo", UserNo);
            objSqlHelper.AddParamWithValue("@DepartNo", DepartNo);
            objSqlHelper.AddParamWithValue("@StartDate", StartDate);
            objSqlHelper.AddParamWithValue("@EndDate", EndDate);
            objSqlHelper.AddParamWithValue("@Allow", Allow);
            objSqlHelper.AddParamWithValue("@SortNo", SortNo);
            object result = objSqlHelper.ExecuteForScalar();
            objSqlHelper.CloseConnection();

            // A null scalar gives 0, and any other value must be a boxed int for the cast. The int
            // key widens to the long that DeleteExclusionUsersForOTP takes.
            if (result == null) return 0;

            return (int)result;
        }


        /// <summary>
        /// OTP 예외 대상자를 삭제한다.
        /// </summary>
        public bool DeleteExclusionUsersForOTP(long exclusionno)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_DeleteExclusionUsersForOTP", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@ExclusionNo", exclusionno);
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            // Any nonzero count, negative included, gives true; 0 gives false.
            return result != 0;
        }
    }
}
