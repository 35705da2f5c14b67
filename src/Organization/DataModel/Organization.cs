using System.Collections.Generic;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// 조직 Model 입니다.
    /// </summary>
    public class Organization
    {
        private List<User> _User;
        /// <summary>
        /// 사용자 목록을 가져오거나 설정합니다.
        /// </summary>
        public List<User> User { get; set; }
        /// <summary>
        /// 전체 레코드 수를 가져오거나 설정합니다.
        /// </summary>
        public int TotalCount { get; set; }
        /// <summary>
        /// 전체 페이지 수을 가져오거나 설정합니다
        /// </summary>
        public int TotalPageCount { get; set; }

        /// <summary>
        /// 현재 페이지 인덱스을 가져오거나 설정합니다.
        /// </summary>
        public int CurrentPageIndex { get; set; }

    }
}
