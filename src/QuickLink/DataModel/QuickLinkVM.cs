using System;
namespace WelmeVex.Platform.QuickLink.DataModel
{
    /// <summary>
    /// QuickLink VM 입니다.
    /// </summary>
    public class QuickLinkVM
    {
        /// <summary>
        /// The properties below are plain pass-throughs to these fields, with no validation or
        /// change notification.
        /// </summary>
        private long _seq;
        private string _title;
        private string _url;
        private int _userno;
        private string _userName;
        private int _orderId;
        private DateTime _regdate;
        private bool _isActive;
        /// <summary>
        /// 일련번호를 가져오거나 설정합니다.
        /// </summary>
        public long Seq
        {
            get { return this._seq; }
            set { this._seq = value; }
        }
        /// <summary>
        /// 제목을 가져오거나 설정합니다.
        /// </summary>
        public string Title
        {
            get { return this._title; }
            set { this._title = value; }
        }
        /// <summary>
        /// URL을 가져오거나 설정합니다.
        /// </summary>
        public string Url
        {
            get { return this._url; }
            set { this._url = value; }
        }
        /// <summary>
        /// User No를 가져오거나 설정합니다.
        /// </summary>
        public int UserNo
        {
            get { return this._userno; }
            set { this._userno = value; }
        }
        /// <summary>
        /// User Name을 가져오거나 설정합니다.
        /// </summary>
        public string UserName
        {
            get { return this._userName; }
            set { this._userName = value; }
        }
        /// <summary>
        /// 순서을 가져오거나 설정합니다.
        /// </summary>
        public int OrderId
        {
            get { return this._orderId; }
            set { this._orderId = value; }
        }
        /// <summary>
        /// 등록일시을 가져오거나 설정합니다.
        /// </summary>
        public DateTime RegDate
        {
            get { return this._regdate; }
            set { this._regdate = value; }
        }
        /// <summary>
        /// 사용유무을 가져오거나 설정합니다.
        /// </summary>
        public bool IsActive
        {
            get { return this._isActive; }
            set { this._isActive = value; }
        }

        /// <summary>
        /// Leaves every field at its default: Seq, UserNo and OrderId 0, strings null, RegDate
        /// DateTime.MinValue, IsActive false. getQuickLinkList instead uses -1 for missing Seq,
        /// UserNo and OrderId.
        /// </summary>
        public QuickLinkVM()
        {
        }
    }
}
