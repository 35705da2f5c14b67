/*
 * Registers and removes Android and iOS device records through stored procedures, one procedure
 * per method, each using the same create, bind, execute and close sequence. The two platforms
 * mirror each other. Inserts send the user number, registration date, device ID, OS version,
 * notification options text and timezone offset, then return the new device number. Deletes are
 * keyed by user number only, not by a device. Each method builds and closes its own SqlHelper, so
 * no connection or state carries over between calls.
 */
using WelmeVex.Platform.Data;
using System;
using System.Data.SqlClient;
using System.Data;

namespace WelmeVex.Platform.Main.DataAccess
{
    /// <summary>
    /// 디바이스 DAC
    /// </summary>
    public class DeviceDac : Common.BaseDac
    {
        #region Android
        /// <summary>
        /// 안드로이드 디바이스 추가
        /// </summary>
        /// <param name="userNo">사용자 번호</param>
        /// <param name="regDate">등록 일자</param>
        /// <param name="deviceID">디바이스 ID</param>
        /// <param name="osVersion">OS 버전</param>
        /// <param name="notificationOptions">알림 옵션</param>
        /// <param name="timezoneOffset">타임존</param>
        /// <returns>추가된 디바이스 번호</returns>
        public long InsertAndroidDevice(int userNo, DateTime regDate, string deviceID, string osVersion, string notificationOptions, int timezoneOffset)
        {
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            sqlHelper.SetCommand("Main_InsertAndroidDevice", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@UserNo", userNo);
            sqlHelper.AddParamWithValue("@RegDate", regDate);
            sqlHelper.AddParamWithValue("@DeviceID", deviceID);
            sqlHelper.AddParamWithValue("@OSVersion", osVersion);
            sqlHelper.AddParamWithValue("@NotificationOptions", notificationOptions);
            // The offset is sent exactly as the int received; no unit conversion or range check
            // happens here.
            sqlHelper.AddParamWithValue("@TimeZoneOffset", timezoneOffset);

            // The scalar is read as the new device number, which is 64-bit here, unlike the int
            // board and placement numbers elsewhere.
            object deviceNo = sqlHelper.ExecuteForScalar();

            sqlHelper.CloseConnection();

            // A null scalar becomes 0, which callers can check to mean the device was not
            // inserted.
            if (deviceNo == null)
            {
                return 0;
            }
            // Unboxing to long needs the procedure to return a boxed long, such as a bigint
            // column; a boxed int would throw InvalidCastException even though the value fits.
            return (long)deviceNo;
        }

        /// <summary>
        /// 안드로이드 디바이스 삭제
        /// </summary>
        /// <param name="userNo">사용자 번호</param>
        /// <returns>삭제 여부</returns>
        public bool DeleteAndroidDevice(int userNo)
        {
            // Deletion is keyed by user number, so the procedure works on that user's Android
            // records rather than on one chosen device.
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            sqlHelper.SetCommand("Main_DeleteAndroidDevice", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@UserNo", userNo);

            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            // A result of 0 gives false and any other count gives true.
            return (result != 0);
        }
        #endregion

        #region iOS
        /// <summary>
        /// iOS 디바이스 추가
        /// </summary>
        /// <param name="userNo">사용자 번호</param>
        /// <param name="regDate">등록 일자</param>
        /// <param name="deviceID">디바이스 ID</param>
        /// <param name="osVersion">OS 버전</param>
        /// <param name="notificationOptions">알림 설정</param>
        /// <param name="timezoneOffset">타임존</param>
        /// <returns>추가된 디바이스 번호</returns>
        public long InsertIOSDevice(int userNo, DateTime regDate, string deviceID, string osVersion, string notificationOptions, int timezoneOffset)
        {
            // Mirrors InsertAndroidDevice step for step; it differs only in the procedure name and
            // in the spelling of the timezone parameter name.
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            sqlHelper.SetCommand("Main_InsertIOSDevice", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@UserNo", userNo);
            sqlHelper.AddParamWithValue("@RegDate", regDate);
            sqlHelper.AddParamWithValue("@DeviceID", deviceID);
            sqlHelper.AddParamWithValue("@OSVersion", osVersion);
            sqlHelper.AddParamWithValue("@NotificationOptions", notificationOptions);
            sqlHelper.AddParamWithValue("@TimezoneOffset", timezoneOffset);

            object deviceNo = sqlHelper.ExecuteForScalar();

            sqlHelper.CloseConnection();

            if (deviceNo == null)
            {
                return 0;
            }
            // The same unboxing rule applies: the procedure must return a boxed long, or the cast
            // throws.
            return (long)deviceNo;
        }

        /// <summary>
        /// iOS 디바이스 삭제
        /// </summary>
        /// <param name="userNo">사용자 번호</param>
        /// <returns>삭제 여부</returns>
        public bool DeleteIOSDevice(int userNo)
        {
            // Like DeleteAndroidDevice, this is keyed by user number rather than by device number.
            SqlHelper sqlHelper = new SqlHelper(base.GetSqlConnectionString());

            sqlHelper.SetCommand("Main_DeleteIOSDevice", CommandType.StoredProcedure);
            sqlHelper.AddParamWithValue("@UserNo", userNo);

            int result = sqlHelper.ExecuteQuery();

            sqlHelper.CloseConnection();

            return (result != 0);
        }
        #endregion
    }
}
