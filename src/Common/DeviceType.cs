/*
 * Gives integer codes for client device kinds, from web browser through Android to Apple devices.
 * The values skip 3.
 */
namespace WelmeVex.Platform.Common
{
    public class DeviceType
    {
        public const int None = 0;
        public const int WebBrowser = 1;
        public const int Android = 2;
        public const int IPod = 4;
        public const int IPhone = 5;
        public const int IPad = 6;
    }
}
