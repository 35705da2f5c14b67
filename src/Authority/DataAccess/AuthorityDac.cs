/*
 * Wraps each authority stored procedure in one method. Each method builds a SqlHelper from
 * GetSqlConnectionString, sets the procedure name, adds @-prefixed parameters, executes and calls
 * CloseConnection before returning. Reads come back as a DataTable for lists, a DataRow for single
 * records, or a scalar turned into a bool for permission checks. Writes turn ExecuteQuery's int
 * into a bool that is true for any nonzero result. The shown methods keep no state between calls,
 * and the raw ADO.NET objects go to AuthorityBiz for mapping.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data;
using System;
using System.Data;

namespace WelmeVex.Platform.Authority.DataAccess
{
    public class AuthorityDac : BaseDac
    {
        #region SitePermission

        public DataTable GetSitePermissions()
        {
            // A new helper is built for every call. The DataTable is a disconnected ADO.NET
            // object, so it stays usable after CloseConnection.
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_GetSitePermissions", CommandType.StoredProcedure);
            DataTable dt = sh.ExecuteForDataTable();
            sh.CloseConnection();

            return dt;
        }

        public DataRow GetSitePermission(int userNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_GetSitePermission", CommandType.StoredProcedure);
            // Parameter names, including the @ prefix, must match the ones the procedure declares.
            sh.AddParamWithValue("@UserNo", userNo);
            // Whatever ExecuteForDataRow returns, including null, is passed up unchanged;
            // AuthorityBiz treats null as no record.
            DataRow r = sh.ExecuteForDataRow();
            sh.CloseConnection();

            return r;
        }

        public bool UpdateSitePermission(int userNo, int modUserNo, DateTime modDate, int permissionType)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_UpdateSitePermission", CommandType.StoredProcedure);
            sh.AddParamWithValue("@UserNo", userNo);
            sh.AddParamWithValue("@ModUserNo", modUserNo);
            sh.AddParamWithValue("@ModDate", modDate);
            sh.AddParamWithValue("@PermissionType", permissionType);
            int ret = sh.ExecuteQuery();
            sh.CloseConnection();

            // Any nonzero value, including a negative one, counts as success, and only zero maps
            // to false.
            return (ret != 0);
        }
        #endregion

        #region ModulePermission

        /// <summary>
        /// UserofDepart is the only string argument and is passed on as given. The other four
        /// values are ints.
        /// </summary>
        public bool InsertModulePermission(int ApplicationNo, int UserNo, int DepartNo, string UserofDepart, int RegUserNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_InsertModulePermission", CommandType.StoredProcedure);
            sh.AddParamWithValue("@ApplicationNo", ApplicationNo);
            sh.AddParamWithValue("@UserNo", UserNo);
            sh.AddParamWithValue("@DepartNo", DepartNo);
            // The parameter name keeps this exact casing, which must match the procedure's
            // declaration.
            sh.AddParamWithValue("@UserofDepart", UserofDepart);
            sh.AddParamWithValue("@RegUserNo", RegUserNo);
            int ret = sh.ExecuteQuery();
            sh.CloseConnection();

            return (ret != 0);
        }
        #endregion

        #region DeleteModulePermission
        public bool DeleteModulePermission(int ModulePermissionNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_DeleteModulePermission", CommandType.StoredProcedure);
            // Deletes by the surrogate key that ListModulePermission returns as
            // ModulePermissionNo.
            sh.AddParamWithValue("@ModulePermissionNo", ModulePermissionNo);
            int ret = sh.ExecuteQuery();
            sh.CloseConnection();

            return (ret != 0);
        }
        #endregion

        #region ListModulePermission
        /// <summary>
        /// Returns rows for a single application; the columns Code, Name and UserofDepart that
        /// AuthorityBiz reads must be in the result set.
        /// </summary>
        public DataTable ListModulePermission(int applicationNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_ListModulePermission", CommandType.StoredProcedure);
            sh.AddParamWithValue("@ApplicationNo", applicationNo);
            DataTable dt = sh.ExecuteForDataTable();
            sh.CloseConnection();

            return dt;
        }
        #endregion

        #region GetModulePermission
        public bool GetModulePermission(int applicationNo, int userNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_GetModulePermission", CommandType.StoredProcedure);
            sh.AddParamWithValue("@ApplicationNo", applicationNo);
            sh.AddParamWithValue("@UserNo", userNo);
            object ret = sh.ExecuteForScalar();
            sh.CloseConnection();

            // The scalar is unboxed with (int), so it must arrive as a boxed int. A null scalar or
            // 0 gives false, and any other int gives true: for example, 3 gives true. A scalar of
            // another boxed type such as long throws InvalidCastException.
            if (ret == null || (int)ret == 0)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region ModuleAccessrestriction

        #region InsertModuleAccessrestriction
        public bool InsertModuleAccessrestriction(int ApplicationNo, int UserNo, int DepartNo, string UserofDepart, int RegUserNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            // This uses the same parameter set and order as InsertModulePermission, against the
            // restriction procedure.
            sh.SetCommand("Authority_InsertModuleAccessrestriction", CommandType.StoredProcedure);
            sh.AddParamWithValue("@ApplicationNo", ApplicationNo);
            sh.AddParamWithValue("@UserNo", UserNo);
            sh.AddParamWithValue("@DepartNo", DepartNo);
            sh.AddParamWithValue("@UserofDepart", UserofDepart);
            sh.AddParamWithValue("@RegUserNo", RegUserNo);
            int ret = sh.ExecuteQuery();
            sh.CloseConnection();

            return (ret != 0);
        }
        #endregion

        #region DeleteModuleAccessrestriction
        public bool DeleteModuleAccessrestriction(int ModuleAccessrestrictionNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_DeleteModuleAccessrestriction", CommandType.StoredProcedure);
            // Deletes by the key that ListModuleAccessrestriction returns as
            // ModuleAccessrestrictionNo.
            sh.AddParamWithValue("@ModuleAccessrestrictionNo", ModuleAccessrestrictionNo);
            int ret = sh.ExecuteQuery();
            sh.CloseConnection();

            return (ret != 0);
        }
        #endregion

        #region ListModuleAccessrestriction
        public DataTable ListModuleAccessrestriction(int applicationNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_ListModuleAccessrestriction", CommandType.StoredProcedure);
            // AuthorityBiz reads ModuleAccessrestrictionNo, Code, Name and UserofDepart from these
            // rows, so the result set must provide those columns.
            sh.AddParamWithValue("@ApplicationNo", applicationNo);
            DataTable dt = sh.ExecuteForDataTable();
            sh.CloseConnection();

            return dt;
        }
        #endregion

        #region GetModuleAccessrestriction
        public bool GetModuleAccessrestriction(int applicationNo, int userNo, int departNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_GetModuleAccessrestriction", CommandType.StoredProcedure);
            sh.AddParamWithValue("@ApplicationNo", applicationNo);
            sh.AddParamWithValue("@UserNo", userNo);
            sh.AddParamWithValue("@DepartNo", departNo);
            object ret = sh.ExecuteForScalar();
            sh.CloseConnection();

            // The same rule as GetModulePermission applies, with the check keyed on application,
            // user and department. Null or 0 gives false, any other boxed int gives true, and a
            // scalar of another type throws.
            if (ret == null || (int)ret == 0)
            {
                return false;
            }

            return true;
        }
        #endregion

        #endregion

        #region CustomOrgPermission

        #region GetCustomOrgPermission
        /// <summary>
        /// Takes the same user key as GetSitePermission but runs the custom organization procedure.
        /// </summary>
        public DataRow GetCustomOrgPermission(int userNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_GetCustomOrgPermission", CommandType.StoredProcedure);
            sh.AddParamWithValue("@UserNo", userNo);
            // Any row returned must carry UserNo, ModUserNo, ModDate and PermissionType with
            // non-null values, because AuthorityBiz casts them directly.
            DataRow r = sh.ExecuteForDataRow();
            sh.CloseConnection();

            return r;
        }
        #endregion

        #region GetCustomOrgPermissions
        /// <summary>
        /// Takes no parameters and returns every row the procedure produces; AuthorityBiz maps each
        /// row to a SitePermission.
        /// </summary>
        public DataTable GetCustomOrgPermissions()
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_GetCustomOrgPermissions", CommandType.StoredProcedure);
            DataTable dt = sh.ExecuteForDataTable();
            sh.CloseConnection();

            return dt;
        }
        #endregion

        #region UpdateCustomOrgPermissions
        public bool UpdateCustomOrgPermissions(int userNo, int modUserNo, DateTime modDate, int permissionType)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Authority_UpdateCustomOrgPermissions", CommandType.StoredProcedure);
            sh.AddParamWithValue("@UserNo", userNo);
            sh.AddParamWithValue("@ModUserNo", modUserNo);
            sh.AddParamWithValue("@ModDate", modDate);
            sh.AddParamWithValue("@PermissionType", permissionType);
            // Returns the raw int so the caller can test it, and it is read before the connection
            // is closed.
            int ret = sh.ExecuteQuery();
            sh.CloseConnection();

            // The nonzero rule matches UpdateSitePermission, so a count of 0 is the only result
            // reported as failure.
            return (ret != 0);
        }
        #endregion

        #endregion
    }
}
