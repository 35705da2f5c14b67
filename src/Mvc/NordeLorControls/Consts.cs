namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    public static class Consts
    {
        /// <summary>
        /// HttpContext.Items key of the current CCControllerViewModel.
        /// </summary>
        public const string _welmevex_platform_view_model_ = "_welmevex_platform_view_model_";
    }
}
