/*
 * Builds lists of User objects from rows that UserDac returns, either for a department or for a
 * position, each in a plain form and a paged form. Every row is turned into one User. Display
 * names for the user, department, position and duty are picked by the current LanguageCode,
 * falling back to a second column when the first is blank. A second pass over the finished list
 * sets AvatarUrl to a photo-repository path or to a default image. The department methods put
 * enabled users before disabled ones, and the paged methods also wrap the page's users with totals
 * read from the first table of a DataSet.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Organization.DataAccess;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.Repository;

namespace WelmeVex.Platform.Organization.Business
{
    /// <summary>
    /// 사용자 정보에 관련된 처리의 접점 역할을 한다.
    /// </summary>
    public partial class UserBiz : BaseBiz 
    {
        /// <summary>
        /// 부서별 사용자List 및 사용자 프로필 사진 Url을 가져온다.
        /// </summary>        
        /// <param name="departNo">부서No</param>
        /// <param name="alsoDisabled">사용정지도 포함할 경우 True, 아닐 경우 False</param>        
        public List<User> GetUsersOfDepartmentAndIncludeChild(int departNo, bool alsoDisabled = false) 
        {
            // The DAC applies departNo and alsoDisabled. This method filters nothing itself, so
            // every row in the returned table becomes a User.
            DataTable table = new UserDac().GetUsersOfDepartmentAndIncludeChild(departNo, alsoDisabled);

            // Enabled and disabled users are collected in separate lists so that, after the loop,
            // the disabled ones can be appended behind all enabled ones while each group keeps the
            // table's row order.
            List<User> lstUser = new List<User>();
            List<User> lstDisabledUser = new List<User>();

            // The five raw name columns are held per row for two uses: choosing the display name,
            // and being copied unchanged into Name_Default and the per-language Name_* properties
            // of the User.
            string userName = "";
            string userName_EN = "";
            string userName_CH = "";
            string userName_JP = "";
            string userName_VN = "";

            //화면에서 현재 언어설정에 따른 사용자이름을 나타낸다.
            string strUserName = "";
            // These hold the chosen display texts. Every branch of the language test below assigns
            // all four on every row, so no value carries over from the previous row.
            string strDepartName = "";
            string strPositionName = "";
            string strDutyName = "";
            User user = null;

            // Every column read in this loop is a direct cast, so a DBNull in any of them (for
            // example an empty Name_VN stored as null) throws InvalidCastException and ends the
            // whole call. The query must return non-null values for all of these columns.
            foreach (DataRow dr in table.Rows) 
            {
                // Name is the default-language column. It is stored as Name_Default, is the first
                // choice for KO, and is the fallback for every other language code.
                userName = (string) dr["Name"];
                userName_EN = (string) dr["Name_EN"];
                userName_CH = (string) dr["Name_CH"];
                userName_JP = (string) dr["Name_JP"];
                userName_VN = (string) dr["Name_VN"];

                // LanguageCode is compared with ordinal, case-sensitive ==. A value such as "ko",
                // or any code not listed here, matches none of the named branches and ends in the
                // final else, which behaves exactly like EN.
                if(mUserInfoHelper.LanguageCode == "KO") 
                {
                    // For KO the default columns (Name, DepartName, PositionName, DutyName) come
                    // first and the _EN columns are the fallback. Every other branch is the
                    // reverse: its own suffixed column first, the default column second.
                    strUserName = userName;
                    // Only one fallback step is taken. If both columns are blank, the fallback
                    // value is kept as it is. Example: Name " " and Name_EN "X" gives "X"; Name "
                    // " and Name_EN "" gives "".
                    if(string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName_EN;

                    // Department, position and duty names each follow the same first-choice and
                    // fallback pattern as the user name, and each is decided on its own. One row
                    // can therefore mix languages, for example a default-column user name with an
                    // _EN department name.
                    strDepartName = (string) dr["DepartName"];
                    if(string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string) dr["DepartName_EN"];

                    strPositionName = (string) dr["PositionName"];
                    if(string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string) dr["PositionName_EN"];

                    strDutyName = (string) dr["DutyName"];
                    if(string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string) dr["DutyName_EN"];
                }
                else if(mUserInfoHelper.LanguageCode == "EN") 
                {
                    // EN reads the _EN columns first and falls back to the default columns, not to
                    // any other language.
                    strUserName = userName_EN;
                    if(string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string) dr["DepartName_EN"];
                    if(string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string) dr["DepartName"];

                    strPositionName = (string) dr["PositionName_EN"];
                    if(string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string) dr["PositionName"];

                    strDutyName = (string) dr["DutyName_EN"];
                    if(string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string) dr["DutyName"];
                }
                else if(mUserInfoHelper.LanguageCode == "CH") 
                {
                    // CH reads the _CH columns and falls back to the default columns. Like JP and
                    // VN, it never falls back to _EN, even when _EN has a value.
                    strUserName = userName_CH;
                    if(string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string) dr["DepartName_CH"];
                    if(string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string) dr["DepartName"];

                    strPositionName = (string) dr["PositionName_CH"];
                    if(string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string) dr["PositionName"];

                    strDutyName = (string) dr["DutyName_CH"];
                    if(string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string) dr["DutyName"];
                }
                else if(mUserInfoHelper.LanguageCode == "JP") 
                {
                    // JP mirrors CH with the _JP columns: own column first, default column as the
                    // only fallback.
                    strUserName = userName_JP;
                    if(string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string) dr["DepartName_JP"];
                    if(string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string) dr["DepartName"];

                    strPositionName = (string) dr["PositionName_JP"];
                    if(string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string) dr["PositionName"];

                    strDutyName = (string) dr["DutyName_JP"];
                    if(string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string) dr["DutyName"];
                }
                else if(mUserInfoHelper.LanguageCode == "VN") 
                {
                    // VN mirrors CH with the _VN columns: own column first, default column as the
                    // only fallback.
                    strUserName = userName_VN;
                    if(string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string) dr["DepartName_VN"];
                    if(string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string) dr["DepartName"];

                    strPositionName = (string) dr["PositionName_VN"];
                    if(string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string) dr["PositionName"];

                    strDutyName = (string) dr["DutyName_VN"];
                    if(string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string) dr["DutyName"];
                }
                else
                {
                    // Any code that matched no branch above uses the same columns and fallbacks as
                    // EN.
                    strUserName = userName_EN;
                    if(string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string) dr["DepartName_EN"];
                    if(string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string) dr["DepartName"];

                    strPositionName = (string) dr["PositionName_EN"];
                    if(string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string) dr["PositionName"];

                    strDutyName = (string) dr["DutyName_EN"];
                    if(string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string) dr["DutyName"];
                }

                // Name holds the resolved display text, while Name_Default and Name_EN through
                // Name_VN keep the raw column values, so both travel with the User.
                // ExtensionNumber is not set here, unlike in the paged methods.
                user = new User
                {
                    UserNo = (int)dr["UserNo"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModDate = (System.DateTime)dr["ModDate"],
                    UserID = (string)dr["UserID"],
                    Name_Default = userName,
                    Name_EN = userName_EN,
                    Name_CH = userName_CH,
                    Name_JP = userName_JP,
                    Name_VN = userName_VN,
                    Name = strUserName,
                    MailAddress = (string)dr["MailAddress"],
                    CellPhone = (string)dr["CellPhone"],
                    CompanyPhone = (string)dr["CompanyPhone"],
                    UserPhoto = (bool)dr["UserPhoto"],
                    Photo = (string)dr["Photo"],
                    Enabled = (bool)dr["Enabled"],
                    DepartNo = (int)dr["DepartNo"],
                    DepartName = strDepartName,
                    DepartSortNo = (int)dr["DepartSortNo"],
                    PositionNo = (int)dr["PositionNo"],
                    PositionName = strPositionName,
                    PositionSortNo = (int)dr["PositionSortNo"],
                    DutyNo = (int)dr["DutyNo"],
                    DutyName = strDutyName,
                    DutySortNo = (int)dr["DutySortNo"]
                };

                // The row's own Enabled column decides the group. Whether any disabled rows arrive
                // at all depends on what the DAC returns for alsoDisabled.
                if ((bool) dr["Enabled"]) 
                {
                    lstUser.Add(user);
                }
                else 
                {
                    lstDisabledUser.Add(user);
                }
            }

            // Appending after the loop yields all enabled users in row order, then all disabled
            // users in row order. Example: rows A (enabled), B (disabled), C (enabled) come back
            // as A, C, B. The Count test only skips an AddRange that would add nothing.
            if (lstDisabledUser.Count > 0) 
            {
                lstUser.AddRange(lstDisabledUser);
            }

            // The avatar pass runs after ordering and changes the User objects already in lstUser
            // in place, so every entry of the returned list carries an AvatarUrl.
            HttpServerUtility current = HttpServerUtility.GetCurrent();
            // One RepositoryHelper serves the whole loop. GetRepositoryWebPath is still called
            // again for each user that has a photo.
            RepositoryHelper repositoryhelper = new RepositoryHelper();
            foreach (User userItem in lstUser)
            {
                // When UserPhoto is false, no file is checked and the default avatar is used
                // directly.
                if (userItem.UserPhoto)
                { 
                    // The web path is the repository root for "UserPhoto", a slash, and the Photo
                    // column exactly as stored.
                    string repositoryWebPath = repositoryhelper.GetRepositoryWebPath("UserPhoto") + "/" + userItem.Photo;

                    // MapPath turns the web path into a physical path so File.Exists can check the
                    // disk. A user flagged as having a photo but with no file on disk still gets
                    // the default image.
                    if (!File.Exists(current.MapPath(repositoryWebPath)))
                    {
                        userItem.AvatarUrl = "/Images/Avatar.jpg";
                    }
                    else
                    {
                        // ModDate.Ticks is appended as a query value, so the URL text changes
                        // whenever ModDate changes while the file path stays the same. Example: a
                        // ModDate whose Ticks is N gives ".../<Photo>?date=N".
                        userItem.AvatarUrl = repositoryWebPath + "?date=" + userItem.ModDate.Ticks;
                    }
                }
                else
                {
                    userItem.AvatarUrl = "/Images/Avatar.jpg";
                }
            }

            // The list is never null. It is empty when the table has no rows.
            return lstUser;
        }

        /// <summary>
        /// 부서별 사용자List 및 사용자 프로필 사진 Url을 가져올 때, Paging정보도 같이 가져온다. 
        /// </summary>  
        /// <param name="currentPageIndex">현재Page Index</param>
        /// <param name="pagePerCount">Page마다 나오는 Item개수</param>      
        /// <param name="departNo">부서No</param>
        /// <param name="alsoDisabled">사용정지도 포함할 경우 True, 아닐 경우 False</param>
        public DataModel.Organization GetUsersOfDepartmentAndIncludeChild_Paging(int currentPageIndex, int pagePerCount, int departNo, bool alsoDisabled = false)
        {
            // The DataSet must hold two tables: Tables[0], whose first cell is the total row
            // count, and Tables[1], with the rows of the requested page. The DAC does the paging,
            // so this method never skips or slices rows itself.
            DataSet dsResult = new UserDac().GetUsersOfDepartmentAndIncludeChild_Paging(currentPageIndex, pagePerCount, departNo, alsoDisabled);

            // The enabled/disabled split works as in the non-paged department method, but only
            // within the rows of this one page.
            List<User> lstUser = new List<User>();
            List<User> lstDisabledUser = new List<User>();

            string userName = "";
            string userName_EN = "";
            string userName_CH = "";
            string userName_JP = "";
            string userName_VN = "";

            //화면에서 현재 언어설정에 따른 사용자이름을 나타낸다.
            string strUserName = "";
            string strDepartName = "";
            string strPositionName = "";
            string strDutyName = "";
            User user = null;

            //전체 데이터 건수
            int totalCount = System.Convert.ToInt32(dsResult.Tables[0].Rows[0][0]);
            //전체 페이지 수
            int totalPageCount = totalCount / pagePerCount;
            // The page count is totalCount / pagePerCount rounded up: integer division, plus one
            // when there is a remainder. Example: 23 rows at 10 per page gives 2 with remainder 3,
            // so 3 pages; 20 rows gives exactly 2. A pagePerCount of 0 throws
            // DivideByZeroException in the division above, and a DBNull total makes
            // Convert.ToInt32 throw InvalidCastException.
            if (totalCount % pagePerCount > 0) totalPageCount++;

            // With no matching rows, totalCount is 0 and so is the page count, which is then
            // replaced by currentPageIndex. Example: totalCount 0 and currentPageIndex 1 give
            // TotalPageCount 1.
            if (totalPageCount == 0) totalPageCount = currentPageIndex;

            // lstResult records the UserNos already turned into a User, so a user appearing in
            // several rows of this page yields a single entry. The first such row supplies every
            // field.
            List<int> lstResult = new List<int>();
            int userNo = 0;

            foreach (DataRow dr in dsResult.Tables[1].Rows)
            {
                // UserNo is read before the language logic because the duplicate check below needs
                // it. The name resolution still runs for duplicate rows, but its results are
                // discarded for them.
                userNo = (int)dr["UserNo"];

                userName = (string)dr["Name"];
                userName_EN = (string)dr["Name_EN"];
                userName_CH = (string)dr["Name_CH"];
                userName_JP = (string)dr["Name_JP"];
                userName_VN = (string)dr["Name_VN"];

                // Same language selection and single-step fallback as in
                // GetUsersOfDepartmentAndIncludeChild: KO prefers the default columns, every other
                // code prefers its own suffix, and unmatched codes act as EN.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    strUserName = userName;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName_EN;

                    strDepartName = (string)dr["DepartName"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName_EN"];

                    strPositionName = (string)dr["PositionName"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName_EN"];

                    strDutyName = (string)dr["DutyName"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName_EN"];
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    strUserName = userName_EN;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    strUserName = userName_CH;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_CH"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_CH"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_CH"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    strUserName = userName_JP;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_JP"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_JP"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_JP"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    strUserName = userName_VN;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_VN"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_VN"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_VN"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }
                else
                {
                    strUserName = userName_EN;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }

                // Only the first row for each UserNo passes. Later rows for the same user are
                // skipped entirely, including their Enabled value and their department, position
                // and duty.
                if (!lstResult.Contains(userNo))
                {
                    // Unlike the non-paged version, this one also fills ExtensionNumber.
                    user = new User
                    {
                        UserNo = (int)dr["UserNo"],
                        ModUserNo = (int)dr["ModUserNo"],
                        ModDate = (System.DateTime)dr["ModDate"],
                        UserID = (string)dr["UserID"],
                        Name_Default = userName,
                        Name_EN = userName_EN,
                        Name_CH = userName_CH,
                        Name_JP = userName_JP,
                        Name_VN = userName_VN,
                        Name = strUserName,
                        MailAddress = (string)dr["MailAddress"],
                        CellPhone = (string)dr["CellPhone"],
                        CompanyPhone = (string)dr["CompanyPhone"],
                        ExtensionNumber = dr.Table.Columns.Contains("ExtensionNumber") == true ? (string)dr["ExtensionNumber"] : "",
                        UserPhoto = (bool)dr["UserPhoto"],
                        Photo = (string)dr["Photo"],
                        Enabled = (bool)dr["Enabled"],
                        DepartNo = (int)dr["DepartNo"],
                        DepartName = strDepartName,
                        DepartSortNo = (int)dr["DepartSortNo"],
                        PositionNo = (int)dr["PositionNo"],
                        PositionName = strPositionName,
                        PositionSortNo = (int)dr["PositionSortNo"],
                        DutyNo = (int)dr["DutyNo"],
                        DutyName = strDutyName,
                        DutySortNo = (int)dr["DutySortNo"]
                    };

                    // Grouping happens only for the first row of each user, so that row's Enabled
                    // value decides where the user lands.
                    if ((bool)dr["Enabled"])
                    {
                        lstUser.Add(user);
                    }
                    else
                    {
                        lstDisabledUser.Add(user);
                    }

                    // Recording the UserNo right after the User is built keeps the duplicate check
                    // in step with the users already placed in either list.
                    lstResult.Add(userNo);
                }
            }

            // Disabled users move to the end of this page only. A disabled user on page 1 still
            // comes before the enabled users of page 2, because each call orders just the rows of
            // its own page.
            if (lstDisabledUser.Count > 0)
            {
                lstUser.AddRange(lstDisabledUser);
            }

            // Avatar URLs are resolved as in the non-paged method, after duplicates are merged, so
            // each distinct user's file is checked once.
            HttpServerUtility current = HttpServerUtility.GetCurrent();
            RepositoryHelper repositoryhelper = new RepositoryHelper();
            foreach (User userItem in lstUser)
            {
                if (userItem.UserPhoto)
                {
                    string repositoryWebPath = repositoryhelper.GetRepositoryWebPath("UserPhoto") + "/" + userItem.Photo;

                    if (!File.Exists(current.MapPath(repositoryWebPath)))
                    {
                        userItem.AvatarUrl = "/Images/Avatar.jpg";
                    }
                    else
                    {
                        userItem.AvatarUrl = repositoryWebPath + "?date=" + userItem.ModDate.Ticks;
                    }
                }
                else
                {
                    userItem.AvatarUrl = "/Images/Avatar.jpg";
                }
            }

            // TotalCount is the DAC's figure from Tables[0] and can differ from lstUser.Count,
            // since duplicates on the page are merged. CurrentPageIndex is passed back unchanged
            // and is not compared with TotalPageCount.
            DataModel.Organization organization = new DataModel.Organization
            {
                User = lstUser,
                TotalCount = totalCount,
                TotalPageCount = totalPageCount,
                CurrentPageIndex = currentPageIndex
            };

            return organization;
        }

        /// <summary>
        /// 직책별 사용자List 및 사용자 프로필 사진 Url을 가져온다.
        /// </summary>
        /// <param name="positionNo">직책No</param> 
        /// <param name="alsoDisabled">사용정지도 포함할 경우 True, 아닐 경우 False</param>   
        public List<User> GetUsersByPosition(int positionNo, bool alsoDisabled = false)
        {
            // Unlike the department methods, rows keep the DAC's order with no enabled/disabled
            // split and no duplicate check, so each row yields its own User.
            DataTable table = new UserDac().GetUsersByPosition(positionNo, alsoDisabled);

            List<User> lstUser = new List<User>();

            string userName = "";
            string userName_EN = "";
            string userName_CH = "";
            string userName_JP = "";
            string userName_VN = "";

            //화면에서 현재 언어설정에 따른 사용자이름을 나타낸다.
            string strUserName = "";
            string strDepartName = "";
            string strPositionName = "";
            string strDutyName = "";

            // Columns, casts and language fallbacks match the department methods. A DBNull in any
            // cast column throws InvalidCastException and ends the call.
            foreach (DataRow dr in table.Rows)
            {
                userName = (string)dr["Name"];
                userName_EN = (string)dr["Name_EN"];
                userName_CH = (string)dr["Name_CH"];
                userName_JP = (string)dr["Name_JP"];
                userName_VN = (string)dr["Name_VN"];

                // KO prefers the default columns with _EN as fallback. The other named codes
                // prefer their own suffix with the default column as fallback.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    strUserName = userName;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName_EN;

                    strDepartName = (string)dr["DepartName"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName_EN"];

                    strPositionName = (string)dr["PositionName"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName_EN"];

                    strDutyName = (string)dr["DutyName"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName_EN"];
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    strUserName = userName_EN;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    strUserName = userName_CH;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_CH"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_CH"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_CH"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    strUserName = userName_JP;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_JP"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_JP"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_JP"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    strUserName = userName_VN;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_VN"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_VN"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_VN"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }
                else
                {
                    // Codes that matched no branch, including lower-case ones, use the EN columns
                    // and fallbacks.
                    strUserName = userName_EN;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }

                // The User is added straight to the list in row order. ExtensionNumber is not set
                // here.
                lstUser.Add(new User
                {
                    UserNo = (int)dr["UserNo"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModDate = (System.DateTime)dr["ModDate"],
                    UserID = (string)dr["UserID"],
                    Name_Default = userName,
                    Name_EN = userName_EN,
                    Name_CH = userName_CH,
                    Name_JP = userName_JP,
                    Name_VN = userName_VN,
                    Name = strUserName,
                    MailAddress = (string)dr["MailAddress"],
                    CellPhone = (string)dr["CellPhone"],
                    CompanyPhone = (string)dr["CompanyPhone"],
                    UserPhoto = (bool)dr["UserPhoto"],
                    Photo = (string)dr["Photo"],
                    Enabled = (bool)dr["Enabled"],
                    DepartNo = (int)dr["DepartNo"],
                    DepartName = strDepartName,
                    DepartSortNo = (int)dr["DepartSortNo"],
                    PositionNo = (int)dr["PositionNo"],
                    PositionName = strPositionName,
                    PositionSortNo = (int)dr["PositionSortNo"],
                    DutyNo = (int)dr["DutyNo"],
                    DutyName = strDutyName,
                    DutySortNo = (int)dr["DutySortNo"]

                });
            }

            // The avatar pass works as in the department methods. The default image is used when
            // UserPhoto is false or the mapped file is missing; otherwise the URL is the
            // repository path with ModDate.Ticks appended.
            HttpServerUtility current = HttpServerUtility.GetCurrent();
            RepositoryHelper repositoryhelper = new RepositoryHelper();
            foreach (User user in lstUser)
            {
                if (user.UserPhoto)
                {
                    string repositoryWebPath = repositoryhelper.GetRepositoryWebPath("UserPhoto") + "/" + user.Photo;

                    if (!File.Exists(current.MapPath(repositoryWebPath)))
                    {
                        user.AvatarUrl = "/Images/Avatar.jpg";
                    }
                    else
                    {
                        user.AvatarUrl = repositoryWebPath + "?date=" + user.ModDate.Ticks;
                    }
                }
                else
                {
                    user.AvatarUrl = "/Images/Avatar.jpg";
                }
            }

            // Returns an empty list, not null, when the table has no rows.
            return lstUser;
        }

        /// <summary>
        /// 직책별 사용자List 및 사용자 프로필 사진 Url을 가져올 때, Paging정보도 같이 가져온다.
        /// </summary>  
        /// <param name="currentPageIndex">현재Page Index</param>
        /// <param name="pagePerCount">Page마다 나오는 Item개수</param>
        /// <param name="positionNo">직책No</param>
        /// <param name="alsoDisabled">사용정지도 포함할 경우 True, 아닐 경우 False</param>
        public DataModel.Organization GetUsersByPosition_Paging(int currentPageIndex, int pagePerCount, int positionNo, bool alsoDisabled = false)
        {
            // As in the department paged call, Tables[0] carries the total and Tables[1] the page
            // rows. This method neither merges duplicates nor moves disabled users to the end.
            DataSet dsResult = new UserDac().GetUsersByPosition_Paging(currentPageIndex, pagePerCount, positionNo, alsoDisabled);

            List<User> lstUser = new List<User>();

            string userName = "";
            string userName_EN = "";
            string userName_CH = "";
            string userName_JP = "";
            string userName_VN = "";

            //화면에서 현재 언어설정에 따른 사용자이름을 나타낸다.
            string strUserName = "";
            string strDepartName = "";
            string strPositionName = "";
            string strDutyName = "";            

            //전체 데이터 건수
            int totalCount = System.Convert.ToInt32(dsResult.Tables[0].Rows[0][0]);
            //전체 페이지 수
            int totalPageCount = totalCount / pagePerCount;
            // Same rounding-up division as in the department paged method. Example: 5 rows at 2
            // per page gives 2, plus 1 for the remainder, so 3 pages. A pagePerCount of 0 throws
            // DivideByZeroException in the division above.
            if (totalCount % pagePerCount > 0) totalPageCount++;

            // An empty result reports currentPageIndex as the page count, as in the department
            // paged method. Example: totalCount 0 and currentPageIndex 3 give TotalPageCount 3.
            if (totalPageCount == 0) totalPageCount = currentPageIndex;

            // Each row becomes one User in the DAC's order. If a user appears in two rows, both
            // entries are returned.
            foreach (DataRow dr in dsResult.Tables[1].Rows)
            {
                userName = (string)dr["Name"];
                userName_EN = (string)dr["Name_EN"];
                userName_CH = (string)dr["Name_CH"];
                userName_JP = (string)dr["Name_JP"];
                userName_VN = (string)dr["Name_VN"];

                // Language selection is the same as in the other three methods, with EN behaviour
                // for any unmatched code.
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    strUserName = userName;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName_EN;

                    strDepartName = (string)dr["DepartName"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName_EN"];

                    strPositionName = (string)dr["PositionName"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName_EN"];

                    strDutyName = (string)dr["DutyName"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName_EN"];
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    strUserName = userName_EN;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    strUserName = userName_CH;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_CH"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_CH"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_CH"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    strUserName = userName_JP;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_JP"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_JP"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_JP"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    strUserName = userName_VN;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_VN"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_VN"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_VN"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }
                else
                {
                    strUserName = userName_EN;
                    if (string.IsNullOrWhiteSpace(strUserName))
                        strUserName = userName;

                    strDepartName = (string)dr["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(strDepartName))
                        strDepartName = (string)dr["DepartName"];

                    strPositionName = (string)dr["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(strPositionName))
                        strPositionName = (string)dr["PositionName"];

                    strDutyName = (string)dr["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(strDutyName))
                        strDutyName = (string)dr["DutyName"];
                }

                // ExtensionNumber is optional here too: an empty string when the column is absent,
                // otherwise a direct cast, so a present but null value still throws.
                lstUser.Add(new User
                {
                    UserNo = (int)dr["UserNo"],
                    ModUserNo = (int)dr["ModUserNo"],
                    ModDate = (System.DateTime)dr["ModDate"],
                    UserID = (string)dr["UserID"],
                    Name_Default = userName,
                    Name_EN = userName_EN,
                    Name_CH = userName_CH,
                    Name_JP = userName_JP,
                    Name_VN = userName_VN,
                    Name = strUserName,
                    MailAddress = (string)dr["MailAddress"],
                    CellPhone = (string)dr["CellPhone"],
                    CompanyPhone = (string)dr["CompanyPhone"],
                    ExtensionNumber = dr.Table.Columns.Contains("ExtensionNumber") == true ? (string)dr["ExtensionNumber"] : "",
                    UserPhoto = (bool)dr["UserPhoto"],
                    Photo = (string)dr["Photo"],
                    Enabled = (bool)dr["Enabled"],
                    DepartNo = (int)dr["DepartNo"],
                    DepartName = strDepartName,
                    DepartSortNo = (int)dr["DepartSortNo"],
                    PositionNo = (int)dr["PositionNo"],
                    PositionName = strPositionName,
                    PositionSortNo = (int)dr["PositionSortNo"],
                    DutyNo = (int)dr["DutyNo"],
                    DutyName = strDutyName,
                    DutySortNo = (int)dr["DutySortNo"]
                });
            }

            // Avatar resolution runs over the page's users after they are all built, in the same
            // way as in the other three methods.
            HttpServerUtility current = HttpServerUtility.GetCurrent();
            RepositoryHelper repositoryhelper = new RepositoryHelper();
            foreach (User user in lstUser)
            {
                if (user.UserPhoto)
                {
                    string repositoryWebPath = repositoryhelper.GetRepositoryWebPath("UserPhoto") + "/" + user.Photo;

                    if (!File.Exists(current.MapPath(repositoryWebPath)))
                    {
                        user.AvatarUrl = "/Images/Avatar.jpg";
                    }
                    else
                    {
                        user.AvatarUrl = repositoryWebPath + "?date=" + user.ModDate.Ticks;
                    }
                }
                else
                {
                    user.AvatarUrl = "/Images/Avatar.jpg";
                }
            }

            // TotalCount and TotalPageCount come from Tables[0] and the computed ceiling, not from
            // lstUser.Count. CurrentPageIndex is the caller's value passed back unchanged.
            DataModel.Organization organization = new DataModel.Organization
            {
                User = lstUser,
                TotalCount = totalCount,
                TotalPageCount = totalPageCount,
                CurrentPageIndex = currentPageIndex
            };

            return organization;
        }
    }
}
