/*
 * Reads and writes department records with one database call per method, mostly through stored
 * procedures and twice through SQL text. Each SqlHelper-based method builds a helper on BaseDac's
 * connection string, sets a command, binds named parameters, executes, closes the connection and
 * returns a DataTable, DataRow, new id or bool. Dapper_GetDepartments instead maps rows into
 * Department objects with Dapper, choosing a SQL Server or PostgreSQL connection from the
 * configured database type. The class declares no fields and each method opens and closes its own
 * connection, so no call depends on an earlier one.
 */
using System;
using System.Data;
using System.Collections.Generic;

using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Organization.DataModel;

using WelmeVex.Platform.Data;
using Dapper;
using Npgsql;
using WelmeVex.Platform.Logging;

namespace WelmeVex.Platform.Organization.DataAccess
{
    public class DepartmentDac : BaseDac
    {
        /// <summary>
        /// Passes ModDate to the procedure unchanged; which rows count as modified relative to that
        /// date is decided by the procedure, and the whole result comes back as one DataTable.
        /// </summary>
        public DataTable GetDepartments_Mod(DateTime ModDate)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_GetDepartments_Mod", CommandType.StoredProcedure);
            sh.AddParamWithValue("@ModDate", ModDate);
            DataTable dt = sh.ExecuteForDataTable();
            // If execution throws, the exception reaches the caller directly, unlike
            // Dapper_GetDepartments, which logs it and returns null.
            sh.CloseConnection();
            return dt;
        }

        public DataTable GetDepartments(bool alsoDisabled)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_GetDepartments", CommandType.StoredProcedure);
            // The flag is bound as-is under the name @IsDisabled; how true or false filters the
            // rows is up to the procedure.
            sh.AddParamWithValue("@IsDisabled", alsoDisabled);
            DataTable dt = sh.ExecuteForDataTable();
            sh.CloseConnection();
            return dt;
        }

        /// <summary>
        /// Dapper Fill List
        /// Description : 부서 조회
        /// </summary>
        public IEnumerable<Department> Dapper_GetDepartments(bool alsoDisabled)
        {
            try
            {
                // Exact, case-sensitive compare: only the value "MSSQL" takes the SQL Server
                // branch, and any other value, including null, goes to PostgreSQL.
                if (AppSettings.DataBaseType == "MSSQL")
                {
                    using (IDbConnection conn = new System.Data.SqlClient.SqlConnection(this.GetSqlConnectionString()))
                    {
                        string spName = "Organization_GetDepartments";
                        var dp = new Dapper.DynamicParameters();
                        dp.Add("@IsDisabled", alsoDisabled);

                        conn.Open();
                        // Dapper's Query buffers all rows by default, so the sequence is already
                        // in memory when the connection is closed below and stays usable after the
                        // method returns.
                        var resultList = conn.Query<Department>(spName, dp, commandType: CommandType.StoredProcedure);
                        conn.Close();
                        conn.Dispose();

                        return resultList;
                    }
                }
                else
                {
                    using (NpgsqlConnection conn = new NpgsqlConnection(GetSqlConnectionString()))
                    {
                        // The procedure name and parameter name are lowercased so they match the
                        // lowercase identifiers PostgreSQL stores for unquoted names; otherwise
                        // the names sent would not match.
                        string spName = "Organization_GetDepartments".ToLower();
                        var dp = new Dapper.DynamicParameters();
                        dp.Add("@IsDisabled".ToLower(), alsoDisabled);

                        conn.Open();
                        var resultList = conn.Query<Department>(spName, dp, commandType: CommandType.StoredProcedure);
                        conn.Close();
                        conn.Dispose();

                        return resultList;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure in either branch, such as opening the connection, running the
                // procedure or mapping rows, is logged and turned into a null result, so callers
                // must test for null instead of catching.
                LogHelper.ExceptionLog(ex);
                return null;
            }
        }

        /// <summary>
        /// Looks up one department by number and returns the single row ExecuteForDataRow yields
        /// for it.
        /// </summary>
        public DataRow GetDepartment(int departNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_GetDepartment", CommandType.StoredProcedure);
            sh.AddParamWithValue("@DepartNo", departNo);
            DataRow dr =  sh.ExecuteForDataRow();
            sh.CloseConnection();
            return dr;
        }

        public DataTable Organization_GetDepartmentsByUser(int userno)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            // Queries Organization_GetDepartmentsByUser as a table-valued function in SQL text
            // rather than as a procedure; the user number is still bound as @UserNo, not spliced
            // into the text.
            sh.SetCommand("SELECT * FROM Organization_GetDepartmentsByUser(@UserNo)", CommandType.Text);
            sh.AddParamWithValue("@UserNo", userno);
            DataTable dt = sh.ExecuteForDataTable();
            sh.CloseConnection();
            return dt;
        }

        public DataTable Organization_GetDepartmentsByUserList(int userno)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            // Uses the function's result as the IN list and returns full rows from
            // Organization_Departments, whereas the method above returns only the columns the
            // function itself yields; the subquery must therefore produce a single column.
            sh.SetCommand("select * from Organization_Departments where DepartNo in (select * from Organization_GetDepartmentsByUser(@UserNo))", CommandType.Text);
            sh.AddParamWithValue("@UserNo", userno);
            DataTable dt = sh.ExecuteForDataTable();
            sh.CloseConnection();
            return dt;
        }

        /// <summary>
        /// Creates a department under parentNo and returns the new id that the procedure hands back
        /// as a scalar.
        /// </summary>
        public int InsertDepartment(int modUserNo, DateTime modDate, int parentNo, string name, string name_EN, string shortName, bool enabled)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_InsertDepartment", CommandType.StoredProcedure);
            sh.AddParamWithValue("@ModUserNo", modUserNo);
            sh.AddParamWithValue("@ModDate", modDate);
            sh.AddParamWithValue("@ParentNo", parentNo);
            sh.AddParamWithValue("@Name", name);
            sh.AddParamWithValue("@Name_EN", name_EN);
            sh.AddParamWithValue("@ShortName", shortName);
            sh.AddParamWithValue("@Enabled", enabled);
            object o = sh.ExecuteForScalar();
            sh.CloseConnection();

            // A null scalar becomes 0, so 0 means no id came back; otherwise the value is unboxed
            // as int, which only works when the procedure returns an int, e.g. a boxed 42 gives
            // 42.
            if (o == null)
                return 0;
            else
                return (int)o;
        }

        /// <summary>
        /// Switches a department on or off and records who changed it and when.
        /// </summary>
        public bool UpdateDepartment_Enabled(int departNo, int modUserNo, DateTime modDate, bool enabled)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_UpdateDepartment_Enabled", CommandType.StoredProcedure);
            sh.AddParamWithValue("@DepartNo", departNo);
            sh.AddParamWithValue("@ModUserNo", modUserNo);
            sh.AddParamWithValue("@ModDate", modDate);
            sh.AddParamWithValue("@Enabled", enabled);
            int num = sh.ExecuteQuery();
            sh.CloseConnection();
            // Maps the count from ExecuteQuery to a bool: 1 gives true, 0 gives false, and any
            // other nonzero value also gives true.
            return num != 0;
        }

        public bool UpdateDepartment_Names(int departNo, int modUserNo, DateTime modDate, string name, string name_EN, string shortName
            , string name_CH, string name_JP, string name_VN, string SenderName)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            // Exact, case-sensitive compare against one configured company value; only that value
            // binds ten parameters including @SenderName, and every other value, including null,
            // takes the nine-parameter branch.
            if (AppSettings.Company == "minetra")
            {
                sh.SetCommand("Organization_UpdateDepartment_Names", CommandType.StoredProcedure);
                sh.AddParamWithValue("@DepartNo", departNo);
                sh.AddParamWithValue("@ModUserNo", modUserNo);
                sh.AddParamWithValue("@ModDate", modDate);
                sh.AddParamWithValue("@Name", name);
                sh.AddParamWithValue("@Name_EN", name_EN);
                sh.AddParamWithValue("@Name_CH", name_CH);
                sh.AddParamWithValue("@Name_JP", name_JP);
                sh.AddParamWithValue("@Name_VN", name_VN);
                sh.AddParamWithValue("@ShortName", shortName);
                sh.AddParamWithValue("@SenderName", SenderName);
            }
            else
            {
                // Same procedure and parameters minus @SenderName, so the SenderName argument is
                // ignored on this path.
                sh.SetCommand("Organization_UpdateDepartment_Names", CommandType.StoredProcedure);
                sh.AddParamWithValue("@DepartNo", departNo);
                sh.AddParamWithValue("@ModUserNo", modUserNo);
                sh.AddParamWithValue("@ModDate", modDate);
                sh.AddParamWithValue("@Name", name);
                sh.AddParamWithValue("@Name_EN", name_EN);
                sh.AddParamWithValue("@Name_CH", name_CH);
                sh.AddParamWithValue("@Name_JP", name_JP);
                sh.AddParamWithValue("@Name_VN", name_VN);
                sh.AddParamWithValue("@ShortName", shortName);
            }

            int num = sh.ExecuteQuery();
            sh.CloseConnection();
            return num != 0;
        }

        /// <summary>
        /// This and the single-field updates below share one shape: their own procedure, the
        /// department key, the modifier pair modUserNo and modDate, one new value, and true on a
        /// nonzero ExecuteQuery result.
        /// </summary>
        public bool UpdateDepartment_Name(int departNo, int modUserNo, DateTime modDate, string name)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_UpdateDepartment_Name", CommandType.StoredProcedure);
            sh.AddParamWithValue("@DepartNo", departNo);
            sh.AddParamWithValue("@ModUserNo", modUserNo);
            sh.AddParamWithValue("@ModDate", modDate);
            sh.AddParamWithValue("@Name", name);
            int num = sh.ExecuteQuery();
            sh.CloseConnection();
            return num != 0;
        }

        


        public bool UpdateDepartment_Name_EN(int departNo, int modUserNo, DateTime modDate, string name_EN)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_UpdateDepartment_Name_EN", CommandType.StoredProcedure);
            sh.AddParamWithValue("@DepartNo", departNo);
            sh.AddParamWithValue("@ModUserNo", modUserNo);
            sh.AddParamWithValue("@ModDate", modDate);
            sh.AddParamWithValue("@Name_EN", name_EN);
            int num = sh.ExecuteQuery();
            sh.CloseConnection();
            return num != 0;
        }

        public bool UpdateDepartment_Name_VN(int departNo, int modUserNo, DateTime modDate, string name_VN)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_UpdateDepartment_Name_VN", CommandType.StoredProcedure);
            sh.AddParamWithValue("@DepartNo", departNo);
            sh.AddParamWithValue("@ModUserNo", modUserNo);
            sh.AddParamWithValue("@ModDate", modDate);
            sh.AddParamWithValue("@Name_VN", name_VN);
            int num = sh.ExecuteQuery();
            sh.CloseConnection();
            return num != 0;
        }

        public bool UpdateDepartment_Name_CH(int departNo, int modUserNo, DateTime modDate, string name_CH)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_UpdateDepartment_Name_CH", CommandType.StoredProcedure);
            sh.AddParamWithValue("@DepartNo", departNo);
            sh.AddParamWithValue("@ModUserNo", modUserNo);
            sh.AddParamWithValue("@ModDate", modDate);
            sh.AddParamWithValue("@Name_CH", name_CH);
            int num = sh.ExecuteQuery();
            sh.CloseConnection();
            return num != 0;
        }

        public bool UpdateDepartment_Name_JP(int departNo, int modUserNo, DateTime modDate, string name_JP)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_UpdateDepartment_Name_JP", CommandType.StoredProcedure);
            sh.AddParamWithValue("@DepartNo", departNo);
            sh.AddParamWithValue("@ModUserNo", modUserNo);
            sh.AddParamWithValue("@ModDate", modDate);
            sh.AddParamWithValue("@Name_JP", name_JP);
            int num = sh.ExecuteQuery();
            sh.CloseConnection();
            return num != 0;
        }

        /// <summary>
        /// Changes only the short name; the full and translated names are left to their own
        /// methods.
        /// </summary>
        public bool UpdateDepartment_ShortName(int departNo, int modUserNo, DateTime modDate, string shortName)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_UpdateDepartment_ShortName", CommandType.StoredProcedure);
            sh.AddParamWithValue("@DepartNo", departNo);
            sh.AddParamWithValue("@ModUserNo", modUserNo);
            sh.AddParamWithValue("@ModDate", modDate);
            sh.AddParamWithValue("@ShortName", shortName);
            int num = sh.ExecuteQuery();
            sh.CloseConnection();
            return num != 0;
        }

        /// <summary>
        /// Moves the department under another parent by number; this method performs no check on
        /// parentNo before the call.
        /// </summary>
        public bool UpdateDepartment_ParentNo(int departNo, int modUserNo, DateTime modDate, int parentNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_UpdateDepartment_ParentNo", CommandType.StoredProcedure);
            sh.AddParamWithValue("@DepartNo", departNo);
            sh.AddParamWithValue("@ModUserNo", modUserNo);
            sh.AddParamWithValue("@ModDate", modDate);
            sh.AddParamWithValue("@ParentNo", parentNo);
            int num = sh.ExecuteQuery();
            sh.CloseConnection();
            return num != 0;
        }

        /// <summary>
        /// Sets the department's sort position to sortNo; how sibling positions are adjusted, if at
        /// all, is up to the procedure.
        /// </summary>
        public bool UpdateDepartment_SortNo(int departNo, int modUserNo, DateTime modDate, int sortNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());
            sh.SetCommand("Organization_UpdateDepartment_SortNo", System.Data.CommandType.StoredProcedure);
            sh.AddParamWithValue("@DepartNo", departNo);
            sh.AddParamWithValue("@ModUserNo", modUserNo);
            sh.AddParamWithValue("@ModDate", modDate);
            sh.AddParamWithValue("@SortNo", sortNo);
            int num = sh.ExecuteQuery();
            sh.CloseConnection();
            return num != 0;
        }
    }
}
