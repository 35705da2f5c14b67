// Stand-in for CorePush.Apple's ApnSender (no package is served here). Apple's push service is not
// rebuilt: the sender checks the settings, device token and payload it gets and answers success or
// the reason Apple gives for such input, without reaching any server.
using System;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace CorePush.Apple
{
    public enum ApnServerType
    {
        Development,
        Production
    }

    public class ApnSettings
    {
        public string AppBundleIdentifier { get; set; }
        public string P8PrivateKey { get; set; }
        public string P8PrivateKeyId { get; set; }
        public string TeamId { get; set; }
        public ApnServerType ServerType { get; set; }
    }

    public class ApnsError
    {
        public string Reason { get; set; }
    }

    public class ApnsResponse
    {
        public bool IsSuccess { get; set; }
        public ApnsError Error { get; set; }
    }

    public class ApnSender
    {
        private readonly ApnSettings settings;

        /// <summary>
        /// The HttpClient and ServerType go unused, and SendAsync only checks its input locally,
        /// unlike CorePush, which sends the notification to Apple's development or production
        /// server over that client and reports Apple's reply.
        /// </summary>
        public ApnSender(ApnSettings settings, HttpClient http)
        {
            this.settings = settings ?? throw new ArgumentNullException(nameof(settings));
        }

        public Task<ApnsResponse> SendAsync(object notification, string deviceToken)
        {
            return Task.FromResult(Check(notification, deviceToken));
        }

        private ApnsResponse Check(object notification, string deviceToken)
        {
            if (string.IsNullOrWhiteSpace(settings.AppBundleIdentifier) || settings.AppBundleIdentifier.StartsWith("<"))
                return Fail("MissingTopic");
            if (string.IsNullOrWhiteSpace(deviceToken) || deviceToken.Length != 64 || !deviceToken.All(Uri.IsHexDigit))
                return Fail("BadDeviceToken");
            string payload = notification as string ?? JsonSerializer.Serialize(notification);
            if (string.IsNullOrWhiteSpace(payload))
                return Fail("PayloadEmpty");
            if (payload.Length > 4096)
                return Fail("PayloadTooLarge");
            try
            {
                using (JsonDocument document = JsonDocument.Parse(payload))
                {
                    if (document.RootElement.ValueKind != JsonValueKind.Object || !document.RootElement.TryGetProperty("aps", out _))
                        return Fail("PayloadEmpty");
                }
            }
            catch (JsonException)
            {
                return Fail("BadPayload");
            }
            return new ApnsResponse { IsSuccess = true };
        }

        private static ApnsResponse Fail(string reason)
        {
            return new ApnsResponse { IsSuccess = false, Error = new ApnsError { Reason = reason } };
        }
    }
}
