/*
 * Stores notification data and scheduled notifications through Center_ stored procedures, using
 * one new SqlHelper per call that is closed before the result is converted. A scheduled
 * notification is a parent row created by InsertNotificationService, whose long key is then passed
 * to InsertNotificationService_AlarmDetail for each alarm detail. Removal goes by that key or by
 * the company, project code and connection key trio. The status update goes by application number.
 */
using System;
using System.Data;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Common;

namespace WelmeVex.Platform.Center.DataAccess
{
    public class NotificationServiceDac : BaseDac
    {
        /// <summary>
        /// 알림 데이터를 등록한다.
        /// </summary>
        public bool Center_InsertNotificationData(string DeviceType, string ModuleName, string ProjectID, string DeviceKey, string JsonData)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());
            objSqlHelper.SetCommand("Center_InsertNotificationData", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@DeviceType", DeviceType);
            objSqlHelper.AddParamWithValue("@ModuleName", ModuleName);
            objSqlHelper.AddParamWithValue("@ProjectID", ProjectID);
            objSqlHelper.AddParamWithValue("@DeviceKey", DeviceKey);
            objSqlHelper.AddParamWithValue("@JsonData", JsonData);
            // Convert.ToInt64 turns a null scalar into 0 and accepts int, long or decimal results,
            // while a DBNull scalar throws. The method then returns true only for a positive
            // value, so 0 and negative values both give false.
            Int64 iResult = Convert.ToInt64(objSqlHelper.ExecuteForScalar());
            objSqlHelper.CloseConnection();
            if (iResult > 0) return true;
            else return false;
        }

        /// <summary>
        /// 예약 알림을 추가한다.
        /// </summary>
        public long InsertNotificationService(int CompanyNo, string ProjectCode, int Connectionkey, int SendUserNo, string RecipientUserNo, string RecipientDepartNo, DateTime StartDate, DateTime EndDate, string RepeatType, string RepeatOptions)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // RecipientUserNo and RecipientDepartNo are strings passed through as given; nothing
            // here checks their format.
            objSqlHelper.SetCommand("Center_InsertNotificationService", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@CompanyNo", CompanyNo);
            objSqlHelper.AddParamWithValue("@ProjectCode", ProjectCode);
            objSqlHelper.AddParamWithValue("@Connectionkey", Connectionkey);
            objSqlHelper.AddParamWithValue("@SendUserNo", SendUserNo);
            objSqlHelper.AddParamWithValue("@RecipientUserNo", RecipientUserNo);
            objSqlHelper.AddParamWithValue("@RecipientDepartNo", RecipientDepartNo);
            objSqlHelper.AddParamWithValue("@StartDate", StartDate);
            objSqlHelper.AddParamWithValue("@EndDate", EndDate);
            objSqlHelper.AddParamWithValue("@RepeatType", RepeatType);
            objSqlHelper.AddParamWithValue("@RepeatOptions", RepeatOptions);

            object result = objSqlHelper.ExecuteForScalar();
            objSqlHelper.CloseConnection();

            // A non-null scalar must be a boxed long for this cast; null falls through to 0.
            if (result != null) return (long)result;
            return 0;
        }

        /// <summary>
        /// 예약 알림 상세를 추가한다.
        /// </summary>
        public long InsertNotificationService_AlarmDetail(long NotificationNo, string AlarmCode, TimeSpan AlarmStartTime, int Alarm_Time, string Title, string Content_Json)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            objSqlHelper.SetCommand("Center_InsertNotificationService_AlarmDetail", CommandType.StoredProcedure);
            // Needs the parent number first, such as the key InsertNotificationService returned,
            // so the call order is parent, then details.
            objSqlHelper.AddParamWithValue("@NotificationNo", NotificationNo);
            objSqlHelper.AddParamWithValue("@AlarmCode", AlarmCode);
            // The TimeSpan start time and the integer Alarm_Time are sent unchanged, with no range
            // check here.
            objSqlHelper.AddParamWithValue("@AlarmStartTime", AlarmStartTime);
            objSqlHelper.AddParamWithValue("@Alarm_Time", Alarm_Time);
            objSqlHelper.AddParamWithValue("@Title", Title);
            objSqlHelper.AddParamWithValue("@Content_Json", Content_Json);

            object result = objSqlHelper.ExecuteForScalar();
            objSqlHelper.CloseConnection();

            if (result != null) return (long)result;
            return 0;
        }

        /// <summary>
        /// 예약 알림 상태정보를 갱신한다.(수정)
        /// </summary>
        public bool UpdateNotificationService(int ApplicationNo, int Status)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // The update is keyed by ApplicationNo, with Status as the value sent; no notification
            // number is passed.
            objSqlHelper.SetCommand("Center_UpdateNotificationService", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@ApplicationNo", ApplicationNo);
            objSqlHelper.AddParamWithValue("@Status", Status);
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            return result != 0;
        }

        /// <summary>
        /// 예약 알림을 삭제한다.
        /// </summary>
        public bool DeleteNotificationService(long NotificationNo)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // Removes one scheduled notification by its key. The result is true when ExecuteQuery
            // returns nonzero, negative values included.
            objSqlHelper.SetCommand("Center_DeleteNotificationService", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@NotificationNo", NotificationNo);
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            return result != 0;
        }

        /// <summary>
        /// 예약 알림을 삭제한다.(Connectionkey 기준 삭제 처리)
        /// </summary>
        public bool DeleteNotificationService_Connectionkey(int CompanyNo, string ProjectCode, int Connectionkey)
        {
            SqlHelper objSqlHelper = new SqlHelper(GetSqlConnectionString());

            // Deletes by the same company, project code and connection key that were given to
            // InsertNotificationService, so callers need not keep the notification number.
            objSqlHelper.SetCommand("Center_DeleteNotificationService_Connectionkey", CommandType.StoredProcedure);
            objSqlHelper.AddParamWithValue("@CompanyNo", CompanyNo);
            objSqlHelper.AddParamWithValue("@ProjectCode", ProjectCode);
            objSqlHelper.AddParamWithValue("@Connectionkey", Connectionkey);
            int result = objSqlHelper.ExecuteQuery();
            objSqlHelper.CloseConnection();

            return result != 0;
        }

    }
}
