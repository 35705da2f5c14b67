/*
 * Tag helper that replaces a server-marked checkbox input with one it writes itself. Values from
 * the markup can be overridden by a controller-side HtmlCheckBox stored under the same ID in the
 * view model's AllOfControls. Each field on that copy counts only when it is not in its unset
 * state. After merging, the helper sets itself as the output content, and its WriteTo produces the
 * final input element.
 */
using System;
using System.Threading.Tasks;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    [HtmlTargetElement("input", Attributes = "[runat='server'],[type=checkbox]", TagStructure = TagStructure.WithoutEndTag)]
    public class HtmlCheckBox : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// The markup attribute is ID. Its value is the AllOfControls key and is also written as
        /// both the id and the name of the input.
        /// </summary>
        [HtmlAttributeName("ID")]
        public String ID
        {
            get;
            set;
        }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { set; get; } = Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public String CssClass
        {
            get;
            set;
        }

        [HtmlAttributeName("Checked")]
        public CheckedState Checked
        {
            set;
            get;
        }

        [HtmlAttributeName("Disabled")]
        public TrueOrFalse Disabled { set; get; } = TrueOrFalse.False;

        /// <summary>
        /// Not bound from markup; it only ever holds the collection taken from a registered copy.
        /// </summary>
        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        /// <summary>
        /// Puts visibility, checked and disabled into their unset state. A controller-side copy
        /// built this way then overrides the markup only for values set on it afterwards. CssClass
        /// uses null as its unset marker instead.
        /// </summary>
        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
            this.Checked = CheckedState.None;
            this.Disabled = TrueOrFalse.None;
        }

        #region ITagHelper 成员

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // An empty tag name means the original tag is not emitted, leaving only the content
            // that WriteTo produces.
            output.Reinitialize("", TagMode.SelfClosing);

            // The controller must have stored the model under this key before the view renders,
            // because the ID lookup below dereferences it.
            CCControllerViewModel viewModel = (CCControllerViewModel)Common.HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            if (!String.IsNullOrWhiteSpace(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                // The entry under this ID must be an HtmlCheckBox, or the cast throws.
                HtmlCheckBox html = (HtmlCheckBox)viewModel.AllOfControls[ID];

                if (html.Visible != Visibility.None)
                {
                    this.Visible = html.Visible;
                }

                if (html.CssClass != null)
                {
                    this.CssClass = html.CssClass;
                }

                if (html.Checked != CheckedState.None)
                {
                    this.Checked = html.Checked;
                }

                if (html.Disabled != TrueOrFalse.None)
                {
                    this.Disabled = html.Disabled;
                }

                // The copy's collection is taken by reference, so both objects share one set of
                // extra attributes.
                this.Attributes = html.Attributes;
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Only Hidden suppresses output; any other visibility, including None, renders the
            // input.
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            // ID becomes both id and name, so the posted form field is keyed by the control ID. A
            // null ID writes empty id and name values.
            writer.Write("<input id=\"{0}\" name=\"{0}\" type=\"checkbox\"", encoder.Encode(ID ?? String.Empty));

            if (!String.IsNullOrEmpty(CssClass))
            {
                writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));
            }

            // Only CheckedState.Checked adds the attribute; every other state renders the box
            // unchecked.
            if (Checked == CheckedState.Checked)
            {
                writer.Write(" checked=\"checked\"");
            }

            if (Disabled == TrueOrFalse.True)
            {
                writer.Write(" disabled=\"disabled\"");
            }

            Attributes.WriteTo(writer, encoder);

            writer.Write(" />");
        }

        #endregion
    }
}
