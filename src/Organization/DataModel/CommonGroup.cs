using System;
using System.Collections.Generic;

namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// 공통그룹정보 Model 입니다.
    /// </summary>
    public class CommonGroup
    {
        /// <summary>
        /// 그룹번호을 가져오거나 설정합니다.
        /// </summary>
        public long GroupNo { get; set; }
        /// <summary>
        /// 수정자사번을 가져오거나 설정합니다.
        /// </summary>
        public int ModUserNo { get; set; }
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
        public List<int> ListOfUsers { get; set; }
    }
}
