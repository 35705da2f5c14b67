// Stand-in for the TORLAVEL messenger's notice-push API that TORLAVELNotificationApi calls: a form
// post of newsSeq (the room), sawonNo (the receiver) and msg. It answers 200 with the room, the
// receiver and the number of lines of the message, or 400 naming the first missing field.
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace ServiceStandIn
{
    public static class Torlavel
    {
        public static async Task Messages(HttpContext context)
        {
            IFormCollection form = await context.Request.ReadFormAsync();
            string request = string.Join("&", form.Select(f => f.Key + "=" + f.Value));
            string missing = new[] { "newsSeq", "sawonNo", "msg" }.FirstOrDefault(name => string.IsNullOrWhiteSpace(form[name]));
            if (missing != null)
            {
                context.Response.StatusCode = 400;
                await Mailplug.Reply(context, "TORLAVEL", request, new JsonObject { ["result"] = "fail", ["reason"] = missing + " is needed" });
                return;
            }
            string msg = form["msg"].ToString();
            await Mailplug.Reply(context, "TORLAVEL", request, new JsonObject
            {
                ["result"] = "success",
                ["newsSeq"] = form["newsSeq"].ToString(),
                ["sawonNo"] = form["sawonNo"].ToString(),
                ["lines"] = msg.Split('\n').Length
            });
        }
    }
}
