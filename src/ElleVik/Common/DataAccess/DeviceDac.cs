/*
 * Reads and writes mobile device records and their access restriction rows by calling stored
 * procedures. Every method follows the same sequence: build a SqlHelper on the connection string
 * from BaseDac, name the procedure, bind the parameters, execute, close the connection, then
 * return the result. No state is kept between calls, because each call opens its own helper, so
 * the methods can be called in any order. Lookups return the DataRow or DataTable that the
 * procedure produced; changes report success as a bool, or a new key as a long.
 */
using WelmeVex.Platform;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Data;
using System.Data;

namespace ElleVik.Common.DataAccess
{
    public class DeviceDac : BaseDac
    {
        /// <summary>
        /// Returns whatever row ExecuteForDataRow yields for this serial number; how an unknown
        /// serial comes back depends on that helper.
        /// </summary>
        public DataRow GetMobileDevice(string serialNumber)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Center_GetMobileDevice", CommandType.StoredProcedure);
            sh.AddParamWithValue("@SerialNumber", serialNumber);
            DataRow drData = sh.ExecuteForDataRow();
            sh.CloseConnection();

            return drData;
        }
        /// <summary>
        /// Registers a device without a serial number and returns the procedure's result row.
        /// InsertMobileDevice_All instead returns only a scalar.
        /// </summary>
        public DataRow InsertMobileDevice(string osVersion, bool allow)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Center_InsertMobileDevice", CommandType.StoredProcedure);
            sh.AddParamWithValue("@OSVersion", osVersion);
            sh.AddParamWithValue("@Allow", allow);
            DataRow drData = sh.ExecuteForDataRow();
            sh.CloseConnection();

            return drData;
        }

        /// <summary>
        /// Registers a device with its serial number, OS version and allow flag, and returns the
        /// scalar the procedure yields as the device number.
        /// </summary>
        public long InsertMobileDevice_All(string serialNumber, string osVersion, bool allow)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Center_InsertMobileDevice_All", CommandType.StoredProcedure);
            sh.AddParamWithValue("@SerialNumber", serialNumber);
            sh.AddParamWithValue("@OSVersion", osVersion);
            sh.AddParamWithValue("@Allow", allow);
            object deviceNo = sh.ExecuteForScalar();
            sh.CloseConnection();

            // A null scalar becomes 0. Any other value is unboxed directly to long, and that
            // unboxing throws unless the procedure returns a 64-bit integer: a boxed int 5 would
            // fail the cast.
            if (deviceNo == null)
                return 0;
            else
                return (long)deviceNo;
        }

        public bool UpdateMobileDevice(long deviceNo, bool allow)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Center_UpdateMobileDevice", CommandType.StoredProcedure);
            sh.AddParamWithValue("@DeviceNo", deviceNo);
            sh.AddParamWithValue("@Allow", allow);
            int resultCount = sh.ExecuteQuery();
            sh.CloseConnection();

            // Any nonzero count from ExecuteQuery means success and 0 returns false. The delete,
            // update and insert methods below use the same rule.
            return resultCount != 0;
        }

        /// <summary>
        /// Fetches the restriction rows for one device UUID within one module, as a table that may
        /// hold several rows.
        /// </summary>
        public DataTable GetMobileDevicesAccessrestrictions(string UUID, string moduleName)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Center_GetMobileDevicesAccessrestrictions_moduleName", CommandType.StoredProcedure);
            sh.AddParamWithValue("@UUID", UUID);
            sh.AddParamWithValue("@moduleName", moduleName);
            DataTable drData = sh.ExecuteForDataTable();
            sh.CloseConnection();

            return drData;
        }
        /// <summary>
        /// Same lookup as above, keyed by user number instead of by UUID and module.
        /// </summary>
        public DataTable GetMobileDevicesAccessrestrictions_UserNo (int userNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Center_GetMobileDevicesAccessrestrictions_UserNo", CommandType.StoredProcedure);
            sh.AddParamWithValue("@UserNo", userNo);
            DataTable drData = sh.ExecuteForDataTable();
            sh.CloseConnection();

            return drData;
        }
        public bool DelMobileDevicesAccessrestrictions(long deviceNo)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Center_DelMobileDevicesAccessrestrictions", CommandType.StoredProcedure);
            sh.AddParamWithValue("@DeviceNo", deviceNo);
            int resultCount = sh.ExecuteQuery();
            sh.CloseConnection();

            return resultCount != 0;
        }
        public bool UpdateMobileDevicesAccessrestrictions(long deviceNo, bool enabled)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Center_UpdateMobileDevicesAccessrestrictions", CommandType.StoredProcedure);
            sh.AddParamWithValue("@DeviceNo", deviceNo);
            sh.AddParamWithValue("@Enabled", enabled);
            int resultCount = sh.ExecuteQuery();
            sh.CloseConnection();

            return resultCount != 0;
        }
        /// <summary>
        /// Adds a restriction row for a user's device; all seven values are bound exactly as given,
        /// with no checks in this method.
        /// </summary>
        public bool InsertMobileDevicesAccessrestrictions(int userNo, string mobileType, string OSVersion, string ModuleName, string DeviceId, string DeviceName, string UUID)
        {
            SqlHelper sh = new SqlHelper(GetSqlConnectionString());

            sh.SetCommand("Center_InsertMobileDevicesAccessrestrictions", CommandType.StoredProcedure);
            sh.AddParamWithValue("@UserNo", userNo);
            sh.AddParamWithValue("@mobileType", mobileType);
            sh.AddParamWithValue("@OSVersion", OSVersion);
            sh.AddParamWithValue("@ModuleName", ModuleName);
            sh.AddParamWithValue("@DeviceId", DeviceId);
            sh.AddParamWithValue("@DeviceName", DeviceName);
            sh.AddParamWithValue("@UUID", UUID);
            int resultCount = sh.ExecuteQuery();
            sh.CloseConnection();

            return resultCount != 0;
        }
    }
}
