/*
 * Renders a server-style hyperlink tag as a plain anchor element, letting a control with the same
 * ID in the request's view model override the values set in markup. ProcessAsync swaps the tag for
 * this object as its content and copies the stored values in. WriteTo then emits the HTML when the
 * page is written.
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
	[HtmlTargetElement("asp:hyperlink", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
	public class HyperLink : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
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

		[HtmlAttributeName("NavigateUrl")]
		public string NavigateUrl { get; set; }

		[HtmlAttributeName("ImageUrl")]
		public string ImageUrl { get; set; }

		[HtmlAttributeName("style")]
		public string _Style { get; set; }

		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
		public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();
		#endregion

		public void ResetHtmlContent()
		{
			Visible = Visibility.None;
		}

		#region ProcessAsync
		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			// An empty tag name drops the asp:hyperlink wrapper, so only the content from WriteTo
			// reaches the page.
			output.Reinitialize("", TagMode.SelfClosing);

			// The view model is read from the current request's items under this key and cast
			// without a check.
			CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

			if (!string.IsNullOrWhiteSpace(ID))
			{
				if (viewModel.AllOfControls.ContainsKey(ID))
				{
					HyperLink link = (HyperLink)viewModel.AllOfControls[ID];

					// Only values the stored control actually set win: Visible unless Default, and
					// the others unless null.
					if (link.Visible != Visibility.Default)
						Visible = link.Visible;

					if (link.CssClass != null)
						CssClass = link.CssClass;

					if (link.NavigateUrl != null)
						NavigateUrl = link.NavigateUrl;

					if (link.ImageUrl != null)
						ImageUrl = link.ImageUrl;

					if (link.Text != null)
						Text = link.Text;

					// Attributes are replaced by the stored control's collection rather than
					// merged with the markup's.
					Attributes = link.Attributes;
				}
			}

			output.Content.SetHtmlContent(this);

			return base.ProcessAsync(context, output);
		}
		#endregion

		#region WriteTo
		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			// Only Hidden suppresses output; None and Default still render the anchor.
			if (Visible == Visibility.Hidden) return;

			// The same ID fills both name and id, and a null ID becomes an empty string.
			writer.Write("<a name=\"{0}\" id=\"{0}\" ", encoder.Encode(ID ?? string.Empty));

			Attributes.WriteTo(writer, encoder);

			if (NavigateUrl != null)
				writer.Write(" href=\"{0}\"", encoder.Encode(NavigateUrl));

			if (CssClass != null)
				writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));

			// A set ImageUrl replaces Text entirely and is reused as the image's title, alt and
			// src.
			if (ImageUrl != null)
				writer.Write("><img title =\"{0}\" alt=\"{0}\" src=\"{0}\"></a>", encoder.Encode(ImageUrl));
			else
				writer.Write(">{0}</a>", encoder.Encode(Text ?? string.Empty));
		}
		#endregion
	}
}
