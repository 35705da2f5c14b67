/*
 * Response envelope of code, message, status and data; the code defaults to "200" when a caller
 * leaves it unset.
 */
namespace WelmeVex.Platform.Mvc
{
    public class ViewModel
    {
        public string ResCd { get; set; }
        public string ResMsg { get; set; }
        public string Status { get; set; }
        public string ResData { get; set; }

        public ViewModel()
        {
            ResCd = "200";
        }
    }
}
