/*
 * Exercises the web host that the shared web fixture starts: an HTTP round trip with configuration
 * read at start, SqlHelper against PostgreSQL stored functions, the connection string decryption
 * rules and the hosted background queue. Each test reads static settings such as ConnectionStrings
 * and AppSettings, which hold values only once the fixture's host has been built.
 */
using System.Data;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using NpgsqlTypes;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Utility;
using Xunit;

namespace WelmeVex.Platform.Tests
{
    /// <summary>
    /// The "web" collection shares one WebFixture, and so one running host, across these tests.
    /// </summary>
    [Collection("web")]
    public class StartTests
    {
        private readonly WebFixture mFixture;

        public StartTests(WebFixture fixture)
        {
            mFixture = fixture;
        }

        [Fact]
        public async Task Program_answers_and_reads_config_json()
        {
            // Any unmapped path works here: a NotFound answer shows the pipeline ran end to end
            // without needing a real page.
            var response = await mFixture.Factory.CreateClient().GetAsync("/no-such-page");

            Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
            Assert.Equal("PostgreSQL", AppSettings.DataBaseType);
            Assert.True(AppSettings.BuildSingleSite);
            Assert.Equal("wwwroot", Path.GetFileName(FolderPaths.WebRootPath));
            Assert.StartsWith("Server=127.0.0.1", ConnectionStrings.WelmeVex_Company);
        }

        [Fact]
        public void SqlHelper_reads_row_table_and_two_cursor_set_from_stored_functions()
        {
            // The functions are created in the company database before SqlHelper calls them, and
            // OR REPLACE lets the test run again against the same database.
            WebFixture.Sql(ConnectionStrings.WelmeVex_Company, @"
                CREATE OR REPLACE FUNCTION test_sqlhelper_numbers(startno integer, label text)
                RETURNS TABLE (No integer, Label text) LANGUAGE sql AS
                $$ SELECT n, label || n FROM generate_series(startno, startno + 2) AS n $$;
                CREATE OR REPLACE FUNCTION test_sqlhelper_cursors(startno integer)
                RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
                DECLARE first refcursor := 'first'; second refcursor := 'second';
                BEGIN
                    OPEN first FOR SELECT n AS No FROM generate_series(startno, startno + 1) AS n;
                    RETURN NEXT first;
                    OPEN second FOR SELECT 'second' AS Name;
                    RETURN NEXT second;
                END $$;");

            // These are set inside the request callback and checked after it returns, so the
            // assertions run outside the request scope.
            DataRow row = null;
            DataTable table = null;
            DataSet set = null;
            object scalar = null, outValue = null;
            int executed = 0;
            mFixture.InRequest(context =>
            {
                var sqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Company);
                sqlHelper.SetCommand("Test_SqlHelper_Numbers", CommandType.StoredProcedure);
                sqlHelper.AddParamWithValue("@StartNo", 5);
                sqlHelper.AddParamWithValue("@Label", "n");
                // generate_series(5, 7) yields rows 5, 6 and 7, and the asserts expect the first
                // of them, No 5 with Label "n5".
                row = sqlHelper.ExecuteForDataRow();

                sqlHelper.SetCommand("Test_SqlHelper_Numbers", CommandType.StoredProcedure);
                sqlHelper.AddParamWithValue("@StartNo", 1);
                sqlHelper.AddParamWithValue("@Label", "m");
                // A start of 1 gives rows 1 to 3, so row index 2 carries Label "m" || 3, which is
                // "m3".
                table = sqlHelper.ExecuteForDataTable();

                sqlHelper.SetCommand("Test_SqlHelper_Cursors", CommandType.StoredProcedure);
                sqlHelper.AddParamWithValue("@StartNo", 7);
                // Each returned refcursor becomes one table: the first holds 7 and 8, and the
                // second holds a single "second" row.
                set = sqlHelper.ExecuteForDataSet();

                sqlHelper.SetCommand("Test_SqlHelper_Numbers", CommandType.StoredProcedure);
                // This overload passes an explicit NpgsqlDbType instead of leaving the type to be
                // inferred from the value.
                sqlHelper.AddParamWithValue("@StartNo", NpgsqlDbType.Integer, 9);
                sqlHelper.AddParamWithValue("@Label", NpgsqlDbType.Text, "s");
                // With a start of 9 the first column of the first row is 9, the value asserted as
                // the scalar.
                scalar = sqlHelper.ExecuteForScalar();
                // The lowercase name still reads back 9, the value given under "@StartNo".
                outValue = sqlHelper.OutParamWithValue("@startno");
                executed = sqlHelper.ExecuteQuery();
                // Left open on purpose: the end of the request closes it.
            });

            Assert.Equal(5, (int)row["No"]);
            Assert.Equal("n5", (string)row["Label"]);
            Assert.Equal(3, table.Rows.Count);
            Assert.Equal("m3", (string)table.Rows[2]["Label"]);
            Assert.Equal(2, set.Tables.Count);
            Assert.Equal(8, (int)set.Tables[0].Rows[1]["No"]);
            Assert.Equal("second", (string)set.Tables[1].Rows[0]["Name"]);
            Assert.Equal(9, scalar);
            Assert.Equal(9, outValue);
            Assert.NotEqual(0, executed);
        }

        [Fact]
        public void Connection_strings_are_decrypted_with_the_security_key_only_when_one_is_set()
        {
            const string key = "0123456789abcdef";
            string plain = ConnectionStrings.WelmeVex_Company;
            var encrypted = new ConfigurationBuilder().AddInMemoryCollection(new System.Collections.Generic.Dictionary<string, string>
            {
                ["ConnectionStrings:SecurityKey"] = key,
            }).Build();
            var unencrypted = new ConfigurationBuilder().AddInMemoryCollection(new System.Collections.Generic.Dictionary<string, string>()).Build();

            // A value encrypted with the configured SecurityKey must come back as the original
            // plain string.
            Assert.Equal(plain, ConnectionStrings.ConnectionString_Security(Encryption.AesEncrypt(key, plain), encrypted));
            // With no SecurityKey in the configuration, the stored value passes through unchanged.
            Assert.Equal(plain, ConnectionStrings.ConnectionString_Security(plain, unencrypted));

            // A stored value that the key cannot read stops the start, naming the entry.
            var unreadable = new ConfigurationBuilder().AddInMemoryCollection(new System.Collections.Generic.Dictionary<string, string>
            {
                ["ConnectionStrings:SecurityKey"] = key,
                ["ConnectionStrings:WelmeVex_Center"] = plain,
            }).Build();
            Assert.Contains("WelmeVex_Center", Assert.Throws<System.InvalidOperationException>(() => ConnectionStrings.Build(unreadable)).Message);
        }

        [Fact]
        public async Task Background_queue_runs_a_queued_work_item()
        {
            // The queue comes from the running host's container, so the test checks the hosted
            // worker that drains it, not a standalone instance.
            var queue = mFixture.Factory.Services.GetRequiredService<IBackgroundTaskQueue>();
            var done = new TaskCompletionSource<bool>();

            queue.QueueBackgroundWorkItem(token => { done.SetResult(true); return Task.CompletedTask; });

            // WaitAsync throws after 10 seconds if the item never runs, so a stalled worker fails
            // the test instead of hanging it.
            Assert.True(await done.Task.WaitAsync(System.TimeSpan.FromSeconds(10)));
        }
    }
}
