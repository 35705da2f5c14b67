/*
 * Loads users from the organization data layer and turns raw DataSet rows into User objects. Each
 * user's name and department, position and duty names are picked for the caller's language code.
 * GetAllUsers_Paging reads one page plus a total count, may keep only the first row per UserNo,
 * and wraps the page in an Organization with page counts. GetAllUsersWithBelongs_Mod first groups
 * department assignments by UserNo, then attaches them to users with one object per UserNo. Both
 * methods put enabled users ahead of disabled ones and then fill AvatarUrl from the photo
 * repository path or a default image.
 */
using System;
using System.Collections.Generic;

namespace WelmeVex.Platform.Organization.Business
{
    public partial class UserBiz : WelmeVex.Platform.Common.BaseBiz
    {
        /// <summary>
        /// Builds one page of users for display. currentPageIndex, pagePerCount and alsoDisabled go
        /// straight to UserDac. The count comes from table 0 of the result and the user rows from
        /// table 1. Names follow mUserInfoHelper.LanguageCode, with a fallback whenever the
        /// preferred translation is blank. The result also carries TotalCount, TotalPageCount and
        /// CurrentPageIndex for the caller's pager.
        /// </summary>
        public WelmeVex.Platform.Organization.DataModel.Organization GetAllUsers_Paging(int currentPageIndex, int pagePerCount, bool alsoDisabled = false, bool isDeduplication = true)
        {
            // The returned DataSet needs at least two tables: table 0 with the total count in its
            // first cell and table 1 with the user rows. If a table is missing, or table 0 has no
            // rows, indexing below throws.
            System.Data.DataSet dataSet = new WelmeVex.Platform.Organization.DataAccess.UserDac().GetAllUsers_Paging(currentPageIndex, pagePerCount, alsoDisabled);

            // Enabled users go here in row order. Disabled users go to their own list and are
            // appended only after the loop, so the returned page lists every enabled user before
            // any disabled one.
            List<WelmeVex.Platform.Organization.DataModel.User> users = new List<WelmeVex.Platform.Organization.DataModel.User>();

            List<WelmeVex.Platform.Organization.DataModel.User> disabledUsers = new List<WelmeVex.Platform.Organization.DataModel.User>();

            // Working variables reused across rows. Every language branch assigns all four display
            // values for the current row before they are read, so nothing from the previous row
            // reaches the next User.
            string name = "";
            string name_EN = "";
            string name_CH = "";
            string name_JP = "";
            string name_VN = "";

            string displayName = "";
            string depatName = "";
            string positionName = "";
            string dutyName = "";

            // Reused for each row. It is only read right after being assigned, so its value from
            // an earlier iteration never matters.
            WelmeVex.Platform.Organization.DataModel.User user = null;

            // Convert.ToInt32 accepts the count whether the provider returns it as int, long or
            // decimal. A DBNull in that cell makes the conversion throw InvalidCastException.
            int totalCount = System.Convert.ToInt32(dataSet.Tables[0].Rows[0][0]);
            // Ceiling division in two steps. Integer division drops the remainder, and the check
            // below adds one page when anything is left over. A pagePerCount of 0 throws
            // DivideByZeroException here.
            int totalPageCount = totalCount / pagePerCount;

            // Example: totalCount 45 and pagePerCount 20 give 45 / 20 = 2 with remainder 5, so the
            // count becomes 3 pages. With totalCount 40 the remainder is 0 and it stays 2.
            if (totalCount % pagePerCount > 0)
            {
                totalPageCount++;
            }
            // Only reached when totalCount is 0. The page count is then set to the requested index
            // instead of 0: asking for page 1 of an empty result reports TotalPageCount 1, and
            // asking for page 0 reports 0.
            if (totalPageCount == 0)
            {
                totalPageCount = currentPageIndex;
            }

            // The configuration value replaces whatever the caller passed as isDeduplication. From
            // here on, that setting alone decides which branch runs.
            WelmeVex.Platform.Center.Business.ConfigurationBiz biz = new WelmeVex.Platform.Center.Business.ConfigurationBiz(this.mUserInfoHelper);
            isDeduplication = biz.USE_isDeduplication;

            if (isDeduplication)
            {
                // UserNo values that already produced a User on this page. Membership is checked
                // only after the language lookups, so duplicate rows still pass through the casts
                // and throw the same way on DBNull.
                List<int> userNoList = new List<int>();
                int userNo = 0;
                foreach (System.Data.DataRow dataRow in dataSet.Tables[1].Rows)
                {
                    // This is an unboxing cast, so UserNo must come back as a 32-bit integer
                    // column. A bigint or DBNull value throws InvalidCastException.
                    userNo = (int)dataRow["UserNo"];

                    // Each name column is cast straight to string. A DBNull in any of them throws
                    // InvalidCastException, so the query has to return empty strings rather than
                    // nulls for missing translations.
                    name = (string)dataRow["Name"];
                    name_EN = (string)dataRow["Name_EN"];
                    name_CH = (string)dataRow["Name_CH"];
                    name_JP = (string)dataRow["Name_JP"];
                    name_VN = (string)dataRow["Name_VN"];

                    // KO prefers the unsuffixed columns and falls back to the _EN columns. EN, CH,
                    // JP and VN prefer their own suffix and fall back to the unsuffixed columns. A
                    // blank or whitespace-only value counts as missing. For example, with code JP,
                    // an empty Name_JP and Name "A", displayName becomes "A". If both columns are
                    // blank, the fallback value is used as it stands.
                    if (this.mUserInfoHelper.LanguageCode == "KO")
                    {
                        displayName = name;
                        if (string.IsNullOrWhiteSpace(displayName))
                        {
                            displayName = name_EN;
                        }
                        // The unsuffixed department, position and duty columns are read first here
                        // and replaced only when blank. Each pair of columns is cast
                        // independently, so both members of a pair must be non-null.
                        depatName = (string)dataRow["DepartName"];
                        if (string.IsNullOrWhiteSpace(depatName))
                        {
                            depatName = (string)dataRow["DepartName_EN"];
                        }
                        positionName = (string)dataRow["PositionName"];
                        if (string.IsNullOrWhiteSpace(positionName))
                        {
                            positionName = (string)dataRow["PositionName_EN"];
                        }
                        dutyName = (string)dataRow["DutyName"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                        {
                            dutyName = (string)dataRow["DutyName_EN"];
                        }
                    }
                    else if (this.mUserInfoHelper.LanguageCode == "EN")
                    {
                        // English-first: Name_EN, DepartName_EN, PositionName_EN and DutyName_EN
                        // win unless blank, in which case the unsuffixed value is used.
                        displayName = name_EN;
                        if (string.IsNullOrWhiteSpace(displayName))
                        {
                            displayName = name;
                        }
                        depatName = (string)dataRow["DepartName_EN"];
                        if (string.IsNullOrWhiteSpace(depatName))
                        {
                            depatName = (string)dataRow["DepartName"];
                        }
                        positionName = (string)dataRow["PositionName_EN"];
                        if (string.IsNullOrWhiteSpace(positionName))
                        {
                            positionName = (string)dataRow["PositionName"];
                        }
                        dutyName = (string)dataRow["DutyName_EN"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                        {
                            dutyName = (string)dataRow["DutyName"];
                        }
                    }
                    else if (this.mUserInfoHelper.LanguageCode == "CH")
                    {
                        // CH reads the _CH columns and, when one is blank, falls back to the
                        // unsuffixed column, not to English.
                        displayName = name_CH;
                        if (string.IsNullOrWhiteSpace(displayName))
                        {
                            displayName = name;
                        }
                        depatName = (string)dataRow["DepartName_CH"];
                        if (string.IsNullOrWhiteSpace(depatName))
                        {
                            depatName = (string)dataRow["DepartName"];
                        }
                        positionName = (string)dataRow["PositionName_CH"];
                        if (string.IsNullOrWhiteSpace(positionName))
                        {
                            positionName = (string)dataRow["PositionName"];
                        }
                        dutyName = (string)dataRow["DutyName_CH"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                        {
                            dutyName = (string)dataRow["DutyName"];
                        }
                    }
                    else if (this.mUserInfoHelper.LanguageCode == "JP")
                    {
                        // JP reads the _JP columns with the same fallback to the unsuffixed column
                        // when blank.
                        displayName = name_JP;
                        if (string.IsNullOrWhiteSpace(displayName))
                        {
                            displayName = name;
                        }
                        depatName = (string)dataRow["DepartName_JP"];
                        if (string.IsNullOrWhiteSpace(depatName))
                        {
                            depatName = (string)dataRow["DepartName"];
                        }
                        positionName = (string)dataRow["PositionName_JP"];
                        if (string.IsNullOrWhiteSpace(positionName))
                        {
                            positionName = (string)dataRow["PositionName"];
                        }
                        dutyName = (string)dataRow["DutyName_JP"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                        {
                            dutyName = (string)dataRow["DutyName"];
                        }
                    }
                    else if (this.mUserInfoHelper.LanguageCode == "VN")
                    {
                        // VN reads the _VN columns with the same fallback to the unsuffixed column
                        // when blank.
                        displayName = name_VN;
                        if (string.IsNullOrWhiteSpace(displayName))
                        {
                            displayName = name;
                        }
                        depatName = (string)dataRow["DepartName_VN"];
                        if (string.IsNullOrWhiteSpace(depatName))
                        {
                            depatName = (string)dataRow["DepartName"];
                        }
                        positionName = (string)dataRow["PositionName_VN"];
                        if (string.IsNullOrWhiteSpace(positionName))
                        {
                            positionName = (string)dataRow["PositionName"];
                        }
                        dutyName = (string)dataRow["DutyName_VN"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                        {
                            dutyName = (string)dataRow["DutyName"];
                        }
                    }
                    else
                    {
                        // Any other code, including a null LanguageCode, gets the same
                        // English-first rules as EN. A string == comparison with null is simply
                        // false, so no branch above throws.
                        displayName = name_EN;
                        if (string.IsNullOrWhiteSpace(displayName))
                        {
                            displayName = name;
                        }
                        depatName = (string)dataRow["DepartName_EN"];
                        if (string.IsNullOrWhiteSpace(depatName))
                        {
                            depatName = (string)dataRow["DepartName"];
                        }
                        positionName = (string)dataRow["PositionName_EN"];
                        if (string.IsNullOrWhiteSpace(positionName))
                        {
                            positionName = (string)dataRow["PositionName"];
                        }
                        dutyName = (string)dataRow["DutyName_EN"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                        {
                            dutyName = (string)dataRow["DutyName"];
                        }
                    }

                    // The first row for a UserNo wins. Any later row with the same UserNo is
                    // ignored, including its department, position, duty and Enabled values.
                    if (!userNoList.Contains(userNo))
                    {
                        // Name_Default keeps the unsuffixed name and Name holds the
                        // language-chosen one. DepartName, PositionName and DutyName store only
                        // the chosen translation. ExtensionNumber is read only when the result
                        // table has that column; otherwise it becomes an empty string. BirthDate
                        // receives the raw cell value.
                        user = new WelmeVex.Platform.Organization.DataModel.User
                        {
                            UserNo = (int)dataRow["UserNo"],
                            ModUserNo = (int)dataRow["ModUserNo"],
                            ModDate = (DateTime)dataRow["ModDate"],
                            UserID = (string)dataRow["UserID"],
                            Name_Default = name,
                            Name_EN = name_EN,
                            Name_CH = name_CH,
                            Name_JP = name_JP,
                            Name_VN = name_VN,
                            Name = displayName,
                            MailAddress = (string)dataRow["MailAddress"],
                            CellPhone = (string)dataRow["CellPhone"],
                            CompanyPhone = (string)dataRow["CompanyPhone"],
                            ExtensionNumber = dataRow.Table.Columns.Contains("ExtensionNumber") ? (string)dataRow["ExtensionNumber"] : "",
                            UserPhoto = (bool)dataRow["UserPhoto"],
                            Photo = (string)dataRow["Photo"],
                            Enabled = (bool)dataRow["Enabled"],
                            DepartNo = (int)dataRow["DepartNo"],
                            DepartName = depatName,
                            DepartSortNo = (int)dataRow["DepartSortNo"],
                            PositionNo = (int)dataRow["PositionNo"],
                            PositionName = positionName,
                            PositionSortNo = (int)dataRow["PositionSortNo"],
                            DutyNo = (int)dataRow["DutyNo"],
                            DutyName = dutyName,
                            DutySortNo = (int)dataRow["DutySortNo"],
                            BirthDate = dataRow["BirthDate"]
                        };

                        // Enabled is read from the row again rather than from user.Enabled. Both
                        // hold the same cast value, so the split matches the stored flag.
                        if ((bool)dataRow["Enabled"])
                        {
                            users.Add(user);
                        }
                        else
                        {
                            disabledUsers.Add(user);
                        }

                        // Recorded only after a User is built. If the first row for a UserNo is
                        // disabled and a later one is enabled, the user still appears once, as
                        // disabled.
                        userNoList.Add(userNo);
                    }
                }
            }
            else
            {
                // Every row becomes its own User, so a UserNo that appears in several rows yields
                // several objects on the page. The language rules below are a copy of the
                // deduplicating branch and must be kept in step with it for both branches to
                // produce the same names.
                foreach (System.Data.DataRow dataRow in dataSet.Tables[1].Rows)
                {
                    // These casts throw on DBNull just as in the deduplicating branch.
                    name = (string)dataRow["Name"];
                    name_EN = (string)dataRow["Name_EN"];
                    name_CH = (string)dataRow["Name_CH"];
                    name_JP = (string)dataRow["Name_JP"];
                    name_VN = (string)dataRow["Name_VN"];

                    // KO prefers the unsuffixed columns and falls back to _EN. Every other listed
                    // code prefers its suffix and falls back to the unsuffixed columns.
                    if (this.mUserInfoHelper.LanguageCode == "KO")
                    {
                        displayName = name;
                        if (string.IsNullOrWhiteSpace(displayName))
                        {
                            displayName = name_EN;
                        }
                        depatName = (string)dataRow["DepartName"];
                        if (string.IsNullOrWhiteSpace(depatName))
                        {
                            depatName = (string)dataRow["DepartName_EN"];
                        }
                        positionName = (string)dataRow["PositionName"];
                        if (string.IsNullOrWhiteSpace(positionName))
                        {
                            positionName = (string)dataRow["PositionName_EN"];
                        }
                        dutyName = (string)dataRow["DutyName"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                        {
                            dutyName = (string)dataRow["DutyName_EN"];
                        }
                    }
                    else if (this.mUserInfoHelper.LanguageCode == "EN")
                    {
                        displayName = name_EN;
                        if (string.IsNullOrWhiteSpace(displayName))
                        {
                            displayName = name;
                        }
                        depatName = (string)dataRow["DepartName_EN"];
                        if (string.IsNullOrWhiteSpace(depatName))
                        {
                            depatName = (string)dataRow["DepartName"];
                        }
                        positionName = (string)dataRow["PositionName_EN"];
                        if (string.IsNullOrWhiteSpace(positionName))
                        {
                            positionName = (string)dataRow["PositionName"];
                        }
                        dutyName = (string)dataRow["DutyName_EN"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                        {
                            dutyName = (string)dataRow["DutyName"];
                        }
                    }
                    else if (this.mUserInfoHelper.LanguageCode == "CH")
                    {
                        displayName = name_CH;
                        if (string.IsNullOrWhiteSpace(displayName))
                        {
                            displayName = name;
                        }
                        depatName = (string)dataRow["DepartName_CH"];
                        if (string.IsNullOrWhiteSpace(depatName))
                        {
                            depatName = (string)dataRow["DepartName"];
                        }
                        positionName = (string)dataRow["PositionName_CH"];
                        if (string.IsNullOrWhiteSpace(positionName))
                        {
                            positionName = (string)dataRow["PositionName"];
                        }
                        dutyName = (string)dataRow["DutyName_CH"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                        {
                            dutyName = (string)dataRow["DutyName"];
                        }
                    }
                    else if (this.mUserInfoHelper.LanguageCode == "JP")
                    {
                        displayName = name_JP;
                        if (string.IsNullOrWhiteSpace(displayName))
                        {
                            displayName = name;
                        }
                        depatName = (string)dataRow["DepartName_JP"];
                        if (string.IsNullOrWhiteSpace(depatName))
                        {
                            depatName = (string)dataRow["DepartName"];
                        }
                        positionName = (string)dataRow["PositionName_JP"];
                        if (string.IsNullOrWhiteSpace(positionName))
                        {
                            positionName = (string)dataRow["PositionName"];
                        }
                        dutyName = (string)dataRow["DutyName_JP"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                        {
                            dutyName = (string)dataRow["DutyName"];
                        }
                    }
                    else if (this.mUserInfoHelper.LanguageCode == "VN")
                    {
                        displayName = name_VN;
                        if (string.IsNullOrWhiteSpace(displayName))
                        {
                            displayName = name;
                        }
                        depatName = (string)dataRow["DepartName_VN"];
                        if (string.IsNullOrWhiteSpace(depatName))
                        {
                            depatName = (string)dataRow["DepartName"];
                        }
                        positionName = (string)dataRow["PositionName_VN"];
                        if (string.IsNullOrWhiteSpace(positionName))
                        {
                            positionName = (string)dataRow["PositionName"];
                        }
                        dutyName = (string)dataRow["DutyName_VN"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                        {
                            dutyName = (string)dataRow["DutyName"];
                        }
                    }
                    else
                    {
                        // Unlisted or null codes use the English-first rules.
                        displayName = name_EN;
                        if (string.IsNullOrWhiteSpace(displayName))
                        {
                            displayName = name;
                        }
                        depatName = (string)dataRow["DepartName_EN"];
                        if (string.IsNullOrWhiteSpace(depatName))
                        {
                            depatName = (string)dataRow["DepartName"];
                        }
                        positionName = (string)dataRow["PositionName_EN"];
                        if (string.IsNullOrWhiteSpace(positionName))
                        {
                            positionName = (string)dataRow["PositionName"];
                        }
                        dutyName = (string)dataRow["DutyName_EN"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                        {
                            dutyName = (string)dataRow["DutyName"];
                        }
                    }

                    // This initializer has no ExtensionNumber assignment, so the property keeps
                    // the User type's default in this branch. The other fields match the
                    // deduplicating branch.
                    user = new WelmeVex.Platform.Organization.DataModel.User
                    {
                        UserNo = (int)dataRow["UserNo"],
                        ModUserNo = (int)dataRow["ModUserNo"],
                        ModDate = (DateTime)dataRow["ModDate"],
                        UserID = (string)dataRow["UserID"],
                        Name_Default = name,
                        Name_EN = name_EN,
                        Name_CH = name_CH,
                        Name_JP = name_JP,
                        Name_VN = name_VN,
                        Name = displayName,
                        MailAddress = (string)dataRow["MailAddress"],
                        CellPhone = (string)dataRow["CellPhone"],
                        CompanyPhone = (string)dataRow["CompanyPhone"],
                        UserPhoto = (bool)dataRow["UserPhoto"],
                        Photo = (string)dataRow["Photo"],
                        Enabled = (bool)dataRow["Enabled"],
                        DepartNo = (int)dataRow["DepartNo"],
                        DepartName = depatName,
                        DepartSortNo = (int)dataRow["DepartSortNo"],
                        PositionNo = (int)dataRow["PositionNo"],
                        PositionName = positionName,
                        PositionSortNo = (int)dataRow["PositionSortNo"],
                        DutyNo = (int)dataRow["DutyNo"],
                        DutyName = dutyName,
                        DutySortNo = (int)dataRow["DutySortNo"],
                        BirthDate = dataRow["BirthDate"]
                    };

                    // Same enabled/disabled split as above. Disabled users are appended after the
                    // loop.
                    if ((bool)dataRow["Enabled"])
                    {
                        users.Add(user);
                    }
                    else
                    {
                        disabledUsers.Add(user);
                    }
                }
            }

            // Appending after both loops places disabled users last while keeping row order in
            // each group. Rows A (enabled), B (disabled), C (enabled) come back as A, C, B.
            if (disabledUsers.Count > 0)
            {
                users.AddRange(disabledUsers);
            }

            // Supplies MapPath, which turns the web-relative photo path into a file-system path
            // for the existence check below.
            WelmeVex.Platform.Common.HttpServerUtility httpServerUtility = WelmeVex.Platform.Common.HttpServerUtility.GetCurrent();
            WelmeVex.Platform.Repository.RepositoryHelper repositoryHelper = new WelmeVex.Platform.Repository.RepositoryHelper();
            // Reused for each user. It is assigned before it is read in the photo branch.
            string imgPath = string.Empty;
            foreach (WelmeVex.Platform.Organization.DataModel.User u in users)
            {
                // Users without the UserPhoto flag get the default avatar without any disk lookup.
                if (u.UserPhoto)
                {
                    // The web path is the repository's UserPhoto location, a slash and the stored
                    // file name. An empty Photo value yields a path ending in the slash.
                    imgPath = repositoryHelper.GetRepositoryWebPath("UserPhoto") + "/" + u.Photo;
                    // When the flag is set but the file is missing on disk, the default avatar is
                    // used instead of a broken link.
                    if (!System.IO.File.Exists(httpServerUtility.MapPath(imgPath)))
                    {
                        u.AvatarUrl = "/Images/Avatar.jpg";
                    }
                    else
                    {
                        // ModDate.Ticks is appended as a query string, so the URL changes whenever
                        // ModDate changes. Browsers then request the new photo instead of reusing
                        // a cached copy.
                        u.AvatarUrl = imgPath + "?date=" + u.ModDate.Ticks.ToString();
                    }
                }
                else
                {
                    u.AvatarUrl = "/Images/Avatar.jpg";
                }
            }

            // TotalCount is the value from table 0, unaffected by how many rows deduplication
            // dropped from this page. The page can therefore hold fewer users than pagePerCount
            // while TotalPageCount is computed from that count.
            return new WelmeVex.Platform.Organization.DataModel.Organization
            {
                User = users,
                TotalCount = totalCount,
                TotalPageCount = totalPageCount,
                CurrentPageIndex = currentPageIndex
            };
        }

        /// <summary>
        /// Builds a list of users, each carrying every department assignment found for its UserNo.
        /// moddate is passed to the data layer unchanged. Department, position and duty names are
        /// picked per assignment with the same language rules as the paging method. Users
        /// themselves hold no department fields; those live only in Belongs.
        /// </summary>
        public System.Collections.Generic.List<WelmeVex.Platform.Organization.DataModel.User> GetAllUsersWithBelongs_Mod(DateTime moddate)
        {
            // Uses the mUserDac instance member rather than a new UserDac. Table 0 holds user rows
            // and table 1 holds assignment rows; both must be present.
            System.Data.DataSet dataSet = this.mUserDac.GetAllUsersWithBelongs_Mod(moddate);
            System.Data.DataTable userTable = dataSet.Tables[0];
            System.Data.DataTable belongTable = dataSet.Tables[1];
            // Maps UserNo to its assignments. It is filled completely before the user loop, so
            // assignment rows can come in any order relative to the user rows.
            System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment>> belongsByUser = new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment>>();
            foreach (System.Data.DataRow dataRow in belongTable.Rows)
            {
                // All sixteen name columns are cast to string up front for every row. A DBNull in
                // any of them, even one the current language never uses, throws
                // InvalidCastException.
                int userNo = (int)dataRow["UserNo"];
                string departName = (string)dataRow["DepartName"];
                string departName_EN = (string)dataRow["DepartName_EN"];
                string positionName = (string)dataRow["PositionName"];
                string positionName_EN = (string)dataRow["PositionName_EN"];
                string dutyName = (string)dataRow["DutyName"];
                string dutyName_EN = (string)dataRow["DutyName_EN"];
                string departName_CH = (string)dataRow["DepartName_CH"];
                string positionName_CH = (string)dataRow["PositionName_CH"];
                string dutyName_CH = (string)dataRow["DutyName_CH"];
                string departName_JP = (string)dataRow["DepartName_JP"];
                string positionName_JP = (string)dataRow["PositionName_JP"];
                string dutyName_JP = (string)dataRow["DutyName_JP"];
                string departName_VN = (string)dataRow["DepartName_VN"];
                string positionName_VN = (string)dataRow["PositionName_VN"];
                string dutyName_VN = (string)dataRow["DutyName_VN"];
                string displayDepartName;
                string displayPositionName;
                string displayDutyName;
                // KO prefers the unsuffixed names with an _EN fallback. EN, CH, JP and VN prefer
                // their own suffix with an unsuffixed fallback. Any other code is English-first.
                // Blank or whitespace-only counts as missing.
                if (this.mUserInfoHelper.LanguageCode == "KO")
                {
                    displayDepartName = departName;
                    if (string.IsNullOrWhiteSpace(displayDepartName))
                    {
                        displayDepartName = departName_EN;
                    }
                    displayPositionName = positionName;
                    if (string.IsNullOrWhiteSpace(displayPositionName))
                    {
                        displayPositionName = positionName_EN;
                    }
                    displayDutyName = dutyName;
                    if (string.IsNullOrWhiteSpace(displayDutyName))
                    {
                        displayDutyName = dutyName_EN;
                    }
                }
                else if (this.mUserInfoHelper.LanguageCode == "EN")
                {
                    displayDepartName = departName_EN;
                    if (string.IsNullOrWhiteSpace(displayDepartName))
                    {
                        displayDepartName = departName;
                    }
                    displayPositionName = positionName_EN;
                    if (string.IsNullOrWhiteSpace(displayPositionName))
                    {
                        displayPositionName = positionName;
                    }
                    displayDutyName = dutyName_EN;
                    if (string.IsNullOrWhiteSpace(displayDutyName))
                    {
                        displayDutyName = dutyName;
                    }
                }
                else if (this.mUserInfoHelper.LanguageCode == "CH")
                {
                    displayDepartName = departName_CH;
                    if (string.IsNullOrWhiteSpace(displayDepartName))
                    {
                        displayDepartName = departName;
                    }
                    displayPositionName = positionName_CH;
                    if (string.IsNullOrWhiteSpace(displayPositionName))
                    {
                        displayPositionName = positionName;
                    }
                    displayDutyName = dutyName_CH;
                    if (string.IsNullOrWhiteSpace(displayDutyName))
                    {
                        displayDutyName = dutyName;
                    }
                }
                else if (this.mUserInfoHelper.LanguageCode == "JP")
                {
                    displayDepartName = departName_JP;
                    if (string.IsNullOrWhiteSpace(displayDepartName))
                    {
                        displayDepartName = departName;
                    }
                    displayPositionName = positionName_JP;
                    if (string.IsNullOrWhiteSpace(displayPositionName))
                    {
                        displayPositionName = positionName;
                    }
                    displayDutyName = dutyName_JP;
                    if (string.IsNullOrWhiteSpace(displayDutyName))
                    {
                        displayDutyName = dutyName;
                    }
                }
                else if (this.mUserInfoHelper.LanguageCode == "VN")
                {
                    displayDepartName = departName_VN;
                    if (string.IsNullOrWhiteSpace(displayDepartName))
                    {
                        displayDepartName = departName;
                    }
                    displayPositionName = positionName_VN;
                    if (string.IsNullOrWhiteSpace(displayPositionName))
                    {
                        displayPositionName = positionName;
                    }
                    displayDutyName = dutyName_VN;
                    if (string.IsNullOrWhiteSpace(displayDutyName))
                    {
                        displayDutyName = dutyName;
                    }
                }
                else
                {
                    // Unlisted or null language codes use the English-first rules.
                    displayDepartName = departName_EN;
                    if (string.IsNullOrWhiteSpace(displayDepartName))
                    {
                        displayDepartName = departName;
                    }
                    displayPositionName = positionName_EN;
                    if (string.IsNullOrWhiteSpace(displayPositionName))
                    {
                        displayPositionName = positionName;
                    }
                    displayDutyName = dutyName_EN;
                    if (string.IsNullOrWhiteSpace(displayDutyName))
                    {
                        displayDutyName = dutyName;
                    }
                }
                // Checked per row, though the answer is the same for the whole table. When the
                // result has UserSortNo, each assignment carries it; otherwise that property keeps
                // its default. The (long) casts unbox, so UserSortNo and BelongNo must be 64-bit
                // columns, and an int column there throws InvalidCastException.
                if (dataRow.Table.Columns.Contains("UserSortNo"))
                {
                    // The first assignment for a user creates its list and later ones are
                    // appended, so each list keeps the row order of table 1, including rows with
                    // IsDefault false.
                    if (belongsByUser.ContainsKey(userNo))
                    {
                        belongsByUser[userNo].Add(new WelmeVex.Platform.Organization.DataModel.BelongToDepartment
                        {
                            UserSortNo = (long)dataRow["UserSortNo"],
                            BelongNo = (long)dataRow["BelongNo"],
                            UserNo = (int)dataRow["UserNo"],
                            DepartNo = (int)dataRow["DepartNo"],
                            PositionNo = (int)dataRow["PositionNo"],
                            DutyNo = (int)dataRow["DutyNo"],
                            IsDefault = (bool)dataRow["IsDefault"],
                            DepartName = displayDepartName,
                            DepartSortNo = (int)dataRow["DepartSortNo"],
                            PositionName = displayPositionName,
                            PositionSortNo = (int)dataRow["PositionSortNo"],
                            DutyName = displayDutyName,
                            DutySortNo = (int)dataRow["DutySortNo"]
                        });
                    }
                    else
                    {
                        // A new list is stored under the key right after its first entry is added,
                        // so the ContainsKey check above finds it for the next row with this
                        // UserNo.
                        System.Collections.Generic.List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment> belongs = new System.Collections.Generic.List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment>();
                        belongs.Add(new WelmeVex.Platform.Organization.DataModel.BelongToDepartment
                        {
                            UserSortNo = (long)dataRow["UserSortNo"],
                            BelongNo = (long)dataRow["BelongNo"],
                            UserNo = (int)dataRow["UserNo"],
                            DepartNo = (int)dataRow["DepartNo"],
                            PositionNo = (int)dataRow["PositionNo"],
                            DutyNo = (int)dataRow["DutyNo"],
                            IsDefault = (bool)dataRow["IsDefault"],
                            DepartName = displayDepartName,
                            DepartSortNo = (int)dataRow["DepartSortNo"],
                            PositionName = displayPositionName,
                            PositionSortNo = (int)dataRow["PositionSortNo"],
                            DutyName = displayDutyName,
                            DutySortNo = (int)dataRow["DutySortNo"]
                        });
                        belongsByUser[userNo] = belongs;
                    }
                }
                else if (belongsByUser.ContainsKey(userNo))
                {
                    belongsByUser[userNo].Add(new WelmeVex.Platform.Organization.DataModel.BelongToDepartment
                    {
                        BelongNo = (long)dataRow["BelongNo"],
                        UserNo = (int)dataRow["UserNo"],
                        DepartNo = (int)dataRow["DepartNo"],
                        PositionNo = (int)dataRow["PositionNo"],
                        DutyNo = (int)dataRow["DutyNo"],
                        IsDefault = (bool)dataRow["IsDefault"],
                        DepartName = displayDepartName,
                        DepartSortNo = (int)dataRow["DepartSortNo"],
                        PositionName = displayPositionName,
                        PositionSortNo = (int)dataRow["PositionSortNo"],
                        DutyName = displayDutyName,
                        DutySortNo = (int)dataRow["DutySortNo"]
                    });
                }
                else
                {
                    System.Collections.Generic.List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment> belongs = new System.Collections.Generic.List<WelmeVex.Platform.Organization.DataModel.BelongToDepartment>();
                    belongs.Add(new WelmeVex.Platform.Organization.DataModel.BelongToDepartment
                    {
                        BelongNo = (long)dataRow["BelongNo"],
                        UserNo = (int)dataRow["UserNo"],
                        DepartNo = (int)dataRow["DepartNo"],
                        PositionNo = (int)dataRow["PositionNo"],
                        DutyNo = (int)dataRow["DutyNo"],
                        IsDefault = (bool)dataRow["IsDefault"],
                        DepartName = displayDepartName,
                        DepartSortNo = (int)dataRow["DepartSortNo"],
                        PositionName = displayPositionName,
                        PositionSortNo = (int)dataRow["PositionSortNo"],
                        DutyName = displayDutyName,
                        DutySortNo = (int)dataRow["DutySortNo"]
                    });
                    belongsByUser[userNo] = belongs;
                }
            }
            // Same enabled-first ordering as the paging method: disabled users are held apart and
            // appended after the loop.
            System.Collections.Generic.List<WelmeVex.Platform.Organization.DataModel.User> users = new System.Collections.Generic.List<WelmeVex.Platform.Organization.DataModel.User>();
            System.Collections.Generic.List<WelmeVex.Platform.Organization.DataModel.User> disabledUsers = new System.Collections.Generic.List<WelmeVex.Platform.Organization.DataModel.User>();
            WelmeVex.Platform.Organization.DataModel.User user = null;
            // This method always keeps only the first row per UserNo. No configuration is
            // consulted, unlike GetAllUsers_Paging.
            System.Collections.Generic.List<int> userNoList = new System.Collections.Generic.List<int>();
            foreach (System.Data.DataRow userRow in userTable.Rows)
            {
                int userNo = (int)userRow["UserNo"];
                string name = (string)userRow["Name"];
                string name_EN = (string)userRow["Name_EN"];
                string name_CH = (string)userRow["Name_CH"];
                string name_JP = (string)userRow["Name_JP"];
                string name_VN = (string)userRow["Name_VN"];
                string displayName;
                // Only the user's own name is localized here. KO prefers Name with a Name_EN
                // fallback. The other listed codes prefer their suffix with a Name fallback.
                // Unlisted codes are English-first.
                if (this.mUserInfoHelper.LanguageCode == "KO")
                {
                    displayName = name;
                    if (string.IsNullOrWhiteSpace(displayName))
                    {
                        displayName = name_EN;
                    }
                }
                else if (this.mUserInfoHelper.LanguageCode == "EN")
                {
                    displayName = name_EN;
                    if (string.IsNullOrWhiteSpace(displayName))
                    {
                        displayName = name;
                    }
                }
                else if (this.mUserInfoHelper.LanguageCode == "CH")
                {
                    displayName = name_CH;
                    if (string.IsNullOrWhiteSpace(displayName))
                    {
                        displayName = name;
                    }
                }
                else if (this.mUserInfoHelper.LanguageCode == "JP")
                {
                    displayName = name_JP;
                    if (string.IsNullOrWhiteSpace(displayName))
                    {
                        displayName = name;
                    }
                }
                else if (this.mUserInfoHelper.LanguageCode == "VN")
                {
                    displayName = name_VN;
                    if (string.IsNullOrWhiteSpace(displayName))
                    {
                        displayName = name;
                    }
                }
                else
                {
                    displayName = name_EN;
                    if (string.IsNullOrWhiteSpace(displayName))
                    {
                        displayName = name;
                    }
                }
                // Later rows with an already-seen UserNo are ignored entirely, including their
                // Enabled flag and dates.
                if (!userNoList.Contains(userNo))
                {
                    // A user with no entry in belongsByUser gets UserBiz.mEmptyBelongs rather than
                    // null, so callers can enumerate Belongs without a null check.
                    user = new WelmeVex.Platform.Organization.DataModel.User
                    {
                        UserNo = (int)userRow["UserNo"],
                        ModUserNo = (int)userRow["ModUserNo"],
                        ModDate = (System.DateTime)userRow["ModDate"],
                        UserID = (string)userRow["UserID"],
                        Name_Default = name,
                        Name_EN = name_EN,
                        Name_CH = name_CH,
                        Name_JP = name_JP,
                        Name_VN = name_VN,
                        Name = displayName,
                        MailAddress = (string)userRow["MailAddress"],
                        CellPhone = (string)userRow["CellPhone"],
                        CompanyPhone = (string)userRow["CompanyPhone"],
                        UserPhoto = (bool)userRow["UserPhoto"],
                        Photo = (string)userRow["Photo"],
                        Enabled = (bool)userRow["Enabled"],
                        Belongs = (belongsByUser.ContainsKey(userNo) ? belongsByUser[userNo] : UserBiz.mEmptyBelongs)
                    };
                    // BirthDate and EntranceDate turn DBNull into null. Any other value must be a
                    // DateTime, or the cast throws.
                    if (userRow["BirthDate"] == System.DBNull.Value)
                    {
                        user.BirthDate = null;
                    }
                    else
                    {
                        user.BirthDate = (System.DateTime)userRow["BirthDate"];
                    }
                    if (userRow["EntranceDate"] == System.DBNull.Value)
                    {
                        user.EntranceDate = null;
                    }
                    else
                    {
                        user.EntranceDate = (System.DateTime)userRow["EntranceDate"];
                    }
                    // Enabled decides only the ordering. Disabled users are still returned, after
                    // all enabled ones.
                    if ((bool)userRow["Enabled"])
                    {
                        users.Add(user);
                    }
                    else
                    {
                        disabledUsers.Add(user);
                    }
                    // Recorded after the User is built, so the first row for each UserNo decides
                    // every field of that user.
                    userNoList.Add(userNo);
                }
            }
            // Rows A (enabled), B (disabled), C (enabled) end up as A, C, B.
            if (disabledUsers.Count > 0)
            {
                users.AddRange(disabledUsers);
            }
            // No disk check is made here. Any user with UserPhoto set gets the repository URL,
            // even if the file does not exist.
            WelmeVex.Platform.Repository.RepositoryHelper repositoryHelper = new WelmeVex.Platform.Repository.RepositoryHelper();
            foreach (WelmeVex.Platform.Organization.DataModel.User u in users)
            {
                if (u.UserPhoto)
                {
                    // Same URL shape as the paging method: repository UserPhoto path, slash, file
                    // name, and ModDate ticks, so the URL changes when the user is modified.
                    u.AvatarUrl = repositoryHelper.GetRepositoryWebPath("UserPhoto") + "/" + u.Photo + "?date=" + u.ModDate.Ticks.ToString();
                }
                else
                {
                    u.AvatarUrl = "/Images/Avatar.jpg";
                }
            }
            // Only users from table 0 are returned. Assignments whose UserNo matches no user row
            // stay in belongsByUser and are dropped.
            return users;
        }
    }
}
