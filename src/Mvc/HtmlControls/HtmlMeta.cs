/*
 * Writes a meta element in lower case as '<meta', the contents of Attributes, then '/>', with no
 * body.
 */
using System;
using System.IO;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;

using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    public class HtmlMeta : IHtmlContent
    {
        private const String TagName = "Meta";

        /// <summary>
        /// Starts as an empty collection from the constructor and can be replaced wholesale.
        /// </summary>
        public HtmlAttributes Attributes { get; set; }

        public HtmlMeta()
        {
            Attributes = new HtmlAttributes();
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            writer.Write("<meta");
            Attributes.WriteTo(writer, encoder);
            writer.Write("/>");
        }
    }
}
