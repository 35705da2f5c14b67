/*
 * Loads organization users with their department memberships and localized names, and passes
 * inserts, updates and deletes of users, memberships, per-department sort orders and extra fields
 * through to the data-access layer. Each read method takes a DataSet whose first table holds user
 * rows and whose second holds membership rows. It picks display names for the current
 * LanguageCode, falling back to another column when the preferred one is blank, then computes an
 * avatar URL by checking whether the stored photo file exists on disk. The CrewChat list method
 * joins the two tables in memory through a dictionary keyed by user number and attaches each
 * user's enabled extra fields. The write methods only unpack model objects into DAC arguments.
 */
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Organization.DataAccess;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.Repository;
using System;
using System.Collections.Generic;
using System.Data;

namespace WelmeVex.Platform.Organization.Business
{
    public partial class UserBiz : BaseBiz
    {
        /// <summary>
        /// Returns the first user row found for an employee ID, together with every membership row
        /// of the second result table, or null when the first table is empty. The userNo argument,
        /// not a column, becomes UserNo on every membership, so the caller must pass the number
        /// that matches empID. Columns are read with direct casts, so a DBNull in any string, int,
        /// long, bool or DateTime column read this way throws InvalidCastException.
        /// </summary>
        public User GetUser_Belong_EmpId(string empID,int userNo)
        {
            // The DataSet is expected to hold user rows at index 0 and membership rows at index 1.
            DataSet ds = new UserDac().GetUser_Belong_EmpId(empID);
            // An empty user table ends the lookup with null before any membership row is read.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            // When several user rows come back, only the first one is used.
            DataRow userRow = ds.Tables[0].Rows[0];
            // All rows of the second table become memberships of the returned user; nothing here
            // filters them by user number.
            DataTable belongsTable = ds.Tables[1];

            if (userRow == null)
            {
                return null;
            }

            //소속부서 정보 목록 생성
            List<BelongToDepartment> belongs = new List<BelongToDepartment>();
            // These holders are declared outside the loop, but every language branch assigns all
            // three names, so a value from one membership row never carries into the next.
            string userName = "", depart_Name = "", position_Name = "", duty_Name = "";

            // Each membership row becomes one BelongToDepartment, in result-table order; no
            // sorting is applied here.
            foreach (DataRow belongRow in belongsTable.Rows)
            {

                // For department, position and duty names, KO prefers the base columns and falls
                // back to the _EN columns; EN, CH, JP and VN prefer their own suffixed columns and
                // fall back to the base columns; any other code, including null, takes the English
                // path. Whitespace-only counts as missing, so with LanguageCode "JP" and a
                // DepartName_JP of "  ", DepartName is used.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    // The fallback is a single step: if both the base column and DepartName_EN are
                    // blank, the blank English value is kept.
                    depart_Name = (string)belongRow["DepartName"];
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = (string)belongRow["DepartName_EN"];
                    }
                    position_Name = (string)belongRow["PositionName"];
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = (string)belongRow["PositionName_EN"];
                    }
                    duty_Name = (string)belongRow["DutyName"];
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = (string)belongRow["DutyName_EN"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    // EN checks the _EN columns first and falls back to the base columns, the
                    // reverse of KO.
                    depart_Name = (string)belongRow["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = (string)belongRow["DepartName"];
                    }
                    position_Name = (string)belongRow["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = (string)belongRow["PositionName"];
                    }
                    duty_Name = (string)belongRow["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = (string)belongRow["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    // CH, JP and VN share one pattern: their own suffixed column, then the base
                    // column, never the _EN column.
                    depart_Name = (string)belongRow["DepartName_CH"];
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = (string)belongRow["DepartName"];
                    }
                    position_Name = (string)belongRow["PositionName_CH"];
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = (string)belongRow["PositionName"];
                    }
                    duty_Name = (string)belongRow["DutyName_CH"];
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = (string)belongRow["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    depart_Name = (string)belongRow["DepartName_JP"];
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = (string)belongRow["DepartName"];
                    }
                    position_Name = (string)belongRow["PositionName_JP"];
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = (string)belongRow["PositionName"];
                    }
                    duty_Name = (string)belongRow["DutyName_JP"];
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = (string)belongRow["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    depart_Name = (string)belongRow["DepartName_VN"];
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = (string)belongRow["DepartName"];
                    }
                    position_Name = (string)belongRow["PositionName_VN"];
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = (string)belongRow["PositionName"];
                    }
                    duty_Name = (string)belongRow["DutyName_VN"];
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = (string)belongRow["DutyName"];
                    }
                }
                else
                {
                    // Unrecognized codes, for example "DE", land here and behave exactly like EN.
                    depart_Name = (string)belongRow["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = (string)belongRow["DepartName"];
                    }
                    position_Name = (string)belongRow["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = (string)belongRow["PositionName"];
                    }
                    duty_Name = (string)belongRow["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = (string)belongRow["DutyName"];
                    }
                }

                //소속부서 정보 객체 생성
                belongs.Add(new BelongToDepartment()
                {
                    BelongNo = (long)belongRow["BelongNo"],
                    UserNo = userNo,
                    DepartNo = (int)belongRow["DepartNo"],
                    PositionNo = (int)belongRow["PositionNo"],
                    DutyNo = (int)belongRow["DutyNo"],
                    IsDefault = (bool)belongRow["IsDefault"],
                    DepartName = depart_Name,
                    DepartSortNo = (int)belongRow["DepartSortNo"],
                    PositionName = position_Name,
                    PositionSortNo = (int)belongRow["PositionSortNo"],
                    DutyName = duty_Name,
                    DutySortNo = (int)belongRow["DutySortNo"],
                    TopDepartName = (string)belongRow["TopDepartName"],
                });

            }

            // All five name columns are copied onto the user unchanged, and only Name holds the
            // localized pick, so a caller that edits and saves the user keeps every language
            // variant.
            string name_Default = (string)userRow["Name"];
            string name_EN = (string)userRow["Name_EN"];
            string name_CH = (string)userRow["Name_CH"];
            string name_JP = (string)userRow["Name_JP"];
            string name_VN = (string)userRow["Name_VN"];

            // Same precedence as the membership names: KO uses Name and then Name_EN, the listed
            // codes use their own column and then Name, and anything else uses Name_EN and then
            // Name.
            if (mUserInfoHelper.LanguageCode == "KO")
            {
                userName = name_Default;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = name_EN;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "EN")
            {
                userName = name_EN;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = name_Default;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "CH")
            {
                userName = name_CH;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = name_Default;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "JP")
            {
                userName = name_JP;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = name_Default;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "VN")
            {
                userName = name_VN;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = name_Default;
                }
            }
            else
            {
                userName = name_EN;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = name_Default;
                }
            }

            //사용자 정보 객체 생성
            User user = new User()
            {
                UserNo = (int)userRow["UserNo"],
                ModUserNo = (int)userRow["ModUserNo"],
                ModDate = (DateTime)userRow["ModDate"],
                UserID = (string)userRow["UserID"],
                Password = (string)userRow["Password"],
                PasswordChangeDate = (DateTime)userRow["PasswordChangeDate"],
                Name_Default = name_Default,
                Name_EN = name_EN,
                Name_CH = name_CH,
                Name_JP = name_JP,
                Name_VN = name_VN,
                Name = userName,
                MailAddress = (string)userRow["MailAddress"],
                Sex = (int)userRow["Sex"],
                CellPhone = (string)userRow["CellPhone"],
                CompanyPhone = (string)userRow["CompanyPhone"],
                ExtensionNumber = (string)userRow["ExtensionNumber"],
                EntranceDate = userRow["EntranceDate"],
                BirthDate = userRow["BirthDate"],
                UserPhoto = (bool)userRow["UserPhoto"],
                Photo = (string)userRow["Photo"],
                Enabled = (bool)userRow["Enabled"],
                Belongs = belongs
            };

            // The photo URL is used only when the UserPhoto flag is set and the mapped file
            // exists; otherwise the fixed default image under /Areas/Main/Img is used.
            if (user.UserPhoto)
            {
                // The server object is fetched only when a photo is flagged, so users without
                // photos never touch the file system.
                HttpServerUtility server = HttpServerUtility.GetCurrent();
                RepositoryHelper repositoryHelper = new RepositoryHelper();
                // The repository web path for "UserPhoto" is joined to the stored file name with a
                // slash, for example "/Repo/UserPhoto" and "u12.jpg" give
                // "/Repo/UserPhoto/u12.jpg".
                string photoPath = repositoryHelper.GetRepositoryWebPath("UserPhoto") + "/" + user.Photo;
                // The existence check runs on the physical path that MapPath returns, while the
                // URL stored on the user stays the web path.
                if (!System.IO.File.Exists(server.MapPath(photoPath)))
                {
                    // A flagged photo whose file is missing gets the same default image as a user
                    // without a photo.
                    user.AvatarUrl = "/Areas/Main/Img/Avatar.png";
                }
                else
                {
                    // No query string is appended here, unlike the CrewChat methods below.
                    user.AvatarUrl = photoPath;
                }
            }
            else
            {
                user.AvatarUrl = "/Areas/Main/Img/Avatar.png";
            }

            // EntranceDate and BirthDate hold the raw column objects, so a null date reaches the
            // caller as DBNull.Value; the CrewChat list method converts those to null instead.
            return user;

        }
        /// <summary>
        /// Forwards every editable field of the model to the DAC, with an empty string in the
        /// position before Enabled; UserNo is not passed, and the returned int comes straight from
        /// the DAC.
        /// </summary>
        public int InsertUser(User user)
        {
            return mUserDac.InsertUser(user.ModUserNo, user.ModDate, user.UserID, user.Password, user.Name_Default, user.Name_EN, user.Name_CH, user.Name_JP, user.Name_VN, user.MailAddress, user.Sex, user.CellPhone, user.CompanyPhone, user.ExtensionNumber, user.EntranceDate, user.BirthDate, user.BirthDateType, user.UserPhoto, user.Photo, "", user.Enabled);
        }

        /// <summary>
        /// Creates a user from only an ID, a password, two names and a mail address; every other
        /// field is left to the DAC.
        /// </summary>
        public int InsertFirstManager(string userID, string password, string name, string name_EN, string mailAddress)
        {
            return mUserDac.InsertFirstManager(userID, password, name, name_EN, mailAddress);
        }

        /// <summary>
        /// Changes only the Enabled flag and stamps the modifier; modDate comes from the caller,
        /// not from a clock read here.
        /// </summary>
        public bool UpdateUser_Enabled(int userNo, int modUserNo, DateTime modDate, bool enabled)
        {
            return mUserDac.UpdateUser_Enabled(userNo, modUserNo, modDate, enabled);
        }

        /// <summary>
        /// The password string is forwarded exactly as given; nothing in this method transforms it.
        /// </summary>
        public bool UpdateUser_Password(int userNo, int modUserNo, DateTime modDate, string password)
        {
            return mUserDac.UpdateUser_Password(userNo, modUserNo, modDate, password);
        }

        /// <summary>
        /// Full update keyed by user.UserNo; unlike InsertUser it passes neither UserID nor
        /// Enabled, so those two values cannot change through this call.
        /// </summary>
        public bool UpdateUser(User user)
        {
            return mUserDac.UpdateUser(user.UserNo, user.ModUserNo, user.ModDate, user.Password, user.Name_Default, user.Name_EN, user.Name_CH, user.Name_JP, user.Name_VN, user.MailAddress, user.Sex, user.CellPhone, user.CompanyPhone, user.ExtensionNumber, user.EntranceDate, user.BirthDate, user.BirthDateType, user.UserPhoto, user.Photo, "");
        }

        /// <summary>
        /// Narrower profile update covering names, mail, sex, phones and both dates, without
        /// password or photo; BirthDate and BirthDateType come before EntranceDate in this argument
        /// order.
        /// </summary>
        public bool UpdateUser_Personal(User user)
        {
            return mUserDac.UpdateUser_Personal(user.UserNo, user.ModUserNo, user.ModDate, user.Name_Default, user.Name_EN, user.Name_CH, user.Name_JP, user.Name_VN, user.MailAddress, user.Sex, user.CellPhone, user.CompanyPhone, user.ExtensionNumber, user.BirthDate, user.BirthDateType, user.EntranceDate);
        }

        /// <summary>
        /// Updates only the photo flag and file name; AvatarUrl is not stored and is recomputed by
        /// the read methods.
        /// </summary>
        public bool UpdateUser_Photo(User user)
        {
            return mUserDac.UpdateUser_Photo(user.UserNo, user.ModUserNo, user.ModDate, user.UserPhoto, user.Photo);
        }

        /// <summary>
        /// Creates a membership from the department, position and duty numbers plus the default
        /// flag; BelongNo on the input is not sent, and the DAC's long result is returned.
        /// </summary>
        public long InsertBelongToDepartment(BelongToDepartment belong)
        {
            return mUserDac.InsertBelongToDepartment(belong.UserNo, belong.DepartNo, belong.PositionNo, belong.DutyNo, belong.IsDefault);
        }

        /// <summary>
        /// Keyed by BelongNo; UserNo is not sent, so this call cannot move a membership to another
        /// user.
        /// </summary>
        public bool UpdateBelongToDepartment(BelongToDepartment belong)
        {
            return mUserDac.UpdateBelongToDepartment(belong.BelongNo, belong.DepartNo, belong.PositionNo, belong.DutyNo, belong.IsDefault);
        }

        /// <summary>
        /// Removes a single membership by its key.
        /// </summary>
        public bool DeleteBelongToDepartment(long belongNo)
        {
            return mUserDac.DeleteBelongToDepartment(belongNo);
        }

        /// <summary>
        /// Count query for the per-department user ordering, passed straight through.
        /// </summary>
        public int GetCountOfSortingEachDepartment(int departNo)
        {
            return mUserDac.GetCountOfSortingEachDepartment(departNo);
        }

        /// <summary>
        /// Writes one sort row per user in list order with 1-based positions, so [42, 7, 19] stores
        /// 42 at 1, 7 at 2 and 19 at 3. Existing rows are not cleared here;
        /// DeleteSortingEachDepartment(departNo) is the call that removes a department's rows.
        /// </summary>
        public bool InsertSortingEachDepartment(int departNo, List<int> listOfUsers)
        {
            int sortNo = 1;
            foreach (int userNo in listOfUsers)
            {
                // Each insert is a separate DAC call; the loop moves on without looking at its
                // result, and no transaction is opened in this method.
                mUserDac.InsertSortingEachDepartment(departNo, userNo, sortNo);
                sortNo++;
            }
            // The result is true whenever the loop finishes, including for an empty list.
            return true;
        }

        public bool DeleteSortingEachDepartment(int departNo)
        {
            // Same DAC call as the two-argument overload, with 0 in the user position.
            return mUserDac.DeleteSortingEachDepartment(departNo, 0);
        }

        public bool DeleteSortingEachDepartment(int departNo, int userNo)
        {
            // Forwards both numbers unchanged to the DAC.
            return mUserDac.DeleteSortingEachDepartment(departNo, userNo);
        }

        public bool DeleteSessionUserNo(int userNo)
        {
            // Pass-through keyed only by user number.
            return mUserDac.DeleteSessionUserNo(userNo);
        }

        /// <summary>
        /// Joins the user numbers into one comma-separated string and returns a map from user
        /// number to the Value column for the given key. Users without a row are absent from the
        /// dictionary; if the table holds several rows for one user, the last one wins because the
        /// indexer overwrites.
        /// </summary>
        public Dictionary<int, string> GetUserAddfields(int[] userNos, string key)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (int no in userNos)
            {
                // Every number is followed by a comma, so [3, 7, 12] builds "3,7,12," before the
                // trailing comma is trimmed.
                sb.AppendFormat("{0},", no);
            }
            // The length guard keeps an empty array from calling Remove at index -1; in that case
            // an empty string is sent to the DAC.
            if (sb.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            // key is passed through unchanged alongside the joined numbers.
            DataTable t = mUserDac.GetUserAddfields(sb.ToString(), key);
            Dictionary<int, string> res = new Dictionary<int, string>();
            foreach (DataRow r in t.Rows)
            {
                // Value is cast directly, so a DBNull Value throws InvalidCastException instead of
                // mapping to null.
                res[(int)r["UserNo"]] = (string)r["Value"];
            }
            return res;
        }

        public bool Update_Addfields(int userno, string userid, string value, string key)
        {
            // Writes one extra-field value for a user under a key, sending both the user's number
            // and ID.
            return mUserDac.Update_Addfields(userno, userid, value, key);
        }

        public string Get_Scalar_UserAddfields(int userno, string key)
        {
            // Reads a single extra-field value for one user and key.
            return mUserDac.Get_Scalar_UserAddfields(userno, key);
        }

        /// <summary>
        /// Builds the CrewChat user directory. Membership rows are first grouped by user number
        /// into a dictionary, then each user row becomes one User_CrewChat with a localized name,
        /// its extra fields and its membership list. Enabled users come first and disabled ones
        /// after them, each group in table order, and every entry ends with an AvatarUrl.
        /// alsoDisabled is only handed to the DAC, which decides which rows come back.
        /// </summary>
        public List<User_CrewChat> GetAllUsersWithBelongs_CrewChat(bool alsoDisabled = false)
        {
            // Tables[0] holds users; Tables[1] holds memberships with a UserNo column that joins
            // them to users.
            DataSet ds = mUserDac.GetAllUsersWithBelongs_CrewChat(alsoDisabled);
            DataTable usersTable = ds.Tables[0];
            DataTable usersBelongsTable = ds.Tables[1];

            //소속정보와 멤버를 1:1로 매핑 ====================================================================

            //소속정보 테이블로부터 소속정보 매핑
            Dictionary<int, List<BelongToDepartment_CrewChat>> userBelongsMap = new Dictionary<int, List<BelongToDepartment_CrewChat>>();
            int userNo;
            // These variables are reassigned from every membership row before use, so nothing from
            // an earlier row survives into the next.
            string departName = "", departName_EN = "", positionName = "", positionName_EN = "", dutyName = "", dutyName_EN = "";
            string departName_CH = "", positionName_CH = "", dutyName_CH = "", departName_JP = "", positionName_JP = "", dutyName_JP = "", departName_VN = "", positionName_VN = "", dutyName_VN = "";
            // All fifteen name columns are cast up front, so a DBNull in any language column
            // throws even when that language is not selected.
            foreach (DataRow userBelongRow in usersBelongsTable.Rows)
            {
                // userNo is the grouping key and decides which user entry the membership ends up
                // on.
                userNo = (int)userBelongRow["UserNo"];
                
                departName = (string)userBelongRow["DepartName"];
                departName_EN = (string)userBelongRow["DepartName_EN"];
                positionName = (string)userBelongRow["PositionName"];
                positionName_EN = (string)userBelongRow["PositionName_EN"];
                dutyName = (string)userBelongRow["DutyName"];
                dutyName_EN = (string)userBelongRow["DutyName_EN"];
                departName_CH = (string)userBelongRow["DepartName_CH"];
                positionName_CH = (string)userBelongRow["PositionName_CH"];
                dutyName_CH = (string)userBelongRow["DutyName_CH"];
                departName_JP = (string)userBelongRow["DepartName_JP"];
                positionName_JP = (string)userBelongRow["PositionName_JP"];
                dutyName_JP = (string)userBelongRow["DutyName_JP"];
                departName_VN = (string)userBelongRow["DepartName_VN"];
                positionName_VN = (string)userBelongRow["PositionName_VN"];
                dutyName_VN = (string)userBelongRow["DutyName_VN"];
                string depart_Name = "", position_Name = "", duty_Name = "";

                // Same precedence as in GetUser_Belong_EmpId, applied to the strings read above.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    depart_Name = departName;
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = departName_EN;
                    }
                    position_Name = positionName;
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = positionName_EN;
                    }
                    duty_Name = dutyName;
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = dutyName_EN;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    depart_Name = departName_EN;
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = departName;
                    }
                    position_Name = positionName_EN;
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = positionName;
                    }
                    duty_Name = dutyName_EN;
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = dutyName;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    depart_Name = departName_CH;
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = departName;
                    }
                    position_Name = positionName_CH;
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = positionName;
                    }
                    duty_Name = dutyName_CH;
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = dutyName;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    depart_Name = departName_JP;
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = departName;
                    }
                    position_Name = positionName_JP;
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = positionName;
                    }
                    duty_Name = dutyName_JP;
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = dutyName;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    depart_Name = departName_VN;
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = departName;
                    }
                    position_Name = positionName_VN;
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = positionName;
                    }
                    duty_Name = dutyName_VN;
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = dutyName;
                    }
                }
                else
                {
                    depart_Name = departName_EN;
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = departName;
                    }
                    position_Name = positionName_EN;
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = positionName;
                    }
                    duty_Name = dutyName_EN;
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = dutyName;
                    }
                }

                // UserSortNo is cast to long, unlike the int sort numbers of department, position
                // and duty; a column of another boxed type fails this cast.
                long userSortNo = (long)userBelongRow["UserSortNo"];


                // The first row for a user creates that user's list and later rows append to it,
                // so each list keeps the table's row order.
                if (userBelongsMap.ContainsKey(userNo))
                {
                    // Both branches build identical objects; only the target list differs.
                    userBelongsMap[userNo].Add(new BelongToDepartment_CrewChat()
                    {
                        UserSortNo = userSortNo,
                        BelongNo = (long)userBelongRow["BelongNo"],
                        UserNo = (int)userBelongRow["UserNo"],
                        DepartNo = (int)userBelongRow["DepartNo"],
                        PositionNo = (int)userBelongRow["PositionNo"],
                        DutyNo = (int)userBelongRow["DutyNo"],
                        IsDefault = (bool)userBelongRow["IsDefault"],
                        DepartName = depart_Name,
                        DepartSortNo = (int)userBelongRow["DepartSortNo"],
                        PositionName = position_Name,
                        PositionSortNo = (int)userBelongRow["PositionSortNo"],
                        DutyName = duty_Name,
                        DutySortNo = (int)userBelongRow["DutySortNo"]
                    });
                }
                else
                {
                    List<BelongToDepartment_CrewChat> userBelongs = new List<BelongToDepartment_CrewChat>();
                    userBelongs.Add(new BelongToDepartment_CrewChat()
                    {
                        UserSortNo = userSortNo,
                        BelongNo = (long)userBelongRow["BelongNo"],
                        UserNo = (int)userBelongRow["UserNo"],
                        DepartNo = (int)userBelongRow["DepartNo"],
                        PositionNo = (int)userBelongRow["PositionNo"],
                        DutyNo = (int)userBelongRow["DutyNo"],
                        IsDefault = (bool)userBelongRow["IsDefault"],
                        DepartName = depart_Name,
                        DepartSortNo = (int)userBelongRow["DepartSortNo"],
                        PositionName = position_Name,
                        PositionSortNo = (int)userBelongRow["PositionSortNo"],
                        DutyName = duty_Name,
                        DutySortNo = (int)userBelongRow["DutySortNo"]
                    });
                    userBelongsMap[userNo] = userBelongs;
                }
            }

            // Enabled users collect in res and disabled ones in resLast, which is appended after
            // the loop so disabled entries always follow enabled ones.
            List<User_CrewChat> res = new List<User_CrewChat>();
            List<User_CrewChat> resLast = new List<User_CrewChat>();
            User_CrewChat item = null;
            string userName = "", name_Default = "", name_EN = "", name_CH = "", name_JP = "", name_VN = "";
            // Records user numbers already emitted; when a user appears in several user rows, only
            // the first row produces an entry.
            List<int> userAlreadyIn = new List<int>();
            foreach (DataRow userRow in usersTable.Rows)
            {
                // The name pick runs for every row, including duplicates that are skipped just
                // below.
                userNo = (int)userRow["UserNo"];
                name_Default = (string)userRow["Name"];
                name_EN = (string)userRow["Name_EN"];
                name_CH = (string)userRow["Name_CH"];
                name_JP = (string)userRow["Name_JP"];
                name_VN = (string)userRow["Name_VN"];

                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    userName = name_Default;
                    if (string.IsNullOrWhiteSpace(userName))
                    {
                        userName = name_EN;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    userName = name_EN;
                    if (string.IsNullOrWhiteSpace(userName))
                    {
                        userName = name_Default;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    userName = name_CH;
                    if (string.IsNullOrWhiteSpace(userName))
                    {
                        userName = name_Default;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    userName = name_JP;
                    if (string.IsNullOrWhiteSpace(userName))
                    {
                        userName = name_Default;
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    userName = name_VN;
                    if (string.IsNullOrWhiteSpace(userName))
                    {
                        userName = name_Default;
                    }
                }
                else
                {
                    userName = name_EN;
                    if (string.IsNullOrWhiteSpace(userName))
                    {
                        userName = name_Default;
                    }
                }

                // Each new entry loads its extra fields through GetInfoAddfield_UserNo, one query
                // per distinct user, so the cost grows with the number of users.
                if (!userAlreadyIn.Contains(userNo))
                {
                    // Users without any membership row receive mEmptyBelongs_CrewChat rather than
                    // a list built here.
                    item = new User_CrewChat()
                    {
                        UserNo = (int)userRow["UserNo"],
                        UserID = (string)userRow["UserID"],
                        ModDate = (DateTime)userRow["ModDate"],
                        Name_Default = name_Default,
                        Name_EN = name_EN,
                        Name_CH = name_CH,
                        Name_JP = name_JP,
                        Name_VN = name_VN,
                        Name = userName,
                        MailAddress = (string)userRow["MailAddress"],
                        CellPhone = (string)userRow["CellPhone"],
                        CompanyPhone = (string)userRow["CompanyPhone"],
                        ExtensionNumber = (string)userRow["ExtensionNumber"],
                        UserPhoto = (bool)userRow["UserPhoto"],
                        Photo = (string)userRow["Photo"],
                        Enabled = (bool)userRow["Enabled"],
                        StateMessage = (string)userRow["StateMessage"],
                        UserAddfield = GetInfoAddfield_UserNo(userNo),
                        Belongs = userBelongsMap.ContainsKey(userNo) ? userBelongsMap[userNo] : mEmptyBelongs_CrewChat
                    };
                    // Unlike the single-user methods, null dates become null here instead of
                    // passing DBNull.Value through; non-null values must be DateTime.
                    if (userRow["BirthDate"] == DBNull.Value)
                    {
                        item.BirthDate = null;
                    }
                    else
                    {
                        item.BirthDate = (DateTime)userRow["BirthDate"];
                    }

                    if (userRow["EntranceDate"] == DBNull.Value)
                    {
                        item.EntranceDate = null;
                    }
                    else
                    {
                        item.EntranceDate = (DateTime)userRow["EntranceDate"];
                    }

                    // Placement uses the same Enabled column that sets the Enabled property above.
                    if ((bool)userRow["Enabled"] == true)
                    {
                        res.Add(item);
                    }
                    else
                    {
                        resLast.Add(item);
                    }
                    userAlreadyIn.Add(userNo);
                }
            }
            // Appending after the loop keeps disabled users in their table order.
            if (resLast.Count > 0)
            {
                res.AddRange(resLast);
            }

            // Avatar URLs are computed in a second pass over the final list, with one server
            // object and one repository helper shared by all users.
            HttpServerUtility server = HttpServerUtility.GetCurrent();
            RepositoryHelper repositoryHelper = new RepositoryHelper();
            foreach (User_CrewChat fin in res)
            {
                if (fin.UserPhoto)
                {
                    // Same path scheme as GetUser_Belong_EmpId: repository web path, a slash, then
                    // the stored file name.
                    string photoPath = repositoryHelper.GetRepositoryWebPath("UserPhoto") + "/" + fin.Photo;
                    // An existing file gets a query string holding the ticks of ModDate, so the
                    // URL changes whenever the user's ModDate changes.
                    if (!System.IO.File.Exists(server.MapPath(photoPath)))
                    {
                        // A missing or unflagged photo gets /Images/Avatar.jpg here, a different
                        // default from the one GetUser_Belong_EmpId uses.
                        fin.AvatarUrl = "/Images/Avatar.jpg";
                    }
                    else
                    {
                        //update한 사진이 미리보기되지 않아 시간 추가
                        fin.AvatarUrl = photoPath + "?date=" + fin.ModDate.Ticks.ToString();
                    }
                }
                else
                {
                    fin.AvatarUrl = "/Images/Avatar.jpg";
                }
            }
            // The list is returned even when empty; it is never null.
            return res;
        }

        /// <summary>
        /// Loads one user's extra fields, keeping only rows whose Enabled column is true and
        /// mapping Code, Name, Value and ValueName onto the lowercase properties. Returns an empty
        /// list when nothing matches; a DBNull in any of these string columns throws
        /// InvalidCastException.
        /// </summary>
        public List<UserAddfield> GetInfoAddfield_UserNo(int UserNo)
        {
            // A new UsersInfoAddfieldDac is created on each call, and
            // GetAllUsersWithBelongs_CrewChat calls this once per user.
            DataTable dt = new UsersInfoAddfieldDac().Organization_GetInfoAddfield_UserNo(UserNo);

            List<UserAddfield> list = new List<UserAddfield>();

            foreach (DataRow row in dt.Rows)
            {
                // Rows whose Enabled column is false are dropped here, so callers only receive
                // enabled fields; a DBNull Enabled value fails the bool cast.
                if((bool)row["Enabled"] == true)
                {
                    list.Add(new UserAddfield()
                    {
                        code = (string)row["Code"],
                        title = (string)row["Name"],
                        value = (string)row["Value"],
                        valuename = (string)row["ValueName"]
                    });
                }
                
            }
            return list;
        }


        /// <summary>
        /// CrewChat 에서 사용하는 유저 정보 가져온다
        /// </summary>
        public User_CrewChat GetUser_CrewChat(int userNo)
        {
            // Looks up by user number and passes an empty string as the second DAC argument.
            // Unlike GetUser_Belong_EmpId, it builds BelongToDepartment_CrewChat items without
            // TopDepartName and adds StateMessage to the user.
            DataSet ds = new UserDac().GetUser_CrewChat(userNo, "");
            // An empty first table returns null, the only not-found signal of this method.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            DataRow userRow = ds.Tables[0].Rows[0];
            DataTable belongsTable = ds.Tables[1];

            if (userRow == null)
            {
                return null;
            }

            //소속부서 정보 목록 생성
            List<BelongToDepartment_CrewChat> belongs = new List<BelongToDepartment_CrewChat>();
            string userName = "", depart_Name = "", position_Name = "", duty_Name = "";

            // Each membership's UserNo comes from the userNo argument, which is also the lookup
            // key, so it matches the requested user.
            foreach (DataRow belongRow in belongsTable.Rows)
            {

                // Same language precedence as the other read methods: KO falls back to _EN, the
                // other known codes fall back to the base column, and unknown codes try English
                // first.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    depart_Name = (string)belongRow["DepartName"];
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = (string)belongRow["DepartName_EN"];
                    }
                    position_Name = (string)belongRow["PositionName"];
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = (string)belongRow["PositionName_EN"];
                    }
                    duty_Name = (string)belongRow["DutyName"];
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = (string)belongRow["DutyName_EN"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    depart_Name = (string)belongRow["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = (string)belongRow["DepartName"];
                    }
                    position_Name = (string)belongRow["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = (string)belongRow["PositionName"];
                    }
                    duty_Name = (string)belongRow["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = (string)belongRow["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    depart_Name = (string)belongRow["DepartName_CH"];
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = (string)belongRow["DepartName"];
                    }
                    position_Name = (string)belongRow["PositionName_CH"];
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = (string)belongRow["PositionName"];
                    }
                    duty_Name = (string)belongRow["DutyName_CH"];
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = (string)belongRow["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    depart_Name = (string)belongRow["DepartName_JP"];
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = (string)belongRow["DepartName"];
                    }
                    position_Name = (string)belongRow["PositionName_JP"];
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = (string)belongRow["PositionName"];
                    }
                    duty_Name = (string)belongRow["DutyName_JP"];
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = (string)belongRow["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    depart_Name = (string)belongRow["DepartName_VN"];
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = (string)belongRow["DepartName"];
                    }
                    position_Name = (string)belongRow["PositionName_VN"];
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = (string)belongRow["PositionName"];
                    }
                    duty_Name = (string)belongRow["DutyName_VN"];
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = (string)belongRow["DutyName"];
                    }
                }
                else
                {
                    depart_Name = (string)belongRow["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(depart_Name))
                    {
                        depart_Name = (string)belongRow["DepartName"];
                    }
                    position_Name = (string)belongRow["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(position_Name))
                    {
                        position_Name = (string)belongRow["PositionName"];
                    }
                    duty_Name = (string)belongRow["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(duty_Name))
                    {
                        duty_Name = (string)belongRow["DutyName"];
                    }
                }

                //소속부서 정보 객체 생성
                belongs.Add(new BelongToDepartment_CrewChat()
                {
                    BelongNo = (long)belongRow["BelongNo"],
                    UserNo = userNo,
                    DepartNo = (int)belongRow["DepartNo"],
                    PositionNo = (int)belongRow["PositionNo"],
                    DutyNo = (int)belongRow["DutyNo"],
                    IsDefault = (bool)belongRow["IsDefault"],
                    DepartName = depart_Name,
                    DepartSortNo = (int)belongRow["DepartSortNo"],
                    PositionName = position_Name,
                    PositionSortNo = (int)belongRow["PositionSortNo"],
                    DutyName = duty_Name,
                    DutySortNo = (int)belongRow["DutySortNo"],
                });

            }

            // Name_Default keeps the raw Name column; the localized pick goes into Name.
            string name_Default = (string)userRow["Name"];
            string name_EN = (string)userRow["Name_EN"];
            string name_CH = (string)userRow["Name_CH"];
            string name_JP = (string)userRow["Name_JP"];
            string name_VN = (string)userRow["Name_VN"];

            if (mUserInfoHelper.LanguageCode == "KO")
            {
                userName = name_Default;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = name_EN;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "EN")
            {
                userName = name_EN;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = name_Default;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "CH")
            {
                userName = name_CH;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = name_Default;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "JP")
            {
                userName = name_JP;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = name_Default;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "VN")
            {
                userName = name_VN;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = name_Default;
                }
            }
            else
            {
                userName = name_EN;
                if (string.IsNullOrWhiteSpace(userName))
                {
                    userName = name_Default;
                }
            }

            //사용자 정보 객체 생성
            User_CrewChat user = new User_CrewChat()
            {
                UserNo = (int)userRow["UserNo"],
                ModUserNo = (int)userRow["ModUserNo"],
                ModDate = (DateTime)userRow["ModDate"],
                UserID = (string)userRow["UserID"],
                Password = (string)userRow["Password"],
                PasswordChangeDate = (DateTime)userRow["PasswordChangeDate"],
                Name_Default = name_Default,
                Name_EN = name_EN,
                Name_CH = name_CH,
                Name_JP = name_JP,
                Name_VN = name_VN,
                Name = userName,
                MailAddress = (string)userRow["MailAddress"],
                Sex = (int)userRow["Sex"],
                CellPhone = (string)userRow["CellPhone"],
                CompanyPhone = (string)userRow["CompanyPhone"],
                ExtensionNumber = (string)userRow["ExtensionNumber"],
                EntranceDate = userRow["EntranceDate"],
                BirthDate = userRow["BirthDate"],
                UserPhoto = (bool)userRow["UserPhoto"],
                Photo = (string)userRow["Photo"],
                StateMessage = (string)userRow["StateMessage"],
                Enabled = (bool)userRow["Enabled"],
                Belongs = belongs
            };

            // When the photo flag is off or the file is missing, AvatarUrl is an empty string
            // rather than a default image path as in the other two read methods.
            if (user.UserPhoto)
            {
                HttpServerUtility server = HttpServerUtility.GetCurrent();
                RepositoryHelper repositoryHelper = new RepositoryHelper();
                string photoPath = repositoryHelper.GetRepositoryWebPath("UserPhoto") + "/" + user.Photo;
                if (!System.IO.File.Exists(server.MapPath(photoPath)))
                {
                    user.AvatarUrl = "";
                }
                else
                {
                    // Same form as the directory method: the ModDate ticks are appended as a date
                    // query parameter.
                    user.AvatarUrl = photoPath + "?date=" + user.ModDate.Ticks.ToString();
                }
            }
            else
            {
                user.AvatarUrl = "";
            }

            // EntranceDate and BirthDate are raw column values, so a null column arrives as
            // DBNull.Value, not null.
            return user;

        }
    }
}
