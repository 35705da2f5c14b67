// The stand-in servers' program: on 127.0.0.1 it listens for the CrewDDS relay (TCP 1118, the port
// NotificationBiz connects to), the CrewNotification server (TCP 5182) and, over HTTP on 5180, Google
// FCM/GCM push, the Mailplug, Flow and TORLAVEL APIs, OpenAI chat completions and /echo, a plain web
// page for the platform's HTTP helpers. GET /_received?service=&contains= lists what arrived (also
// written to received.log beside the program). Ports can be changed with --http, --dds and --notification.
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using ServiceStandIn;

var builder = WebApplication.CreateBuilder(args);
int httpPort = builder.Configuration.GetValue("http", 5180);
int ddsPort = builder.Configuration.GetValue("dds", 1118);
int notificationPort = builder.Configuration.GetValue("notification", 5182);
builder.WebHost.ConfigureKestrel(options => options.Listen(IPAddress.Loopback, httpPort));
builder.Logging.SetMinimumLevel(LogLevel.Warning);
var app = builder.Build();

_ = Task.Run(() => CrewDdsRelay.Run(ddsPort));
_ = Task.Run(() => CrewNotificationServer.Run(notificationPort));

app.MapPost("/fcm/send", context => GooglePush.Send(context, "FCM"));
app.MapPost("/gcm/send", context => GooglePush.Send(context, "GCM"));
app.MapPost("/mail_api/set", Mailplug.Set);
app.MapPost("/mail_api/token_sso", Mailplug.TokenSso);
app.MapGet("/lw_api/token_sso/{code}", (HttpContext context, string code) => Mailplug.SsoLink(context, code));
app.MapPost("/mailplug/webhook/{user}", (HttpContext context, string user) => Mailplug.Webhook(context, user));
app.MapPost("/flow/api", Flow.Api);
app.MapPost("/torlavel/messages", Torlavel.Messages);
app.MapPost("/v1/chat/completions", OpenAIChat.Completions);

// A page that answers what it was asked: method, path, query, cookies and, for a post, the body.
app.Map("/echo/{**rest}", async context =>
{
    string body = await new System.IO.StreamReader(context.Request.Body).ReadToEndAsync();
    string text = string.Format("{0} {1}{2} cookie={3} body={4}", context.Request.Method, context.Request.Path, context.Request.QueryString,
                                context.Request.Headers["Cookie"].ToString(), body);
    Received.Add("Echo", text, text);
    context.Response.ContentType = "text/plain; charset=us-ascii";
    await context.Response.WriteAsync(text, Encoding.ASCII);
});

app.MapGet("/_received", (string service, string contains) => Results.Json(Received.Find(service, contains)));

app.Run();
