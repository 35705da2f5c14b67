/*
 * Writes a script element: '<script', the contents of Attributes, '>', the InnerHtml text
 * unencoded, then '</script>'.
 */
using System.IO;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;

using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    public class HtmlScript : IHtmlContent
    {
        public HtmlAttributes Attributes { get; set; }

        /// <summary>
        /// Written as-is between the tags; null yields an empty script body.
        /// </summary>
        public string InnerHtml { get; set; }

        public HtmlScript()
        {
            Attributes = new HtmlAttributes();
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            writer.Write("<script");
            Attributes.WriteTo(writer, encoder);
            writer.Write(">{0}</script>", InnerHtml);
        }
    }
}
