/*
 * Builds lists of User models from the user rows returned by UserDac, in two forms: a paged search
 * result wrapped in an Organization with page totals, and the full list of users with an avatar
 * URL set on each. Both methods follow the same path. They read rows, pick the name, department,
 * position and duty text for mUserInfoHelper.LanguageCode with a fallback language, and optionally
 * keep only the first row per UserNo. They put enabled users first and disabled users after them.
 * Whether duplicates are removed comes from ConfigurationBiz.USE_isDeduplication, not from the
 * isDeduplication argument. Every label chosen this way is stored in User.Name, DepartName,
 * PositionName and DutyName, while the raw Name_* columns are also copied unchanged.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Organization.DataAccess;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.Repository;

namespace WelmeVex.Platform.Organization.Business
{
    public partial class UserBiz : Common.BaseBiz
    {
        /// <summary>
        /// 사용자 선택시 사용
        /// </summary>
        /// <param name="alsoDisabled"></param>
        /// <returns></returns>
        public Organization.DataModel.Organization GetAllUsers_ToSearch_Paging(int currentPageIndex, int pagePerCount, string searchText, bool alsoDisabled = false, bool isDeduplication = true)
        {
            // The DAC receives alsoDisabled before searchText, which is a different order from
            // this method's own parameters. The returned DataSet is read as two tables: Tables[0]
            // holds the total match count and Tables[1] holds the rows of the requested page.
            UserDac mUserDac = new UserDac();
            DataSet mDataSet = mUserDac.GetAllUsers_ToSearch_Paging(currentPageIndex, pagePerCount, alsoDisabled, searchText);

            // Enabled users and disabled users are gathered separately so that the disabled ones
            // can be appended after all enabled ones, while each group keeps the row order it had
            // in the data.
            List<User> lstUser = new List<User>();
            List<User> lstRetireUser = new List<User>();


            // These working variables are overwritten on every row. A value is never carried from
            // one row to the next, because every language branch assigns all four display strings.
            string name = "";
            string nameEN = "";
            string nameCN = "";
            string nameJP = "";
            string nameVN = "";
            string departName = "";
            string positionName = "";
            string dutyName = "";

            string sortName = "";

            User mUser = null;

            // Tables[0] must contain at least one row with a "cnt" column. An empty first table
            // would throw an IndexOutOfRangeException here, before any user row is read.
            int totalCnt = Convert.ToInt32(mDataSet.Tables[0].Rows[0]["cnt"]);
            // Page count rounds up. For example, totalCnt 45 with pagePerCount 20 gives 45 / 20 =
            // 2, the remainder 5 is greater than 0, so the result is 3 pages. pagePerCount must
            // not be zero, because the integer division would throw DivideByZeroException.
            int totalPageCount = totalCnt / pagePerCount;
            if (totalCnt % pagePerCount > 0)
                totalPageCount = totalPageCount + 1;
            // When there are no matches, totalCnt 0 gives 0 pages, so the page count is set to the
            // requested page index instead. For example, a request for page 1 with no results
            // reports TotalPageCount 1.
            if (totalPageCount == 0)
                totalPageCount = currentPageIndex;

            // The isDeduplication argument is replaced here by the configured setting. Whatever
            // value a caller passes has no effect on which branch runs below.
            ConfigurationBiz mConfigurationBiz = new ConfigurationBiz(mUserInfoHelper);
            isDeduplication = mConfigurationBiz.USE_isDeduplication;

            if (isDeduplication)
            {
                // Holds the UserNo of every row already turned into a User. It is searched with
                // List.Contains once per row, so the first row seen for each UserNo is the one
                // that is kept.
                List<int> userNoList = new List<int>();

                int userNo = 0;

                // Only the page rows in Tables[1] are read. The count in Tables[0] is independent
                // of how many rows survive deduplication, so TotalCount can be larger than the
                // number of users returned.
                foreach (DataRow dr in mDataSet.Tables[1].Rows)
                {
                    // This is an unboxing cast, so the UserNo column must hold a non-null int. A
                    // DBNull value or any other numeric type would throw InvalidCastException.
                    userNo = (int)dr["UserNo"];

                    // All five name columns are cast directly to string. Each of them must
                    // therefore be non-null in the data, even when it is empty, or the cast
                    // throws.
                    name = (string)dr["Name"];
                    nameEN = (string)dr["Name_EN"];
                    nameCN = (string)dr["Name_CH"];
                    nameJP = (string)dr["Name_JP"];
                    nameVN = (string)dr["Name_VN"];

                    // Korean is the only language whose primary text comes from the unsuffixed
                    // columns, with English as the fallback. For example, if Name is blank and
                    // Name_EN is "Kim", sortName becomes "Kim". A value that is blank or only
                    // whitespace counts as missing.
                    if (mUserInfoHelper.LanguageCode == "KO")
                    {
                        sortName = name;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = nameEN;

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
                    else if (mUserInfoHelper.LanguageCode == "EN")
                    {
                        // For English the _EN column is used first and the unsuffixed column is
                        // the fallback. The same rule is applied to the name, department, position
                        // and duty text.
                        sortName = nameEN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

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
                    else if (mUserInfoHelper.LanguageCode == "CH")
                    {
                        // The language code "CH" selects the _CH columns, and the unsuffixed
                        // columns are the fallback for any value that is blank.
                        sortName = nameCN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

                        departName = (string)dr["DepartName_CH"];
                        if (string.IsNullOrWhiteSpace(departName))
                            departName = (string)dr["DepartName"];

                        positionName = (string)dr["PositionName_CH"];
                        if (string.IsNullOrWhiteSpace(positionName))
                            positionName = (string)dr["PositionName"];

                        dutyName = (string)dr["DutyName_CH"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                            dutyName = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "JP")
                    {
                        // For "JP", the fallback is the unsuffixed column rather than English. For
                        // example, if Name_JP is empty, Name is used even when Name_EN has a
                        // value.
                        sortName = nameJP;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

                        departName = (string)dr["DepartName_JP"];
                        if (string.IsNullOrWhiteSpace(departName))
                            departName = (string)dr["DepartName"];

                        positionName = (string)dr["PositionName_JP"];
                        if (string.IsNullOrWhiteSpace(positionName))
                            positionName = (string)dr["PositionName"];

                        dutyName = (string)dr["DutyName_JP"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                            dutyName = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "VN")
                    {
                        // "VN" follows the same pattern, with the _VN columns first and the
                        // unsuffixed columns as the fallback.
                        sortName = nameVN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

                        departName = (string)dr["DepartName_VN"];
                        if (string.IsNullOrWhiteSpace(departName))
                            departName = (string)dr["DepartName"];

                        positionName = (string)dr["PositionName_VN"];
                        if (string.IsNullOrWhiteSpace(positionName))
                            positionName = (string)dr["PositionName"];

                        dutyName = (string)dr["DutyName_VN"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                            dutyName = (string)dr["DutyName"];
                    }
                    else
                    {
                        // Any other language code, such as "FR", is handled exactly like "EN". It
                        // uses the _EN columns first and falls back to the unsuffixed columns.
                        sortName = nameEN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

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

                    // The language fallback above has already run for every row, but only the
                    // first row for each UserNo produces a User. Later rows with the same UserNo
                    // are dropped, together with their department, position and duty values.
                    if (!userNoList.Contains(userNo))
                    {
                        // Name holds the label chosen for the current language, while Name_Default
                        // keeps the raw unsuffixed Name column. ExtensionNumber is read only when
                        // the result set contains that column, and is otherwise set to the empty
                        // string. BirthDate is assigned without a cast, so the raw column value,
                        // including DBNull, reaches the model.
                        mUser = new User
                        {
                            UserNo = (int)dr["UserNo"],
                            ModUserNo = (int)dr["ModUserNo"],
                            ModDate = (DateTime)dr["ModDate"],
                            UserID = (string)dr["UserID"],
                            Name_Default = name,
                            Name_EN = nameEN,
                            Name_CH = nameCN,
                            Name_JP = nameJP,
                            Name_VN = nameVN,
                            Name = sortName,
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
                            DutySortNo = (int)dr["DutySortNo"],

                            BirthDate = dr["BirthDate"],
                        };

                        // The Enabled column decides which list the user joins. For example, rows
                        // A (enabled), B (disabled) and C (enabled) end up in the order A, C, B
                        // after the merge below.
                        if ((bool)dr["Enabled"])
                            lstUser.Add(mUser);
                        else
                            lstRetireUser.Add(mUser);

                        // The UserNo is recorded only after the User has been added. This makes
                        // the Contains check skip every later row for the same user, whether that
                        // user is enabled or disabled.
                        userNoList.Add(userNo);
                    }
                }
            }
            else
            {
                // Without deduplication, every row becomes its own User. A UserNo that appears in
                // several rows therefore appears several times in the result, each copy with that
                // row's department, position and duty.
                foreach (DataRow dr in mDataSet.Tables[1].Rows)
                {
                    name = (string)dr["Name"];
                    nameEN = (string)dr["Name_EN"];
                    nameCN = (string)dr["Name_CH"];
                    nameJP = (string)dr["Name_JP"];
                    nameVN = (string)dr["Name_VN"];

                    if (mUserInfoHelper.LanguageCode == "KO")
                    {
                        sortName = name;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = nameEN;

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
                    else if (mUserInfoHelper.LanguageCode == "EN")
                    {
                        sortName = nameEN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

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
                    else if (mUserInfoHelper.LanguageCode == "CH")
                    {
                        sortName = nameCN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

                        departName = (string)dr["DepartName_CH"];
                        if (string.IsNullOrWhiteSpace(departName))
                            departName = (string)dr["DepartName"];

                        positionName = (string)dr["PositionName_CH"];
                        if (string.IsNullOrWhiteSpace(positionName))
                            positionName = (string)dr["PositionName"];

                        dutyName = (string)dr["DutyName_CH"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                            dutyName = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "JP")
                    {
                        sortName = nameJP;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

                        departName = (string)dr["DepartName_JP"];
                        if (string.IsNullOrWhiteSpace(departName))
                            departName = (string)dr["DepartName"];

                        positionName = (string)dr["PositionName_JP"];
                        if (string.IsNullOrWhiteSpace(positionName))
                            positionName = (string)dr["PositionName"];

                        dutyName = (string)dr["DutyName_JP"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                            dutyName = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "VN")
                    {
                        sortName = nameVN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

                        departName = (string)dr["DepartName_VN"];
                        if (string.IsNullOrWhiteSpace(departName))
                            departName = (string)dr["DepartName"];

                        positionName = (string)dr["PositionName_VN"];
                        if (string.IsNullOrWhiteSpace(positionName))
                            positionName = (string)dr["PositionName"];

                        dutyName = (string)dr["DutyName_VN"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                            dutyName = (string)dr["DutyName"];
                    }
                    else
                    {
                        sortName = nameEN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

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


                    // This initializer does not set ExtensionNumber, so users built in this branch
                    // keep the default value that the User type gives that property.
                    mUser = new User
                    {
                        UserNo = (int)dr["UserNo"],
                        ModUserNo = (int)dr["ModUserNo"],
                        ModDate = (DateTime)dr["ModDate"],
                        UserID = (string)dr["UserID"],
                        Name_Default = name,
                        Name_EN = nameEN,
                        Name_CH = nameCN,
                        Name_JP = nameJP,
                        Name_VN = nameVN,
                        Name = sortName,
                        MailAddress = (string)dr["MailAddress"],
                        CellPhone = (string)dr["CellPhone"],
                        CompanyPhone = (string)dr["CompanyPhone"],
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
                        DutySortNo = (int)dr["DutySortNo"],

                        BirthDate = dr["BirthDate"],
                    };

                    // Rows are split into enabled and disabled users by the same rule as in the
                    // deduplicating branch.
                    if ((bool)dr["Enabled"])
                        lstUser.Add(mUser);
                    else
                        lstRetireUser.Add(mUser);
                }
            }

            // Disabled users are appended after all enabled users, so the combined list never
            // places an enabled user after a disabled one.
            if (lstRetireUser.Count > 0)
                lstUser.AddRange(lstRetireUser);

            // The result is wrapped in an Organization so that the page metadata travels together
            // with the user list.
            Organization.DataModel.Organization mOrg = new Organization.DataModel.Organization();

            mOrg.User = lstUser;
            mOrg.TotalCount = totalCnt;
            mOrg.TotalPageCount = totalPageCount;
            // The requested page index is echoed back unchanged. It is not checked against
            // TotalPageCount, so a page number past the end returns an empty User list with the
            // computed totals.
            mOrg.CurrentPageIndex = currentPageIndex;

            return mOrg;
        }


        /// <summary>
        /// GW 관리자메뉴 -> 조직도 및 사용자관리에서 조직 도형 우클릭시 하위 조직 및 사용자 LIST조회
        /// 일반 사용자 선택시에도 사용
        /// 기간계 시스템 인사정보, 급여명세서, 급여단가통보 등 조직도에 사용 
        /// Public User (공개사용자) 사용
        /// </summary>
        /// <param name="alsoDisabled"></param>
        /// <returns></returns>
        public List<User> GetAllUsers(bool alsoDisabled = false, bool isDeduplication = true)
        {
            // GetAllUsers reads a single table rather than a paged DataSet, so no count table is
            // involved. The alsoDisabled flag is passed on to the DAC.
            UserDac mUserDac = new UserDac();
            DataTable mDataTable = mUserDac.GetAllUsers(alsoDisabled);  // 사원 + 겸직조회

            // 퇴직자( isEnabled = 0 ) 정렬순서
            List<User> lstUser = new List<User>();
            // Disabled users are collected here and appended after the enabled users once the loop
            // finishes.
            List<User> lstRetireUser = new List<User>();    // 퇴직자

            string name = "";
            string nameEN = "";
            string nameCN = "";
            string nameJP = "";
            string nameVN = "";
            string departName = "";
            string positionName = "";
            string dutyName = "";

            string sortName = "";

            // shortName is assigned only when the table has a ShortName column. Column presence is
            // a property of the whole table, so when the column is absent every user keeps the
            // empty string set here.
            string shortName = "";

            User mUser = null;

            // As in the paged method, the configured USE_isDeduplication value replaces the
            // caller's argument before the branch below is chosen.
            ConfigurationBiz mConfigurationBiz = new ConfigurationBiz(mUserInfoHelper);
            isDeduplication = mConfigurationBiz.USE_isDeduplication;

            if (isDeduplication)
            {
                List<int> userNoList = new List<int>();

                int userNo = 0;

                // Each row goes through the same language fallback as in the paged method. The
                // difference is that this loop also carries ShortName and BirthDateType into the
                // model.
                foreach (DataRow dr in mDataTable.Rows)
                {
                    userNo = (int)dr["UserNo"];

                    name = (string)dr["Name"];
                    nameEN = (string)dr["Name_EN"];
                    nameCN = (string)dr["Name_CH"];
                    nameJP = (string)dr["Name_JP"];
                    nameVN = (string)dr["Name_VN"];
                    // ShortName is cast directly to string. When the column exists, its values
                    // must therefore be non-null.
                    if (dr.Table.Columns.Contains("ShortName"))
                        shortName = (string)dr["ShortName"];


                    // Korean uses the unsuffixed columns first and falls back to English,
                    // following the same rules as GetAllUsers_ToSearch_Paging.
                    if (mUserInfoHelper.LanguageCode == "KO")
                    {
                        sortName = name;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = nameEN;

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
                    else if (mUserInfoHelper.LanguageCode == "EN")
                    {
                        sortName = nameEN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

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
                    else if (mUserInfoHelper.LanguageCode == "CH")
                    {
                        sortName = nameCN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

                        departName = (string)dr["DepartName_CH"];
                        if (string.IsNullOrWhiteSpace(departName))
                            departName = (string)dr["DepartName"];

                        positionName = (string)dr["PositionName_CH"];
                        if (string.IsNullOrWhiteSpace(positionName))
                            positionName = (string)dr["PositionName"];

                        dutyName = (string)dr["DutyName_CH"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                            dutyName = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "JP")
                    {
                        sortName = nameJP;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

                        departName = (string)dr["DepartName_JP"];
                        if (string.IsNullOrWhiteSpace(departName))
                            departName = (string)dr["DepartName"];

                        positionName = (string)dr["PositionName_JP"];
                        if (string.IsNullOrWhiteSpace(positionName))
                            positionName = (string)dr["PositionName"];

                        dutyName = (string)dr["DutyName_JP"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                            dutyName = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "VN")
                    {
                        sortName = nameVN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

                        departName = (string)dr["DepartName_VN"];
                        if (string.IsNullOrWhiteSpace(departName))
                            departName = (string)dr["DepartName"];

                        positionName = (string)dr["PositionName_VN"];
                        if (string.IsNullOrWhiteSpace(positionName))
                            positionName = (string)dr["PositionName"];

                        dutyName = (string)dr["DutyName_VN"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                            dutyName = (string)dr["DutyName"];
                    }
                    else
                    {
                        sortName = nameEN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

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

                    // Only the first row per UserNo becomes a User. Any later row for that user,
                    // including one with a different department, is skipped.
                    if (!userNoList.Contains(userNo))
                    {
                        // BirthDateType is unboxed as int, so the column must exist in every table
                        // this method reads and must be non-null. ExtensionNumber falls back to
                        // the empty string when its column is absent.
                        mUser = new User
                        {
                            UserNo = (int)dr["UserNo"],
                            ModUserNo = (int)dr["ModUserNo"],
                            ModDate = (DateTime)dr["ModDate"],
                            UserID = (string)dr["UserID"],
                            Name_Default = name,
                            Name_EN = nameEN,
                            Name_CH = nameCN,
                            Name_JP = nameJP,
                            Name_VN = nameVN,
                            Name = sortName,
                            MailAddress = (string)dr["MailAddress"],
                            CellPhone = (string)dr["CellPhone"],
                            CompanyPhone = (string)dr["CompanyPhone"],
                            ExtensionNumber = dr.Table.Columns.Contains("ExtensionNumber") ? (string)dr["ExtensionNumber"] : "",
                            UserPhoto = (bool)dr["UserPhoto"],
                            Photo = (string)dr["Photo"],
                            Enabled = (bool)dr["Enabled"],

                            DepartNo = (int)dr["DepartNo"],
                            DepartName = departName,
                            ShortName = shortName,
                            DepartSortNo = (int)dr["DepartSortNo"],

                            PositionNo = (int)dr["PositionNo"],
                            PositionName = positionName,
                            PositionSortNo = (int)dr["PositionSortNo"],

                            DutyNo = (int)dr["DutyNo"],
                            DutyName = dutyName,
                            DutySortNo = (int)dr["DutySortNo"],

                            BirthDate = dr["BirthDate"],
                            BirthDateType = (int)dr["BirthDateType"],
                        };

                        // Enabled users go into lstUser in row order, and disabled users go into
                        // lstRetireUser.
                        if ((bool)dr["Enabled"])
                            lstUser.Add(mUser);
                        else
                            lstRetireUser.Add(mUser);

                        // The UserNo is recorded after the user has been added, so every later row
                        // with this UserNo is ignored.
                        userNoList.Add(userNo);
                    }
                }
            }
            else
            {
                // Without deduplication, each row becomes a separate User, even when several rows
                // share a UserNo.
                foreach (DataRow dr in mDataTable.Rows)
                {
                    name = (string)dr["Name"];
                    nameEN = (string)dr["Name_EN"];
                    nameCN = (string)dr["Name_CH"];
                    nameJP = (string)dr["Name_JP"];
                    nameVN = (string)dr["Name_VN"];
                    // The same ShortName column check is used here as in the deduplicating branch.
                    if (dr.Table.Columns.Contains("ShortName"))
                        shortName = (string)dr["ShortName"];


                    if (mUserInfoHelper.LanguageCode == "KO")
                    {
                        sortName = name;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = nameEN;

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
                    else if (mUserInfoHelper.LanguageCode == "EN")
                    {
                        sortName = nameEN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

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
                    else if (mUserInfoHelper.LanguageCode == "CH")
                    {
                        sortName = nameCN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

                        departName = (string)dr["DepartName_CH"];
                        if (string.IsNullOrWhiteSpace(departName))
                            departName = (string)dr["DepartName"];

                        positionName = (string)dr["PositionName_CH"];
                        if (string.IsNullOrWhiteSpace(positionName))
                            positionName = (string)dr["PositionName"];

                        dutyName = (string)dr["DutyName_CH"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                            dutyName = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "JP")
                    {
                        sortName = nameJP;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

                        departName = (string)dr["DepartName_JP"];
                        if (string.IsNullOrWhiteSpace(departName))
                            departName = (string)dr["DepartName"];

                        positionName = (string)dr["PositionName_JP"];
                        if (string.IsNullOrWhiteSpace(positionName))
                            positionName = (string)dr["PositionName"];

                        dutyName = (string)dr["DutyName_JP"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                            dutyName = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "VN")
                    {
                        sortName = nameVN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

                        departName = (string)dr["DepartName_VN"];
                        if (string.IsNullOrWhiteSpace(departName))
                            departName = (string)dr["DepartName"];

                        positionName = (string)dr["PositionName_VN"];
                        if (string.IsNullOrWhiteSpace(positionName))
                            positionName = (string)dr["PositionName"];

                        dutyName = (string)dr["DutyName_VN"];
                        if (string.IsNullOrWhiteSpace(dutyName))
                            dutyName = (string)dr["DutyName"];
                    }
                    else
                    {
                        sortName = nameEN;
                        if (string.IsNullOrWhiteSpace(sortName))
                            sortName = name;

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


                    // This initializer sets the same fields as the deduplicating branch, including
                    // ExtensionNumber, ShortName and BirthDateType.
                    mUser = new User
                    {
                        UserNo = (int)dr["UserNo"],
                        ModUserNo = (int)dr["ModUserNo"],
                        ModDate = (DateTime)dr["ModDate"],
                        UserID = (string)dr["UserID"],
                        Name_Default = name,
                        Name_EN = nameEN,
                        Name_CH = nameCN,
                        Name_JP = nameJP,
                        Name_VN = nameVN,
                        Name = sortName,
                        MailAddress = (string)dr["MailAddress"],
                        CellPhone = (string)dr["CellPhone"],
                        CompanyPhone = (string)dr["CompanyPhone"],
                        ExtensionNumber = dr.Table.Columns.Contains("ExtensionNumber") ? (string)dr["ExtensionNumber"] : "",
                        UserPhoto = (bool)dr["UserPhoto"],
                        Photo = (string)dr["Photo"],
                        Enabled = (bool)dr["Enabled"],

                        DepartNo = (int)dr["DepartNo"],
                        DepartName = departName,
                        ShortName = shortName,
                        DepartSortNo = (int)dr["DepartSortNo"],

                        PositionNo = (int)dr["PositionNo"],
                        PositionName = positionName,
                        PositionSortNo = (int)dr["PositionSortNo"],

                        DutyNo = (int)dr["DutyNo"],
                        DutyName = dutyName,
                        DutySortNo = (int)dr["DutySortNo"],

                        BirthDate = dr["BirthDate"],
                        BirthDateType = (int)dr["BirthDateType"],
                    };

                    // Rows are split into enabled and disabled users by the same rule as in the
                    // deduplicating branch.
                    if ((bool)dr["Enabled"])
                        lstUser.Add(mUser);
                    else
                        lstRetireUser.Add(mUser);
                }
            }

            // After this merge, lstUser holds every user, with disabled users at the end. The
            // avatar loop below therefore covers disabled users as well.
            if (lstRetireUser.Count > 0)
                lstUser.AddRange(lstRetireUser);    // 퇴직자 리스트를 맨 뒤로 보냄


            // The server object is used only for MapPath, which turns the web-relative photo path
            // into a file-system path so that the file can be checked on disk.
            HttpServerUtility server = HttpServerUtility.GetCurrent();
            RepositoryHelper mRepositoryHelper = new RepositoryHelper();
            foreach (User user in lstUser)
            {
                // A user whose UserPhoto is false never has a file check. Such a user always gets
                // the default avatar image.
                if (user.UserPhoto)
                {
                    // The web path is built from the "UserPhoto" repository location and the
                    // user's Photo file name, joined with "/".
                    string relativeImgPath = mRepositoryHelper.GetRepositoryWebPath("UserPhoto") + "/" + user.Photo;
                    // If the photo file is missing on disk, the default avatar is used. Otherwise
                    // the URL gets ModDate.Ticks as a query value, so the URL changes whenever
                    // ModDate changes and a browser fetches the image again instead of reusing an
                    // old copy.
                    if (!File.Exists(server.MapPath(relativeImgPath)))
                        user.AvatarUrl = "/Images/Avatar.jpg";
                    else
                        user.AvatarUrl = relativeImgPath + "?date=" + user.ModDate.Ticks.ToString();
                }
                else
                {
                    // The default avatar path is set here for users flagged as having no photo.
                    user.AvatarUrl = "/Images/Avatar.jpg";
                }
            }


            // The returned list has every entry's AvatarUrl filled in, holds enabled users first,
            // and contains one entry per UserNo only when deduplication is configured on.
            return lstUser;
        }


    }
}
