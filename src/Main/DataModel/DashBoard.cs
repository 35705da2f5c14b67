using System;

namespace WelmeVex.Platform.Main.DataModel
{
    /// <summary>
    /// 대시보드
    /// </summary>
    public class DashBoard
    {
        /// <summary>
        /// 보드 번호
        /// </summary>
        public int BoardNo { get; set; }
        /// <summary>
        /// 수정자 번호
        /// </summary>
        public int ModUserNo { get; set; }
        /// <summary>
        /// 수정 일자
        /// </summary>
        public DateTime ModDate { get; set; }
        /// <summary>
        /// 이름
        /// </summary>
        public string Name { get; set; }
    }
}
