/*
 * Collects extra HTML attributes as name/value strings and renders them as space-led name="value"
 * pairs inside an open tag. The control tag helpers fill it from markup, merge a controller-side
 * collection into it with Combine, and call WriteTo while writing their own start tag.
 */
using System.Collections.Generic;
using System.Text;
using System.Text.Encodings.Web;
using Microsoft.AspNetCore.Html;
using System.IO;

namespace WelmeVex.Platform.Mvc.HtmlControls
{
    public class HtmlAttributes : IHtmlContent
    {
        private Dictionary<string, string> mKeysAndValues = new Dictionary<string, string>();
        public string this[string key]
        {
            get
            {
                // A missing key reads as an empty string rather than throwing, so an absent key
                // and an empty value look the same to callers.
                if (mKeysAndValues.ContainsKey(key))
                {
                    return mKeysAndValues[key];
                }
                return "";
            }
            set
            {
                mKeysAndValues[key] = value;
            }
        }

        /// <summary>
        /// Add throws on a duplicate key, while the indexer setter and Combine overwrite.
        /// </summary>
        public void Add(string key, string value)
        {
            mKeysAndValues.Add(key, value);
        }

        public void Remove(string key)
        {
            mKeysAndValues.Remove(key);
        }

        public int Count
        {
            get
            {
                return mKeysAndValues.Count;
            }
        }

        public void Combine(HtmlAttributes attributes)
        {
            // Incoming values win: a key present in both collections ends up with the value from
            // attributes.
            foreach (KeyValuePair<string, string> item in attributes.mKeysAndValues)
            {
                mKeysAndValues[item.Key] = item.Value;
            }
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            foreach (KeyValuePair<string, string> item in mKeysAndValues)
            {
                // Names are written as given and only values are HTML-encoded; a null value
                // becomes empty, so key data-x with null writes data-x="".
                writer.Write(" {0}=\"{1}\"", item.Key, encoder.Encode(item.Value ?? string.Empty));
            }
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            // Renders through WriteTo with the default encoder, so the string matches what a tag
            // would receive.
            TextWriter writer = new StringWriter(builder);
            WriteTo(writer, HtmlEncoder.Default);
            return builder.ToString();
        }

    }
}
