namespace WelmeVex.Platform.Mvc.HtmlControls
{
    /// <summary>
    /// The checked state of a check box or radio button; None means "not set".
    /// </summary>
    public enum CheckedState
    {
        None,
        Checked,
        Unchecked
    }
}
