/*
 * Runs the stored procedures for the per-user additional info fields, creating a new SqlHelper for
 * each call and closing its connection once the result is read. Reads return the DataTable as the
 * procedure produces it. The insert returns the new id from the scalar result, and the updates
 * report whether any row was affected.
 */
using System;
using System.Data;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Organization.DataModel;

namespace WelmeVex.Platform.Organization.DataAccess
{
    public class UsersInfoAddfieldDac: BaseDac
    {
        public DataTable Organization_GetInfoAddfield_UserNo(int UserNo)
        {
            SqlHelper sql = new SqlHelper(GetSqlConnectionString());
            sql.SetCommand("Organization_GetInfoAddfield_UserNo", CommandType.StoredProcedure);
            sql.AddParamWithValue("@UserNo", UserNo);
            DataTable result = sql.ExecuteForDataTable();
            sql.CloseConnection();
            return result;
        }
        public DataTable GetInfoAddfield()
        {
            SqlHelper sql = new SqlHelper(GetSqlConnectionString());
            sql.SetCommand("Organization_GetInfoAddfield", CommandType.StoredProcedure);
            DataTable result = sql.ExecuteForDataTable();
            sql.CloseConnection();
            return result;
        }
        /// <summary>
        /// Takes no SortNo; ordering is changed later with UpdateInfoAddfield or
        /// UpdateInfoAddfield_SortNo.
        /// </summary>
        public int InsertInfoAddfield(int UserNo, int ModUserNo, string Code, string Name, int Type, bool ModAuth, bool Enabled, bool DisPlay)
        {
            SqlHelper sql = new SqlHelper(GetSqlConnectionString());
            sql.SetCommand("Organization_InsertInfoAddfield", CommandType.StoredProcedure);
            sql.AddParamWithValue("@UserNo", UserNo);
            sql.AddParamWithValue("@ModUserNo", ModUserNo);
            sql.AddParamWithValue("@Code", Code);
            sql.AddParamWithValue("@Name", Name);
            sql.AddParamWithValue("@Type", Type);
            sql.AddParamWithValue("@ModAuth", ModAuth);
            sql.AddParamWithValue("@Enabled", Enabled);
            sql.AddParamWithValue("@DisPlay", DisPlay);
            object couId = sql.ExecuteForScalar();
            sql.CloseConnection();
            // 0 means ExecuteForScalar returned null, so callers treat 0 as no id. Otherwise the
            // scalar must be a boxed int, since unboxing another numeric type such as decimal
            // throws InvalidCastException.
            if (couId == null)
            {
                return 0;
            }
            else
            {
                return (int)couId;
            }
        }
        /// <summary>
        /// Identifies the row by No and rewrites every column including SortNo, but sends no
        /// ModDate, unlike UpdateInfoAddfield_SortNo.
        /// </summary>
        public bool UpdateInfoAddfield(int No, int UserNo, int ModUserNo, string Code, string Name, int Type, int SortNo, bool ModAuth, bool Enabled, bool DisPlay)
        {
            SqlHelper sql = new SqlHelper(GetSqlConnectionString());
            sql.SetCommand("Organization_UpdateInfoAddfield", CommandType.StoredProcedure);
            sql.AddParamWithValue("@No", No);
            sql.AddParamWithValue("@UserNo", UserNo);
            sql.AddParamWithValue("@ModUserNo", ModUserNo);
            sql.AddParamWithValue("@Code", Code);
            sql.AddParamWithValue("@Name", Name);
            sql.AddParamWithValue("@Type", Type);
            sql.AddParamWithValue("@SortNo", SortNo);
            sql.AddParamWithValue("@ModAuth", ModAuth);
            sql.AddParamWithValue("@Enabled", Enabled);
            sql.AddParamWithValue("@DisPlay", DisPlay);
            int rows = sql.ExecuteQuery();
            sql.CloseConnection();
            // True when at least one row was affected; false when the procedure reports zero rows.
            return rows != 0;
        }
        public bool UpdateInfoAddfield_SortNo(int No, int modUserNo, DateTime modDate,
            int sortNo)
        {
            SqlHelper sql = new SqlHelper(GetSqlConnectionString());
            sql.SetCommand("Organization_UpdateInfoAddfield_SortNo", CommandType.StoredProcedure);
            sql.AddParamWithValue("@No", No);
            sql.AddParamWithValue("@ModUserNo", modUserNo);
            sql.AddParamWithValue("@ModDate", modDate);
            sql.AddParamWithValue("@SortNo", sortNo);
            int rows = sql.ExecuteQuery();
            sql.CloseConnection();
            return rows != 0;
        }
    }
}
