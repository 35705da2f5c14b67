/*
 * Renders a server-side th itself. ProcessAsync suppresses Razor's tag, takes visibility, text and
 * attributes from a matching control in the view model, captures the child content and sets itself
 * as the output content, leaving the markup to WriteTo.
 */
using WelmeVex.Platform.Common;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
	[HtmlTargetElement("th", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
	public class HtmlTableHeadCell : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		private TagHelperContent _InnerHtml;

		[HtmlAttributeName("visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("id")]
		public string ID { get; set; }

		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
		public string InnerText { get; set; }

		public void ResetHtmlContent()
		{
			Visible = Visibility.None;
		}

		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			output.Reinitialize("", TagMode.SelfClosing);

			CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

			if (String.IsNullOrWhiteSpace(ID) == false && viewModel.AllOfControls.ContainsKey(ID) == true)
			{
				HtmlTableHeadCell cell = (HtmlTableHeadCell)viewModel.AllOfControls[ID];
				// A stored Visible is ignored, so only a stored Hidden or None changes the page's
				// value.
				if (cell.Visible != Visibility.Visible)
					this.Visible = cell.Visible;
				if (cell.InnerText != null)
					this.InnerText = cell.InnerText;
				// The stored header's Attributes instance replaces this one outright.
				this.Attributes = cell.Attributes;
			}

			_InnerHtml = output.GetChildContentAsync().Result;
			output.Content.SetHtmlContent(this);
			return base.ProcessAsync(context, output);
		}

		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			if (Visible == Visibility.Hidden)
				return;

			// The id attribute is always written, as id="" when ID is null.
			writer.Write("<th id=\"{0}\" ", encoder.Encode(ID ?? String.Empty));
			Attributes.WriteTo(writer, encoder);
			writer.Write(">");
			// InnerText, when set, replaces the captured child markup and is HTML-encoded.
			if (InnerText == null)
			{
				if (_InnerHtml != null)
					writer.Write(_InnerHtml.GetContent(encoder));
			}
			else
			{
				writer.Write(encoder.Encode(InnerText));
			}
			writer.Write("</th>");
		}
	}
}
