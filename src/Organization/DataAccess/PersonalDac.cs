/*
 * Manages a user's personal groups: listing them, reading one and its members, creating, renaming,
 * reordering, replacing the member list and deleting. Every method opens a SqlHelper on BaseDac's
 * connection string, runs one stored procedure with named parameters, closes the connection and
 * returns the raw result, a new id or a bool. Groups are keyed by a long group number, while their
 * owner is an int user number.
 */
using System;
using System.Data;

using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Data;

namespace WelmeVex.Platform.Organization.DataAccess
{
	public class PersonalDac : BaseDac
    {
		public DataTable GetPersonalGroups(int userNo)
		{
			SqlHelper sh = new SqlHelper(GetSqlConnectionString());
			sh.SetCommand("Organization_GetPersonalGroups", CommandType.StoredProcedure);
			sh.AddParamWithValue("@UserNo", userNo);
			DataTable dt = sh.ExecuteForDataTable();
			sh.CloseConnection();
			return dt;
		}

		public DataRow GetPersonalGroup(long groupNo)
		{
			SqlHelper sh = new SqlHelper(GetSqlConnectionString());
			sh.SetCommand("Organization_GetPersonalGroup", CommandType.StoredProcedure);
			sh.AddParamWithValue("@GroupNo", groupNo);
			DataRow dr = sh.ExecuteForDataRow();
			sh.CloseConnection();
			return dr;
		}

		/// <summary>
		/// Returns a DataSet rather than a DataTable, so more than one result set from the
		/// procedure can come back together.
		/// </summary>
		public DataSet GetUsersOfPersonalGroup(long groupNo)
		{
			SqlHelper sh = new SqlHelper(GetSqlConnectionString());
			sh.SetCommand("Organization_GetUsersOfPersonalGroup", CommandType.StoredProcedure);
			sh.AddParamWithValue("@GroupNo", groupNo);
			DataSet ds = sh.ExecuteForDataSet();
			sh.CloseConnection();
			return ds;
		}

		public long InsertPersonalGroup(int userNo, DateTime modDate, string name)
		{
			SqlHelper sh = new SqlHelper(GetSqlConnectionString());
			sh.SetCommand("Organization_InsertPersonalGroup", CommandType.StoredProcedure);
			sh.AddParamWithValue("@UserNo", userNo);
			sh.AddParamWithValue("@ModDate", modDate);
			sh.AddParamWithValue("@Name", name);
			object o = sh.ExecuteForScalar();
			sh.CloseConnection();
			
			// A null scalar becomes 0; otherwise it is unboxed as long, which only works when the
			// procedure returns a 64-bit integer, e.g. a boxed 7L gives 7.
			if (o == null)
				return 0;
			else
				return (long)o;
		}

		public bool UpdatePersonalGroup_Name(long groupNo, DateTime modDate, string name)
		{
			SqlHelper sh = new SqlHelper(GetSqlConnectionString());
			sh.SetCommand("Organization_UpdatePersonalGroup_Name", CommandType.StoredProcedure);
			sh.AddParamWithValue("@GroupNo", groupNo);
			sh.AddParamWithValue("@ModDate", modDate);
			sh.AddParamWithValue("@Name", name);
			int num = sh.ExecuteQuery();
			sh.CloseConnection();
			return num != 0;
		}

		public bool UpdatePersonalGroup_SortNo(long groupNo, DateTime modDate, int sortNo)
		{
			SqlHelper sh = new SqlHelper(GetSqlConnectionString());
			sh.SetCommand("Organization_UpdatePersonalGroup_SortNo", CommandType.StoredProcedure);
			sh.AddParamWithValue("@GroupNo", groupNo);
			sh.AddParamWithValue("@ModDate", modDate);
			sh.AddParamWithValue("@SortNo", sortNo);
			int num = sh.ExecuteQuery();
			sh.CloseConnection();
			return num != 0;
		}

		/// <summary>
		/// The whole member list travels as one string that this method passes unchanged; its
		/// format is whatever the procedure parses.
		/// </summary>
		public bool UpdatePersonalGroup_ListOfUsers(long groupNo, DateTime modDate, string listOfUsers)
		{
			SqlHelper sh = new SqlHelper(GetSqlConnectionString());
			sh.SetCommand("Organization_UpdatePersonalGroup_ListOfUsers", CommandType.StoredProcedure);
			sh.AddParamWithValue("@GroupNo", groupNo);
			sh.AddParamWithValue("@ModDate", modDate);
			sh.AddParamWithValue("@ListOfUsers", listOfUsers);
			int num = sh.ExecuteQuery();
			sh.CloseConnection();
			return num != 0;
		}

		/// <summary>
		/// Removes the group by number and returns true when ExecuteQuery reports a nonzero count,
		/// false on 0.
		/// </summary>
		public bool DeletePersonalGroup(long groupNo)
		{
			SqlHelper sh = new SqlHelper(GetSqlConnectionString());
			sh.SetCommand("Organization_DeletePersonalGroup", CommandType.StoredProcedure);
			sh.AddParamWithValue("@GroupNo", groupNo);
			int num = sh.ExecuteQuery();
			sh.CloseConnection();
			return num != 0;
		}
    }
}
