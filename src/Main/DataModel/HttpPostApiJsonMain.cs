/*
 * Carries the request body fields for several unrelated API calls in one flat class, grouped by
 * one region per call. A caller fills only the fields its own call reads. The remaining fields
 * keep their defaults, such as 0 for ints and null for strings and for the Uids list, because
 * nothing here initialises them.
 */
using System.Collections.Generic;

namespace WelmeVex.Platform.Main.DataModel
{
    /// <summary>
    /// API호출 처리 시 사용하는 Json-Model
    /// </summary>
    public class HttpPostApiJsonMain
    {
        #region login_SelectUserNo()

        /// <summary>
        /// 사용자 번호
        /// </summary>
        public int UserNo { get; set; }

        /// <summary>
        /// 제목
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Url(경로)
        /// </summary>
        public string Url { get; set; }
        #endregion

        #region Write_NoticeReceiptLog
        /// <summary>
        /// 번호
        /// </summary>
        public long Seq { get; set; }
        #endregion

        #region SetFolder
        /// <summary>
        /// 메일 UID 목록
        /// </summary>
        public List<long> Uids { get; set; }
        #endregion


        #region Save_Mail_MoveFolder()
        /// <summary>
        /// 폴더번호
        /// </summary>
        public int Num { get; set; }
        #endregion
        #region MemoSave
        public int No { get; set; }
        public int MemoNo { get; set; }
        public string Content { get; set; }
        public int State { get; set; }
       #endregion
        #region ReActive
        public string Userid { get; set; }
        #endregion
        #region Desktop.SaveWidget
        /// <summary>
        /// X and Y travel together with Width and Height in one request; no range or sign
        /// constraint is applied here.
        /// </summary>
        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
      
        #endregion
        #region Desktop.WebHookURL
        public string WebhookURL { get; set; }

        #endregion
       
    }
}
