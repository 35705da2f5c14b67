/*
 * Renders an asp:DropDownList tag as a select element. ProcessAsync first parses the inline style
 * attribute into Style. It then merges state from the control registered under the same ID in the
 * request's view model and captures the child content. WriteTo writes the select tag, the captured
 * child content, and then each entry in Items. Before any of these children are written, WriteTo
 * stores this list and an index of 0 in ViewData under the two key constants. The child content
 * and items rendered afterwards share that data through the same ViewContext.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.NordeLorControls;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
	[HtmlTargetElement("asp:DropDownList", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
	public class DropDownList : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		#region Properties
		[HtmlAttributeName("ID")]
		public string ID { get; set; }

		[HtmlAttributeName("Visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("Enabled")]
		public TrueOrFalse Enabled { get; set; } = TrueOrFalse.True;

		[HtmlAttributeName("SelectedValue")]
		public string SelectedValue { get; set; }

		[HtmlAttributeName("SelectedIndex")]
		public int SelectedIndex { get; set; }

		[HtmlAttributeName("onchange")]
		public string onchange { get; set; }

		[HtmlAttributeName("class")]
		public string CssClass { get; set; }

		[HtmlAttributeName("style")]
		public string _Style { get; set; }

		public object CCDataSource { get; set; }

		public DropDownListItems Items { get; set; } = new DropDownListItems();

		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
		public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();
		#endregion

		public void ResetHtmlContent()
		{
			Visible = Visibility.None;
			Enabled = TrueOrFalse.None;
		}

		public void DataBind()
		{
		}

		#region ViewContext
		Microsoft.AspNetCore.Mvc.Rendering.ViewContext viewContext;
		/// <summary>
		/// The ViewContext attribute has the framework inject the current view context into the tag
		/// helper. WriteTo needs it for ViewData and hands it on to every item.
		/// </summary>
		[ViewContext]
		public ViewContext ViewContext
		{
			get { return viewContext; }
			set { viewContext = value; }
		}
		#endregion

		#region Constants
		public const string ViewContextKey_DropDownList = "_welmevex_platform_drop_down_list_";
		public const string ViewContextKey_DropDownListCurrentIndexItem = "_welmevex_platform_drop_down_list_current_index_item_";
		#endregion

		#region ProcessAsync
		TagHelperContent InnerHtml;
		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			output.Reinitialize("", TagMode.SelfClosing);

			CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

			// For example, style="width:100px; color : red" splits on ';' into two entries, and
			// each entry splits on its first ':' only. Style then gets "width"="100px" and " color
			// "=" red", with no trimming. An entry without a value, such as "width:", is skipped.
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
					DropDownList list = (DropDownList)viewModel.AllOfControls[ID];

					if (list.Visible != Visibility.Default)
						Visible = list.Visible;

					if (list.CssClass != null)
						CssClass = list.CssClass;

					if (list.Enabled != TrueOrFalse.None)
						Enabled = list.Enabled;

					// A registered SelectedIndex of -1 leaves the tag's value; any other value, 0
					// included, is copied.
					if (list.SelectedIndex != -1)
						SelectedIndex = list.SelectedIndex;

					if (list.SelectedValue != null)
						SelectedValue = list.SelectedValue;

					if (list.onchange != null)
						onchange = list.onchange;

					Attributes = list.Attributes;
					// Style is merged through Combine into the entries parsed from the tag above,
					// while Attributes is replaced by the registered instance.
					Style.Combine(list.Style);

					// Items from the registered control replace the tag's own collection.
					Items = list.Items;
				}
			}

			InnerHtml = output.GetChildContentAsync().Result;
			output.Content.SetHtmlContent(this);
			return base.ProcessAsync(context, output);
		}
		#endregion

		#region WirteTo
		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			if (Visible == Visibility.Hidden) return;

			writer.Write("<select");

			// Without an ID, neither id nor name is written, so a form will not submit the select.
			if (ID != null)
				writer.Write(" id=\"{0}\" name=\"{0}\"", encoder.Encode(ID));

			if (CssClass != null)
				writer.Write(" class=\"{0}\" ", encoder.Encode(CssClass));

			if (onchange != null)
				writer.Write(" onchange=\"{0}\" ", encoder.Encode(onchange));

			if (Enabled == TrueOrFalse.False)
				writer.Write(" disabled=\"disabled\" ");

			Style.WriteTo(writer, encoder);
			Attributes.WriteTo(writer, encoder);

			writer.Write(">");

			// These values are set just before the children are written so that they see this list
			// and an index starting at 0. Each list rendered later writes both keys again.
			ViewContext.ViewData[ViewContextKey_DropDownList] = this;
			ViewContext.ViewData[ViewContextKey_DropDownListCurrentIndexItem] = 0;

			// Child content is written first, then Items; each item is given this ViewContext
			// before it writes itself.
			if (InnerHtml != null)
				writer.Write(InnerHtml.GetContent(encoder));

			foreach (var item in Items)
			{
				item.ViewContext = ViewContext;
				item.WriteTo(writer, encoder);
			}

			writer.Write("</select>");
		}
		#endregion
	}
}
