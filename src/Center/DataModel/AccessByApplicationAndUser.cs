/*
 * Holds one user's number, name and access count as a row of per-user access totals.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class AccessByApplicationAndUser
    {
        public int UserNo { get; set; }
        public string UserName { get; set; }
        public int AccessCount { get; set; }
    }
}
