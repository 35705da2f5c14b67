/*
 * Renders a NordeLor:Table tag that carries runat='server' as a div wrapping a table with class
 * bz_table. ProcessAsync overlays settings from the control registered under the same ID and
 * captures the child content. WriteTo writes the wrapper, then stores the data source, the list of
 * data sources and a column count of zero in ViewData before writing the captured children, so
 * nested content rendered there can read them.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Razor.TagHelpers;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using System.Text.Encodings.Web;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:Table", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class Table : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// These keys name the ViewData entries that WriteTo sets for nested content. A second
        /// table rendered later overwrites them.
        /// </summary>
        public const string ViewContextKey_TableDataSource = "_welmevex_platform_table_data_source_";
        public const string ViewContextKey_TableDataSources = "_welmevex_platform_table_data_sources_";
        public const string ViewContextKey_TableHeadCountColumns = "_welmevex_platform_table_head_count_columns_";

        private TagHelperContent InnerHtml;

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("ID")]
        public string? ID { get; set; }

        [HtmlAttributeName("CssClass")]
        public string? CssClass { get; set; }

        public object? CCDataSource { get; set; }

        public List<object>? CCDataSources { get; set; }

        public TagHelperContent InnerHtml1 { get => InnerHtml; set => InnerHtml = value; }

        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
        }

        [ViewContext]
        public ViewContext? ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel ccViewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"]!;
            // As in the other controls, a registered item replaces only values that are set:
            // non-null sources and a Visible other than Default.
            if (!string.IsNullOrWhiteSpace(ID) && ccViewModel.AllOfControls.ContainsKey(ID))
            {
                Table item = (Table)ccViewModel.AllOfControls[ID];
                if (item.Visible != Visibility.Default) this.Visible = item.Visible;
                if (item.CssClass != null) this.CssClass = item.CssClass;
                if (item.CCDataSource != null) this.CCDataSource = item.CCDataSource;
                if (item.CCDataSources != null) this.CCDataSources = item.CCDataSources;
            }

            // Blocking on Result captures the child content synchronously so that WriteTo can
            // replay it later.
            this.InnerHtml = output.GetChildContentAsync().Result;

            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (this.Visible == Visibility.Hidden) return;

            // The id and class attributes are left out entirely when empty, rather than written
            // with empty values.
            writer.Write($"<div{(string.IsNullOrEmpty(this.ID) ? "" : $" id=\"{encoder.Encode(this.ID)}\"")}{(!string.IsNullOrEmpty(CssClass) ? $" class=\"{encoder.Encode(CssClass)}\"" : "")}><table class=\"bz_table\">");

            // These entries have to be set before the child content is written, because children
            // rendered inside GetContent read them.
            this.ViewContext!.ViewData[ViewContextKey_TableDataSource] = this.CCDataSource;
            this.ViewContext!.ViewData[ViewContextKey_TableDataSources] = this.CCDataSources;
            // The column count starts from zero again for each table rendered.
            this.ViewContext!.ViewData[ViewContextKey_TableHeadCountColumns] = 0;

            // A tag with no captured content still produces an empty table inside its wrapper.
            if (this.InnerHtml != null)
                writer.Write(this.InnerHtml.GetContent(encoder));

            writer.Write($"</table></div>");
        }
    }
}
