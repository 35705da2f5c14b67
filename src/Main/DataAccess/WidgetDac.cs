using WelmeVex.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Data;

namespace WelmeVex.Platform.Main.DataAccess
{
    /// <summary>
    /// Stored-procedure access for the widget catalogue, board placements, initial placements and
    /// user-made placements; every method opens and closes its own connection.
    /// </summary>
    public class WidgetDac : Common.BaseDac
    {
        #region 위젯
        /// <summary>
        /// 위젯 분류 목록 조회
        /// </summary>
        /// <param name="alsoDisabled">비활성 여부</param>
        /// <returns>위젯 분류 목록</returns>
        public DataTable GetWidgetCategories(bool alsoDisabled)
        {
            // Each call builds a new SqlHelper from the base connection string, so calls share no
            // transaction.
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            sqlHelper.SetCommand("Main_GetWidgetCategories", CommandType.StoredProcedure);
            // When true the procedure is asked to include disabled categories as well; when false
            // only enabled ones are expected.
            sqlHelper.AddParamWithValue("@AlsoDisabled", alsoDisabled);

            // The result is flat; any nesting into ChildCategories or RootCategories is done by
            // the caller.
            DataTable dt = sqlHelper.ExecuteForDataTable();

            // An exception from the query skips this close, since there is no try/finally around
            // it.
            sqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 위젯 목록 조회
        /// </summary>
        /// <param name="categoryNo">분류 번호</param>
        /// <returns>위젯 목록</returns>
        public DataTable GetWidgets(int categoryNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Lists widgets within one category number.
            sqlHelper.SetCommand("Main_GetWidgets", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@CategoryNo", categoryNo);

            DataTable dt = sqlHelper.ExecuteForDataTable();

            sqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 위젯 조회
        /// </summary>
        /// <param name="widgetNo">위젯 번호</param>
        /// <returns>위젯</returns>
        public DataRow GetWidget(int widgetNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Looks up a single widget by its number.
            sqlHelper.SetCommand("Main_GetWidget", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@WidgetNo", widgetNo);

            // Callers must handle the case where the widget number matches nothing.
            DataRow dr = sqlHelper.ExecuteForDataRow();
            
            sqlHelper.CloseConnection();

            return dr;
        }
        #endregion

        #region 위젯 배치
        /// <summary>
        /// 위젯 배치 목록 조회
        /// </summary>
        /// <param name="boardNo">보드 번호</param>
        /// <returns>위젯 배치 목록</returns>
        public DataTable GetWidgetPlacements(int boardNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Returns the placements on one board, as read into WidgetPlacement.
            sqlHelper.SetCommand("Main_GetWidgetPlacements", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@BoardNo", boardNo);

            DataTable dt = sqlHelper.ExecuteForDataTable();

            sqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 위젯 배치 추가
        /// </summary>
        /// <param name="modUserNo">수정자 번호</param>
        /// <param name="modDate">수정 일자</param>
        /// <param name="widgetNo">위젯 번호</param>
        /// <param name="boardNo">보드 번호</param>
        /// <param name="isFixed">고정 여부</param>
        /// <param name="left">왼쪽</param>
        /// <param name="top">위쪽</param>
        /// <param name="width">너비</param>
        /// <param name="height">높이</param>
        /// <param name="zIndex">계층순서</param>
        /// <returns>추가된 배치 번호</returns>
        public int InsertWidgetPlacement(int modUserNo, DateTime modDate, int widgetNo, int boardNo, bool isFixed, int left, int top, int width, int height, int zIndex)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Adds a widget to a board, including whether it is fixed and its stacking order.
            sqlHelper.SetCommand("Main_InsertWidgetPlacement", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@WidgetNo", widgetNo);
            sqlHelper.AddParamWithValue("@BoardNo", boardNo);
            sqlHelper.AddParamWithValue("@IsFixed", isFixed);
            sqlHelper.AddParamWithValue("@Left", left);
            sqlHelper.AddParamWithValue("@Top", top);
            sqlHelper.AddParamWithValue("@Width", width);
            sqlHelper.AddParamWithValue("@Height", height);
            // ZIndex is stored as given; keeping it unique among a board's placements is not done
            // here.
            sqlHelper.AddParamWithValue("@ZIndex", zIndex);

            // The procedure is expected to select the new placement number as its scalar.
            object placeNo = sqlHelper.ExecuteForScalar();

            sqlHelper.CloseConnection();

            // A null scalar yields 0, so 0 means no placement number came back; DBNull is not
            // caught here.
            if (placeNo == null)
            {
                return 0;
            }
            // Unboxing to int throws if the procedure returns a decimal or bigint.
            return (int)placeNo;
        }

        /// <summary>
        /// 위젯 배치 수정
        /// </summary>
        /// <param name="placeNo">배치 번호</param>
        /// <param name="modUserNo">수정자 번호</param>
        /// <param name="modDate">수정 일자</param>
        /// <param name="widgetNo">위젯 번호</param>
        /// <param name="boardNo">보드 번호</param>
        /// <param name="isFixed">고정 여부</param>
        /// <param name="left">왼쪽</param>
        /// <param name="top">위쪽</param>
        /// <param name="width">너비</param>
        /// <param name="height">높이</param>
        /// <param name="zIndex">계층순서</param>
        /// <returns>수정 여부</returns>
        public bool UpdateWidgetPlacement(int placeNo, int modUserNo, DateTime modDate, int widgetNo, int boardNo, bool isFixed, int left, int top, int width, int height, int zIndex)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Replaces every column of the placement, so callers must pass the full current state,
            // not just changed fields.
            sqlHelper.SetCommand("Main_UpdateWidgetPlacement", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PlaceNo", placeNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@WidgetNo", widgetNo);
            // A placement can be moved to another board by passing a different board number.
            sqlHelper.AddParamWithValue("@BoardNo", boardNo);
            sqlHelper.AddParamWithValue("@IsFixed", isFixed);
            sqlHelper.AddParamWithValue("@Left", left);
            sqlHelper.AddParamWithValue("@Top", top);
            sqlHelper.AddParamWithValue("@Width", width);
            sqlHelper.AddParamWithValue("@Height", height);
            sqlHelper.AddParamWithValue("@ZIndex", zIndex);

            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            // True when the procedure reports any non-zero affected count.
            return (result != 0);
        }

        /// <summary>
        /// 위젯 배치 삭제
        /// </summary>
        /// <param name="placeNo">배치 번호</param>
        /// <returns>삭제 여부</returns>
        public bool DeleteWidgetPlacement(int placeNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Removes one placement by its number; the widget definition is not touched.
            sqlHelper.SetCommand("Main_DeleteWidgetPlacement", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PlaceNo", placeNo);

            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            // False when no placement had that number.
            return (result != 0);
        }


        #region 초기 위젯 배치
        /// <summary>
        /// 초기 위젯 배치 목록 조회
        /// </summary>
        /// <returns>초기 위젯 배치 목록</returns>
        public DataTable GetInitialWidgetPlacements()
        {
            // Initial placements are global templates, so no board or user filter is passed.
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // The procedure takes no parameters at all.
            sqlHelper.SetCommand("Main_GetInitialWidgetPlacements", CommandType.StoredProcedure);

            DataTable dt = sqlHelper.ExecuteForDataTable();

            sqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 초기 위젯 배치 추가
        /// </summary>
        /// <param name="modUserNo">수정자 번호</param>
        /// <param name="modDate">수정 일자</param>
        /// <param name="widgetNo">위젯 번호</param>
        /// <param name="isFixed">고정 여부</param>
        /// <param name="left">왼쪽</param>
        /// <param name="top">위쪽</param>
        /// <param name="width">너비</param>
        /// <param name="height">높이</param>
        /// <returns>추가된 배치 번호</returns>
        public int InsertInitialWidgetPlacement(int modUserNo, DateTime modDate, int widgetNo, bool isFixed, int left, int top, int width, int height)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // A template placement has no board number and no stacking order, unlike a board
            // placement.
            sqlHelper.SetCommand("Main_InsertInitialWidgetPlacement", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@WidgetNo", widgetNo);
            sqlHelper.AddParamWithValue("@IsFixed", isFixed);
            sqlHelper.AddParamWithValue("@Left", left);
            sqlHelper.AddParamWithValue("@Top", top);
            sqlHelper.AddParamWithValue("@Width", width);
            sqlHelper.AddParamWithValue("@Height", height);

            // The new template placement number comes back as the scalar.
            object placeNo = sqlHelper.ExecuteForScalar();

            sqlHelper.CloseConnection();

            // 0 means no placement number was returned.
            if (placeNo == null)
            {
                return 0;
            }
            // Needs an int scalar for the unboxing to succeed.
            return (int)placeNo;
        }

        /// <summary>
        /// 초기 위젯 배치 수정
        /// </summary>
        /// <param name="placeNo">배치 번호</param>
        /// <param name="modUserNo">수정자 번호</param>
        /// <param name="modDate">수정 일자</param>
        /// <param name="widgetNo">위젯 번호</param>
        /// <param name="isFixed">고정 여부</param>
        /// <param name="left">왼쪽</param>
        /// <param name="top">위쪽</param>
        /// <param name="width">너비</param>
        /// <param name="height">높이</param>
        /// <returns>수정 여부</returns>
        public bool UpdateInitialWidgetPlacement(int placeNo, int modUserNo, DateTime modDate, int widgetNo, bool isFixed, int left, int top, int width, int height)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Overwrites all columns of the template, so partial values would blank the rest.
            sqlHelper.SetCommand("Main_UpdateInitialWidgetPlacement", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PlaceNo", placeNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@WidgetNo", widgetNo);
            sqlHelper.AddParamWithValue("@IsFixed", isFixed);
            sqlHelper.AddParamWithValue("@Left", left);
            sqlHelper.AddParamWithValue("@Top", top);
            sqlHelper.AddParamWithValue("@Width", width);
            sqlHelper.AddParamWithValue("@Height", height);

            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            // True when the procedure reports any non-zero affected count.
            return (result != 0);
        }

        /// <summary>
        /// 초기 위젯 배치 삭제
        /// </summary>
        /// <param name="placeNo">배치 번호</param>
        /// <returns>삭제 여부</returns>
        public bool DeleteInitialWidgetPlacement(int placeNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Removes a template only; placements already copied onto boards are a separate matter
            // for the procedure.
            sqlHelper.SetCommand("Main_DeleteInitialWidgetPlacement", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PlaceNo", placeNo);

            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            // False when no template had that number.
            return (result != 0);
        }
        #endregion

        #region 사용자 위젯 배치
        /// <summary>
        /// 사용자 위젯 배치 목록 조회
        /// </summary>
        /// <param name="boardNo">보드 번호</param>
        /// <returns>사용자 위젯 배치 목록</returns>
        public DataTable GetUserWidgetPlacements(int boardNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // User-made placements are read by board and carry a type number and free-form data
            // instead of a widget number.
            sqlHelper.SetCommand("Main_GetUserWidgetPlacements", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@BoardNo", boardNo);

            // WidgetData arrives as a column value; turning it into the model's Dictionary is done
            // by the caller.
            DataTable dt = sqlHelper.ExecuteForDataTable();

            sqlHelper.CloseConnection();

            return dt;
        }

        /// <summary>
        /// 사용자 위젯 배치 조회
        /// </summary>
        /// <param name="placeNo">배치 번호</param>
        /// <returns>사용자 위젯 배치</returns>
        public DataRow GetUserWidgetPlacement(int placeNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Reads one user placement by its number.
            sqlHelper.SetCommand("Main_GetUserWidgetPlacement", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PlaceNo", placeNo);

            // Callers must handle the case where no row matches.
            DataRow dr = sqlHelper.ExecuteForDataRow();

            sqlHelper.CloseConnection();

            return dr;
        }

        /// <summary>
        /// 사용자 위젯 배치 추가
        /// </summary>
        /// <param name="modUserNo">수정자 번호</param>
        /// <param name="modDate">수정 일자</param>
        /// <param name="boardNo">보드 번호</param>
        /// <param name="typeNo">유형 번호</param>
        /// <param name="widgetData">위젯 데이터</param>
        /// <param name="left">왼쪽</param>
        /// <param name="top">위쪽</param>
        /// <param name="width">너비</param>
        /// <param name="height">높이</param>
        /// <param name="zIndex">계층 순서</param>
        /// <returns>추가된 배치 번호</returns>
        public int InsertUserWidgetPlacement(int modUserNo, DateTime modDate, int boardNo, int typeNo, string widgetData, int left, int top, int width, int height, int zIndex)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Adds a user-made widget; widgetData is passed as a string while UserWidgetPlacement
            // holds a Dictionary, so the caller serializes it.
            sqlHelper.SetCommand("Main_InsertUserWidgetPlacement", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@BoardNo", boardNo);
            sqlHelper.AddParamWithValue("@TypeNo", typeNo);
            // The string is stored as given; its format is set by whoever writes and reads it.
            sqlHelper.AddParamWithValue("@WidgetData", widgetData);
            sqlHelper.AddParamWithValue("@Left", left);
            sqlHelper.AddParamWithValue("@Top", top);
            sqlHelper.AddParamWithValue("@Width", width);
            sqlHelper.AddParamWithValue("@Height", height);
            sqlHelper.AddParamWithValue("@ZIndex", zIndex);
            
            // The new placement number comes back as the scalar.
            object placeNo = sqlHelper.ExecuteForScalar();

            sqlHelper.CloseConnection();

            // A null scalar yields 0, meaning no placement number was returned.
            if (placeNo == null)
            {
                return 0;
            }
            // Needs an int scalar, or the unboxing throws.
            return (int)placeNo;
        }

        /// <summary>
        /// 사용자 위젯 배치 수정 - 위치
        /// </summary>
        /// <param name="placeNo">배치 번호</param>
        /// <param name="modUserNo">수정자 번호</param>
        /// <param name="modDate">수정 일자</param>
        /// <param name="left">왼쪽</param>
        /// <param name="top">위쪽</param>
        /// <param name="width">너비</param>
        /// <param name="height">높이</param>
        /// <param name="zIndex">계층 순서</param>
        /// <returns>수정 여부</returns>
        public bool UpdateUserWidgetPlacement_Position(int placeNo, int modUserNo, DateTime modDate, int left, int top, int width, int height, int zIndex)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Changes only position, size and stacking order; type and widget data stay as stored.
            sqlHelper.SetCommand("Main_UpdateUserWidgetPlacement_Position", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PlaceNo", placeNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Left", left);
            sqlHelper.AddParamWithValue("@Top", top);
            sqlHelper.AddParamWithValue("@Width", width);
            sqlHelper.AddParamWithValue("@Height", height);
            sqlHelper.AddParamWithValue("@ZIndex", zIndex);

            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            // False when no user placement had that number.
            return (result != 0);
        }

        /// <summary>
        /// 사용자 위젯 배치 삭제
        /// </summary>
        /// <param name="placeNo">배치 번호</param>
        /// <returns>삭제 여부</returns>
        public bool DeleteUserWidgetPlacement(int placeNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Removes one user placement together with its stored widget data row.
            sqlHelper.SetCommand("Main_DeleteUserWidgetPlacement", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PlaceNo", placeNo);

            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            // False when nothing was deleted.
            return (result != 0);
        }
        #endregion

        /// <summary>
        /// 기본 값으로 설정
        /// </summary>
        /// <param name="boardNo">보드 번호</param>
        /// <returns>설정 여부</returns>
        public bool SetMain_InitialWidgetPlacements_DefaultSetting(int boardNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            // Asks the procedure to reset the board to the initial placements; what it replaces is
            // decided in the procedure.
            sqlHelper.SetCommand("Main_InitialWidgetPlacements_DefaultSetting", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@BoardNo", boardNo);

            // The return value counts affected rows, so a reset that changes nothing reports
            // false.
            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            // True on any non-zero count, including -1 under SET NOCOUNT ON.
            return (result != 0);
        }
        #endregion
    }
}
