/*
 * Reads, creates and deletes user records through the GetUser, InsertUser and DeleteUser
 * procedures, whose names carry no Center_ prefix. Each call builds its own SqlHelper, runs one
 * procedure and closes the helper before the result is returned or converted.
 */
using System.Data;
using System.Data.SqlClient;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Configuration;

namespace WelmeVex.Platform.Center.DataAccess
{
    /// <summary>
    /// Unlike the other DAC classes, this one does not derive from BaseDac. It always uses the
    /// WelmeVex_Center connection string.
    /// </summary>
    public class UserDac
    {
        /// <summary>
        /// 사용자 정보를 가져온다.
        /// </summary>
        public DataRow GetUser(int userNo, string userID)
        {
            SqlHelper objSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

            objSqlHelper.SetCommand("GetUser", CommandType.StoredProcedure);
            // Both the number and the ID are sent on every call; the method does not pick one.
            objSqlHelper.AddParamWithValue("@UserNo", userNo);
            objSqlHelper.AddParamWithValue("@UserID", userID);
            DataRow dr = objSqlHelper.ExecuteForDataRow();
            objSqlHelper.CloseConnection();

            return dr;
        }

        /// <summary>
        /// 사용자 정보를 추가한다.
        /// </summary>
        public int InsertUser(string userID, string password, string FirstName, string lastName, string email, string phone)
        {
            SqlHelper objSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

            objSqlHelper.SetCommand("InsertUser", CommandType.StoredProcedure);
            // All six values are sent exactly as received, FirstName included; nothing is trimmed
            // or checked here.
            objSqlHelper.AddParamWithValue("@UserID", userID);
            objSqlHelper.AddParamWithValue("@Password", password);
            objSqlHelper.AddParamWithValue("@FirstName", FirstName);
            objSqlHelper.AddParamWithValue("@LastName", lastName);
            objSqlHelper.AddParamWithValue("@Email", email);
            objSqlHelper.AddParamWithValue("@Phone", phone);
            object result = objSqlHelper.ExecuteForScalar();
            objSqlHelper.CloseConnection();

            // Null gives 0; any other scalar must be a boxed int for the unboxing cast to succeed.
            if (result == null) return 0;

            return (int)result;
        }

        /// <summary>
        /// 사용자 정보를 삭제한다.
        /// </summary>
        public bool DeleteUser(int userNo)
        {
            SqlHelper objSqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Center);

            objSqlHelper.SetCommand("DeleteUser", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@UserNo", userNo);
            // True for any nonzero count from ExecuteQuery; false only when it returns 0.
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            return result != 0;
        }
    }
}
