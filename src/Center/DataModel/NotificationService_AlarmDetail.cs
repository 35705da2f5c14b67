using System;

namespace WelmeVex.Platform.Center.DataModel
{
    /// <summary>
    /// Title and Content_Json are typed as long, so they hold numbers rather than text.
    /// </summary>
    public class NotificationService_AlarmDetail
    {
        public long NotificationService_AlarmDetailNo { get; set; }
        public long NotificationNo { get; set; }
        public long  AlarmCode { get; set; }
        public TimeSpan AlarmStartTime { get; set; }
        public long Alarm_Time { get; set; }
        public long Title { get; set; }
        public long Content_Json { get; set; }

        public NotificationService_AlarmDetail() { }
    }
}
