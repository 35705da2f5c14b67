/*
 * Same client IP rule shape as IPFilter, but tied to one application number. Every value is fixed
 * once a constructor has run.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class IPFilterForApplication
    {
        public int FilterNo { get; private set; }
        public int ApplicationNo { get; private set; }
        public string ClientIP { get; private set; }
        public bool Allow { get; private set; }
        public int SortNo { get; private set; }

        public IPFilterForApplication(int filterNo, int applicationNo, string clientIP, bool allow, int sortNo)
        {
            FilterNo = filterNo; ApplicationNo = applicationNo; ClientIP = clientIP; Allow = allow; SortNo = sortNo;
        }
        /// <summary>
        /// SortNo is not set here, so it reads 0.
        /// </summary>
        public IPFilterForApplication(int filterNo, int applicationNo, string clientIP, bool allow)
        {
            FilterNo = filterNo; ApplicationNo = applicationNo; ClientIP = clientIP; Allow = allow;
        }
        /// <summary>
        /// Only the application, IP and allow flag are set; FilterNo and SortNo both stay 0.
        /// </summary>
        public IPFilterForApplication(int applicationNo, string clientIP, bool allow)
        {
            ApplicationNo = applicationNo; ClientIP = clientIP; Allow = allow;
        }
    }
}
