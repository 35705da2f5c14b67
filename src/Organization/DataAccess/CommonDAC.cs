/*
 * Runs the common-group stored procedures that read, create, rename, reorder, change the members
 * of and delete groups. Every method follows the same steps: build a new SqlHelper from the
 * inherited connection string, name the procedure, add its parameters, execute, close the
 * connection, then shape the result. Reads return the DataTable or DataRow as received, the insert
 * turns its scalar into a group number, and the updates and the delete turn an integer into a
 * bool. No state is kept between calls.
 */
using System;
using System.Data;

namespace WelmeVex.Platform.Organization.DataAccess
{
    public class CommonDac : Common.BaseDac
    {
        /// <summary>
        /// Takes no parameters, so the procedure alone decides which groups come back and in what
        /// order; no filtering or sorting happens here.
        /// </summary>
        public System.Data.DataTable GetCommonGroups()
        {
            Data.SqlHelper sqlhelper = new Data.SqlHelper(GetSqlConnectionString());
            
            sqlhelper.SetCommand("Organization_GetCommonGroups", CommandType.StoredProcedure);

            DataTable dt = sqlhelper.ExecuteForDataTable();
            sqlhelper.CloseConnection();
            return dt;
        }

        public System.Data.DataRow GetCommonGroup(long groupNo)
        {
            Data.SqlHelper sqlhelper = new Data.SqlHelper(GetSqlConnectionString());
            
            sqlhelper.SetCommand("Organization_GetCommonGroup", CommandType.StoredProcedure);
            // Looks up one group by its number; nothing here checks that the number exists or
            // reacts to a missing row.
            sqlhelper.AddParamWithValue("@GroupNo", groupNo);

            DataRow dr = sqlhelper.ExecuteForDataRow();
            sqlhelper.CloseConnection();
            return dr;
        }

        /// <summary>
        /// 공통그룹에 속해 있는 사용자 목록을 구합니다.
        /// </summary>
        public System.Data.DataTable GetUsersOfCommonGroup(long groupNo)
        {
            Data.SqlHelper sqlhelper = new Data.SqlHelper(GetSqlConnectionString());
            
            sqlhelper.SetCommand("Organization_GetUsersOfCommonGroup", CommandType.StoredProcedure);
            // Lists the members of one group, using the same @GroupNo parameter name as
            // GetCommonGroup.
            sqlhelper.AddParamWithValue("@GroupNo", groupNo);

            DataTable dt = sqlhelper.ExecuteForDataTable();
            sqlhelper.CloseConnection();
            return dt;
        }

        public long InsertCommonGroup(int modUserNo, DateTime modDate, string name)
        {
            Data.SqlHelper sqlhelper = new Data.SqlHelper(GetSqlConnectionString());
            
            sqlhelper.SetCommand("Organization_InsertCommonGroup", CommandType.StoredProcedure);
            // The modifying user and the time come from the caller; this method never reads the
            // clock itself.
            sqlhelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlhelper.AddParamWithValue("@ModDate", modDate);
            sqlhelper.AddParamWithValue("@Name", name);

            object groupNo = sqlhelper.ExecuteForScalar();
            sqlhelper.CloseConnection();
            // A null scalar maps to 0, so callers can treat 0 as meaning no number was returned.
            // Otherwise (long) is an unboxing cast: it succeeds only when the scalar is a boxed
            // long, such as a bigint value, and a boxed int would throw InvalidCastException.
            if (groupNo == null)
                return 0;
            else
                return (long)groupNo;
        }

        public bool UpdateCommonGroup_Name(long groupNo, int modUserNo, DateTime modDate, string name)
        {
            Data.SqlHelper sqlhelper = new Data.SqlHelper(GetSqlConnectionString());
            
            sqlhelper.SetCommand("Organization_UpdateCommonGroup_Name", CommandType.StoredProcedure);
            sqlhelper.AddParamWithValue("@GroupNo", groupNo);
            sqlhelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlhelper.AddParamWithValue("@ModDate", modDate);
            sqlhelper.AddParamWithValue("@Name", name);

            int result = sqlhelper.ExecuteQuery();
            sqlhelper.CloseConnection();
            // Any non-zero integer from ExecuteQuery counts as success, so 1 gives true and 0
            // gives false.
            return result != 0;
        }

        public bool UpdateCommonGroup_SortNo(long groupNo, int modUserNo, DateTime modDate, int sortNo)
        {
            Data.SqlHelper sqlhelper = new Data.SqlHelper(GetSqlConnectionString());
            
            sqlhelper.SetCommand("Organization_UpdateCommonGroup_SortNo", CommandType.StoredProcedure);
            sqlhelper.AddParamWithValue("@GroupNo", groupNo);
            sqlhelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlhelper.AddParamWithValue("@ModDate", modDate);
            // Only the sort number is sent; the name and member list are changed through their own
            // update methods.
            sqlhelper.AddParamWithValue("@SortNo", sortNo);

            int result = sqlhelper.ExecuteQuery();
            sqlhelper.CloseConnection();
            return result != 0;
        }

        public bool UpdateCommonGroup_ListOfUsers(long groupNo, int modUserNo, DateTime modDate, string listOfUsers)
        {
            Data.SqlHelper sqlhelper = new Data.SqlHelper(GetSqlConnectionString());
            
            sqlhelper.SetCommand("Organization_UpdateCommonGroup_ListOfUsers", CommandType.StoredProcedure);
            sqlhelper.AddParamWithValue("@GroupNo", groupNo);
            sqlhelper.AddParamWithValue("@ModUserNo", modUserNo);
            sqlhelper.AddParamWithValue("@ModDate", modDate);
            // The member list is sent as one string and passed on unchanged, with no splitting or
            // validation in this method.
            sqlhelper.AddParamWithValue("@ListOfUsers", listOfUsers);

            int result = sqlhelper.ExecuteQuery();
            sqlhelper.CloseConnection();
            return result != 0;
        }

        public bool DeleteCommonGroup(long groupNo)
        {
            Data.SqlHelper sqlhelper = new Data.SqlHelper(GetSqlConnectionString());
            
            sqlhelper.SetCommand("Organization_DeleteCommonGroup", CommandType.StoredProcedure);
            sqlhelper.AddParamWithValue("@GroupNo", groupNo);

            int result = sqlhelper.ExecuteQuery();
            sqlhelper.CloseConnection();

            return result != 0;
        }
    }
}
