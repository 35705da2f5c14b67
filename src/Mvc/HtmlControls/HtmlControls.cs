/*
 * List of child content that records its owning control. When a Panel is added, it sets that
 * panel's Parent to the owner.
 */
using System.Collections.Generic;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    public class HtmlControls : List<IHtmlContent>
    {
        /// <summary>
        /// This Add hides List.Add rather than overriding it, so the parent link is set only when
        /// the call goes through an HtmlControls reference.
        /// </summary>
        public void Add(IHtmlContent control)
        {
            // The type test is an exact match, so a subclass of Panel is added without its Parent
            // being set.
            if (control.GetType() == typeof(DotNetControls.Panel))
            {
                ((DotNetControls.Panel)control).Parent = MyControl;
            }
            base.Add(control);
        }

        public IHtmlContent MyControl { set; get; }

        public HtmlControls(IHtmlContent control)
        {
            MyControl = control;
        }
    }
}
