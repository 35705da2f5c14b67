// Stand-in for the Mailplug mail service API that MailplugNotificationApi calls: form posts to
// /mail_api/set (type group, member, mail_cnt, mail_list) and /mail_api/token_sso, each with api_key,
// host_domain and a JSON "data" field, and the SSO link GET /lw_api/token_sso/<code>. A webhook
// address, POST /mailplug/webhook/<user id>, takes a JSON mail event into that user's mailbox, which
// mail_cnt counts and mail_list lists. Every answer is JSON with "msg" success or fail.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace ServiceStandIn
{
    public static class Mailplug
    {
        private static readonly ConcurrentDictionary<string, List<JsonNode>> mailboxes = new ConcurrentDictionary<string, List<JsonNode>>();
        private static readonly ConcurrentDictionary<string, string> ssoTokens = new ConcurrentDictionary<string, string>();
        private static readonly ConcurrentDictionary<string, int> synced = new ConcurrentDictionary<string, int>();

        public static async Task Set(HttpContext context)
        {
            IFormCollection form = await context.Request.ReadFormAsync();
            string type = form["type"].ToString();
            JsonObject answer = Check(form, out JsonNode data);
            if (answer == null)
            {
                string user = (data as JsonObject)?["lw_user_id"]?.ToString() ?? "";
                if ((type == "group" || type == "member") && data is JsonArray records)
                {
                    synced[form["host_domain"] + "/" + type] = records.Count;
                    answer = new JsonObject { ["msg"] = "success", ["type"] = type, ["count"] = records.Count };
                }
                else if (type == "mail_cnt" && user != "")
                {
                    answer = new JsonObject { ["msg"] = "success", ["mail_cnt"] = Mailbox(user).Count };
                }
                else if (type == "mail_list" && user != "")
                {
                    int limit = (int?)data["limit"] ?? 10;
                    List<JsonNode> mails = Mailbox(user);
                    JsonArray list = new JsonArray();
                    lock (mails)
                        foreach (JsonNode mail in mails.AsEnumerable().Reverse().Take(limit))
                            list.Add(mail.DeepClone());
                    answer = new JsonObject { ["msg"] = "success", ["flags"] = data["flags"]?.ToString(), ["total"] = mails.Count, ["list"] = list };
                }
                else
                {
                    answer = Fail("unknown type or data: " + type);
                }
            }
            await Reply(context, "Mailplug", Describe(form), answer);
        }

        public static async Task TokenSso(HttpContext context)
        {
            IFormCollection form = await context.Request.ReadFormAsync();
            JsonObject answer = Check(form, out JsonNode data);
            if (answer == null)
            {
                string user = data?["lw_user_id"]?.ToString() ?? "";
                string code = data?["lw_unique_code"]?.ToString() ?? "";
                if (user == "" || code == "")
                {
                    answer = Fail("lw_user_id and lw_unique_code are needed");
                }
                else
                {
                    ssoTokens[code] = user;
                    answer = new JsonObject { ["msg"] = "success", ["lw_user_id"] = user };
                }
            }
            await Reply(context, "Mailplug", Describe(form), answer);
        }

        public static async Task SsoLink(HttpContext context, string code)
        {
            bool known = ssoTokens.TryRemove(code, out string user);
            context.Response.StatusCode = known ? 200 : 404;
            string text = known ? "signed in as " + user : "unknown token";
            Received.Add("Mailplug", "GET /lw_api/token_sso/" + code + context.Request.QueryString, text);
            await context.Response.WriteAsync(text);
        }

        public static async Task Webhook(HttpContext context, string user)
        {
            string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
            JsonNode mail;
            try
            {
                mail = JsonNode.Parse(body);
            }
            catch (JsonException)
            {
                mail = null;
            }
            if (mail == null)
            {
                context.Response.StatusCode = 400;
                Received.Add("MailplugWebhook", user + " " + body, "400");
                return;
            }
            List<JsonNode> mails = Mailbox(user);
            int count;
            lock (mails)
            {
                mails.Add(mail);
                count = mails.Count;
            }
            await Reply(context, "MailplugWebhook", user + " " + body, new JsonObject { ["msg"] = "success", ["mail_cnt"] = count });
        }

        private static List<JsonNode> Mailbox(string user)
        {
            return mailboxes.GetOrAdd(user, key => new List<JsonNode>());
        }

        /// <summary>
        /// Gives the fail answer for a missing api_key, host_domain or unreadable data, else null.
        /// </summary>
        private static JsonObject Check(IFormCollection form, out JsonNode data)
        {
            data = null;
            if (string.IsNullOrEmpty(form["api_key"]))
                return Fail("api_key is needed");
            if (string.IsNullOrEmpty(form["host_domain"]))
                return Fail("host_domain is needed");
            try
            {
                data = JsonNode.Parse(form["data"].ToString());
            }
            catch (JsonException)
            {
                return Fail("data is not JSON");
            }
            return data == null ? Fail("data is needed") : null;
        }

        private static JsonObject Fail(string error)
        {
            return new JsonObject { ["msg"] = "fail", ["error"] = error };
        }

        private static string Describe(IFormCollection form)
        {
            return string.Join("&", form.Where(f => f.Key != "api_key").Select(f => f.Key + "=" + f.Value))
                + (string.IsNullOrEmpty(form["api_key"]) ? "" : "&api_key=(given)");
        }

        internal static async Task Reply(HttpContext context, string service, string request, JsonObject answer)
        {
            string text = answer.ToJsonString(new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping });
            Received.Add(service, request, text);
            context.Response.ContentType = "application/json; charset=utf-8";
            await context.Response.WriteAsync(text);
        }
    }
}
