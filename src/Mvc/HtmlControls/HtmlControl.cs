/*
 * Element model built in code rather than from markup. It writes a start tag with its ID, extra
 * attributes and style, then one kind of body, then the end tag. Instances can sit in another
 * control's Controls list, so nested controls render recursively through WriteTo.
 */
using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;
using System.IO;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    public class HtmlControl : IHtmlContent
    {
        public string ID { set; get; }
        /// <summary>
        /// Private and set only by the constructor; an empty or whitespace name makes WriteTo write
        /// nothing at all.
        /// </summary>
        string TagName { set; get; }

        public Visibility Visible { set; get; } = Visibility.Visible;

        public string InnerText { set; get; }

        public string InnerHtml { set; get; }

        public HtmlAttributes Attributes { set; get; } = new HtmlAttributes();

        public HtmlStyleAttribute Style { private set; get; } = new HtmlStyleAttribute();

        public List<IHtmlContent> Controls { set; get; } = new List<IHtmlContent>();

        public HtmlControl(string tagName)
        {
            TagName = tagName;
        }

        #region ITagHelper 成员

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            if (String.IsNullOrWhiteSpace(TagName))
            {
                return;
            }

            // The tag name is written as given, without encoding.
            writer.Write("<{0}", TagName);
            if (!String.IsNullOrEmpty(ID))
            {
                writer.Write(String.Format(" id=\"{0}\"", encoder.Encode(ID)));
            }

            this.Attributes.WriteTo(writer, encoder);
            this.Style.WriteTo(writer, encoder);
            writer.Write(">");

            // The body has a fixed precedence: encoded InnerText, then raw InnerHtml, then the
            // child controls. For example, with InnerText a<b and children present, only a&lt;b is
            // written.
            if (InnerText != null)
            {
                writer.Write(encoder.Encode(InnerText));
            }
            else if (InnerHtml != null)
            {
                writer.Write(InnerHtml);
            }
            else
            {
                foreach (var tmpItem in this.Controls)
                {
                    tmpItem.WriteTo(writer, encoder);
                }
            }
            writer.Write("</{0}>", TagName);
        }
        #endregion
    }
}
