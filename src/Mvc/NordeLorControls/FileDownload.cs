/*
 * Renders an attachment list. It writes a toolbar with a file count and, for more than one file,
 * an all-save button; then one row per file and a download iframe; then a script that puts the
 * handler URLs on window._bz_file_download_options_. ProcessAsync merges settings and the Items
 * list from the stored control with the same ID in the request's view model, and it captures the
 * child FileItem markup. WriteTo seeds two ViewData entries, a running index and a total. Each
 * FileItem.WriteTo reads them to choose its first or last class and then advances the index, so
 * both entries must be set before any row is written.
 */
using System;

using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:FileDownload", TagStructure = TagStructure.NormalOrSelfClosing, Attributes = "[runat='server']")]
    public class FileDownload : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        /// <summary>
        /// ViewData key for the index of the next file row to write; FileItem.WriteTo reads it and
        /// stores it plus one.
        /// </summary>
        public const string ViewContextKey_FileItemsCurrentIndexItem = "_welmevex_platform_file_items_current_index_item_";
        /// <summary>
        /// ViewData key for the number of rows, which FileItem uses to find the last row.
        /// </summary>
        public const string ViewContextKey_TotalCountFilItems = "_welmevex_platform_total_count_file_items_";

        private TagHelperContent InnerHtml;

        [HtmlAttributeName("ID")]
        public string ID { get; set; }
        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;
        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }
        [HtmlAttributeName("FilePDFConvertUrl")]
        public string FilePDFConvertUrl { get; set; }
        [HtmlAttributeName("IsConvertButton")]
        public TrueOrFalse IsConvertButton { get; set; } = TrueOrFalse.False;
        [HtmlAttributeName("DownloadHandlerUrl")]
        public string DownloadHandlerUrl { get; set; }
        [HtmlAttributeName("AllDownloadHandlerUrl")]
        public string AllDownloadHandlerUrl { get; set; }
        public FileItems Items { get; private set; } = new FileItems();

        public void ResetHtmlContent()
        {
            this.Visible = Visibility.None;
            this.IsConvertButton = TrueOrFalse.None;
        }

        /// <summary>
        /// Injected by Razor for this tag and handed on to code-added items, which have no
        /// ViewContext of their own.
        /// </summary>
        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);

            CCControllerViewModel viewModel = (CCControllerViewModel)HttpContextHelper.HttpContext.Items["_welmevex_platform_view_model_"];

            if (!string.IsNullOrEmpty(this.ID) && viewModel.AllOfControls.ContainsKey(this.ID))
            {
                FileDownload _control = (FileDownload)viewModel.AllOfControls[this.ID];

                if (_control.Visible != Visibility.None)
                {
                    this.Visible = _control.Visible;
                }

                if (_control.CssClass != null)
                {
                    this.CssClass = _control.CssClass;
                }

                if (_control.FilePDFConvertUrl != null)
                {
                    this.FilePDFConvertUrl = _control.FilePDFConvertUrl;
                }

                if (_control.IsConvertButton != TrueOrFalse.None)
                {
                    this.IsConvertButton = _control.IsConvertButton;
                }

                if (_control.DownloadHandlerUrl != null)
                {
                    this.DownloadHandlerUrl = _control.DownloadHandlerUrl;
                }

                if (_control.AllDownloadHandlerUrl != null)
                {
                    this.AllDownloadHandlerUrl = _control.AllDownloadHandlerUrl;
                }

                // Shares the stored control's list, so items added to it in code are the ones
                // rendered.
                this.Items = _control.Items;
            }

            // Child FileItem tags only register themselves here; their rows are written when
            // InnerHtml is written inside WriteTo.
            this.InnerHtml = output.GetChildContentAsync().Result;
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            if (this.Visible == Visibility.Hidden)
            {
                return;
            }

            // The count shown in the toolbar is Items.Count, so child FileItem tags from markup
            // are not included in it.
            writer.Write(string.Format("<div{0} class=\"bz_file_download\">" +

                "<div class=\"bz_file_download_toolbar\">" +
                    "<img src=\"/Common/ControlImgs/File/Clip.png\"/>" +
                    "<span class=\"string\">첨부파일</span>" +
                    "<span class=\"count\"><c>{1}</c>개</span>",
                ((string.IsNullOrEmpty(this.ID)) ? "" : string.Format(" id=\"{0}\"", this.ID)), this.Items.Count));

            // The all-save button appears only for two or more items, and its ID embeds this
            // control's ID; ID "f1" gives bz_file_download_toolbar_f1_allsave.
            if(this.Items.Count > 1)
            {
                var btnAllSave = new WelmeVex.Platform.Mvc.NordeLorControls.Button
                {
                    ID = string.Format("bz_file_download_toolbar_{0}_allsave", this.ID),
                    CssClass = "bz_file_download_toolbar_allsave",
                    Size = ControlSize.Small,
                    Text = "모두저장"
                };

                btnAllSave.WriteTo(writer, encoder);
            }

            writer.Write("</div><div class=\"bz_file_download_list\">");

            // The counters are reset here, before any row is written, so each render starts at
            // index 0; the total comes from Items only.
            int count = this.Items.Count;
            this.ViewContext.ViewData[ViewContextKey_FileItemsCurrentIndexItem] = 0;
            this.ViewContext.ViewData[ViewContextKey_TotalCountFilItems] = count;

            if (this.InnerHtml != null)
            {
                writer.Write(this.InnerHtml.GetContent(encoder));
            }

            // Code-added items get the ViewContext before writing, because FileItem.WriteTo reads
            // the shared counters through it and would throw on a null ViewContext.
            for (int i = 0; i < count; i++)
            {
                this.Items[i].ViewContext = this.ViewContext;
                this.Items[i].WriteTo(writer, encoder);
            }

            writer.Write("</div><iframe id=\"bz_file_download_frame\"></iframe></div>");

            // The doubled braces produce a literal empty object. The three URLs go inside
            // single-quoted JavaScript strings, and a null URL becomes an empty string.
            string options = string.Format("window._bz_file_download_options_ = {{}};" +
                "window._bz_file_download_options_.filePDFConvertHandlerUrl = '{0}';" +
                "window._bz_file_download_options_.downloadHandlerUrl = '{1}';" +
                "window._bz_file_download_options_.allDownloadHandlerUrl = '{2}';",
                this.FilePDFConvertUrl,
                this.DownloadHandlerUrl,
                this.AllDownloadHandlerUrl);

            var script = new HtmlScript()
            {
                Attributes =
                {
                    ["type"] = "text/javascript"
                },
                InnerHtml = options
            };

            script.WriteTo(writer, encoder);
        }
    }
}
