using System.Collections.Generic;

namespace WelmeVex.Platform.Main.DataModel
{
    /// <summary>
    /// 위젯 분류 컬렉션
    /// </summary>
    public class WidgetCategoryCollection
    {
        /// <summary>
        /// 모든 분류
        /// </summary>
        public List<WidgetCategory> AllCategories { get; set; }
        /// <summary>
        /// 상위 분류
        /// </summary>
        public List<WidgetCategory> RootCategories { get; set; }
    }
}
