namespace WelmeVex.Platform.Center.DataModel
{
    /// <summary>
    /// Outcome of a login or logout check.
    /// </summary>
    public enum ConfirmResult
    {
        Complete,
        NoUserID,
        LeaveUser,
        PasswordMust,
        Error
    }
}
