/*
 * Renders a file upload widget as a Razor tag helper that emits no tag of its own, only markup and
 * scripts. ProcessAsync first merges in any server-side instance registered under the same ID,
 * then sets the helper itself as the output content, so WriteTo runs when the page writes that
 * output. WriteTo uses the ViewModel field that ProcessAsync stored, so the two must run in that
 * order on the same instance. The markup holds a toolbar, size counters, a list header and an
 * empty list container. Scripts then load the upload plugin files and set window globals with the
 * handler URLs, the existing files and the localized strings for the client code.
 */
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Mvc.HtmlControls;
using Microsoft.AspNetCore.Html;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Razor.TagHelpers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Threading.Tasks;

namespace WelmeVex.Platform.Mvc.NordeLorControls
{
    /// <summary>
    /// Matches only NordeLor:FileUpload tags that carry runat='server'.
    /// </summary>
    [HtmlTargetElement("NordeLor:FileUpload", TagStructure = TagStructure.NormalOrSelfClosing, 
                        Attributes = "[runat='server']")]
    public class FileUpload : TagHelper, IHtmlContent, IResetHtmlContent, IDefaultAttributesHtmlContent
    {
        #region Private Fields

        /// <summary>
        /// Set in ProcessAsync from the request's HttpContext items and read in WriteTo for its
        /// StringHelper; it is null until ProcessAsync has run.
        /// </summary>
        private CCControllerViewModel ViewModel;

        #endregion

        #region HTML Attributes

        [HtmlAttributeName("ID")]
        public string ID { get; set; }

        [HtmlAttributeName("Visible")]
        public Visibility Visible { get; set; } = Visibility.Visible;

        [HtmlAttributeName("CssClass")]
        public string CssClass { get; set; }

        [HtmlAttributeName("UploadHandlerUrl")]
        public string UploadHandlerUrl { get; set; }

        [HtmlAttributeName("DeleteHandlerUrl")]
        public string DeleteHandlerUrl { get; set; }

        [HtmlAttributeName("DownloadHandlerUrl")]
        public string DownloadHandlerUrl { get; set; }

        [HtmlAttributeName("LinkageControlID")]
        public string LinkageControlID { get; set; }
        [HtmlAttributeName("IsLargeFile")]
        public TrueOrFalse IsLargeFile { get; set; } = TrueOrFalse.False;

        /// <summary>
        /// Files already attached. ProcessAsync replaces this with the registered control's
        /// collection, and WriteTo serializes it into originFiles.
        /// </summary>
        public FileItems Items { get; private set; } = new FileItems();

        #endregion

        #region HTML Control Methods

        /// <summary>
        /// Sets the enum attributes to None, the value the merge in ProcessAsync treats as unset,
        /// so a registered instance overrides only what was assigned after this call.
        /// </summary>
        public void ResetHtmlContent()
        {
            Visible = Visibility.None;
            IsLargeFile = TrueOrFalse.None;
        }

        #endregion

        #region TagHelper Methods

        public override Task ProcessAsync(TagHelperContext context, TagHelperOutput output)
        {
            // An empty tag name writes no wrapping element, only the content set below.
            output.Reinitialize("", TagMode.SelfClosing); //태그 이름 재정의

            // Requires a CCControllerViewModel stored under this key before the view renders.
            ViewModel = (CCControllerViewModel)
            HttpContextHelper.HttpContext.Items[Consts._welmevex_platform_view_model_];

            // Merge rule: a value set on the registered instance wins, while null strings and None
            // enums keep the markup value. For example, markup CssClass="a" plus a registered
            // CssClass of null gives "a".
            if (!string.IsNullOrEmpty(ID) && ViewModel.AllOfControls.ContainsKey(ID))
            {
                var item = (FileUpload)ViewModel.AllOfControls[ID];

                if (item.Visible != Visibility.None) Visible = item.Visible;

                if (item.CssClass != null) CssClass = item.CssClass;
                if (item.UploadHandlerUrl != null) UploadHandlerUrl = item.UploadHandlerUrl;
                if (item.DeleteHandlerUrl != null) DeleteHandlerUrl = item.DeleteHandlerUrl;
                if (item.DownloadHandlerUrl != null) DownloadHandlerUrl = item.DownloadHandlerUrl;
                if (item.LinkageControlID != null) LinkageControlID = item.LinkageControlID;
                if (item.IsLargeFile != TrueOrFalse.None) IsLargeFile = item.IsLargeFile;

                // Takes the registered collection by reference instead of merging it item by item.
                Items = item.Items;
            }

            output.Content.SetHtmlContent(this); //태그 안의 HTML 콘텐츠
            return base.ProcessAsync(context, output);
        }

        public void WriteTo(TextWriter writer, HtmlEncoder encoder)
        {
            // Only Hidden suppresses output, so None still renders.
            if (Visible == Visibility.Hidden) return;

            #region 변수

            StringHelper s = ViewModel.StringHelper;

            #endregion

            #region HTML 생성

            // The element ids and the window globals below are fixed strings that do not come from
            // ID, and the client script looks them up by these names.
            writer.Write("<div id='bz_file_upload'>");

            #region 툴바

            writer.Write("<div id='bz_file_upload_toolbar'>");
            //파일 추가하기
            new Button()
            {
                // Written at once, while deleteAll is only built here and written after the size
                // counters. The toolbar order is: add, large total, normal counter, remove all,
                // file input.
                ID = "bz_file_upload_addfiles",
                ImageUrl = "/Mobile/Common/ControlImgs/Icon/icon_file01.png?ver=1",
                Text = s.GetStringForAccessories("FileUpload_01", "")
            }.WriteTo(writer, encoder);
            //모두 삭제
            var deleteAll = new Button()
            {
                ID = "bz_file_upload_removeall",
                ImageUrl = "/Mobile/Common/ControlImgs/Icon/icon_del01.png?ver=1",
                Text = s.GetStringForAccessories("FileUpload_02", "")
            };

            //대용량 파일첨부
            writer.Write("<div id='bz_file_upload_large_length'>" +
                         "<span>" + s.GetStringForAccessories("FileUpload_03", "") + "</span>" +
                         "<span id='bz_file_upload_large_total_length'>0 B</span>" +
                         "</div>");

            //일반 파일첨부
            writer.Write("<div id='bz_file_upload_normal_length'>" +
                             "<span>" + s.GetStringForAccessories("FileUpload_04", "") + "</span>" +
                             "<span id='bz_file_upload_normal_current'>0 B</span>" +
                             "<span>/</span>" +
                             "<span id='bz_file_upload_normal_limit'>10 MB</span>" +
                         "</div>");

            deleteAll.WriteTo(writer, encoder);
            writer.Write("<input id='bz_file_upload_input' type='file' multiple />");
            writer.Write("</div>");

            #endregion

            #region 파일리스트

            writer.Write("<div id='bz_file_upload_header'>" +
                            "<div id='bz_file_upload_header_name'>" + s.GetStringForAccessories("FileUpload_05", "") + "</div>");
            // The method column appears only when IsLargeFile is True.
            if(IsLargeFile == TrueOrFalse.True)
            {
                writer.Write("<div id='bz_file_upload_header_method'>" + s.GetStringForAccessories("FileUpload_06", "") + "</div>");
            }
            writer.Write("<div id='bz_file_upload_header_status'>" + s.GetStringForAccessories("FileUpload_07", "") + "</div>" +
                            "<div id='bz_file_upload_header_etc'>" + s.GetStringForAccessories("FileUpload_08", "") + "</div>" +
                            "<div id='bz_file_upload_header_empty' class='last'></div>" +
                         "</div>");
            // Left empty here; the client script fills it from originFiles.
            writer.Write("<div id='bz_file_upload_list'></div>");
            writer.Write("<iframe id='bz_file_download_frame'></iframe>");

            #endregion

            writer.Write("</div>");

            // The anonymous objects keep only FileNo, Name and Size, so each JSON entry has
            // exactly those three properties.
            List<object> originFileList = new List<object>();
            foreach (FileItem item in Items)
            {
                originFileList.Add(new { item.FileNo, item.Name, item.Size });
            }

            // Passed to the client as one JSON object keyed by resource name, for keys
            // FileUpload_09 through FileUpload_14.
            Dictionary<string, string> uploadStrings = new Dictionary<string, string>();
            uploadStrings.Add("FileUpload_09", s.GetStringForAccessories("FileUpload_09", ""));
            uploadStrings.Add("FileUpload_10", s.GetStringForAccessories("FileUpload_10", ""));
            uploadStrings.Add("FileUpload_11", s.GetStringForAccessories("FileUpload_11", ""));
            uploadStrings.Add("FileUpload_12", s.GetStringForAccessories("FileUpload_12", ""));
            uploadStrings.Add("FileUpload_13", s.GetStringForAccessories("FileUpload_13", ""));
            uploadStrings.Add("FileUpload_14", s.GetStringForAccessories("FileUpload_14", ""));

            // {{}} is the string.Format escape for a literal {}. The URLs and LinkageControlID go
            // inside single quotes as given. {5} is 1024*1024*10 = 10485760 bytes, which matches
            // the "10 MB" label. {6} lower-cases the enum name, so True becomes true.
            string scriptCode = string.Format("" +
                "window._bz_file_upload_options_ = {{}};" +
                "window._bz_file_upload_options_.uploadHandlerUrl = '{0}';" +
                "window._bz_file_upload_options_.deleteHandlerUrl = '{1}';" +
                "window._bz_file_upload_options_.downloadHandlerUrl = '{2}';" +
                "window._bz_file_upload_options_.originFiles = {3};" +
                "window._bz_file_upload_options_.linkageControlID = '{4}';" +
                "window._bz_file_upload_options_.limitLength = {5};" +
                "window._bz_file_upload_options_.isLargeFile = {6};" +
                "window._bz_file_upload_strings = {7};"
                , UploadHandlerUrl, DeleteHandlerUrl, DownloadHandlerUrl,
                JsonConvert.SerializeObject(originFileList),
                LinkageControlID, 1024 * 1024 * 10, IsLargeFile.ToString().ToLower(),
                JsonConvert.SerializeObject(uploadStrings));

            //자바스크립트 코드를 동적으로 삽입
            HtmlScript js = new HtmlScript()
            {
                Attributes = { ["type"] = "text/javascript", ["src"] = "/Mobile/Js/jquery.ui.widget.js" }
            };
            // One HtmlScript is reused by swapping src, so the tags come out as widget,
            // iframe-transport, fileupload, the load order jQuery File Upload needs.
            js.WriteTo(writer, encoder);
            js.Attributes["src"] = "/Mobile/Js/jquery.iframe-transport.js";
            js.WriteTo(writer, encoder);
            js.Attributes["src"] = "/Mobile/Js/jquery.fileupload.js";
            js.WriteTo(writer, encoder);

            // With src removed, the last tag is an inline script holding the options. It is
            // written after the three includes.
            js.Attributes.Remove("src");
            js.InnerHtml = scriptCode;
            js.WriteTo(writer, encoder);
            #endregion


        }
        #endregion
    }
}
