/*
 * Text weight choices for a control; None is the default value 0.
 */
namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    public enum ControlTextWeight
    {
        None,
        Normal,
        Bold
    }
}
