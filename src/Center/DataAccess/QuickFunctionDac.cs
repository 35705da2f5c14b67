/*
 * Keeps each user's list of quick functions: the list is read by user, entries are inserted one at
 * a time, and the whole list is deleted by user. There is no per-function delete here, so changing
 * the list means deleting the user's entries and inserting them again. Each call uses its own
 * SqlHelper, closed before its result is converted.
 */
using System.Data;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class QuickFunctionDac : BaseDac
    {
        /// <summary>
        /// 빠른 기능 목록을 가져온다.
        /// </summary>
        public DataTable GetQuickFunctions(int userNo)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_GetQuickFunctions", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@UserNo", userNo);
            DataTable dt = objSqlHelper.ExecuteForDataTable();
            objSqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 빠른 기능을 추가한다.
        /// </summary>
        public int InsertQuickFunction(int userNo, int applicationNo, string functionId, string iconUrl, string name, string description, string url, bool isPopup, int popupWidth, int popupHeight)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // All ten values are sent as given; popup width and height go along even when isPopup
            // is false.
            objSqlHelper.SetCommand("Center_InsertQuickFunction", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@UserNo", userNo);
            objSqlHelper.AddParamWithValue("@ApplicationNo", applicationNo);
            objSqlHelper.AddParamWithValue("@FunctionId", functionId);
            objSqlHelper.AddParamWithValue("@IconUrl", iconUrl);
            objSqlHelper.AddParamWithValue("@Name", name);
            objSqlHelper.AddParamWithValue("@Description", description);
            objSqlHelper.AddParamWithValue("@Url", url);
            objSqlHelper.AddParamWithValue("@IsPopup", isPopup);
            objSqlHelper.AddParamWithValue("@PopupWidth", popupWidth);
            objSqlHelper.AddParamWithValue("@PopupHeight", popupHeight);
            object result = objSqlHelper.ExecuteForScalar();
            objSqlHelper.CloseConnection();

            // Null maps to 0; any other scalar must be a boxed int for the cast.
            if (result == null) return 0;

            return (int)result;
        }

        /// <summary>
        /// 빠른 기능 목록을 삭제한다.
        /// </summary>
        public bool DeleteQuickFunctions(int userNo)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // Removes every entry for the user in one call. False means only that ExecuteQuery
            // returned 0; any other count, negative included, gives true.
            objSqlHelper.SetCommand("Center_DeleteQuickFunctions", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@UserNo", userNo);
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            return result != 0;
        }
    }
}
