/*
 * Manages holiday groups, the holidays in each group, and the users and departments attached to a
 * group, all through Center_ procedures on BaseDac's connection string. Every method opens a
 * SqlHelper, binds its parameters, executes once and closes, so no state carries between calls.
 * Inserts return the procedure's scalar as an int, with null as 0. Updates and deletes turn the
 * affected count into a bool. Reads pass DataTable, DataRow or DataSet results through unchanged.
 */
using System;
using System.Data;

using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class HolidayDac : BaseDac
    {
        /// <summary>
        /// Takes no parameters and returns whatever list of groups the procedure yields.
        /// </summary>
        public DataTable GetHolidayGroups()
        {
            SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

            oSqlHelper.SetCommand("Center_GetHolidayGroups", CommandType.StoredProcedure);

            DataTable oResult = oSqlHelper.ExecuteForDataTable();

            oSqlHelper.CloseConnection();

            return oResult;
        }

        public int InsertHolidayGroup(int modUserNo, DateTime modDate, string title)
        {
            SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_InsertHolidayGroup", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
			oSqlHelper.AddParamWithValue("@ModDate", modDate);
			oSqlHelper.AddParamWithValue("@Title", title);

			object oResult = oSqlHelper.ExecuteForScalar();

			oSqlHelper.CloseConnection();

			// Null becomes 0, so 0 means no value came back. A non-null result must be a boxed int
			// for the cast below to succeed.
			if (oResult == null)
			{
				return 0;
			}

			return (int)oResult;
        }

        public bool UpdateHolidayGroup_Title(int groupNo, int modUserNo, DateTime modDate, string title)
        {
            SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_UpdateHolidayGroup_Title", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@GroupNo", groupNo);
			oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
			oSqlHelper.AddParamWithValue("@ModDate", modDate);
			oSqlHelper.AddParamWithValue("@Title", title);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			// A count of 0 yields false, and any other value, -1 included, yields true. Every
			// update and delete in this class uses this same rule.
			return oResult != 0;
        }

        public bool DeleteHolidayGroup(int groupNo)
        {
			SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_DeleteHolidayGroup", CommandType.StoredProcedure);
			oSqlHelper.AddParamWithValue("@GroupNo", groupNo);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			return oResult != 0;
		}

		/// <summary>
		/// Returns a DataSet rather than a single table, so all the result sets the procedure
		/// produces arrive from one call. Their order and names are set by the procedure.
		/// </summary>
		public DataSet GetUsersAndDepartmentsOfHolidayGroup(int groupNo)
        {
			SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_GetUsersAndDepartmentsOfHolidayGroup", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@GroupNo", groupNo);

			DataSet oResult = oSqlHelper.ExecuteForDataSet();

			oSqlHelper.CloseConnection();

			return oResult;
		}

		/// <summary>
		/// Sets the group for one user number. DeleteHolidayGroupOfUser below clears that setting
		/// using the user number alone.
		/// </summary>
		public bool UpdateHolidayGroupOfUser(int userNo, int modUserNo, DateTime modDate, int groupNo)
        {
            SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_UpdateHolidayGroupOfUser", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@UserNo", userNo);
			oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
			oSqlHelper.AddParamWithValue("@ModDate", modDate);
			oSqlHelper.AddParamWithValue("@GroupNo", groupNo);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			return oResult != 0;
		}

		public bool DeleteHolidayGroupOfUser(int userNo)
		{
			SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_DeleteHolidayGroupOfUser", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@UserNo", userNo);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			return oResult != 0;
		}

		/// <summary>
		/// Department counterpart of UpdateHolidayGroupOfUser, keyed by department number.
		/// </summary>
		public bool UpdateHolidayGroupOfDepartment(int departNo, int modUserNo, DateTime modDate, int groupNo)
		{
			SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_UpdateHolidayGroupOfDepartment", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@DepartNo", departNo);
			oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
			oSqlHelper.AddParamWithValue("@ModDate", modDate);
			oSqlHelper.AddParamWithValue("@GroupNo", groupNo);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			return oResult != 0;
		}

		public bool DeleteHolidayGroupOfDepartment(int departNo)
        {
			SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_DeleteHolidayGroupOfDepartment", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@DepartNo", departNo);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			return oResult != 0;
		}

        public int GetHolidayGroupNoByUser(int userNo)
        {
			SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_GetHolidayGroupNoByUser", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@UserNo", userNo);

			object oResult = oSqlHelper.ExecuteForScalar();

			oSqlHelper.CloseConnection();

			// Both null and DBNull map to 0, so a caller cannot tell a group numbered 0 apart from
			// a user with no group.
			if (oResult == null || oResult == DBNull.Value)
			{
				return 0;
			}

			// A NULL column value arrives as DBNull and is treated as no group, giving 0.
			return (int)oResult;
		}
        public DataTable GetAllOfHolidays(int groupNo)
        {
            SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_GetAllOfHolidays", CommandType.StoredProcedure);
			oSqlHelper.AddParamWithValue("@GroupNo", groupNo);

			DataTable oResult = oSqlHelper.ExecuteForDataTable();

			oSqlHelper.CloseConnection();

			return oResult;
		}
        /// <summary>
        /// Sends the same group number as GetAllOfHolidays and differs only in the procedure it
        /// calls; the procedure decides which holidays each one returns.
        /// </summary>
        public DataTable GetHolidays(int groupNo)
        {
			SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_GetHolidays", CommandType.StoredProcedure);
			oSqlHelper.AddParamWithValue("@GroupNo", groupNo);

			DataTable oResult = oSqlHelper.ExecuteForDataTable();

			oSqlHelper.CloseConnection();

			return oResult;
		}

        /// <summary>
        /// Returns at most the single row that ExecuteForDataRow yields for the group number.
        /// </summary>
        public DataRow GetHolidayForSaturdayAndSunday(int groupNo)
        {
			SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_GetHolidayForSaturdayAndSunday", CommandType.StoredProcedure);
			oSqlHelper.AddParamWithValue("@GroupNo", groupNo);

			DataRow oResult = oSqlHelper.ExecuteForDataRow();

			oSqlHelper.CloseConnection();

			return oResult;
		}

        /// <summary>
        /// holidayDate is a string, not a DateTime, so its format must be one the procedure can
        /// parse; nothing here checks it.
        /// </summary>
        public bool UpdateHolidayForSaturdayAndSunday(int groupNo, int modUserNo, DateTime modDate, string holidayDate)
        {
			SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_UpdateHolidayForSaturdayAndSunday", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@GroupNo", groupNo);
			oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
			oSqlHelper.AddParamWithValue("@ModDate", modDate);
			oSqlHelper.AddParamWithValue("@HolidayDate", holidayDate);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			return oResult != 0;
		}

        /// <summary>
        /// Dates, lunar and substitution values go to the procedure as strings in whatever form it
        /// expects. holidayType is an int whose meaning is defined in the database.
        /// </summary>
        public int InsertHoliday(int modUserNo, DateTime modDate, int groupNo, int holidayType, string holidayDate, string lunar, string substitution, string title, string description)
        {
			SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_InsertHoliday", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
			oSqlHelper.AddParamWithValue("@ModDate", modDate);
			oSqlHelper.AddParamWithValue("@GroupNo", groupNo);
			oSqlHelper.AddParamWithValue("@HolidayType", holidayType);
			oSqlHelper.AddParamWithValue("@HolidayDate", holidayDate);
			oSqlHelper.AddParamWithValue("@Lunar", lunar);
			oSqlHelper.AddParamWithValue("@Substitution", substitution);
			oSqlHelper.AddParamWithValue("@Title", title);
			oSqlHelper.AddParamWithValue("@Description", description);

			object oResult = oSqlHelper.ExecuteForScalar();

			oSqlHelper.CloseConnection();

			// Same null-to-0 mapping and boxed-int requirement as InsertHolidayGroup.
			if (oResult == null)
			{
				return 0;
			}
			else
			{
				return (int)oResult;
			}
		}
        /// <summary>
        /// The holiday is identified by holidayNo alone, so no group number is sent with an update.
        /// </summary>
        public bool UpdateHoliday(int holidayNo, int modUserNo, DateTime modDate, int holidayType, string holidayDate, string lunar, string substitution, string title, string description)
        {
			SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_UpdateHoliday", CommandType.StoredProcedure);

			oSqlHelper.AddParamWithValue("@HolidayNo", holidayNo);
			oSqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
			oSqlHelper.AddParamWithValue("@ModDate", modDate);
			oSqlHelper.AddParamWithValue("@HolidayType", holidayType);
			oSqlHelper.AddParamWithValue("@HolidayDate", holidayDate);
			oSqlHelper.AddParamWithValue("@Lunar", lunar);
			oSqlHelper.AddParamWithValue("@Substitution", substitution);
			oSqlHelper.AddParamWithValue("@Title", title);
			oSqlHelper.AddParamWithValue("@Description", description);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			return oResult != 0;
		}

        /// <summary>
        /// Deletes by holiday number only. Success follows the count rule given at
        /// UpdateHolidayGroup_Title.
        /// </summary>
        public bool DeleteHoliday(int holidayNo)
        {
			SqlHelper oSqlHelper = new SqlHelper(GetSqlConnectionString());

			oSqlHelper.SetCommand("Center_DeleteHoliday", CommandType.StoredProcedure);
			oSqlHelper.AddParamWithValue("@HolidayNo", holidayNo);

			int oResult = oSqlHelper.ExecuteQuery();

			oSqlHelper.CloseConnection();

			return oResult != 0;
		}
	}
}
