using System;

namespace WelmeVex.Platform.Center.DataModel
{
    /// <summary>
    /// One alarm of a scheduled notification; AlarmCode, Title and Content_Json hold the text that
    /// Center_InsertNotificationService_AlarmDetail stores.
    /// </summary>
    public class NotificationService_AlarmDetail
    {
        public long NotificationService_AlarmDetailNo { get; set; }
        public long NotificationNo { get; set; }
        public string AlarmCode { get; set; }
        public TimeSpan AlarmStartTime { get; set; }
        public long Alarm_Time { get; set; }
        public string Title { get; set; }
        public string Content_Json { get; set; }

        public NotificationService_AlarmDetail() { }
    }
}
