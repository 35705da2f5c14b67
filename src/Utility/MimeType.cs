/*
 * Maps a file extension to a MIME type string from a fixed table built on first use, and falls
 * back to application/octet-stream for anything not listed. The table is built lazily inside a
 * double-checked block, with an AutoResetEvent acting as the lock. The event's initial signaled
 * state lets the first caller in, and Set at the end releases the next waiting caller, which then
 * finds the table already built.
 */
using System.Collections.Generic;
using System.Threading;

namespace WelmeVex.Platform.Utility
{
    public class MimeType
    {
        /// <summary>
        /// Stays null until the first lookup fills it; after that, callers skip the wait entirely.
        /// </summary>
        private static Dictionary<string, string> MimeTypeList = null;
        private static AutoResetEvent WaitEvent = new AutoResetEvent(true);

        public static string GetMimeTypeString(string Extension)
        {
            if (MimeTypeList == null)
            {
                WaitEvent.WaitOne();

                // Checked again after the wait, because another caller may have built the table
                // while this one was blocked.
                if (MimeTypeList == null)
                {
                    MimeTypeList = new Dictionary<string, string>();
                    MimeTypeList.Add(".pdf", "application/pdf");
                    MimeTypeList.Add(".doc", "application/msword");
                    MimeTypeList.Add(".xls", "application/vnd.ms-excel");
                    MimeTypeList.Add(".ppt", "application/vnd.ms-powerpoint");
                    MimeTypeList.Add(".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document");
                    MimeTypeList.Add(".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
                    MimeTypeList.Add(".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation");
                    MimeTypeList.Add(".hwp", "application/x-hwp");
                    MimeTypeList.Add(".apk", "application/vnd.android.package-archive");
                    MimeTypeList.Add(".mp2", "audio/mpeg");
                    MimeTypeList.Add(".mp3", "audio/mpeg");
                    MimeTypeList.Add(".mpga", "audio/mpeg");
                    MimeTypeList.Add(".mp4", "video/mp4");
                    MimeTypeList.Add(".htm", "text/html");
                    MimeTypeList.Add(".html", "text/html");
                    MimeTypeList.Add(".rtf", "application/rtf");
                    MimeTypeList.Add(".txt", "text/plain");
                    MimeTypeList.Add(".bmp", "image/bmp");
                    MimeTypeList.Add(".jpeg", "image/jpeg");
                    MimeTypeList.Add(".jpg", "image/jpeg");
                    MimeTypeList.Add(".png", "image/png");
                    MimeTypeList.Add(".gif", "image/gif");
                    MimeTypeList.Add(".pcx", "image/x-pcx");
                    MimeTypeList.Add(".tiff", "image/x-tiff");
                    MimeTypeList.Add(".tif", "image/x-tiff");
                }

                WaitEvent.Set();
            }

            // Keys match exactly and include the leading dot, so .pdf maps to application/pdf
            // while .PDF or pdf gets application/octet-stream. A null Extension throws from
            // ContainsKey.
            if (MimeTypeList.ContainsKey(Extension))
                return MimeTypeList[Extension];
            else
                return "application/octet-stream";
        }
    }
}
