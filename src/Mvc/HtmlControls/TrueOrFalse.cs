namespace WelmeVex.Platform.Mvc.HtmlControls
{
    /// <summary>
    /// A flag that can also be left unset (None).
    /// </summary>
    public enum TrueOrFalse
    {
        None,
        True,
        False
    }
}
