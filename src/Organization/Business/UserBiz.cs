/*
 * Turns user rows from UserDac into DataModel.User objects for organization-chart search, picking
 * display name, department, position and duty text by the current user's LanguageCode, with a
 * fallback column when the preferred one is blank. Both methods fetch rows, take the deduplication
 * switch from ConfigurationBiz in place of the caller's argument, and map rows either keeping only
 * the first per UserNo or keeping all. In both, disabled users go after enabled ones.
 * GetAllUsers_ToSearch returns a flat list from one DataTable. The paging method reads a count
 * table and a page table, and wraps the page with its totals in an Organization.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;
using System.Data.SqlClient;

using WelmeVex.Platform.Common;
using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Organization.DataAccess;

namespace WelmeVex.Platform.Organization.Business
{
    public partial class UserBiz : BaseBiz
    {
        /// <summary>
        /// 조직도에서 조회용 사용자 목록을 읽어 리턴한다.
        /// </summary>
        public System.Collections.Generic.List<WelmeVex.Platform.Organization.DataModel.User> GetAllUsers_ToSearch(string searchText, bool alsoDisabled = false, bool isDeduplication = true)
        {
            // A fresh UserDac is created on each call, and nothing from it is kept on the UserBiz
            // instance.
            UserDac _userDac = new UserDac();

            // The DAC gets its arguments as (alsoDisabled, searchText), the reverse of this
            // method's parameter order. The returned table must carry every column read below, and
            // every directly cast column must be non-null. A direct cast of DBNull to string, int,
            // bool or DateTime throws InvalidCastException.
            DataTable _userDataTable = _userDac.GetAllUsers_ToSearch(alsoDisabled, searchText);

            // Enabled users collect here in row order. The disabled list is appended to it at the
            // end, so this list alone becomes the result.
            System.Collections.Generic.List<DataModel.User> _userDataList = new List<DataModel.User>(); //DataTable 을 리스트롤 변환해 담을 그릇

            //퇴직자는 따로 담았다가 재직자 목록 뒤에 붙임.
            System.Collections.Generic.List<DataModel.User> _disabledUserDataList = new List<DataModel.User>();

            // Working variables shared by every loop pass. Each pass overwrites all of them before
            // a User is built: the five raw names first, then the resolved name and the three
            // texts in whichever language branch runs. No value carries over from a previous row.
            string _userName = "";
            string _userName_EN = "";
            string _userName_Now = "";
            string _departText = "";
            string _positionText = "";
            string _dutyText = "";

            string _userName_CH = "";
            string _userName_JP = "";

            string _userName_VN = "";

            // Reassigned for each kept row; the lists hold references to each created User.
            DataModel.User _user = null;

            // ConfigurationBiz is built with the same mUserInfoHelper. Its USE_isDeduplication
            // value replaces the isDeduplication argument, so the value the caller passes does not
            // decide which branch runs.
            Center.Business.ConfigurationBiz _conf = new Platform.Center.Business.ConfigurationBiz(this.mUserInfoHelper);
            //중복제거 여부는 설정값을 따름
            isDeduplication = _conf.USE_isDeduplication;
            //중복제거 여부
            if (isDeduplication == true)
            {
                //중복제거 해야한다면.... 겸직이 있어도 1건만 뿌려준다는것임.

                System.Collections.Generic.List<int> _dedupUserNos = new List<int>(); //중복제거한 사용자에 대한 키인 Userno를 임시로 담는 리스트

                // Holds the current row's UserNo for the membership check against UserNo values
                // already emitted.
                int _tempUserNo = 0;

                // Rows are visited in the order the DAC returned them, and that order decides
                // which row wins for a repeated UserNo.
                foreach (DataRow _userRow in _userDataTable.Rows)
                {
                    // Read before the duplicate check, so name and text resolution runs for every
                    // row, even one that is then discarded.
                    _tempUserNo = (int)_userRow["UserNo"];
                    _userName = (string)_userRow["Name"];
                    _userName_EN = (string)_userRow["Name_EN"];
                    _userName_CH = (string)_userRow["Name_CH"];
                    _userName_JP = (string)_userRow["Name_JP"];
                    _userName_VN = (string)_userRow["Name_VN"];
                    // LanguageCode is compared with exact, case-sensitive string equality. KO
                    // prefers the unsuffixed columns and falls back to the _EN columns. EN, CH, JP
                    // and VN prefer their suffixed columns and fall back to the unsuffixed ones.
                    // Any other code, including lower-case "ko", reaches the else branch.
                    if (mUserInfoHelper.LanguageCode == "KO")
                    {
                        // The fallback uses IsNullOrWhiteSpace, so a name made only of spaces
                        // counts as missing. If both columns are blank, the blank Name value is
                        // kept, and no third column is tried.
                        _userName_Now = _userName;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName_EN; }

                        // Department, position and duty each get their own independent fallback. A
                        // row can therefore show the unsuffixed department next to the _EN
                        // position if only the unsuffixed position is blank.
                        _departText = (string)_userRow["DepartName"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName_EN"]; }

                        _positionText = (string)_userRow["PositionName"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName_EN"]; }

                        _dutyText = (string)_userRow["DutyName"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName_EN"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "EN")
                    {
                        // Example for EN: Name_EN "" and Name "X" give the User a Name of "X",
                        // while its Name_EN property still stores the empty value.
                        _userName_Now = _userName_EN;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_EN"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_EN"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_EN"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "CH")
                    {
                        // CH, JP and VN fall back to the unsuffixed columns only, never to the _EN
                        // ones.
                        _userName_Now = _userName_CH;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_CH"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_CH"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_CH"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "JP")
                    {
                        // Same pattern as CH, with the _JP columns as the preferred source.
                        _userName_Now = _userName_JP;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_JP"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_JP"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_JP"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "VN")
                    {
                        // Same pattern as CH, with the _VN columns as the preferred source.
                        _userName_Now = _userName_VN;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_VN"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_VN"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_VN"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else
                    {
                        // Reached for any LanguageCode other than the five listed; the columns
                        // chosen match the EN branch exactly.
                        _userName_Now = _userName_EN;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_EN"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_EN"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_EN"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }

                    // Only the first row seen for each UserNo becomes a User. When a user holds
                    // several concurrent posts, the kept department, position and duty come from
                    // whichever row the DAC returned first. Example: rows UserNo 7 (dept A), 7
                    // (dept B) and 9 give User 7 with dept A, then User 9.
                    if (_dedupUserNos.Contains(_tempUserNo) == false)
                    {
                        // Name_Default keeps the raw unsuffixed name and Name_EN to Name_VN keep
                        // the raw per-language names, while Name carries the resolved display
                        // name. BirthDate is assigned without a cast, so the raw cell value,
                        // DBNull included, passes through to the property.
                        _user = new Organization.DataModel.User()
                        {
                            UserNo = (int)_userRow["UserNo"]
                            , ModUserNo = (int)_userRow["ModUserNo"]
                            , ModDate = (DateTime)_userRow["ModDate"]
                            , UserID = (string)_userRow["UserID"]
                            , Name_Default = _userName
                            , Name_EN = _userName_EN
                            , Name_CH = _userName_CH
                            , Name_JP = _userName_JP
                            , Name_VN = _userName_VN
                            , Name = _userName_Now
                            , MailAddress = (string)_userRow["MailAddress"]
                            , CellPhone = (string)_userRow["CellPhone"]
                            , CompanyPhone = (string)_userRow["CompanyPhone"]
                            , UserPhoto = (bool)_userRow["UserPhoto"]
                            , Photo = (string)_userRow["Photo"]
                            , Enabled = (bool)_userRow["Enabled"]
                            , DepartNo = (int)_userRow["DepartNo"]
                            , DepartName = _departText
                            , DepartSortNo = (int)_userRow["DepartSortNo"]
                            , PositionNo = (int)_userRow["PositionNo"]
                            , PositionName = _positionText
                            , PositionSortNo = (int)_userRow["PositionSortNo"]
                            , DutyNo = (int)_userRow["DutyNo"]
                            , DutyName = _dutyText
                            , DutySortNo = (int)_userRow["DutySortNo"]
                            , BirthDate = _userRow["BirthDate"]
                        };

                        // Enabled is read again from the row; it holds the same value just stored
                        // in _user.Enabled.
                        if ((bool)_userRow["Enabled"]) //재직자만 모아놓은 리스트
                        {
                            _userDataList.Add(_user);
                        }
                        else
                        {
                            _disabledUserDataList.Add(_user); //퇴직자만 모아놓은 리스트
                        }
                        // The UserNo is recorded only after the User is added. The first
                        // occurrence is kept, and every later row with this UserNo fails the
                        // Contains check above.
                        _dedupUserNos.Add(_tempUserNo);
                    }

                }
            }
            else
            {
                //중복제거 하지 않아도 된다면....겸직이 있으면 모두다 뿌려준다는것임.

                foreach (DataRow _userRow in _userDataTable.Rows)
                {
                    // Without deduplication every row becomes its own User. A user with two posts
                    // appears twice, with the same UserNo but different department, position or
                    // duty values.
                    _userName = (string)_userRow["Name"];
                    _userName_EN = (string)_userRow["Name_EN"];
                    _userName_CH = (string)_userRow["Name_CH"];
                    _userName_JP = (string)_userRow["Name_JP"];
                    _userName_VN = (string)_userRow["Name_VN"];
                    // Same language rules as the deduplicating loop. Keeping results consistent
                    // means a change here must also go into that loop and into both loops of the
                    // paging method.
                    if (mUserInfoHelper.LanguageCode == "KO")
                    {
                        _userName_Now = _userName;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName_EN; }

                        _departText = (string)_userRow["DepartName"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName_EN"]; }

                        _positionText = (string)_userRow["PositionName"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName_EN"]; }

                        _dutyText = (string)_userRow["DutyName"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName_EN"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "EN")
                    {
                        // EN prefers the _EN columns and falls back to the unsuffixed columns, as
                        // in the deduplicating loop.
                        _userName_Now = _userName_EN;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_EN"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_EN"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_EN"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "CH")
                    {
                        _userName_Now = _userName_CH;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_CH"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_CH"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_CH"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "JP")
                    {
                        _userName_Now = _userName_JP;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_JP"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_JP"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_JP"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "VN")
                    {
                        _userName_Now = _userName_VN;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_VN"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_VN"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_VN"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else
                    {
                        // Any unlisted LanguageCode resolves exactly like EN here too.
                        _userName_Now = _userName_EN;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_EN"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_EN"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_EN"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }

                    // Built for every row; this branch does no UserNo tracking.
                    _user = new Organization.DataModel.User()
                    {
                        UserNo = (int)_userRow["UserNo"]
                        , ModUserNo = (int)_userRow["ModUserNo"]
                        , ModDate = (DateTime)_userRow["ModDate"]
                        , UserID = (string)_userRow["UserID"]
                        , Name_Default = _userName
                        , Name_EN = _userName_EN
                        , Name_CH = _userName_CH
                        , Name_JP = _userName_JP
                        , Name_VN = _userName_VN
                        , Name = _userName_Now
                        , MailAddress = (string)_userRow["MailAddress"]
                        , CellPhone = (string)_userRow["CellPhone"]
                        , CompanyPhone = (string)_userRow["CompanyPhone"]
                        , UserPhoto = (bool)_userRow["UserPhoto"]
                        , Photo = (string)_userRow["Photo"]
                        , Enabled = (bool)_userRow["Enabled"]
                        , DepartNo = (int)_userRow["DepartNo"]
                        , DepartName = _departText
                        , DepartSortNo = (int)_userRow["DepartSortNo"]
                        , PositionNo = (int)_userRow["PositionNo"]
                        , PositionName = _positionText
                        , PositionSortNo = (int)_userRow["PositionSortNo"]
                        , DutyNo = (int)_userRow["DutyNo"]
                        , DutyName = _dutyText
                        , DutySortNo = (int)_userRow["DutySortNo"]
                        , BirthDate = _userRow["BirthDate"]
                    };

                    // This split gives the same enabled-before-disabled ordering as the
                    // deduplicating branch.
                    if ((bool)_userRow["Enabled"])  //재직자만 모아놓은 리스트
                    {
                        _userDataList.Add(_user);
                    }
                    else
                    {
                        _disabledUserDataList.Add(_user); //퇴직자만 모아놓은 리스트
                    }
                }
            }
            //퇴직자는 재직자 뒤에 붙임.
            if (_disabledUserDataList.Count > 0) { _userDataList.AddRange(_disabledUserDataList); }
            // Result order is enabled users in row order, then disabled users in row order.
            // Example: rows enabled A, disabled B, enabled C return A, C, B. An empty table yields
            // an empty list. The result is a new List copied from _userDataList.
            return new System.Collections.Generic.List<Platform.Organization.DataModel.User>(_userDataList);
        }

        /// <summary>
        /// Field Select 조직도 검색에서 마우스 쓰고 있는 조직도에서 쓰는 전체 사용자 목록 읽기인 경우에만 아래 조건으로 데이터 처리한다.
        /// </summary>
        public WelmeVex.Platform.Organization.DataModel.Organization GetAllUsers_ToSearch_Field_Paging(int currentPageIndex, int pagePerCount, string searchText, bool alsoDisabled = false, bool isDeduplication = true, string treeType = "")
        {
            // A separate UserDac per call, as in the non-paging method.
            UserDac _userDac = new UserDac();

            // The DAC receives page index, page size, alsoDisabled, searchText and treeType;
            // treeType is used nowhere else here. The DataSet must hold two tables: table 0 with a
            // "cnt" column in its first row, and table 1 with this page's user rows.
            DataSet _userDataset = _userDac.GetAllUsers_ToSearch_Field_Paging(currentPageIndex, pagePerCount, alsoDisabled, searchText, treeType);

            // Collects enabled users for this page only; disabled ones are appended after the
            // loop.
            System.Collections.Generic.List<DataModel.User> _userDataList = new List<DataModel.User>(); //DataTable 을 리스트롤 변환해 담을 그릇

            //퇴직자는 따로 담았다가 재직자 목록 뒤에 붙임.
            System.Collections.Generic.List<DataModel.User> _disabledUserDataList = new List<DataModel.User>();

            // Same per-row working variables as in GetAllUsers_ToSearch; every pass overwrites
            // them before use.
            string _userName = "";
            string _userName_EN = "";
            string _userName_Now = "";
            string _departText = "";
            string _positionText = "";
            string _dutyText = "";

            string _userName_CH = "";
            string _userName_JP = "";

            string _userName_VN = "";

            DataModel.User _user = null;

            // The total match count comes from the first row of table 0. Convert.ToInt32 accepts
            // whatever numeric type the query returns. If table 0 has no rows, Rows[0] throws
            // IndexOutOfRangeException. A DBNull cnt makes Convert.ToInt32 throw
            // InvalidCastException.
            int _totalCount = System.Convert.ToInt32(_userDataset.Tables[0].Rows[0]["cnt"]);
            // Ceiling division. pagePerCount must be positive, because zero throws
            // DivideByZeroException. Example: 45 matches at 20 per page give 2 full pages, and the
            // remainder of 5 adds one, for 3 pages.
            int _totalPage = _totalCount / pagePerCount;
            if (_totalCount % pagePerCount > 0) _totalPage++;

            // With no matches the page count would be 0, so it is replaced by the requested page
            // index. A request for page 1 that finds nothing reports TotalPageCount 1, while a
            // currentPageIndex of 0 leaves it at 0.
            if (_totalPage == 0) _totalPage = currentPageIndex;

            // As in the non-paging method, the configuration value replaces the isDeduplication
            // argument.
            Center.Business.ConfigurationBiz _conf = new Platform.Center.Business.ConfigurationBiz(this.mUserInfoHelper);
            //중복제거 여부는 설정값을 따름
            isDeduplication = _conf.USE_isDeduplication;

            //중복제거 여부
            if (isDeduplication == true)
            {
                //중복제거 해야한다면.... 겸직이 있어도 1건만 뿌려준다는것임.

                System.Collections.Generic.List<int> _dedupUserNos = new List<int>(); //중복제거한 사용자에 대한 키인 Userno를 임시로 담는 리스트

                int _tempUserNo = 0;

                // Rows come from table 1. _dedupUserNos lives only for this call, so duplicates
                // are removed only among this page's rows. TotalCount and TotalPageCount come from
                // cnt and do not reflect rows dropped here.
                foreach (DataRow _userRow in _userDataset.Tables[1].Rows)
                {
                    // UserNo is the deduplication key; the same column is read again into the User
                    // below.
                    _tempUserNo = (int)_userRow["UserNo"];
                    _userName = (string)_userRow["Name"];
                    _userName_EN = (string)_userRow["Name_EN"];
                    _userName_CH = (string)_userRow["Name_CH"];
                    _userName_JP = (string)_userRow["Name_JP"];
                    _userName_VN = (string)_userRow["Name_VN"];

                    // Same language rules and fallbacks as GetAllUsers_ToSearch: KO falls back to
                    // _EN, the others to the unsuffixed columns.
                    if (mUserInfoHelper.LanguageCode == "KO")
                    {
                        _userName_Now = _userName;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName_EN; }

                        _departText = (string)_userRow["DepartName"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName_EN"]; }

                        _positionText = (string)_userRow["PositionName"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName_EN"]; }

                        _dutyText = (string)_userRow["DutyName"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName_EN"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "EN")
                    {
                        // EN prefers the _EN columns with the unsuffixed ones as fallback.
                        _userName_Now = _userName_EN;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_EN"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_EN"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_EN"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "CH")
                    {
                        _userName_Now = _userName_CH;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_CH"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_CH"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_CH"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "JP")
                    {
                        _userName_Now = _userName_JP;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_JP"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_JP"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_JP"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "VN")
                    {
                        _userName_Now = _userName_VN;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_VN"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_VN"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_VN"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else
                    {
                        // Any unlisted LanguageCode resolves exactly like EN.
                        _userName_Now = _userName_EN;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_EN"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_EN"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_EN"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }

                    // Keeps only the first row per UserNo within this page. Example: page rows 7,
                    // 7, 9 give two Users.
                    if (_dedupUserNos.Contains(_tempUserNo) == false)
                    {
                        // ExtensionNumber is set only when table 1 has that column; otherwise it
                        // gets an empty string. The check is there because indexing a DataRow by a
                        // missing column name throws ArgumentException. The other columns have no
                        // such check and must be present.
                        _user = new Organization.DataModel.User()
                        {
                            UserNo = (int)_userRow["UserNo"]
                            , ModUserNo = (int)_userRow["ModUserNo"]
                            , ModDate = (DateTime)_userRow["ModDate"]
                            , UserID = (string)_userRow["UserID"]
                            , Name_Default = _userName
                            , Name_EN = _userName_EN
                            , Name_CH = _userName_CH
                            , Name_JP = _userName_JP
                            , Name_VN = _userName_VN
                            , Name = _userName_Now
                            , MailAddress = (string)_userRow["MailAddress"]
                            , CellPhone = (string)_userRow["CellPhone"]
                            , CompanyPhone = (string)_userRow["CompanyPhone"]
                            , ExtensionNumber = _userRow.Table.Columns.Contains("ExtensionNumber") ? (string)_userRow["ExtensionNumber"] : "",
                            UserPhoto = (bool)_userRow["UserPhoto"]
                            , Photo = (string)_userRow["Photo"]
                            , Enabled = (bool)_userRow["Enabled"]
                            , DepartNo = (int)_userRow["DepartNo"]
                            , DepartName = _departText
                            , DepartSortNo = (int)_userRow["DepartSortNo"]
                            , PositionNo = (int)_userRow["PositionNo"]
                            , PositionName = _positionText
                            , PositionSortNo = (int)_userRow["PositionSortNo"]
                            , DutyNo = (int)_userRow["DutyNo"]
                            , DutyName = _dutyText
                            , DutySortNo = (int)_userRow["DutySortNo"]
                            , BirthDate = _userRow["BirthDate"]
                        };

                        // Enabled users go first, disabled users into the separate list.
                        if ((bool)_userRow["Enabled"]) //재직자만 모아놓은 리스트
                        {
                            _userDataList.Add(_user);
                        }
                        else
                        {
                            _disabledUserDataList.Add(_user); //퇴직자만 모아놓은 리스트
                        }
                        // Recorded after adding, so later rows with this UserNo on the same page
                        // are skipped.
                        _dedupUserNos.Add(_tempUserNo);
                    }

                }
            }
            else
            {
                //중복제거 하지 않아도 된다면....겸직이 있으면 모두다 뿌려준다는것임.

                foreach (DataRow _userRow in _userDataset.Tables[1].Rows)
                {
                    // Every row on the page becomes a User, so a user with concurrent posts can
                    // appear more than once.
                    _userName = (string)_userRow["Name"];
                    _userName_EN = (string)_userRow["Name_EN"];
                    _userName_CH = (string)_userRow["Name_CH"];
                    _userName_JP = (string)_userRow["Name_JP"];
                    _userName_VN = (string)_userRow["Name_VN"];
                    // Same per-language resolution as the deduplicating loop above.
                    if (mUserInfoHelper.LanguageCode == "KO")
                    {
                        _userName_Now = _userName;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName_EN; }

                        _departText = (string)_userRow["DepartName"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName_EN"]; }

                        _positionText = (string)_userRow["PositionName"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName_EN"]; }

                        _dutyText = (string)_userRow["DutyName"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName_EN"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "EN")
                    {
                        _userName_Now = _userName_EN;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_EN"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_EN"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_EN"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "CH")
                    {
                        _userName_Now = _userName_CH;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_CH"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_CH"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_CH"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "JP")
                    {
                        _userName_Now = _userName_JP;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_JP"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_JP"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_JP"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else if (mUserInfoHelper.LanguageCode == "VN")
                    {
                        _userName_Now = _userName_VN;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_VN"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_VN"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_VN"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }
                    else
                    {
                        // Unlisted language codes resolve like EN.
                        _userName_Now = _userName_EN;
                        if (String.IsNullOrWhiteSpace(_userName_Now)) { _userName_Now = _userName; }

                        _departText = (string)_userRow["DepartName_EN"];
                        if (String.IsNullOrWhiteSpace(_departText)) { _departText = (string)_userRow["DepartName"]; }

                        _positionText = (string)_userRow["PositionName_EN"];
                        if (String.IsNullOrWhiteSpace(_positionText)) { _positionText = (string)_userRow["PositionName"]; }

                        _dutyText = (string)_userRow["DutyName_EN"];
                        if (String.IsNullOrWhiteSpace(_dutyText)) { _dutyText = (string)_userRow["DutyName"]; }
                    }

                    // Same mapping as the deduplicating branch, except ExtensionNumber, which this
                    // initializer does not set.
                    _user = new Organization.DataModel.User()
                    {
                        UserNo = (int)_userRow["UserNo"]
                        , ModUserNo = (int)_userRow["ModUserNo"]
                        , ModDate = (DateTime)_userRow["ModDate"]
                        , UserID = (string)_userRow["UserID"]
                        , Name_Default = _userName
                        , Name_EN = _userName_EN
                        , Name_CH = _userName_CH
                        , Name_JP = _userName_JP
                        , Name_VN = _userName_VN
                        , Name = _userName_Now
                        , MailAddress = (string)_userRow["MailAddress"]
                        , CellPhone = (string)_userRow["CellPhone"]
                        , CompanyPhone = (string)_userRow["CompanyPhone"]
                        , UserPhoto = (bool)_userRow["UserPhoto"]
                        , Photo = (string)_userRow["Photo"]
                        , Enabled = (bool)_userRow["Enabled"]
                        , DepartNo = (int)_userRow["DepartNo"]
                        , DepartName = _departText
                        , DepartSortNo = (int)_userRow["DepartSortNo"]
                        , PositionNo = (int)_userRow["PositionNo"]
                        , PositionName = _positionText
                        , PositionSortNo = (int)_userRow["PositionSortNo"]
                        , DutyNo = (int)_userRow["DutyNo"]
                        , DutyName = _dutyText
                        , DutySortNo = (int)_userRow["DutySortNo"]
                        , BirthDate = _userRow["BirthDate"]
                    };

                    // Keeps the enabled-before-disabled ordering used in every branch.
                    if ((bool)_userRow["Enabled"])  //재직자만 모아놓은 리스트
                    {
                        _userDataList.Add(_user);
                    }
                    else
                    {
                        // Disabled users wait here until the loop ends and are then appended.
                        _disabledUserDataList.Add(_user); //퇴직자만 모아놓은 리스트
                    }
                }
            }
            //퇴직자는 재직자 뒤에 붙임.
            if (_disabledUserDataList.Count > 0) { _userDataList.AddRange(_disabledUserDataList); }
            // Wraps the page. User is the merged list (enabled, then disabled) and TotalCount is
            // cnt from table 0. TotalPageCount is the adjusted ceiling value. CurrentPageIndex is
            // returned as passed, with no range check against TotalPageCount.
            return new Platform.Organization.DataModel.Organization
            {
                User = _userDataList
                        , TotalCount = _totalCount
                        , TotalPageCount = _totalPage
                        , CurrentPageIndex = currentPageIndex
            };
        }
    }
}
