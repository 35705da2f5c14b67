/*
 * Renders a server-side textarea itself. ProcessAsync parses the inline style and, on an ID match
 * in the view model's control map, takes that control's visibility, InnerHtml, attributes and
 * child controls and merges its style. It then captures the child content and hands itself to the
 * output. WriteTo writes the textarea with its id and style, then either the raw InnerHtml or,
 * when that is null, the captured child markup followed by the controls.
 */
using WelmeVex.Platform.Common;
using HtmlAgilityPack;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
	[HtmlTargetElement("textarea", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
	public class HtmlTextArea : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		private TagHelperContent _InnerHtml;

		[HtmlAttributeName("visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("id")]
		public string ID { get; set; }

		[HtmlAttributeName("style")]
		public string _Style { get; set; }

		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
		public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();
		public List<IHtmlContent> Controls { get; private set; } = new List<IHtmlContent>();

		public string InnerHtml { get; set; }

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
				// Splits "a:b;c:d" into entries; an entry with no value after the colon is
				// skipped.
				string[] styles = context.AllAttributes["style"].Value.ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string style in styles)
				{
					// The split limit of 2 keeps colons inside values, so "a:b:c" stores "b:c"
					// under key "a".
					string[] styleInfo = style.Split(new char[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
					if (styleInfo.Length == 2)
						Style[styleInfo[0]] = styleInfo[1];
				}
			}

			if (String.IsNullOrWhiteSpace(ID) == false && viewModel.AllOfControls.ContainsKey(ID) == true)
			{
				HtmlTextArea control = (HtmlTextArea)viewModel.AllOfControls[ID];
				// Only a non-default stored visibility overrides the markup's value.
				if (control.Visible != Visibility.Visible)
					this.Visible = control.Visible;
				// This is copied even when null, so a matched control without InnerHtml clears any
				// value set on this instance.
				this.InnerHtml = control.InnerHtml;
				this.Attributes = control.Attributes;
				Style.Combine(control.Style);
				this.Controls = control.Controls;
			}

			_InnerHtml = output.GetChildContentAsync().Result;
			output.Content.SetHtmlContent(this);
			return base.ProcessAsync(context, output);
		}

		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			// None from ResetHtmlContent still renders; only Hidden omits the textarea.
			if (Visible == Visibility.Hidden)
				return;

			// The id attribute is always present, and is empty when ID is null.
			writer.Write("<textarea id=\"{0}\"", encoder.Encode(ID ?? String.Empty));
			Style.WriteTo(writer, encoder);
			writer.Write(">");
			if (InnerHtml != null)
			{
				// Written as is, without HTML encoding, and in place of both the child markup and
				// the controls.
				writer.Write(InnerHtml);
			}
			else
			{
				if (_InnerHtml != null)
					writer.Write(_InnerHtml.GetContent(encoder));
				foreach (var control in Controls)
					control.WriteTo(writer, encoder);
			}
			writer.Write("</textarea>");
		}
	}
}
