// Stand-in for Google's legacy push endpoints, FCM (POST /fcm/send) and GCM (POST /gcm/send), which
// NotificationBiz calls with "Authorization: key=<server key>" and a JSON message. Without a key it
// answers 401; with a body that is not JSON, 400. Otherwise it checks each target ("to" or
// "registration_ids"): an empty one fails with MissingRegistration, one with characters a
// registration token never has fails with InvalidRegistration, a repeated one is answered with its
// canonical id. The answer carries success, failure and canonical_ids counted from those results.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace ServiceStandIn
{
    public static class GooglePush
    {
        public static async Task Send(HttpContext context, string service)
        {
            string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
            string authorization = context.Request.Headers["Authorization"].ToString();
            string request = string.Format("Authorization: {0}; Sender: {1}; {2}", authorization, context.Request.Headers["Sender"].ToString(), body);
            if (!authorization.StartsWith("key=") || authorization.Length == 4)
            {
                Received.Add(service, request, "401");
                context.Response.StatusCode = 401;
                await context.Response.WriteAsync("Unauthorized");
                return;
            }
            JsonNode message;
            try
            {
                message = JsonNode.Parse(body);
            }
            catch (JsonException)
            {
                message = null;
            }
            if (!(message is JsonObject))
            {
                Received.Add(service, request, "400");
                context.Response.StatusCode = 400;
                await context.Response.WriteAsync("JSON_PARSING_ERROR");
                return;
            }
            List<string> targets = new List<string>();
            if (message["registration_ids"] is JsonArray ids)
                targets.AddRange(ids.Select(id => id?.ToString() ?? ""));
            else
                targets.Add(message["to"]?.ToString() ?? "");

            JsonArray results = new JsonArray();
            HashSet<string> seen = new HashSet<string>();
            int success = 0, failure = 0, canonical = 0;
            foreach (string target in targets)
            {
                if (target.Length == 0)
                {
                    failure++;
                    results.Add(new JsonObject { ["error"] = "MissingRegistration" });
                }
                else if (!target.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '-' || c == ':' || c == '/'))
                {
                    failure++;
                    results.Add(new JsonObject { ["error"] = "InvalidRegistration" });
                }
                else
                {
                    success++;
                    JsonObject result = new JsonObject { ["message_id"] = "0:" + (uint)(target + body).GetHashCode() };
                    if (!seen.Add(target))
                    {
                        canonical++;
                        result["registration_id"] = target;
                    }
                    results.Add(result);
                }
            }
            JsonObject answer = new JsonObject
            {
                ["multicast_id"] = (uint)body.GetHashCode(),
                ["success"] = success,
                ["failure"] = failure,
                ["canonical_ids"] = canonical,
                ["results"] = results
            };
            string text = answer.ToJsonString();
            Received.Add(service, request, text);
            context.Response.ContentType = "application/json";
            await context.Response.WriteAsync(text);
        }
    }
}
