/*
 * Formats a byte count as a readable size, using 1024-based units up to exabytes.
 */
using System;

namespace WelmeVex.Platform.Utility
{
    public class UnitConvert
    {
        /// <summary>
        /// cloud file 관련
        /// </summary>
        public static string BytesToString(long bytes, string format = "0.## [Unit:2]")
        {
            // The largest unit whose threshold the count reaches is chosen. The value is shifted
            // down by ten bits less than the unit size and then divided by 1024, which keeps two
            // more decimal places. For example, 1610612736 bytes >> 20 = 1536, and 1536 / 1024
            // gives "1.5 GB". "[Unit:2]" is replaced by the two-letter unit and "[Unit:1]" by the
            // one-letter unit, and plain bytes use "B" for both.
            if (bytes >= 1L << 60)
            {
                return ((bytes >> 50) / (double)1024).ToString(format.Replace("[Unit:2]", "EB").Replace("[Unit:1]", "E"));
            }
            else if (bytes >= 1L << 50)
            {
                return ((bytes >> 40) / (double)1024).ToString(format.Replace("[Unit:2]", "PB").Replace("[Unit:1]", "P"));
            }
            else if (bytes >= 1L << 40)
            {
                return ((bytes >> 30) / (double)1024).ToString(format.Replace("[Unit:2]", "TB").Replace("[Unit:1]", "T"));
            }
            else if (bytes >= 1L << 30)
            {
                return ((bytes >> 20) / (double)1024).ToString(format.Replace("[Unit:2]", "GB").Replace("[Unit:1]", "G"));
            }
            else if (bytes >= 1L << 20)
            {
                return ((bytes >> 10) / (double)1024).ToString(format.Replace("[Unit:2]", "MB").Replace("[Unit:1]", "M"));
            }
            else if (bytes >= 1 << 10)
            {
                return (bytes / (double)1024).ToString(format.Replace("[Unit:2]", "KB").Replace("[Unit:1]", "K"));
            }
            else
            {
                return bytes.ToString(format.Replace("[Unit:2]", "B").Replace("[Unit:1]", "B"));
            }
        }
    }
}
