/*
 * Tag helper for `<cshtml>` elements that drops the element and everything inside it from the
 * page: Reinitialize clears the tag name and SuppressOutput discards the content, so nothing is
 * written.
 */
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.CSHtmlControls
{
    [HtmlTargetElement("cshtml", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class CSHtml : TagHelper
    {
        public override System.Threading.Tasks.Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize(string.Empty, TagMode.SelfClosing);
            output.SuppressOutput();

            return base.ProcessAsync(context, output);
        }
    }
}
