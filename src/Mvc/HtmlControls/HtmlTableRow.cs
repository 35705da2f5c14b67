/*
 * Renders a server-side tr itself. ProcessAsync parses the inline style and, if ID matches an
 * entry in the view model's control map, takes that row's visibility, attributes and child
 * controls and merges its style. It then captures the child content and registers itself as the
 * output. WriteTo writes the tr with its id and attributes and the captured markup, then each
 * child control after handing it this row's ViewContext.
 */
using WelmeVex.Platform.Common;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
	[HtmlTargetElement("tr", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
	public class HtmlTableRow : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		private TagHelperContent InnerHtml;

		[HtmlAttributeName("visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("id")]
		public string ID { get; set; }

		[HtmlAttributeName("style")]
		public string _Style { get; set; }

		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
		public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();
		public List<IHtmlContent> Controls { get; private set; } = new List<IHtmlContent>();

		[ViewContext]
		public ViewContext ViewContext { get; set; }

		public void ResetHtmlContent()
		{
			Visible = Visibility.None;
		}

		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			output.Reinitialize("", TagMode.SelfClosing);

			CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
			if (context.AllAttributes.ContainsName("style") == true)
			{
				// Splits "a:b;c:d" into entries; an entry with no value after the colon is skipped.
				string[] styles = context.AllAttributes["style"].Value.ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string style in styles)
				{
					// The split limit of 2 keeps colons inside values, so "a:b:c" stores "b:c"
					// under "a".
					string[] styleInfo = style.Split(new char[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
					if (styleInfo.Length == 2)
						Style[styleInfo[0]] = styleInfo[1];
				}
			}

			if (String.IsNullOrWhiteSpace(ID) == false && viewModel.AllOfControls.ContainsKey(ID) == true)
			{
				HtmlTableRow row = (HtmlTableRow)viewModel.AllOfControls[ID];
				// Only a non-default stored visibility overrides the markup's value.
				if (row.Visible != Visibility.Visible)
					this.Visible = row.Visible;
				// Attributes and Controls become the stored row's own instances, so controls added
				// there render here.
				this.Attributes = row.Attributes;
				Style.Combine(row.Style);
				this.Controls = row.Controls;
			}

			// Waits synchronously for the child content, which must be stored before WriteTo runs.
			InnerHtml = output.GetChildContentAsync().Result;
			output.Content.SetHtmlContent(this);
			return base.ProcessAsync(context, output);
		}

		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			// Rows marked None by ResetHtmlContent still render; only Hidden skips the whole row,
			// including its children.
			if (Visible == Visibility.Hidden)
				return;

			writer.Write("<tr");
			// This checks for null only, so an empty ID still yields id="".
			if (ID != null)
				writer.Write(" id=\"{0}\"", encoder.Encode(ID));
			Attributes.WriteTo(writer, encoder);
			writer.Write(">");
			if (InnerHtml != null)
				writer.Write(InnerHtml.GetContent(encoder));
			foreach (IHtmlContent control in Controls)
			{
				// Reflection hands each child this row's ViewContext when the child exposes a
				// public property of that name.
				PropertyInfo viewContextProperty = control.GetType().GetProperty("ViewContext");
				if (viewContextProperty != null)
					viewContextProperty.SetValue(control, ViewContext);
				control.WriteTo(writer, encoder);
			}
			writer.Write("</tr>");
		}
	}
}
