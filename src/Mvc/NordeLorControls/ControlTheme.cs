/*
 * Colour theme choices for a control; None, the first member, is the enum's default value.
 */
namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    public enum ControlTheme
    {
        None,
        Normal,
        Blue,
        Red,
        Black,
        Convex,
        ConvexNo,
        ConvexOverRedBack,
        OverRed,
        OverRedText
    }
}
