/*
 * Tag helper for server-marked iframe elements. It starts from the markup values and lets a
 * controller-registered HtmlIframe with the same ID override them. The markup style is parsed into
 * Style. The copy's non-null string fields replace the markup ones, its visibility applies unless
 * unset, its attribute collection is taken over, and its style entries are merged in. WriteTo then
 * emits the iframe with only the non-blank values, and always with an empty body.
 */
using System;
using System.Threading.Tasks;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    [HtmlTargetElement("iframe", Attributes = "[runat='server']", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class HtmlIframe : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// Also the key used to find a registered copy in AllOfControls.
        /// </summary>
        [HtmlAttributeName("id")]
        public String ID
        {
            get;
            set;
        }

        [HtmlAttributeName("src")]
        public String Src
        {
            get;
            set;
        }

        [HtmlAttributeName("class")]
        public String CssClass
        {
            get;
            set;
        }

        [HtmlAttributeName("visible")]
        public Visibility Visible { set; get; } = Visibility.Visible;

        /// <summary>
        /// Margin width and height, frame border and scrolling are kept as raw strings and each is
        /// written only when not blank.
        /// </summary>
        [HtmlAttributeName("marginwidth")]
        public string Marginwidth
        {
            get;
            set;
        }
        [HtmlAttributeName("marginheight")]
        public string Marginheight
        {
            get;
            set;
        }
        [HtmlAttributeName("frameborder")]
        public string Frameborder
        {
            get;
            set;
        }
        [HtmlAttributeName("scrolling")]
        public string Scrolling
        {
            get;
            set;
        }

        /// <summary>
        /// Never filled from markup; it only carries the collection of a registered copy.
        /// </summary>
        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        /// <summary>
        /// Filled from the markup style attribute, then merged with the style of a registered copy.
        /// </summary>
        public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();

        /// <summary>
        /// Puts visibility into its unset state, so a controller-side copy leaves the markup
        /// visibility alone unless it sets a value itself.
        /// </summary>
        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
        }

        #region ITagHelper 成员

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // Turns an unset visibility into Visible before merging, so that only an explicit
            // Hidden hides the tag.
            if (Visible == Visibility.None)
            {
                Visible = Visibility.Visible;
            }

            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)Common.HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            // Style comes from the raw markup attribute, since no property here binds style.
            if (context.AllAttributes.ContainsName("style"))
            {
                String style = context.AllAttributes["style"].Value.ToString();
                // Splits into name/value pairs at each semicolon and the first colon of each entry.
                String[] styles = style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (String item in styles)
                {
                    // For example, border:0;height:100% stores border→0 and height→100%. An entry
                    // with no colon is ignored.
                    String[] keyAndValue = item.Split(new char[] { ':' }, 2);
                    if (keyAndValue.Length == 2)
                    {
                        this.Style[keyAndValue[0]] = keyAndValue[1];
                    }
                }
            }

            // Uses IsNullOrEmpty, so a whitespace-only ID still takes part in the lookup.
            if (!String.IsNullOrEmpty(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                // The entry under this ID must be an HtmlIframe, or the cast throws.
                HtmlIframe htmlImage = (HtmlIframe)viewModel.AllOfControls[ID];

                if (htmlImage.Visible != Visibility.None)
                {
                    this.Visible = htmlImage.Visible;
                }
                // Each string field overrides only when the copy's value is non-null. An empty
                // string on the copy therefore removes that attribute from the output, since
                // WriteTo skips blank values.
                if (htmlImage.CssClass != null)
                {
                    this.CssClass = htmlImage.CssClass;
                }
                if (htmlImage.Src != null)
                {
                    this.Src = htmlImage.Src;
                }
                if (htmlImage.Marginwidth != null)
                {
                    this.Marginwidth = htmlImage.Marginwidth;
                }
                if (htmlImage.Marginheight != null)
                {
                    this.Marginheight = htmlImage.Marginheight;
                }
                if (htmlImage.Frameborder != null)
                {
                    this.Frameborder = htmlImage.Frameborder;
                }
                if (htmlImage.Scrolling != null)
                {
                    this.Scrolling = htmlImage.Scrolling;
                }

                // Attributes is replaced by the copy's collection and shared with it. Style is
                // merged instead, so markup style entries survive unless the copy sets the same
                // key.
                this.Attributes = htmlImage.Attributes;

                this.Style.Combine(htmlImage.Style);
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

            writer.Write("<iframe");

            // Named attributes are written first and blank ones are skipped; extra attributes
            // follow, and style comes last.
            if (!String.IsNullOrWhiteSpace(ID))
            {
                writer.Write(" id=\"{0}\"", encoder.Encode(ID));
            }
            if (!String.IsNullOrWhiteSpace(CssClass))
            {
                writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));
            }
            if (!String.IsNullOrWhiteSpace(Src))
            {
                writer.Write(" src=\"{0}\"", encoder.Encode(Src));
            }
            if (!String.IsNullOrWhiteSpace(Marginwidth))
            {
                writer.Write(" marginwidth=\"{0}\"", encoder.Encode(Marginwidth));
            }
            if (!String.IsNullOrWhiteSpace(Marginheight))
            {
                writer.Write(" marginheight=\"{0}\"", encoder.Encode(Marginheight));
            }
            if (!String.IsNullOrWhiteSpace(Frameborder))
            {
                writer.Write(" frameborder=\"{0}\"", encoder.Encode(Frameborder));
            }
            if (!String.IsNullOrWhiteSpace(Scrolling))
            {
                writer.Write(" scrolling=\"{0}\"", encoder.Encode(Scrolling));
            }

            Attributes.WriteTo(writer, encoder);
            Style.WriteTo(writer, encoder);
            writer.Write(">");

            // Always written with an explicit end tag and no content between the tags.
            writer.Write("</iframe>");
        }

        #endregion

    }
}
