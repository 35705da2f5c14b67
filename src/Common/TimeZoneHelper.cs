/*
 * Maps UTC offsets to display text and to system time-zone ids. A fixed table pairs offsets from
 * -12:00 to +14:00 with lists of city and region names. The city lookups index that table
 * directly, by a given offset or by a system zone's base offset. The id lookup builds a second
 * table from the system's zones on first use and caches it in a static field. The offset-from-id
 * lookup asks the system zone directly each time.
 */
using System;
using System.Collections.Generic;

namespace WelmeVex.Platform.Common
{
    public class TimeZoneHelper
    {
        /// <summary>
        /// Keys include half- and quarter-hour offsets such as +05:45. Negative fractional offsets
        /// have both parts negative, so new TimeSpan(-4,-30,0) is -4.5 hours. An offset such as
        /// +08:45 has no entry.
        /// </summary>
        static Dictionary<TimeSpan, string> TimeZones = new Dictionary<TimeSpan, string>(){
          {new TimeSpan(-12,0,0),"International Date Line West"},
          {new TimeSpan(-11,0,0),"Coordinated Universal Time-11"},
          {new TimeSpan(-10,0,0),"Hawaii"},
          {new TimeSpan(-09,0,0),"Alaska"},
          {new TimeSpan(-08,0,0),"Baja California, Pacific Time (US & Canada)"},
          {new TimeSpan(-07,0,0),"Arizona, Chihuahua, La Paz, Mazatlan, Mountain Time (US & Canada)"},
          {new TimeSpan(-06,0,0),"Central America, Central Time (US & Canada), Guadalajara, Mexico City, Monterrey, Saskatchewan"},
          {new TimeSpan(-05,0,0),"Bogota, Lima, Quito, Rio Branco, Eastern Time (US & Canada), Indiana (East)"},
          {new TimeSpan(-04,-30,0),"Caracas"},
          {new TimeSpan(-04,00,0),"Asuncion, Atlantic Time (Canada), Cuiaba, Georgetown, La Paz, Manaus, San Juan, Santiago"},
          {new TimeSpan(-03,-30,0),"Newfoundland"},
          {new TimeSpan(-03,00,0),"Brasilia, Buenos Aires, Cayenne, Fortaleza, Greenland, Montevideo, Salvador"},
          {new TimeSpan(-02,00,0),"Coordinated Universal Time-02, Mid-Atlantic - Old"},
          {new TimeSpan(-01,00,0),"Azores, Cabo Verde Is."},
          {new TimeSpan(0,00,0),"Casablanca, Coordinated Universal Time, Dublin, Edinburgh, Lisbon, London, Monrovia, Reykjavik"},
          {new TimeSpan(01,00,0),"Amsterdam, Berlin, Bern, Rome, Stockholm, Vienna, Belgrade, Bratislava, Budapest, Ljubljana, Prague, Brussels, Copenhagen, Madrid, Paris, Sarajevo, Skopje, Warsaw, Zagreb, West Central Africa, Windhoek"},
          {new TimeSpan(02,00,0),"Amman, Athens, Bucharest, Beirut, Cairo, Damascus, E. Europe, Harare, Pretoria, Helsinki, Kyiv, Riga, Sofia, Tallinn, Vilnius, Istanbul, Jerusalem, Kaliningrad (RTZ 1), Tripoli"},
          {new TimeSpan(03,00,0),"Baghdad, Kuwait, Riyadh, Minsk, Moscow, St. Petersburg, Volgograd (RTZ 2), Nairobi"},
          {new TimeSpan(03,30,0),"Tehran"},
          {new TimeSpan(04,00,0),"Abu Dhabi, Muscat, Baku, Izhevsk, Samara (RTZ 3), Port Louis, Tbilisi, Yerevan"},
          {new TimeSpan(04,30,0),"Kabul"},
          {new TimeSpan(05,00,0),"Ashgabat, Tashkent, Ekaterinburg (RTZ 4), Islamabad, Karachi"},
          {new TimeSpan(05,30,0),"Chennai, Kolkata, Mumbai, New Delhi, Sri Jayawardenepura"},
          {new TimeSpan(05,45,0),"Kathmandu"},
          {new TimeSpan(06,00,0),"Astana, Dhaka, Novosibirsk (RTZ 5)"},
          {new TimeSpan(06,30,0),"Yangon (Rangoon)"},
          {new TimeSpan(07,00,0),"Bangkok, Hanoi, Jakarta, Krasnoyarsk (RTZ 6)"},
          {new TimeSpan(08,00,0),"Beijing, Chongqing, Hong Kong, Urumqi, Irkutsk (RTZ 7), Kuala Lumpur, Singapore, Perth, Taipei, Ulaanbaatar"},
          {new TimeSpan(09,00,0),"Osaka, Sapporo, Tokyo, Seoul, Yakutsk (RTZ 8)"},
          {new TimeSpan(09,30,0),"Adelaide, Darwin"},
          {new TimeSpan(10,00,0),"Brisbane, Canberra, Melbourne, Sydney, Guam, Port Moresby, Hobart, Magadan, Vladivostok, Magadan (RTZ 9)"},
          {new TimeSpan(11,00,0),"Chokurdakh (RTZ 10), Solomon Is., New Caledonia"},
          {new TimeSpan(12,00,0),"Anadyr, Petropavlovsk-Kamchatsky (RTZ 11), Auckland, Wellington, Coordinated Universal Time+12, Fiji, Petropavlovsk-Kamchatsky - Old"},
          {new TimeSpan(13,00,0),"Nuku'alofa, Samoa"},
          {new TimeSpan(14,00,0),"Kiritimati Island"},
        };


        /// <summary>
        /// Returns the static dictionary itself, so a caller that changes it changes every later
        /// lookup.
        /// </summary>
        public static Dictionary<TimeSpan, string> GetTimeZones()
        {
            return TimeZones;
        }

        public static string GetTimeZoneCities(TimeSpan offset)
        {
            // The indexer throws KeyNotFoundException for an offset not in the table. There is no
            // fallback text.
            return TimeZones[offset];
        }
        /// <summary>
        /// 폴란드 서버에서는 TimeZone을 얻어오지 못한다 Win32
        /// </summary>
        public static string GetTimeZoneCities(string timeZoneId)
        {
            // FindSystemTimeZoneById throws for an unknown id. Only the zone's base offset is
            // used, so daylight saving is ignored and a +01:00 zone returns the +01:00 cities even
            // in summer.
            return GetTimeZoneCities(
                   TimeZoneInfo.FindSystemTimeZoneById(timeZoneId)
                   .BaseUtcOffset);
        }

        /// <summary>
        /// This offset-to-id cache is null until the first GetTimeZoneId call builds it.
        /// </summary>
        static Dictionary<TimeSpan, string> TimeZoneIds = null;
        public static string GetTimeZoneId(TimeSpan offset)
        {
            try
            {
                if (TimeZoneIds == null)
                {
                    // The table is filled in a local and published in one assignment. When several
                    // system zones share a base offset, the last one enumerated wins, so the
                    // returned id is one zone among those with that offset.
                    var ids = new Dictionary<TimeSpan, string>();
                    foreach (TimeZoneInfo oTimeZoneInfo in TimeZoneInfo.GetSystemTimeZones())
                    {
                        ids[oTimeZoneInfo.BaseUtcOffset] = oTimeZoneInfo.Id;
                    }
                    TimeZoneIds = ids;
                }
                // An offset with no system zone throws KeyNotFoundException, which the catch below
                // handles.
                return TimeZoneIds[offset];
            }
            catch(Exception ex)
            {
                // Logs the failure with the cached entry count, rebuilds the table from the
                // current system zones, and retries once. If the offset is still missing,
                // rebuilt[offset] throws to the caller.
                Logging.LogHelper.ExceptionLog_NoUserNo(ex, "TimeZoneIds ->" + TimeZoneIds.Count.ToString());

                var rebuilt = new Dictionary<TimeSpan, string>();
                foreach (TimeZoneInfo oTimeZoneInfo in TimeZoneInfo.GetSystemTimeZones())
                {
                    rebuilt[oTimeZoneInfo.BaseUtcOffset] = oTimeZoneInfo.Id;
                }
                TimeZoneIds = rebuilt;
                return rebuilt[offset];

            }
        }
        /// <summary>
        /// 폴란드 서버에서는 TimeZone을 얻어오지 못한다 Win32
        /// </summary>
        public static TimeSpan GetTimeZoneOffset(string timeZoneId)
        {
            // Returns the base offset only, ignoring daylight saving. An unknown id throws from
            // FindSystemTimeZoneById.
            return TimeZoneInfo.FindSystemTimeZoneById(timeZoneId).BaseUtcOffset;
        }
    }
}
