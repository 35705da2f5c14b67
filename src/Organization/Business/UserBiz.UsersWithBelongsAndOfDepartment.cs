/*
 * Turns the user tables and records returned by the user data access into lists of User objects
 * whose display names are picked from mUserInfoHelper.LanguageCode. Each method reads rows,
 * chooses a localized name and falls back to another column when that one is blank, and adds
 * enabled users first and disabled users after them. It then sets AvatarUrl on every returned
 * user. The two "all users" methods group membership rows by UserNo and attach each group as the
 * user's Belongs list, while the department methods give one flat User per row with department,
 * position and duty fields. The paged method also works out the total page count and wraps the
 * list in an Organization object.
 */
using System;
using System.Collections.Generic;
using System.Data;

using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Organization.Business
{
    public partial class UserBiz : BaseBiz
    {
        #region public

        /// <summary>
        /// 모든 사용자 및 소속정보 GET
        /// </summary>
        public List<WelmeVex.Platform.Organization.DataModel.User> GetAllUsersWithBelongs(bool alsoDisabled = false)
        {
            // alsoDisabled is passed straight to the data access. The returned DataSet must hold
            // at least two tables, because Tables[0] and Tables[1] are indexed below without a
            // check and a missing table makes the index throw.
            var qResults = mUserDac.GetAllUsersWithBelongs(alsoDisabled);


            // User rows. The same UserNo can appear in more than one row here; the user loop below
            // keeps only the first row for each UserNo.
            DataTable qDataTable_User = qResults.Tables[0];
            // Membership rows, one for each department membership, tied to users only by their
            // UserNo column.
            DataTable qDataTable_Belong = qResults.Tables[1];

            #region 소속정보 모두 GET

            // This is filled completely before the user rows are read, so each user gets its
            // membership list in a single lookup. Within a user's list, memberships keep the order
            // of the rows in qDataTable_Belong.
            Dictionary<int, List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment>> qBelongList_dic = new Dictionary<int, List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment>>(); //<사용자번호, <소속정보>>

            int qUserNo;
            string qName = "";
            string qName_EN = "";
            string qName_CH = "";
            string qName_JP = "";
            string qName_VN = "";
            string qDepartName = "", qDepartName_EN = "", qPositionName = "", qPositionName_EN = "", qDutyName = "", qDutyName_EN = "";
            string qDepartName_CH = "", qPositionName_CH = "", qDutyName_CH = "";
            string qDepartName_JP = "", qPositionName_JP = "", qDutyName_JP = "";
            string qDepartName_VN = "", qPositionName_VN = "", qDutyName_VN = "";
            // Every language branch below assigns all three _out values, so no name carries over
            // from the previous row.
            string qDepartName_out = "", qPositionName_out = "", qDutyName_out = "";
            foreach (DataRow qRow in qDataTable_Belong.Rows)
            {
                // This is an unboxing cast, so the column must hold a non-null int. A DBNull or a
                // differently typed value throws InvalidCastException.
                qUserNo = (int)qRow["UserNo"];

                // All twelve name columns are cast straight to string, so each must be non-null in
                // every row. A DBNull value throws, while an empty string is accepted and is then
                // handled by the blank-value fallback below.
                qDepartName = (string)qRow["DepartName"];
                qDepartName_EN = (string)qRow["DepartName_EN"];

                qPositionName = (string)qRow["PositionName"];
                qPositionName_EN = (string)qRow["PositionName_EN"];

                qDutyName = (string)qRow["DutyName"];
                qDutyName_EN = (string)qRow["DutyName_EN"];

                qDepartName_CH = (string)qRow["DepartName_CH"];
                qPositionName_CH = (string)qRow["PositionName_CH"];
                qDutyName_CH = (string)qRow["DutyName_CH"];

                qDepartName_JP = (string)qRow["DepartName_JP"];
                qPositionName_JP = (string)qRow["PositionName_JP"];
                qDutyName_JP = (string)qRow["DutyName_JP"];

                qDepartName_VN = (string)qRow["DepartName_VN"];
                qPositionName_VN = (string)qRow["PositionName_VN"];
                qDutyName_VN = (string)qRow["DutyName_VN"];

                // The comparisons are exact and case-sensitive, so "ko" does not match here and
                // ends up in the final else branch. KO is the only code that prefers the default
                // columns and falls back to the _EN columns. For example, DepartName "  " with
                // DepartName_EN "Sales" gives "Sales".
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    qDepartName_out = qDepartName;
                    if (string.IsNullOrWhiteSpace(qDepartName_out))
                    {
                        qDepartName_out = qDepartName_EN;
                    }

                    qPositionName_out = qPositionName;
                    if (string.IsNullOrWhiteSpace(qPositionName_out))
                    {
                        qPositionName_out = qPositionName_EN;
                    }

                    qDutyName_out = qDutyName;
                    if (string.IsNullOrWhiteSpace(qDutyName_out))
                    {
                        qDutyName_out = qDutyName_EN;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    // English first, then the default column. This gives the same result as the
                    // final else branch for unknown codes.
                    qDepartName_out = qDepartName_EN;
                    if (string.IsNullOrWhiteSpace(qDepartName_out))
                    {
                        qDepartName_out = qDepartName;
                    }

                    qPositionName_out = qPositionName_EN;
                    if (string.IsNullOrWhiteSpace(qPositionName_out))
                    {
                        qPositionName_out = qPositionName;
                    }

                    qDutyName_out = qDutyName_EN;
                    if (string.IsNullOrWhiteSpace(qDutyName_out))
                    {
                        qDutyName_out = qDutyName;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    // CH, JP and VN share one pattern: the localized column first, then the
                    // default column, and never the _EN column. For example, with code "CH",
                    // PositionName_CH "" and PositionName "Manager", the output is "Manager". If
                    // both columns are blank, the blank localized value is kept.
                    qDepartName_out = qDepartName_CH;
                    if (string.IsNullOrWhiteSpace(qDepartName_out))
                    {
                        qDepartName_out = qDepartName;
                    }

                    qPositionName_out = qPositionName_CH;
                    if (string.IsNullOrWhiteSpace(qPositionName_out))
                    {
                        qPositionName_out = qPositionName;
                    }

                    qDutyName_out = qDutyName_CH;
                    if (string.IsNullOrWhiteSpace(qDutyName_out))
                    {
                        qDutyName_out = qDutyName;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    qDepartName_out = qDepartName_JP;
                    if (string.IsNullOrWhiteSpace(qDepartName_out))
                    {
                        qDepartName_out = qDepartName;
                    }

                    qPositionName_out = qPositionName_JP;
                    if (string.IsNullOrWhiteSpace(qPositionName_out))
                    {
                        qPositionName_out = qPositionName;
                    }

                    qDutyName_out = qDutyName_JP;
                    if (string.IsNullOrWhiteSpace(qDutyName_out))
                    {
                        qDutyName_out = qDutyName;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    qDepartName_out = qDepartName_VN;
                    if (string.IsNullOrWhiteSpace(qDepartName_out))
                    {
                        qDepartName_out = qDepartName;
                    }

                    qPositionName_out = qPositionName_VN;
                    if (string.IsNullOrWhiteSpace(qPositionName_out))
                    {
                        qPositionName_out = qPositionName;
                    }

                    qDutyName_out = qDutyName_VN;
                    if (string.IsNullOrWhiteSpace(qDutyName_out))
                    {
                        qDutyName_out = qDutyName;
                    }
                }
                else
                {
                    // Any code not matched above, including null or lowercase codes, is treated
                    // like EN: the English column first, then the default column.
                    qDepartName_out = qDepartName_EN;
                    if (string.IsNullOrWhiteSpace(qDepartName_out))
                    {
                        qDepartName_out = qDepartName;
                    }

                    qPositionName_out = qPositionName_EN;
                    if (string.IsNullOrWhiteSpace(qPositionName_out))
                    {
                        qPositionName_out = qPositionName;
                    }

                    qDutyName_out = qDutyName_EN;
                    if (string.IsNullOrWhiteSpace(qDutyName_out))
                    {
                        qDutyName_out = qDutyName;
                    }
                }

                // The check looks at the table's columns, so it gives the same answer for every
                // row of one result. When the column is absent, the membership is built without
                // UserSortNo, which keeps the default value of its type.
                if (qRow.Table.Columns.Contains("UserSortNo"))
                {
                    // The first membership row of a user creates that user's list, and later rows
                    // with the same UserNo are appended to it. A user with three membership rows
                    // therefore ends up with one list of three entries.
                    if (qBelongList_dic.ContainsKey(qUserNo))
                    {
                        // UserSortNo and BelongNo are unboxed as long and the other numbers as
                        // int. The column types must match exactly, because an int column read
                        // with a long cast throws InvalidCastException.
                        qBelongList_dic[qUserNo].Add(new WelmeVex.Platform.Organization.DataModel.BelongToDepartment()
                        {
                            UserSortNo = (long)qRow["UserSortNo"],
                            BelongNo = (long)qRow["BelongNo"],
                            UserNo = (int)qRow["UserNo"],
                            DepartNo = (int)qRow["DepartNo"],
                            PositionNo = (int)qRow["PositionNo"],
                            DutyNo = (int)qRow["DutyNo"],
                            IsDefault = (bool)qRow["IsDefault"],
                            DepartName = qDepartName_out,
                            DepartSortNo = (int)qRow["DepartSortNo"],
                            PositionName = qPositionName_out,
                            PositionSortNo = (int)qRow["PositionSortNo"],
                            DutyName = qDutyName_out,
                            DutySortNo = (int)qRow["DutySortNo"]
                        });
                    }
                    else
                    {
                        List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment> qNewList = new List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment>();

                        qNewList.Add(new WelmeVex.Platform.Organization.DataModel.BelongToDepartment()
                        {
                            UserSortNo = (long)qRow["UserSortNo"],
                            BelongNo = (long)qRow["BelongNo"],
                            UserNo = (int)qRow["UserNo"],
                            DepartNo = (int)qRow["DepartNo"],
                            PositionNo = (int)qRow["PositionNo"],
                            DutyNo = (int)qRow["DutyNo"],
                            IsDefault = (bool)qRow["IsDefault"],
                            DepartName = qDepartName_out,
                            DepartSortNo = (int)qRow["DepartSortNo"],
                            PositionName = qPositionName_out,
                            PositionSortNo = (int)qRow["PositionSortNo"],
                            DutyName = qDutyName_out,
                            DutySortNo = (int)qRow["DutySortNo"]
                        });

                        // Indexer assignment is used for a key that was just found to be absent,
                        // so it always adds a new entry here.
                        qBelongList_dic[qUserNo] = qNewList;
                    }

                }
                else
                {
                    // Same grouping as the branch above, except that UserSortNo is not read
                    // because the column is absent.
                    if (qBelongList_dic.ContainsKey(qUserNo))
                    {
                        qBelongList_dic[qUserNo].Add(new WelmeVex.Platform.Organization.DataModel.BelongToDepartment()
                        {

                            BelongNo = (long)qRow["BelongNo"],
                            UserNo = (int)qRow["UserNo"],
                            DepartNo = (int)qRow["DepartNo"],
                            PositionNo = (int)qRow["PositionNo"],
                            DutyNo = (int)qRow["DutyNo"],
                            IsDefault = (bool)qRow["IsDefault"],
                            DepartName = qDepartName_out,
                            DepartSortNo = (int)qRow["DepartSortNo"],
                            PositionName = qPositionName_out,
                            PositionSortNo = (int)qRow["PositionSortNo"],
                            DutyName = qDutyName_out,
                            DutySortNo = (int)qRow["DutySortNo"]
                        });
                    }
                    else
                    {
                        List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment> qNewList = new List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment>();

                        qNewList.Add(new WelmeVex.Platform.Organization.DataModel.BelongToDepartment()
                        {
                            BelongNo = (long)qRow["BelongNo"],
                            UserNo = (int)qRow["UserNo"],
                            DepartNo = (int)qRow["DepartNo"],
                            PositionNo = (int)qRow["PositionNo"],
                            DutyNo = (int)qRow["DutyNo"],
                            IsDefault = (bool)qRow["IsDefault"],
                            DepartName = qDepartName_out,
                            DepartSortNo = (int)qRow["DepartSortNo"],
                            PositionName = qPositionName_out,
                            PositionSortNo = (int)qRow["PositionSortNo"],
                            DutyName = qDutyName_out,
                            DutySortNo = (int)qRow["DutySortNo"]

                        });

                        qBelongList_dic[qUserNo] = qNewList;
                    }
                }


            }
            #endregion

            #region 사용자 정보 GET

            // Enabled users collect here in row order. qList_disabled is appended to this list
            // after the loop, so disabled users always come after every enabled user.
            List<WelmeVex.Platform.Organization.DataModel.User> qList_output = new List<WelmeVex.Platform.Organization.DataModel.User>(); // 퇴사자 뒤에 오는 Results List
            List<WelmeVex.Platform.Organization.DataModel.User> qList_disabled = new List<WelmeVex.Platform.Organization.DataModel.User>(); // 퇴사자 전용 List
            WelmeVex.Platform.Organization.DataModel.User qCrewUserModel = null;
            // Holds the UserNos that have already become a User, so repeated user rows are
            // skipped. Lookups scan the list from its start.
            List<int> qUserNoExist = new List<int>();

            foreach (DataRow qRow in qDataTable_User.Rows)
            {
                // Unlike the _out values, qName_out is declared inside the loop, so each row
                // starts from an empty string before a branch assigns it.
                qUserNo = (int)qRow["UserNo"];
                qName = (string)qRow["Name"];
                qName_EN = (string)qRow["Name_EN"];
                qName_CH = (string)qRow["Name_CH"];
                qName_JP = (string)qRow["Name_JP"];
                qName_VN = (string)qRow["Name_VN"];
                string qName_out = "";

                // Same language rule as the membership names: KO uses Name and falls back to
                // Name_EN; CH, JP and VN use their column and fall back to Name; EN and unknown
                // codes use Name_EN and fall back to Name.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    qName_out = qName;
                    if (string.IsNullOrWhiteSpace(qName_out))
                    {
                        qName_out = qName_EN;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    qName_out = qName_EN;
                    if (string.IsNullOrWhiteSpace(qName_out))
                    {
                        qName_out = qName;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    qName_out = qName_CH;
                    if (string.IsNullOrWhiteSpace(qName_out))
                    {
                        qName_out = qName;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    qName_out = qName_JP;
                    if (string.IsNullOrWhiteSpace(qName_out))
                    {
                        qName_out = qName;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    qName_out = qName_VN;
                    if (string.IsNullOrWhiteSpace(qName_out))
                    {
                        qName_out = qName;
                    }
                }
                else
                {
                    qName_out = qName_EN;
                    if (string.IsNullOrWhiteSpace(qName_out))
                    {
                        qName_out = qName;
                    }
                }

                // Only the first row of each UserNo is used. If UserNo 7 appears in two rows, the
                // second row is ignored completely, including its Enabled value, so the user's
                // list placement follows the first row.
                if (!qUserNoExist.Contains(qUserNo))
                {
                    // Name_Default keeps the raw Name column and the other Name_ columns keep
                    // their raw values, while Name gets the localized choice. A user with no
                    // membership rows gets the mEmptyBelongs field itself, so every such user
                    // shares that one list instance, and a change to it shows up on all of them.
                    qCrewUserModel = new WelmeVex.Platform.Organization.DataModel.User()
                    {
                        UserNo = (int)qRow["UserNo"],
                        ModUserNo = (int)qRow["ModUserNo"],
                        ModDate = (DateTime)qRow["ModDate"],
                        UserID = (string)qRow["UserID"],
                        Name_Default = qName,
                        Name_EN = qName_EN,
                        Name_CH = qName_CH,
                        Name_JP = qName_JP,
                        Name_VN = qName_VN,
                        Name = qName_out,
                        MailAddress = (string)qRow["MailAddress"],
                        CellPhone = (string)qRow["CellPhone"],
                        CompanyPhone = (string)qRow["CompanyPhone"],
                        UserPhoto = (bool)qRow["UserPhoto"],
                        Photo = (string)qRow["Photo"],
                        Enabled = (bool)qRow["Enabled"],
                        Belongs = qBelongList_dic.ContainsKey(qUserNo) ? qBelongList_dic[qUserNo] : mEmptyBelongs

                    };

                    // Only BirthDate and EntranceDate are checked for DBNull and stored as null.
                    // Every other column in the initializer above is cast directly and must be
                    // non-null.
                    if (qRow["BirthDate"] == DBNull.Value)
                    {
                        qCrewUserModel.BirthDate = null;
                    }
                    else
                    {
                        qCrewUserModel.BirthDate = (DateTime)qRow["BirthDate"];
                    }

                    if (qRow["EntranceDate"] == DBNull.Value)
                    {
                        qCrewUserModel.EntranceDate = null;
                    }
                    else
                    {
                        qCrewUserModel.EntranceDate = (DateTime)qRow["EntranceDate"];
                    }

                    // The Enabled column decides which list the user goes into. The same value is
                    // also stored on the model.
                    if ((bool)qRow["Enabled"])
                    {
                        qList_output.Add(qCrewUserModel);
                    }
                    else
                    {
                        qList_disabled.Add(qCrewUserModel);
                    }
                    // The UserNo is recorded only after the user has been built and placed, so an
                    // exception while reading this row leaves the UserNo unrecorded.
                    qUserNoExist.Add(qUserNo);
                }
            }

            // Final order: enabled users in row order, then disabled users in row order. For rows
            // A(enabled), B(disabled), C(enabled), the output is A, C, B.
            if (qList_disabled.Count > 0)
            {
                // 퇴사자들은 뒤에 나열해주기 위해 Temp List로 따로 보관했다가 마지막에 Add해준다.
                qList_output.AddRange(qList_disabled);
            }
            #endregion

            #region AvatarUrl 처리
            // One helper instance is shared by all users in this call.
            WelmeVex.Platform.Repository.RepositoryHelper mRepositoryPath = new WelmeVex.Platform.Repository.RepositoryHelper();

            foreach (WelmeVex.Platform.Organization.DataModel.User qUser in qList_output)
            {
                // The URL is the repository web path for "UserPhoto", then "/", the photo value
                // and "?date=" with ModDate.Ticks. The query string changes whenever ModDate
                // changes, so a changed user gets a new URL. No file-existence check is made here,
                // unlike the department methods.
                if (qUser.UserPhoto)
                {
                    qUser.AvatarUrl = mRepositoryPath.GetRepositoryWebPath("UserPhoto") + "/" + qUser.Photo + "?date=" + qUser.ModDate.Ticks;
                }
                else
                {
                    // Users flagged as having no photo all get the same fixed default image path.
                    qUser.AvatarUrl = "/Images/Avatar.jpg";
                }
            }
            #endregion

            // Never null here. If there are no user rows, the result is an empty list.
            return qList_output;
        }

        /// <summary>
        /// 모든 사용자 및 소속정보 GET (Dapper)
        /// </summary>
        public List<WelmeVex.Platform.Organization.DataModel.User> GetAllUsersWithBelongs_Dapper(bool alsoDisabled = false)
        {
            // The data access returns null when the query failed.
            var qResults = mUserDac.Dapper_GetAllUsersWithBelongs(alsoDisabled);
            // This is the only method in the file that can return null, so callers of the Dapper
            // variant must handle a null result as well as an empty list.
            if (qResults == null)
            {
                return null;
            }

            #region 소속정보 모두 GET

            // Dapper fills the memberships from their columns by name, so the department, position
            // and duty names are the default ones. They are grouped by user in arrival order.
            Dictionary<int, List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment>> qBelongList_dic = new Dictionary<int, List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment>>(); //<사용자번호, <소속정보>>
            // A null membership collection is replaced by mEmptyBelongs instead of throwing. The
            // memberships arrive already built, so no localized name is chosen for them, and the
            // UserSortNo column check used in the DataSet version does not apply.
            foreach (WelmeVex.Platform.Organization.DataModel.BelongToDepartment qBelong in qResults.IEBelongToDepartment ?? mEmptyBelongs)
            {
                // The first membership for a UserNo creates its list and later ones append to it,
                // keeping arrival order.
                if (!qBelongList_dic.ContainsKey(qBelong.UserNo))
                {
                    qBelongList_dic[qBelong.UserNo] = new List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment>();
                }
                qBelongList_dic[qBelong.UserNo].Add(qBelong);
            }
            #endregion

            #region 사용자 정보 GET

            List<WelmeVex.Platform.Organization.DataModel.User> qList_output = new List<WelmeVex.Platform.Organization.DataModel.User>(); // 퇴사자 뒤에 오는 Results List
            List<WelmeVex.Platform.Organization.DataModel.User> qList_disabled = new List<WelmeVex.Platform.Organization.DataModel.User>(); // 퇴사자 전용 List
            List<int> qUserNoExist = new List<int>();

            // A null user collection becomes an empty list, so the method then returns an empty
            // list rather than null. The User objects themselves are changed in place and
            // returned, not copied.
            foreach (WelmeVex.Platform.Organization.DataModel.User qUser in qResults.IEUser ?? new List<WelmeVex.Platform.Organization.DataModel.User>())
            {
                // Only the first row of each UserNo becomes a User, as in GetAllUsersWithBelongs.
                if (qUserNoExist.Contains(qUser.UserNo))
                {
                    continue;
                }

                // The "Name" column holds the default name. The shown name follows the same
                // language rule as GetAllUsersWithBelongs.
                qUser.Name_Default = qUser.Name;
                // Name_Default must be copied before this chain overwrites Name; after the
                // overwrite the raw default name would be gone. EN has no branch of its own and
                // falls into the final else, which gives English first and then the default name,
                // the same as the EN branch of the DataSet version.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    // KO is the only case that falls back to English. For example, Name "" and
                    // Name_EN "Kim" gives "Kim".
                    qUser.Name = string.IsNullOrWhiteSpace(qUser.Name_Default) ? qUser.Name_EN : qUser.Name_Default;
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    // CH, JP and VN each use their localized name and fall back to the default
                    // name when it is null, empty or whitespace.
                    qUser.Name = string.IsNullOrWhiteSpace(qUser.Name_CH) ? qUser.Name_Default : qUser.Name_CH;
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    qUser.Name = string.IsNullOrWhiteSpace(qUser.Name_JP) ? qUser.Name_Default : qUser.Name_JP;
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    qUser.Name = string.IsNullOrWhiteSpace(qUser.Name_VN) ? qUser.Name_Default : qUser.Name_VN;
                }
                else
                {
                    // Reached for EN and for any other code, including null or lowercase codes.
                    qUser.Name = string.IsNullOrWhiteSpace(qUser.Name_EN) ? qUser.Name_Default : qUser.Name_EN;
                }
                // Users without memberships share the mEmptyBelongs instance, as in the DataSet
                // version.
                qUser.Belongs = qBelongList_dic.ContainsKey(qUser.UserNo) ? qBelongList_dic[qUser.UserNo] : mEmptyBelongs;

                // Enabled users go first; disabled ones are held back and appended after the loop.
                if (qUser.Enabled)
                {
                    qList_output.Add(qUser);
                }
                else
                {
                    qList_disabled.Add(qUser);
                }
                // Because the record is added after all processing, a duplicate UserNo later in
                // the collection is skipped by the check at the top of the loop.
                qUserNoExist.Add(qUser.UserNo);
            }

            // 퇴사자들은 뒤에 나열해주기 위해 Temp List로 따로 보관했다가 마지막에 Add해준다.
            qList_output.AddRange(qList_disabled);
            #endregion

            #region AvatarUrl 처리
            // Same avatar rule as GetAllUsersWithBelongs: the repository path plus a ModDate tick
            // stamp when UserPhoto is set, otherwise the default image. The photo file is not
            // checked on disk.
            WelmeVex.Platform.Repository.RepositoryHelper mRepositoryPath = new WelmeVex.Platform.Repository.RepositoryHelper();

            foreach (WelmeVex.Platform.Organization.DataModel.User qUser in qList_output)
            {
                if (qUser.UserPhoto)
                {
                    qUser.AvatarUrl = mRepositoryPath.GetRepositoryWebPath("UserPhoto") + "/" + qUser.Photo + "?date=" + qUser.ModDate.Ticks;
                }
                else
                {
                    qUser.AvatarUrl = "/Images/Avatar.jpg";
                }
            }
            #endregion

            // Enabled users come first and disabled users follow, each group in arrival order.
            return qList_output;
        }

        /// <summary>
        /// 부서별 사용자 정보 리스트 GET
        /// </summary>
        public List<WelmeVex.Platform.Organization.DataModel.User> GetUsersOfDepartment(int departNo, bool alsoDisabled = false)
        {
            // A new UserDac instance is created here instead of using mUserDac, and the result is
            // a single DataTable, not a DataSet.
            DataTable qDataTable = new WelmeVex.Platform.Organization.DataAccess.UserDac().GetUsersByDepartment(departNo, alsoDisabled);

            List<WelmeVex.Platform.Organization.DataModel.User> qList_output = new List<WelmeVex.Platform.Organization.DataModel.User>(); // 퇴사자 뒤에 오는 Results List
            List<WelmeVex.Platform.Organization.DataModel.User> qList_disabled = new List<WelmeVex.Platform.Organization.DataModel.User>(); // 퇴사자 전용 List

            string qName = "";
            string qName_EN = "";
            string qName_CH = "";
            string qName_JP = "";
            string qName_VN = "";
            string qOutputName = "";
            string qOutput_DepartName = "";
            string qOutput_PositionName = "";
            string qOutput_DutyName = "";
            // Model is reassigned with a new User object for every row, so each list entry is a
            // separate instance.
            WelmeVex.Platform.Organization.DataModel.User Model = null;

            // Each row becomes one User, with one department's number, name and sort number,
            // position and duty copied onto the user itself. There is no UserNo grouping and no
            // Belongs list, so a user who appears in two rows is returned twice.
            foreach (DataRow qRow in qDataTable.Rows)
            {
                qName = (string)qRow["Name"];
                qName_EN = (string)qRow["Name_EN"];
                qName_CH = (string)qRow["Name_CH"];
                qName_JP = (string)qRow["Name_JP"];
                qName_VN = (string)qRow["Name_VN"];

                // Same language rule as the other methods, applied to the user name and to the
                // department, position and duty names, which are read straight from the row.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    qOutputName = qName;
                    if (string.IsNullOrWhiteSpace(qOutputName))
                    {
                        qOutputName = qName_EN;
                    }

                    // The name columns are cast straight to string, so a DBNull value throws. A
                    // blank value switches to the fallback column.
                    qOutput_DepartName = (string)qRow["DepartName"];
                    if (string.IsNullOrWhiteSpace(qOutput_DepartName))
                    {
                        qOutput_DepartName = (string)qRow["DepartName_EN"];
                    }

                    qOutput_PositionName = (string)qRow["PositionName"];
                    if (string.IsNullOrWhiteSpace(qOutput_PositionName))
                    {
                        qOutput_PositionName = (string)qRow["PositionName_EN"];
                    }

                    qOutput_DutyName = (string)qRow["DutyName"];
                    if (string.IsNullOrWhiteSpace(qOutput_DutyName))
                    {
                        qOutput_DutyName = (string)qRow["DutyName_EN"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    qOutputName = qName_EN;
                    if (string.IsNullOrWhiteSpace(qOutputName))
                    {
                        qOutputName = qName;
                    }

                    qOutput_DepartName = (string)qRow["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(qOutput_DepartName))
                    {
                        qOutput_DepartName = (string)qRow["DepartName"];
                    }

                    qOutput_PositionName = (string)qRow["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(qOutput_PositionName))
                    {
                        qOutput_PositionName = (string)qRow["PositionName"];
                    }

                    qOutput_DutyName = (string)qRow["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(qOutput_DutyName))
                    {
                        qOutput_DutyName = (string)qRow["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    // CH, JP and VN fall back to the default columns, not to the _EN ones.
                    qOutputName = qName_CH;
                    if (string.IsNullOrWhiteSpace(qOutputName))
                    {
                        qOutputName = qName;
                    }

                    qOutput_DepartName = (string)qRow["DepartName_CH"];
                    if (string.IsNullOrWhiteSpace(qOutput_DepartName))
                    {
                        qOutput_DepartName = (string)qRow["DepartName"];
                    }

                    qOutput_PositionName = (string)qRow["PositionName_CH"];
                    if (string.IsNullOrWhiteSpace(qOutput_PositionName))
                    {
                        qOutput_PositionName = (string)qRow["PositionName"];
                    }

                    qOutput_DutyName = (string)qRow["DutyName_CH"];
                    if (string.IsNullOrWhiteSpace(qOutput_DutyName))
                    {
                        qOutput_DutyName = (string)qRow["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    qOutputName = qName_JP;
                    if (string.IsNullOrWhiteSpace(qOutputName))
                    {
                        qOutputName = qName;
                    }

                    qOutput_DepartName = (string)qRow["DepartName_JP"];
                    if (string.IsNullOrWhiteSpace(qOutput_DepartName))
                    {
                        qOutput_DepartName = (string)qRow["DepartName"];
                    }

                    qOutput_PositionName = (string)qRow["PositionName_JP"];
                    if (string.IsNullOrWhiteSpace(qOutput_PositionName))
                    {
                        qOutput_PositionName = (string)qRow["PositionName"];
                    }

                    qOutput_DutyName = (string)qRow["DutyName_JP"];
                    if (string.IsNullOrWhiteSpace(qOutput_DutyName))
                    {
                        qOutput_DutyName = (string)qRow["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    qOutputName = qName_VN;
                    if (string.IsNullOrWhiteSpace(qOutputName))
                    {
                        qOutputName = qName;
                    }

                    qOutput_DepartName = (string)qRow["DepartName_VN"];
                    if (string.IsNullOrWhiteSpace(qOutput_DepartName))
                    {
                        qOutput_DepartName = (string)qRow["DepartName"];
                    }

                    qOutput_PositionName = (string)qRow["PositionName_VN"];
                    if (string.IsNullOrWhiteSpace(qOutput_PositionName))
                    {
                        qOutput_PositionName = (string)qRow["PositionName"];
                    }

                    qOutput_DutyName = (string)qRow["DutyName_VN"];
                    if (string.IsNullOrWhiteSpace(qOutput_DutyName))
                    {
                        qOutput_DutyName = (string)qRow["DutyName"];
                    }
                }
                else
                {
                    // Unknown codes are treated like EN: English first, then the default value.
                    qOutputName = qName_EN;

                    if (string.IsNullOrWhiteSpace(qOutputName))
                    {
                        qOutputName = qName;
                    }

                    qOutput_DepartName = (string)qRow["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(qOutput_DepartName))
                    {
                        qOutput_DepartName = (string)qRow["DepartName"];
                    }

                    qOutput_PositionName = (string)qRow["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(qOutput_PositionName))
                    {
                        qOutput_PositionName = (string)qRow["PositionName"];
                    }

                    qOutput_DutyName = (string)qRow["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(qOutput_DutyName))
                    {
                        qOutput_DutyName = (string)qRow["DutyName"];
                    }
                }

                // ExtensionNumber is required here. Reading a column the table does not have
                // throws ArgumentException, while the paged method below uses an empty string for
                // a missing column.
                Model = new WelmeVex.Platform.Organization.DataModel.User()
                {
                    UserNo = (int)qRow["UserNo"],
                    ModUserNo = (int)qRow["ModUserNo"],
                    ModDate = (DateTime)qRow["ModDate"],
                    UserID = (string)qRow["UserID"],
                    Name_Default = qName,
                    Name_EN = qName_EN,
                    Name_CH = qName_CH,
                    Name_JP = qName_JP,
                    Name_VN = qName_VN,
                    Name = qOutputName,
                    MailAddress = (string)qRow["MailAddress"],
                    CellPhone = (string)qRow["CellPhone"],
                    CompanyPhone = (string)qRow["CompanyPhone"],
                    ExtensionNumber = (string)qRow["ExtensionNumber"],
                    UserPhoto = (bool)qRow["UserPhoto"],
                    Photo = (string)qRow["Photo"],
                    Enabled = (bool)qRow["Enabled"],
                    DepartNo = (int)qRow["DepartNo"],
                    DepartName = qOutput_DepartName,
                    DepartSortNo = (int)qRow["DepartSortNo"],
                    PositionNo = (int)qRow["PositionNo"],
                    PositionName = qOutput_PositionName,
                    PositionSortNo = (int)qRow["PositionSortNo"],
                    DutyNo = (int)qRow["DutyNo"],
                    DutyName = qOutput_DutyName,
                    DutySortNo = (int)qRow["DutySortNo"]
                };

                // The Enabled column sends the user to one of the two lists. The disabled list is
                // appended after the loop, so enabled users come first.
                if ((bool)qRow["Enabled"])
                {
                    qList_output.Add(Model);
                }
                else
                {
                    qList_disabled.Add(Model);
                }
            }

            // Enabled users keep row order, and disabled users follow, also in row order.
            if (qList_disabled.Count > 0)
            {
                // 퇴사자들은 뒤에 나열해주기 위해 Temp List로 따로 보관했다가 마지막에 Add해준다.
                qList_output.AddRange(qList_disabled);
            }

            #region AvatarUrl 처리
            // mContext is used only to map each photo's web path to a file path for the existence
            // check below.
            var mContext = HttpServerUtility.GetCurrent();
            WelmeVex.Platform.Repository.RepositoryHelper mRepositoryPath = new WelmeVex.Platform.Repository.RepositoryHelper();
            foreach (WelmeVex.Platform.Organization.DataModel.User qUser in qList_output)
            {
                if (qUser.UserPhoto)
                {
                    // The path is built without the query string so that it can be mapped to a
                    // file on disk.
                    string path = mRepositoryPath.GetRepositoryWebPath("UserPhoto") + "/" + qUser.Photo;
                    // Even when UserPhoto is true, a photo file that does not exist at the mapped
                    // path gives the default avatar. For example, Photo "a.jpg" with no such file
                    // under the UserPhoto web path gives "/Images/Avatar.jpg".
                    if (!System.IO.File.Exists(mContext.MapPath(path)))
                    {
                        qUser.AvatarUrl = "/Images/Avatar.jpg";
                    }
                    else
                    {
                        // The "?date=" part with ModDate.Ticks is added only once the file is
                        // known to exist, so the tick stamp never ends up on the default image
                        // path.
                        qUser.AvatarUrl = path + "?date=" + qUser.ModDate.Ticks;
                    }
                }
                else
                {
                    qUser.AvatarUrl = "/Images/Avatar.jpg";
                }
            }
            #endregion

            // Never null. If the department returns no rows, the result is an empty list.
            return qList_output;
        }

        /// <summary>
        /// 페이징 처리된 부서별 사용자 목록 GET
        /// </summary>
        /// <param name="currentPageIndex">현재 페이지 번호</param>
        /// <param name="pagePerCount">페이지당 리스트 갯수</param>
        /// <param name="alsoDisabled">퇴사자 포함 여부</param>
        public WelmeVex.Platform.Organization.DataModel.Organization GetUsersOfDepartment_Paging(int currentPageIndex, int pagePerCount, int departNo, bool alsoDisabled = false)
        {
            // The DataSet is expected to hold the total row count in the first cell of Tables[0]
            // and the rows of the requested page in Tables[1]. Both are read by index without a
            // check.
            var ds = new WelmeVex.Platform.Organization.DataAccess.UserDac().GetUsersByDepartment_Paging(currentPageIndex, pagePerCount, departNo, alsoDisabled);
            var qDataTable = ds.Tables[1];

            List<WelmeVex.Platform.Organization.DataModel.User> qList_output = new List<WelmeVex.Platform.Organization.DataModel.User>(); // 퇴사자 뒤에 오는 Results List
            List<WelmeVex.Platform.Organization.DataModel.User> qList_disabled = new List<WelmeVex.Platform.Organization.DataModel.User>(); // 퇴사자 전용 List

            string qName = "";
            string qName_EN = "";
            string qName_CH = "";
            string qName_JP = "";
            string qName_VN = "";
            string qOutputName = "";
            string qOutput_DepartName = "";
            string qOutput_PositionName = "";
            string qOutput_DutyName = "";
            WelmeVex.Platform.Organization.DataModel.User Model = null;

            // Convert.ToInt32 accepts any numeric cell type, unlike the unboxing casts used
            // elsewhere. Tables[0] must have at least one row, or Rows[0] throws.
            var qTotalCount = Convert.ToInt32(ds.Tables[0].Rows[0][0]);
            // Ceiling division. For example, 23 users with 10 per page gives 23 / 10 = 2 with
            // remainder 3, so the count rises to 3. With 20 users the remainder is 0 and the count
            // stays at 2. A pagePerCount of 0 throws DivideByZeroException on this line.
            int qTotalPageCount = qTotalCount / pagePerCount;
            if (qTotalCount % pagePerCount > 0)
                qTotalPageCount++;
            // With no users at all the page count would be 0, so it is set to the requested page
            // instead. For example, a total of 0 with currentPageIndex 1 reports 1 page, and with
            // currentPageIndex 3 it reports 3.
            if (qTotalPageCount == 0)
                qTotalPageCount = currentPageIndex;

            // Only the rows of the current page are converted. The total count comes from
            // Tables[0], not from how many rows are here.
            foreach (DataRow qRow in qDataTable.Rows)
            {
                qName = (string)qRow["Name"];
                qName_EN = (string)qRow["Name_EN"];
                qName_CH = (string)qRow["Name_CH"];
                qName_JP = (string)qRow["Name_JP"];
                qName_VN = (string)qRow["Name_VN"];

                // Same language rule as GetUsersOfDepartment: KO uses the default columns with
                // English as fallback, CH, JP and VN use their own columns with the default as
                // fallback, and EN and unknown codes use English with the default as fallback.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    qOutputName = qName;
                    if (string.IsNullOrWhiteSpace(qOutputName))
                    {
                        qOutputName = qName_EN;
                    }

                    qOutput_DepartName = (string)qRow["DepartName"];
                    if (string.IsNullOrWhiteSpace(qOutput_DepartName))
                    {
                        qOutput_DepartName = (string)qRow["DepartName_EN"];
                    }

                    qOutput_PositionName = (string)qRow["PositionName"];
                    if (string.IsNullOrWhiteSpace(qOutput_PositionName))
                    {
                        qOutput_PositionName = (string)qRow["PositionName_EN"];
                    }

                    qOutput_DutyName = (string)qRow["DutyName"];
                    if (string.IsNullOrWhiteSpace(qOutput_DutyName))
                    {
                        qOutput_DutyName = (string)qRow["DutyName_EN"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    qOutputName = qName_EN;
                    if (string.IsNullOrWhiteSpace(qOutputName))
                    {
                        qOutputName = qName;
                    }

                    qOutput_DepartName = (string)qRow["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(qOutput_DepartName))
                    {
                        qOutput_DepartName = (string)qRow["DepartName"];
                    }

                    qOutput_PositionName = (string)qRow["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(qOutput_PositionName))
                    {
                        qOutput_PositionName = (string)qRow["PositionName"];
                    }

                    qOutput_DutyName = (string)qRow["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(qOutput_DutyName))
                    {
                        qOutput_DutyName = (string)qRow["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    qOutputName = qName_CH;
                    if (string.IsNullOrWhiteSpace(qOutputName))
                    {
                        qOutputName = qName;
                    }

                    qOutput_DepartName = (string)qRow["DepartName_CH"];
                    if (string.IsNullOrWhiteSpace(qOutput_DepartName))
                    {
                        qOutput_DepartName = (string)qRow["DepartName"];
                    }

                    qOutput_PositionName = (string)qRow["PositionName_CH"];
                    if (string.IsNullOrWhiteSpace(qOutput_PositionName))
                    {
                        qOutput_PositionName = (string)qRow["PositionName"];
                    }

                    qOutput_DutyName = (string)qRow["DutyName_CH"];
                    if (string.IsNullOrWhiteSpace(qOutput_DutyName))
                    {
                        qOutput_DutyName = (string)qRow["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    qOutputName = qName_JP;
                    if (string.IsNullOrWhiteSpace(qOutputName))
                    {
                        qOutputName = qName;
                    }

                    qOutput_DepartName = (string)qRow["DepartName_JP"];
                    if (string.IsNullOrWhiteSpace(qOutput_DepartName))
                    {
                        qOutput_DepartName = (string)qRow["DepartName"];
                    }

                    qOutput_PositionName = (string)qRow["PositionName_JP"];
                    if (string.IsNullOrWhiteSpace(qOutput_PositionName))
                    {
                        qOutput_PositionName = (string)qRow["PositionName"];
                    }

                    qOutput_DutyName = (string)qRow["DutyName_JP"];
                    if (string.IsNullOrWhiteSpace(qOutput_DutyName))
                    {
                        qOutput_DutyName = (string)qRow["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    qOutputName = qName_VN;
                    if (string.IsNullOrWhiteSpace(qOutputName))
                    {
                        qOutputName = qName;
                    }

                    qOutput_DepartName = (string)qRow["DepartName_VN"];
                    if (string.IsNullOrWhiteSpace(qOutput_DepartName))
                    {
                        qOutput_DepartName = (string)qRow["DepartName"];
                    }

                    qOutput_PositionName = (string)qRow["PositionName_VN"];
                    if (string.IsNullOrWhiteSpace(qOutput_PositionName))
                    {
                        qOutput_PositionName = (string)qRow["PositionName"];
                    }

                    qOutput_DutyName = (string)qRow["DutyName_VN"];
                    if (string.IsNullOrWhiteSpace(qOutput_DutyName))
                    {
                        qOutput_DutyName = (string)qRow["DutyName"];
                    }
                }
                else
                {
                    // Unknown codes, including lowercase or null, end up in this branch.
                    qOutputName = qName_EN;

                    if (string.IsNullOrWhiteSpace(qOutputName))
                    {
                        qOutputName = qName;
                    }

                    qOutput_DepartName = (string)qRow["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(qOutput_DepartName))
                    {
                        qOutput_DepartName = (string)qRow["DepartName"];
                    }

                    qOutput_PositionName = (string)qRow["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(qOutput_PositionName))
                    {
                        qOutput_PositionName = (string)qRow["PositionName"];
                    }

                    qOutput_DutyName = (string)qRow["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(qOutput_DutyName))
                    {
                        qOutput_DutyName = (string)qRow["DutyName"];
                    }
                }

                // The model matches GetUsersOfDepartment, except that ExtensionNumber is read only
                // when the column exists and is otherwise an empty string.
                Model = new WelmeVex.Platform.Organization.DataModel.User()
                {
                    UserNo = (int)qRow["UserNo"],
                    ModUserNo = (int)qRow["ModUserNo"],
                    ModDate = (DateTime)qRow["ModDate"],
                    UserID = (string)qRow["UserID"],
                    Name_Default = qName,
                    Name_EN = qName_EN,
                    Name_CH = qName_CH,
                    Name_JP = qName_JP,
                    Name_VN = qName_VN,
                    Name = qOutputName,
                    MailAddress = (string)qRow["MailAddress"],
                    CellPhone = (string)qRow["CellPhone"],
                    CompanyPhone = (string)qRow["CompanyPhone"],
                    ExtensionNumber = qRow.Table.Columns.Contains("ExtensionNumber") ? ((string)qRow["ExtensionNumber"]) : "",
                    UserPhoto = (bool)qRow["UserPhoto"],
                    Photo = (string)qRow["Photo"],
                    Enabled = (bool)qRow["Enabled"],
                    DepartNo = (int)qRow["DepartNo"],
                    DepartName = qOutput_DepartName,
                    DepartSortNo = (int)qRow["DepartSortNo"],
                    PositionNo = (int)qRow["PositionNo"],
                    PositionName = qOutput_PositionName,
                    PositionSortNo = (int)qRow["PositionSortNo"],
                    DutyNo = (int)qRow["DutyNo"],
                    DutyName = qOutput_DutyName,
                    DutySortNo = (int)qRow["DutySortNo"]
                };

                // Disabled users are held back so they follow the enabled ones. This ordering is
                // applied within the returned page only.
                if ((bool)qRow["Enabled"])
                {
                    qList_output.Add(Model);
                }
                else
                {
                    qList_disabled.Add(Model);
                }
            }

            // Users on one page are reordered: enabled users first, then disabled users, so the
            // order inside the page can differ from the row order in Tables[1].
            if (qList_disabled.Count > 0)
            {
                // 퇴사자들은 뒤에 나열해주기 위해 Temp List로 따로 보관했다가 마지막에 Add해준다.
                qList_output.AddRange(qList_disabled);
            }

            #region AvatarUrl 처리
            // Same avatar rule as GetUsersOfDepartment: a missing photo file on disk gives the
            // default image.
            var mContext = HttpServerUtility.GetCurrent();
            WelmeVex.Platform.Repository.RepositoryHelper mRepositoryPath = new WelmeVex.Platform.Repository.RepositoryHelper();
            foreach (WelmeVex.Platform.Organization.DataModel.User qUser in qList_output)
            {
                if (qUser.UserPhoto)
                {
                    // The path is built without the query string so it can be mapped and checked
                    // as a file before the tick stamp is added.
                    string path = mRepositoryPath.GetRepositoryWebPath("UserPhoto") + "/" + qUser.Photo;
                    if (!System.IO.File.Exists(mContext.MapPath(path)))
                    {
                        qUser.AvatarUrl = "/Images/Avatar.jpg";
                    }
                    else
                    {
                        qUser.AvatarUrl = path + "?date=" + qUser.ModDate.Ticks;
                    }
                }
                else
                {
                    qUser.AvatarUrl = "/Images/Avatar.jpg";
                }
            }
            #endregion

            // currentPageIndex is returned exactly as passed, with no clamping to TotalPageCount.
            // A request for page 5 of 3 reports page 5 with whatever rows Tables[1] held.
            var qResults = new WelmeVex.Platform.Organization.DataModel.Organization();
            qResults.User = qList_output;
            qResults.TotalCount = qTotalCount;
            // Holds the ceiling-division result, or the requested page number when the total was
            // zero.
            qResults.TotalPageCount = qTotalPageCount;
            qResults.CurrentPageIndex = currentPageIndex;

            return qResults;
        }

        #endregion
    }
}
