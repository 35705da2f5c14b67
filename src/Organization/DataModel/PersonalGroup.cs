using System;
using System.Collections.Generic;

namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// 개인그룹 Model 입니다.
    /// </summary>
    public class PersonalGroup
    {
        /// <summary>
        /// 그룹번호을 가져오거나 설정합니다.
        /// </summary>
        public long GroupNo { get; set; }
        /// <summary>
        /// 소유자사번을 가져오거나 설정합니다.
        /// </summary>
        public int UserNo { get; set; }
        /// <summary>
        /// 수정일시을 가져오거나 설정합니다.
        /// </summary>
        public DateTime ModDate { get; set; }
        /// <summary>
        /// 그룹명을 가져오거나 설정합니다.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 정렬순번을 가져오거나 설정합니다.
        /// </summary>
        public int SortNo { get; set; }
        /// <summary>
        /// 사용자사번목록을 가져오거나 설정합니다.
        /// </summary>
        public List<string> ListOfUsers { get; set; }
    }
}
