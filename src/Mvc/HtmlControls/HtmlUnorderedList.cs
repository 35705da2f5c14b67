/*
 * Renders a server-side ul itself. ProcessAsync suppresses Razor's tag and, when ID matches an
 * entry in the view model's control map, takes that list's visibility, class, InnerHtml and child
 * controls. It then captures the child content and sets itself as the output. WriteTo writes the
 * ul with its id and class, then either the raw InnerHtml or the captured markup plus the
 * controls.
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
	[HtmlTargetElement("ul", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
	public class HtmlUnorderedList : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		private TagHelperContent _InnerHtml;

		[HtmlAttributeName("Visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("ID")]
		public string ID { get; set; }

		[HtmlAttributeName("CssClass")]
		public string CssClass { get; set; }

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
			if (String.IsNullOrWhiteSpace(ID) == false && viewModel.AllOfControls.ContainsKey(ID) == true)
			{
				HtmlUnorderedList control = (HtmlUnorderedList)viewModel.AllOfControls[ID];
				// Only a non-default stored visibility overrides the markup's value.
				if (control.Visible != Visibility.Visible)
					this.Visible = control.Visible;
				if (control.CssClass != null)
					this.CssClass = control.CssClass;
				// InnerHtml is copied even when null, while CssClass is copied only when set.
				this.InnerHtml = control.InnerHtml;
				this.Controls = control.Controls;
			}

			_InnerHtml = output.GetChildContentAsync().Result;
			output.Content.SetHtmlContent(this);
			return base.ProcessAsync(context, output);
		}

		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			// None from ResetHtmlContent still renders; only Hidden omits the list.
			if (Visible == Visibility.Hidden)
				return;

			writer.Write("<ul id=\"{0}\"", encoder.Encode(ID ?? String.Empty));
			// This uses IsNullOrEmpty, so a whitespace-only class is still written.
			if (String.IsNullOrEmpty(CssClass) == false)
				writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));
			writer.Write(">");
			// A non-null InnerHtml replaces both the captured child markup and the controls, and
			// is written unencoded.
			if (InnerHtml != null)
			{
				writer.Write(InnerHtml);
			}
			else
			{
				if (_InnerHtml != null)
					writer.Write(_InnerHtml.GetContent(encoder));
				foreach (var control in Controls)
					control.WriteTo(writer, encoder);
			}
			writer.Write("</ul>");
		}
	}
}
