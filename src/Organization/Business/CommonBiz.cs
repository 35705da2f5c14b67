/*
 * Turns common-group rows from CommonDac into CommonGroup objects and passes group edits back to
 * it. Each group's member list is stored as a comma-separated string of user numbers and held in
 * memory as a List<int>. GetCommonGroup parses that string and UpdateCommonGroup_ListOfUsers
 * builds it, so the two must agree on the format. GetUsersOfCommonGroup reads the current user's
 * language once and picks Korean or English text for each member's name, department, position and
 * duty, falling back to the other language when the preferred one is blank. The insert, update and
 * delete methods forward straight to CommonDac and return its result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Organization.DataAccess;
using WelmeVex.Platform.Organization.DataModel;

namespace WelmeVex.Platform.Organization.Business
{
    public class CommonBiz : BaseBiz
    {
        private CommonDac mCommonDac = new CommonDac();

        /// <summary>
        /// Builds a summary for each row without ListOfUsers; only GetCommonGroup parses the member
        /// list. Every listed column must hold a value, since casting DBNull.Value to long, int,
        /// DateTime or string throws InvalidCastException.
        /// </summary>
        public List<CommonGroup> GetCommonGroups()
        {
            DataTable dt = mCommonDac.GetCommonGroups();
            List<CommonGroup> list = new List<CommonGroup>();
            foreach (DataRow dr in dt.Rows)
            {
                list.Add(new CommonGroup
                {
                    GroupNo = (long)dr["GroupNo"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModDate = (DateTime)dr["ModDate"],
                    Name = (string)dr["Name"],
                    SortNo = (int)dr["SortNo"]
                });
            }
            return list;
        }
        public CommonGroup GetCommonGroup(long groupNo)
        {
            DataRow dr = mCommonDac.GetCommonGroup(groupNo);
            // A missing group yields null rather than an exception, so callers must check the
            // result.
            if(dr == null)
            {
                return null;
            }

            List<int> listOfUsers = new List<int>();
            // Splits the stored member list and drops empty pieces, so "3,,7," gives [3, 7]. A
            // null column becomes an empty list because DBNull's ToString returns an empty string.
            // A piece that is not an integer makes int.Parse throw FormatException.
            foreach(string userNo in dr["ListOfUsers"].ToString().Split(new char[]{ ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                listOfUsers.Add(int.Parse(userNo));
            }

            return new CommonGroup
            {
                GroupNo = groupNo,
                ModUserNo = (int)dr["ModUserNo"],
                ModDate = (DateTime)dr["ModDate"],
                Name = (string)dr["Name"],
                SortNo = (int)dr["SortNo"],
                ListOfUsers = listOfUsers
            };
        }

        public List<User> GetUsersOfCommonGroup(long groupNo)
        {
            // The language is read once per call and applies to every row.
            UserInfoHelper userInfo = UserInfoHelper.GetCurrent();

            DataTable dt = mCommonDac.GetUsersOfCommonGroup(groupNo);
            List<User> list = new List<User>();
            // These locals are reassigned in both branches for every row, so no value carries over
            // from the previous member.
            string name = "";
            string name_EN = "";
            string name2 = "";
            string departName = "";
            string positionName = "";
            string dutyName = "";

            foreach (DataRow dr in dt.Rows)
            {
                name = (string)dr["Name"];
                name_EN = (string)dr["Name_EN"];
                // Only "KO" prefers the Korean columns; every other code prefers the _EN columns.
                // Example: a member with Name "" and Name_EN "Kim" gets the display name "Kim" in
                // both branches, through the fallback under KO and directly otherwise.
                if (userInfo.LanguageCode == "KO")
                {
                    name2 = name;
                    if (string.IsNullOrWhiteSpace(name2))
                        name2 = name_EN;
                    departName = (string)dr["DepartName"];
                    if (string.IsNullOrWhiteSpace(departName))
                        departName = (string)dr["DepartName_EN"];
                    positionName = (string)dr["PositionName"];
                    if (string.IsNullOrWhiteSpace(positionName))
                        positionName = (string)dr["PositionName_EN"];

                    dutyName = (string)dr["DutyName"];
                    if (string.IsNullOrWhiteSpace(dutyName))
                        dutyName = (string)dr["DutyName_EN"];
                }
                else
                {
                    name2 = name_EN;
                    if (string.IsNullOrWhiteSpace(name2))
                        name2 = name;
                    departName = (string)dr["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(departName))
                        departName = (string)dr["DepartName"];
                    positionName = (string)dr["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(positionName))
                        positionName = (string)dr["PositionName"];

                    dutyName = (string)dr["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(dutyName))
                        dutyName = (string)dr["DutyName"];
                }
                    // Name_Default and Name_EN keep the raw columns while Name holds the chosen
                    // display text. ExtensionNumber is read only if the result set has that
                    // column; otherwise it is an empty string.
                    list.Add(new User
                    {
                        UserNo = (int)dr["UserNo"],
                        ModUserNo = (int)dr["ModUserNo"],
                        ModDate = (DateTime)dr["ModDate"],
                        UserID = (string)dr["UserID"],
                        Name_Default = name,
                        Name_EN = name_EN,
                        Name = name2,
                        MailAddress = (string)dr["MailAddress"],
                        CellPhone = (string)dr["CellPhone"],
                        CompanyPhone = (string)dr["CompanyPhone"],
                        ExtensionNumber = dr.Table.Columns.Contains("ExtensionNumber") ? (string)dr["ExtensionNumber"] : "",
                        UserPhoto = (bool)dr["UserPhoto"],
                        Photo = (string)dr["Photo"],
                        Enabled = (bool)dr["Enabled"],
                        DepartNo = (int)dr["DepartNo"],
                        DepartName = departName,
                        DepartSortNo = (int)dr["DepartSortNo"],
                        PositionNo = (int)dr["PositionNo"],
                        PositionName = positionName,
                        PositionSortNo = (int)dr["PositionSortNo"],
                        DutyNo = (int)dr["DutyNo"],
                        DutyName = dutyName,
                        DutySortNo = (int)dr["DutySortNo"]
                    });
            }
            return list;
        }
        public long InsertCommonGroup(CommonGroup group)
        {
            // The new group's number comes back from CommonDac. SortNo and ListOfUsers are not
            // passed here, so they are set afterwards with the update methods below.
            return mCommonDac.InsertCommonGroup(group.ModUserNo, group.ModDate, group.Name);
        }
        public bool UpdateCommonGroup_Name(CommonGroup group)
        {
            return mCommonDac.UpdateCommonGroup_Name(group.GroupNo, group.ModUserNo, group.ModDate, group.Name);
        }
        public bool UpdateCommonGroup_SortNo(CommonGroup group)
        {
            return mCommonDac.UpdateCommonGroup_SortNo(group.GroupNo, group.ModUserNo, group.ModDate, group.SortNo);
        }
        public bool UpdateCommonGroup_ListOfUsers(CommonGroup group)
        {
            // Joins the user numbers in the format GetCommonGroup splits: [3, 7, 12] becomes
            // "3,7,12" once the trailing comma is removed, and an empty list stores "". A null
            // ListOfUsers throws NullReferenceException in the foreach.
            StringBuilder builder = new StringBuilder(100);
            foreach(int userNo in group.ListOfUsers)
            {
                builder.AppendFormat("{0},", userNo);
            }
            // Guards the trailing-comma removal, since Remove with start -1 on an empty builder
            // would throw ArgumentOutOfRangeException.
            if(builder.Length > 0)
            {
                builder.Remove(builder.Length - 1, 1);
            }

            return mCommonDac.UpdateCommonGroup_ListOfUsers(group.GroupNo, group.ModUserNo, group.ModDate, builder.ToString());
        }
        public bool DeleteCommonGroup(long groupNo)
        {
            return mCommonDac.DeleteCommonGroup(groupNo);
        }
    }
}
