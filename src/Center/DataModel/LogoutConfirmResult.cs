/*
 * Holds the logout outcome in a public field named confirmResult, not a property.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class LogoutConfirmResult
    {
        public ConfirmResult confirmResult;

        public LogoutConfirmResult() { }
    }
}
