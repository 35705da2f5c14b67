/*
 * Wraps the quick-link stored procedures; each call opens a fresh SqlHelper on the inherited
 * connection string and closes it after executing. Success is judged differently in each method:
 * insert and delete check that the procedure returned at least one row, update checks for a
 * non-zero integer, and reorder reports true whenever no exception occurs. Insert, delete and
 * reorder catch every exception and report false or null instead, while the read and the update
 * let exceptions reach the caller.
 */
using System;
using System.Data;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.QuickLink.Utils;
namespace WelmeVex.Platform.QuickLink.DataAccess
{
    public class QuickLinkDac : Common.BaseDac
    {

        /// <summary>
        /// 저장된 모든 데이타을 Datatable 로 받아옵니다.
        /// </summary>
        public DataTable GetAllQuickLink(int userNo)
        {
            SqlHelper sqlhelper = new SqlHelper(GetSqlConnectionString());
            
            sqlhelper.SetCommand("QuickLink_GetData", CommandType.StoredProcedure);
            // Rows come back in the procedure's order; QuickLinkBiz sorts them afterwards.
            sqlhelper.AddParamWithValue("@userNo", userNo);

            DataTable dt = sqlhelper.ExecuteForDataTable();
            sqlhelper.CloseConnection();
            return dt;
        }

        /// <summary>
        /// 주기능에 145에서 원클릭로그인 추가
        /// </summary>
        public bool InsertQuickLink(string title, string url, int userno)
        {
            try
            {
                // Delegates to InsertQuickLinkReturnData, which already turns failures into null,
                // so a null table and an empty table both give false.
                DataTable dt = InsertQuickLinkReturnData(title, url, userno);
                if (dt != null && dt.Rows.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// 주기능에 145에서 원클릭로그인 추가
        /// </summary>
        public DataTable InsertQuickLinkReturnData(string title, string url, int userno)
        {
            try
            {
                SqlHelper sqlhelper = new SqlHelper(GetSqlConnectionString());
                
                sqlhelper.SetCommand("QuickLink_AddNew", CommandType.StoredProcedure);
                sqlhelper.AddParamWithValue("@Title", title);
                sqlhelper.AddParamWithValue("@Url", url);
                sqlhelper.AddParamWithValue("@UserNo", userno);
                DataTable dt = sqlhelper.ExecuteForDataTable();
                sqlhelper.CloseConnection();

                return dt;
            }
            catch (Exception)
            {
            }
            // Reached only when the try block threw; callers get null and no exception details.
            return null;
        }




        /// <summary>
        /// 주기능에 145에서 원클릭로그인 전용
        /// </summary>
        public bool UpdateQuickLink(long seq, int userno, string title, string url, int orderId)
        {
            SqlHelper sqlhelper = new SqlHelper(GetSqlConnectionString());
            
            sqlhelper.SetCommand("QuickLink_Update", CommandType.StoredProcedure);
            sqlhelper.AddParamWithValue("@Seq", seq);
            sqlhelper.AddParamWithValue("@UserNo", userno);
            sqlhelper.AddParamWithValue("@Title", title);
            sqlhelper.AddParamWithValue("@Url", url);
            sqlhelper.AddParamWithValue("@OrderId", orderId);

            int result = sqlhelper.ExecuteQuery();
            sqlhelper.CloseConnection();
            // There is no catch here, so a database error reaches the caller instead of becoming
            // false.
            return result != 0;
        }
        /// <summary>
        /// 주기능에 145에서 원클릭로그인 삭제
        /// </summary>
        public bool DeleteQuickLink(long seq)
        {
            try
            {
                SqlHelper sqlhelper = new SqlHelper(GetSqlConnectionString());
                
                sqlhelper.SetCommand("QuickLink_Delete", CommandType.StoredProcedure);
                sqlhelper.AddParamWithValue("@Seq", seq);

                var dt = sqlhelper.ExecuteForDataTable();
                sqlhelper.CloseConnection();

                // Success depends on the delete procedure returning a row set, not on an
                // affected-row count.
                if (dt != null && dt.Rows.Count > 0)
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }


        /// <summary>
        /// 주기능에 145에서 원클릭로그인 순서 변경
        /// </summary>
        public bool ChangeOrderQuickLink(long seq, int orderid)
        {
            try
            {
                SqlHelper sqlhelper = new SqlHelper(GetSqlConnectionString());
                
                sqlhelper.SetCommand("QuickLink_ChangeOrder", CommandType.StoredProcedure);
                sqlhelper.AddParamWithValue("@Seq", seq);
                sqlhelper.AddParamWithValue("@OrderId", orderid);
                // The integer from ExecuteQuery is discarded, so a Seq that matches no link still
                // reports true.
                sqlhelper.ExecuteQuery();
                sqlhelper.CloseConnection();
                return true;
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
