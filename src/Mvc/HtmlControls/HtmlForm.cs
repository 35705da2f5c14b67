/*
 * Tag helper that adds method="POST" to each form marked runat="server", leaving the tag and its
 * content in place.
 */
using System.Threading.Tasks;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    [HtmlTargetElement("form", Attributes = "[runat='server']")]
    public class HtmlForm : TagHelper
    {
        #region ITagHelper 成员

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // Attributes.Add appends, so a method attribute already present in the markup remains
            // alongside this one.
            output.Attributes.Add("method", "POST");
            return base.ProcessAsync(context, output);
        }

        #endregion
    }
}
