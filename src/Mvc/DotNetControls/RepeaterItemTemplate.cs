/*
 * Outputs an ItemTemplate inside asp:Repeater as only its child content, with no element of its
 * own, so each Repeater pass yields the template markup.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
	[HtmlTargetElement("ItemTemplate", ParentTag = "asp:Repeater", TagStructure = TagStructure.NormalOrSelfClosing)]
	public class RepeaterItemTemplate : TagHelper
	{
		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			// Result blocks until the children have rendered.
			TagHelperContent innerHtml = output.GetChildContentAsync().Result;

            // With an empty tag name, only the content is written, not start or end tags.
            output.Reinitialize("", TagMode.StartTagAndEndTag);
            output.Content.SetHtmlContent(innerHtml.GetContent());

            return base.ProcessAsync(context, output);
        }
	}
}
