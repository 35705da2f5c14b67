/*
 * Reads the sub-items of users' additional fields, either for one parent field number or for all
 * of them, and maps each row to a UsersInfoAddfieldSub. Inserts pass a subset of the object's
 * properties to UsersInfoAddfieldSubDac. UsersInfoAddfieldBiz uses GetInfoAddfield_Subs to fill
 * each field's Subitem list.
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
    public class UsersInfoAddfieldSubBiz : BaseBiz
    {
        private UserInfoHelper mUserInfoHelper = UserInfoHelper.GetCurrent();

        /// <summary>
        /// One data access object is shared by all methods of an instance.
        /// </summary>
        private UsersInfoAddfieldSubDac mUsersInfoAddfieldSubDac = new UsersInfoAddfieldSubDac();

        #region Method
        /// <summary>
        /// 사용자 추가정보 불러오기
        /// [No] 선택한 추가정보 
        /// </summary>
        public List<UsersInfoAddfieldSub> GetInfoAddfield_Subs(int No)
        {
            // No is the parent field's number, the same value stored in each sub-item's No column.
            // A field without sub-items gives an empty list, not null.
            DataTable dt = mUsersInfoAddfieldSubDac.GetInfoAddfield_Sub(No);
            List<UsersInfoAddfieldSub> UsersInfoAddfields = new List<UsersInfoAddfieldSub>();

            // A DBNull in Code or Name makes the string cast throw InvalidCastException.
            foreach (DataRow dr in dt.Rows)
            {
                UsersInfoAddfields.Add(new UsersInfoAddfieldSub
                {
                    NoSub = (int)dr["NoSub"],
                    UserNo = (int)dr["UserNo"],
                    No = (int)dr["No"],
                    RegDate = (DateTime)dr["RegDate"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModDate = (DateTime)dr["ModDate"],
                    Code = (string)dr["Code"],
                    Name = (string)dr["Name"],
                    SortNo = (int)dr["SortNo"],
                    Enabled = (bool)dr["Enabled"]
                });
            }

            return UsersInfoAddfields;
        }

        /// <summary>
        /// 사용자 추가정보 불러오기
        /// </summary>
        public List<UsersInfoAddfieldSub> GetInfoAddfield_ALLSubs()
        {
            // Same mapping as GetInfoAddfield_Subs but without a parent filter, so sub-items of
            // every field come back in one list.
            DataTable dt = mUsersInfoAddfieldSubDac.GetInfoAddfield_ALLSubs();
            List<UsersInfoAddfieldSub> UsersInfoAddfields = new List<UsersInfoAddfieldSub>();

            foreach (DataRow dr in dt.Rows)
            {
                UsersInfoAddfields.Add(new UsersInfoAddfieldSub
                {
                    NoSub = (int)dr["NoSub"],
                    UserNo = (int)dr["UserNo"],
                    No = (int)dr["No"],
                    RegDate = (DateTime)dr["RegDate"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModDate = (DateTime)dr["ModDate"],
                    Code = (string)dr["Code"],
                    Name = (string)dr["Name"],
                    SortNo = (int)dr["SortNo"],
                    Enabled = (bool)dr["Enabled"]
                });
            }

            return UsersInfoAddfields;
        }


        /// <summary>
        /// 사용자 추가정보 하위 항목 데이터 생성하기
        /// </summary>
        /// <returns></returns>
        public int InsertInfoAddfield_Sub(UsersInfoAddfieldSub UsersInfoAddfields)
        {
            // NoSub, SortNo and the dates are not passed, so the data layer decides them; the int
            // result is returned unchanged.
            return mUsersInfoAddfieldSubDac.InsertInfoAddfield_Sub(UsersInfoAddfields.No, UsersInfoAddfields.UserNo, UsersInfoAddfields.ModUserNo, UsersInfoAddfields.Code, UsersInfoAddfields.Name, UsersInfoAddfields.Enabled);
        }
        #endregion
    }
}
