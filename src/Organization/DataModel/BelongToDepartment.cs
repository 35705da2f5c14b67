namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// 사용자의 소속부서 정보 Model 입니다.
    /// </summary>
    public class BelongToDepartment
    {
        /// <summary>
        /// 사용자 부서 정렬No을 가져오거나 설정합니다.
        /// </summary>
        public long UserSortNo { get; set; }

        /// <summary>
        /// 사용자소속부서No을 가져오거나 설정합니다.
        /// </summary>
        public long BelongNo { get; set; }
        /// <summary>
        /// 사용자No을 가져오거나 설정합니다.
        /// </summary>
        public int UserNo { get; set; }
        /// <summary>
        /// 부서No을 가져오거나 설정합니다.
        /// </summary>
        public int DepartNo { get; set; }
        /// <summary>
        /// 직급No을 가져오거나 설정합니다.
        /// </summary>
        public int PositionNo { get; set; }
        /// <summary>
        /// 직책No을 가져오거나 설정합니다.
        /// </summary>
        public int DutyNo { get; set; }
        /// <summary>
        /// 기본소속여부을 가져오거나 설정합니다.
        /// </summary>
        public bool IsDefault { get; set; }
        /// <summary>
        /// 부서명을 가져오거나 설정합니다.
        /// </summary>
        public string DepartName { get; set; }
        /// <summary>
        /// 부모부서명을 가져오거나 설정합니다.
        /// </summary>
        public string TopDepartName { get; set; }
        /// <summary>
        /// 부서정렬순번을 가져오거나 설정합니다.
        /// </summary>
        public int DepartSortNo { get; set; }
        /// <summary>
        /// 직급명을 가져오거나 설정합니다.
        /// </summary>
        public string PositionName { get; set; }
        /// <summary>
        /// 직급정렬순번을 가져오거나 설정합니다.
        /// </summary>
        public int PositionSortNo { get; set; }
        /// <summary>
        /// 직책명을 가져오거나 설정합니다.
        /// </summary>
        public string DutyName { get; set; }
        /// <summary>
        /// 직책정렬순서을 가져오거나 설정합니다.
        /// </summary>
        public int DutySortNo { get; set; }

    }
}
