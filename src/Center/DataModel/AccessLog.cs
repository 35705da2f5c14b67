/*
 * Holds one access record: a 64-bit log number, the user's number and name, the client IP, the
 * access time and the application number.
 */
using System;

namespace WelmeVex.Platform.Center.DataModel
{
    public class AccessLog
    {
        public Int64 LogNo { get; set; }
        public int UserNo { get; set; }
        public string UserName { get; set; }
        public string ClientIP { get; set; }
        public DateTime AccessDate { get; set; }
        public int ApplicationNo { get; set; }
    }
}
