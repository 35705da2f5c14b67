using System;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using Npgsql;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Data;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WelmeVex.Platform.Tests
{
    /// <summary>
    /// Boots web/Program.cs once for every test, and runs platform code inside a request of it.
    /// </summary>
    public class WebFixture : IDisposable
    {
        public WebApplicationFactory<Program> Factory { get; } = new WebApplicationFactory<Program>();

        public WebFixture()
        {
            Factory.CreateClient();
        }

        /// <summary>
        /// Runs the action as the body of one request of the program, with the given cookies, and
        /// closes the request's SqlHelpers afterwards as Program.cs does.
        /// </summary>
        public HttpContext InRequest(Action<HttpContext> action, IDictionary<string, string> cookies = null, string path = "/")
        {
            var accessor = Factory.Services.GetRequiredService<IHttpContextAccessor>();
            using var scope = Factory.Services.CreateScope();
            var context = new DefaultHttpContext { RequestServices = scope.ServiceProvider };
            context.Request.Path = path;
            context.Request.Host = new HostString("127.0.0.1");
            if (cookies != null)
            {
                var header = new List<string>();
                foreach (var cookie in cookies)
                    header.Add(cookie.Key + "=" + cookie.Value);
                context.Request.Headers["Cookie"] = string.Join("; ", header);
            }
            accessor.HttpContext = context;
            try
            {
                action(context);
            }
            finally
            {
                if (context.Items["_welmevex_platform_sql_helper_list_"] is List<SqlHelper> sqlHelpers)
                    foreach (var sqlHelper in sqlHelpers)
                        sqlHelper.CloseConnection_EndRequest();
                accessor.HttpContext = null;
            }
            return context;
        }

        /// <summary>
        /// Runs SQL of a test's own on a database, for data that no job writes.
        /// </summary>
        public static void Sql(string connectionString, string sql, params (string Name, object Value)[] parameters)
        {
            using var connection = new NpgsqlConnection(connectionString.Replace("Server=", "Host="));
            connection.Open();
            using var command = new NpgsqlCommand(sql, connection);
            foreach (var parameter in parameters)
                command.Parameters.AddWithValue(parameter.Name, parameter.Value ?? DBNull.Value);
            command.ExecuteNonQuery();
        }

        public void Dispose()
        {
            Factory.Dispose();
        }
    }

    [CollectionDefinition("web")]
    public class WebCollection : ICollectionFixture<WebFixture>
    {
    }
}
