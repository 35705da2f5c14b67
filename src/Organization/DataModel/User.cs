using System;
using System.Collections.Generic;

namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// 사용자정보 Model 입니다.
    /// </summary>
    public class User
    {
        /// <summary>
        /// 사번을 가져오거나 설정합니다.
        /// </summary>
        public int UserNo { get; set; }
        /// <summary>
        /// 수정자사번을 가져오거나 설정합니다.
        /// </summary>
        public int ModUserNo { get; set; }
        /// <summary>
        /// 수정일시을 가져오거나 설정합니다.
        /// </summary>
        public DateTime ModDate { get; set; }
        /// <summary>
        /// 사용자ID을 가져오거나 설정합니다.
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// 비밀번호을 가져오거나 설정합니다.
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 비밀번호변경일시을 가져오거나 설정합니다.
        /// </summary>
        public DateTime PasswordChangeDate { get; set; }
        /// <summary>
        /// 이름을 가져오거나 설정합니다.
        /// </summary>
        public string Name_Default { get; set; }
        /// <summary>
        /// 이름(영문)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_EN { get; set; }
        /// <summary>
        /// 이름(중문)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_CH { get; set; }
        /// <summary>
        /// 이름(일문)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_JP { get; set; }
        /// <summary>
        /// 이름(베트남어)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_VN { get; set; }
        /// <summary>
        /// 이름을 가져오거나 설정합니다.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 메일주소을 가져오거나 설정합니다.
        /// </summary>
        public string MailAddress { get; set; }
        /// <summary>
        /// 성별을 가져오거나 설정합니다.
        /// </summary>
        public int Sex { get; set; }

        /// <summary>
        /// 핸드폰을 가져오거나 설정합니다.
        /// </summary>
        public string CellPhone { get; set; }
        /// <summary>
        /// 회사 전화번호을 가져오거나 설정합니다.
        /// </summary>
        public string CompanyPhone { get; set; }
        /// <summary>
        /// 내선번호을 가져오거나 설정합니다.
        /// </summary>
        public string ExtensionNumber { get; set; }
        /// <summary>
        /// 팩스번호을 가져오거나 설정합니다.
        /// </summary>
        public string FaxNumber { get; set; }
        /// <summary>
        /// 입사일을 가져오거나 설정합니다.
        /// </summary>
        public object EntranceDate { get; set; }
        /// <summary>
        /// 생일을 가져오거나 설정합니다.
        /// </summary>
        public object BirthDate { get; set; }

        /// <summary>
        /// 입사일을 가져오거나 설정합니다.
        /// </summary>
        public bool EntranceDate_Bool { get; set; }

        /// <summary>
        /// 생일을 가져오거나 설정합니다.
        /// </summary>
        public bool BirthDate_Bool { get; set; }

        /// <summary>
        /// 사용자 생일구분을 가져오거나 설정합니다. [0]양력 [1]음력 [2]음력윤달 
        /// </summary>
        public int BirthDateType { get; set; }
        /// <summary>
        /// 사용자사진유무을 가져오거나 설정합니다.
        /// </summary>
        public bool UserPhoto { get; set; }

        /// <summary>
        /// 사진을 가져오거나 설정합니다.
        /// </summary>
        public string Photo { get; set; }
        /// <summary>
        /// 비활성처리여부을 가져오거나 설정합니다.
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// 가상사용자여부을 가져오거나 설정합니다.
        /// </summary>
        public bool IsVirtual { get; set; }
        /// <summary>
        /// 소속부서정보목록을 가져오거나 설정합니다.
        /// </summary>
        public List<BelongToDepartment> Belongs { get; set; }
        /// <summary>
        /// 대표부서No을 가져오거나 설정합니다.
        /// </summary>
        public int DepartNo { get; set; }
        /// <summary>
        /// 부모부서명을 가져오거나 설정합니다.
        /// </summary>
        public string TopDepartName { get; set; }
        /// <summary>
        /// 대표부서명을 가져오거나 설정합니다.
        /// </summary>
        public string DepartName { get; set; }
        /// <summary>
        /// 부서약칭을 가져오거나 설정합니다.
        /// </summary>
        public string ShortName { get; set; }
        /// <summary>
        /// 부서정렬순번을 가져오거나 설정합니다.
        /// </summary>
        public int DepartSortNo { get; set; }

        /// <summary>
        /// 대표직급No을 가져오거나 설정합니다.
        /// </summary>
        public int PositionNo { get; set; }
        /// <summary>
        /// 직급명을 가져오거나 설정합니다.
        /// </summary>
        public string PositionName { get; set; }
        /// <summary>
        /// 직급정렬순번을 가져오거나 설정합니다.
        /// </summary>
        public int PositionSortNo { get; set; }
        /// <summary>
        /// 직책No을 가져오거나 설정합니다.
        /// </summary>
        public int DutyNo { get; set; }
        /// <summary>
        /// 직책명을 가져오거나 설정합니다.
        /// </summary>
        public string DutyName { get; set; }
        /// <summary>
        /// 직책정렬순서을 가져오거나 설정합니다.
        /// </summary>
        public int DutySortNo { get; set; }
        /// <summary>
        /// 추가필드목록을 가져오거나 설정합니다.
        /// </summary>
        public List<UserAddfield> UserAddfield { get; set; }

        /// <summary>
        /// ID를 포함한 이름을 가져옵니다.
        /// </summary>
        public string NameAndUserID
        {
            get
            {
                // Example: Name "Alex" with UserID "alex01" gives "Alex (alex01)". string.Format
                // renders a null argument as empty, so a null Name gives " (alex01)".
                return string.Format("{0} ({1})", Name, UserID);
            }
        }

        /// <summary>
        /// 사용자 Avatar URL 을 가져오거나 설정합니다.
        /// </summary>
        public string AvatarUrl { get; set; }
    }
    /// <summary>
    /// A narrower user shape with no inheritance from User, so converting between them means
    /// copying each property by hand. It has no DepartNo, PositionNo, DutyNo, their names or sort
    /// numbers, FaxNumber, IsVirtual or the birth-date flags. It adds StateMessage, which User
    /// lacks. Its Belongs list uses BelongToDepartment_CrewChat, which has no TopDepartName.
    /// EntranceDate and BirthDate are typed object here, as in User, so readers must check the
    /// runtime type before casting.
    /// </summary>
    public class User_CrewChat
    {
        /// <summary>
        /// 사번을 가져오거나 설정합니다.
        /// </summary>
        public int UserNo { get; set; }
        /// <summary>
        /// 수정자사번을 가져오거나 설정합니다.
        /// </summary>
        public int ModUserNo { get; set; }
        /// <summary>
        /// 사용자ID을 가져오거나 설정합니다.
        /// </summary>
        public string UserID { get; set; }
        /// <summary>
        /// 비밀번호을 가져오거나 설정합니다.
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// 비밀번호변경일시을 가져오거나 설정합니다.
        /// </summary>
        public DateTime PasswordChangeDate { get; set; }
        /// <summary>
        /// 이름을 가져오거나 설정합니다.
        /// </summary>
        public string Name_Default { get; set; }
        /// <summary>
        /// 이름(영문)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_EN { get; set; }
        /// <summary>
        /// 이름(중문)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_CH { get; set; }
        /// <summary>
        /// 이름(일문)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_JP { get; set; }
        /// <summary>
        /// 이름(베트남어)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_VN { get; set; }
        /// <summary>
        /// 이름을 가져오거나 설정합니다.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 메일주소을 가져오거나 설정합니다.
        /// </summary>
        public string MailAddress { get; set; }
        /// <summary>
        /// 성별을 가져오거나 설정합니다.
        /// </summary>
        public int Sex { get; set; }

        /// <summary>
        /// 핸드폰을 가져오거나 설정합니다.
        /// </summary>
        public string CellPhone { get; set; }
        /// <summary>
        /// 회사 전화번호을 가져오거나 설정합니다.
        /// </summary>
        public string CompanyPhone { get; set; }
        /// <summary>
        /// 내선번호을 가져오거나 설정합니다.
        /// </summary>
        public string ExtensionNumber { get; set; }
        /// <summary>
        /// 입사일을 가져오거나 설정합니다.
        /// </summary>
        public object EntranceDate { get; set; }
        /// <summary>
        /// 생일을 가져오거나 설정합니다.
        /// </summary>
        public object BirthDate { get; set; }
        /// <summary>
        /// 사용자사진유무을 가져오거나 설정합니다.
        /// </summary>
        public bool UserPhoto { get; set; }

        /// <summary>
        /// 사진을 가져오거나 설정합니다.
        /// </summary>
        public string Photo { get; set; }
        /// <summary>
        /// 비활성처리여부을 가져오거나 설정합니다.
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// 상태메세지을 가져오거나 설정합니다.
        /// </summary>
        public string StateMessage { get; set; }
        /// <summary>
        /// 수정일시을 가져오거나 설정합니다.
        /// </summary>
        public DateTime ModDate { get; set; }
        /// <summary>
        /// 사용자 Avatar URL 을 가져오거나 설정합니다.
        /// </summary>
        public string AvatarUrl { get; set; }
        /// <summary>
        /// 소속부서정보목록을 가져오거나 설정합니다.
        /// </summary>
        public List<BelongToDepartment_CrewChat> Belongs { get; set; }
        /// <summary>
        /// 추가필드목록을 가져오거나 설정합니다.
        /// </summary>
        public List<UserAddfield> UserAddfield { get; set; }
    }


}
