/*
 * Holds a shared static application list, which stays null until some code assigns it.
 */
using WelmeVex.Platform.Center.DataModel;
using System.Collections.Generic;

namespace WelmeVex.Platform.Mvc
{
    public class Basestatic
    {
        public static List<_Application> EmptyBelongs;
    }
}
