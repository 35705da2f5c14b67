/*
 * Renders an asp:Label tag as a span. ProcessAsync parses the inline style attribute into Style
 * and merges in the label registered under the same ID in the request's view model. It also
 * captures the child content. WriteTo writes the span, using Text when it is set and the captured
 * child content otherwise. ResetHtmlContent sets Visible to None.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
	[HtmlTargetElement("asp:Label", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
	public class Label : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		#region Properties
		[HtmlAttributeName("ID")]
		public string ID { get; set; }

		[HtmlAttributeName("method")]
		public string method { get; set; }

		[HtmlAttributeName("CssClass")]
		public string CssClass { get; set; }

		[HtmlAttributeName("Visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("Text")]
		public string Text { get; set; }

		[HtmlAttributeName("ToolTip")]
		public string ToolTip { get; set; }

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
		TagHelperContent InnerHtml;
		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			output.Reinitialize("", TagMode.SelfClosing);

			CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

			// Each ';'-separated entry is split at its first ':' only, and entries without a value
			// are skipped. For example, "color:red;bold" yields the single entry color=red.
			if (context.AllAttributes.ContainsName("style"))
			{
				string style = context.AllAttributes["style"].Value.ToString();
				char[] splitChar = new char[] { ':' };
				foreach (string splitedString in style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
				{
					string[] entry = splitedString.Split(splitChar, 2, StringSplitOptions.RemoveEmptyEntries);
					if (entry.Length < 2) continue;
					Style[entry[0]] = entry[1];
				}
			}

			if (!string.IsNullOrWhiteSpace(ID))
			{
				if (viewModel.AllOfControls.ContainsKey(ID))
				{
					Label _label = (Label)viewModel.AllOfControls[ID];

					if (_label.Visible != Visibility.Default)
						Visible = _label.Visible;

					if (_label.CssClass != null)
						CssClass = _label.CssClass;

					if (_label.Text != null)
						Text = _label.Text;

					if (_label.ToolTip != null)
						ToolTip = _label.ToolTip;

					if (_label.method != null)
						method = _label.method;

					Attributes = _label.Attributes;
					// Style is merged through Combine, so entries parsed from the tag above and
					// those from the registered label both reach the output; Attributes is taken
					// over whole.
					Style.Combine(_label.Style);
				}
			}

			InnerHtml = output.GetChildContentAsync().Result;
			output.Content.SetHtmlContent(this);

			return base.ProcessAsync(context, output);
		}
		#endregion

		#region WriteTo
		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			if (Visible == Visibility.Hidden) return;

			// The span always carries an id attribute, which is empty when ID is null.
			writer.Write("<span id=\"{0}\"", encoder.Encode(ID ?? string.Empty));

			Style.WriteTo(writer, encoder);
			Attributes.WriteTo(writer, encoder);

			if (CssClass != null)
				writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));

			if (ToolTip != null)
				writer.Write(" title=\"{0}\"", encoder.Encode(ToolTip));

			if (method != null)
				writer.Write(" method=\"{0}\"", encoder.Encode(method));

			writer.Write(">");

			// Any non-null Text takes precedence over the child content. Even an empty Text does,
			// which produces an empty span.
			if (Text == null)
			{
				if (InnerHtml != null)
					writer.Write(InnerHtml.GetContent(encoder));
			}
			else
			{
				writer.Write(Text);
			}

			writer.Write("</span>");
		}
		#endregion
	}
}
