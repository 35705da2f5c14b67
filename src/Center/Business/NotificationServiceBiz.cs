/*
 * Passes notification-service requests straight through to one data-access object created with the
 * instance, adding no checks or transformation. Inserting a notification returns a long number of
 * the same type that the alarm-detail insert and the single delete take as NotificationNo.
 * Deletion can also select notifications by company, project code and connection key.
 */
using WelmeVex.Platform.Center.DataAccess;
using WelmeVex.Platform.Center.DataModel;
using WelmeVex.Platform.Common;
using System;

namespace WelmeVex.Platform.Center.Business
{
    /// <summary>
    /// 알림서비스 시스템 Business-Logic Layer입니다.
    /// </summary>
    public class NotificationServiceBiz
    {
        /// <summary>
        /// Created once per business object and shared by all four methods.
        /// </summary>
        private NotificationServiceDac mNotificationServiceDac = new NotificationServiceDac();
        public long InsertNotificationService(
                int CompanyNo, string ProjectCode, int Connectionkey
               , int SendUserNo, string RecipientUserNo, string RecipientDepartNo
               , DateTime StartDate, DateTime EndDate, string RepeatType
               , string RepeatOptions
                )
        {
            return mNotificationServiceDac.InsertNotificationService(CompanyNo, ProjectCode, Connectionkey, SendUserNo, RecipientUserNo, RecipientDepartNo, StartDate, EndDate, RepeatType, RepeatOptions);
        }
        public long InsertNotificationService_AlarmDetail(
                long NotificationNo, string AlarmCode, TimeSpan AlarmStartTime, int Alarm_Time, string Title, string Content_Json
                )
        {
            return mNotificationServiceDac.InsertNotificationService_AlarmDetail(NotificationNo, AlarmCode, AlarmStartTime, Alarm_Time, Title, Content_Json);
        }
        public bool DeleteNotificationService(long NotificationNo)
        {
            return mNotificationServiceDac.DeleteNotificationService(NotificationNo);
        }
        /// <summary>
        /// Deletes by the same company, project code and connection key values given at insert,
        /// rather than by notification number.
        /// </summary>
        public bool DeleteNotificationService_Connectionkey(int CompanyNo, string ProjectCode, int Connectionkey)
        {
            return mNotificationServiceDac.DeleteNotificationService_Connectionkey(CompanyNo, ProjectCode, Connectionkey);
        }
    }
}
