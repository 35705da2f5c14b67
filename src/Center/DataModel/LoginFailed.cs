/*
 * Carries one user's failed-login details: ID, name, client IP, the failure count and the failure
 * date. All are freely settable.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class LoginFailed
    {
        public int UserNo { get; set; }
        public string UserID { get; set; }
        public string Name { get; set; }
        public string ClientIP { get; set; }
        public int FailedLoginCount { get; set; }
        public DateTime FailedLoginDate { get; set; }

        public LoginFailed() { }
    }
}
