/*
 * Outputs a Triggers block inside asp:UpdatePanel as only its child content, so nested trigger
 * tags run without a wrapper element.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
    [HtmlTargetElement("Triggers", ParentTag = "asp:UpdatePanel", TagStructure = TagStructure.NormalOrSelfClosing)]
	public class Triggers : TagHelper
	{
		private TagHelperContent InnerHtml;

		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			// Result blocks until the nested tags have run.
			this.InnerHtml = output.GetChildContentAsync().Result;

            output.Reinitialize("", TagMode.StartTagAndEndTag);
            output.Content.SetHtmlContent(InnerHtml.GetContent());

            return base.ProcessAsync(context, output);
		}
	}
}
