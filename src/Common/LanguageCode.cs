/*
 * Lists language codes as strings. VN and VI, JP and JA, and CH and ZH are pairs that
 * StringGroupInfo.GetString sends to the same dictionary.
 */
namespace WelmeVex.Platform.Common
{
    public sealed class LanguageCode
    {
        public const string None = "";
        public const string KO = "KO";
        public const string EN = "EN";
        public const string VN = "VN";
        public const string VI = "VI";
        public const string JP = "JP";
        public const string JA = "JA";
        public const string CH = "CH";
        public const string ZH = "ZH";
    }
}
