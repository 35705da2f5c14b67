/*
 * Reads and writes the sub entries of the additional info fields, creating a new SqlHelper for
 * each call. GetInfoAddfield_ALLSubs runs a plain SELECT over the whole table, while the other
 * methods call stored procedures. These follow the same scalar-id and rows-affected conventions as
 * UsersInfoAddfieldDac.
 */
using System.Data;
using System.Linq;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Organization.DataModel;

namespace WelmeVex.Platform.Organization.DataAccess
{
    public class UsersInfoAddfieldSubDac: BaseDac
    {
        public DataTable GetInfoAddfield_ALLSubs()
        {
            SqlHelper sql = new SqlHelper(GetSqlConnectionString());
            // Returns every column of every row with no filter, so the result grows with the table
            // and its columns follow the table's schema.
            sql.SetCommand("select * from Organization_Users_InfoAddfield_Sub", CommandType.Text);
            DataTable result = sql.ExecuteForDataTable();
            sql.CloseConnection();
            return result;
        }
        public DataTable GetInfoAddfield_Sub(int No)
        {
            SqlHelper sql = new SqlHelper(GetSqlConnectionString());
            sql.SetCommand("Organization_GetInfoAddfield_Sub", CommandType.StoredProcedure);
            sql.AddParamWithValue("@No", No);
            DataTable result = sql.ExecuteForDataTable();
            sql.CloseConnection();
            return result;
        }
        /// <summary>
        /// No is passed alongside the sub entry's code and name. The returned id comes from the
        /// scalar result, and 0 means ExecuteForScalar returned null.
        /// </summary>
        public int InsertInfoAddfield_Sub(int No, int UserNo, int ModUserNo, string Code, string Name, bool Enabled)
        {
            SqlHelper sql = new SqlHelper(GetSqlConnectionString());
            sql.SetCommand("Organization_InsertInfoAddfield_Sub", CommandType.StoredProcedure);
            sql.AddParamWithValue("@No", No);
            sql.AddParamWithValue("@UserNo", UserNo);
            sql.AddParamWithValue("@ModUserNo", ModUserNo);
            sql.AddParamWithValue("@Code", Code);
            sql.AddParamWithValue("@Name", Name);
            sql.AddParamWithValue("@Enabled", Enabled);
            object couId = sql.ExecuteForScalar();
            sql.CloseConnection();
            if (couId == null)
            {
                return 0;
            }
            else
            {
                // Unboxing requires a boxed int; any other numeric type throws
                // InvalidCastException.
                return (int)couId;
            }
        }
        /// <summary>
        /// Identifies the sub entry by both No and NoSub, and returns true only when at least one
        /// row was affected.
        /// </summary>
        public bool UpdateInfoAddfield_Sub(int No, int NoSub, int UserNo, int ModUserNo, string Code, string Name, int SortNo, bool Enabled)
        {
            SqlHelper sql = new SqlHelper(GetSqlConnectionString());
            sql.SetCommand("Organization_UpdateInfoAddfield_Sub", CommandType.StoredProcedure);
            sql.AddParamWithValue("@No", No);
            sql.AddParamWithValue("@NoSub", NoSub);
            sql.AddParamWithValue("@UserNo", UserNo);
            sql.AddParamWithValue("@ModUserNo", ModUserNo);
            sql.AddParamWithValue("@Code", Code);
            sql.AddParamWithValue("@Name", Name);
            sql.AddParamWithValue("@SortNo", SortNo);
            sql.AddParamWithValue("@Enabled", Enabled);
            int rows = sql.ExecuteQuery();
            sql.CloseConnection();
            return rows != 0;

        }


    }


}
