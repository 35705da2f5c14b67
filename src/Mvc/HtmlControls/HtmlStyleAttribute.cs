/*
 * Holds CSS declarations as name/value pairs and writes them as a single style attribute. The
 * indexer and Combine fill the dictionary, and WriteTo and ToString render it.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    public class HtmlStyleAttribute: IHtmlContent
    {
        /// <summary>
        /// Keys use the default case-sensitive comparer, so 'Color' and 'color' are separate
        /// entries.
        /// </summary>
        private Dictionary<string, string> mKeysAndValues = new Dictionary<string, string>();
        public string this[string key]
        {
            get
            {
                if (mKeysAndValues.ContainsKey(key))
                    return mKeysAndValues[key];

                // A missing name reads as an empty string rather than throwing.
                return "";
            }
            set
            {
                mKeysAndValues[key]= value;
            }
        }

        /// <summary>
        /// Incoming values win, e.g. color=red combined with color=blue gives color=blue.
        /// </summary>
        public void Combine(HtmlStyleAttribute styleAttributes)
        {
            foreach(var mKeyValue in styleAttributes.mKeysAndValues)
            {
                mKeysAndValues[mKeyValue.Key] = mKeyValue.Value;
            }
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Always emits the attribute, so an empty dictionary still writes ' style=""'; entries
            // come out as name:value; with each part encoded.
            writer.Write(" style=\"");
            foreach(var mKeyValue in mKeysAndValues)
            {
                writer.Write("{0}:{1};", encoder.Encode(mKeyValue.Key), encoder.Encode(mKeyValue.Value ?? ""));
            }
            writer.Write("\"");
        }

        public override string ToString()
        {
            System.Text.StringBuilder mStringBuilder = new System.Text.StringBuilder();
            TextWriter mWriter = new StringWriter(mStringBuilder);
            this.WriteTo(mWriter, System.Text.Encodings.Web.HtmlEncoder.Default);

            return mStringBuilder.ToString();
        }
    }
}
