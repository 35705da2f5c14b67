/*
 * Carries login form input: ID, password, otpNumber, language code and two flags. Everything is
 * settable and starts as null or false.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class LoginVM
    {
        public string UserID { get; set; }
        public string PassWord { get; set; }
        public string otpNumber { get; set; }
        public string LanguageCode { get; set; }
        public bool RememberId { get; set; }
        public bool Keeping { get; set; }
        public LoginVM()
        {
        }
    }
}
