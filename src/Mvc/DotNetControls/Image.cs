/*
 * Renders an asp:Image tag as an img element. ProcessAsync applies overrides from the control
 * registered under the same ID in the request's view model. String values are copied when not
 * null, Width when not -1 and Visible when not Default. Attributes is always replaced by the
 * registered instance. WriteTo then writes only the attributes that carry values.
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
	[HtmlTargetElement("asp:Image", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
	public class Image : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		#region Properties
		[HtmlAttributeName("ID")]
		public string ID { get; set; }

		[HtmlAttributeName("CssClass")]
		public string CssClass { get; set; }

		[HtmlAttributeName("Visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("ImageUrl")]
		public string ImageUrl { get; set; }

		/// <summary>
		/// -1 means no width is written; any other value, 0 included, becomes an inline pixel
		/// width.
		/// </summary>
		[HtmlAttributeName("Width")]
		public int Width { get; set; } = -1;

		[HtmlAttributeName("ToolTip")]
		public string ToolTip { get; set; }

		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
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

			// This check uses IsNullOrEmpty rather than IsNullOrWhiteSpace, so a whitespace-only
			// ID still triggers a lookup.
			if (!string.IsNullOrEmpty(ID))
			{
				if (viewModel.AllOfControls.ContainsKey(ID))
				{
					Image image = (Image)viewModel.AllOfControls[ID];

					if (image.Visible != Visibility.Default)
						Visible = image.Visible;

					if (image.CssClass != null)
						CssClass = image.CssClass;

					if (image.ImageUrl != null)
						ImageUrl = image.ImageUrl;

					if (image.Width != -1)
						Width = image.Width;

					if (image.ToolTip != null)
						ToolTip = image.ToolTip;

					Attributes = image.Attributes;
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

			writer.Write("<img");

			Attributes.WriteTo(writer, encoder);

			if (!string.IsNullOrWhiteSpace(ID))
				writer.Write(" id=\"{0}\"", encoder.Encode(ID));

			if (!string.IsNullOrWhiteSpace(CssClass))
				writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));

			// ImageUrl is HTML-encoded but otherwise written as given, so relative paths stay
			// relative.
			if (!string.IsNullOrWhiteSpace(ImageUrl))
				writer.Write(" src=\"{0}\"", encoder.Encode(ImageUrl));

			// For example, Width 120 writes style="width:120px;". The number is an int, so it goes
			// out without encoding.
			if (Width != -1)
				writer.Write(" style=\"width:{0}px;\"", Width);

			if (!string.IsNullOrWhiteSpace(ToolTip))
				writer.Write(" title=\"{0}\"", encoder.Encode(ToolTip));

			Attributes.WriteTo(writer, encoder);

			writer.Write("/>");
		}
		#endregion
	}
}
