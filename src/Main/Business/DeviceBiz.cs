/*
 * Passes Android and iOS device registrations straight through to DeviceDac, unpacking each
 * model's fields into separate arguments and returning the DAC's result unchanged.
 */
using System;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Main.DataModel;
using WelmeVex.Platform.Main.DataAccess;

namespace WelmeVex.Platform.Main.Business
{
    public class DeviceBiz : BaseBiz
    {
        private DeviceDac mDeviceDac = new DeviceDac();

        public long InsertAndroidDevice(AndroidDevice androidDevice)
        {
            return mDeviceDac.InsertAndroidDevice(androidDevice.UserNo, androidDevice.RegDate, androidDevice.DeviceID, androidDevice.OSVersion, androidDevice.NotificationOptions, androidDevice.TimezoneOffset);
        }

        /// <summary>
        /// Deletion is keyed by user number only; no device ID is passed.
        /// </summary>
        public Boolean DeleteAndroidDevice(Int32 userNo)
        {
            return mDeviceDac.DeleteAndroidDevice(userNo);
        }

        public long InsertIOSDevice(IOSDevice iOSDevice)
        {
            return mDeviceDac.InsertIOSDevice(iOSDevice.UserNo, iOSDevice.RegDate, iOSDevice.DeviceID, iOSDevice.OSVersion, iOSDevice.NotificationOptions, iOSDevice.TimezoneOffset);
        }

        /// <summary>
        /// Same user-number-only key as DeleteAndroidDevice.
        /// </summary>
        public Boolean DeleteIOSDevice(Int32 userNo)
        {
            return mDeviceDac.DeleteIOSDevice(userNo);
        }
    }
}
