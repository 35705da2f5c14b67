/*
 * Carries one page of access records together with the total access count, the page count and the
 * current page index.
 */
using System.Collections.Generic;

namespace WelmeVex.Platform.Center.DataModel
{
    public class AccessLogCollection
    {
        public List<AccessLog> AccessLogs { get; set; }
        public int TotalAccessCount { get; set; }
        public int TotalPageCount { get; set; }
        public int CurrentPageIndex { get; set; }
    }
}
