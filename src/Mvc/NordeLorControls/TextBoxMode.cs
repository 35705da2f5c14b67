/*
 * Input modes of a text box; None is the default value 0.
 */
namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    public enum TextBoxMode
    {
        None,
        SingleLine,
        MultiLine,
        Password
    }
}
