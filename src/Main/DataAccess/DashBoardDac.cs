/*
 * Reads and writes dashboard records by calling one stored procedure per method through SqlHelper,
 * using the connection string supplied by the base class. Each method follows the same order:
 * create a helper, set the procedure name, add parameters, execute, close the connection, then
 * shape the result. Reads return the raw DataTable or DataRow. Inserts return the new board number
 * from a scalar. Updates and deletes turn the helper's integer result into a bool. Each method
 * builds and closes its own helper, so no connection or state is shared between calls.
 */
using WelmeVex.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Data;

namespace WelmeVex.Platform.Main.DataAccess
{
    /// <summary>
    /// 대시보드 DAC
    /// </summary>
    public class DashBoardDac : Common.BaseDac
    {
        /// <summary>
        /// 대시보드 목록 조회
        /// </summary>
        /// <param name="userNo">사용자 번호</param>
        /// <returns>대시보드 목록</returns>
        public DataTable GetDashBoards(int userNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            sqlHelper.SetCommand("Main_GetDashBoards", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@UserNo", userNo);

            DataTable dt = sqlHelper.ExecuteForDataTable();

            // The connection is closed only after execution, so the returned table is already
            // filled when the helper is closed.
            sqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 대시보드 조회
        /// </summary>
        /// <param name="boardNo">보드 번호</param>
        /// <returns>대시보드</returns>
        public DataRow GetDashBoard(int boardNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            sqlHelper.SetCommand("Main_GetDashBoard", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@BoardNo", boardNo);

            DataRow dr = sqlHelper.ExecuteForDataRow();

            sqlHelper.CloseConnection();

            return dr;
        }

        /// <summary>
        /// 대시보드 추가
        /// </summary>
        /// <param name="modUserNo">수정자 번호</param>
        /// <param name="modDate">수정 일자</param>
        /// <param name="name">이름</param>
        /// <returns>추가된 보드 번호</returns>
        public int InsertDashBoard(int modUserNo, DateTime modDate, string name)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            sqlHelper.SetCommand("Main_InsertDashBoard", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Name", name);

            // The scalar result is read as the number of the newly created board.
            object boardNo = sqlHelper.ExecuteForScalar();

            sqlHelper.CloseConnection();

            // A null scalar is reported as 0, so callers can treat 0 as no board created.
            if (boardNo == null)
            {
                return 0;
            }
            // The cast unboxes, so the procedure must return an int-typed value; a boxed long or
            // decimal would throw InvalidCastException even when the number fits.
            return (int)boardNo;
        }

        /// <summary>
        /// 대시보드 수정
        /// </summary>
        /// <param name="boardNo">보드 번호</param>
        /// <param name="modUserNo">수정자 번호</param>
        /// <param name="modDate">수정 일자</param>
        /// <param name="name">이름</param>
        /// <returns>수정 여부</returns>
        public bool UpdateDashBoard(int boardNo, int modUserNo, DateTime modDate, string name)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            sqlHelper.SetCommand("Main_UpdateDashBoard", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@BoardNo", boardNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Name", name);

            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            // Only 0 maps to false; any other result, such as 1 or 3, maps to true.
            return (result != 0);
        }

        /// <summary>
        /// 대시보드 삭제
        /// </summary>
        /// <param name="boardNo">보드 번호</param>
        /// <returns>삭제 여부</returns>
        public bool DeleteDashBoard(int boardNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            sqlHelper.SetCommand("Main_DeleteDashBoard", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@BoardNo", boardNo);

            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            return (result != 0);
        }
    }
}
