/*
 * One mobile session row: its long number, the user, the session ID and a device number.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class MobileSession
    {
        public long SessionNo { get; set; }
        public int UserNo { get; set; }
        public string SessionID { get; set; }
        public long DeviceNo { get; set; }

        public MobileSession() { }
    }
}
