/*
 * Size choices for a control, with None as the enum's default value 0.
 */
namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    public enum ControlSize
    {
        None,
        Small,
        Medium,
        Big
    }
}
