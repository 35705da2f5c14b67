/*
 * Renders a data-bound table body from a tag helper: ProcessAsync merges settings from a control
 * stored under the same ID in the request's view model, captures the child markup, and sets itself
 * as the output content so WriteTo runs when the page is written. WriteTo reads the table data
 * source from ViewData and, for a List<T> or ReadOnlyCollection<T>, writes one <tr> per item
 * inside a <tbody>, repeating the captured child markup each time. While it writes, it puts the
 * current item, a last-row flag and an empty-source flag into ViewData under the public key
 * constants, where nested and sibling controls can read them.
 */
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Mvc.HtmlControls;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:TableBodyRow", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:Table")]
    public class TableBodyRow : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        public const string ViewContextKey_TableRowDataSource = "_welmevex_platform_table_row_data_source_";
        public const string ViewContextKey_TableRowIsLastData = "_welmevex_platform_table_row_is_last_data_";
        public const string ViewContextKey_IsEmptyDataSource = "_welmevex_platform_is_empty_data_source_";

        /// <summary>
        /// Child markup captured in ProcessAsync. While it is null, WriteTo sets only the
        /// empty-source flag and writes no rows.
        /// </summary>
        TagHelperContent InnerHtml;

        [HtmlAttributeName("ID")]
        public string ID { get; set; }


        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("AttrDataColumn")]
        public string AttrDataColumn { get; set; }

        [HtmlAttributeName("AttrDataFormat")]
        public string AttrDataFormat { get; set; }

        /// <summary>
        /// None is the value ProcessAsync treats as "not set" when merging a stored control, so a
        /// reset control does not override the Visible given in markup.
        /// </summary>
        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
        }

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // An empty tag name removes the wrapping element, so the output consists only of what
            // WriteTo writes.
            output.Reinitialize(string.Empty, TagMode.SelfClosing);

            // The stored-control lookup runs only when ID is non-blank. The cast below fails if
            // the control registered under that ID is of another type.
            var vmodel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];
            if (!string.IsNullOrWhiteSpace(ID) && vmodel.AllOfControls.ContainsKey(ID))
            {
                var control = (TableBodyRow)vmodel.AllOfControls[ID];

                // Stored values override the markup only when they are set (not None, not null).
                // Unset values leave the markup's own settings in place.
                if (control.Visible != Visibility.None)
                {
                    this.Visible = control.Visible;
                }

                if (control.CssClass != null)
                {
                    this.CssClass = control.CssClass;
                }

                if (control.AttrDataColumn != null)
                {
                    this.AttrDataColumn = control.AttrDataColumn;
                }

                if (control.AttrDataFormat != null)
                {
                    this.AttrDataFormat = control.AttrDataFormat;
                }

                // Unlike the fields above, the attribute set is replaced whole, even when the
                // stored one is empty.
                this.Attributes = control.Attributes;
            }

            // Blocks until the children have been processed, so InnerHtml is complete before this
            // helper becomes the output content.
            this.InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        public HtmlAttributes Attributes { get; private set; } = new HtmlAttributes();

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Only Hidden suppresses output. None and Visible both render.
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            var datasource = ViewContext.ViewData["_welmevex_platform_table_data_source_"];
            if (datasource == null)
            {
                ViewContext.ViewData[ViewContextKey_IsEmptyDataSource] = true;
                return;
            }
            ViewContext.ViewData[ViewContextKey_IsEmptyDataSource] = false;

            Type t = datasource.GetType();
            // The match uses the generic type definition, so only List<T> and
            // ReadOnlyCollection<T> themselves pass. Arrays, other collections and non-generic
            // subclasses render nothing and leave the empty flag false.
            if (t.IsConstructedGenericType)
            {
                string typename = t.GetGenericTypeDefinition().FullName;
                if (typename == typeof(System.Collections.ObjectModel.ReadOnlyCollection<>).FullName || typename == typeof(System.Collections.Generic.List<>).FullName)
                {
                    // The element type is unknown here, so Count and the indexer are bound at
                    // runtime.
                    dynamic list = datasource;
                    int listCount = list.Count;

                    if (this.InnerHtml != null)
                    {
                        if (listCount > 0)
                        {
                            writer.Write("<tbody>");
                            for (int i = 0; i < listCount; i++)
                            {
                                // Publishes the current item before the row's attributes and
                                // content are produced, so code that runs while this row is
                                // written sees this item.
                                dynamic dsRow = ViewContext.ViewData[ViewContextKey_TableRowDataSource] = list[i];

                                Type dsType = dsRow.GetType();

                                // Attributes is one object reused for every row. Each row
                                // overwrites the same keys, and without AttrDataColumn the merged
                                // attributes are written unchanged on every row.
                                if (!string.IsNullOrWhiteSpace(this.AttrDataColumn))
                                {
                                    // AttrDataColumn and AttrDataFormat pair up by position:
                                    // "Id,Price" with ",N2" keeps the empty entry, leaving formats
                                    // ["", "N2"], so "N2" lines up with Price.
                                    var cols = this.AttrDataColumn.Split(',', StringSplitOptions.RemoveEmptyEntries);
                                    // With no format list, every column is written through plain
                                    // ToString.
                                    var formats = new string[0];
                                    if (!string.IsNullOrWhiteSpace(this.AttrDataFormat))
                                    {
                                        formats = this.AttrDataFormat.Split(',');
                                    }

                                    for (int j = 0; j < cols.Length; j++)
                                    {
                                        try
                                        {
                                            dynamic value = null;
                                            try
                                            {
                                                // The lookup is case-sensitive, so column "id" does
                                                // not find property "Id". A missing property makes
                                                // GetValue throw on null, and the field lookup is
                                                // tried next. If both fail, value stays null.
                                                value = dsType.GetProperty(cols[j], System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(dsRow);
                                            }
                                            catch (Exception)
                                            {
                                                try
                                                {
                                                    value = dsType.GetField(cols[j], System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(dsRow);
                                                }
                                                catch (Exception)
                                                {
                                                }
                                            }

                                            // Columns beyond the end of the formats array are
                                            // written without a format.
                                            if (formats.Length <= j || string.IsNullOrEmpty(formats[j]))
                                            {
                                                // Attribute names are lowercased column names; a
                                                // null value throws here and the outer catch
                                                // clears the attribute for this row.
                                                this.Attributes[cols[j].ToLower()] = value.ToString();
                                            }
                                            else
                                            {
                                                // Binds ToString(string) at runtime. A value whose
                                                // type has no such overload (a string with "N2", for
                                                // example) throws, and the catch below leaves the
                                                // attribute empty.
                                                this.Attributes[cols[j].ToLower()] = value.ToString(formats[j]);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                            this.Attributes[cols[j].ToLower()] = string.Empty;

                                        }
                                    }

                                }

                                // Every row gets the same encoded class. Row-specific data reaches
                                // the markup only through Attributes.
                                writer.Write("<tr{0}", string.IsNullOrEmpty(this.CssClass) ? "" : $@" class=""{encoder.Encode(this.CssClass)}""");
                                this.Attributes.WriteTo(writer, encoder);
                                writer.Write(">");
                                // The last-row flag is set before the content is written, so child
                                // code can read it for the current row. For three items it is
                                // false, false, then true.
                                if (i == listCount - 1)
                                {
                                    ViewContext.ViewData[ViewContextKey_TableRowIsLastData] = true;
                                    // GetContent is called for every row rather than once, so the
                                    // captured markup is written again with the current row
                                    // published in ViewData.
                                    writer.Write(this.InnerHtml.GetContent(encoder));
                                }
                                else
                                {
                                    ViewContext.ViewData[ViewContextKey_TableRowIsLastData] = false;
                                    writer.Write(this.InnerHtml.GetContent(encoder));
                                }
                                writer.Write("</tr>");
                            }
                        }
                        else
                        {
                            // An empty list writes no <tbody> at all, not even an empty one.
                            ViewContext.ViewData[ViewContextKey_IsEmptyDataSource] = true;

                            return;
                        }
                        ViewContext.ViewData[ViewContextKey_IsEmptyDataSource] = false;

                        writer.Write("</tbody>");
                    }

                }
            }


        }
    }
}
