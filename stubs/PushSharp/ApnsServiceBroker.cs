// Stand-in for PushSharp's Apple broker (no package is served here). Apple's binary gateway is not
// rebuilt: the configuration checks that the certificate file is there, and the broker checks each
// queued device token and payload and raises the success or failure event that Apple's answer to
// such input would raise, without reaching any server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PushSharp.Common
{
    public class ServiceBrokerConfiguration
    {
        public bool AutoScaleChannels { get; set; } = true;
    }
}

namespace PushSharp.Apple
{
    public class ApnsConfiguration
    {
        public enum ApnsServerEnvironment
        {
            Sandbox,
            Production
        }

        public ApnsServerEnvironment ServerEnvironment { get; private set; }
        public int MaxConnectionAttempts { get; set; }
        public TimeSpan InternalBatchingWaitPeriod { get; set; }
        public TimeSpan KeepAlivePeriod { get; set; }
        public int MillisecondsToWaitBeforeMessageDeclaredSuccess { get; set; }

        /// <summary>
        /// The password is ignored and the file is only checked for existence, unlike PushSharp,
        /// which loads it as an X509 certificate with that password and fails on a bad one.
        /// </summary>
        public ApnsConfiguration(ApnsServerEnvironment serverEnvironment, string certificateFile, string certificateFilePwd)
        {
            if (!File.Exists(certificateFile))
                throw new FileNotFoundException("Certificate file not found", certificateFile);
            ServerEnvironment = serverEnvironment;
        }
    }

    public class ApnsNotification
    {
        public string DeviceToken { get; set; }
        public JObject Payload { get; set; }
        public int Identifier { get; set; }
    }

    public enum ApnsNotificationErrorStatusCode
    {
        NoErrors = 0,
        MissingDeviceToken = 2,
        MissingPayload = 4,
        InvalidTokenSize = 5,
        InvalidPayloadSize = 7,
        InvalidToken = 8
    }

    public class ApnsNotificationException : Exception
    {
        public ApnsNotification Notification { get; private set; }
        public ApnsNotificationErrorStatusCode ErrorStatusCode { get; private set; }

        public ApnsNotificationException(ApnsNotificationErrorStatusCode errorStatusCode, ApnsNotification notification)
            : base("Apns notification error: '" + errorStatusCode + "'", new Exception(errorStatusCode.ToString()))
        {
            Notification = notification;
            ErrorStatusCode = errorStatusCode;
        }
    }

    public delegate void NotificationFailureDelegate(ApnsNotification notification, AggregateException exception);
    public delegate void NotificationSuccessDelegate(ApnsNotification notification);

    public class ApnsServiceBroker
    {
        private readonly List<ApnsNotification> queue = new List<ApnsNotification>();
        private int nextIdentifier = 1;
        private bool started;

        public event NotificationFailureDelegate OnNotificationFailed;
        public event NotificationSuccessDelegate OnNotificationSucceeded;

        public ApnsServiceBroker(ApnsConfiguration configuration)
        {
            if (configuration == null)
                throw new ArgumentNullException(nameof(configuration));
        }

        public void Start()
        {
            started = true;
        }

        public void QueueNotification(ApnsNotification notification)
        {
            if (!started)
                throw new InvalidOperationException("Broker is not started");
            notification.Identifier = nextIdentifier++;
            queue.Add(notification);
        }

        /// <summary>
        /// Sends what is queued, raising one event for each notification.
        /// </summary>
        public void Stop(bool immediately = false)
        {
            // Every queued notification is checked and its event raised here, synchronously, even
            // when immediately is true, unlike PushSharp, where an immediate stop does not wait
            // for the queue to drain and events come as Apple's gateway answers.
            foreach (ApnsNotification notification in queue)
            {
                ApnsNotificationErrorStatusCode status = Check(notification);
                if (status == ApnsNotificationErrorStatusCode.NoErrors)
                    OnNotificationSucceeded?.Invoke(notification);
                else
                    OnNotificationFailed?.Invoke(notification, new AggregateException(new ApnsNotificationException(status, notification)));
            }
            queue.Clear();
            started = false;
        }

        private static ApnsNotificationErrorStatusCode Check(ApnsNotification notification)
        {
            if (string.IsNullOrEmpty(notification.DeviceToken))
                return ApnsNotificationErrorStatusCode.MissingDeviceToken;
            if (notification.DeviceToken.Length != 64)
                return ApnsNotificationErrorStatusCode.InvalidTokenSize;
            if (!notification.DeviceToken.All(Uri.IsHexDigit))
                return ApnsNotificationErrorStatusCode.InvalidToken;
            if (notification.Payload == null || notification.Payload["aps"] == null)
                return ApnsNotificationErrorStatusCode.MissingPayload;
            if (Encoding.UTF8.GetByteCount(notification.Payload.ToString(Newtonsoft.Json.Formatting.None)) > 2048)
                return ApnsNotificationErrorStatusCode.InvalidPayloadSize;
            return ApnsNotificationErrorStatusCode.NoErrors;
        }
    }
}
