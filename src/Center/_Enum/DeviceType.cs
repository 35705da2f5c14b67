/*
 * Names mobile platforms as string constants, unlike the integer device codes in
 * Common.DeviceType.
 */
namespace WelmeVex.Platform.Center._Enum
{
    public sealed class DeviceType
    {
        public const string None = "None";
        public const string Android = "Android";
        public const string iOS = "iOS";
    }
}
