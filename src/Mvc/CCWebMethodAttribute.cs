/*
 * Restricts an action to HTTP POST at the given route template.
 */
using Microsoft.AspNetCore.Mvc;

namespace WelmeVex.Platform.Mvc
{
    public class CCWebMethodAttribute : HttpPostAttribute
    {
        public CCWebMethodAttribute(string template)
            : base(template)
        { }
    }
}
