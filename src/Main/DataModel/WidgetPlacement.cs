using System;

namespace WelmeVex.Platform.Main.DataModel
{
    /// <summary>
    /// 위젯 배치
    /// </summary>
    public class WidgetPlacement
    {
        /// <summary>
        /// 배치 번호
        /// </summary>
        public int PlaceNo { get; set; }
        /// <summary>
        /// 수정자 번호
        /// </summary>
        public int ModUserNo { get; set; }
        /// <summary>
        /// 수정 일자
        /// </summary>
        public DateTime ModDate { get; set; }
        /// <summary>
        /// 위젯 번호
        /// </summary>
        public int WidgetNo { get; set; }
        /// <summary>
        /// 보드 번호
        /// </summary>
        public int BoardNo { get; set; }
        /// <summary>
        /// 고정 여부
        /// </summary>
        public bool IsFixed { get; set; }
        /// <summary>
        /// 왼쪽
        /// </summary>
        public int Left { get; set; }
        /// <summary>
        /// 위쪽
        /// </summary>
        public int Top { get; set; }
        /// <summary>
        /// 너비
        /// </summary>
        public int Width { get; set; }
        /// <summary>
        /// 높이
        /// </summary>
        public int Height { get; set; }
        /// <summary>
        /// 계층 순서
        /// </summary>
        public int ZIndex { get; set; }
        /// <summary>
        /// 위젯 이름
        /// </summary>
        public string WidgetName { get; set; }
        /// <summary>
        /// 컨트롤 URL
        /// </summary>
        public string ControlUrl { get; set; }
    }
}
