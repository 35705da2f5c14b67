/*
 * Reads and writes user records, department memberships, per-department sort entries, extra
 * key/value fields and skin names. Most methods build a SqlHelper from BaseDac's connection
 * string, set a procedure or SQL text, add parameters, run it and close the connection. They then
 * turn the raw result into a table, a set, an id or a bool. The two Dapper_ methods open a driver
 * connection themselves and branch on AppSettings.DataBaseType. "MSSQL" uses SqlConnection; any
 * other value uses Npgsql with lower-cased procedure and parameter names. Those two methods log
 * any exception and return null; the helper-based methods have no catch of their own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Npgsql;
using Dapper;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Logging;
using Newtonsoft.Json;


namespace WelmeVex.Platform.Organization.DataAccess
{
	/// <summary>
	/// Declares no fields, so each method opens and closes its own connection and the methods can
	/// be called in any order.
	/// </summary>
	public class UserDac : BaseDac
	{
        #region # 일반 사용자 데이터 액세스
        /// <summary>
        /// The procedure applies the alsoDisabled filter; this method only forwards the flag and
        /// hands back the first result table.
        /// </summary>
        public DataTable GetAllUsers(bool alsoDisabled)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetAllUsers", CommandType.StoredProcedure);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			DataTable dt = helper.ExecuteForDataTable();
			helper.CloseConnection();
			return dt;
		}

		/// <summary>
		/// Takes no parameters, so the procedure alone decides which users and columns this variant
		/// returns.
		/// </summary>
		public DataTable GetAllUsers_Mailplug()
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetAllUsers_Mailplug", CommandType.StoredProcedure);
			DataTable dt = helper.ExecuteForDataTable();
			helper.CloseConnection();
			return dt;
		}

		public DataTable GetAllUsers_FLOW(bool alsoDisabled)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetAllUsers_FLOW", CommandType.StoredProcedure);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			DataTable dt = helper.ExecuteForDataTable();
			helper.CloseConnection();
			return dt;
		}

		/// <summary>
		/// Dapper maps each row to a User by matching column names to property names; columns with
		/// no matching property are ignored.
		/// </summary>
		public IEnumerable<User> Dapper_GetAllUsers(bool alsoDisabled)
		{
			try
			{
				// The comparison is exact and case-sensitive, so "mssql" or an empty setting falls
				// through to the Npgsql branch.
				if (AppSettings.DataBaseType == "MSSQL")
				{
					using (var connection = new System.Data.SqlClient.SqlConnection(GetSqlConnectionString()))
					{
						var query = "Organization_GetAllUsers";
						var parameters = new DynamicParameters();
						parameters.Add("@AlsoDisabled", alsoDisabled);

						connection.Open();

						// Dapper's Query buffers rows by default, so the list is fully read before
						// the connection is closed and the returned sequence stays usable
						// afterwards.
						var result = connection.Query<User>(query, parameters, commandType: CommandType.StoredProcedure);

						connection.Close();
						connection.Dispose();

						return result;
					}
				}
				else
				{
					using (var connection = new NpgsqlConnection(GetSqlConnectionString()))
					{
						// Lower-casing matches the names PostgreSQL stores for identifiers created
						// without quotes, e.g. "Organization_GetAllUsers" becomes
						// "organization_getallusers" and "@AlsoDisabled" becomes "@alsodisabled".
						var query = "Organization_GetAllUsers".ToLower();
						var parameters = new DynamicParameters();
						parameters.Add("@AlsoDisabled".ToLower(), alsoDisabled);

						connection.Open();

						var result = connection.Query<User>(query, parameters, commandType: CommandType.StoredProcedure);

						connection.Close();
						connection.Dispose();

						return result;
					}

				}
			}
			catch (Exception ex)
			{
				// The exception is logged and swallowed, so callers must check for null instead of
				// catching.
				LogHelper.ExceptionLog(ex);
				return null;
			}
		}

		/// <summary>
		/// Page index and page size go to the procedure unchanged; whether the index starts at 0 or
		/// 1, and which tables the set holds, is decided there.
		/// </summary>
		public DataSet GetAllUsers_Paging(int currentPageIndex, int pagePerCount, bool alsoDisabled)
		{
			DataSet ds = new DataSet();
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetAllUsers_Paging", CommandType.StoredProcedure);
			helper.AddParamWithValue("@CurrentPageIndex", currentPageIndex);
			helper.AddParamWithValue("@PagePerCount", pagePerCount);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Sends moddate as the cut-off the procedure compares against; the returned set carries
		/// whatever tables the procedure emits.
		/// </summary>
		public DataSet GetAllUsersWithBelongs_Mod(DateTime moddate)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetAllUsersWithBelongs_Mod", CommandType.StoredProcedure);
			helper.AddParamWithValue("@moddate", moddate);
			DataSet ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}

		public DataSet GetAllUsersWithBelongs_CrewChat(bool alsoDisabled)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetAllUsersWithBelongs_CrewChat", CommandType.StoredProcedure);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			DataSet ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}

		public DataSet GetAllUsersWithBelongs(bool alsoDisabled)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetAllUsersWithBelongs", CommandType.StoredProcedure);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			var ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Returns users and their department memberships as two lists in one object; on any
		/// exception the partly filled object is dropped and null is returned.
		/// </summary>
		public User_BelongToDepartment Dapper_GetAllUsersWithBelongs(bool alsoDisabled)
		{
			User_BelongToDepartment ubds = new User_BelongToDepartment();
			try
			{
				if (AppSettings.DataBaseType == "MSSQL")
				{
					using (var connection = new System.Data.SqlClient.SqlConnection(GetSqlConnectionString()))
					{
						var query = "Organization_GetAllUsersWithBelongs";
						var parameters = new DynamicParameters();
						parameters.Add("@AlsoDisabled", alsoDisabled);

						connection.Open();

						// QueryMultiple exposes the procedure's result sets in order, so the first
						// Read must be users and the second memberships; swapping them would bind
						// the wrong columns.
						var result = connection.QueryMultiple(query, parameters, commandType: CommandType.StoredProcedure);
						// ToList materialises each grid while the connection is still open; the
						// grid reader cannot be read after the connection closes.
						ubds.IEUser = result.Read<User>().ToList();
						ubds.IEBelongToDepartment = result.Read<BelongToDepartment>().ToList();

						connection.Close();
						connection.Dispose();
					}
					return ubds;
				}
				else
				{
					// A null users acts as the marker that the first cursor has not yet been
					// fetched.
					IEnumerable<User> users = null;
					IEnumerable<BelongToDepartment> user_belongtodepartment = null;
					using (var connection = new NpgsqlConnection(GetSqlConnectionString()))
					{
						var query = "Organization_GetAllUsersWithBelongs".ToLower();
						var parameters = new DynamicParameters();
						parameters.Add("@AlsoDisabled".ToLower(), alsoDisabled);

						connection.Open();
						// Cursors returned by a PostgreSQL function only stay open inside a
						// transaction; without one, FETCH would find them already closed.
						var transaction = connection.BeginTransaction();


						// The function returns one row per open cursor, each holding a cursor name
						// rather than data.
						var result = connection.Query<string>(query, parameters, commandType: CommandType.StoredProcedure, transaction: transaction);
						foreach (var item in result)
						{
							// The name is double-quoted so PostgreSQL keeps its exact case when
							// looking it up.
							var query2 = $"FETCH ALL IN \"{item}\";";
							// The first cursor fills users and every later one overwrites the
							// membership list. With cursors a and b, users come from a and
							// memberships from b; with a, b and c, memberships come from c; with
							// only a, memberships stay null.
							if (users == null)
							{
								users = connection.Query<User>(query2, transaction: transaction, commandType: CommandType.Text);
							}
							else
							{
								user_belongtodepartment = connection.Query<BelongToDepartment>(query2, transaction: transaction, commandType: CommandType.Text);
							}
						}
						ubds.IEUser = users;
						ubds.IEBelongToDepartment = user_belongtodepartment;

						// Commit runs after both buffered queries have finished reading, so
						// closing the cursors no longer loses rows.
						transaction.Commit();
						connection.Close();
						connection.Dispose();
						return ubds;
					}
				}
			}
			catch (Exception ex)
			{
				LogHelper.ExceptionLog(ex);
				return null;
			}
		}
		#endregion

		#region # 인사관리 사용자 데이터 액세스

		/// <summary>
		/// No parameters; the procedure defines what counts as disabled.
		/// </summary>
		public DataTable GetDisabledUsers()
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetDisabledUsers", CommandType.StoredProcedure);
			DataTable dt = helper.ExecuteForDataTable();
			helper.CloseConnection();
			return dt;
		}

		/// <summary>
		/// The departNo and alsoDisabled filters are applied by the procedure; the department
		/// number is not checked here.
		/// </summary>
		public DataTable GetUsersByDepartment(int departNo, bool alsoDisabled)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetUsersByDepartment", CommandType.StoredProcedure);
			helper.AddParamWithValue("@DepartNo", departNo);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			DataTable dt = helper.ExecuteForDataTable();
			helper.CloseConnection();
			return dt;
		}

		/// <summary>
		/// Same filters as GetUsersByDepartment plus the page index and page size, returned as a
		/// DataSet instead of a single table.
		/// </summary>
		public DataSet GetUsersByDepartment_Paging(int currentPageIndex, int pagePerCount, int departNo, bool alsoDisabled)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetUsersByDepartment_Paging", CommandType.StoredProcedure);
			helper.AddParamWithValue("@CurrentPageIndex", currentPageIndex);
			helper.AddParamWithValue("@PagePerCount", pagePerCount);
			helper.AddParamWithValue("@DepartNo", departNo);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			DataSet ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Forwards the department and flag; how far down child departments are followed is decided
		/// by the procedure.
		/// </summary>
		public DataTable GetUsersOfDepartmentAndIncludeChild(int departNo, bool alsoDisabled)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetUsersOfDepartmentAndIncludeChild", CommandType.StoredProcedure);
			helper.AddParamWithValue("@DepartNo", departNo);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			DataTable dt = helper.ExecuteForDataTable();
			helper.CloseConnection();
			return dt;
		}

		public DataSet GetUsersOfDepartmentAndIncludeChild_Paging(int currentPageIndex, int pagePerCount, int departNo, bool alsoDisabled)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetUsersOfDepartmentAndIncludeChild_Paging", CommandType.StoredProcedure);
			helper.AddParamWithValue("@CurrentPageIndex", currentPageIndex);
			helper.AddParamWithValue("@PagePerCount", pagePerCount);
			helper.AddParamWithValue("@DepartNo", departNo);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			DataSet ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Selects by position number, with the disabled filter applied in the procedure.
		/// </summary>
		public DataTable GetUsersByPosition(int positionNo, bool alsoDisabled)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetUsersByPosition", CommandType.StoredProcedure);
			helper.AddParamWithValue("@PositionNo", positionNo);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			DataTable dt = helper.ExecuteForDataTable();
			helper.CloseConnection();
			return dt;
		}

		public DataSet GetUsersByPosition_Paging(int currentPageIndex, int pagePerCount, int positionNo, bool alsoDisabled)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetUsersByPosition_Paging", CommandType.StoredProcedure);
			helper.AddParamWithValue("@CurrentPageIndex", currentPageIndex);
			helper.AddParamWithValue("@PagePerCount", pagePerCount);
			helper.AddParamWithValue("@PositionNo", positionNo);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			DataSet ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Both keys are always sent together; the procedure decides which of userNo and userID it
		/// matches on.
		/// </summary>
		public DataSet GetUser(int userNo, string userID)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetUser", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNo", userNo);
			helper.AddParamWithValue("@UserID", userID);
			DataSet ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Takes the same pair of keys as GetUser but calls a procedure that returns membership
		/// data as well.
		/// </summary>
		public DataSet GetUser_Belong(int userNo, string userID)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetUser_Belong", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNo", userNo);
			helper.AddParamWithValue("@UserID", userID);
			DataSet ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}
		/// <summary>
		/// Looks up by employee id alone instead of the userNo and userID pair.
		/// </summary>
		public DataSet GetUser_Belong_EmpId(string empID)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetUser_Belong_EmpId", CommandType.StoredProcedure);
			helper.AddParamWithValue("@EmpId", empID);
			DataSet ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}
		public DataSet GetUser_CrewChat(int userNo, string userID)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetUser_CrewChat", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNo", userNo);
			helper.AddParamWithValue("@UserID", userID);
			DataSet ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}

		/// <summary>
		/// RoomNo is a long, unlike the int user and department keys used elsewhere in this class.
		/// </summary>
		public DataTable GetCrewChat_RoomNo_UserList(long RoomNo)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("OrganizationCrewChat_RoomNo_UserList", CommandType.StoredProcedure);
			helper.AddParamWithValue("@RoomNo", RoomNo);
			DataTable dt = helper.ExecuteForDataTable();
			helper.CloseConnection();
			return dt;
		}

		/// <summary>
		/// Returns the scalar from the insert procedure, or 0 when it is null. The scalar must be a
		/// boxed Int32, because a long or decimal would make the (int) unbox throw
		/// InvalidCastException.
		/// </summary>
		public int InsertUser(int modUserNo, DateTime modDate, string userID, string password, string name, string name_EN, string name_CH, string name_JP, string name_VN, string mailAddress, int sex, string cellPhone,
		string companyPhone, string extensionNumber, object entranceDate, object birthDate, int BirthDateType, bool userPhoto, string photo, string timeZone, bool enabled)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_InsertUser", CommandType.StoredProcedure);
			helper.AddParamWithValue("@ModUserNo", modUserNo);
			helper.AddParamWithValue("@ModDate", modDate);
			helper.AddParamWithValue("@UserID", userID);
			helper.AddParamWithValue("@Password", password);
			helper.AddParamWithValue("@Name", name);
			helper.AddParamWithValue("@Name_EN", name_EN);
			helper.AddParamWithValue("@Name_CH", name_CH);
			helper.AddParamWithValue("@Name_JP", name_JP);
			helper.AddParamWithValue("@Name_VN", name_VN);
			helper.AddParamWithValue("@MailAddress", mailAddress);
			helper.AddParamWithValue("@Sex", sex);
			helper.AddParamWithValue("@CellPhone", cellPhone);
			helper.AddParamWithValue("@CompanyPhone", companyPhone);
			helper.AddParamWithValue("@ExtensionNumber", extensionNumber);
			// Convert.ToDateTime then +1 day −1 second moves a midnight value to the last second
			// of the same day: D 00:00:00 becomes D 23:59:59, while D 10:00 becomes D+1 09:59:59.
			// A null argument starts from DateTime.MinValue, and a string is parsed with the
			// current culture.
			helper.AddParamWithValue("@EntranceDate", Convert.ToDateTime(entranceDate).AddDays(1).AddSeconds(-1));
			helper.AddParamWithValue("@BirthDate", Convert.ToDateTime(birthDate).AddDays(1).AddSeconds(-1));
			helper.AddParamWithValue("@BirthDateType", BirthDateType);
			helper.AddParamWithValue("@UserPhoto", userPhoto);
			helper.AddParamWithValue("@Photo", photo);
			helper.AddParamWithValue("@TimeZone", timeZone);
			helper.AddParamWithValue("@Enabled", enabled);
			object result = helper.ExecuteForScalar();
			helper.CloseConnection();
			if (result == null)
				return 0;
			else
				return (int)result;
		}

		/// <summary>
		/// Sends only the five fields needed for the first account; the result is read the same way
		/// as in InsertUser, so 0 means no scalar came back.
		/// </summary>
		public int InsertFirstManager(string userID, string password, string name, string name_EN, string mailAddress)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_InsertFirstManager", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserID", userID);
			helper.AddParamWithValue("@Password", password);
			helper.AddParamWithValue("@Name", name);
			helper.AddParamWithValue("@Name_EN", name_EN);
			helper.AddParamWithValue("@MailAddress", mailAddress);
			object result = helper.ExecuteForScalar();
			helper.CloseConnection();
			if (result == null)
				return 0;
			else
				return (int)result;
		}

		/// <summary>
		/// Only an affected count of exactly 0 gives false; any other value, including a negative
		/// one, gives true.
		/// </summary>
		public bool UpdateUser_Enabled(int userNo, int modUserNo, DateTime modDate, bool enabled)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_UpdateUser_Enabled", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNo", userNo);
			helper.AddParamWithValue("@ModUserNo", modUserNo);
			helper.AddParamWithValue("@ModDate", modDate);
			helper.AddParamWithValue("@Enabled", enabled);
			int affected = helper.ExecuteQuery();
			helper.CloseConnection();
			if (affected == 0)
				return false;
			else
				return true;
		}

		public bool UpdateUser_Password(int userNo, int modUserNo, DateTime modDate, string password)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_UpdateUser_Password", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNo", userNo);
			helper.AddParamWithValue("@ModUserNo", modUserNo);
			helper.AddParamWithValue("@ModDate", modDate);
			helper.AddParamWithValue("@Password", password);
			int affected;
			// SQL Server reports the row count directly, while the other database path expects the
			// procedure to return the count as a scalar value.
			if (AppSettings.DataBaseType == "MSSQL")
			{
				affected = helper.ExecuteQuery();
			}
			else
			{
				// The scalar must be non-null and its text must parse as an int; otherwise this
				// line throws and the connection is not closed.
				affected = int.Parse(helper.ExecuteForScalar().ToString());
			}


			helper.CloseConnection();
			if (affected == 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Sends the password together with the profile fields, but not the enabled flag, which
		/// only UpdateUser_Enabled changes.
		/// </summary>
		public bool UpdateUser(int userNo, int modUserNo, DateTime modDate, string password, string name_Default, string name_EN, string name_CH, string name_JP, string name_VN, string mailAddress, int sex,
		string cellPhone, string companyPhone, string extensionNumber, object entranceDate, object birthDate, int BirthDateType, bool userPhoto, string photo, string timeZone)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_UpdateUser", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNo", userNo);
			helper.AddParamWithValue("@ModUserNo", modUserNo);
			helper.AddParamWithValue("@ModDate", modDate);
			helper.AddParamWithValue("@Password", password);
			helper.AddParamWithValue("@Name", name_Default);
			helper.AddParamWithValue("@Name_EN", name_EN);
			helper.AddParamWithValue("@Name_CH", name_CH);
			helper.AddParamWithValue("@Name_JP", name_JP);
			helper.AddParamWithValue("@Name_VN", name_VN);
			helper.AddParamWithValue("@MailAddress", mailAddress);
			helper.AddParamWithValue("@Sex", sex);
			helper.AddParamWithValue("@CellPhone", cellPhone);
			helper.AddParamWithValue("@CompanyPhone", companyPhone);
			helper.AddParamWithValue("@ExtensionNumber", extensionNumber);
			// Applies the same end-of-day shift as InsertUser, so dates stored through either
			// method line up.
			helper.AddParamWithValue("@EntranceDate", Convert.ToDateTime(entranceDate).AddDays(1).AddSeconds(-1));
			helper.AddParamWithValue("@BirthDate", Convert.ToDateTime(birthDate).AddDays(1).AddSeconds(-1));
			helper.AddParamWithValue("@BirthDateType", BirthDateType);
			helper.AddParamWithValue("@UserPhoto", userPhoto);
			helper.AddParamWithValue("@Photo", photo);
			helper.AddParamWithValue("@TimeZone", timeZone);
			int affected = helper.ExecuteQuery();
			helper.CloseConnection();
			if (affected == 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Leaves out the password, photo and time zone, so those columns are not sent from here.
		/// </summary>
		public bool UpdateUser_Personal(int userNo, int modUserNo, DateTime modDate, string name_Default, string name_EN, string name_CH, string name_JP, string name_VN, string mailAddress, int sex,
		   string cellPhone, string companyPhone, string extensionNumber, object birthDate, int BirthDateType, object entranceDate)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_UpdateUser_Personal", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNo", userNo);
			helper.AddParamWithValue("@ModUserNo", modUserNo);
			helper.AddParamWithValue("@ModDate", modDate);
			helper.AddParamWithValue("@Name", name_Default);
			helper.AddParamWithValue("@Name_EN", name_EN);
			helper.AddParamWithValue("@Name_CH", name_CH);
			helper.AddParamWithValue("@Name_JP", name_JP);
			helper.AddParamWithValue("@Name_VN", name_VN);
			helper.AddParamWithValue("@MailAddress", mailAddress);
			helper.AddParamWithValue("@Sex", sex);
			helper.AddParamWithValue("@CellPhone", cellPhone);
			helper.AddParamWithValue("@CompanyPhone", companyPhone);
			helper.AddParamWithValue("@ExtensionNumber", extensionNumber);
			// The birth date is sent before the entrance date here, but both get the same
			// end-of-day shift.
			helper.AddParamWithValue("@BirthDate", Convert.ToDateTime(birthDate).AddDays(1).AddSeconds(-1));
			helper.AddParamWithValue("@BirthDateType", BirthDateType);
			helper.AddParamWithValue("@EntranceDate", Convert.ToDateTime(entranceDate).AddDays(1).AddSeconds(-1));
			int affected = helper.ExecuteQuery();
			helper.CloseConnection();
			if (affected == 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// userPhoto and photo are sent as a pair; any rule tying the flag to the path is in the
		/// procedure.
		/// </summary>
		public bool UpdateUser_Photo(int userNo, int modUserNo, DateTime modDate, bool userPhoto, string photo)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_UpdateUser_Photo", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNo", userNo);
			helper.AddParamWithValue("@ModUserNo", modUserNo);
			helper.AddParamWithValue("@ModDate", modDate);
			helper.AddParamWithValue("@UserPhoto", userPhoto);
			helper.AddParamWithValue("@Photo", photo);
			int affected = helper.ExecuteQuery();
			helper.CloseConnection();
			if (affected == 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Returns the new membership key as a long; the scalar must be a boxed Int64, or the unbox
		/// throws InvalidCastException.
		/// </summary>
		public long InsertBelongToDepartment(int userNo, int departNo, int positionNo, int dutyNo, bool isDefault)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_InsertBelongToDepartment", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNo", userNo);
			helper.AddParamWithValue("@DepartNo", departNo);
			helper.AddParamWithValue("@PositionNo", positionNo);
			helper.AddParamWithValue("@DutyNo", dutyNo);
			helper.AddParamWithValue("@IsDefault", isDefault);
			object result = helper.ExecuteForScalar();
			helper.CloseConnection();
			if (result == null)
				return 0;
			else
				return (long)result;
		}

		/// <summary>
		/// Updates one membership row found by belongNo; false means no row was affected.
		/// </summary>
		public bool UpdateBelongToDepartment(long belongNo, int departNo, int positionNo, int dutyNo, bool isDefault)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_UpdateBelongToDepartment", CommandType.StoredProcedure);
			helper.AddParamWithValue("@BelongNo", belongNo);
			helper.AddParamWithValue("@DepartNo", departNo);
			helper.AddParamWithValue("@PositionNo", positionNo);
			helper.AddParamWithValue("@DutyNo", dutyNo);
			helper.AddParamWithValue("@IsDefault", isDefault);
			int affected = helper.ExecuteQuery();
			helper.CloseConnection();
			if (affected == 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// false means nothing was deleted, for example because the key did not exist.
		/// </summary>
		public bool DeleteBelongToDepartment(long belongNo)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_DeleteBelongToDepartment", CommandType.StoredProcedure);
			helper.AddParamWithValue("@BelongNo", belongNo);
			int affected = helper.ExecuteQuery();
			helper.CloseConnection();
			if (affected == 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// The result has no null check, so the procedure must always return a boxed Int32; a null
		/// scalar would throw on the unbox.
		/// </summary>
		public int GetCountOfSortingEachDepartment(int departNo)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetCountOfSortingEachDepartment", CommandType.StoredProcedure);
			helper.AddParamWithValue("@DepartNo", departNo);
			object result = helper.ExecuteForScalar();
			helper.CloseConnection();
			return (int)result;
		}

		/// <summary>
		/// Returns the new sort entry's key as a long, or 0 when the procedure returns nothing.
		/// </summary>
		public long InsertSortingEachDepartment(int departNo, int userNo, int sortNo)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_InsertSortingEachDepartment", CommandType.StoredProcedure);
			helper.AddParamWithValue("@DepartNo", departNo);
			helper.AddParamWithValue("@UserNo", userNo);
			helper.AddParamWithValue("@SortNo", sortNo);
			object result = helper.ExecuteForScalar();
			helper.CloseConnection();
			if (result == null)
				return 0;
			else
				return (long)result;
		}

		/// <summary>
		/// Removes the sort entry for one user in one department; both keys are needed to identify
		/// it.
		/// </summary>
		public bool DeleteSortingEachDepartment(int departNo, int userNo)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_DeleteSortingEachDepartment", CommandType.StoredProcedure);
			helper.AddParamWithValue("@DepartNo", departNo);
			helper.AddParamWithValue("@UserNo", userNo);
			int affected = helper.ExecuteQuery();
			helper.CloseConnection();
			if (affected == 0)
				return false;
			else
				return true;
		}

		/// <summary>
		/// Calls a Center_ procedure instead of an Organization_ one; false means no rows for the
		/// user were removed.
		/// </summary>
		public bool DeleteSessionUserNo(int userNo)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Center_DeleteSessionUserNo", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNo", userNo);
			int affected = helper.ExecuteQuery();
			helper.CloseConnection();
			if (affected == 0)
				return false;
			else
				return true;
		}

		#endregion

		#region # 사용자 검색 데이터 액세스

		/// <summary>
		/// searchText is sent as a parameter, so the matching rules live in the procedure.
		/// </summary>
		public DataTable GetAllUsers_ToSearch(bool alsoDisabled, string searchText)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetAllUsers_ToSearch", CommandType.StoredProcedure);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			helper.AddParamWithValue("@SearchText", searchText);
			DataTable dt = helper.ExecuteForDataTable();
			helper.CloseConnection();
			return dt;
		}

		public DataSet GetAllUsers_ToSearch_Paging(int currentPageIndex, int pagePerCount, bool alsoDisabled, string searchText)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetAllUsers_ToSearch_Paging", CommandType.StoredProcedure);
			helper.AddParamWithValue("@CurrentPageIndex", currentPageIndex);
			helper.AddParamWithValue("@PagePerCount", pagePerCount);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			helper.AddParamWithValue("@SearchText", searchText);
			DataSet ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}

		/// <summary>
		/// Adds treeType to the paged search; the procedure decides which fields each treeType
		/// value searches.
		/// </summary>
		public DataSet GetAllUsers_ToSearch_Field_Paging(int currentPageIndex, int pagePerCount, bool alsoDisabled, string searchText, string treeType)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetAllUsers_ToSearch_Field_Paging", CommandType.StoredProcedure);
			helper.AddParamWithValue("@CurrentPageIndex", currentPageIndex);
			helper.AddParamWithValue("@PagePerCount", pagePerCount);
			helper.AddParamWithValue("@AlsoDisabled", alsoDisabled);
			helper.AddParamWithValue("@SearchText", searchText);
			helper.AddParamWithValue("@TreeType", treeType);
			DataSet ds = helper.ExecuteForDataSet();
			helper.CloseConnection();
			return ds;
		}
        #endregion

        #region # 사용자 추가필드

		/// <summary>
		/// UserNos is passed as a single string; the procedure defines how multiple numbers inside
		/// it are separated.
		/// </summary>
		public DataTable GetUserAddfields(string UserNos, string key)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetUserAddfields", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNos", UserNos);
			helper.AddParamWithValue("@Key", key);
			DataTable dt = helper.ExecuteForDataTable();
			helper.CloseConnection();
			return dt;
		}

		/// <summary>
		/// Sends both userno and userid along with the key and value; false means the procedure
		/// affected no rows.
		/// </summary>
		public bool Update_Addfields(int userno, string userid, string value, string key)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_Update_Addfields", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNo", userno);
			helper.AddParamWithValue("@UserId", userid);
			helper.AddParamWithValue("@Value", value);
			helper.AddParamWithValue("@Key", key);
			int affected = helper.ExecuteQuery();
			helper.CloseConnection();
			if (affected == 0)
				return false;
			else
				return true;
		}

		public string Get_Scalar_UserAddfields(int userno, string key)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_Get_Scalar_UserAddfields", CommandType.StoredProcedure);
			helper.AddParamWithValue("@UserNo", userno);
			helper.AddParamWithValue("@key", key);
			object result = helper.ExecuteForScalar();
			helper.CloseConnection();
			// A null scalar becomes an empty string; any non-string scalar would fail the (string)
			// cast.
			return result == null ? "" : (string)result;
        }

		#endregion

		#region # 사용자 스킨 

		/// <summary>
		/// Starts from true and only becomes false when the scalar reads "NULL".
		/// </summary>
		public bool IsUserSkin(int UserNo)
		{
			bool ret = true;
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());

			// ISNULL turns a missing skin into the text 'NULL', so a NULL column reads as "no
			// skin". A missing user row gives a null scalar, which Convert.ToString turns into "",
			// so that case returns true.
			string query = "SELECT ISNULL(SkinName,'NULL') AS SkinName FROM Organization_Users WHERE UserNo = " + UserNo.ToString();

			if (AppSettings.DataBaseType != "MSSQL")
			{
				// Rewrites the T-SQL for the other database: ISNULL becomes coalesce, and "dbo."
				// and NOLOCK hints are stripped. Only the ISNULL rewrite changes this query.
				query = query.Replace("dbo.", "").Replace("IsNull(", "coalesce(").Replace("isnull(", "coalesce(").Replace("ISNULL(", "coalesce(").Replace("(NOLOCK)", "").Replace("(nolock)", "");

			}
			helper.SetCommand(query, CommandType.Text);
			object ox = helper.ExecuteForScalar();
			helper.CloseConnection();
			if (Convert.ToString(ox) == "NULL")
				ret = false;
			return ret;
		}

		public string GetUserSkinName(int UserNo)
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());

			// Uses '' as the default, so a NULL skin and a missing user both come back as an empty
			// string.
			string query = "SELECT ISNULL(SkinName,'') AS SkinName FROM Organization_Users (NOLOCK) WHERE UserNo = " + UserNo.ToString();

			if (AppSettings.DataBaseType != "MSSQL")
			{
				// Here the NOLOCK hint is present and gets removed, along with the ISNULL rewrite.
				query = query.Replace("dbo.", "").Replace("IsNull(", "coalesce(").Replace("isnull(", "coalesce(").Replace("ISNULL(", "coalesce(").Replace("(NOLOCK)", "").Replace("(nolock)", "");
			}

			helper.SetCommand(query, CommandType.Text);
			object result = helper.ExecuteForScalar();
			helper.CloseConnection();

			return result == null ? "" : Convert.ToString(result);
		}

		/// <summary>
		/// The user number is formatted into the text while the skin name goes in as a parameter.
		/// The UPDATE needs no rewriting for either database.
		/// </summary>
		public void SaveUserSkin(int UserNo, string SkinName)
		{
			string query = @"
                        UPDATE Organization_Users
                        SET
                            SkinName = @SkinName
                        WHERE UserNo = {0}
                ";
			query = string.Format(query, UserNo);

			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand(query, CommandType.Text);
			helper.AddParamWithValue("@SkinName", SkinName);
			// The affected count is ignored, so saving for a user number with no row ends without
			// any signal.
			helper.ExecuteQuery();
			helper.CloseConnection();
		}
		#endregion
		/// <summary>
		/// Like GetCountOfSortingEachDepartment, this expects a boxed Int32 and has no fallback for
		/// null.
		/// </summary>
		public int GetUsersCount()
		{
			SqlHelper helper = new SqlHelper(GetSqlConnectionString());
			helper.SetCommand("Organization_GetUsersCount", CommandType.StoredProcedure);
			object result = helper.ExecuteForScalar();
			helper.CloseConnection();
			return (int)result;
		}
	}
}
