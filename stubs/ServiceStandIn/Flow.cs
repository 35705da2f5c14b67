// Stand-in for the Flow messenger API that FlowNotificationApi calls: POST /flow/api with the JSON
// {"JSONData":{"API_KEY":<api name>,"CNTS_CRTC_KEY":<certification key>,"REQ_DATA":{...}}}. It
// answers {"COMMON_HEAD":{"ERROR_CD","MESSAGE","ERROR"},"RESP_DATA":{...}}: FLOW_DVSN_API and
// FLOW_EMPL_API count the DVSN_REC / EMPL_REC records of a USE_INTT_ID, FLOW_BOT_NOTI_API needs BOT_ID,
// RCVR_USER_ID and CNTN; a missing key, an unknown API or missing fields give ERROR true.
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace ServiceStandIn
{
    public static class Flow
    {
        public static async Task Api(HttpContext context)
        {
            string body = await new StreamReader(context.Request.Body).ReadToEndAsync();
            JsonNode request;
            try
            {
                request = JsonNode.Parse(body);
            }
            catch (JsonException)
            {
                request = null;
            }
            JsonNode jsonData = request?["JSONData"];
            string api = jsonData?["API_KEY"]?.ToString() ?? "";
            string key = jsonData?["CNTS_CRTC_KEY"]?.ToString() ?? "";
            JsonNode data = jsonData?["REQ_DATA"];
            JsonObject answer;
            if (jsonData == null)
                answer = Head("9000", "JSONData is needed");
            else if (key == "")
                answer = Head("9001", "CNTS_CRTC_KEY is needed");
            else if (api == "FLOW_DVSN_API" || api == "FLOW_EMPL_API")
            {
                string records = api == "FLOW_DVSN_API" ? "DVSN_REC" : "EMPL_REC";
                if (string.IsNullOrEmpty(data?["USE_INTT_ID"]?.ToString()) || !(data?[records] is JsonArray list))
                    answer = Head("9003", "USE_INTT_ID and " + records + " are needed");
                else
                {
                    answer = Head("0000", "");
                    answer["RESP_DATA"] = new JsonObject { ["USE_INTT_ID"] = data["USE_INTT_ID"].ToString(), ["REC_CNT"] = list.Count };
                }
            }
            else if (api == "FLOW_BOT_NOTI_API")
            {
                if (string.IsNullOrEmpty(data?["BOT_ID"]?.ToString()) || string.IsNullOrEmpty(data?["RCVR_USER_ID"]?.ToString()) || string.IsNullOrEmpty(data?["CNTN"]?.ToString()))
                    answer = Head("9003", "BOT_ID, RCVR_USER_ID and CNTN are needed");
                else
                {
                    answer = Head("0000", "");
                    answer["RESP_DATA"] = new JsonObject { ["RCVR_USER_ID"] = data["RCVR_USER_ID"].ToString(), ["CNTN_LEN"] = data["CNTN"].ToString().Length };
                }
            }
            else
                answer = Head("9002", "unknown API_KEY: " + api);
            await Mailplug.Reply(context, "Flow", body, answer);
        }

        private static JsonObject Head(string code, string message)
        {
            return new JsonObject
            {
                ["COMMON_HEAD"] = new JsonObject { ["ERROR_CD"] = code, ["MESSAGE"] = message, ["ERROR"] = code != "0000" }
            };
        }
    }
}
