using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.Extensions.DependencyInjection;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Data;

// SqlHelper turns this on at its first PostgreSQL command; Dapper calls can come before that.
AppContext.SetSwitch("Npgsql.EnableStoredProcedureCompatMode", true);

var builder = WebApplication.CreateBuilder(args);

builder.Services.AddControllersWithViews();
builder.Services.AddHttpContextAccessor();
builder.Services.AddSingleton<IBackgroundTaskQueue, BackgroundTaskQueue>();
builder.Services.AddHostedService<QueuedHostedService>();

var app = builder.Build();

HttpContextHelper.Configure(app.Services.GetRequiredService<IHttpContextAccessor>());
ViewEngineHelper.Configure(app.Services.GetRequiredService<ICompositeViewEngine>());
CCConfigurationBuilder.Configure(app, app.Services.GetRequiredService<IHostingEnvironment>());

// Closes the connections of every SqlHelper that the request left open.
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
    }
});

app.UseStaticFiles();
app.MapControllers();

app.Run();

public partial class Program { }
