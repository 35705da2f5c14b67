/*
 * Runs stored procedures for two parallel record kinds, positions and duties, and offers each a
 * list query, a single-row query, an insert and a set of one-column updates. Every method creates
 * its own SqlHelper from the base class connection string, names a stored procedure, adds named
 * parameters, executes once and then closes that connection, so calls share no command or
 * connection state. Updates send the record number, the modifying user number and date, and one
 * new value, and report success as a nonzero count from ExecuteQuery. Inserts return the
 * procedure's scalar, or 0 when that scalar is null.
 */
using System;
using System.Data;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data;

namespace WelmeVex.Platform.Organization.DataAccess
{
    /// <summary>
    /// Holds no fields of its own; BaseDac supplies only the connection string through
    /// GetSqlConnectionString, so instances can be shared or created per call.
    /// </summary>
    public class PositionDac : BaseDac
    {

        #region Position

        #region Select

        public DataTable GetPositions(bool alsoDisabled)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_GetPositions", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@AlsoDisabled", alsoDisabled);

            DataTable dt = sqlHelper.ExecuteForDataTable();
            // The connection is closed only after the table has been produced, and before it is
            // handed back to the caller.
            sqlHelper.CloseConnection();
            return dt;
        }

        /// <summary>
        /// Looks up one position by its number and returns whatever row ExecuteForDataRow yields
        /// for it; no check on that row is made here.
        /// </summary>
        public DataRow GetPosition(int positionNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_GetPosition", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PositionNo", positionNo);

            DataRow dr = sqlHelper.ExecuteForDataRow();
            sqlHelper.CloseConnection();
            return dr;
        }

        #endregion

        #region Insert
        
        /// <summary>
        /// Sends the main name and four language variants together, so a new position gets all five
        /// name columns in one call; each can later be changed alone by the matching
        /// UpdatePosition_Name method.
        /// </summary>
        public int InsertPosition(int modUserNo, DateTime modDate,  string name, string name_EN ,  string name_CH , string name_JP , string name_VN)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_InsertPosition", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Name", name);
            sqlHelper.AddParamWithValue("@Name_EN", name_EN);
            sqlHelper.AddParamWithValue("@Name_CH",  name_CH); 
            sqlHelper.AddParamWithValue("@Name_JP",  name_JP);  
            sqlHelper.AddParamWithValue("@Name_VN",  name_VN);
            object result = sqlHelper.ExecuteForScalar();
            sqlHelper.CloseConnection();
            // Only a null result maps to 0; any other value must already be a boxed int, because
            // the cast unboxes rather than converts. Example: a scalar of 17 returns 17, while no
            // scalar returns 0, which callers can read as "no number produced".
            return result == null ? 0 : (int)result;
        }
       
        #endregion

        #region Update

        /// <summary>
        /// Changes only the enabled flag. Disabled positions are still listed by GetPositions when
        /// alsoDisabled is true.
        /// </summary>
        public bool UpdatePosition_Enabled(int positionNo, int modUserNo, DateTime modDate, bool enabled)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdatePosition_Enabled", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PositionNo",positionNo);
            sqlHelper.AddParamWithValue("@ModUserNo",modUserNo);
            sqlHelper.AddParamWithValue("@ModDate",modDate);
            sqlHelper.AddParamWithValue("@Enabled", enabled);
            

            int i = sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            // Any nonzero count counts as success. Example: 1 affected row gives true, 0 rows
            // (such as an unknown positionNo) gives false.
            return i != 0;
        }
        /// <summary>
        /// Changes only the main name column; the four language variants each have their own method
        /// and procedure below.
        /// </summary>
        public bool UpdatePosition_Name(int positionNo, int modUserNo, DateTime modDate, string name)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdatePosition_Name", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PositionNo", positionNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Name",name);
         

            // Each name update opens and closes its own connection, so changing several languages
            // takes one call per language, and nothing here groups those calls into one unit.
            int i = sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            return i != 0;
        }
        public bool UpdatePosition_Name_EN(int positionNo,int modUserNo, DateTime modDate , string name_EN)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdatePosition_Name_EN", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PositionNo",positionNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Name_EN",name_EN);
            

            int i = sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            return i != 0;
        }
        public bool UpdatePosition_Name_CH(int positionNo, int modUserNo, DateTime modDate , string name_CH)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdatePosition_Name_CH", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PositionNo", positionNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Name_CH",name_CH);
            

            int i = sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            return i != 0;
        }
        public bool UpdatePosition_Name_JP(int positionNo, int modUserNo, DateTime modDate, string name_JP)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdatePosition_Name_JP", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PositionNo",positionNo);
            sqlHelper.AddParamWithValue("@ModUserNo",modUserNo);
            sqlHelper.AddParamWithValue("@ModDate",modDate);
            sqlHelper.AddParamWithValue("@Name_JP",name_JP);   
            
            
            int i= sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            return i != 0;
        }
        public bool UpdatePosition_Name_VN(int positionNo, int modUserNo, DateTime modDate , string name_VN)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdatePosition_Name_VN", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PositionNo",positionNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Name_VN", name_VN);


            int i = sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            return i != 0;
        }
        
        /// <summary>
        /// Sets the sort value of one position only; other positions' sort values are not shifted
        /// here, so any renumbering is left to the procedure or the caller.
        /// </summary>
        public bool UpdatePosition_SortNo(int positionNo, int modUserNo, DateTime modDate, int sortNo)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdatePosition_SortNo", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@PositionNo", positionNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@SortNo", sortNo);
            

            // As with the other updates, a false result means the count was 0, for example because
            // no position has this number.
            int i = sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            return i != 0;
        }
        #endregion

        #endregion

        #region Duty

        #region Select

        public DataTable GetDuties(bool alsoDisabled)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_GetDuties", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@AlsoDisabled", Convert.ToBoolean(alsoDisabled));

            DataTable dt = sqlHelper.ExecuteForDataTable();
            sqlHelper.CloseConnection();
            return dt;
        }

        /// <summary>
        /// Looks up one duty by its number and returns whatever row ExecuteForDataRow yields; no
        /// check on the row is made here.
        /// </summary>
        public DataRow GetDuty(int dutyNo)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_GetDuty", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@DutyNo", dutyNo);

            DataRow dr = sqlHelper.ExecuteForDataRow();
            sqlHelper.CloseConnection();
            return dr;
        }

        #endregion

        #region Insert

        /// <summary>
        /// Organization_InsertDuty
        /// </summary>
        public int InsertDuty(int modUserNo, DateTime modDate, string name, string name_EN, string name_CH, string name_JP, string name_VN)
        {
            // Mirrors InsertPosition: the same five name parameters plus the modifier fields, sent
            // to the duty procedure instead.
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_InsertDuty", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Name", name);
            sqlHelper.AddParamWithValue("@Name_EN", name_EN);
            sqlHelper.AddParamWithValue("@Name_CH",  name_CH);
            sqlHelper.AddParamWithValue("@Name_JP",  name_JP);
            sqlHelper.AddParamWithValue("@Name_VN",  name_VN);
            object result = sqlHelper.ExecuteForScalar();
            sqlHelper.CloseConnection();
            // Same rule as for positions: null becomes 0, and any other scalar must be a boxed int
            // for the unboxing cast to succeed.
            return result == null ? 0 : (int)result;
        }
        #endregion

        #region Update

        /// <summary>
        /// Changes only the duty's enabled flag; GetDuties still returns disabled duties when
        /// alsoDisabled is true.
        /// </summary>
        public bool UpdateDuty_Enabled(int dutyNo,int modUserNo, DateTime modDate, bool enabled)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdateDuty_Enabled", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@DutyNo",dutyNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Enabled", enabled);
            

            int i = sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            // A nonzero count gives true, so 0 rows (such as an unknown dutyNo) gives false.
            return i != 0;
        }
        /// <summary>
        /// Changes only the main duty name; the language variants are set through the separately
        /// named methods that follow.
        /// </summary>
        public bool UpdateDuty_Name(int dutyNo, int modUserNo, DateTime modDate, string name)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdateDuty_Name", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@DutyNo", dutyNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Name",name);
         

            int i = sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            return i != 0;
        }
        public bool UpdateDuty_Name_EN(int dutyNo, int modUserNo, DateTime modDate, string name_EN)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdateDuty_Name_EN", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@DutyNo",dutyNo);
            sqlHelper.AddParamWithValue("@ModUserNo",modUserNo);
            sqlHelper.AddParamWithValue("@ModDate",modDate);
            sqlHelper.AddParamWithValue("@Name_EN",name_EN);
            

            int i = sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            return i != 0;
        }
        
        public bool UpdateDuty_Name_VN(int dutyNo, int modUserNo, DateTime modDate, string name_VN)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdateDuty_Name_VN", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@DutyNo", dutyNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Name_VN", name_VN);


            int i = sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            return i != 0;
        }
        public bool UpdateDuty_Name_JP(int dutyNo,int modUserNo,DateTime modDate,  string name_JP)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdateDuty_Name_JP", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@DutyNo", dutyNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Name_JP",name_JP);   
            
            
            int i= sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            return i != 0;
        }
        public bool UpdateDuty_Name_CH(int dutyNo, int modUserNo, DateTime modDate, string name_CH)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdateDuty_Name_CH", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@DutyNo", dutyNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@Name_CH",name_CH);
            

            int i = sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            return i != 0;
        }
        
        /// <summary>
        /// Sets one duty's sort value only; other duties keep theirs unless the procedure changes
        /// them.
        /// </summary>
        public bool UpdateDuty_SortNo(int dutyNo, int modUserNo, DateTime modDate, int sortNo)
        {

            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());
            sqlHelper.SetCommand("Organization_UpdateDuty_SortNo", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@DutyNo", dutyNo);
            sqlHelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlHelper.AddParamWithValue("@ModDate", modDate);
            sqlHelper.AddParamWithValue("@SortNo", sortNo);
            

            int i = sqlHelper.ExecuteQuery();
            sqlHelper.CloseConnection();

            // The result follows the same nonzero-count rule as every other update in this class.
            return i != 0;
        }
        #endregion

        #endregion
    }
}
