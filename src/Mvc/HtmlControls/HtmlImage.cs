/*
 * Tag helper for server-marked img elements. ProcessAsync parses the markup style into Style and
 * copies every other markup attribute except runat into Attributes. A controller-registered
 * HtmlImage with the same ID can then override visibility, class, source and isopen, and add its
 * style entries. WriteTo emits a self-closing img from the merged values.
 */
using System;
using System.Threading.Tasks;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    [HtmlTargetElement("img", Attributes = "[runat='server']", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class HtmlImage : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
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
        /// Bound but not read; the style text is parsed from context.AllAttributes.
        /// </summary>
        [HtmlAttributeName("style")]
        public String _Style
        {
            get;
            set;
        }

        /// <summary>
        /// Written to the output only when it is not False.
        /// </summary>
        [HtmlAttributeName("isopen")]
        public TrueOrFalse isopen { set; get; } = TrueOrFalse.False;

        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        public HtmlStyleAttribute Style { get; private set; } = new HtmlStyleAttribute();

        /// <summary>
        /// Only visibility is reset. Other fields of a registered copy count as overrides when they
        /// are non-null, or for isopen when not False.
        /// </summary>
        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
        }

        #region ITagHelper 成员

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // Turns an unset visibility into Visible, so only an explicit Hidden hides the image.
            if (Visible == Visibility.None)
            {
                Visible = Visibility.Visible;
            }

            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)Common.HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            foreach (TagHelperAttribute attribute in context.AllAttributes)
            {
                if (attribute.Name == "style")
                {
                    String style = context.AllAttributes["style"].Value.ToString();
                    String[] styles = style.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (String item in styles)
                    {
                        // RemoveEmptyEntries drops pairs with an empty side. For example,
                        // color:;width:5px keeps only width→5px, and :red is ignored.
                        String[] keyAndValue = item.Split(new char[] { ':' }, 2, StringSplitOptions.RemoveEmptyEntries);
                        if (keyAndValue.Length == 2)
                        {
                            this.Style[keyAndValue[0]] = keyAndValue[1];
                        }
                    }
                }
                else if (attribute.Name == "runat")
                {
                    // runat is the selector attribute and is not copied to the output.
                    continue;
                }
                else
                {
                    this.Attributes.Add(attribute.Name, attribute.Value?.ToString() ?? String.Empty);
                }
            }

            // Uses IsNullOrEmpty, so a whitespace-only ID still takes part in the lookup.
            if (!String.IsNullOrEmpty(ID) && viewModel.AllOfControls.ContainsKey(ID))
            {
                // The entry under this ID must be an HtmlImage, or the cast throws.
                HtmlImage htmlImage = (HtmlImage)viewModel.AllOfControls[ID];

                if (htmlImage.Visible != Visibility.None)
                {
                    this.Visible = htmlImage.Visible;
                }
                if (htmlImage.CssClass != null)
                {
                    this.CssClass = htmlImage.CssClass;
                }
                if (htmlImage.Src != null)
                {
                    this.Src = htmlImage.Src;
                }
                // isopen overrides only when the copy's value is not False, so a copy cannot turn
                // a markup True back to False.
                if (htmlImage.isopen != TrueOrFalse.False)
                {
                    this.isopen = htmlImage.isopen;
                }

                // Of the copy's collections, only its style entries are merged here, and the copy
                // wins on shared keys; its Attributes are left out.
                this.Style.Combine(htmlImage.Style);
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

            writer.Write("<img");
            
            if (!String.IsNullOrWhiteSpace(ID))
            {
                writer.Write(" id=\"{0}\"", encoder.Encode(ID));
            }

            // Style is written before class and src here, and the extra attributes come last.
            Style.WriteTo(writer, encoder);

            if (!String.IsNullOrWhiteSpace(CssClass))
            {
                writer.Write(" class=\"{0}\"", encoder.Encode(CssClass));
            }
            if (!String.IsNullOrWhiteSpace(Src))
            {
                writer.Write(" src=\"{0}\"", encoder.Encode(Src));
            }
            if (isopen != TrueOrFalse.False)
            {
                // The enum is formatted by its name without encoding, for example isopen="True".
                writer.Write(" isopen=\"{0}\"", isopen);
            }

            Attributes.WriteTo(writer, encoder);

            // Always self-closing, with no content.
            writer.Write("/>");
        }

        #endregion
    }
}
