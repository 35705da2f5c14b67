/*
 * Builds personal-group objects from the rows that PersonalDac returns and hands group inserts,
 * updates and deletes straight to the same PersonalDac instance held in mPersonalDac. Columns are
 * read by name with direct casts, so a DBNull or missing column in any cast field throws. Group
 * membership is stored as one comma-separated string of user numbers: GetPersonalGroup splits it
 * into ListOfUsers, and UpdatePersonalGroup_ListOfUsers joins ListOfUsers back into that form.
 * GetUsersOfPersonalGroup merges organization members and outsiders from a DataSet of up to two
 * tables into one SimpleContact list. It picks default-first or English-first display text by the
 * current language code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Newtonsoft.Json;

using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

using WelmeVex.Platform.Common;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.Organization.DataAccess;

namespace WelmeVex.Platform.Organization.Business
{
    /// <summary>
    /// PersonalBiz 개체는 개인주소록에 대한 비지니스 처리를 담당하는 개체입니다. 
    /// </summary>
    public class PersonalBiz
    {
        /// <summary>
        /// Data access object used by every method of this instance; each PersonalBiz creates its
        /// own PersonalDac when it is constructed.
        /// </summary>
        PersonalDac mPersonalDac = new PersonalDac();


        /// <summary>
        /// 사용자의 모든 개인 그룹을 가져옵니다.
        /// </summary>
        /// <param name="userNo">조직 사용자 번호</param>
        /// <returns></returns>
        public List<PersonalGroup> GetPersonalGroups(int userNo)
        {
            // Each row of the returned table becomes one PersonalGroup. ListOfUsers is left unset
            // here, and only GetPersonalGroup fills it.
            DataTable groupTable = mPersonalDac.GetPersonalGroups(userNo);

            List<PersonalGroup> groups = new List<PersonalGroup>(); ;
            // An empty table gives an empty list, never null.
            foreach (DataRow dataRow in groupTable.Rows)
            {
                // The unboxing casts need exact column types: GroupNo must come back as Int64 and
                // UserNo and SortNo as Int32, or the cast throws InvalidCastException.
                groups.Add(new PersonalGroup
                {
                    GroupNo = (Int64)dataRow["GroupNo"],
                    UserNo = (Int32)dataRow["UserNo"],
                    ModDate = (DateTime)dataRow["ModDate"],
                    Name = (String)dataRow["Name"],
                    SortNo = (Int32)dataRow["SortNo"],
                });
            }
            return groups;
        }

        /// <summary>
        /// 특정 개인 그룹을 가져옵니다.
        /// </summary>
        /// <param name="groupNo">조직 그룹 번호</param>
        /// <returns></returns>
        public PersonalGroup GetPersonalGroup(Int64 groupNo)
        {
            // A null row means no group has that number, and the method then returns null rather
            // than throwing.
            DataRow personalGroupRow = mPersonalDac.GetPersonalGroup(groupNo);
            if (personalGroupRow == null)
                return null;

            List<String> listOfUsers = new List<String>();
            // User numbers stay strings. Split with RemoveEmptyEntries drops blank entries, so
            // "12,,34," gives ["12","34"], and a DBNull column becomes "" through ToString and
            // gives an empty list. Entries are not trimmed, so "1, 2" gives "1" and " 2".
            foreach (string userNo in personalGroupRow["ListOfUsers"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                listOfUsers.Add(userNo);
            }

            // GroupNo is taken from the argument, not from the row.
            return new PersonalGroup
            {
                GroupNo = groupNo,
                UserNo = (Int32)personalGroupRow["UserNo"],
                ModDate = (DateTime)personalGroupRow["ModDate"],
                Name = (String)personalGroupRow["Name"],
                SortNo = (Int32)personalGroupRow["SortNo"],
                ListOfUsers = listOfUsers,
            };
        }

        /// <summary>
        /// 개인 그룹(UserNo, ListOfUsers 제외)에서 1Depth로 속해있는 모든 그룹 멤버를 가져옵니다.(그룹 멤버와 외부인 모두 포함해서 가져옵니다.)
        /// </summary>
        /// <param name="groupNo">조직 개인 그룹 번호</param>
        /// <returns></returns>
        public List<SimpleContact> GetUsersOfPersonalGroup(Int64 groupNo)
        {
            // The LanguageCode of uih decides whether each member's text is read from the default
            // column first or from the _EN column first.
            UserInfoHelper uih = new UserInfoHelper();

            // Tables[0] is read without a count check, so a result with no tables throws;
            // outsiders come from Tables[1] only when it exists.
            DataSet dataSet = mPersonalDac.GetUsersOfPersonalGroup(groupNo);

            ///////////////////////////////////////////////////////////////////////////////////////////////////
            //1. 그룹멤버(조직 사용자)를 가져옵니다.
            var groupMemberTable = dataSet.Tables[0];

            List<User> groupMembers = new List<User>();
            // These locals are overwritten for every row, so no value carries over from one member
            // to the next.
            string name_Default = "";
            string name_EN = "";
            string name = "";
            string departName = "";
            string positionName = "";
            string dutyName = "";

            foreach (DataRow dataRow in groupMemberTable.Rows)
            {
                name_Default = (string)dataRow["Name"];
                name_EN = (string)dataRow["Name_EN"];
                // For "KO" each text comes from the default column and falls back to its _EN
                // column when that value is null, empty or whitespace. Every other code, "EN"
                // included, does the reverse.
                if (uih.LanguageCode == "KO")
                {
                    name = name_Default;
                    if (String.IsNullOrWhiteSpace(name))
                        name = name_EN;
                    departName = (string)dataRow["DepartName"];
                    if (String.IsNullOrWhiteSpace(departName))
                        departName = (string)dataRow["DepartName_EN"];
                    positionName = (string)dataRow["PositionName"];
                    if (String.IsNullOrWhiteSpace(positionName))
                        positionName = (string)dataRow["PositionName_EN"];
                    dutyName = (string)dataRow["DutyName"];
                    if (String.IsNullOrWhiteSpace(dutyName))
                        dutyName = (string)dataRow["DutyName_EN"];
                }
                else
                {
                    // Example: with code "JP", a Name_EN of "   " and a Name of "Kim" give name
                    // "Kim", because a whitespace-only value counts as missing.
                    name = name_EN;
                    if (String.IsNullOrWhiteSpace(name))
                        name = name_Default;

                    departName = (string)dataRow["DepartName_EN"];
                    if (String.IsNullOrWhiteSpace(departName))
                        departName = (string)dataRow["DepartName"];

                    positionName = (string)dataRow["PositionName_EN"];
                    if (String.IsNullOrWhiteSpace(positionName))
                        positionName = (string)dataRow["PositionName"];

                    dutyName = (string)dataRow["DutyName_EN"];
                    if (String.IsNullOrWhiteSpace(dutyName))
                        dutyName = (string)dataRow["DutyName"];
                }

                // Name_Default and Name_EN keep the raw columns while Name holds the chosen
                // display text. ExtensionNumber is the only optional column and becomes "" when
                // the result set lacks it.
                groupMembers.Add(new User
                {
                    UserNo = (Int32)dataRow["UserNo"],
                    ModUserNo = (int)dataRow["ModUserNo"],
                    ModDate = (DateTime)dataRow["ModDate"],
                    UserID = (string)dataRow["UserID"],
                    Name_Default = name_Default,
                    Name_EN = name_EN,
                    Name = name,
                    MailAddress = (string)dataRow["MailAddress"],
                    CellPhone = (string)dataRow["CellPhone"],
                    CompanyPhone = (string)dataRow["CompanyPhone"],
                    ExtensionNumber = dataRow.Table.Columns.Contains("ExtensionNumber") ? (string)dataRow["ExtensionNumber"] : "",
                    UserPhoto = (bool)dataRow["UserPhoto"],
                    Photo = (string)dataRow["Photo"],
                    Enabled = (bool)dataRow["Enabled"],
                    DepartNo = (int)dataRow["DepartNo"],
                    DepartName = departName,
                    DepartSortNo = (int)dataRow["DepartSortNo"],
                    PositionNo = (int)dataRow["PositionNo"],
                    PositionName = positionName,
                    PositionSortNo = (int)dataRow["PositionSortNo"],
                    DutyNo = (int)dataRow["DutyNo"],
                    DutyName = dutyName,
                    DutySortNo = (int)dataRow["DutySortNo"],
                });
            }

            ///////////////////////////////////////////////////////////////////////////////////////////////////
            //2. 외부인을 가져옵니다.(조직 사용자도 포함해서 가져옴)
            var outsidersTable = new DataTable();
            // Only a count of exactly two loads outsiders. With any other table count the empty
            // DataTable stays, and no outsiders are added.
            if (dataSet.Tables.Count == 2)
                outsidersTable = dataSet.Tables[1]; //외부인(조직 사용자도 포함해서 가져옴)

            List<SimpleContact> outsiders = new List<SimpleContact>();
            foreach (DataRow dataRow in outsidersTable.Rows)
            {
                // Outsiders carry UserNo -1 and an empty UserID, while members get Seq -1 below,
                // which tells the two kinds apart in the merged list. Only Name is cast directly;
                // the other columns go through ToString or Convert.ToString, which turn DBNull
                // into "".
                outsiders.Add(new SimpleContact
                {
                    UserNo = -1,
                    UserID = "",
                    Seq = (int)dataRow["Seq"],
                    Name = (string)dataRow["Name"],
                    MailAddress = dataRow["MailAddress"].ToString(),
                    CompanyOrDepartment = dataRow["Company"].ToString(),
                    Position = dataRow["Position"].ToString(),
                    CellPhone = Convert.ToString(dataRow["CellPhone"]),
                });
            }

            ///////////////////////////////////////////////////////////////////////////////////////////////////
            //3. 1, 2의 결과를 가공하여 결과를 만들어 반환합니다.
            var result = new List<SimpleContact>();
            // Members come first, in table order, and outsiders are appended after them. Both map
            // to the same SimpleContact shape, with a member's department filling
            // CompanyOrDepartment.
            foreach (User groupMember in groupMembers)
            {
                result.Add(new SimpleContact
                {
                    UserNo = groupMember.UserNo,
                    UserID = groupMember.UserID,
                    Seq = -1,
                    Name = groupMember.Name,
                    MailAddress = groupMember.MailAddress,
                    CompanyOrDepartment = groupMember.DepartName,
                    Position = groupMember.PositionName,
                    CellPhone = groupMember.CellPhone,
                });
            }
            result.AddRange(outsiders);

            return result;
        }


        /// <summary>
        /// 개인 그룹을 추가합니다.
        /// </summary>
        /// <param name="group">개인 그룹</param>
        /// <returns>그룹이 추가되었다면 groupNo가 반환되고, 중복이 발생하면 0보다 작은 값이 반환됩니다.</returns>
        public Int64 InsertPersonalGroup(PersonalGroup group)
        {
            // Only UserNo, ModDate and Name are sent. GroupNo, SortNo and ListOfUsers on the
            // argument are ignored, and the Dac's number is returned unchanged.
            Int64 groupNo = mPersonalDac.InsertPersonalGroup(group.UserNo, group.ModDate, group.Name);
            return groupNo;
        }

        /// <summary>
        /// 개인 그룹의 이름을 변경합니다.
        /// </summary>
        /// <param name="group">개인 그룹</param>
        /// <returns></returns>
        public bool UpdatePersonalGroup_Name(PersonalGroup group)
        {
            // Only GroupNo, ModDate and Name reach the Dac; its bool is returned as is.
            return mPersonalDac.UpdatePersonalGroup_Name(group.GroupNo, group.ModDate, group.Name);
        }

        /// <summary>
        /// 개인 그룹의 순서를 변경합니다.
        /// </summary>
        /// <param name="group">개인 그룹</param>
        /// <returns></returns>
        public bool UpdatePersonalGroup_SortNo(PersonalGroup group)
        {
            //Note>> 정렬 순서 번호 붙이는 것은 Dac에서 처리함.
            return mPersonalDac.UpdatePersonalGroup_SortNo(group.GroupNo, group.ModDate, group.SortNo);
        }

        /// <summary>
        /// 개인 그룹의 사용자를 변경합니다.
        /// </summary>
        /// <param name="group">개인 그룹</param>
        /// <returns></returns>
        public bool UpdatePersonalGroup_ListOfUsers(PersonalGroup group)
        {
            // Builds "a,b,c" by writing each entry with a trailing comma and then removing the
            // last one. For example, ["7","9"] gives "7,9" and an empty list gives "". ListOfUsers
            // must not be null, because the foreach would throw.
            var sb = new StringBuilder(100);
            foreach (string userNo in group.ListOfUsers)
            {
                sb.AppendFormat("{0},", userNo);
            }
            if (sb.Length > 0)
                sb.Remove(sb.Length - 1, 1);

            return mPersonalDac.UpdatePersonalGroup_ListOfUsers(group.GroupNo, group.ModDate, sb.ToString());
        }

        /// <summary>
        /// 개인 그룹을 삭제합니다.(그룹 안에 있었던 사용자 리스팅도 모두 제거됩니다.)
        /// </summary>
        /// <param name="groupNo">조직 개인 그룹 번호</param>
        /// <returns></returns>
        public bool DeletePersonalGroup(Int64 groupNo)
        {
            // Nothing is cleared in this layer; the whole delete is this single Dac call.
            return mPersonalDac.DeletePersonalGroup(groupNo);
        }
    }
}
