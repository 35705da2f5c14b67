/*
 * Tag helper for server-marked div elements that rebuilds the div from three sources. First,
 * ProcessAsync parses the markup style into Style and copies other markup attributes except runat
 * into Attributes. Next, it merges in the visibility, inner HTML, attributes, style and child
 * controls of a controller-registered HtmlDivision with the same ID. Finally, it captures the
 * markup's child content and hands itself to the output. WriteTo then writes the resulting div.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    [HtmlTargetElement("div", Attributes = "[runat='server']", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class HtmlDivision : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        [HtmlAttributeName("id")]
        public String ID
        {
            get;
            set;
        }

        [HtmlAttributeName("visible")]
        public Visibility Visible { set; get; } = Visibility.Visible;

        /// <summary>
        /// Bound from markup but not read; ProcessAsync takes the style text from
        /// context.AllAttributes instead.
        /// </summary>
        [HtmlAttributeName("style")]
        public String _Style
        {
            get;
            set;
        } = null;

        /// <summary>
        /// Not bound from markup. When non-null, it replaces both the captured body and Controls at
        /// render time.
        /// </summary>
        public String InnerHtml
        {
            get;
            set;
        }

        /// <summary>
        /// Rendered child content of the markup tag, captured during processing.
        /// </summary>
        private TagHelperContent _InnerHtml;

        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();

        public List<IHtmlContent> Controls { get; private set; } = new List<IHtmlContent>();

        /// <summary>
        /// Only visibility has an unset state here; the other fields of a registered copy are
        /// merged as they are.
        /// </summary>
        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
        }

        #region ITagHelper 成员

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)Common.HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            foreach (TagHelperAttribute attribute in context.AllAttributes)
            {
                if (attribute.Name == "style")
                {
                    String style = context.AllAttributes["style"].Value.ToString();
                    // Splits at each semicolon and then at the first colon only. For example,
                    // color:red;width:10px stores color→red and width→10px, and a value such as
                    // url(a:b) stays whole. Entries with no colon are skipped. Keys and values are
                    // not trimmed, so color: red stores the value with a leading space.
                    String[] styles = style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (String item in styles)
                    {
                        String[] keyAndValue = item.Split(new char[] { ':' }, 2);
                        if (keyAndValue.Length == 2)
                        {
                            this.Style[keyAndValue[0]] = keyAndValue[1];
                        }
                    }
                }
                else if (attribute.Name == "runat")
                {
                    // runat is the tag helper's selector, not an attribute for the output.
                    continue;
                }
                else
                {
                    this.Attributes.Add(attribute.Name, attribute.Value?.ToString() ?? String.Empty);
                }
            }

            if (!String.IsNullOrWhiteSpace(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                HtmlDivision html = (HtmlDivision)viewModel.AllOfControls[ID];

                if (html.Visible != Visibility.None)
                {
                    this.Visible = html.Visible;
                }

                // Taken unconditionally, so a null InnerHtml on the copy leaves the body to the
                // captured content and Controls.
                this.InnerHtml = html.InnerHtml;

                // Same-named attributes and style entries take the copy's values.
                this.Attributes.Combine(html.Attributes);
                this.Style.Combine(html.Style);
                // The copy's list is shared by reference rather than copied.
                this.Controls = html.Controls;

            }

            // Blocks on the child-content task so the body is available before WriteTo runs.
            this._InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            writer.Write("<div id=\"{0}\"", encoder.Encode(ID ?? String.Empty));
            Style.WriteTo(writer, encoder);
            Attributes.WriteTo(writer, encoder);
            writer.Write(">");

            // InnerHtml is written raw and suppresses both the captured body and the child
            // controls.
            if (InnerHtml != null)
            {
                writer.Write(InnerHtml);
            }
            else
            {
                if(_InnerHtml != null)
                {
                    // The captured markup body comes first, followed by child controls in list
                    // order.
                    writer.Write(_InnerHtml.GetContent(encoder));
                }
                foreach (var tmpItem in this.Controls)
                {
                    tmpItem.WriteTo(writer, encoder);
                }
            }

            writer.Write("</div>");
        }

        #endregion
    }
}
