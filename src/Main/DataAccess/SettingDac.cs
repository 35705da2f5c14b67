using WelmeVex.Platform.Data;
using System.Data.SqlClient;
using System.Data;

namespace WelmeVex.Platform.Main.DataAccess
{
    /// <summary>
    /// 설정 DAC
    /// </summary>
    public class SettingDac : Common.BaseDac
    {
        /// <summary>
        /// 기본 사용자 설정 조회
        /// </summary>
        /// <param name="settingName">설정명</param>
        /// <returns>기본 사용자 설정</returns>
        public DataRow GetDefaultUserSetting(string settingName)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            sqlHelper.SetCommand("Main_GetDefaultUserSetting", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@SettingName", settingName);
            
            // The setting is looked up by name only; defaults are global, not per user.
            DataRow dr = sqlHelper.ExecuteForDataRow();

            sqlHelper.CloseConnection();

            return dr;
        }

        /// <summary>
        /// 기본 사용자 설정 추가
        /// </summary>
        /// <param name="settingName">설정명</param>
        /// <param name="settingValue">설정값</param>
        /// <returns>추가 여부</returns>
        public bool InsertDefaultUserSetting(string settingName, string settingValue)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Inserting a name that already exists is left to the procedure; this method only
            // reports the affected count.
            sqlHelper.SetCommand("Main_InsertDefaultUserSetting", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@SettingName", settingName);
            sqlHelper.AddParamWithValue("@SettingValue", settingValue);
            
            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            // True on any non-zero affected count.
            return (result != 0);
        }

        /// <summary>
        /// 기본 사용자 설정 수정
        /// </summary>
        /// <param name="settingName">설정명</param>
        /// <param name="settingValue">설정값</param>
        /// <returns>수정 여부</returns>
        public bool UpdateDefaultUserSetting(string settingName, string settingValue)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Updates the global default value for the named setting.
            sqlHelper.SetCommand("Main_UpdateDefaultUserSetting", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@SettingName", settingName);
            sqlHelper.AddParamWithValue("@SettingValue", settingValue);
            
            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            // False when no row matched the setting name, so callers can fall back to an insert.
            return (result != 0);
        }

        /// <summary>
        /// 사용자 설정 조회
        /// </summary>
        /// <param name="userNo">사용자 번호</param>
        /// <returns>사용자 설정</returns>
        public DataRow GetUserSetting(int userNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            sqlHelper.SetCommand("Main_GetUserSetting", CommandType.StoredProcedure);
            // One settings row per user is read; a user with no row must be handled by the caller.
            sqlHelper.AddParamWithValue("@UserNo", userNo);

            DataRow dr = sqlHelper.ExecuteForDataRow();

            sqlHelper.CloseConnection();

            return dr;
        }

        /// <summary>
        /// 사용자 설정 추가
        /// </summary>
        /// <param name="userNo">사용자 번호</param>
        /// <param name="useCustomDashBoard">사용자 정의 대시보드 사용 여부</param>
        /// <param name="order">대시보드 정렬 순서</param>
        /// <param name="isDashBoardChangeNotification">대시보드 변경 시 노티사용 여부</param>
        /// <param name="firstProjectCode">업무 첫 이동 기본 프로젝트 코드</param>
        /// <returns>추가 여부</returns>
		public bool InsertUserSetting(int userNo, bool useCustomDashBoard, string order, bool isDashBoardChangeNotification, string firstProjectCode)
		{
			// Creates the user's settings row with all fields at once; the partial updates below
			// assume this row exists.
			SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

			sqlHelper.SetCommand("Main_InsertUserSetting", CommandType.StoredProcedure);
			sqlHelper.AddParamWithValue("@UserNo", userNo);
			sqlHelper.AddParamWithValue("@UseCustomDashBoard", useCustomDashBoard);
			// The display order travels as one string, while UserSetting holds it as List<int>;
			// callers convert between the two forms.
			sqlHelper.AddParamWithValue("@Order", order);
			sqlHelper.AddParamWithValue("@IsDashBoardChangeNotification", isDashBoardChangeNotification);
			// Both a null project code and an empty string are passed through as given.
			sqlHelper.AddParamWithValue("@FirstProjectCode", firstProjectCode);

			int result = sqlHelper.ExecuteQuery();

			sqlHelper.CloseConnection();

			// True when the procedure reports any non-zero affected count.
			return (result != 0);
		}

		/// <summary>
		/// 사용자 설정 - 대시보드 정렬 순서 수정
		/// </summary>
		/// <param name="userNo">사용자 번호</param>
		/// <param name="order">대시보드 정렬 순서</param>
		/// <returns>수정 여부</returns>
		public bool UpdateUserSetting_DashBoardDisplayOrder(int userNo, string order)
		{
			SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

			// Rewrites only the order column, leaving the other settings as they are.
			sqlHelper.SetCommand("Main_UpdateUserSetting_DashBoardDisplayOrder", CommandType.StoredProcedure);
			sqlHelper.AddParamWithValue("@UserNo", userNo);
			sqlHelper.AddParamWithValue("@Order", order);

			// A user with no settings row gives zero affected rows and so returns false.
			int result = sqlHelper.ExecuteQuery();

			sqlHelper.CloseConnection();

			return (result != 0);
		}

		/// <summary>
		/// 사용자 설정 - 대시보드 변경 시 노티사용 여부 수정
		/// </summary>
		/// <param name="userNo">사용자 번호</param>
		/// <param name="isDashBoardChangeNotification">대시보드 변경 시 노티사용 여부</param>
		/// <returns>수정 여부</returns>
		public bool UpdateUserSetting_IsDashBoardChangeNotification(int userNo, bool isDashBoardChangeNotification)
		{
			SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

			// Changes only the notification flag of an existing settings row.
			sqlHelper.SetCommand("Main_UpdateUserSetting_IsDashBoardChangeNotification", CommandType.StoredProcedure);
			sqlHelper.AddParamWithValue("@UserNo", userNo);
			sqlHelper.AddParamWithValue("@IsDashBoardChangeNotification", isDashBoardChangeNotification);

			int result = sqlHelper.ExecuteQuery();

			sqlHelper.CloseConnection();

			// False when no settings row exists for the user.
			return (result != 0);
		}
		/// <summary>
		/// 업무 첫 이동 기본 프로젝트 코드
		/// </summary>
		/// <param name="userNo">사용자 번호</param>
		/// <param name="firstProjectCode">업무 첫 이동 기본 프로젝트 코드</param>
		/// <returns>수정 여부</returns>
		public bool UpdateUserSettings_FirstProjectCode(int userNo, string firstProjectCode)
		{
			SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

			// The procedure name uses the plural UserSettings, unlike its sibling procedures; it
			// must match the database name exactly.
			sqlHelper.SetCommand("Main_UpdateUserSettings_FirstProjectCode", CommandType.StoredProcedure);
			sqlHelper.AddParamWithValue("@UserNo", userNo);
			sqlHelper.AddParamWithValue("@FirstProjectCode", firstProjectCode);

			int result = sqlHelper.ExecuteQuery();

			sqlHelper.CloseConnection();

			// True only when a row for the user was changed.
			return (result != 0);
		}
	}
}
