/*
 * Writes a link element as '<link', the contents of Attributes, then '/>', with no other
 * attributes or body.
 */
using System.IO;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;

using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    public class HtmlLink: IHtmlContent
    {
        /// <summary>
        /// Settable, so callers may swap the collection; the constructor makes it non-null.
        /// </summary>
        public HtmlAttributes Attributes { get; set; }

        public HtmlLink()
        {
            Attributes = new HtmlAttributes();
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            writer.Write("<link");
            Attributes.WriteTo(writer, encoder);
            writer.Write("/>");
        }
    }
}
