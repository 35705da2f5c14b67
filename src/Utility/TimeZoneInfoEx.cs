using System;

namespace WelmeVex.Platform.Utility
{
    public class TimeZoneInfoEx
    {
        /// <summary>
        /// The id is the host system's time-zone id, so an id valid on one OS can throw
        /// TimeZoneNotFoundException on another.
        /// </summary>
        public static DateTime ConvertTimeBySystemTimeZoneId(DateTime dateTime, string timeZoneInfoId)
        {//지정한 타임존 기준으로 시간을 변경. TimezoneInfo에서 TimezoneID는 Olson 포멧이 아니고 플랫폼별로 표시 방법 다름(예 : 윈도우),
            TimeZoneInfo timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(timeZoneInfoId);
            // The input's Kind decides the source zone; an Unspecified value is treated as local
            // time.
            return TimeZoneInfo.ConvertTime(dateTime, timeZoneInfo);
        }
    }
}
