/*
 * Bundles the per-request objects that the server-side tag helpers read: user and string helpers,
 * the model of the page head, a dictionary of control models keyed by ID, and a view-data object.
 * The tag helpers fetch this model from HttpContext.Items and look up their own ID in
 * AllOfControls. When the ID is found, settings from the stored control replace the ones from the
 * markup before the tag is rendered.
 */
using System.Collections.Generic;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Http;

using WelmeVex.Platform.Authentication;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;

namespace WelmeVex.Platform.Mvc
{
    public class CCControllerViewModel
    {
        /// <summary>
        /// HttpContext.Items key under which the controller leaves this model for the tag helpers.
        /// </summary>
        public const string ViewContextKey = "_welmevex_platform_view_model_";

        public UserInfoHelper UserInfoHelper { get; private set; }

        public StringHelper StringHelper { get; private set; }

        public HtmlHead Head { get; private set; }

        /// <summary>
        /// Keys are control IDs. Each tag helper casts the entry found under its ID to its own
        /// type, so the value stored under an ID must match the type of the tag that carries that
        /// ID.
        /// </summary>
        public Dictionary<string, IHtmlContent> AllOfControls { set; get; }

        public CCControllerViewData ViewData { get; private set; }

        public CCControllerViewModel(UserInfoHelper userInfoHelper, StringHelper stringHelper, HtmlHead head, Dictionary<string, IHtmlContent> allOfControls)
        {
            UserInfoHelper = userInfoHelper;
            StringHelper = stringHelper;
            Head = head;
            AllOfControls = allOfControls;

            // With the shorter constructor, ViewData starts as an empty object rather than null.
            ViewData = new CCControllerViewData();
        }

        public CCControllerViewModel(UserInfoHelper userInfoHelper, StringHelper stringHelper, HtmlHead head, Dictionary<string, IHtmlContent> allOfControls, CCControllerViewData viewData)
        {
            UserInfoHelper = userInfoHelper;
            StringHelper = stringHelper;
            Head = head;
            AllOfControls = allOfControls;

            ViewData = viewData;
        }
    }
}
