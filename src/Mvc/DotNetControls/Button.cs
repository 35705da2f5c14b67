/*
 * Renders an asp:Button tag as a submit input. ProcessAsync starts from the tag's own attributes.
 * When a control is registered under the same ID in the request's view model, it takes Visible,
 * CssClass and Text from that control. It then sets itself as the output content, so WriteTo
 * writes the actual input element when the page renders. ResetHtmlContent sets Visible to None.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
	[HtmlTargetElement("asp:Button", TagStructure = TagStructure.WithoutEndTag, Attributes = "[runat='server']")]
	public class Button : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		#region Properties
		[HtmlAttributeName("ID")]
		public string ID { get; set; }

		[HtmlAttributeName("CssClass")]
		public string CssClass { get; set; }

		[HtmlAttributeName("Visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("Text")]
		public string Text { get; set; }
		#endregion

		public void ResetHtmlContent()
		{
			Visible = Visibility.None;
		}

		#region ProcessAsync
		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			// An empty tag name keeps any asp:Button element out of the page, so only the markup
			// from WriteTo appears.
			output.Reinitialize("", TagMode.SelfClosing);

			CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

			if (!string.IsNullOrWhiteSpace(ID))
			{
				if (viewModel.AllOfControls.ContainsKey(ID))
				{
					Button button = (Button)viewModel.AllOfControls[ID];

					// The registered control's values win only where they are set: null strings
					// and a Default visibility leave the tag's own attribute in place.
					if (button.Visible != Visibility.Default)
						Visible = button.Visible;

					if (button.CssClass != null)
						CssClass = button.CssClass;

					if (button.Text != null)
						Text = button.Text;
				}
			}

			output.Content.SetHtmlContent(this);

			return base.ProcessAsync(context, output);
		}
		#endregion

		#region WriteTo
		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			// Only Hidden suppresses output; every other Visibility value, None included, still
			// renders the input.
			if (Visible == Visibility.Hidden) return;

			writer.Write("<input type=\"submit\" name=\"{0}\" id=\"{0}\"", encoder.Encode(ID ?? string.Empty));

			if (!string.IsNullOrEmpty(CssClass))
				writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));

			if (!string.IsNullOrEmpty(Text))
				writer.Write(" value=\"{0}\"", encoder.Encode(Text));

			writer.Write(" />");
		}
		#endregion
	}
}
