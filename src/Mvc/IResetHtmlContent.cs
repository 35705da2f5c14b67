namespace WelmeVex.Platform.Mvc
{
    /// <summary>
    /// A control that can clear the values it was given, so that only what the controller sets
    /// afterwards is merged into the markup.
    /// </summary>
    public interface IResetHtmlContent
    {
        void ResetHtmlContent();
    }
}
