using System;

namespace WelmeVex.Platform.Main.DataModel
{
    /// <summary>
    /// 안드로이드 디바이스
    /// </summary>
    public class AndroidDevice
    {
        /// <summary>
        /// 디바이스 번호
        /// </summary>
        public long DeviceNo { get; set; }
        /// <summary>
        /// 사용자 번호
        /// </summary>
        public int UserNo { get; set; }
        /// <summary>
        /// 등록 일자
        /// </summary>
        public DateTime RegDate { get; set; }
        /// <summary>
        /// 디바이스 ID
        /// </summary>
        public string DeviceID { get; set; }
        /// <summary>
        /// OS 버전
        /// </summary>
        public string OSVersion { get; set; }
        /// <summary>
        /// 알람 설정 (json)
        /// </summary>
        public string NotificationOptions { get; set; }
        /// <summary>
        /// 타임존
        /// </summary>
        public int TimezoneOffset { get; set; }
    }
}
