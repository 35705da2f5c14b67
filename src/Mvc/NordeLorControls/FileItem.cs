/*
 * Renders one row of a file download list: a download icon, the encoded file name and a readable
 * size. Rows do not know their own position. WriteTo reads the running index and total that
 * FileDownload.WriteTo stores in ViewData, picks the first, last, both or neither class, and
 * stores the index plus one for the next row. ProcessAsync only defers output to WriteTo, so all
 * of this happens when the parent writes its content.
 */
using System;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    [HtmlTargetElement("NordeLor:FileItem", TagStructure = TagStructure.NormalOrSelfClosing, ParentTag = "NordeLor:FileDownload")]
    public class FileItem : TagHelper, IHtmlContent, IResetHtmlContent
    {
        [HtmlAttributeName("FileNo")]
        public long FileNo { get; set; }
        [HtmlAttributeName("Name")]
        public string Name { get; set; }
        [HtmlAttributeName("Size")]
        public int Size { get; set; }

        public void ResetHtmlContent()
        {

        }

        [ViewContext]
        public ViewContext ViewContext { get; set; }

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            output.Reinitialize("", TagMode.SelfClosing);
            output.Content.SetHtmlContent(this);

            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Both entries must already be set by FileDownload; the unboxing casts throw if either
            // entry is missing or is not an int.
            int nowIndex = (int)this.ViewContext.ViewData[FileDownload.ViewContextKey_FileItemsCurrentIndexItem];
            int totalCount = (int)this.ViewContext.ViewData[FileDownload.ViewContextKey_TotalCountFilItems];

            // With a total of 3, the rows at index 0, 1 and 2 get first, no class and last; with a
            // total of 1, the only row gets first last.
            bool lastFile = (nowIndex == totalCount - 1);

            string name = encoder.Encode(this.Name ?? string.Empty);

            // While this stays false, none of the branches below emits the convert image.
            bool isConvertFile = false;

            // The four branches differ only in the class on the row div; the fileno attribute
            // carries FileNo.
            if (nowIndex == 0 && !lastFile)
            {
                writer.Write(string.Format("<div class=\"bz_file_download_list_item first\" fileno=\"{0}\">" +
                (isConvertFile ? "<img class=\"imgConvert\" src=\"/Common/ControlImgs/File/ConvertButton.png\"/>" : "") +
                "<img class=\"imgDown\" src=\"/Common/ControlImgs/File/DownButton.png\"/>" +
                "<span class=\"name\">{1}</span>" +
                "<span class=\"length\">{2}</span>" +
                "</div>",
                    this.FileNo, name, BytesToString(this.Size)
                ));
            }
            else if (nowIndex == 0 && lastFile != false)
            {
                writer.Write(string.Format("<div class=\"bz_file_download_list_item first last\" fileno=\"{0}\">" +
                (isConvertFile ? "<img class=\"imgConvert\" src=\"/Common/ControlImgs/File/ConvertButton.png\"/>" : "") +
                "<img class=\"imgDown\" src=\"/Common/ControlImgs/File/DownButton.png\"/>" +
                "<span class=\"name\">{1}</span>" +
                "<span class=\"length\">{2}</span>" +
                "</div>",
                    this.FileNo, name, BytesToString(this.Size)));
            }
            else if (lastFile)
            {
                writer.Write(string.Format("<div class=\"bz_file_download_list_item last\" fileno=\"{0}\">" +
                (isConvertFile ? "<img class=\"imgConvert\" src=\"/Common/ControlImgs/File/ConvertButton.png\"/>" : "") +
                "<img class=\"imgDown\" src=\"/Common/ControlImgs/File/DownButton.png\"/>" +
                "<span class=\"name\">{1}</span>" +
                "<span class=\"length\">{2}</span>" +
                "</div>",
                    this.FileNo,
                    name,
                    BytesToString(this.Size)
                ));
            }
            else
            {
                writer.Write(string.Format("<div class=\"bz_file_download_list_item\" fileno=\"{0}\">" +
                (isConvertFile ? "<img class=\"imgConvert\" src=\"/Common/ControlImgs/File/ConvertButton.png\"/>" : "") +
                "<img class=\"imgDown\" src=\"/Common/ControlImgs/File/DownButton.png\"/>" +
                "<span class=\"name\">{1}</span>" +
                "<span class=\"length\">{2}</span>" +
                "</div>",
                    this.FileNo,
                    name,
                    BytesToString(this.Size)
                ));
            }

            // Advances the shared index so that the next row written sees its own position.
            this.ViewContext.ViewData[FileDownload.ViewContextKey_FileItemsCurrentIndexItem] = nowIndex + 1;
        }

        /// <summary>
        /// Picks the largest unit the value reaches, shifts down by whole units, then divides by
        /// 1024.0 to keep up to two decimals. For example, 3,145,728 gives 3145728 &gt;&gt; 10 =
        /// 3072, and 3072 / 1024.0 = 3, so "3 MB". 1536 gives "1.5 KB", and 500 gives "500 Bytes".
        /// </summary>
        private static String BytesToString(long bytes)
        {
            if (bytes >= 1L << 60) return ((bytes >> 50) / 1024.0).ToString("0.## EB");

            if (bytes >= 1L << 50) return ((bytes >> 40) / 1024.0).ToString("0.## PB");

            if (bytes >= 1L << 40) return ((bytes >> 30) / 1024.0).ToString("0.## TB");

            if (bytes >= 1L << 30) return ((bytes >> 20) / 1024.0).ToString("0.## GB");

            if (bytes >= 1L << 20) return ((bytes >> 10) / 1024.0).ToString("0.## MB");

            if (bytes >= 1 << 10) return (bytes / 1024.0).ToString("0.##") + " KB";

            return bytes.ToString("0 Bytes");
        }
    }
}
