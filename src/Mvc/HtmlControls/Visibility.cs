namespace WelmeVex.Platform.Mvc.HtmlControls
{
    /// <summary>
    /// Whether a control is written. None, Default and Empty all mean "not set".
    /// </summary>
    public enum Visibility
    {
        None = 0,
        Default = None,
        Empty = None,
        Visible,
        Hidden
    }
}
