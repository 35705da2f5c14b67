/*
 * Pairs a string Inherits value with a resolved Type, stored per view path by
 * CSHtmlInformationCaching.
 */
using System;

namespace WelmeVex.Platform.Mvc
{
    public class CSHtmlInformation
    {
        public string Inherits { set; get; }

        public Type InheritsType { set; get; }
    }
}
