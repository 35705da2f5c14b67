/*
 * Renders an asp:HiddenField tag as a hidden input. ProcessAsync lets the control registered under
 * the same ID in the request's view model override Visible and Value. It then sets itself as the
 * output content, so WriteTo emits the input.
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
	[HtmlTargetElement("asp:HiddenField", TagStructure = TagStructure.WithoutEndTag, Attributes = "[runat='server']")]
	public class HiddenField : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		#region Properties
		[HtmlAttributeName("ID")]
		public string ID { get; set; }

		[HtmlAttributeName("Value")]
		public string Value { get; set; }

		[HtmlAttributeName("Visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;
		#endregion

		public void ResetHtmlContent()
		{
			Visible = Visibility.None;
		}

		#region ProcessAsync
		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			output.Reinitialize("", TagMode.SelfClosing);

			CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
			// A null or blank ID skips the lookup, so the tag's own attributes are used as
			// written.
			if (!string.IsNullOrWhiteSpace(ID))
			{
				if (viewModel.AllOfControls.ContainsKey(ID))
				{
					HiddenField hidden = (HiddenField)viewModel.AllOfControls[ID];

					if (hidden.Visible != Visibility.Default)
						Visible = hidden.Visible;

					if (hidden.Value != null)
						Value = hidden.Value;
				}
			}

			output.Content.SetHtmlContent(this);

			return base.ProcessAsync(context, output);
		}
		#endregion

		#region WriteTo
		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			if (Visible == Visibility.Hidden) return;

			// Both name and id use the encoded ID; a null ID gives empty attributes rather than an
			// exception.
			writer.Write("<input type=\"hidden\" name=\"{0}\" id=\"{0}\"", encoder.Encode(ID ?? string.Empty));

			// A null or empty Value writes no value attribute at all.
			if (!string.IsNullOrEmpty(Value))
				writer.Write(" value=\"{0}\"", encoder.Encode(Value));

			writer.Write(" />");
		}
		#endregion
	}
}
