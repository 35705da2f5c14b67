// Stand-in for the CrewDDS relay (TCP, 127.0.0.1:1118), which passes PC pop-ups and mobile pushes to
// connected clients and answers presence queries. It reads the frames NotificationBiz builds,
// "#<length>#pc=<receivers>/<UTF-16 body>", "#<length>#mobile=<receivers>/<UTF-16 body>" and
// "#<length>#idstatus=<ids>", and answers one CRLF-ended line:
//   pc        "OK<code>,<receiver count>"        code 1 when there are receivers and a body, and a body
//                                                that starts with '[' is a JSON array; else 0
//   mobile    "OK,<code>,<receiver count>"       code 1 when every receiver has a GCM_/FCM_ prefix and
//                                                the body is JSON, or, for APNS_<app>, when the body is
//                                                "<64 hex token>/<JSON>"; else 0
//   idstatus  "OK1,<id>,P,<pop-ups delivered>/..." for ids that got a PC pop-up here, "<id>,not found,X"
//                                                for the others; "OK0" when no id is asked.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace ServiceStandIn
{
    public static class CrewDdsRelay
    {
        private static readonly ConcurrentDictionary<string, int> delivered = new ConcurrentDictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        public static async Task Run(int port)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => Serve(client));
            }
        }

        private static async Task Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    NetworkStream stream = client.GetStream();
                    string prefix = await ReadPrefix(stream);
                    if (prefix == null)
                        return;
                    byte[] frame = await Wire.ReadExactly(stream, int.Parse(prefix));
                    string answer = Answer(frame);
                    byte[] bytes = Encoding.ASCII.GetBytes(answer + "\r\n");
                    await stream.WriteAsync(bytes, 0, bytes.Length);
                }
                catch (Exception ex)
                {
                    Received.Add("CrewDDS", "unreadable frame", ex.Message);
                }
            }
        }

        /// <summary>
        /// Reads "#<digits>#" and gives the digits.
        /// </summary>
        private static async Task<string> ReadPrefix(NetworkStream stream)
        {
            StringBuilder digits = new StringBuilder();
            byte[] one = new byte[1];
            if (await stream.ReadAsync(one, 0, 1) == 0)
                return null;
            if (one[0] != '#')
                throw new FormatException("frame does not start with '#'");
            while (true)
            {
                if (await stream.ReadAsync(one, 0, 1) == 0)
                    throw new FormatException("frame ends inside its length");
                if (one[0] == '#')
                    return digits.ToString();
                if (!char.IsDigit((char)one[0]) || digits.Length > 9)
                    throw new FormatException("length is not a number");
                digits.Append((char)one[0]);
            }
        }

        private static string Answer(byte[] frame)
        {
            int slash = Array.IndexOf(frame, (byte)'/');
            string head = Encoding.ASCII.GetString(frame, 0, slash < 0 ? frame.Length : slash);
            if (head.StartsWith("idstatus="))
            {
                string answer = IdStatus(head.Substring("idstatus=".Length));
                Received.Add("CrewDDS", head, answer);
                return answer;
            }
            if (slash < 0)
            {
                Received.Add("CrewDDS", head, "FAIL");
                return "FAIL";
            }
            string body = Encoding.Unicode.GetString(frame, slash + 1, frame.Length - slash - 1);
            string[] receivers = head.Substring(head.IndexOf('=') + 1).Split(',', StringSplitOptions.RemoveEmptyEntries);
            string result;
            if (head.StartsWith("pc="))
            {
                bool ok = receivers.Length > 0 && body.Length > 0 && (!body.StartsWith("[") || Wire.IsJson(body));
                if (ok)
                    foreach (string receiver in receivers.Where(r => !r.EndsWith("*")))
                        delivered.AddOrUpdate(receiver, 1, (key, count) => count + 1);
                result = string.Format("OK{0},{1}", ok ? 1 : 0, receivers.Length);
            }
            else if (head.StartsWith("mobile="))
            {
                result = string.Format("OK,{0},{1}", MobileAccepted(receivers, body) ? 1 : 0, receivers.Length);
            }
            else
            {
                result = "FAIL";
            }
            Received.Add("CrewDDS", head + "/" + body, result);
            return result;
        }

        private static bool MobileAccepted(string[] receivers, string body)
        {
            if (receivers.Length == 1 && receivers[0].StartsWith("APNS_"))
            {
                int slash = body.IndexOf('/');
                return slash > 0 && Wire.IsApnsToken(body.Substring(0, slash)) && Wire.IsJson(body.Substring(slash + 1));
            }
            return receivers.Length > 0
                && receivers.All(r => (r.StartsWith("GCM_") || r.StartsWith("FCM_")) && r.Length > 4)
                && Wire.IsJson(body);
        }

        private static string IdStatus(string query)
        {
            string[] ids = query.Split(',', StringSplitOptions.RemoveEmptyEntries);
            if (ids.Length == 0)
                return "OK0";
            List<string> blocks = new List<string>();
            foreach (string id in ids)
            {
                if (delivered.TryGetValue(id, out int count))
                    blocks.Add(string.Format("{0},P,{1}", id, count));
                else
                    blocks.Add(string.Format("{0},not found,X", id));
            }
            return "OK1," + string.Join("/", blocks);
        }
    }

    /// <summary>
    /// Reading and checking helpers shared by the TCP stand-ins.
    /// </summary>
    public static class Wire
    {
        public static async Task<byte[]> ReadExactly(NetworkStream stream, int length)
        {
            if (length < 0 || length > 4 * 1024 * 1024)
                throw new FormatException("length out of range: " + length);
            byte[] buffer = new byte[length];
            int read = 0;
            while (read < length)
            {
                int n = await stream.ReadAsync(buffer, read, length - read);
                if (n == 0)
                    throw new FormatException(string.Format("frame ends after {0} of {1} bytes", read, length));
                read += n;
            }
            return buffer;
        }

        public static bool IsJson(string text)
        {
            try
            {
                using (JsonDocument.Parse(text))
                    return true;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        public static bool IsApnsToken(string token)
        {
            return token != null && token.Length == 64 && token.All(Uri.IsHexDigit);
        }
    }
}
