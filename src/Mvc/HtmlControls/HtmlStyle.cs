/*
 * Writes a style element: '<style', the contents of Attributes, '>', the InnerHtml text unencoded,
 * then '</style>'.
 */
using System.IO;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;

using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    public class HtmlStyle : IHtmlContent
    {
        public HtmlAttributes Attributes { get; set; }
        /// <summary>
        /// Not encoded, so CSS text passes through unchanged; null leaves the element empty.
        /// </summary>
        public string InnerHtml { get; set; }

        public HtmlStyle()
        {
            Attributes = new HtmlAttributes();
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            writer.Write("<style");
            Attributes.WriteTo(writer, encoder);
            writer.Write(">{0}</style>", InnerHtml);
        }
    }
}
