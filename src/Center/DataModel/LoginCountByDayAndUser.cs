/*
 * Holds one user's number, name and login count as a settable row.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class LoginCountByDayAndUser
    {
        public int UserNo { get; set; }
        public string UserName { get; set; }
        public int LoginCount { get; set; }

        public LoginCountByDayAndUser() { }
    }
}
