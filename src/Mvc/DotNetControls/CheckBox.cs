/*
 * Renders an asp:CheckBox tag as a checkbox input followed by a label tied to it by ID.
 * ProcessAsync merges state from the control registered under the same ID in the request's view
 * model. It then sets itself as the output content, so WriteTo writes the markup. ResetHtmlContent
 * sets Visible, Checked and Enabled to None; ProcessAsync treats None as unset for Checked and
 * Enabled and skips copying them.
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
	[HtmlTargetElement("asp:CheckBox", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
	public class CheckBox : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		#region Properties
		[HtmlAttributeName("ID")]
		public string ID { get; set; }

		[HtmlAttributeName("Visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		[HtmlAttributeName("Enabled")]
		public TrueOrFalse Enabled { get; set; } = TrueOrFalse.True;

		[HtmlAttributeName("Text")]
		public string Text { get; set; }

		[HtmlAttributeName("Checked")]
		public CheckedState Checked { get; set; } = CheckedState.Unchecked;

		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();
		public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();
		#endregion

		public void ResetHtmlContent()
		{
			Visible = Visibility.None;
			Checked = CheckedState.None;
			Enabled = TrueOrFalse.None;
		}

		#region ProcessAsync
		TagHelperContent InnerHtml;
		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			output.Reinitialize("", TagMode.SelfClosing);

			CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
			if (!string.IsNullOrWhiteSpace(ID))
			{
				if (viewModel.AllOfControls.ContainsKey(ID))
				{
					CheckBox _checkBox = (CheckBox)viewModel.AllOfControls[ID];

					if (_checkBox.Visible != Visibility.Default)
						Visible = _checkBox.Visible;

					if (_checkBox.Checked != CheckedState.None)
						Checked = _checkBox.Checked;

					if (_checkBox.Enabled != TrueOrFalse.None)
						Enabled = _checkBox.Enabled;

					if (_checkBox.Text != null)
						Text = _checkBox.Text;

					// Attributes and Style take over the registered control's instances outright
					// rather than merging, so any entries set on that control are the ones
					// written.
					Attributes = _checkBox.Attributes;
					Style = _checkBox.Style;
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
			// For example, ID "agree" with Checked gives <input id="agree" name="agree"
			// type="checkbox"checked="checked". The checked attribute is emitted only for
			// CheckedState.Checked.
			writer.Write(string.Format("<input id=\"{0}\" name=\"{0}\" type=\"checkbox\"{1} ", encoder.Encode(ID ?? string.Empty), Checked == CheckedState.Checked ? "checked=\"checked\"" : ""));
			// Only an explicit False disables the box; True and None both leave it enabled.
			if (Enabled == TrueOrFalse.False) writer.Write(" disabled=\"disabled\" ");
			Style.WriteTo(writer, encoder);
			Attributes.WriteTo(writer, encoder);
			writer.Write("/>");
			// The label follows the self-closing input, and its for attribute repeats the encoded
			// ID so that clicking the text toggles the box.
			writer.Write(string.Format(" <label for=\"{0}\">{1}</label>", encoder.Encode(ID ?? string.Empty), encoder.Encode(Text ?? string.Empty)));
		}
		#endregion
	}
}
