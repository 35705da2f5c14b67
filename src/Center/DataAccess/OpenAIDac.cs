/*
 * Adds one log entry per call via Center_InsertOpenAI, with the user number, an integer type and
 * the message text, on a SqlHelper that is closed before the result is read.
 */
using System;
using System.Data;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class OpenAIDac : BaseDac
    {
        /// <summary>
        /// OpenAI 로그를 추가한다.
        /// </summary>
        public long InsertOpenAI(int UserNo, int Type, string Messages)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_InsertOpenAI", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@UserNo", UserNo);
            objSqlHelper.AddParamWithValue("@Type", Type);
            objSqlHelper.AddParamWithValue("@Messages", Messages);

            object result = objSqlHelper.ExecuteForScalar();
            objSqlHelper.CloseConnection();

            // Null gives 0; otherwise the scalar must be a boxed long, or the cast throws.
            if (result == null) return 0;

            return (long)result;
        }


    }
}
