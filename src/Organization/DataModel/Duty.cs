using System;

namespace WelmeVex.Platform.Organization.DataModel
{
    /// <summary>
    /// 직책정보 Model 입니다.
    /// </summary>
    public class Duty
    {
        /// <summary>
        /// 직급No을 가져오거나 설정합니다.
        /// </summary>
        public int DutyNo { get; set; }
        /// <summary>
        /// 수정자사번을 가져오거나 설정합니다.
        /// </summary>
        public int ModUserNo { get; set; }
        /// <summary>
        /// 수정자사번을 가져오거나 설정합니다.
        /// </summary>
        public string ModUserName { get; set; }
        /// <summary>
        /// 수정일시을 가져오거나 설정합니다.
        /// </summary>
        public DateTime ModDate { get; set; }
        /// <summary>
        /// 명칭을 가져오거나 설정합니다.
        /// </summary>
        public string Name_Default { get; set; }
        /// <summary>
        /// 명칭(영문)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_EN { get; set; }
        /// <summary>
        /// 명칭(중문)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_CH { get; set; }
        /// <summary>
        /// 명칭(일문)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_JP { get; set; }
        /// <summary>
        /// 명칭(베트남)을 가져오거나 설정합니다.
        /// </summary>
        public string Name_VN { get; set; }
        /// <summary>
        /// 명칭을 가져오거나 설정합니다.
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 정렬순번을 가져오거나 설정합니다.
        /// </summary>
        public int SortNo { get; set; }
        /// <summary>
        /// 사용여부을 가져오거나 설정합니다.
        /// </summary>
        public bool Enabled { get; set; }
    }


}
