/*
 * Tag helper for a server-marked head element. It keeps the markup's children and inserts the head
 * controls registered on the view model. It also sets the page title from the view model.
 * ProcessAsync stores the view model and the child content, then sets itself as the output content
 * so that WriteTo emits the registered controls first. After that it appends the original
 * children, with any title tag rewritten.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Text.RegularExpressions;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    [HtmlTargetElement("head", Attributes = "[runat='server']", TagStructure = TagStructure.NormalOrSelfClosing)]
    public class HtmlHead : TagHelper, IHtmlContent
    {
        /// <summary>
        /// Greedy and without Singleline: it matches from the first &lt;title&gt; to the last
        /// &lt;/title&gt; on one line. A title split across lines is not matched, so a new title
        /// tag is appended instead.
        /// </summary>
        private static Regex Regex_TitleTag = new Regex("<title>.*</title>", RegexOptions.Compiled | RegexOptions.IgnoreCase);

        /// <summary>
        /// Kept from ProcessAsync for WriteTo, which must run after processing.
        /// </summary>
        private CCControllerViewModel ViewModel;
        private TagHelperContent InnerHtml;

        public List<IHtmlContent> Controls { private set; get; } = new List<IHtmlContent>();
        public string Title { set; get; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            ViewModel = (CCControllerViewModel)Common.HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            // A title on the view model's Head replaces any Title already on this instance.
            if (ViewModel.Head.Title != null)
            {
                Title = ViewModel.Head.Title;
            }

            InnerHtml = output.GetChildContentAsync().Result;

            // Content is set first, so the registered head controls precede the markup children
            // appended below.
            output.Content.SetHtmlContent(this);
            if (Title != null)
            {
                var bus = new StringBuilder(InnerHtml.GetContent());

                var matches = Regex_TitleTag.Matches(bus.ToString());
                if (matches.Count == 0)
                {
                    // The title is HTML-encoded. For example, Title A & B with no title tag
                    // present appends <title>A &amp; B</title> after the children.
                    bus.AppendFormat("<title>{0}</title>", HtmlEncoder.Default.Encode(Title));
                }
                else
                {
                    foreach (Match match in matches)
                    {
                        bus.Replace(match.ToString(), String.Format("<title>{0}</title>", HtmlEncoder.Default.Encode(Title)));
                    }
                }
                output.Content.AppendHtml(bus.ToString());
            }
            else
            {
                output.Content.AppendHtml(InnerHtml.GetContent());
            }

            return base.ProcessAsync(context, output);
        }

        #region IHtmlContent 成员

        /// <summary>
        /// Writes the view model's Head controls, not this instance's own Controls list.
        /// </summary>
        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            foreach (IHtmlContent item in ViewModel.Head.Controls)
            {
                item.WriteTo(writer, encoder);
            }
        }
        #endregion
    }
}
