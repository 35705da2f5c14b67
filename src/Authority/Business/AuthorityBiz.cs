/*
 * Turns authority data from AuthorityDac into model objects for callers. List and single-row reads
 * copy DataTable or DataRow columns into SitePermission, ModulePermission or
 * ModuleAccessrestriction objects. Inserts, deletes, updates and yes/no checks pass model fields
 * straight through as stored-procedure arguments and return the data layer's bool. The one
 * AuthorityDac field is shared by every method, and each data-access call builds its own
 * SqlHelper, so the methods need no call order. Custom organization permissions reuse the
 * SitePermission shape and its four-column mapping.
 */
using WelmeVex.Platform.Authority.DataAccess;
using WelmeVex.Platform.Authority.DataModel;
using WelmeVex.Platform.Common;
using System;
using System.Collections.Generic;
using System.Data;

namespace WelmeVex.Platform.Authority.Business
{
    public class AuthorityBiz : BaseBiz
    {
        /// <summary>
        /// Created with each AuthorityBiz and used by all of its methods; the shown AuthorityDac
        /// methods keep no command state between calls.
        /// </summary>
        AuthorityDac mAuthorityDac = new AuthorityDac();

        #region SitePermission
        public List<SitePermission> GetSitePermissions()
        {
            DataTable dt = mAuthorityDac.GetSitePermissions();
            List<SitePermission> lists = new List<SitePermission>();


            // Rows are mapped in table order, and an empty table gives an empty list. All four
            // columns must hold non-null values of the cast types, since a direct cast from DBNull
            // throws InvalidCastException.
            foreach (DataRow dr in dt.Rows)
            {
                lists.Add(new SitePermission
                {
                    UserNo = (int)dr["UserNo"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModDate = (DateTime)dr["ModDate"],
                    PermissionType = (int)dr["PermissionType"],
                });
            }

            // Hands back a new list holding the same items in the same order as the one just
            // built.
            return new List<SitePermission>(lists);
        }

        public SitePermission GetSitePermission(int userNo)
        {
            DataRow dr = mAuthorityDac.GetSitePermission(userNo);

            // A null row means the data layer returned no record for this user; callers get null,
            // not a default SitePermission, and must check for it.
            if (dr == null)
            {
                return null;
            }

            return new SitePermission
            {
                UserNo = (int)dr["UserNo"],
                ModUserNo = (int)dr["ModUserNo"],
                ModDate = (DateTime)dr["ModDate"],
                PermissionType = (int)dr["PermissionType"],
            };
        }

        public bool UpdateSitePermission(SitePermission permission)
        {
            // ModUserNo and ModDate come from the caller and are not stamped here; the result is
            // true when the procedure reports a nonzero count.
            return mAuthorityDac.UpdateSitePermission(permission.UserNo, permission.ModUserNo, permission.ModDate, permission.PermissionType);
        }
        #endregion

        # region ModulePermission
        public bool InsertModulePermission(ModulePermission permission)
        {
            // ModulePermissionNo is not sent, so the key for the new entry is not chosen in this
            // method.
            return mAuthorityDac.InsertModulePermission(permission.ApplicationNo, permission.UserNo, permission.DepartNo, permission.UserofDepart, permission.RegUserNo);
        }
        #endregion

        #region DeleteModulePermission
        public bool DeleteModulePermission(int modulePermissionNo)
        {
            return mAuthorityDac.DeleteModulePermission(modulePermissionNo);
        }
        #endregion

        #region ListModulePermission
        public List<ModulePermission> ListModulePermission(int applicationNo)
        {
            DataTable dt = mAuthorityDac.ListModulePermission(applicationNo);
            List<ModulePermission> lists = new List<ModulePermission>();


            // Only four columns are mapped, so ApplicationNo, UserNo, DepartNo and RegUserNo keep
            // their default values in the returned objects. Name and UserofDepart go through
            // ToString, which turns DBNull into an empty string rather than throwing.
            foreach (DataRow dr in dt.Rows)
            {
                lists.Add(new ModulePermission
                {
                    ModulePermissionNo = (int)dr["ModulePermissionNo"],
                    Code = (int)dr["Code"],
                    Name = dr["Name"].ToString(),
                    UserofDepart = dr["UserofDepart"].ToString()
                });
            }

            return lists;
        }
        #endregion

        #region GetModulePermission
        public bool GetModulePermission(int applicationNo, int userNo)
        {
            // Returns only yes or no, true when the procedure's scalar is a nonzero int, and no
            // permission object.
            return mAuthorityDac.GetModulePermission(applicationNo, userNo);
        }
        #endregion

        #region 모듈 접근사용 권한 설정

        #region InsertModuleAccessrestriction
        public bool InsertModuleAccessrestriction(ModuleAccessrestriction Accessrestriction)
        {
            // Takes the same argument list as InsertModulePermission but runs a separate
            // restriction procedure.
            return mAuthorityDac.InsertModuleAccessrestriction(Accessrestriction.ApplicationNo, Accessrestriction.UserNo, Accessrestriction.DepartNo, Accessrestriction.UserofDepart, Accessrestriction.RegUserNo);
        }
        #endregion

        #region DeleteModuleAccessrestriction
        public bool DeleteModuleAccessrestriction(int moduleAccessrestrictionNo)
        {
            return mAuthorityDac.DeleteModuleAccessrestriction(moduleAccessrestrictionNo);
        }
        #endregion

        #region ListModuleAccessrestriction
        public List<ModuleAccessrestriction> ListModuleAccessrestriction(int applicationNo)
        {
            DataTable dt = mAuthorityDac.ListModuleAccessrestriction(applicationNo);
            List<ModuleAccessrestriction> lists = new List<ModuleAccessrestriction>();


            // Uses the same mapping as ListModulePermission, with ModuleAccessrestrictionNo as the
            // key column.
            foreach (DataRow dr in dt.Rows)
            {
                lists.Add(new ModuleAccessrestriction
                {
                    ModuleAccessrestrictionNo = (int)dr["ModuleAccessrestrictionNo"],
                    Code = (int)dr["Code"],
                    Name = dr["Name"].ToString(),
                    UserofDepart = dr["UserofDepart"].ToString()
                });
            }

            return lists;
        }
        #endregion

        #region GetModuleAccessrestriction
        public bool GetModuleAccessrestriction(int applicationNo, int userNo, int departNo)
        {
            // Unlike GetModulePermission, the department number is sent as well as the user
            // number.
            return mAuthorityDac.GetModuleAccessrestriction(applicationNo, userNo, departNo);
        }
        #endregion

        #endregion

        #region CustomOrgPermission

        #region GetCustomOrgPermissions
        public List<SitePermission> GetCustomOrgPermissions()
        {
            DataTable dt = mAuthorityDac.GetCustomOrgPermissions();
            List<SitePermission> lists = new List<SitePermission>();


            // Reads custom organization rows with the same four columns and SitePermission type as
            // the site permission list.
            foreach (DataRow dr in dt.Rows)
            {
                lists.Add(new SitePermission
                {
                    UserNo = (int)dr["UserNo"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModDate = (DateTime)dr["ModDate"],
                    PermissionType = (int)dr["PermissionType"],
                });
            }

            return new List<SitePermission>(lists);
        }
        #endregion

        #region GetCustomOrgPermission
        public SitePermission GetCustomOrgPermission(int userNo)
        {
            DataRow dr = mAuthorityDac.GetCustomOrgPermission(userNo);

            // No record gives null here too, so callers must tell the missing case apart
            // themselves.
            if (dr == null)
            {
                return null;
            }

            return new SitePermission
            {
                UserNo = (int)dr["UserNo"],
                ModUserNo = (int)dr["ModUserNo"],
                ModDate = (DateTime)dr["ModDate"],
                PermissionType = (int)dr["PermissionType"],
            };
        }
        #endregion

        #region UpdateCustomOrgPermissions
        public bool UpdateCustomOrgPermissions(SitePermission permission)
        {
            // This is a field-for-field pass-through; the bool is true when the procedure reports
            // a nonzero count.
            return mAuthorityDac.UpdateCustomOrgPermissions(permission.UserNo, permission.ModUserNo, permission.ModDate, permission.PermissionType);
        }
        #endregion

        #endregion
    }
}
