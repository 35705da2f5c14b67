/*
 * Calls the platform's helper classes directly and checks their results: logging, encryption,
 * localized strings, time zones, byte-based string functions, network and image utilities, caches,
 * and the WelmeVex SQL helper with its table types. Calls that need an HTTP context run inside
 * WebFixture.InRequest. Several tests pin how a helper behaves both inside and outside a request.
 * Files go to a fresh temporary folder or a GUID-marked log folder, so one run's output can be
 * told from another's. The SQL tests first call MakeFunctions to create two PostgreSQL functions,
 * then call them through SqlHelper and SqlHelper_WelmeVex.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Extensions.Caching.Memory;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using WelmeVex.Platform.Center.Business;
using WelmeVex.Platform.Common;
using WelmeVex.Platform.Configuration;
using WelmeVex.Platform.Data;
using WelmeVex.Platform.Data_WelmeVex;
using WelmeVex.Platform.Logging;
using WelmeVex.Platform.Utility;
using Xunit;

namespace WelmeVex.Platform.Tests
{
    /// <summary>
    /// Membership in the "web" collection hands every test the shared WebFixture, and xUnit keeps
    /// these tests from running in parallel with others in the same collection.
    /// </summary>
    [Collection("web")]
    public class HelpersTests
    {
        private readonly WebFixture mFixture;

        public HelpersTests(WebFixture fixture)
        {
            mFixture = fixture;
        }

        /// <summary>
        /// True when any file under WebRootPath/Log/&lt;folder&gt; contains the text. It reads each
        /// file whole, so an entry is found however LogHelper names or splits its files. A missing
        /// folder counts as not logged, which the outside-request test relies on.
        /// </summary>
        private static bool Logged(string folder, string text)
        {
            string path = Path.Combine(FolderPaths.WebRootPath, "Log", folder);
            return Directory.Exists(path) && Directory.GetFiles(path).Any(file => File.ReadAllText(file).Contains(text));
        }

        /// <summary>
        /// Creates a new, empty folder under the system temp path; the GUID in N form keeps
        /// concurrent runs apart. Callers delete the folder themselves.
        /// </summary>
        private static string TempFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "welmevex-helpers-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        #region LogHelper

        /// <summary>
        /// The mark makes every message unique, so Logged finds this run's entries even in the
        /// shared Debug, Exception and other folders. Those folders are left in place; only the
        /// test's own folder is deleted at the end.
        /// </summary>
        [Fact]
        public void LogHelper_writes_every_form_under_its_Log_folder_in_a_request()
        {
            string mark = Guid.NewGuid().ToString("N");
            string folder = "Helpers_" + mark;
            var ex = new InvalidOperationException("ex-" + mark);

            // Every form runs inside one request to /UI/Main/LogPage, so forms that read the
            // request can record its path; the Url line asserted below comes from that path.
            mFixture.InRequest(context =>
            {
                LogHelper.ExceptionLog("dir-" + mark, folder);
                LogHelper.Message_NoUserNo("nouser-" + mark);
                LogHelper.ExceptionLog_NoUserNo(ex, "nousermsg-" + mark);
                LogHelper.ExceptionLog_NoUserNo(new InvalidOperationException("nouserex-" + mark));
                LogHelper.DebugLog("debug-" + mark);
                LogHelper.DebugLog2("debug2-" + mark);
                LogHelper.ExceptionLog(new InvalidOperationException("exonly-" + mark));
                LogHelper.ExceptionLog(ex, "exmsg-" + mark);
                LogHelper.ExceptionLog(ex, folder, "exdirmsg-" + mark);
                LogHelper.MailAddressLog("mail-" + mark);
                LogHelper.ExceptionLog_NoText(new InvalidOperationException("notext-" + mark));
            }, path: "/UI/Main/LogPage");

            Assert.True(Logged(folder, "dir-" + mark));
            // The three-argument ExceptionLog writes its message after a "Message:" prefix into
            // the named folder, beside the plain text written by the two-argument string form.
            Assert.True(Logged(folder, "Message: exdirmsg-" + mark));
            Assert.True(Logged(folder, "Url: /UI/Main/LogPage"));
            // Both NoUserNo forms land in Exception_NoUserNo. Given an exception and a message,
            // the message follows "Message:"; given an exception alone, its own Message does.
            Assert.True(Logged("Exception_NoUserNo", "Message: nouser-" + mark));
            Assert.True(Logged("Exception_NoUserNo", "Message: nousermsg-" + mark));
            Assert.True(Logged("Exception_NoUserNo", "Message: nouserex-" + mark));
            Assert.True(Logged("Debug", "debug-" + mark));
            Assert.True(Logged("Debug", "debug2-" + mark));
            Assert.True(Logged("Exception", "Message: exonly-" + mark));
            Assert.True(Logged("Exception", "Message: exmsg-" + mark));
            Assert.True(Logged("MailAddress", "mail-" + mark));
            Assert.True(Logged("ExceptionLog_NoText", "Message: notext-" + mark));
            Directory.Delete(Path.Combine(FolderPaths.WebRootPath, "Log", folder), true);
        }

        /// <summary>
        /// With no request in progress, only Message_NoUserNo writes. The exception form with a
        /// message leaves no trace of that message, and the folder form does not even create its
        /// folder, so nothing needs deleting.
        /// </summary>
        [Fact]
        public void LogHelper_outside_a_request_writes_only_the_form_that_reads_no_request()
        {
            string mark = Guid.NewGuid().ToString("N");
            string folder = "Helpers_" + mark;

            LogHelper.Message_NoUserNo("outside-" + mark);
            LogHelper.ExceptionLog_NoUserNo(new InvalidOperationException("outside-ex-" + mark), "outside-msg-" + mark);
            LogHelper.ExceptionLog("outside-dir-" + mark, folder);

            Assert.True(Logged("Exception_NoUserNo", "Message: outside-" + mark));
            Assert.False(Logged("Exception_NoUserNo", "outside-msg-" + mark));
            Assert.False(Directory.Exists(Path.Combine(FolderPaths.WebRootPath, "Log", folder)));
        }

        #endregion

        #region Encryption

        [Fact]
        public void Encryption_round_trips_sign_in_values_and_hashes()
        {
            // As UserInfoHelper.Login: a 32-byte session key sealed with the 16-byte site key,
            // values sealed with the session key.
            string sessionKey = Guid.NewGuid().ToString("N");
            string sealedKey = Encryption.AesEncrypt(AppSettings.EncryptionKey, sessionKey);
            string sealedValue = Encryption.AesEncrypt(sessionKey, "사용자 user01");
            // A 24-byte key; together with the 16-byte site key and the 32-character session key,
            // this covers the three key lengths that are accepted.
            string key24 = "WelmeVexTwentyFourBytes!";

            Assert.NotEqual(sessionKey, sealedKey);
            Assert.Equal(sessionKey, Encryption.AesDecrypt(AppSettings.EncryptionKey, sealedKey));
            Assert.Equal("사용자 user01", Encryption.AesDecrypt(Encryption.AesDecrypt(AppSettings.EncryptionKey, sealedKey), sealedValue));
            Assert.Equal("42", Encryption.AesDecrypt(key24, Encryption.AesEncrypt(key24, "42")));
            // Empty plaintext encrypts to an empty string, and a null ciphertext decrypts to one,
            // so neither call throws.
            Assert.Equal("", Encryption.AesEncrypt(sessionKey, ""));
            Assert.Equal("", Encryption.AesDecrypt(sessionKey, null));
            // GetHashString renders the 32-byte hash from GetHash as 64 upper-case hex digits, two
            // per byte.
            Assert.Equal("BA7816BF8F01CFEA414140DE5DAE2223B00361A396177A9CB410FF61F20015AD", Encryption.GetHashString("abc"));
            Assert.Equal(32, Encryption.GetHash("abc").Length);
        }

        /// <summary>
        /// A nine-byte key matches none of the accepted lengths of 16, 24 or 32, so AesEncrypt
        /// throws.
        /// </summary>
        [Fact]
        public void Encryption_refuses_keys_of_other_lengths()
        {
            Assert.ThrowsAny<Exception>(() => Encryption.AesEncrypt("short-key", "value"));
        }

        #endregion

        #region StringHelper, StringGroupInfo

        [Fact]
        public void StringHelper_reads_the_Main_strings_the_platform_asks_for()
        {
            mFixture.InRequest(context =>
            {
                // The constructor argument chooses the language, KO or EN, for the calls below.
                var korean = new StringHelper("KO");
                var english = new StringHelper("EN");

                Assert.Equal("로그아웃", korean.GetStringForMain("HeaderMenu_Logout"));
                Assert.Equal("Log out", english.GetStringForApplication("Main", "HeaderMenu_Logout"));
                // Ids match regardless of case, and with these extra arguments the English text is
                // still returned.
                Assert.Equal("Log out", english.GetStringForApplication("Main", "headermenu_logout", "JA", ""));
                Assert.Equal("메인", korean.GetStringForModuleTitle("Main"));
                Assert.Equal("Main", english.GetStringForModuleTitle_V2("Main"));
                // An unknown id comes back as the id itself, unless a fallback is given; then the
                // fallback is returned.
                Assert.Equal("No_Such_Id", english.GetStringForMain("No_Such_Id"));
                Assert.Equal("fallback", english.GetStringForMain("No_Such_Id", "fallback"));
                // Each id the header uses must have non-empty English text in the Main group.
                foreach (string id in new[] { "Header_0001", "HeaderMenu_MyPage", "HeaderMenu_MyPage_EditMain", "HeaderMenu_Administrator", "HeaderMenu_Language", "HeaderMenu_Logout", "ModuleTitle", "Main_ModuleTitle" })
                {
                    Assert.NotEqual("", english.GetStringForApplication("Main", id, "EN", ""));
                }
            });
        }

        /// <summary>
        /// The two files sit side by side. Loading Strings.xml also reads Strings_Custom.xml, whose
        /// entries replace those with the same id, so 'Custom' becomes 다2/D2. The XML comment is
        /// skipped.
        /// </summary>
        [Fact]
        public void StringGroupInfo_overlays_the_custom_file_and_fills_missing_languages()
        {
            string folder = TempFolder();
            File.WriteAllText(Path.Combine(folder, "Strings.xml"), @"<Strings>
                <!-- comment -->
                <String id='Both'><KO>가</KO><EN>A</EN><JP>エー</JP></String>
                <String id='KoOnly'><KO>나</KO></String>
                <String id='EnOnly'><KO></KO><EN>C</EN></String>
                <String id='Custom'><KO>다</KO><EN>D</EN></String>
            </Strings>");
            File.WriteAllText(Path.Combine(folder, "Strings_Custom.xml"), @"<Strings>
                <String id='Custom'><KO>다2</KO><EN>D2</EN></String>
            </Strings>");

            var group = new StringGroupInfo(Path.Combine(folder, "Strings.xml"));

            // Id lookup ignores case. "ja" reads the JP element, while "jp" and "zh" are not
            // recognised and give the English text.
            Assert.Equal("A", group.GetString("both", "EN"));
            Assert.Equal("エー", group.GetString("Both", "ja"));
            Assert.Equal("A", group.GetString("Both", "jp"));
            Assert.Equal("A", group.GetString("Both", "zh"));
            // When English is missing, the Korean text is used, for EN and for other codes such as
            // VN. When Korean is empty, English fills it: EnOnly under KO gives C.
            Assert.Equal("나", group.GetString("KoOnly", "EN"));
            Assert.Equal("나", group.GetString("KoOnly", "VN"));
            Assert.Equal("C", group.GetString("EnOnly", "KO"));
            Assert.Equal("다2", group.GetString("Custom", "KO"));
            // There is no CH element, so the overlaid English D2 is returned.
            Assert.Equal("D2", group.GetString("Custom", "CH"));
            // An unknown id or a null language gives an empty string, not an exception.
            Assert.Equal("", group.GetString("Missing", "EN"));
            Assert.Equal("", group.GetString("Both", null));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void StringGroupInfo_downloads_a_missing_file_from_the_main_domain_under_Areas()
        {
            // The unique code names an Areas folder that does not exist under WebRootPath, so the
            // file has to be fetched.
            string code = "Helpers" + Guid.NewGuid().ToString("N");
            // Finds a free port by binding a TcpListener to port 0 and releasing it, then serves
            // one request there with HttpListener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string askedPath = null;
            // Runs on a background task so the listener can answer while the test thread
            // constructs the group. GetContext returns after the first request, whose path is
            // recorded.
            var serve = Task.Run(() =>
            {
                var call = listener.GetContext();
                askedPath = call.Request.Url.AbsolutePath;
                byte[] body = Encoding.UTF8.GetBytes("<Strings><String id='Remote'><KO>원격</KO><EN>remote</EN></String></Strings>");
                call.Response.OutputStream.Write(body, 0, body.Length);
                call.Response.Close();
            });

            StringGroupInfo group = null;
            // MainDomain is a static property set by reflection so it can point at the local
            // listener. The finally block restores it, so later tests see the configured domain.
            var mainDomain = typeof(AppSettings).GetProperty(nameof(AppSettings.MainDomain));
            string before = AppSettings.MainDomain;
            mainDomain.SetValue(null, "127.0.0.1:" + port);
            try
            {
                // The request itself names another host, as a company's own domain does.
                mFixture.InRequest(context =>
                {
                    // The download uses the request's scheme with MainDomain as the host, so
                    // forcing http matches the listener's prefix.
                    context.Request.Scheme = "http";
                    // The file's path below WebRootPath becomes the URL path asserted below.
                    group = new StringGroupInfo(Path.Combine(FolderPaths.WebRootPath, "Areas", code, "Resource", "Strings.xml"));
                });
            }
            finally
            {
                mainDomain.SetValue(null, before);
            }

            // Waiting on the server task confirms that the one request arrived before its recorded
            // path is checked.
            Assert.True(serve.Wait(TimeSpan.FromSeconds(10)));
            Assert.Equal("/Areas/" + code + "/Resource/Strings.xml", askedPath);
            Assert.Equal("remote", group.GetString("Remote", "EN"));
        }

        #endregion

        #region TimeZoneHelper, TimeZoneInfoEx

        [Fact]
        public void TimeZoneHelper_maps_offsets_and_ids_on_this_machine()
        {
            // Relies on this machine's time zone data. Offset +9 lists Seoul, the IANA id
            // Asia/Seoul gives the same list, and the Windows id Korea Standard Time gives +9.
            TimeSpan nine = TimeSpan.FromHours(9);

            Assert.Contains("Seoul", TimeZoneHelper.GetTimeZoneCities(nine));
            Assert.Equal(TimeZoneHelper.GetTimeZoneCities(nine), TimeZoneHelper.GetTimeZoneCities("Asia/Seoul"));
            Assert.Equal(nine, TimeZoneHelper.GetTimeZoneOffset("Korea Standard Time"));
            // GetTimeZoneId returns an id this machine can resolve, whose base offset equals the
            // one asked for.
            Assert.Equal(nine, TimeZoneInfo.FindSystemTimeZoneById(TimeZoneHelper.GetTimeZoneId(nine)).BaseUtcOffset);
            // Input is UTC. Midnight UTC on 1 January is 09:00 in Seoul, and 16:00 UTC on 1 July
            // is 09:00 in Los Angeles, which is then on daylight time at UTC−7.
            Assert.Equal(new DateTime(2026, 1, 1, 9, 0, 0),
                TimeZoneInfoEx.ConvertTimeBySystemTimeZoneId(new DateTime(2026, 1, 1, 0, 0, 0, DateTimeKind.Utc), "Asia/Seoul"));
            Assert.Equal(new DateTime(2026, 7, 1, 9, 0, 0),
                TimeZoneInfoEx.ConvertTimeBySystemTimeZoneId(new DateTime(2026, 7, 1, 16, 0, 0, DateTimeKind.Utc), "America/Los_Angeles"));
        }

        [Fact]
        public void TimeZoneHelper_throws_for_offsets_and_ids_it_does_not_know()
        {
            // Offsets with no entry in the helper's tables raise KeyNotFoundException, while an
            // unknown zone id raises TimeZoneNotFoundException.
            Assert.Throws<KeyNotFoundException>(() => TimeZoneHelper.GetTimeZoneCities(new TimeSpan(8, 45, 0)));
            Assert.Throws<KeyNotFoundException>(() => TimeZoneHelper.GetTimeZoneId(new TimeSpan(7, 7, 0)));
            Assert.Throws<TimeZoneNotFoundException>(() => TimeZoneInfoEx.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "No/Such_Zone"));
        }

        #endregion

        #region StringUtility, UnitConvert, GeoMath, MapperHelper, MimeType

        /// <summary>
        /// Target type for MapperHelper. No matches the table's lower-case no column, Name matches
        /// Name, and the Other column has no property.
        /// </summary>
        public class MappedRow
        {
            public int No { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public void Text_and_number_helpers_give_their_results()
        {
            var table = new DataTable();
            table.Columns.Add("no", typeof(int));
            table.Columns.Add("Name", typeof(string));
            table.Columns.Add("Other", typeof(string));
            table.Rows.Add(1, "one", "x");
            // The second row's Name is DBNull, which the mapper must turn into null.
            table.Rows.Add(2, DBNull.Value, "y");

            // Byte functions count UTF-8 bytes. Each Hangul syllable here takes three, so 가나a is
            // 3+3+1 = 7; the first 3 bytes are 가 and the last 4 are 나a.
            Assert.Equal(7, "가나a".ByteLength());
            Assert.Equal("가", "가나a".ByteLeft(3));
            Assert.Equal("나a", "가나a".ByteRight(4));
            // Padding fills to a byte length of 4, on the left or the right. ByteModify overwrites
            // bytes 1 and 2 of abcd with XY.
            Assert.Equal("  ab", "ab".BytePadLeft(' ', 4));
            Assert.Equal("ab--", "ab".BytePadRight('-', 4));
            Assert.Equal("aXYd", "abcd".ByteModify(1, "XY"));
            // Hex2String reads space-separated hex pairs: 41 and 42 give A and B, and FF comes out
            // as a space.
            Assert.Equal("AB ", StringUtility.Hex2String("41 42 FF"));
            Assert.Equal("4142", StringUtility.StringToHex("AB"));
            // CheckSum parses the hex pairs 01 and 02 and appends one character, here U+0003.
            Assert.Equal("0102\u0003", StringUtility.CheckSum("0102"));
            // GetSubString breaks abc into lines of at most 2 characters, each ending with the
            // platform newline.
            Assert.Equal("ab" + Environment.NewLine + "c" + Environment.NewLine, StringUtility.GetSubString("abc", 2));
            // Tags and the trailing line break disappear and &nbsp; turns into space, leaving two
            // spaces between the words.
            Assert.Equal("Hi  there", StringUtility.RemoveHTMLTag("<b>Hi</b>&nbsp;there\r\n"));
            // 1610612736 bytes is 1.5 × 1024³, so the unit is GB. The expected number is formatted
            // with the current culture, as the helper's output is, while 512 stays in bytes.
            Assert.Equal(1.5.ToString("0.##") + " GB", UnitConvert.BytesToString(1610612736));
            Assert.Equal("512 B", UnitConvert.BytesToString(512));
            // Distances come back as whole numbers. For these two coordinate pairs the value lies
            // between 320000 and 330000, and identical points give 0.
            Assert.InRange(GeoMath.GetDistanceForInteger(37.5665, 126.9780, 35.1796, 129.0756), 320000, 330000);
            Assert.Equal(0, GeoMath.GetDistanceForInteger(37.5, 127, 37.5, 127));
            // Each row is mapped by matching column names to properties regardless of case.
            // ConvertDataTableToObject takes the first row, and a Clone of the table, which has
            // columns but no rows, gives null.
            var rows = MapperHelper.ConvertDataTableToList<MappedRow>(table);
            Assert.Equal(2, rows[1].No);
            Assert.Null(rows[1].Name);
            Assert.Equal("one", MapperHelper.ConvertDataTableToObject<MappedRow>(table).Name);
            Assert.Null(MapperHelper.ConvertDataTableToObject<MappedRow>(table.Clone()));
        }

        [Theory]
        [InlineData(".jpg", "image/jpeg")]
        [InlineData(".pdf", "application/pdf")]
        [InlineData("jpg", "application/octet-stream")]
        public void MimeType_maps_dotted_extensions(string extension, string mimeType)
        {
            // The extension must include its leading dot; without it the lookup falls back to
            // application/octet-stream.
            Assert.Equal(mimeType, MimeType.GetMimeTypeString(extension));
        }

        [Fact]
        public void StringUtility_byte_rules_and_error_paths()
        {
            // Offsets are bytes: a cut inside a three-byte character decodes to U+FFFD.
            Assert.Equal("\uFFFD", "가".ByteSubString(0, 2).Substring(0, 1));
            // Reading past the end pads with NUL: 3 bytes from ab yield a, b and \0.
            Assert.Equal("ab\0", "ab".ByteSubString(0, 3));
            // ByteRemove drops bytes 1 and 2, and ByteInsert adds XY at byte 1.
            Assert.Equal("ad", "abcd".ByteRemove(1, 2));
            Assert.Equal("aXYbc", "abc".ByteInsert(1, "XY"));
            // ByteConvertHan wraps the text in U+000E and U+000F and pads it with spaces to 6
            // bytes in all: 1 + 2 + 2 spaces + 1.
            Assert.Equal("\u000eab  \u000f", "ab".ByteConvertHan(6));
            Assert.Equal("63", "가".ByteAsc());
            // ByteNVL turns null into an empty string. CheckSum rejects non-hex input, and
            // removing more bytes than the string holds throws.
            Assert.Equal("", StringUtility.ByteNVL(null));
            Assert.Throws<InvalidOperationException>(() => StringUtility.CheckSum("zz"));
            Assert.ThrowsAny<Exception>(() => "ab".ByteRemove(0, 3));
        }

        #endregion

        #region NetworkUtility

        [Fact]
        public void NetworkUtility_checks_addresses_and_resolves_this_machine()
        {
            // IsIPAddress accepts only dotted addresses with octets in range, so 256, host names
            // and null are refused.
            Assert.True(NetworkUtility.IsIPAddress("127.0.0.1"));
            Assert.False(NetworkUtility.IsIPAddress("256.0.0.1"));
            Assert.False(NetworkUtility.IsIPAddress("localhost"));
            Assert.False(NetworkUtility.IsIPAddress(null));
            Assert.Equal("127.0.0.1", NetworkUtility.GetServerIP("127.0.0.1:9000"));
            Assert.Equal("127.0.0.1", NetworkUtility.GetServerIP("localhost"));
            Assert.Equal("", NetworkUtility.GetServerIP(null));
        }

        #endregion

        #region ImageCompressorBiz

        [Fact]
        public void ImageCompressorBiz_compresses_a_png_and_a_jpeg()
        {
            string folder = TempFolder();
            string png = Path.Combine(folder, "in.png");
            string jpeg = Path.Combine(folder, "in.jpg");
            using (var image = new Image<Rgba32>(200, 100, Color.CornflowerBlue)) image.SaveAsPng(png);
            using (var image = new Image<Rgba32>(160, 120, Color.OrangeRed)) image.SaveAsJpeg(jpeg);

            // The 200×100 image limited to width 100 keeps its 2:1 ratio and becomes 100×50. The
            // 160×120 image limited to height 60 becomes 80×60. The output format follows the
            // target extension, and .PNG matches regardless of case.
            Assert.True(ImageCompressorBiz.CompressImage(png, Path.Combine(folder, "out.jpg"), 50, maxWidth: 100));
            Assert.True(ImageCompressorBiz.CompressImage(jpeg, Path.Combine(folder, "out.PNG"), maxHeight: 60));

            var jpegOut = Image.Identify(Path.Combine(folder, "out.jpg"), out var jpegFormat);
            var pngOut = Image.Identify(Path.Combine(folder, "out.PNG"), out var pngFormat);
            Assert.Equal("JPEG", jpegFormat.Name);
            Assert.Equal((100, 50), (jpegOut.Width, jpegOut.Height));
            Assert.Equal("PNG", pngFormat.Name);
            Assert.Equal((80, 60), (pngOut.Width, pngOut.Height));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ImageCompressorBiz_stretches_to_both_limits_keeps_other_formats_and_fails_softly()
        {
            string folder = TempFolder();
            string png = Path.Combine(folder, "in.png");
            using (var image = new Image<Rgba32>(200, 100)) image.SaveAsPng(png);

            // With both limits given, the image is resized to exactly 30×40, not in proportion,
            // and a .bmp target gives a BMP file.
            Assert.True(ImageCompressorBiz.CompressImage(png, Path.Combine(folder, "out.bmp"), maxWidth: 30, maxHeight: 40));
            var bmp = Image.Identify(Path.Combine(folder, "out.bmp"), out var bmpFormat);
            Assert.Equal("BMP", bmpFormat.Name);
            Assert.Equal((30, 40), (bmp.Width, bmp.Height));
            // A missing source returns false and writes no output file.
            Assert.False(ImageCompressorBiz.CompressImage(Path.Combine(folder, "missing.png"), Path.Combine(folder, "never.jpg")));
            Assert.False(File.Exists(Path.Combine(folder, "never.jpg")));
            Directory.Delete(folder, true);
        }

        #endregion

        #region CacheStore, CoreMemoryCache

        [Fact]
        public void CacheStore_and_CoreMemoryCache_keep_values_by_key()
        {
            string key = "helpers-" + Guid.NewGuid().ToString("N");

            Assert.False(CacheStore.Exists(key));
            Assert.Null(CacheStore.Get(key));
            // Add leaves an existing key's value in place, so the second Add has no effect and Get
            // still returns first. Removing an absent key does not throw.
            CacheStore.Add(key, "first");
            CacheStore.Add(key, "second");
            Assert.True(CacheStore.Exists(key));
            Assert.Equal("first", CacheStore.Get(key));
            CacheStore.Remove(key);
            CacheStore.Remove(key);
            Assert.False(CacheStore.Exists(key));

            // Each CoreMemoryCache owns its own store: a value set in one instance is not visible
            // from a new one.
            var cache = new CoreMemoryCache();
            cache.Cache.Set(key, 42);
            Assert.Equal(42, cache.Cache.Get<int>(key));
            Assert.False(new CoreMemoryCache().Cache.TryGetValue(key, out _));
        }

        #endregion

        #region SqlHelper_WelmeVex, DataSet_WelmeVex

        /// <summary>
        /// Creates or replaces two PostgreSQL functions. The first returns three rows numbered
        /// startno to startno+2, each with a label and a note; NULLIF makes the note NULL on the
        /// first row. The second returns two named cursors, the second holding a Name column and no
        /// rows. PostgreSQL folds unquoted identifiers to lower case, so the columns come back as
        /// no, label, note and name, and mixed-case names still find the functions.
        /// </summary>
        private static void MakeFunctions()
        {
            WebFixture.Sql(ConnectionStrings.WelmeVex_Company, @"
                CREATE OR REPLACE FUNCTION test_sqlhelper_welmevex_rows(startno integer, label text)
                RETURNS TABLE (No integer, Label text, Note text) LANGUAGE sql AS
                $$ SELECT n, label || n, NULLIF('note' || n, 'note' || startno) FROM generate_series(startno, startno + 2) AS n $$;
                CREATE OR REPLACE FUNCTION test_sqlhelper_welmevex_cursors(startno integer)
                RETURNS SETOF refcursor LANGUAGE plpgsql AS $$
                DECLARE first refcursor := 'first'; second refcursor := 'second';
                BEGIN
                    OPEN first FOR SELECT n AS No, 'n' || n AS Label FROM generate_series(startno, startno + 2) AS n;
                    RETURN NEXT first;
                    OPEN second FOR SELECT 'none' AS Name WHERE false;
                    RETURN NEXT second;
                END $$;");
        }

        [Fact]
        public void SqlHelper_WelmeVex_fills_a_set_beside_SqlHelper_and_edits_its_tables()
        {
            MakeFunctions();
            DataSet_WelmeVex set = null;
            DataTable_WelmeVex rows = null;
            DataRow plainRow = null;
            mFixture.InRequest(context =>
            {
                // Parameters are added with @ and mixed case, and the plain helper passes them on
                // to the function's lower-case arguments.
                var sqlHelper = new SqlHelper(ConnectionStrings.WelmeVex_Company);
                sqlHelper.SetCommand("Test_SqlHelper_WelmeVex_Rows", CommandType.StoredProcedure);
                sqlHelper.AddParamWithValue("@StartNo", 1);
                sqlHelper.AddParamWithValue("@Label", "p");
                plainRow = sqlHelper.ExecuteForDataRow();

                var helper = new SqlHelper_WelmeVex(ConnectionStrings.WelmeVex_Company);
                helper.SetCommand("Test_SqlHelper_WelmeVex_Cursors", CommandType_WelmeVex.StoredProcedure);
                helper.AddParamWithValue("@StartNo", 5);
                // A function returning refcursors yields one table per cursor, in order: rows 5, 6
                // and 7, then the empty second cursor.
                set = helper.ExecuteForDataSet();
                // SetCommand starts the next call, and its parameters are added afterwards on the
                // same helper.
                helper.SetCommand("Test_SqlHelper_WelmeVex_Rows", CommandType_WelmeVex.StoredProcedure);
                helper.AddParamWithValue("@StartNo", 1);
                helper.AddParamWithValue("@Label", "r");
                rows = helper.ExecuteForDataTable();
                // Both kinds are left open: the end of the request closes them.
            });

            // ExecuteForDataRow gives the first row, number 1 with label p1.
            Assert.Equal("p1", (string)plainRow["Label"]);
            Assert.Equal(2, set.Tables.Count);
            Assert.Empty(set.Tables[1].Rows);
            Assert.Equal("name", set.Tables[1].Columns[0].ColumnName);
            DataTable_WelmeVex table = set.Tables[0];
            // Rows[1] is the second of 5, 6, 7. The Columns indexer ignores case, so NO finds no,
            // while the Select expression uses the exact lower-case name.
            Assert.Equal(6, table.Rows[1].Field<int>("No"));
            Assert.Equal(typeof(int), table.Columns["NO"].DataType);
            Assert.Single(table.Select("label = 'n7'"));
            // The first row's Note is NULL because it equals the note built from startno.
            Assert.Equal(DBNull.Value, rows.Rows[0]["Note"]);

            // Copy duplicates the rows, so editing the copy leaves the table unchanged; Clone also
            // keeps all three rows.
            DataTable_WelmeVex copy = table.Copy();
            DataTable_WelmeVex clone = table.Clone();
            copy.Rows[0]["label"] = "changed";
            Assert.Equal("n5", table.Rows[0]["label"]);
            Assert.Equal(3, clone.Rows.Count);

            // New columns give existing rows null, not DBNull. Rows.Add takes values in column
            // order: First, no, label, Extra.
            copy.Columns.Add("Extra");
            copy.Columns.Insert("First", typeof(int), 0);
            copy.Rows.Add(0, 8, "n8", "e");
            Assert.Equal(new object[] { null, 5, "changed", null }, copy.Rows[0].ItemArray);
            // SetOrdinal moves the column and every row's value with it: Extra to position 1, then
            // First from 0 to 3.
            copy.Columns["Extra"].SetOrdinal(1);
            Assert.Equal(new[] { "First", "Extra", "no", "label" }, copy.Columns.Select(c => c.ColumnName));
            Assert.Equal(new object[] { 0, "e", 8, "n8" }, copy.Rows[3].ItemArray);
            copy.Columns["First"].SetOrdinal(3);
            Assert.Equal(new[] { "Extra", "no", "label", "First" }, copy.Columns.Select(c => c.ColumnName));
            Assert.Equal(new object[] { "e", 8, "n8", 0 }, copy.Rows[3].ItemArray);
            // Remove finds the column regardless of case. The source table still has two columns,
            // so the copy's schema is separate.
            copy.Columns.Remove("EXTRA");
            Assert.False(copy.Columns.Contains("Extra"));
            Assert.Equal(new object[] { 8, "n8", 0 }, copy.Rows[3].ItemArray);
            Assert.Equal(2, table.Columns.Count);
        }

        [Fact]
        public void DataTable_WelmeVex_rules_and_error_paths()
        {
            var table = new DataTable_WelmeVex();
            table.Columns.Add("Code", typeof(int));
            table.Columns.Add("Name");
            table.Rows.Add(1, "A");
            table.Rows.Add(2, "B");
            table.Rows.Add(3, DBNull.Value);

            // Conditions are joined with "and", and a DBNull value compares equal to an empty
            // string.
            Assert.Single(table.Select("Code = 2 and Name = 'B'"));
            Assert.Single(table.Select("Name = ''"));
            // Column names in Select must match case, so "code" finds nothing, as does a value no
            // row has.
            Assert.Empty(table.Select("code = 2"));
            Assert.Empty(table.Select("Code = 4"));
            // Field<string> on a DBNull cell throws InvalidCastException.
            Assert.Throws<InvalidCastException>(() => table.Rows[2].Field<string>("Name"));
            // NewRow adds a row to the table, raising Rows.Count to 4. With that row present,
            // Select throws NullReferenceException.
            table.NewRow();
            Assert.Throws<NullReferenceException>(() => table.Select("Code = 1"));
            // An unknown column name throws on lookup, and SetOrdinal past the last position (1)
            // throws. Remove with an unknown name does nothing.
            Assert.Throws<ArgumentOutOfRangeException>(() => table.Columns["Missing"]);
            Assert.Throws<ArgumentException>(() => table.Columns["Code"].SetOrdinal(2));
            table.Columns.Remove("Missing");
            Assert.Equal(2, table.Columns.Count);

            // Delete only marks the row, which stays counted until AcceptChanges removes it; after
            // that the former second row (2, B) comes first.
            table.Rows[0].Delete();
            Assert.Equal(4, table.Rows.Count);
            table.AcceptChanges();
            Assert.Equal(new object[] { 2, "B" }, table.Rows[0].ItemArray);
        }

        [Fact]
        public void SqlHelper_WelmeVex_returns_null_for_a_failing_function_and_an_empty_table_for_no_rows()
        {
            MakeFunctions();
            DataTable_WelmeVex failed = null, none = null;
            mFixture.InRequest(context =>
            {
                var helper = new SqlHelper_WelmeVex(ConnectionStrings.WelmeVex_Company);
                // WHERE false returns no rows, yet the empty table still carries the lower-case
                // columns of the function's result.
                helper.SetCommand("SELECT * FROM test_sqlhelper_welmevex_rows(@startno, @label) WHERE false", CommandType_WelmeVex.Text);
                helper.AddParamWithValue("@StartNo", 1);
                helper.AddParamWithValue("@Label", "x");
                none = helper.ExecuteForDataTable();
                // A function that does not exist makes ExecuteForDataTable return null instead of
                // throwing.
                helper.SetCommand("Test_SqlHelper_WelmeVex_No_Such_Function", CommandType_WelmeVex.StoredProcedure);
                failed = helper.ExecuteForDataTable();
            });

            Assert.Empty(none.Rows);
            Assert.Equal(new[] { "no", "label", "note" }, none.Columns.Select(c => c.ColumnName));
            Assert.Null(failed);
        }

        #endregion
    }
}
