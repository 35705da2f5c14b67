/*
 * Holds select-list state (its items, selected index and value) as plain properties, with no
 * rendering or tag-helper binding of its own.
 */
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.DotNetControls;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    public class HtmlSelect
    {
        public ListItems Items { get; set; }
        public int SelectedIndex { get; set; }
        public string Value { get; set; }
    }
}
