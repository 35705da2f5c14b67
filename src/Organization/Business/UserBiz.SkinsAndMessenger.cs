/*
 * Builds user objects from rows returned by UserDac and passes the skin and user-count calls
 * straight through to it. Each localized name, department, position and duty text is picked by the
 * LanguageCode of mUserInfoHelper, falling back to a second column when the first is blank; an
 * empty or unrecognized code is handled like EN. GetUser_CrewChat and GetAllUsers_FLOW check that
 * the photo file exists under the repository's UserPhoto web path before setting AvatarUrl with
 * the ModDate ticks appended. GetCrewChat_RoomNo_UserList builds its path without that check.
 * GetAllUsers_FLOW can collapse repeated rows per user, and it lists disabled users after enabled
 * ones.
 */
using System;
using WelmeVex.Platform.Authentication;
using System.Collections.Generic;
using WelmeVex.Platform.Organization.DataModel;
using WelmeVex.Platform.Organization.DataAccess;
using WelmeVex.Platform.Center.Business;
using System.IO;
using WelmeVex.Platform.Repository;
using WelmeVex.Platform.Common;
using System.Data;

namespace WelmeVex.Platform.Organization.Business
{
    /// <summary>
    /// Business class that handles user information.
    /// </summary>
    public partial class UserBiz : BaseBiz
    {
        /// <summary>
        /// The helper is fixed when this UserBiz is created, and every language branch in this
        /// class reads its LanguageCode, so one instance keeps using that user's language for all
        /// of its calls.
        /// </summary>
        private UserInfoHelper mUserInfoHelper = UserInfoHelper.GetCurrent();

        /// <summary>
        /// GetUsersCount goes through this shared instance, while the other methods shown create a
        /// new UserDac for each call.
        /// </summary>
        private UserDac mUserDac = new UserDac();

        /// <summary>
        /// Being static, this one list object is shared by every UserBiz instance and every thread,
        /// so anything added to it would be visible to all of them.
        /// </summary>
        private static List<BelongToDepartment> mEmptyBelongs = new List<BelongToDepartment>(); //Belongs가 없는 user를 조회하기 위해 static 빈 리스트 생성        
        /// <summary>
        /// Static and shared in the same way as mEmptyBelongs, for the CrewChat belong type.
        /// </summary>
        private static List<BelongToDepartment_CrewChat> mEmptyBelongs_CrewChat = new List<BelongToDepartment_CrewChat>(); //Belongs_CrewChat가 없는 user를 조회하기 위해 static 빈 리스트 생성

        /// <summary>
        /// Returns null when the first result table has no row; otherwise it returns one user whose
        /// Belongs list holds one entry per row of the second table, with texts in the current
        /// language.
        /// </summary>
        public User_CrewChat GetUser_CrewChat(string userID)
        {
            // The DataSet is read by position, with table 0 as the user row and table 1 as the
            // department rows, so the result sets must come back in that order.
            DataSet ds = new UserDac().GetUser_CrewChat(0, userID);

            // This returns before Tables[1] is touched, so a missing user never needs a second
            // table.
            if (ds.Tables[0].Rows.Count == 0) { return null; }

            DataRow ds1 = ds.Tables[0].Rows[0]; //USER
            DataTable dt2 = ds.Tables[1]; //Belongs

            if (ds1 == null) { return null; }

            List<BelongToDepartment_CrewChat> mBelongs = new List<BelongToDepartment_CrewChat>();

            // Read once and stamped on every belong entry, so all entries share the user's number
            // even though the rows' own UserNo column is not read.
            int userNo = (int)ds1["UserNo"];

            string name = ""; // 언어별 이름
            string departName = ""; // 부서명
            string positionName = ""; // 직책
            string dutyName = ""; // 직위

            string Name_Default = "";     //당시에 Name은 디폴트 언어 , T_Organization_Department.DepartName
            string Name_EN = "";
            string Name_CH = "";
            string Name_JP = "";
            string Name_VN = "";

            // All three texts are reassigned in every branch on each pass, so no value carries
            // over from the previous row. A DBNull in any column read here makes the string cast
            // throw InvalidCastException, while an empty or whitespace value only triggers the
            // fallback.
            foreach (DataRow dr in dt2.Rows)
            {
                if (mUserInfoHelper.LanguageCode == "KO")
                {
                    // For KO the fallback is the _EN column. In all other branches the fallback is
                    // the default column.
                    departName = (string)dr["DepartName"];
                    if (string.IsNullOrWhiteSpace(departName)) departName = (string)dr["DepartName_EN"];
                    positionName = (string)dr["PositionName"];
                    if (string.IsNullOrWhiteSpace(positionName)) positionName = (string)dr["PositionName_EN"];
                    dutyName = (string)dr["DutyName"];
                    if (string.IsNullOrWhiteSpace(dutyName)) dutyName = (string)dr["DutyName_EN"];
                }
                else if (mUserInfoHelper.LanguageCode == "EN")
                {
                    departName = (string)dr["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(departName)) departName = (string)dr["DepartName"];
                    positionName = (string)dr["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(positionName)) positionName = (string)dr["PositionName"];
                    dutyName = (string)dr["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(dutyName)) dutyName = (string)dr["DutyName"];
                }
                else if (mUserInfoHelper.LanguageCode == "CH")
                {
                    // Example: with LanguageCode "CH", DepartName_CH " " and DepartName "Sales",
                    // the belong gets "Sales".
                    departName = (string)dr["DepartName_CH"];
                    if (string.IsNullOrWhiteSpace(departName)) departName = (string)dr["DepartName"];
                    positionName = (string)dr["PositionName_CH"];
                    if (string.IsNullOrWhiteSpace(positionName)) positionName = (string)dr["PositionName"];
                    dutyName = (string)dr["DutyName_CH"];
                    if (string.IsNullOrWhiteSpace(dutyName)) dutyName = (string)dr["DutyName"];
                }
                else if (mUserInfoHelper.LanguageCode == "JP")
                {
                    departName = (string)dr["DepartName_JP"];
                    if (string.IsNullOrWhiteSpace(departName)) departName = (string)dr["DepartName"];
                    positionName = (string)dr["PositionName_JP"];
                    if (string.IsNullOrWhiteSpace(positionName)) positionName = (string)dr["PositionName"];
                    dutyName = (string)dr["DutyName_JP"];
                    if (string.IsNullOrWhiteSpace(dutyName)) dutyName = (string)dr["DutyName"];
                }
                else if (mUserInfoHelper.LanguageCode == "VN")
                {
                    departName = (string)dr["DepartName_VN"];
                    if (string.IsNullOrWhiteSpace(departName)) departName = (string)dr["DepartName"];
                    positionName = (string)dr["PositionName_VN"];
                    if (string.IsNullOrWhiteSpace(positionName)) positionName = (string)dr["PositionName"];
                    dutyName = (string)dr["DutyName_VN"];
                    if (string.IsNullOrWhiteSpace(dutyName)) dutyName = (string)dr["DutyName"];
                }
                else
                {   //언어코드값이 비어 있거나 지원하지 않는 언어일 경우 기본언어 EN
                    // This branch repeats the EN branch, so for instance "" and "DE" both resolve
                    // to the _EN columns first.
                    departName = (string)dr["DepartName_EN"];
                    if (string.IsNullOrWhiteSpace(departName)) departName = (string)dr["DepartName"];
                    positionName = (string)dr["PositionName_EN"];
                    if (string.IsNullOrWhiteSpace(positionName)) positionName = (string)dr["PositionName"];
                    dutyName = (string)dr["DutyName_EN"];
                    if (string.IsNullOrWhiteSpace(dutyName)) dutyName = (string)dr["DutyName"];
                }

                // Entries keep the row order of the second table; the department, position and
                // duty numbers and sort numbers are copied unchanged.
                mBelongs.Add(new BelongToDepartment_CrewChat
                {
                    BelongNo = (long)dr["BelongNo"],
                    UserNo = userNo,
                    DepartNo = (int)dr["DepartNo"],
                    PositionNo = (int)dr["PositionNo"],
                    DutyNo = (int)dr["DutyNo"],
                    IsDefault = (bool)dr["IsDefault"],
                    DepartName = departName,
                    DepartSortNo = (int)dr["DepartSortNo"],
                    PositionName = positionName,
                    PositionSortNo = (int)dr["PositionSortNo"],
                    DutyName = dutyName,
                    DutySortNo = (int)dr["DutySortNo"]
                });
            }

            // The user's name columns are read after the loop. A user with no belong rows still
            // reaches this point and gets an empty Belongs list.
            Name_Default = (string)ds1["Name"];
            Name_EN = (string)ds1["Name_EN"];
            Name_CH = (string)ds1["Name_CH"];
            Name_JP = (string)ds1["Name_JP"];
            Name_VN = (string)ds1["Name_VN"];

            //이름 -> 기본 사용자 언어로 
            if (mUserInfoHelper.LanguageCode == "KO")
            {
                // Same fallback pattern as the department texts: KO prefers the default name and
                // then EN, and every other language prefers its own column and then the default.
                name = Name_Default;
                if (string.IsNullOrWhiteSpace(name)) name = Name_EN;
            }
            else if (mUserInfoHelper.LanguageCode == "EN")
            {
                name = Name_EN;
                if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
            }
            else if (mUserInfoHelper.LanguageCode == "CH")
            {
                name = Name_CH;
                if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
            }
            else if (mUserInfoHelper.LanguageCode == "JP")
            {
                name = Name_JP;
                if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
            }
            else if (mUserInfoHelper.LanguageCode == "VN")
            {
                name = Name_VN;
                if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
            }
            else
            {   //언어코드값이 비어 있거나 지원하지 않는 언어일 경우 기본언어 EN
                name = Name_EN;
                if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
            }

            // EntranceDate and BirthDate are assigned the raw column objects without a cast,
            // unlike the other fields, so a DBNull there is passed on as is.
            User_CrewChat crewchatuser = new User_CrewChat
            {
                UserNo = (int)ds1["UserNo"],
                ModUserNo = (int)ds1["ModUserNo"],
                ModDate = (DateTime)ds1["ModDate"],
                UserID = (string)ds1["UserID"],
                Password = (string)ds1["Password"],
                PasswordChangeDate = (DateTime)ds1["PasswordChangeDate"],

                Name_Default = Name_Default,
                Name_EN = Name_EN,
                Name_CH = Name_CH,
                Name_JP = Name_JP,
                Name_VN = Name_VN,
                Name = name,                

                MailAddress = (string)ds1["MailAddress"],
                Sex = (int)ds1["Sex"],
                CellPhone = (string)ds1["CellPhone"],
                CompanyPhone = (string)ds1["CompanyPhone"],
                ExtensionNumber = (string)ds1["ExtensionNumber"],
                EntranceDate = ds1["EntranceDate"],
                BirthDate = ds1["BirthDate"],
                UserPhoto = (bool)ds1["UserPhoto"],
                Photo = (string)ds1["Photo"],
                Enabled = (bool)ds1["Enabled"],
                StateMessage = (string)ds1["StateMessage"],
                Belongs = mBelongs
            };

            // A true UserPhoto flag alone is not enough for an avatar; the file must also exist on
            // disk.
            if (crewchatuser.UserPhoto)
            {//1. UserPhoto가 true일때
                var current = HttpServerUtility.GetCurrent(); //HTTP 서버 유틸리티 가져오기
                RepositoryHelper repositoryHelper = new RepositoryHelper(); //Repository 헬퍼 만들기
                // Example: with Photo "u12.png" the virtual path is the UserPhoto web path
                // followed by "/u12.png".
                var str_file = repositoryHelper.GetRepositoryWebPath("UserPhoto") + "/" + crewchatuser.Photo;
                // MapPath turns the virtual path into a physical one for File.Exists. A missing
                // file gives an empty AvatarUrl here, whereas GetAllUsers_FLOW uses the default
                // image in the same case.
                if (!File.Exists(current.MapPath(str_file))) //만약에 서버에 사용자의 프로필 이미지가 없는 경우
                    crewchatuser.AvatarUrl = ""; //이미지를 가져오지 않는다.
                else //있다면
                {
                    //아바타경로(서버상의Repository 경로 + "/" + 사용자 프로필 이미지) + "?date=" + 사용자 정보 수정날짜(틱형식)
                    //프로필 이미지가 중복시 갱신이 제때제때 되지 않아 수정날짜로 Postfix를 추가해서 갱신이 되게함
                    crewchatuser.AvatarUrl = str_file + "?date=" + crewchatuser.ModDate.Ticks.ToString();
                }
            }
            else
            {//photo가 없으면 아바타 경로를 비워 둔다
                // An empty string, not the default image, tells callers there is no avatar for
                // this user.
                crewchatuser.AvatarUrl = "";
            }

            return crewchatuser;
        }

        /// <summary>
        /// The skin methods pass their arguments straight to a new UserDac, so any validation
        /// happens there.
        /// </summary>
        public bool IsUserSkin(int UserNo)
        {
            return new UserDac().IsUserSkin(UserNo);
        }
        /// <summary>
        /// Returns whatever skin name UserDac reports for the user number, unchanged.
        /// </summary>
        public string GetUserSkinName(int UserNo)
        {
            return new UserDac().GetUserSkinName(UserNo);
        }

        /// <summary>
        /// Writes the given skin name for the user through a fresh UserDac, without checking the
        /// name first.
        /// </summary>
        public void SaveUserSkin(int UserNo, string SkinName)
        {
            new UserDac().SaveUserSkin(UserNo, SkinName);
        }

        /// <summary>
        /// 크루챗과 플로우에서 사용자의 수만 조회하기 위한 메서드
        /// TB_GWAPPS_ADMIN_CONFIG의 카운트 하는 값을 0 = 문서, 1 = 사용자 로 변경하여 사용중
        /// </summary>
        /// <returns></returns>
        public int GetUsersCount()
        {
            // The count comes straight from the shared mUserDac.
            return mUserDac.GetUsersCount();
        }
        /// <summary>
        /// 사용자 정보 (룸번호)리스트 조회하는 메서드
        /// T_CrewChat_UserList 테이블의 RoomNo를 사용함, 차후 탈퇴시 삭제만 안한다면 기존 룸을 복구 할 수 있음.
        /// </summary>
        /// <param name="RoomNo"></param>      
        /// <returns></returns>
        public List<User_CrewChat_RoomNo> GetCrewChat_RoomNo_UserList(long RoomNo)
        {
            //기본 사용자 정보
            DataTable dt = new UserDac().GetCrewChat_RoomNo_UserList(RoomNo);

            // Gets one entry per returned row, with no deduplication and no file check.
            List<User_CrewChat_RoomNo> list = new List<User_CrewChat_RoomNo>();

            var current = HttpServerUtility.GetCurrent(); //HTTP 서버 유틸리티 가져오기
            // Created once and reused for every row instead of once per user.
            RepositoryHelper repositoryHelper = new RepositoryHelper(); //Repository 헬퍼 만들기

            foreach (DataRow dr in dt.Rows)
            {

                // Only UserNo, Enabled, UserPhoto and AvatarUrl are filled; names and departments
                // are not read for this list.
                if ((bool)dr["UserPhoto"])
                {
                    // No "?date=" suffix is added here. A DBNull Photo turns into an empty string
                    // through ToString, so the URL then ends with "/".
                    list.Add(new User_CrewChat_RoomNo
                    {
                        UserNo = (int)dr["UserNo"],
                        Enabled = (bool)dr["Enabled"],
                        UserPhoto = (bool)dr["UserPhoto"],
                        AvatarUrl = repositoryHelper.GetRepositoryWebPath("UserPhoto") + "/" + dr["Photo"]?.ToString(),
                    });
                }
                else
                {
                    // Users without the photo flag get the fixed default image path.
                    list.Add(new User_CrewChat_RoomNo
                    {
                        UserNo = (int)dr["UserNo"],
                        Enabled = (bool)dr["Enabled"],
                        UserPhoto = (bool)dr["UserPhoto"],
                        AvatarUrl = "/Images/Avatar.jpg",
                    });
                }
            }

            return list;
        }

        /// <summary>
        /// [Flow]*전자결재*
        /// 기본 언어로 나온 레포지토리 경로에 프로필 이미지를 사용
        /// 그러나, 메신저까지 이미지 경로가 그리다지 길진 않아서...
        /// 아바타 경로는 , 서버상의 경로로 사용하겠음...
        /// </summary>
        public List<User> GetAllUsers_FLOW(bool alsoDisabled = false, bool isDeduplication = true)
        {
            // alsoDisabled goes to the data layer, which decides whether disabled users are in the
            // rows; rows with Enabled false are still sorted to the end below.
            DataTable dt = new UserDac().GetAllUsers_FLOW(alsoDisabled);

            // Enabled and disabled users are collected in separate lists so that disabled ones can
            // be appended after all enabled ones.
            List<User> users = new List<User>();
            List<User> disabledUsers = new List<User>();

            // These working variables live outside the loops and are overwritten for each row.
            // ShortName is only set when the column exists, so without it every user gets "".
            string Name_Default = "";
            string Name_EN = "";
            string Name_CH = "";
            string Name_JP = "";
            string Name_VN = "";
            string name = "";

            string departname = "";
            string positionname = "";
            string dutyname = "";
            string ShortName = "";
            User user = null;

            ConfigurationBiz configurationBiz = new ConfigurationBiz(mUserInfoHelper);
            // The isDeduplication argument is replaced here by the configuration's
            // USE_isDeduplication value, so that setting decides which branch below runs.
            isDeduplication = configurationBiz.USE_isDeduplication;

            if (isDeduplication)
            {
                // Holds the user numbers already turned into a User. The first row for a UserNo
                // wins. Example: rows for user 7 in departments A and then B give one User with
                // department A.
                List<int> userNoLs = new List<int>();
                int userNo = 0;
                foreach (DataRow dr in dt.Rows)
                {
                    // Names and departments are resolved for every row, including rows later
                    // dropped as repeats.
                    userNo = (int)dr["UserNo"];
                    Name_Default = (string)dr["Name"];
                    Name_EN = (string)dr["Name_EN"];
                    Name_CH = (string)dr["Name_CH"];
                    Name_JP = (string)dr["Name_JP"];
                    Name_VN = (string)dr["Name_VN"];

                    // The column check runs on each row, but the answer depends only on the
                    // table's columns.
                    if (dr.Table.Columns.Contains("ShortName")) ShortName = (string)dr["ShortName"];

                    // Same language rules as GetUser_CrewChat: KO falls back to _EN, and every
                    // other code falls back to the default column. Each branch also sets name.
                    if (mUserInfoHelper.LanguageCode == "KO")
                    {
                        name = Name_Default;
                        if (string.IsNullOrWhiteSpace(name)) name = Name_EN;
                        departname = (string)dr["DepartName"];
                        if (string.IsNullOrWhiteSpace(departname)) departname = (string)dr["DepartName_EN"];
                        positionname = (string)dr["PositionName"];
                        if (string.IsNullOrWhiteSpace(positionname)) positionname = (string)dr["PositionName_EN"];
                        dutyname = (string)dr["DutyName"];
                        if (string.IsNullOrWhiteSpace(dutyname)) dutyname = (string)dr["DutyName_EN"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "EN")
                    {
                        name = Name_EN;
                        if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
                        departname = (string)dr["DepartName_EN"];
                        if (string.IsNullOrWhiteSpace(departname)) departname = (string)dr["DepartName"];
                        positionname = (string)dr["PositionName_EN"];
                        if (string.IsNullOrWhiteSpace(positionname)) positionname = (string)dr["PositionName"];
                        dutyname = (string)dr["DutyName_EN"];
                        if (string.IsNullOrWhiteSpace(dutyname)) dutyname = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "CH")
                    {
                        name = Name_CH;
                        if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
                        departname = (string)dr["DepartName_CH"];
                        if (string.IsNullOrWhiteSpace(departname)) departname = (string)dr["DepartName"];
                        positionname = (string)dr["PositionName_CH"];
                        if (string.IsNullOrWhiteSpace(positionname)) positionname = (string)dr["PositionName"];
                        dutyname = (string)dr["DutyName_CH"];
                        if (string.IsNullOrWhiteSpace(dutyname)) dutyname = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "JP")
                    {
                        name = Name_JP;
                        if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
                        departname = (string)dr["DepartName_JP"];
                        if (string.IsNullOrWhiteSpace(departname)) departname = (string)dr["DepartName"];
                        positionname = (string)dr["PositionName_JP"];
                        if (string.IsNullOrWhiteSpace(positionname)) positionname = (string)dr["PositionName"];
                        dutyname = (string)dr["DutyName_JP"];
                        if (string.IsNullOrWhiteSpace(dutyname)) dutyname = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "VN")
                    {
                        name = Name_VN;
                        if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
                        departname = (string)dr["DepartName_VN"];
                        if (string.IsNullOrWhiteSpace(departname)) departname = (string)dr["DepartName"];
                        positionname = (string)dr["PositionName_VN"];
                        if (string.IsNullOrWhiteSpace(positionname)) positionname = (string)dr["PositionName"];
                        dutyname = (string)dr["DutyName_VN"];
                        if (string.IsNullOrWhiteSpace(dutyname)) dutyname = (string)dr["DutyName"];
                    }
                    else
                    {   //언어코드값이 비어 있거나 지원하지 않는 언어일 경우 기본언어 EN
                        name = Name_EN;
                        if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
                        departname = (string)dr["DepartName_EN"];
                        if (string.IsNullOrWhiteSpace(departname)) departname = (string)dr["DepartName"];
                        positionname = (string)dr["PositionName_EN"];
                        if (string.IsNullOrWhiteSpace(positionname)) positionname = (string)dr["PositionName"];
                        dutyname = (string)dr["DutyName_EN"];
                        if (string.IsNullOrWhiteSpace(dutyname)) dutyname = (string)dr["DutyName"];
                    }

                    // 중복 검사 //하나의 유저가 여러가지 부서에 있을경우 생기는 여러개의 중복을 제거할 수 있다.
                    if (!userNoLs.Contains(userNo))
                    {
                        user = new User
                        {
                            UserNo = (int)dr["UserNo"],
                            ModUserNo = (int)dr["ModUserNo"],
                            ModDate = (DateTime)dr["ModDate"],
                            UserID = (string)dr["UserID"],

                            Name_Default = Name_Default,
                            Name_EN = Name_EN,
                            Name_CH = Name_CH,
                            Name_JP = Name_JP,
                            Name_VN = Name_VN,
                            Name = name,

                            MailAddress = (string)dr["MailAddress"],
                            CellPhone = (string)dr["CellPhone"],
                            CompanyPhone = (string)dr["CompanyPhone"],
                            UserPhoto = (bool)dr["UserPhoto"],
                            Photo = (string)dr["Photo"],
                            Enabled = (bool)dr["Enabled"],

                            DepartNo = (int)dr["DepartNo"],
                            DepartName = departname,
                            ShortName = ShortName,
                            DepartSortNo = (int)dr["DepartSortNo"],

                            PositionNo = (int)dr["PositionNo"],
                            PositionName = positionname,
                            PositionSortNo = (int)dr["PositionSortNo"],

                            DutyNo = (int)dr["DutyNo"],
                            DutyName = dutyname,
                            DutySortNo = (int)dr["DutySortNo"],
                         
                            //생년월일
                            BirthDate = dr["BirthDate"],
                        };

                        // The Enabled column decides the target list, even when alsoDisabled was
                        // false.
                        if ((bool)dr["Enabled"])
                        {
                            users.Add(user);
                        }
                        else
                        {
                            disabledUsers.Add(user);
                        }

                        // Recorded only after a User is created, so later rows with this number
                        // are skipped.
                        userNoLs.Add(userNo);
                    }
                }
            }
            else
            {
                // Without deduplication every row becomes a User, so someone in three departments
                // appears three times, each with that row's department, position and duty.
                foreach (DataRow dr in dt.Rows)
                {
                    Name_Default = (string)dr["Name"];
                    Name_EN = (string)dr["Name_EN"];
                    Name_CH = (string)dr["Name_CH"];
                    Name_JP = (string)dr["Name_JP"];
                    Name_VN = (string)dr["Name_VN"];
                    if (dr.Table.Columns.Contains("ShortName")) ShortName = (string)dr["ShortName"];

                    if (mUserInfoHelper.LanguageCode == "KO")
                    {
                        name = Name_Default;
                        if (string.IsNullOrWhiteSpace(name)) name = Name_EN;
                        departname = (string)dr["DepartName"];
                        if (string.IsNullOrWhiteSpace(departname)) departname = (string)dr["DepartName_EN"];
                        positionname = (string)dr["PositionName"];
                        if (string.IsNullOrWhiteSpace(positionname)) positionname = (string)dr["PositionName_EN"];
                        dutyname = (string)dr["DutyName"];
                        if (string.IsNullOrWhiteSpace(dutyname)) dutyname = (string)dr["DutyName_EN"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "EN")
                    {
                        name = Name_EN;
                        if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
                        departname = (string)dr["DepartName_EN"];
                        if (string.IsNullOrWhiteSpace(departname)) departname = (string)dr["DepartName"];
                        positionname = (string)dr["PositionName_EN"];
                        if (string.IsNullOrWhiteSpace(positionname)) positionname = (string)dr["PositionName"];
                        dutyname = (string)dr["DutyName_EN"];
                        if (string.IsNullOrWhiteSpace(dutyname)) dutyname = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "CH")
                    {
                        name = Name_CH;
                        if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
                        departname = (string)dr["DepartName_CH"];
                        if (string.IsNullOrWhiteSpace(departname)) departname = (string)dr["DepartName"];
                        positionname = (string)dr["PositionName_CH"];
                        if (string.IsNullOrWhiteSpace(positionname)) positionname = (string)dr["PositionName"];
                        dutyname = (string)dr["DutyName_CH"];
                        if (string.IsNullOrWhiteSpace(dutyname)) dutyname = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "JP")
                    {
                        name = Name_JP;
                        if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
                        departname = (string)dr["DepartName_JP"];
                        if (string.IsNullOrWhiteSpace(departname)) departname = (string)dr["DepartName"];
                        positionname = (string)dr["PositionName_JP"];
                        if (string.IsNullOrWhiteSpace(positionname)) positionname = (string)dr["PositionName"];
                        dutyname = (string)dr["DutyName_JP"];
                        if (string.IsNullOrWhiteSpace(dutyname)) dutyname = (string)dr["DutyName"];
                    }
                    else if (mUserInfoHelper.LanguageCode == "VN")
                    {
                        name = Name_VN;
                        if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
                        departname = (string)dr["DepartName_VN"];
                        if (string.IsNullOrWhiteSpace(departname)) departname = (string)dr["DepartName"];
                        positionname = (string)dr["PositionName_VN"];
                        if (string.IsNullOrWhiteSpace(positionname)) positionname = (string)dr["PositionName"];
                        dutyname = (string)dr["DutyName_VN"];
                        if (string.IsNullOrWhiteSpace(dutyname)) dutyname = (string)dr["DutyName"];
                    }
                    else
                    {   //언어코드값이 비어 있거나 지원하지 않는 언어일 경우 기본언어 EN
                        name = Name_EN;
                        if (string.IsNullOrWhiteSpace(name)) name = Name_Default;
                        departname = (string)dr["DepartName_EN"];
                        if (string.IsNullOrWhiteSpace(departname)) departname = (string)dr["DepartName"];
                        positionname = (string)dr["PositionName_EN"];
                        if (string.IsNullOrWhiteSpace(positionname)) positionname = (string)dr["PositionName"];
                        dutyname = (string)dr["DutyName_EN"];
                        if (string.IsNullOrWhiteSpace(dutyname)) dutyname = (string)dr["DutyName"];
                    }

                    // Field for field the same as the deduplicated branch; only the skipping of
                    // repeated user numbers is missing.
                    user = new User
                    {
                        UserNo = (int)dr["UserNo"],
                        ModUserNo = (int)dr["ModUserNo"],
                        ModDate = (DateTime)dr["ModDate"],
                        UserID = (string)dr["UserID"],

                        Name_Default = Name_Default,
                        Name_EN = Name_EN,
                        Name_CH = Name_CH,
                        Name_JP = Name_JP,
                        Name_VN = Name_VN,
                        Name = name,

                        MailAddress = (string)dr["MailAddress"],
                        CellPhone = (string)dr["CellPhone"],
                        CompanyPhone = (string)dr["CompanyPhone"],
                        UserPhoto = (bool)dr["UserPhoto"],
                        Photo = (string)dr["Photo"],
                        Enabled = (bool)dr["Enabled"],

                        DepartNo = (int)dr["DepartNo"],
                        DepartName = departname,
                        ShortName = ShortName,
                        DepartSortNo = (int)dr["DepartSortNo"],

                        PositionNo = (int)dr["PositionNo"],
                        PositionName = positionname,
                        PositionSortNo = (int)dr["PositionSortNo"],

                        DutyNo = (int)dr["DutyNo"],
                        DutyName = dutyname,
                        DutySortNo = (int)dr["DutySortNo"],
                        //생년월일
                        BirthDate = dr["BirthDate"],
                    };

                    if ((bool)dr["Enabled"])
                    {
                        users.Add(user);
                    }
                    else
                    {
                        disabledUsers.Add(user);
                    }
                }
            }

            // Order is kept within each group. Example: rows E1, D1, E2 (D disabled) give E1, E2,
            // D1.
            if (disabledUsers.Count > 0)
            {
                users.AddRange(disabledUsers);
            }

            // 아바타 목록 설정

            //현재 url의 호스팅 명이 변경되면
            //profile이미지의 경로가 변경되지 않아
            //확인 후 사용자의 정보가 없는 경우 Avatar.jpg를 반환하게 하였다.
            var current = HttpServerUtility.GetCurrent(); //HTTP 서버 유틸리티 가져오기
            // One helper serves the whole loop, and the UserPhoto web path is requested again for
            // each user with a photo.
            RepositoryHelper repositoryHelper = new RepositoryHelper(); //Repository 헬퍼 만들기
            // Runs over the combined list, so disabled users get avatars too.
            foreach (User u in users)
            {
                if (u.UserPhoto)
                {//1. UserPhoto가 true일때
                    // The physical file is checked before any URL is handed out, so a stored file
                    // name without a file on disk never reaches the client.
                    var str_file = repositoryHelper.GetRepositoryWebPath("UserPhoto") + "/" + u.Photo; //경로는 Repository 경로 + "/" + 사용자 프로필 이미지
                    // A missing file falls back to the default image, unlike GetUser_CrewChat,
                    // which returns "".
                    if (!File.Exists(current.MapPath(str_file))) //만약에 서버에 사용자의 프로필 이미지가 없는 경우..
                        u.AvatarUrl = "/Images/Avatar.jpg"; //그냥 그림을 사용함
                    else //있다면
                    {
                        //아바타경로(서버상의Repository 경로 + "/" + 사용자 프로필 이미지) + "?date=" + 사용자 정보 수정날짜(틱형식)
                        //프로필 이미지가 중복시 갱신이 제때제때 되지 않아 수정날짜로 Postfix를 추가해서 갱신이 되게함
                        u.AvatarUrl = str_file + "?date=" + u.ModDate.Ticks.ToString();
                    }
                }
                else
                {//photo가 없으면 기본 이미지로 초기화
                    // Users without the photo flag get the same default image as users whose file
                    // is missing.
                    u.AvatarUrl = "/Images/Avatar.jpg";
                }
            }

            // The list has enabled users first and disabled users after them.
            return users;
        }
    }
}
