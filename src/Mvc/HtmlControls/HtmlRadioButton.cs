/*
 * Renders a server-marked radio input as a Razor tag helper, overlaying markup values with a
 * same-ID control from the view model in HttpContext.Items. ProcessAsync copies from that control
 * each of Visible, CssClass, Checked, Disabled, name and ID that it has set, and adopts its
 * attribute collection; unlike the other inputs it reads no style attribute. WriteTo then fills
 * gaps from ID: the name falls back to the id, and so does the class.
 */
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    [HtmlTargetElement("input", TagStructure = TagStructure.WithoutEndTag, Attributes = "[runat='server'],[type=radio]")]
    public class HtmlRadioButton : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("name")]
        public string name { get; set; }

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        /// <summary>
        /// Defaults to Unchecked; ResetHtmlContent sets None, so a stored control leaves the
        /// markup's state alone unless it assigns one.
        /// </summary>
        [HtmlAttributeName("Checked")]
        public CheckedState Checked { get; set; } = CheckedState.Unchecked;

        [HtmlAttributeName("Disabled")]
        public TrueOrFalse Disabled { get; set; } = TrueOrFalse.False;

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        /// <summary>
        /// Visible, Checked and Disabled move to None, the value ProcessAsync skips when
        /// overlaying.
        /// </summary>
        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
            Checked = CheckedState.None;
            Disabled = TrueOrFalse.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            //get from HttpContext
            var mControllerViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            
            // Entries are looked up by ID and cast to HtmlRadioButton, so another type under the
            // same key throws.
            if (!String.IsNullOrWhiteSpace(ID) && mControllerViewModel.AllOfControls.ContainsKey(ID))
            {
                var mControl = (HtmlRadioButton)mControllerViewModel.AllOfControls[ID];
                if (mControl.Visible != Visibility.None)
                    Visible = mControl.Visible;
                if (mControl.CssClass is not null)
                    CssClass = mControl.CssClass;
                if (mControl.Checked != CheckedState.None)
                    Checked = mControl.Checked;
                if (mControl.Disabled != TrueOrFalse.None)
                    Disabled = mControl.Disabled;
                if (mControl.name is not null)
                    name = mControl.name;
                if (mControl.ID is not null)
                    ID = mControl.ID;
                Attributes = mControl.Attributes;
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (Visible == Visibility.Hidden)
                return;

            // With no name, ID fills both attributes, e.g. ID opt1 gives id="opt1" name="opt1",
            // which puts each such button in its own group.
            if (!String.IsNullOrEmpty(name))
            {
                writer.Write("<input id=\"{0}\" name=\"{1}\" type=\"radio\"", encoder.Encode(ID ?? String.Empty), encoder.Encode(name));
            }
            else
            {
                writer.Write("<input id=\"{0}\" name=\"{0}\" type=\"radio\"", encoder.Encode(ID ?? String.Empty));
            }
            Attributes.WriteTo(writer, encoder);
            // An empty CssClass writes the id as the class instead of omitting the attribute.
            if (!String.IsNullOrEmpty(CssClass))
            {
                writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));
            }
            else
            {
                writer.Write(" class=\"{0}\"", encoder.Encode(this.ID ?? String.Empty));
            }

            // checked and disabled are written only for Checked and True; None and the false
            // states omit them.
            if (Checked == CheckedState.Checked)
            {
                writer.Write(" checked=\"checked\"");
            }

            if (Disabled == TrueOrFalse.True)
            {
                writer.Write(" disabled=\"disabled\"");
            }

            writer.Write(" />");
        }
    }
}
