namespace WelmeVex.Platform.Main.DataModel
{
    /// <summary>
    /// 기본 사용자 설정
    /// </summary>
    public class DefaultUserSetting
    {
        /// <summary>
        /// 설정명
        /// </summary>
        public string SettingName { get; set; }
        /// <summary>
        /// 설정값
        /// </summary>
        public string SettingValue { get; set; }
    }
}
