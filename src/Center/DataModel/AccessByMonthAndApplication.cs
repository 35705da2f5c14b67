/*
 * Holds one application's number, name and access count as a row of per-application access totals.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class AccessByMonthAndApplication
    {
        public int ApplicationNo { get; set; }
        public string ApplicationName { get; set; }
        public int AccessCount { get; set; }
    }
}
