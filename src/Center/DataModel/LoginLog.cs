/*
 * One login record: a long log number, the user, the client IP and the login time.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class LoginLog
    {
        public long LogNo { get; set; }
        public int UserNo { get; set; }
        public string ClientIP { get; set; }
        public DateTime LoginDate { get; set; }

        public LoginLog() { }
    }
}
