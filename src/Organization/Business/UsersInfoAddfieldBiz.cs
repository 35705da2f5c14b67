/*
 * Turns the DataTable rows for users' additional fields into UsersInfoAddfield objects and passes
 * inserts and updates to UsersInfoAddfieldDac. The per-user read also loads each field's sub-items
 * through UsersInfoAddfieldSubBiz, one lookup per field. The read for all fields leaves Value and
 * Subitem unset.
 */
using System;
using System.Collections.Generic;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.Organization.DataAccess;
using System.Data;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Organization.Business
{
    public class UsersInfoAddfieldBiz : BaseBiz
    {
        private UserInfoHelper mUserInfoHelper = UserInfoHelper.GetCurrent();

        /// <summary>
        /// One data access object is shared by all methods of an instance.
        /// </summary>
        private UsersInfoAddfieldDac mUsersInfoAddfieldDac = new UsersInfoAddfieldDac();

        #region Method
        /// <summary>
        /// 사용자 번호를 주면 해당 사용자의 추가정보를 모두 가지고 온다
        /// </summary>
        /// <param name="UserNo">사용자 번호</param>
        /// <returns></returns>
        public List<UsersInfoAddfield> Organization_GetInfoAddfield_UserNo(int UserNo)
        {
            // Every row triggers its own GetInfoAddfield_Subs call with that row's No, so a user
            // with five fields causes five further lookups, each through a new
            // UsersInfoAddfieldSubBiz.
            DataTable dt = mUsersInfoAddfieldDac.Organization_GetInfoAddfield_UserNo(UserNo);
            List<UsersInfoAddfield> UsersInfoAddfields = new List<UsersInfoAddfield>();

            // The string casts throw InvalidCastException on a DBNull in Code, Name or Value, so
            // those columns must be filled.
            foreach (DataRow dr in dt.Rows)
            {
                UsersInfoAddfields.Add(new UsersInfoAddfield
                {
                    No = (int)dr["No"],
                    UserNo = (int)dr["UserNo"],
                    RegDate = (DateTime)dr["RegDate"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModDate = (DateTime)dr["ModDate"],
                    Code = (string)dr["Code"],
                    Name = (string)dr["Name"],
                    Value = (string)dr["Value"],
                    Type = (int)dr["Type"],
                    SortNo = (int)dr["SortNo"],
                    ModAuth = (bool)dr["ModAuth"],
                    Enabled = (bool)dr["Enabled"],
                    DisPlay = (bool)dr["DisPlay"],
                    Subitem = new UsersInfoAddfieldSubBiz().GetInfoAddfield_Subs((int)dr["No"]),
                });
            }

            return UsersInfoAddfields;
        }

        /// <summary>
        /// 사용자 조회하기
        /// </summary>
        public List<UsersInfoAddfield> GetUsersInfoAddfields()
        {
            // Unlike the per-user read, Value is not read and Subitem is not filled, so both keep
            // the defaults of UsersInfoAddfield.
            DataTable dt = mUsersInfoAddfieldDac.GetInfoAddfield();
            List<UsersInfoAddfield> UsersInfoAddfields = new List<UsersInfoAddfield>();

            foreach (DataRow dr in dt.Rows)
            {
                UsersInfoAddfields.Add(new UsersInfoAddfield
                {
                    No = (int)dr["No"],
                    UserNo = (int)dr["UserNo"],
                    RegDate = (DateTime)dr["RegDate"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModDate = (DateTime)dr["ModDate"],
                    Code = (string)dr["Code"],
                    Name = (string)dr["Name"],
                    Type = (int)dr["Type"],
                    SortNo = (int)dr["SortNo"],
                    ModAuth = (bool)dr["ModAuth"],
                    Enabled = (bool)dr["Enabled"],
                    DisPlay = (bool)dr["DisPlay"]
                });
            }

            return UsersInfoAddfields;
        }

        /// <summary>
        /// 사용자 추가정보 데이터 생성하기
        /// </summary>
        /// <returns></returns>
        public int InsertInfoAddfield(UsersInfoAddfield UsersInfoAddfields)
        {
            // Only the listed fields are sent. No, SortNo, Value and the dates on the object are
            // not passed, and the int result is whatever the data layer returns.
            return mUsersInfoAddfieldDac.InsertInfoAddfield(UsersInfoAddfields.UserNo, UsersInfoAddfields.ModUserNo, UsersInfoAddfields.Code, UsersInfoAddfields.Name, UsersInfoAddfields.Type, UsersInfoAddfields.ModAuth, UsersInfoAddfields.Enabled, UsersInfoAddfields.DisPlay);
        }

        /// <summary>
        /// 사용자 추가정보 데이터 업데이트 하기
        /// </summary>
        /// <param name="UsersInfoAddfields"></param>
        /// <returns></returns>
        public bool UpdateInfoAddfield(UsersInfoAddfield UsersInfoAddfields)
        {
            // No picks the record and SortNo is passed along, but Value is not, so this call
            // leaves a field's value as it is.
            return mUsersInfoAddfieldDac.UpdateInfoAddfield(UsersInfoAddfields.No, UsersInfoAddfields.UserNo, UsersInfoAddfields.ModUserNo, UsersInfoAddfields.Code, UsersInfoAddfields.Name, UsersInfoAddfields.Type, UsersInfoAddfields.SortNo, UsersInfoAddfields.ModAuth, UsersInfoAddfields.Enabled, UsersInfoAddfields.DisPlay);
        }

        /// <summary>
        /// 추가정보 설정 업데이트
        /// </summary>
        /// <param name="sortNo">위치값</param>
        /// <returns></returns>
        public bool UpdateInfoAddfield_SortNo(int No, int modUserNo, DateTime modDate, int sortNo)
        {
            // Changes only the position; the caller supplies modDate instead of the data layer
            // taking a time.
            return mUsersInfoAddfieldDac.UpdateInfoAddfield_SortNo(No, modUserNo, modDate, sortNo);
        }
        #endregion
    }
}
