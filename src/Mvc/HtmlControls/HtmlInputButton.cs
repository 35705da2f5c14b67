/*
 * Tag helper for server-marked button inputs. A controller-registered HtmlInputButton with the
 * same ID can replace the markup visibility, value and extra attributes. WriteTo then writes a
 * self-closing input of type button.
 */
using System;
using System.Threading.Tasks;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    [HtmlTargetElement("input", Attributes = "[runat='server'],[type=button]", TagStructure = TagStructure.WithoutEndTag)]
    public class HtmlInputButton : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("id")]
        public String ID
        {
            get;
            set;
        }

        [HtmlAttributeName("value")]
        public String Value
        {
            get;
            set;
        }

        [HtmlAttributeName("visible")]
        public Visibility Visible { set; get; } = Visibility.Visible;

        /// <summary>
        /// Not filled from markup attributes; it only holds the collection of a registered copy.
        /// </summary>
        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        /// <summary>
        /// Only visibility has an unset state. Value overrides whenever it is non-null, and the
        /// copy's Attributes are always taken.
        /// </summary>
        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
        }

        #region ITagHelper 成员

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // An empty tag name leaves only the content that WriteTo produces.
            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)Common.HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            // Whitespace-only IDs skip the lookup entirely.
            if (!String.IsNullOrWhiteSpace(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                // The entry under this ID must be an HtmlInputButton, or the cast throws.
                HtmlInputButton html = (HtmlInputButton)viewModel.AllOfControls[ID];

                if (html.Visible != Visibility.None)
                {
                    this.Visible = html.Visible;
                }

                // Any non-null Value on the copy replaces the markup value, including an empty
                // string.
                if (html.Value != null)
                {
                    this.Value = html.Value;
                }

                // Taken by reference, so the copy and this tag share one collection.
                this.Attributes = html.Attributes;
            }

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Only Hidden suppresses output.
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            // Unlike the checkbox, only id is written here, with no name attribute; a null ID
            // gives an empty id.
            writer.Write("<input id=\"{0}\" type=\"button\"", encoder.Encode(ID ?? String.Empty));

            Attributes.WriteTo(writer, encoder);

            // A null Value omits the attribute, while an empty one writes value="". It comes after
            // the extra attributes.
            if (Value != null)
            {
                writer.Write(" value=\"{0}\"", encoder.Encode(Value));
            }

            writer.Write(" />");
        }

        #endregion
    }
}
