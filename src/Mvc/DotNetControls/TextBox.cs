/*
 * Renders asp:TextBox runat=server as an input element. ProcessAsync looks up the instance stored
 * under the same ID in the view model's AllOfControls and copies its non-null values over those
 * from the markup. None visibility and null strings leave the markup values in place. The output
 * content is the control itself, so WriteTo builds the tag when the page is written.
 */
using Microsoft.AspNetCore.Html;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.DotNetControls
{
	/// <summary>
	/// Written without an end tag, and only with runat='server'.
	/// </summary>
	[HtmlTargetElement("asp:TextBox", TagStructure = TagStructure.WithoutEndTag, Attributes = "[runat='server']")]
	public class TextBox : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
	{
		[HtmlAttributeName("Visible")]
		public Visibility Visible { get; set; } = Visibility.Visible;

		public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

		[HtmlAttributeName("ID")]
		public string ID { get; set; }

		[HtmlAttributeName("CssClass")]
		public string CssClass { get; set; }

		[HtmlAttributeName("TextMode")]
		public string TextMode { get; set; }

		[HtmlAttributeName("Text")]
		public string Text { get; set; }

		public void ResetHtmlContent()
		{
			this.Visible = Visibility.None;
		}

		public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
		{
			output.Reinitialize("", TagMode.SelfClosing);

			CCControllerViewModel ccvm = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

			// Blank or whitespace IDs skip the lookup, so only markup values apply.
			if (!string.IsNullOrWhiteSpace(this.ID) && ccvm.AllOfControls.ContainsKey(this.ID))
			{
				TextBox otherTextBox = (TextBox)ccvm.AllOfControls[this.ID];

				if (otherTextBox.Visible != Visibility.None)
				{
					this.Visible = otherTextBox.Visible;
				}

				if (otherTextBox.CssClass != null)
				{
					this.CssClass = otherTextBox.CssClass;
				}

				if (otherTextBox.TextMode != null)
				{
					this.TextMode = otherTextBox.TextMode;
				}

				if (otherTextBox.Text != null)
				{
					this.Text = otherTextBox.Text;
				}

				// The attribute collection is taken from the stored instance as a whole, not
				// merged.
				this.Attributes = otherTextBox.Attributes;
			}

			output.Content.SetHtmlContent(this);

			return base.ProcessAsync(context, output);
		}

		public void WriteTo(TextWriter writer, HtmlEncoder encoder)
		{
			if (this.Visible == Visibility.Hidden)
			{
				return;
			}

			writer.Write("<input");
			// Only the exact, case-sensitive value "Password" gives a password field; any other
			// value gives text.
			if (this.TextMode == "Password")
			{
				writer.Write(" type=\"password\"");
			}
			else
			{
				writer.Write(" type=\"text\"");
			}
			// id and name are both the control's ID, so the posted form field uses the ID as its
			// key.
			writer.Write(" id=\"{0}\" name=\"{0}\"", this.ID);
			if (!string.IsNullOrEmpty(CssClass))
			{
				writer.Write(" class=\"{0}\"", this.CssClass);
			}
			if (!string.IsNullOrEmpty(this.Text))
			{
				// The value goes through the encoder, so a"b is written as a&quot;b.
				writer.Write(" value=\"{0}\"", encoder.Encode(this.Text));
			}
			this.Attributes.WriteTo(writer, encoder);
			writer.Write(" />");
		}
	}
}
