using System.Collections.Generic;

namespace WelmeVex.Platform.Main.DataModel
{
    /// <summary>
    /// 사용자 설정
    /// </summary>
    public class UserSetting
    {
        /// <summary>
        /// 사용자 번호
        /// </summary>
        public int UserNo { get; set; }
        /// <summary>
        /// 사용자 정의 대시보드 사용 여부
        /// </summary>
        public bool UseCustomDashBoard { get; set; }
        /// <summary>
        /// 대쉬보드 정렬 순서
        /// </summary>
        public List<int> DashBoardDisplayOrder { get; set; }
        /// <summary>
        /// 대시보드 변경 시 노티사용 여부
        /// </summary>
        public bool IsDashBoardChangeNotification { get; set; }
        /// <summary>
        /// 업무 첫 이동 기본 프로젝트 코드
        /// </summary>
        public string FirstProjectCode { get; set; }
    }
}
