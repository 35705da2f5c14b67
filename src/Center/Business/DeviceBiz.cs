/*
 * Maps device rows from DeviceDac into MobileDevice objects and passes device and
 * access-restriction calls straight through to the same DeviceDac instance. The read and insert
 * methods turn a single returned row into a model, or give null when no row comes back. The
 * remaining methods return the DAC's result unchanged. No validation or shared state is added here
 * beyond the one DAC held per DeviceBiz.
 */
using WelmeVex.Platform.Center.DataModel;
using ElleVik.Common.DataAccess;

namespace WelmeVex.Platform.Center.Business
{
    public class DeviceBiz
    {
        private DeviceDac cDeviceDac = new DeviceDac();

        /// <summary>
        /// The unboxing casts need DeviceNo, OSVersion and Allow to hold exactly long, string and
        /// bool, so a DBNull or an int DeviceNo makes the cast throw InvalidCastException.
        /// SerialNumber is copied from the argument, not read from the row.
        /// </summary>
        public MobileDevice GetMobileDevice(string serialNumber)
        {
            var row = cDeviceDac.GetMobileDevice(serialNumber);

            if (row == null)
            {
                return null;
            }

            return new MobileDevice()
            {
                DeviceNo = (long)row["DeviceNo"],
                SerialNumber = serialNumber,
                OSVersion = (string)row["OSVersion"],
                Allow = (bool)row["Allow"]
            };
        }

        /// <summary>
        /// Only OSVersion and Allow reach the DAC, so the input's SerialNumber and DeviceNo are
        /// ignored. The returned object takes both of them from the row the DAC returns.
        /// </summary>
        public MobileDevice InsertMobileDevice(MobileDevice mobileDevice)
        {
            var row = cDeviceDac.InsertMobileDevice(
                                        mobileDevice.OSVersion,
                                        mobileDevice.Allow);
            if (row == null)
            {
                return null;
            }

            return new MobileDevice()
            {
                DeviceNo = (long)row["DeviceNo"],
                SerialNumber = (string)row["SerialNumber"],
                OSVersion = (string)row["OSVersion"],
                Allow = (bool)row["Allow"]
            };

        }
        /// <summary>
        /// Unlike InsertMobileDevice, this passes the caller's SerialNumber and returns the DAC's
        /// long result instead of a mapped object.
        /// </summary>
        public long InsertMobileDevice_All(MobileDevice mobileDevice)
        {
            return cDeviceDac.InsertMobileDevice_All(
                mobileDevice.SerialNumber,
               mobileDevice.OSVersion,
               mobileDevice.Allow);

        }

        /// <summary>
        /// Only Allow is written, matched by DeviceNo; the argument's other fields are not sent.
        /// </summary>
        public bool UpdateMobileDevice(MobileDevice mobileDevice)
        {
            return cDeviceDac.UpdateMobileDevice(
                                        mobileDevice.DeviceNo,
                                        mobileDevice.Allow);
        }

        public System.Data.DataTable GetMobileDevicesAccessrestrictions(string UUID, string moduleName)
        {
            return cDeviceDac.GetMobileDevicesAccessrestrictions(UUID, moduleName);
        }

        public System.Data.DataTable GetMobileDevicesAccessrestrictions_UserNo(int userNo)
        {
            return cDeviceDac.GetMobileDevicesAccessrestrictions_UserNo(userNo);
            
           
        }
        public bool DelMobileDevicesAccessrestrictions(int deviceNo)
        {
            return cDeviceDac.DelMobileDevicesAccessrestrictions(deviceNo);
        }
        public bool UpdateMobileDevicesAccessrestrictions(int deviceNo, bool enabled)
        {
            return cDeviceDac.UpdateMobileDevicesAccessrestrictions(deviceNo, enabled);
        }
        public bool InsertMobileDevicesAccessrestrictions(int userNo, string mobileType, string OSVersion
                                                        ,string ModuleName,string DeviceId
                                                        ,string DeviceName, string UUID)
        {
            return cDeviceDac.InsertMobileDevicesAccessrestrictions(userNo, mobileType, OSVersion
                                                        , ModuleName, DeviceId, DeviceName, UUID);
        }

    }
}
