namespace WelmeVex.Platform.Main
{
    /// <summary>
    /// 사용자 위젯 종류
    /// </summary>
    public class UserWidgetType
    {
        /// <summary>
        /// 없음
        /// </summary>
        public const int None = 0;
        /// <summary>
        /// 이미지
        /// </summary>
        public const int Image = 1;
    }
}
