/*
 * Reads and updates application records through stored procedures, plus one inline count query.
 * Every method builds its own SqlHelper from BaseDac's GetSqlConnectionString, sets the command,
 * binds named parameters, executes, and closes the connection before returning. No connection or
 * state is shared between calls, so they can run in any order. The two update methods turn the
 * helper's integer result into a bool that is false only when the result is zero.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data;
using System;
using System.Data;
using System.Linq;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class ApplicationDac : BaseDac
    {
        public DataTable GetApplications()
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_GetApplications", CommandType.StoredProcedure);
            DataTable dt = helper.ExecuteForDataTable();
            helper.CloseConnection();
            return dt;
        }

        public DataRow GetApplication(int applicationNo, string projectCode)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_GetApplication", CommandType.StoredProcedure);
            helper.AddParamWithValue("@ApplicationNo", applicationNo);
            helper.AddParamWithValue("@ProjectCode", projectCode);
            DataRow row = helper.ExecuteForDataRow();
            helper.CloseConnection();
            return row;
        }

        public bool UpdateApplication_SortNo(int ApplicationNo, int SortNo)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_UpdateApplication_SortNo", CommandType.StoredProcedure);
            helper.AddParamWithValue("@ApplicationNo", ApplicationNo);
            helper.AddParamWithValue("@SortNo", SortNo);
            int result = helper.ExecuteQuery();
            helper.CloseConnection();
            // Any nonzero result gives true, a negative one included; only zero gives false.
            return result == 0 ? false : true;
        }

        public bool UpdateApplication_Status(int ApplicationNo, int Status)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            helper.SetCommand("Center_UpdateApplication_Status", CommandType.StoredProcedure);
            helper.AddParamWithValue("@ApplicationNo", ApplicationNo);
            helper.AddParamWithValue("@Status", Status);
            int result = helper.ExecuteQuery();
            helper.CloseConnection();
            return result == 0 ? false : true;
        }

        public int GetCustomOrg_AuthInfo(int UserNo)
        {
            SqlHelper helper = new SqlHelper(GetSqlConnectionString());
            // This is inline text rather than a stored procedure, but @UserNo is still a bound
            // parameter, so the value is not spliced into the SQL string.
            helper.SetCommand("select count(*) from CustomOrg_AuthInfo where UserNo = @UserNo", CommandType.Text);
            helper.AddParamWithValue("@UserNo", UserNo);
            object result = helper.ExecuteForScalar();
            helper.CloseConnection();
            // count(*) yields a single number. Convert.ToInt32 turns whichever numeric type the
            // helper boxes into an int, and a null object would become 0. A user with no rows
            // therefore reads 0.
            return Convert.ToInt32(result);
        }

    }
}
