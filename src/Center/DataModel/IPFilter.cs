/*
 * Holds one client IP rule with an allow flag and a sort position. Values are set only by a
 * constructor and cannot change afterwards.
 */
namespace WelmeVex.Platform.Center.DataModel
{
    public class IPFilter
    {
        public int FilterNo { get; private set; }
        public string ClientIP { get; private set; }
        public bool Allow { get; private set; }
        public int SortNo { get; private set; }

        public IPFilter(int filterNo, string clientIP, bool allow, int sortNo)
        {
            FilterNo = filterNo; ClientIP = clientIP; Allow = allow; SortNo = sortNo;
        }
        /// <summary>
        /// SortNo is not set here, so it reads 0.
        /// </summary>
        public IPFilter(int filterNo, string clientIP, bool allow)
        {
            FilterNo = filterNo; ClientIP = clientIP; Allow = allow;
        }
        /// <summary>
        /// Neither FilterNo nor SortNo is set, so both read 0.
        /// </summary>
        public IPFilter(string clientIP, bool allow)
        {
            ClientIP = clientIP; Allow = allow;
        }
    }
}
