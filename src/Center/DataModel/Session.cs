namespace WelmeVex.Platform.Center.DataModel
{
    /// <summary>
    /// The minimal identity attached to a session.
    /// </summary>
    public class Session
    {
        public int UserNo { get; set; }
        public string UserID { get; set; }
        public string SessionID { get; set; }

        public Session() { }
    }
}
