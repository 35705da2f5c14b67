using WelmeVex.Platform.Organization.DataModel;
using System.Collections.Generic;

namespace WelmeVex.Platform.Main.DataModel
{
    /// <summary>
    /// One account view per identity; a user with several identities carries the others in Items,
    /// each an AccountVM of its own.
    /// </summary>
    public class  AccountVM
    {
        /// <summary>
        /// 사용자 번호
        /// </summary>
        public int UserNo { get; set; }

        /// <summary>
        /// 사용자 아이디
        /// </summary>
        public string UserID { get; set; }

        /// <summary>
        /// 사용자 이름
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 부서 이름
        /// </summary>
        public string DepartName { get; set; }
        
        /// <summary>
        /// 회사 이름
        /// </summary>
        public string TopDepartName { get; set; }

        /// <summary>
        /// 사진 URL
        /// </summary>
        public string Photo { get; set; }

        /// <summary>
        /// 화면 타입 (G1,G2)
        /// </summary>
        public string UIType { get; set; }


        /// <summary>
        /// 소속 수
        /// </summary>
        public int BelongsCount { get; set; }
        /// <summary>
        /// 시스템 관리자
        /// </summary>

        public bool mIsAdministrator { get; set; }

        /// <summary>
        /// 화면 구성 상위부서 보기
        /// </summary>

        public bool USE_Organization_ViewType { get; set; }
        /// <summary>
        /// 조직도-주소록 검색용으로 사용할 필드 사용
        /// </summary>
        public bool USE_Organization_SearchField { get; set; }
        /// <summary>
        /// 조직도-주소록 성 별 컬럼 표시
        /// </summary>
        public bool USE_Sex_DISPLAY { get; set; }
        /// <summary>
        /// 조직도-주소록 입사일 컬럼 표시
        /// </summary>
        public bool USE_EntranceDate_DISPLAY { get; set; }
        /// <summary>
        /// 조직도-주소록 생일 컬럼 표시
        /// </summary>
        public bool USE_BirthDate_DISPLAY { get; set; }

        /// <summary>
        /// 조직도-주소록 회사번호 컬럼 표시
        /// </summary>
        public bool USE_CompanyPhone_DISPLAY { get; set; }
        /// <summary>
        /// 조직도-주소록 휴대폰번호 컬럼 표시
        /// </summary>
        public bool USE_CellPhone_DISPLAY { get; set; }
        /// <summary>
        /// 조직도 기수보기
        /// </summary>
        public bool USE_Organization_Position_Tap_Enabled { get; set; }
        /// <summary>
        /// 다중신분 계정
        /// </summary>
        public List<AccountVM> Items { get; set; }
        /// <summary>
        /// Items is created empty here so callers can add nested identities without a null check;
        /// nested accounts get their own empty list too.
        /// </summary>
        public AccountVM()
        {
            // Nested entries are not bounded by the type itself, so any recursion over Items
            // relies on the data not forming a cycle.
            Items = new List<AccountVM>();
        }
    }
}
