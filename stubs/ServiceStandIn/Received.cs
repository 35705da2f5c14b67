// What the stand-ins received: every request and the answer given, kept in memory for
// GET /_received and appended to received.log beside the program. It replaces nothing; it is how a
// reader or a test sees what reached the outside services.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ServiceStandIn
{
    public class ReceivedItem
    {
        public int No { get; set; }
        public DateTime Time { get; set; }
        public string Service { get; set; }
        public string Request { get; set; }
        public string Answer { get; set; }
    }

    public static class Received
    {
        private static readonly List<ReceivedItem> items = new List<ReceivedItem>();
        private static readonly object lockObject = new object();
        private static readonly string logPath = Path.Combine(AppContext.BaseDirectory, "received.log");

        public static void Add(string service, string request, string answer)
        {
            lock (lockObject)
            {
                ReceivedItem item = new ReceivedItem { No = items.Count + 1, Time = DateTime.Now, Service = service, Request = request, Answer = answer };
                items.Add(item);
                File.AppendAllText(logPath, string.Format("[{0:yyyy-MM-dd HH:mm:ss}] #{1} {2}{3}  request: {4}{3}  answer: {5}{3}",
                    item.Time, item.No, service, Environment.NewLine, request, answer));
            }
        }

        /// <summary>
        /// The items of one service (all when empty) whose request contains the given text.
        /// </summary>
        public static List<ReceivedItem> Find(string service, string contains)
        {
            lock (lockObject)
            {
                return items.Where(item => (string.IsNullOrEmpty(service) || item.Service == service)
                                        && (string.IsNullOrEmpty(contains) || item.Request.Contains(contains, StringComparison.Ordinal)))
                            .ToList();
            }
        }
    }
}
