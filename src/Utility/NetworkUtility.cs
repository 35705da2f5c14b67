/*
 * Validates dotted IPv4 text and turns a stored host value into an IP string. When the part of
 * host:port before the colon is IPv4, that part is returned directly; otherwise the name is
 * resolved through DNS.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;

namespace WelmeVex.Platform.Utility
{
    public class NetworkUtility
    {
        public static bool IsIPAddress(string chkText)
        {
            bool bReturn = false;
            try
            {
                // Each of the four octets must be 0 to 255 with up to three digits, so an octet
                // written 010 passes and 256 does not. Null input throws inside the try, is
                // logged, and gives false.
                Regex regIP = new Regex(@"^(?:(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(?:25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$");
                bReturn = regIP.IsMatch(chkText);
            }
            catch(Exception ex)
            {
                Logging.LogHelper.ExceptionLog(ex.ToString(), "NetworkUtility");
            }

            return bReturn;
        }

        public static string GetServerIP(string hostName)
        {
            string SERVER_IP = "";

            try
            {
                // IP:Port가 DB에 저장되어 있으면 IP만 쏙 뽑아서 사용
                if(hostName.Contains(":")==true)
                {
                    // For host text a.b.c.d:port this yields a.b.c.d. If the part before the colon
                    // is not IPv4, the whole hostName, port included, goes to DNS.
                    string IP = hostName.Substring(0, hostName.IndexOf(":"));
                    if (IsIPAddress(IP) == true)
                        return IP;
                }

                // Stops at the first IPv4 address. With none, the last address listed is returned;
                // with no addresses the result stays empty; and any resolution error returns
                // empty.
                foreach (IPAddress ip in Dns.GetHostAddressesAsync(hostName).Result)
                {
                    SERVER_IP = ip.ToString();

                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                        break;
                }
            }
            catch (Exception)
            {
                return "";
            }

            return SERVER_IP;
        }
    }
}
