/*
 * Stores an ASP.NET Core composite view engine statically. ViewEngine stays null until Configure
 * runs, and each Configure call replaces the stored engine.
 */
using Microsoft.AspNetCore.Mvc.ViewEngines;

namespace WelmeVex.Platform.Common
{
    public  class ViewEngineHelper
    {
        static ICompositeViewEngine mCompositeViewEngine;

        public static void Configure(ICompositeViewEngine compositeViewEngine)
        {
            mCompositeViewEngine = compositeViewEngine;
        }

        public static ICompositeViewEngine ViewEngine { get { return mCompositeViewEngine; } }
    }
}
