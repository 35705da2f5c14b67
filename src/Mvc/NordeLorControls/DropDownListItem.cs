/*
 * Renders one <option> element for a drop-down list, using the owning list and a running item
 * index that are both kept in ViewData. ProcessAsync replaces the tag with this object. WriteTo
 * runs when the output is written: it marks the option selected by position or by value, then
 * advances the shared index for the next item. Both ViewData entries must exist when WriteTo runs,
 * because they are cast without checks.
 */
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Mvc.DotNetControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
	[HtmlTargetElement("asp:ListItem", ParentTag = "asp:DropDownList", TagStructure = TagStructure.NormalOrSelfClosing)]
	public class DropDownListItem : TagHelper, IHtmlContent
	{
		[HtmlAttributeName("value")]
		public string Value { get; set; }

		[HtmlAttributeName("Text")]
		public string Text { get; set; }

		[HtmlAttributeName("Key")]
		public string Key { get; set; }

		[HtmlAttributeName("Key2")]
		public string Key2 { get; set; }

		[ViewContext]
		public ViewContext ViewContext { get; set; }

		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			// An empty tag name leaves only the markup from WriteTo on the page.
			output.Reinitialize("", TagMode.SelfClosing);
			output.Content.SetHtmlContent(this);
			return base.ProcessAsync(context, output);
		}

		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			DropDownList _DropDownList = (DropDownList)ViewContext.ViewData["_welmevex_platform_drop_down_list_"];
			int _CurrentIndex = (int)ViewContext.ViewData["_welmevex_platform_drop_down_list_current_index_item_"];

			writer.Write("<option value=\"{0}\" ", encoder.Encode(Value ?? string.Empty));

			// An index of -1 turns off position matching. Otherwise a position match wins and a
			// value match is the fallback. For example, index 2 with SelectedIndex 2 selects this
			// option whatever its Value is.
			if (_CurrentIndex != -1 && _CurrentIndex == _DropDownList.SelectedIndex)
				writer.Write(" selected=\"selected\"");
			else if (Value == _DropDownList.SelectedValue)
				writer.Write(" selected=\"selected\"");

			if (Key != null)
				writer.Write(" Key=\"{0}\" ", encoder.Encode(Key));
			if (Key2 != null)
				writer.Write(" Key2=\"{0}\" ", encoder.Encode(Key2));

			// The label falls back to Value, then to an empty string.
			writer.Write(" >{0}</option>", encoder.Encode((Text == null ? Value : Text) ?? string.Empty));

			// A counter at -1 becomes 0 here, so only the first item skips position matching.
			ViewContext.ViewData["_welmevex_platform_drop_down_list_current_index_item_"] = _CurrentIndex + 1;
		}
	}
}
