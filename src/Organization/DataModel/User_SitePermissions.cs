namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// 사용자권한모델 입니다.
    /// </summary>
    public class User_SitePermissions
    {
        /// <summary>
        /// 결재자번을 가져오거나 설정합니다.
        /// </summary>
        public int UserNo { get; set; }
        /// <summary>
        /// 사용자ID을 가져오거나 설정합니다.
        /// </summary>
        public string UserID { get; set; }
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
        /// 부서명을 가져오거나 설정합니다.
        /// </summary>
        public string DepartName { get; set; }
        /// <summary>
        /// 직급명을 가져오거나 설정합니다.
        /// </summary>
        public string PositionName { get; set; }
        /// <summary>
        /// 직책명을 가져오거나 설정합니다.
        /// </summary>
        public string DutyName { get; set; }
        /// <summary>
        /// 사이트권한을 가져오거나 설정합니다.
        /// </summary>
        public string SitePermission { get; set; }
    }
}
