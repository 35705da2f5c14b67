/*
 * Bundles a ConfirmResult with the user number and ID it concerns; all properties are settable.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class LoginConfirmResult
    {
        public ConfirmResult ConfirmResult { get; set; }
        public int UserNo { get; set; }
        public string UserID { get; set; }

        public LoginConfirmResult() { }
    }
}
