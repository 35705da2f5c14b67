/*
 * Describes one mobile device by number, serial number and OS version, with an Allow flag.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class MobileDevice
    {
        public long DeviceNo { get; set; }
        public string SerialNumber { get; set; }
        public string OSVersion { get; set; }
        public bool Allow { get; set; }

        public MobileDevice() { }
    }
}
