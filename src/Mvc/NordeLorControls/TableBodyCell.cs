/*
 * Renders one table cell inside a NordeLor:TableBodyRow, filling its text, attributes and title
 * from the current row object by reflection. ProcessAsync merges any override registered under the
 * cell's ID in the request's view model, captures the child content and sets this object as the
 * output's content, so the td markup is produced later in WriteTo. WriteTo reads the row from
 * ViewData, looks each named column up as a public property and then as a public field, and
 * formats it. It then writes a td holding the class, attributes, child content and encoded value.
 */
using HtmlControls = WelmeVex.Platform.Mvc.HtmlControls;

using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Microsoft.AspNetCore.Html;

using System;
using System.Data;
using System.Reflection;
using System.IO;

using System.Threading.Tasks;
using System.Text.Encodings.Web;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:TableBodyCell", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:TableBodyRow")]
    public class TableBodyCell : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// Only Hidden suppresses the cell in WriteTo; Visible and None both render it. In an
        /// override, None means the markup's value is kept.
        /// </summary>
        [HtmlAttributeName("Visible")]
        public HtmlControls.Visibility Visible { get; set; } = HtmlControls.Visibility.Visible;
        /// <summary>
        /// Key into the view model's AllOfControls; an entry found there overrides this cell's
        /// settings before rendering.
        /// </summary>
        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        /// <summary>
        /// Child markup captured in ProcessAsync and written inside the td before the bound value;
        /// null until ProcessAsync has run.
        /// </summary>
        private TagHelperContent InnerHtml;

        /// <summary>
        /// Has no markup attribute name, so it is set in code or taken whole from an override;
        /// WriteTo writes only into a per-call copy.
        /// </summary>
        public HtmlControls.HtmlAttributes Attributes { get; set; } = new HtmlControls.HtmlAttributes();

        [HtmlAttributeName("ToolTip")]
        public string ToolTip { get; set; }

        [HtmlAttributeName("AttrDataColumn")]
        public string AttrDataColumn { get; set; }

        [HtmlAttributeName("AttrDataFormat")]
        public string AttrDataFormat { get; set; }

        [HtmlAttributeName("DataColumn")]
        public string DataColumn { get; set; }

        [HtmlAttributeName("DataFormat")]
        public string DataFormat { get; set; }

        [HtmlAttributeName("TagDataColumn")]
        public string TagDataColumn { get; set; }

        [HtmlAttributeName("TagDataFormat")]
        public string TagDataFormat { get; set; }

        /// <summary>
        /// Composite format whose {0} receives the tag value; the result is put in front of the
        /// cell value.
        /// </summary>
        [HtmlAttributeName("TagViewFormat")]
        public string TagViewFormat { get; set; }

        [HtmlAttributeName("IsTitle")]
        public HtmlControls.TrueOrFalse IsTitle { get; set; } = HtmlControls.TrueOrFalse.False;

        /// <summary>
        /// Row member whose value becomes the title, replacing any title set through IsTitle.
        /// </summary>
        [HtmlAttributeName("TitleDataColumn")]
        public string TitleDataColumn { get; set; }

        /// <summary>
        /// Sets both enum settings to None, which ProcessAsync reads as unset, so an instance used
        /// as an override leaves the markup's Visible and IsTitle alone unless they are set again.
        /// </summary>
        public void ResetHtmlContent()
        {
            Visible = HtmlControls.Visibility.None;

            IsTitle = HtmlControls.TrueOrFalse.None;
        }

        /// <summary>
        /// Injected by the tag helper framework; WriteTo reads the current row object from its
        /// ViewData.
        /// </summary>
        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // An empty tag name writes no wrapping element, so all markup comes from this object's
            // WriteTo through the content set below.
            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel ViewModel = (CCControllerViewModel)Common.HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            if (!string.IsNullOrWhiteSpace(ID) && ViewModel.AllOfControls.ContainsKey(ID))
            {
                // An entry under this ID must be a TableBodyCell, or the cast throws.
                TableBodyCell Control = ((TableBodyCell)ViewModel.AllOfControls[ID]);

                if (Control.Visible != HtmlControls.Visibility.None)
                {
                    this.Visible = Control.Visible;
                }

                // Override classes are appended: markup "cell" with override "wide" gives "cell
                // wide".
                if (Control.CssClass != null)
                {
                    if (CssClass != null)
                    {
                        this.CssClass = this.CssClass + " " + Control.CssClass;
                    }
                    else
                    {
                        this.CssClass = Control.CssClass;
                    }
                }

                // For each string setting, a null in the override keeps the markup's value, while
                // any other value, even an empty one, replaces it.
                if (Control.ToolTip != null)
                {
                    this.ToolTip = Control.ToolTip;
                }

                if (Control.AttrDataColumn != null)
                {
                    this.AttrDataColumn = Control.AttrDataColumn;
                }

                if (Control.AttrDataFormat != null)
                {
                    this.AttrDataFormat = Control.AttrDataFormat;
                }

                if (Control.DataColumn != null)
                {
                    this.DataColumn = Control.DataColumn;
                }

                if (Control.DataFormat != null)
                {
                    this.DataFormat = Control.DataFormat;
                }

                if (Control.TagDataColumn != null)
                {
                    this.TagDataColumn = Control.TagDataColumn;
                }

                if (Control.TagDataFormat != null)
                {
                    this.TagDataFormat = Control.TagDataFormat;
                }

                if (Control.TagViewFormat != null)
                {
                    this.TagViewFormat = Control.TagViewFormat;
                }

                if (Control.IsTitle != HtmlControls.TrueOrFalse.None)
                {
                    this.IsTitle = Control.IsTitle;
                }

                if (Control.TitleDataColumn != null)
                {
                    this.TitleDataColumn = Control.TitleDataColumn;
                }

                // The override's attribute collection replaces this one as a whole. WriteTo
                // copies it for each row, so the override itself is never written into.
                this.Attributes = Control.Attributes;
            }

            // Blocks until the child content is rendered and keeps it for WriteTo.
            InnerHtml = output.GetChildContentAsync().Result;

            // With this object as the content, the row data is read and the td written only when
            // the output is written, not here.
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Hidden writes nothing, not even an empty td.
            if (Visible == HtmlControls.Visibility.Hidden)
            {
                return;
            }

            dynamic View_TableSource = ViewContext.ViewData["_welmevex_platform_table_row_data_source_"];

            // Every row writes its values into its own copy of the cell's attributes, so a value
            // one row leaves unset (a null column, an empty title) is not the previous row's.
            HtmlControls.HtmlAttributes Attributes = new HtmlControls.HtmlAttributes();
            Attributes.Combine(this.Attributes);

            Type View_TableSource_Type = View_TableSource.GetType();

            // AttrDataColumn and AttrDataFormat are comma lists matched by position. For example,
            // "Id,Price" with "D,N2" gives the attributes id and price, formatted with "D" and
            // "N2". An empty format slot leaves that column unformatted, as does a missing one.
            if (!string.IsNullOrWhiteSpace(AttrDataColumn))
            {
                //Original Table Column Value
                //Table Column Display Format

                string[] Columns = AttrDataColumn.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                // With no format list, every column uses plain ToString.
                string[] ColumnFormats = new string[0];

                if (!string.IsNullOrWhiteSpace(AttrDataFormat))
                {
                    // Empty entries are kept so a blank slot holds its position, as the middle one
                    // in "D,,N2".
                    ColumnFormats = AttrDataFormat.Split(new char[] { ',' });
                }

                for (int m = 0; m < Columns.Length; m++)
                {
                    try
                    {
                        dynamic ColumnValue = null;
                        // GetProperty returns null for an unknown name, so GetValue throws and the
                        // public field of that name is tried; if neither exists the value stays
                        // null.
                        try
                        {
                            ColumnValue = View_TableSource_Type.GetProperty(Columns[m], BindingFlags.Instance | BindingFlags.Public).GetValue(View_TableSource);
                        }
                        catch (Exception)
                        {
                            try
                            {
                                ColumnValue = View_TableSource_Type.GetField(Columns[m], BindingFlags.Instance | BindingFlags.Public).GetValue(View_TableSource);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // A null value throws here, and the catch clears that one attribute for
                        // this row.
                        if (m >= ColumnFormats.Length || string.IsNullOrEmpty(ColumnFormats[m]))
                        {
                            Attributes[Columns[m].ToLower()] = ColumnValue.ToString();
                        }
                        else
                        {
                            // The format is bound at run time to the value's own ToString(string);
                            // a type with no such overload throws into the catch and gets an empty
                            // attribute.
                            Attributes[Columns[m].ToLower()] = ColumnValue.ToString(ColumnFormats[m]);
                        }
                    }
                    catch (Exception)
                    {
                        Attributes[Columns[m].ToLower()] = string.Empty;
                    }
                }
            }

            // These stay empty unless DataColumn is set; PreviewHtml is what the cell shows and
            // PreviewData its unencoded text, used for the title.
            String TagData = "";

            String PreviewData = "";

            String PreviewHtml = "";

            if (!string.IsNullOrWhiteSpace(DataColumn))
            {
                Boolean isOK = true;

                // An exception anywhere below stops the binding and keeps what was computed so
                // far; a null cell value, for example, throws in ToString, so PreviewHtml stays
                // empty and neither title step runs.
                try
                {
                    if (isOK)
                    {
                        dynamic TagValue;

                        if (!string.IsNullOrWhiteSpace(TagDataColumn))
                        {
                            // Starts empty so a name that matches no member gives an empty tag; a
                            // member holding null is skipped by the checks below.
                            TagValue = "";
                            try
                            {
                                TagValue = View_TableSource_Type.GetProperty(TagDataColumn, BindingFlags.Instance | BindingFlags.Public).GetValue(View_TableSource);
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    TagValue = View_TableSource_Type.GetField(TagDataColumn, BindingFlags.Instance | BindingFlags.Public).GetValue(View_TableSource);
                                }
                                catch (Exception)
                                {
                                }
                            }

                            if (string.IsNullOrEmpty(TagDataFormat))
                            {
                                if (TagValue != null)
                                {
                                    TagData = TagValue.ToString();
                                }
                            }
                            else
                            {
                                if (TagValue != null)
                                {
                                    TagData = TagValue.ToString(TagDataFormat);
                                }
                            }
                        }

                        // Starts empty, so a DataColumn that names no member shows an empty cell
                        // when DataFormat is blank.
                        dynamic CellValue = "";
                        try
                        {
                            CellValue = View_TableSource_Type.GetProperty(DataColumn, BindingFlags.Instance | BindingFlags.Public).GetValue(View_TableSource);
                        }
                        catch (Exception)
                        {
                            try
                            {
                                CellValue = View_TableSource_Type.GetField(DataColumn, BindingFlags.Instance | BindingFlags.Public).GetValue(View_TableSource);
                            }
                            catch (Exception)
                            {
                            }
                        }

                        if (string.IsNullOrWhiteSpace(DataFormat))
                        {
                            PreviewData = CellValue.ToString();
                        }
                        else
                        {
                            PreviewData = CellValue.ToString(DataFormat);
                        }

                        // Only the displayed copy is HTML-encoded; PreviewData keeps the raw text.
                        PreviewHtml = encoder.Encode(PreviewData);

                        // Example: TagViewFormat "[{0}] ", tag "New" and value "Lamp" give "[New]
                        // Lamp" in both strings; in the HTML only the tag and value are encoded,
                        // not the format text. A blank tag or format skips the prefix.
                        if (!string.IsNullOrWhiteSpace(TagData) && !string.IsNullOrWhiteSpace(TagViewFormat))
                        {
                            PreviewHtml = string.Format("{0}{1}", string.Format(TagViewFormat, encoder.Encode(TagData)), PreviewHtml);

                            PreviewData = string.Format("{0}{1}", string.Format(TagViewFormat, TagData), PreviewData);
                        }

                        // The title includes any tag prefix and is set only for non-blank text;
                        // like the step below, it runs only when DataColumn is set.
                        if ((IsTitle == HtmlControls.TrueOrFalse.True) && !string.IsNullOrWhiteSpace(PreviewData))
                        {
                            Attributes["title"] = PreviewData;
                        }

                        // Runs after the IsTitle step, so its value replaces that title. A name
                        // matching no member gives an empty title; a null value throws and keeps
                        // the earlier one.
                        if (!string.IsNullOrWhiteSpace(TitleDataColumn))
                        {
                            object TitleValue = "";
                            try
                            {
                                TitleValue = View_TableSource_Type.GetProperty(TitleDataColumn, BindingFlags.Instance | BindingFlags.Public).GetValue(View_TableSource);
                            }
                            catch (Exception)
                            {
                                try
                                {
                                    TitleValue = View_TableSource_Type.GetField(TitleDataColumn, BindingFlags.Instance | BindingFlags.Public).GetValue(View_TableSource);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            Attributes["title"] = TitleValue.ToString();
                        }
                    }

                }
                catch (Exception)
                {
                }
            }

            // The class is written before the attribute collection.
            writer.Write("<td{0}", string.IsNullOrEmpty(CssClass) ? "" : string.Format(" class=\"{0}\"", CssClass));

            // Writes the per-row copy built above, not this.Attributes.
            Attributes.WriteTo(writer, encoder);

            writer.Write(">");

            // Child markup comes before the bound value inside the cell.
            if (InnerHtml != null)
            {
                writer.Write(InnerHtml.GetContent(encoder));
            }

            writer.Write(PreviewHtml);

            writer.Write("</td>");
        }
    }
}
