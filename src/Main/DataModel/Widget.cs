using System;

namespace WelmeVex.Platform.Main.DataModel
{
    /// <summary>
    /// 위젯
    /// </summary>
    public class Widget
    {
        /// <summary>
        /// 위젯 번호
        /// </summary>
        public int WidgetNo { get; set; }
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
        /// <summary>
        /// 분류 번호
        /// </summary>
        public int CategoryNo { get; set; }
        /// <summary>
        /// 기본 너비
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// 기본 높이
        /// </summary>
        public int Height { get; set; }
        /// <summary>
        /// 컨트롤 URL
        /// </summary>
        public string ControlUrl { get; set; }
        /// <summary>
        /// 회사용 여부
        /// </summary>
        public bool IsCompany { get; set; }
        /// <summary>
        /// 위젯 사용 여부
        /// </summary>
        public bool Enabled { get; set; }
    }
}
