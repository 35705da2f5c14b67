/*
 * One PC session row: its long number, the user and the session ID. Unlike MobileSession, it has
 * no device number.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class PCSession
    {
        public long SessionNo { get; set; }
        public int UserNo { get; set; }
        public string SessionID { get; set; }

        public PCSession() { }
    }
}
