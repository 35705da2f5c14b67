/*
 * Every getter checks IsNull first, so only a real value reaches Convert or ToString, and a value
 * that Convert cannot turn into the type throws to the caller.
 */
using System;
namespace WelmeVex.Platform.QuickLink.Utils
{
    /// <summary>
    /// Reads a DataRow cell, giving the default when the cell is null or DBNull.
    /// </summary>
    public static class DBHelper
    {
        public static long GetLongValue(object value, long defaultValue)
        {
            // Convert.ToInt64 rounds fractions to even, so 2.5 gives 2 and 3.5 gives 4.
            return IsNull(value) ? defaultValue : Convert.ToInt64(value);
        }

        public static int GetIntValue(object value, int defaultValue)
        {
            return IsNull(value) ? defaultValue : Convert.ToInt32(value);
        }

        public static string GetStringValue(object value, string defaultValue)
        {
            return IsNull(value) ? defaultValue : value.ToString();
        }

        public static DateTime GetDateTimeValue(object value, DateTime defaultValue)
        {
            return IsNull(value) ? defaultValue : Convert.ToDateTime(value);
        }

        public static bool GetBoolValue(object value, bool defaultValue)
        {
            return IsNull(value) ? defaultValue : Convert.ToBoolean(value);
        }

        private static bool IsNull(object value)
        {
            // DBNull.Value is a single shared instance, so a reference test finds it.
            return value == null || value == DBNull.Value;
        }
    }
}
