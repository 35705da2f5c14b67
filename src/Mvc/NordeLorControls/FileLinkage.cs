/*
 * Carries a set of file links as one delimited string in a hidden input whose name and id are the
 * control's ID. ProcessAsync merges Visible and Value from the stored control with the same ID in
 * the request's view model. WriteTo writes the hidden input with the HTML-encoded Value, and Items
 * parses that same string on demand into FileLinkageItem objects.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:FileLinkage", TagStructure = TagStructure.WithoutEndTag, Attributes = "[runat='server']")]
    public class FileLinkage : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        private List<FileLinkageItem> items;

        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("Value")]
        public string Value { get; set; }
        /// <summary>
        /// Builds a new list from Value on every read, so changes to the returned list are not
        /// kept. Entries are split on '|' with empty ones dropped, and each entry is split on '?'
        /// into file number, name, size, large flag and status. "7?a.txt?120?false?OF" yields one
        /// item with FileNo 7, Size 120, IsLarge false and IsOriginFile true. A non-numeric or
        /// non-boolean field, or fewer than five fields, makes Parse or the array index throw.
        /// </summary>
        public List<FileLinkageItem> Items
        {
            get
            {
                List<FileLinkageItem> items = new List<FileLinkageItem>();

                if (!string.IsNullOrEmpty(this.Value))
                {
                    string[] valueItemArray;

                    foreach (string valueItem in this.Value.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        valueItemArray = valueItem.Split(new char[] { '?' }, StringSplitOptions.None);

                        items.Add(new FileLinkageItem(int.Parse(valueItemArray[0]), valueItemArray[1], int.Parse(valueItemArray[2]), bool.Parse(valueItemArray[3]), valueItemArray[4]));
                    }
                }

                return items;
            }
        }

        /// <summary>
        /// Sets Visible to None so that a stored copy does not override the markup's Visible during
        /// the merge.
        /// </summary>
        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
        }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            if (viewModel.AllOfControls.ContainsKey(this.ID))
            {
                FileLinkage _control = (FileLinkage)viewModel.AllOfControls[this.ID];

                if (_control.Visible != Visibility.None)
                {
                    this.Visible = _control.Visible;
                }

                // A stored Value replaces the markup's only when it is not null, so an empty
                // string still overrides.
                if (_control.Value != null)
                {
                    this.Value = _control.Value;
                }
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

            // This TextWriter.Write overload formats the string, filling both name and id from ID;
            // a value attribute is added only for a non-empty Value.
            writer.Write("<input type=\"hidden\" name=\"{0}\" id=\"{0}\"", this.ID);

            if (!string.IsNullOrEmpty(this.Value))
            {
                writer.Write(" value=\"{0}\"", encoder.Encode(this.Value));
            }

            writer.Write(" />");
        }
    }
}
