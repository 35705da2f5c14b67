/*
 * Gathers in one flat class the fields that mobile API posts can carry. These range from user id,
 * password and password-change values to session, device and OS details, language and time-zone
 * offset, department query values, location and check-time data, and mobile module selection.
 */
namespace WelmeVex.Platform.Common.DataModel
{
    public class HttpMobilePostApiJsonCommon
    {
        public int UserNo { get; set; }
        public string UserID { get; set; }
        /// <summary>
        /// The three password properties are plain strings, so whatever the client posts is held as
        /// given.
        /// </summary>
        public string PassWord { get; set; }
        public string OriginalPassword { get; set; }
        public string NewPassword { get; set; }
        public string MobileOSVersion { get; set; }
        public string LanguageCode { get; set; }
        public int TimeZoneOffset { get; set; }
        public string CompanyDomain { get; set; }
        public string SessionId { get; set; }
        public string DeviceID { get; set; }
        public string OsVersion { get; set; }
        public string NotificationOptions { get; set; }
        public System.DateTime Moddate { get; set; }
        public int DepartNo { get; set; }
        public int ParentNo { get; set; }
        public string Name { get; set; }
        public bool Enabled { get; set; }
        public bool AlsoDisabled { get; set; }
        public string ProjectCode { get; set; }
        /// <summary>
        /// Latitude and Longitude arrive as doubles. CheckTime and Distance arrive as strings and
        /// must be parsed by whoever reads them.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string CheckTime { get; set; }
        public string Distance { get; set; }
        public string EnterOrExit { get; set; }
        //0 : Main, 1: Edoc, 2: Sns
        public string MobileType { get; set; }
        public string MobileModuleName { get; set; }

        public string MobileDeviceId { get; set; }
        public string MobileDeviceName { get; set; }
        public string MobileUUID { get; set; }


    }
}
