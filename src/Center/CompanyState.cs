namespace WelmeVex.Platform.Center
{
    /// <summary>
    /// Integer service states stored per company; Company.GetCompanyStateTitle maps 0 to 3 to
    /// display text and anything else to "Unknown".
    /// </summary>
    public class CompanyState
    {
        /// <summary>
        /// 없음
        /// </summary>
        public const int None = 0;
        /// <summary>
        /// 서비스 중
        /// </summary>
        public const int Running = 1;
        /// <summary>
        /// 서비스 비활성화
        /// </summary>
        public const int Stopped = 2;
        /// <summary>
        /// 생성 중
        /// </summary>
        public const int WaitingForAcceptance = 3;
    }
}
