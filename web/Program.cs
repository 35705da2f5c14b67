using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.Extensions.DependencyInjection;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Mvc;
using WelmeVex.Platform.Data_WelmeVex;

// SqlHelper turns this on at its first PostgreSQL command; Dapper calls can come before that.
AppContext.SetSwitch("Npgsql.EnableStoredProcedureCompatMode", true);

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllersWithViews(options =>
{
    // Every view result hands out the anti-forgery tokens; every upload is checked by extension.
    options.Filters.Add<CCAntiForgeryTokenFilter>();
    options.Filters.Add<GlobalFileUploadFilter>();
});
builder.Services.AddHttpContextAccessor();
builder.Services.AddSingleton<IBackgroundTaskQueue, BackgroundTaskQueue>();
builder.Services.AddHostedService<QueuedHostedService>();

var app = builder.Build();

HttpContextHelper.Configure(app.Services.GetRequiredService<IHttpContextAccessor>());
ViewEngineHelper.Configure(app.Services.GetRequiredService<ICompositeViewEngine>());
CCConfigurationBuilder.Configure(app, app.Services.GetRequiredService<IHostingEnvironment>());
// The quick functions of the example application (ApplicationNo 1), from UI/Main/Resource/QuickFunctions.xml.
QuickFunctionHelper.Load(1, "Main");

// Closes the connections of every SqlHelper and SqlHelper_WelmeVex that the request left open.
app.Use(async (context, next) =>
{
    try
    {
        await next();
    }
    finally
    {
        if (context.Items["_welmevex_platform_sql_helper_list_"] is List<SqlHelper> sqlHelpers)
        {
            foreach (SqlHelper sqlHelper in sqlHelpers)
            {
                sqlHelper.CloseConnection_EndRequest();
            }
        }
        if (context.Items["_welmevex_platform_sql_helper_welmevex_list_"] is List<SqlHelper_WelmeVex> sqlHelpers_WelmeVex)
        {
            foreach (SqlHelper_WelmeVex sqlHelper_WelmeVex in sqlHelpers_WelmeVex)
            {
                sqlHelper_WelmeVex.CloseConnection_EndRequest();
            }
        }
    }
});

// ScriptManager writes a page's own scripts to the response ahead of the page, synchronously, and
// closes its writer: pages (under /UI/) go to a buffer that takes that, so the page's headers can
// still be set after it.
app.Use(async (context, next) =>
{
    if (!context.Request.Path.StartsWithSegments("/UI"))
    {
        await next();
        return;
    }

    Stream body = context.Response.Body;
    PageBuffer buffer = new PageBuffer();
    context.Response.Body = buffer;
    try
    {
        await next();
    }
    finally
    {
        context.Response.Body = body;
    }
    buffer.Position = 0;
    await buffer.CopyToAsync(body);
});

app.UseStaticFiles();
app.MapControllers();

app.Run();

public partial class Program { }

/// <summary>
/// The response buffer of a page: a writer closed on it leaves it open.
/// </summary>
class PageBuffer : MemoryStream
{
    protected override void Dispose(bool disposing)
    {
    }
}
