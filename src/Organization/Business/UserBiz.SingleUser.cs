/*
 * Builds one User object, with its list of department memberships, from the two-table DataSet
 * returned by UserDac. There are four variants: by user number using mUserInfoHelper.LanguageCode,
 * by user number with a language passed in by the caller, by user ID, and by user number through
 * the GetUser_Belong query. Each variant returns null when table 0 has no rows. Otherwise it reads
 * the first row of table 0 as the user and each row of table 1 as one BelongToDepartment. Display
 * names for the user, department, position and duty are chosen by language code, with a fallback
 * column when the preferred one is blank. Last, AvatarUrl is set to the stored photo when it is
 * flagged and present on disk, or to a default image otherwise.
 */
namespace WelmeVex.Platform.Organization.Business
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using System.Linq;
    using WelmeVex.Platform.Center.Business;
    using WelmeVex.Platform.Common;
    using WelmeVex.Platform.Authentication;
    using WelmeVex.Platform.Organization.DataAccess;
    using WelmeVex.Platform.Organization.DataModel;

    public partial class UserBiz : BaseBiz
    {
        /// <summary>
        /// 사용자 정보 Instance 조회
        /// </summary>
        /// <param name="userNo">The user no.</param>
        public User GetUser(int userNo)
        {
            // The user number is passed and the ID argument is left empty; GetUser(string) does
            // the reverse. The code below reads the user from table 0 and the memberships from
            // table 1, so indexing table 1 throws if the returned DataSet holds only one table.
            DataSet ds = new UserDac().GetUser(userNo, "");

            #region 검증

            // An unknown user number gives null rather than an exception, so every caller has to
            // check the result before using it.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            // Only the first row is used; any further rows in table 0 are ignored.
            DataRow row = ds.Tables[0].Rows[0];
            // tableBelong is the same table as ds.Tables[1], which the FirstDepartName check below
            // counts directly.
            DataTable tableBelong = ds.Tables[1];

            if (row == null)
            {
                return null;
            }

            #endregion

            // 소속 부서 목록
            List<BelongToDepartment> Belongs = new List<BelongToDepartment>();
            // Name is filled only after the membership loop, from the user row, using the same
            // language rule as the membership names.
            string Name = string.Empty;
            // These three are reused on every pass of the loop. Each language branch below assigns
            // all three, so no value carries over from the previous membership row.
            string tempDepart = string.Empty;
            string tempPos = string.Empty;
            string tempDutyName = string.Empty;

            // Each row of table 1 adds one BelongToDepartment, in the row order the data layer
            // returns. An empty table leaves Belongs empty, and FirstDepartName then stays blank.
            foreach (DataRow r in tableBelong.Rows)
            {
                // Language codes are compared with ==, which is case-sensitive. A value such as
                // "ko", or null, therefore falls to the final else branch and is treated like EN.
                // For KO the unsuffixed columns come first and the _EN columns are the fallback.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    // A DBNull in any of these name columns makes the string cast throw. The
                    // fallback only covers empty or whitespace text, not missing values.
                    tempDepart = (string)r["DepartName"];
                    // Example: DepartName "  " with DepartName_EN "Sales" gives "Sales". If both
                    // are blank, the blank _EN value is kept, because there is no third choice.
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName_EN"];
                    }
                    tempPos = (string)r["PositionName"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName_EN"];
                    }

                    // Duty names follow the same preferred-then-fallback rule as department and
                    // position names.
                    tempDutyName = (string)r["DutyName"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName_EN"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    // For EN the order is reversed: the _EN column first, and the unsuffixed
                    // column as the fallback.
                    tempDepart = (string)r["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    // CH, JP and VN each prefer their own suffixed column and fall back to the
                    // unsuffixed one, never to _EN.
                    tempDepart = (string)r["DepartName_CH"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_CH"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_CH"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    // JP branch: the _JP columns first, with the unsuffixed columns as fallback.
                    tempDepart = (string)r["DepartName_JP"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_JP"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_JP"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    // VN branch: the _VN columns first, with the unsuffixed columns as fallback.
                    tempDepart = (string)r["DepartName_VN"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_VN"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_VN"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else
                {
                    // Any unrecognized code follows the EN order. Adding a language means adding a
                    // branch here and in the name block further down, in each of the four methods.
                    tempDepart = (string)r["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }

                // UserNo comes from the parameter, not from the row. The casts require BelongNo to
                // be stored as a 64-bit integer and the other numbers and sort orders as 32-bit
                // integers; a different column type throws InvalidCastException.
                Belongs.Add(new BelongToDepartment()
                {
                    BelongNo = (long)r["BelongNo"],
                    UserNo = userNo,
                    DepartNo = (int)r["DepartNo"],
                    PositionNo = (int)r["PositionNo"],
                    DutyNo = (int)r["DutyNo"],
                    IsDefault = (bool)r["IsDefault"],
                    DepartName = tempDepart,
                    DepartSortNo = (int)r["DepartSortNo"],
                    PositionName = tempPos,
                    PositionSortNo = (int)r["PositionSortNo"],
                    DutyName = tempDutyName,
                    DutySortNo = (int)r["DutySortNo"]
                });
            }

            // 사용자 정보 맵핑
            string tempName = (string)row["Name"];
            // All five name columns are kept on the User exactly as read. Only Name receives the
            // value chosen by language.
            string tempName_EN = (string)row["Name_EN"];
            string tempName_CH = (string)row["Name_CH"];
            string tempName_JP = (string)row["Name_JP"];
            string tempName_VN = (string)row["Name_VN"];

            // Same selection rule as for memberships. KO falls back to Name_EN, every other listed
            // code falls back to the unsuffixed Name, and unrecognized codes use the EN order.
            // Example: with LanguageCode "JP", Name_JP "" and Name "Kim", Name becomes "Kim".
            if (mUserInfoHelper.LanguageCode == "KO")
            {
                Name = tempName;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName_EN;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "EN")
            {
                Name = tempName_EN;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "CH")
            {
                Name = tempName_CH;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "JP")
            {
                Name = tempName_JP;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "VN")
            {
                Name = tempName_VN;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else
            {
                Name = tempName_EN;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }

            // Stays empty when the user has no memberships.
            string FirstDepartName = "";

            // This counts ds.Tables[1], the same table the loop read, so Belongs holds at least
            // one entry whenever this branch runs and Belongs[0] exists.
            if (ds.Tables[1].Rows.Count > 0)
            {
                // The first membership row supplies the name, not the row with IsDefault set.
                // Example: rows for departments A then B give A, even if only B is the default.
                FirstDepartName = Belongs[0].DepartName;
            }

            // Both flags start true. They are cleared when the date is missing or equals one of
            // the two sentinel dates below, or when the configuration check clears them.
            bool blBirthDate = true;
            bool blEntranceDate = true;
            // A DBNull date is first mapped to "1900-01-01", so missing values and sentinel values
            // share one string test. Example: 1985-03-14 formats to "1985-03-14", matches neither
            // sentinel, and the flag stays true; DBNull or 1899-12-31 clears it. The format drops
            // the time, so 1900-01-01 10:00 also clears it.
            if ((row["BirthDate"] == DBNull.Value ? "1900-01-01" : Convert.ToDateTime(row["BirthDate"]).ToString("yyyy-MM-dd")) == "1899-12-31" || (row["BirthDate"] == DBNull.Value ? "1900-01-01" : Convert.ToDateTime(row["BirthDate"]).ToString("yyyy-MM-dd")) == "1900-01-01")
            {
                blBirthDate = false;
            }

            // EntranceDate is tested by exactly the same rule as BirthDate.
            if ((row["EntranceDate"] == DBNull.Value ? "1900-01-01" : Convert.ToDateTime(row["EntranceDate"]).ToString("yyyy-MM-dd")) == "1899-12-31" || (row["EntranceDate"] == DBNull.Value ? "1900-01-01" : Convert.ToDateTime(row["EntranceDate"]).ToString("yyyy-MM-dd")) == "1900-01-01")
            {
                blEntranceDate = false;
            }

            // A new ConfigurationBiz is created on each call and shares this instance's
            // mUserInfoHelper.
            ConfigurationBiz configurationBiz = new ConfigurationBiz(mUserInfoHelper);
            // When either setting is true, the matching flag is forced false whatever the stored
            // date is. A flag ends true only for a date that passes the sentinel test and whose
            // setting is false.
            if (configurationBiz.USE_EntranceDate_DISPLAY) blEntranceDate = false;
            if (configurationBiz.USE_BirthDate_DISPLAY) blBirthDate = false;

            // EntranceDate and BirthDate are passed through as raw column objects and may be
            // DBNull; the _Bool flags record whether each holds a usable date. FaxNumber is read
            // only when the result set has that column and is an empty string otherwise. Among the
            // four variants, only this one sets DepartName and the date flags.
            var User = new User()
            {
                UserNo = (int)row["UserNo"],
                ModUserNo = (int)row["ModUserNo"],
                ModDate = (DateTime)row["ModDate"],
                UserID = (string)row["UserID"],
                Password = (string)row["Password"],
                PasswordChangeDate = (DateTime)row["PasswordChangeDate"],
                Name_Default = tempName,
                Name_EN = tempName_EN,
                Name_CH = tempName_CH,
                Name_JP = tempName_JP,
                Name_VN = tempName_VN,
                Name = Name,
                MailAddress = (string)row["MailAddress"],
                Sex = (int)row["Sex"],
                CellPhone = (string)row["CellPhone"],
                CompanyPhone = (string)row["CompanyPhone"],
                ExtensionNumber = (string)row["ExtensionNumber"],
                FaxNumber = row.Table.Columns.Contains("FaxNumber") ? (string)row["FaxNumber"] : "",
                EntranceDate = row["EntranceDate"],
                BirthDate = row["BirthDate"],
                EntranceDate_Bool = blEntranceDate,
                BirthDate_Bool = blBirthDate,
                BirthDateType = (int)row["BirthDateType"],
                UserPhoto = (bool)row["UserPhoto"],
                Photo = (string)row["Photo"],
                Enabled = (bool)row["Enabled"],
                DepartName = FirstDepartName,
                Belongs = Belongs
            };

            // AvatarUrl is set on every path through this if/else before the User is returned.
            if (User.UserPhoto)
            {
                // The helpers are created only when a photo is flagged, so users without one cause
                // no repository or disk work.
                HttpServerUtility httpServerUtility = HttpServerUtility.GetCurrent();
                Repository.RepositoryHelper repoHelper = new Repository.RepositoryHelper();
                // The web path is the UserPhoto repository path, a slash, then the stored file
                // name. For example, a repository path "/Files/UserPhoto" with Photo "u15.png"
                // gives "/Files/UserPhoto/u15.png".
                string AvatarUrl = repoHelper.GetRepositoryWebPath("UserPhoto") + "/" + User.Photo;

                // MapPath turns the web path into a server file path for File.Exists. A flagged
                // photo whose file is missing gets the default image instead of a URL that points
                // nowhere.
                if (!File.Exists(httpServerUtility.MapPath(AvatarUrl))) User.AvatarUrl = "/Areas/Main/Img/Avatar.png";
                else User.AvatarUrl = AvatarUrl;
            }
            else
            {
                // Users without the photo flag get the default image without any disk check.
                User.AvatarUrl = "/Areas/Main/Img/Avatar.png";
            }

            return User;
        }

        /// <summary>
        /// This overload takes the display language as an argument instead of reading
        /// mUserInfoHelper.LanguageCode. It returns a User with fewer derived fields than
        /// GetUser(int).
        /// </summary>
        public User GetUser(int userNo, string Language)
        {
            // Language only decides which columns are chosen for display. It is not sent to the
            // data layer, which is called exactly as in GetUser(int).
            DataSet ds = new UserDac().GetUser(userNo, "");

            #region 검증

            // An unknown user number gives null, as in the other variants.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            // As elsewhere, only the first user row is read, and memberships come from table 1.
            DataRow row = ds.Tables[0].Rows[0];
            DataTable tableBelong = ds.Tables[1];

            if (row == null)
            {
                return null;
            }

            #endregion

            // 소속 부서 목록
            List<BelongToDepartment> Belongs = new List<BelongToDepartment>();
            string Name = string.Empty;
            string tempDepart = string.Empty;
            string tempPos = string.Empty;
            string tempDutyName = string.Empty;

            // This loop matches GetUser(int) except that Language replaces
            // mUserInfoHelper.LanguageCode, so the result does not depend on that helper's
            // setting.
            foreach (DataRow r in tableBelong.Rows)
            {
                // A null or lowercase Language falls through to the else branch and gets the EN
                // ordering.
                if (Language == "KO")
                {
                    tempDepart = (string)r["DepartName"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName_EN"];
                    }
                    tempPos = (string)r["PositionName"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName_EN"];
                    }

                    tempDutyName = (string)r["DutyName"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName_EN"];
                    }
                }
                else if (Language == "EN")
                {
                    tempDepart = (string)r["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else if (Language == "CH")
                {
                    tempDepart = (string)r["DepartName_CH"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_CH"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_CH"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else if (Language == "JP")
                {
                    tempDepart = (string)r["DepartName_JP"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_JP"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_JP"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else if (Language == "VN")
                {
                    tempDepart = (string)r["DepartName_VN"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_VN"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_VN"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else
                {
                    tempDepart = (string)r["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }

                // The parameter userNo is set on every membership.
                Belongs.Add(new BelongToDepartment()
                {
                    BelongNo = (long)r["BelongNo"],
                    UserNo = userNo,
                    DepartNo = (int)r["DepartNo"],
                    PositionNo = (int)r["PositionNo"],
                    DutyNo = (int)r["DutyNo"],
                    IsDefault = (bool)r["IsDefault"],
                    DepartName = tempDepart,
                    DepartSortNo = (int)r["DepartSortNo"],
                    PositionName = tempPos,
                    PositionSortNo = (int)r["PositionSortNo"],
                    DutyName = tempDutyName,
                    DutySortNo = (int)r["DutySortNo"]
                });
            }

            // 사용자 정보 맵핑
            string tempName = (string)row["Name"];
            string tempName_EN = (string)row["Name_EN"];
            string tempName_CH = (string)row["Name_CH"];
            string tempName_JP = (string)row["Name_JP"];
            string tempName_VN = (string)row["Name_VN"];

            // The user name uses the same fallback order, driven by Language.
            if (Language == "KO")
            {
                Name = tempName;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName_EN;
                }
            }
            else if (Language == "EN")
            {
                Name = tempName_EN;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else if (Language == "CH")
            {
                Name = tempName_CH;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else if (Language == "JP")
            {
                Name = tempName_JP;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else if (Language == "VN")
            {
                Name = tempName_VN;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else
            {
                Name = tempName_EN;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }

            // Unlike GetUser(int), this object does not set FaxNumber, DepartName or the two _Bool
            // date flags, and no ConfigurationBiz is consulted.
            var User = new User()
            {
                UserNo = (int)row["UserNo"],
                ModUserNo = (int)row["ModUserNo"],
                ModDate = (DateTime)row["ModDate"],
                UserID = (string)row["UserID"],
                Password = (string)row["Password"],
                PasswordChangeDate = (DateTime)row["PasswordChangeDate"],
                Name_Default = tempName,
                Name_EN = tempName_EN,
                Name_CH = tempName_CH,
                Name_JP = tempName_JP,
                Name_VN = tempName_VN,
                Name = Name,
                MailAddress = (string)row["MailAddress"],
                Sex = (int)row["Sex"],
                CellPhone = (string)row["CellPhone"],
                CompanyPhone = (string)row["CompanyPhone"],
                ExtensionNumber = (string)row["ExtensionNumber"],
                EntranceDate = row["EntranceDate"],
                BirthDate = row["BirthDate"],
                UserPhoto = (bool)row["UserPhoto"],
                Photo = (string)row["Photo"],
                Enabled = (bool)row["Enabled"],
                Belongs = Belongs,
            };

            // The avatar is resolved as in GetUser(int), with no query string added to the photo
            // URL.
            if (User.UserPhoto)
            {
                HttpServerUtility httpServerUtility = HttpServerUtility.GetCurrent();
                Repository.RepositoryHelper repoHelper = new Repository.RepositoryHelper();
                string AvatarUrl = repoHelper.GetRepositoryWebPath("UserPhoto") + "/" + User.Photo;

                if (!File.Exists(httpServerUtility.MapPath(AvatarUrl))) User.AvatarUrl = "/Areas/Main/Img/Avatar.png";
                else User.AvatarUrl = AvatarUrl;
            }
            else
            {
                User.AvatarUrl = "/Areas/Main/Img/Avatar.png";
            }
            return User;
        }

        /// <summary>
        /// 사용자 정보 Instance 조회
        /// </summary>
        /// <param name="userID">The user ID.</param>
        public User GetUser(string userID)
        {
            // Looks the user up by ID and passes 0 as the number. An ID with no match returns null
            // just below.
            DataSet ds = new UserDac().GetUser(0, userID);

            #region 검증

            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            // Only the first matching row is used, even if the data layer returns more than one.
            DataRow row = ds.Tables[0].Rows[0];
            DataTable tableBelong = ds.Tables[1];

            if (row == null)
            {
                return null;
            }

            #endregion

            // 소속 부서 목록
            var Belongs = new List<BelongToDepartment>();
            // The number is taken from the row because only the ID was given. It is read before
            // the loop because every membership needs it, and a DBNull here throws.
            int userNo = (int)row["UserNo"];
            string Name = string.Empty;
            string tempDepart = string.Empty;
            string tempPos = string.Empty;
            string tempDutyName = string.Empty;

            // Memberships and names use mUserInfoHelper.LanguageCode with the same fallback rules
            // as GetUser(int): KO falls back to _EN, other listed codes to the unsuffixed column,
            // and unknown codes follow EN.
            foreach (DataRow r in tableBelong.Rows)
            {
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    tempDepart = (string)r["DepartName"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName_EN"];
                    }
                    tempPos = (string)r["PositionName"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName_EN"];
                    }

                    tempDutyName = (string)r["DutyName"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName_EN"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    tempDepart = (string)r["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    tempDepart = (string)r["DepartName_CH"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_CH"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_CH"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    tempDepart = (string)r["DepartName_JP"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_JP"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_JP"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    tempDepart = (string)r["DepartName_VN"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_VN"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_VN"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else
                {
                    tempDepart = (string)r["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }

                // Each membership gets the number read from the user row, not a caller value.
                Belongs.Add(new BelongToDepartment()
                {
                    BelongNo = (long)r["BelongNo"],
                    UserNo = userNo,
                    DepartNo = (int)r["DepartNo"],
                    PositionNo = (int)r["PositionNo"],
                    DutyNo = (int)r["DutyNo"],
                    IsDefault = (bool)r["IsDefault"],
                    DepartName = tempDepart,
                    DepartSortNo = (int)r["DepartSortNo"],
                    PositionName = tempPos,
                    PositionSortNo = (int)r["PositionSortNo"],
                    DutyName = tempDutyName,
                    DutySortNo = (int)r["DutySortNo"]
                });
            }

            // 사용자 정보 맵핑
            string tempName = (string)row["Name"];
            string tempName_EN = (string)row["Name_EN"];
            string tempName_CH = (string)row["Name_CH"];
            string tempName_JP = (string)row["Name_JP"];
            string tempName_VN = (string)row["Name_VN"];

            // The user name follows the same language fallback as in the other variants.
            if (mUserInfoHelper.LanguageCode == "KO")
            {
                Name = tempName;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName_EN;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "EN")
            {
                Name = tempName_EN;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "CH")
            {
                Name = tempName_CH;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "JP")
            {
                Name = tempName_JP;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "VN")
            {
                Name = tempName_VN;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else
            {
                Name = tempName_EN;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }

            // FaxNumber is read only when the column exists, as in GetUser(int), but DepartName
            // and the date flags are not set here.
            var User = new User()
            {
                UserNo = (int)row["UserNo"],
                ModUserNo = (int)row["ModUserNo"],
                ModDate = (DateTime)row["ModDate"],
                UserID = (string)row["UserID"],
                Password = (string)row["Password"],
                PasswordChangeDate = (DateTime)row["PasswordChangeDate"],
                Name_Default = tempName,
                Name_EN = tempName_EN,
                Name_CH = tempName_CH,
                Name_JP = tempName_JP,
                Name_VN = tempName_VN,
                Name = Name,
                MailAddress = (string)row["MailAddress"],
                Sex = (int)row["Sex"],
                CellPhone = (string)row["CellPhone"],
                CompanyPhone = (string)row["CompanyPhone"],
                ExtensionNumber = (string)row["ExtensionNumber"],
                FaxNumber = row.Table.Columns.Contains("FaxNumber") ? (string)row["FaxNumber"] : "",
                EntranceDate = row["EntranceDate"],
                BirthDate = row["BirthDate"],
                UserPhoto = (bool)row["UserPhoto"],
                Photo = (string)row["Photo"],
                Enabled = (bool)row["Enabled"],
                Belongs = Belongs,
            };

            if (User.UserPhoto)
            {
                HttpServerUtility httpServerUtility = HttpServerUtility.GetCurrent();
                Repository.RepositoryHelper repoHelper = new Repository.RepositoryHelper();
                string AvatarUrl = repoHelper.GetRepositoryWebPath("UserPhoto") + "/" + User.Photo;

                // When the file exists, ModDate.Ticks is appended as a query string. The URL then
                // changes whenever ModDate changes, so a cached copy of an older photo is not
                // reused. The default image gets no query string.
                if (!File.Exists(httpServerUtility.MapPath(AvatarUrl))) User.AvatarUrl = "/Areas/Main/Img/Avatar.png";
                else User.AvatarUrl = AvatarUrl + "?date=" + User.ModDate.Ticks.ToString();
            }
            else
            {
                // Without the photo flag, the default image is used with no query string.
                User.AvatarUrl = "/Areas/Main/Img/Avatar.png";
            }

            return User;
        }

        /// <summary>
        /// 부서정보 조회
        /// </summary>
        /// <param name="userNo">사용자번호</param>
        /// <returns>조회된 정보</returns>
        public User GetUser_Belong(int userNo)
        {
            // Calls the GetUser_Belong query of UserDac instead of GetUser, but reads its result
            // with the same layout: the user in table 0 and memberships in table 1.
            DataSet ds = new UserDac().GetUser_Belong(userNo, "");

            #region 검증
            // No user row means null.
            if (ds.Tables[0].Rows.Count == 0)
            {
                return null;
            }

            // The first row of table 0 is the user; any further rows are ignored.
            DataRow row = ds.Tables[0].Rows[0];
            DataTable tableBelong = ds.Tables[1];

            if (row == null)
            {
                return null;
            }
            #endregion

            // 소속 부서 목록
            List<BelongToDepartment> Belongs = new List<BelongToDepartment>();
            string Name = string.Empty;
            string tempDepart = string.Empty;
            string tempPos = string.Empty;
            string tempDutyName = string.Empty;

            // Membership and name mapping repeat GetUser(int) exactly, driven by
            // mUserInfoHelper.LanguageCode, so a change to the language rules has to be made here
            // too.
            foreach (DataRow r in tableBelong.Rows)
            {
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    tempDepart = (string)r["DepartName"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName_EN"];
                    }
                    tempPos = (string)r["PositionName"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName_EN"];
                    }

                    tempDutyName = (string)r["DutyName"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName_EN"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    tempDepart = (string)r["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    tempDepart = (string)r["DepartName_CH"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_CH"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_CH"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    tempDepart = (string)r["DepartName_JP"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_JP"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_JP"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    tempDepart = (string)r["DepartName_VN"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_VN"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_VN"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }
                else
                {
                    tempDepart = (string)r["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDepart))
                    {
                        tempDepart = (string)r["DepartName"];
                    }
                    tempPos = (string)r["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(tempPos))
                    {
                        tempPos = (string)r["PositionName"];
                    }

                    tempDutyName = (string)r["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(tempDutyName))
                    {
                        tempDutyName = (string)r["DutyName"];
                    }
                }

                // UserNo on each membership is the parameter, not a column of the row.
                Belongs.Add(new BelongToDepartment()
                {
                    BelongNo = (long)r["BelongNo"],
                    UserNo = userNo,
                    DepartNo = (int)r["DepartNo"],
                    PositionNo = (int)r["PositionNo"],
                    DutyNo = (int)r["DutyNo"],
                    IsDefault = (bool)r["IsDefault"],
                    DepartName = tempDepart,
                    DepartSortNo = (int)r["DepartSortNo"],
                    PositionName = tempPos,
                    PositionSortNo = (int)r["PositionSortNo"],
                    DutyName = tempDutyName,
                    DutySortNo = (int)r["DutySortNo"]
                });
            }

            // 사용자 정보 맵핑
            string tempName = (string)row["Name"];
            string tempName_EN = (string)row["Name_EN"];
            string tempName_CH = (string)row["Name_CH"];
            string tempName_JP = (string)row["Name_JP"];
            string tempName_VN = (string)row["Name_VN"];

            if (mUserInfoHelper.LanguageCode == "KO")
            {
                Name = tempName;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName_EN;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "EN")
            {
                Name = tempName_EN;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "CH")
            {
                Name = tempName_CH;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "JP")
            {
                Name = tempName_JP;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else if (mUserInfoHelper.LanguageCode == "VN")
            {
                Name = tempName_VN;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }
            else
            {
                Name = tempName_EN;
                if (string.IsNullOrWhiteSpace(Name))
                {
                    Name = tempName;
                }
            }

            // The User is filled as in GetUser(int, string): FaxNumber, DepartName and the date
            // flags are not set.
            var User = new User()
            {
                UserNo = (int)row["UserNo"],
                ModUserNo = (int)row["ModUserNo"],
                ModDate = (DateTime)row["ModDate"],
                UserID = (string)row["UserID"],
                Password = (string)row["Password"],
                PasswordChangeDate = (DateTime)row["PasswordChangeDate"],
                Name_Default = tempName,
                Name_EN = tempName_EN,
                Name_CH = tempName_CH,
                Name_JP = tempName_JP,
                Name_VN = tempName_VN,
                Name = Name,
                MailAddress = (string)row["MailAddress"],
                Sex = (int)row["Sex"],
                CellPhone = (string)row["CellPhone"],
                CompanyPhone = (string)row["CompanyPhone"],
                ExtensionNumber = (string)row["ExtensionNumber"],
                EntranceDate = row["EntranceDate"],
                BirthDate = row["BirthDate"],
                UserPhoto = (bool)row["UserPhoto"],
                Photo = (string)row["Photo"],
                Enabled = (bool)row["Enabled"],
                Belongs = Belongs,
            };

            // The avatar falls back to the default image when the photo flag is off or the mapped
            // file is missing, with no query string added.
            if (User.UserPhoto)
            {
                HttpServerUtility httpServerUtility = HttpServerUtility.GetCurrent();
                Repository.RepositoryHelper repoHelper = new Repository.RepositoryHelper();
                string AvatarUrl = repoHelper.GetRepositoryWebPath("UserPhoto") + "/" + User.Photo;

                if (!File.Exists(httpServerUtility.MapPath(AvatarUrl))) User.AvatarUrl = "/Areas/Main/Img/Avatar.png";
                else User.AvatarUrl = AvatarUrl;
            }
            else
            {
                User.AvatarUrl = "/Areas/Main/Img/Avatar.png";
            }
            return User;
        }
    }
}
