namespace WelmeVex.Platform.Utility
{
    /// <summary>
    /// TelnetClient에 대한 요약 설명입니다.
    /// </summary>
    public sealed class TelnetClient
    {
        /// <summary>
        /// The class has no members.
        /// </summary>
        public TelnetClient()
        {
        }
    }
}
