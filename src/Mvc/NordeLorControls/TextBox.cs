/*
 * Renders a text input, a password input or a textarea, chosen by Mode, for elements marked
 * runat='server'. ProcessAsync overlays values from a control instance registered under the same
 * ID in the request's view model, treating None, null and -1 as not set. It then hands itself to
 * the output so that WriteTo produces the markup at render time. Child content is never captured,
 * so anything nested in the tag is not rendered. Width, Height and BackColor become an inline
 * style, and ID is written as both id and name.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:TextBox", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class TextBox : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public HtmlControls.Visibility Visible { get; set; } = HtmlControls.Visibility.Visible;

        [HtmlAttributeName("Size")]
        public ControlSize Size { get; set; } = ControlSize.Medium;

        [HtmlAttributeName("Mode")]
        public TextBoxMode Mode { get; set; } = TextBoxMode.SingleLine;

        /// <summary>
        /// In WriteTo, -1 marks Width, Height and MaxLength as unset. During merging, -1 marks all
        /// four ints, Rows included, as unset.
        /// </summary>
        [HtmlAttributeName("Width")]
        public int Width { get; set; } = -1;

        [HtmlAttributeName("Height")]
        public int Height { get; set; } = -1;

        [HtmlAttributeName("Rows")]
        public int Rows { get; set; } = -1;

        [HtmlAttributeName("Text")]
        public string Text { get; set; }

        [HtmlAttributeName("TextWeight")]
        public ControlTextWeight TextWeight { get; set; } = ControlTextWeight.Normal;

        [HtmlAttributeName("BackColor")]
        public string BackColor { get; set; }

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("ReadOnly")]
        public TrueOrFalse ReadOnly { get; set; } = TrueOrFalse.False;

        [HtmlAttributeName("Disabled")]
        public TrueOrFalse Disabled { get; set; } = TrueOrFalse.False;

        [HtmlAttributeName("MaxLength")]
        public int MaxLength { get; set; } = -1;

        [HtmlAttributeName("onkeypress")]
        public string onkeypress { get; set; }

        public HtmlControls.HtmlAttributes Attributes { get; private set; } = new HtmlControls.HtmlAttributes();

        /// <summary>
        /// Puts every enum-valued property into its None value, so a reset registered instance
        /// overrides only what is set on it afterwards; the int and string properties are left as
        /// they are.
        /// </summary>
        public void ResetHtmlContent()
        {
            Visible = HtmlControls.Visibility.None;
            Size = ControlSize.None;
            Mode = TextBoxMode.None;
            TextWeight = ControlTextWeight.None;
            ReadOnly = TrueOrFalse.None;
            Disabled = TrueOrFalse.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            var controlDic = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            // Uses IsNullOrEmpty, so a whitespace-only ID still triggers the lookup. The
            // registered entry must be a TextBox or the cast throws.
            if (!string.IsNullOrEmpty(ID) && controlDic.AllOfControls.ContainsKey(ID))
            {
                var c = (TextBox)controlDic.AllOfControls[ID];

                if (c.Visible != HtmlControls.Visibility.None) Visible = c.Visible;
                if (c.Size != ControlSize.None) Size = c.Size;
                if (c.Mode != TextBoxMode.None) Mode = c.Mode;
                if (c.Width != -1) Width = c.Width;
                if (c.Height != -1) Height = c.Height;
                if (c.Text != null) Text = c.Text;
                if (c.TextWeight != ControlTextWeight.None) TextWeight = c.TextWeight;
                if (c.BackColor != null) BackColor = c.BackColor;
                if (c.CssClass != null) CssClass = c.CssClass;
                if (c.ReadOnly != TrueOrFalse.None) ReadOnly = c.ReadOnly;
                if (c.Disabled != TrueOrFalse.None) Disabled = c.Disabled;
                if (c.MaxLength != -1) MaxLength = c.MaxLength;
                if (c.Rows != -1) Rows = c.Rows;

                // Attributes is taken from the registered instance unconditionally, not only when
                // set.
                Attributes = c.Attributes;
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == HtmlControls.Visibility.Hidden) return;

            // The style attribute is always emitted, as style="" when none of the three values are
            // set.
            StringBuilder style = new StringBuilder();
            style.Append("style=\"");

            // Width and Height are reduced by 12 and 8 pixels, so Width 200 and Height 30 give
            // width:188px;height:22px;.
            if (Width != -1) style.AppendFormat("width:{0}px;", Width - 12);
            if (Height != -1) style.AppendFormat("height:{0}px;", Height - 8);
            // A # is prefixed, so FF0000 gives background-color:#FF0000. There is no trailing
            // semicolon, since this is the last declaration.
            if (!string.IsNullOrEmpty(BackColor)) style.AppendFormat("background-color:#{0}", BackColor);

            style.Append("\"");

            // Any other Mode, including None, writes nothing.
            if (Mode == TextBoxMode.SingleLine)
            {
                // Bold weight adds tb_m_wb after the fixed tb_m class. Text is HTML-encoded, while
                // ID, CssClass and onkeypress are inserted as given.
                writer.Write(string.Format("<input{0} type=\"text\" class=\"tb_m{1}{2}\" {3}value=\"{4}\"{5}{6}{7}{8}",
                    string.IsNullOrEmpty(ID) ? "" : string.Format(" id=\"{0}\" name=\"{0}\"", ID),
                    TextWeight == ControlTextWeight.Bold ? " tb_m_wb" : "",
                    string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass,
                    style.ToString(),
                    Text == null ? "" : encoder.Encode(Text),
                    ReadOnly == TrueOrFalse.True ? " readonly=\"readonly\"" : "",
                    Disabled == TrueOrFalse.True ? " disabled=\"Disabled\"" : "",
                    MaxLength == -1 ? "" : " maxlength=\"" + MaxLength.ToString() + "\"",
                    string.IsNullOrEmpty(onkeypress) ? "" : string.Format(" onkeypress=\"{0}\"", onkeypress)));
                // Extra attributes are written after the formatted part and before the closing />.
                Attributes.WriteTo(writer, encoder);
                writer.Write(" />");
            }
            else if (Mode == TextBoxMode.Password)
            {
                // Same layout as the single-line case but without onkeypress.
                writer.Write(string.Format("<input{0} type=\"password\" class=\"tb_m{1}{2}\" {3}value=\"{4}\"{5}{6}{7}",
                    string.IsNullOrEmpty(ID) ? "" : string.Format(" id=\"{0}\" name=\"{0}\"", ID),
                    TextWeight == ControlTextWeight.Bold ? " tb_m_wb" : "",
                    string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass,
                    style.ToString(),
                    Text == null ? "" : encoder.Encode(Text),
                    ReadOnly == TrueOrFalse.True ? " readonly=\"readonly\"" : "",
                    Disabled == TrueOrFalse.True ? " disabled=\"Disabled\"" : "",
                    MaxLength == -1 ? "" : " maxlength=\"" + MaxLength.ToString() + "\""));
                Attributes.WriteTo(writer, encoder);
                writer.Write(" />");
            }
            else if (Mode == TextBoxMode.MultiLine)
            {
                // The placeholders are reordered so that the encoded Text {4} lands between the
                // tags and Attributes follows the other attributes; maxlength is written on the
                // textarea as well.
                writer.Write(string.Format("<textarea{0} type=\"text\" class=\"tb_m{1}{2}\" {3}{5}{6}{7}{8}>{4}</textarea>",
                    string.IsNullOrEmpty(ID) ? "" : string.Format(" id=\"{0}\" name=\"{0}\"", ID),
                    TextWeight == ControlTextWeight.Bold ? " tb_m_wb" : "",
                    string.IsNullOrWhiteSpace(CssClass) ? "" : " " + CssClass,
                    style.ToString(),
                    Text == null ? "" : encoder.Encode(Text),
                    ReadOnly == TrueOrFalse.True ? " readonly=\"readonly\"" : "",
                    Disabled == TrueOrFalse.True ? " disabled=\"Disabled\"" : "",
                    MaxLength == -1 ? "" : " maxlength=\"" + MaxLength.ToString() + "\"",
                    Attributes.ToString()));
            }
        }
    }
}
