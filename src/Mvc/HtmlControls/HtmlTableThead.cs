/*
 * Renders a server-side thead itself, in the same way as the tbody helper. ProcessAsync hides
 * Razor's tag, adopts visibility, attributes and controls from a matching control in the view
 * model, captures the child content and registers itself as the output for WriteTo.
 */
using WelmeVex.Platform.Common;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
	[HtmlTargetElement("thead", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
	public class HtmlTableThead : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		private TagHelperContent InnerHtml;

		[HtmlAttributeName("visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("id")]
		public string ID { get; set; }

		public List<IHtmlContent> Controls { get; private set; } = new List<IHtmlContent>();
		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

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
				HtmlTableThead head = (HtmlTableThead)viewModel.AllOfControls[ID];
				// A stored Visible is ignored, so only Hidden or None from the stored head
				// override the markup.
				if (head.Visible != Visibility.Visible)
					this.Visible = head.Visible;
				this.Controls = head.Controls;
				this.Attributes = head.Attributes;
			}

			// Captured here because WriteTo dereferences InnerHtml unconditionally; calling
			// WriteTo before ProcessAsync would throw.
			InnerHtml = output.GetChildContentAsync().Result;
			output.Content.SetHtmlContent(this);
			return base.ProcessAsync(context, output);
		}

		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			// None still renders; only Hidden omits the thead.
			if (Visible == Visibility.Hidden)
				return;

			writer.Write("<thead");
			// This checks for null only, so an empty ID still writes id="".
			if (ID != null)
				writer.Write(" id=\"{0}\"", encoder.Encode(ID));
			Attributes.WriteTo(writer, encoder);
			writer.Write(">");
			writer.Write(InnerHtml.GetContent(encoder));
			// Child controls follow the captured markup and receive no ViewContext.
			foreach (var control in Controls)
				control.WriteTo(writer, encoder);
			writer.Write("</thead>");
		}
	}
}
