/*
 * Renders a server-side td itself rather than letting Razor emit the tag. ProcessAsync parses the
 * inline style and, when ID matches an entry in the view model's control map, copies that stored
 * cell's overrides. It then captures the child content and sets itself as the output content, so
 * WriteTo produces the markup later. WriteTo writes the td with its id, spans, align, class,
 * attributes and style, followed by the body content.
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
	[HtmlTargetElement("td", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
	public class HtmlTableCell : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		private TagHelperContent _InnerHtml;

		[HtmlAttributeName("visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("id")]
		public string ID { get; set; }

		/// <summary>
		/// -1 means unset: a span left at -1 is neither written nor copied from the stored cell.
		/// The values are bound from the "rows" and "cols" attributes.
		/// </summary>
		[HtmlAttributeName("rows")]
		public int RowSpan { get; set; } = -1;

		[HtmlAttributeName("cols")]
		public int ColSpan { get; set; } = -1;

		[HtmlAttributeName("class")]
		public string CssClass { get; set; }

		[HtmlAttributeName("align")]
		public string VAlign { get; set; }

		[HtmlAttributeName("style")]
		public string _Style { get; set; }

		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
		public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();
		public List<IHtmlContent> Controls { get; private set; } = new List<IHtmlContent>();

		public string InnerText { get; set; }
		public string InnerHtml { get; set; }

		[ViewContext]
		public ViewContext ViewContext { get; set; }

		public void ResetHtmlContent()
		{
			Visible = Visibility.None;
		}

		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			// An empty tag name stops Razor from writing its own td, so the markup comes only from
			// WriteTo.
			output.Reinitialize("", TagMode.SelfClosing);

			// The view model must already be in the request items under this key, because it is
			// dereferenced whenever ID is non-blank.
			CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
			if (context.AllAttributes.ContainsName("style") == true)
			{
				// Splits "a:b;c:d" into two style entries; an entry with no value after the colon
				// is skipped.
				string[] styles = context.AllAttributes["style"].Value.ToString().Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
				foreach (string style in styles)
				{
					// The limit of 2 keeps later colons in the value, so "a:b:c" gives key "a" and
					// value "b:c". Keys and values are not trimmed here.
					string[] styleInfo = style.Split(new char[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
					if (styleInfo.Length < 2)
						continue;
					Style[styleInfo[0]] = styleInfo[1];
				}
			}

			if (String.IsNullOrWhiteSpace(ID) == false && viewModel.AllOfControls.ContainsKey(ID) == true)
			{
				HtmlTableCell cell = (HtmlTableCell)viewModel.AllOfControls[ID];
				// Only non-default values from the stored cell override the page's own, so a
				// stored Visible cannot re-show a cell the markup hides.
				if (cell.Visible != Visibility.Visible)
					this.Visible = cell.Visible;
				if (cell.RowSpan != -1)
					this.RowSpan = cell.RowSpan;
				if (cell.ColSpan != -1)
					this.ColSpan = cell.ColSpan;
				if (cell.VAlign != null)
					this.VAlign = cell.VAlign;
				if (cell.InnerText != null)
					this.InnerText = cell.InnerText;
				if (cell.InnerHtml != null)
					this.InnerHtml = cell.InnerHtml;
				if (cell.CssClass != null)
					this.CssClass = cell.CssClass;
				// Attributes and Controls take the stored cell's instances rather than copies,
				// while Style entries are merged into the ones parsed above.
				this.Attributes = cell.Attributes;
				Style.Combine(cell.Style);
				this.Controls = cell.Controls;
			}

			// Blocks until the child content has rendered. It must be stored before WriteTo runs,
			// because SetHtmlContent(this) leaves all output to WriteTo.
			_InnerHtml = output.GetChildContentAsync().Result;
			output.Content.SetHtmlContent(this);
			return base.ProcessAsync(context, output);
		}

		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			// Only Hidden suppresses output; None, set by ResetHtmlContent, still renders.
			if (Visible == Visibility.Hidden)
				return;

			writer.Write("<td");
			if (String.IsNullOrWhiteSpace(ID) == false)
				writer.Write(" id=\"{0}\"", encoder.Encode(ID));
			if (RowSpan != -1)
				writer.Write(" rowspan=\"{0}\"", RowSpan);
			if (ColSpan != -1)
				writer.Write(" colspan=\"{0}\"", ColSpan);
			// VAlign is written as the align attribute.
			if (VAlign != null)
				writer.Write(" align=\"{0}\"", encoder.Encode(VAlign));
			if (String.IsNullOrWhiteSpace(CssClass) == false)
				writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));
			Attributes.WriteTo(writer, encoder);
			Style.WriteTo(writer, encoder);
			writer.Write(">");
			// The captured child markup, encoded InnerText, raw InnerHtml and the controls are all
			// written, in that order, when present.
			if (_InnerHtml != null)
				writer.Write(_InnerHtml.GetContent(encoder));
			if (InnerText != null)
				writer.Write(encoder.Encode(InnerText));
			if (InnerHtml != null)
				writer.Write(InnerHtml);
			foreach (IHtmlContent control in Controls)
			{
				// Any child with a public ViewContext property gets this cell's ViewContext before
				// it writes.
				PropertyInfo viewContextProperty = control.GetType().GetProperty("ViewContext");
				if (viewContextProperty != null)
					viewContextProperty.SetValue(control, ViewContext);
				control.WriteTo(writer, encoder);
			}
			writer.Write("</td>");
		}
	}
}
