namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// 부서별 정렬순번 Model 입니다.
    /// </summary>
    public class SortingEachDepartment
    {
        /// <summary>
        /// 데이터 번호을 가져오거나 설정합니다.
        /// </summary>
        public long DataNo { get; set; }
        /// <summary>
        /// 부서No을 가져오거나 설정합니다.
        /// </summary>
        public int DepartNo { get; set; }
        /// <summary>
        /// 사용자No을 가져오거나 설정합니다.
        /// </summary>
        public int UserNo { get; set; }
        /// <summary>
        /// 정렬순번을 가져오거나 설정합니다.
        /// </summary>
        public int SortNo { get; set; }
    }
}
