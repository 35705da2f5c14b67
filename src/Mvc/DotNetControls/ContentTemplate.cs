/*
 * Unwraps a ContentTemplate element nested in asp:UpdatePanel. It renders the child content
 * unchanged and drops the ContentTemplate tag itself by giving the output an empty tag name.
 */
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
	[HtmlTargetElement("ContentTemplate", ParentTag = "asp:UpdatePanel", TagStructure = TagStructure.NormalOrSelfClosing)]
	public class ContentTemplate : TagHelper
	{
		#region ProcessAsync
		TagHelperContent InnerHtml;
		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			InnerHtml = output.GetChildContentAsync().Result;

			output.Reinitialize("", TagMode.StartTagAndEndTag);
			output.Content.SetHtmlContent(InnerHtml.GetContent());

			return base.ProcessAsync(context, output);
		}
		#endregion
	}
}
