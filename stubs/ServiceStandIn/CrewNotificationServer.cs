// Stand-in for the CrewNotification server (TCP), which forwards Android and iOS pushes. It reads
// the frames NotificationBiz builds, every number a 4-byte little-endian int and every text UTF-8:
//   Android  <body length><100><reg-id length><reg-id><project length><project><length><field><body>
//   iOS      <body length><200><token length><token><reg-id length><reg-id><app length><app><body>
// An Android frame is answered "OK" when it has a project (the FCM key) and a JSON body, else
// "FAIL: <reason>"; an iOS frame, which the sender does not wait on, is checked (64-hex token, JSON
// body with "aps") and logged only.
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace ServiceStandIn
{
    public static class CrewNotificationServer
    {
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
                NetworkStream stream = client.GetStream();
                string request = "";
                try
                {
                    byte[] lengthBytes = new byte[4];
                    if (await stream.ReadAsync(lengthBytes, 0, 1) == 0)
                        return; // a connection that sends nothing, such as a port check
                    Array.Copy(await Wire.ReadExactly(stream, 3), 0, lengthBytes, 1, 3);
                    int bodyLength = BitConverter.ToInt32(lengthBytes, 0);
                    int type = await ReadInt(stream);
                    string first = await ReadText(stream);
                    string second = await ReadText(stream);
                    string third = await ReadText(stream);
                    string body = Encoding.UTF8.GetString(await Wire.ReadExactly(stream, bodyLength));
                    if (type == 100)
                    {
                        request = string.Format("android regId={0} project={1} field={2} body={3}", first, second, third, body);
                        string reason = string.IsNullOrEmpty(second) ? "no project key" : !Wire.IsJson(body) ? "body is not JSON" : null;
                        string answer = reason == null ? "OK" : "FAIL: " + reason;
                        Received.Add("CrewNotification", request, answer);
                        byte[] bytes = Encoding.UTF8.GetBytes(answer);
                        await stream.WriteAsync(bytes, 0, bytes.Length);
                    }
                    else if (type == 200)
                    {
                        request = string.Format("ios token={0} regId={1} app={2} body={3}", first, second, third, body);
                        string reason = !Wire.IsApnsToken(first) ? "BadDeviceToken" : !HasAps(body) ? "PayloadEmpty" : "accepted";
                        Received.Add("CrewNotification", request, reason);
                    }
                    else
                    {
                        Received.Add("CrewNotification", "type " + type, "FAIL: unknown type");
                    }
                }
                catch (Exception ex)
                {
                    Received.Add("CrewNotification", request == "" ? "unreadable frame" : request, "FAIL: " + ex.Message);
                    try
                    {
                        byte[] bytes = Encoding.UTF8.GetBytes("FAIL: " + ex.Message);
                        await stream.WriteAsync(bytes, 0, bytes.Length);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private static async Task<int> ReadInt(NetworkStream stream)
        {
            return BitConverter.ToInt32(await Wire.ReadExactly(stream, 4), 0);
        }

        private static async Task<string> ReadText(NetworkStream stream)
        {
            return Encoding.UTF8.GetString(await Wire.ReadExactly(stream, await ReadInt(stream)));
        }

        private static bool HasAps(string body)
        {
            try
            {
                using (JsonDocument document = JsonDocument.Parse(body))
                    return document.RootElement.ValueKind == JsonValueKind.Object && document.RootElement.TryGetProperty("aps", out _);
            }
            catch (JsonException)
            {
                return false;
            }
        }
    }
}
