namespace WelmeVex.Platform.Center
{
    /// <summary>
    /// 응용프로그램 상태
    /// </summary>
    public class ApplicationStatus
    {
        /// <summary>
        /// 신청하지 않은 상태
        /// </summary>
        public const int None = 0;
        /// <summary>
        /// 사용계약이 완료된(Enabled) 상태
        /// </summary>
        public const int Enabled = 1;
    }
}
