/*
 * Carries the RepeaterItem being bound to OnItemDataBound handlers.
 */
namespace WelmeVex.Platform.Mvc.DotNetControls
{
    public class RepeaterItemEventArgs
    {
        public RepeaterItem Item { get; set; }
    }
}
