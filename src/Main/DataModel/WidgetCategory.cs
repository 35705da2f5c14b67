using System;
using System.Collections.Generic;

namespace WelmeVex.Platform.Main.DataModel
{
    /// <summary>
    /// 위젯 분류
    /// </summary>
    public class WidgetCategory 
    {
        /// <summary>
        /// 분류 번호
        /// </summary>
        public int CategoryNo { get; set; }
        /// <summary>
        /// 수정자 번호
        /// </summary>
        public int ModUserNo { get; set; }
        /// <summary>
        /// 수정 일자
        /// </summary>
        public DateTime ModDate { get; set; }
        /// <summary>
        /// 상위 번호
        /// </summary>
        public int ParentNo { get; set; }
        /// <summary>
        /// 이름
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 분류 사용 여부
        /// </summary>
        public bool Enabled { get; set; }
        /// <summary>
        /// 하위 분류
        /// </summary>
        public List<WidgetCategory> ChildCategories { get; set; }
    }
}
