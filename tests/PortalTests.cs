/*
 * These tests run the client library against a local HTTP portal on a free loopback port and check
 * what it writes to the registry and disk. PortalFixture starts the server once per class and sets
 * TORVANEX_SERVER. Each test makes a client through NewClient, which stores a new email, so the
 * portal sees a new user. Call posts a callback and feeds the reply to SetRegResponse. All clients
 * share registry path 915 and the environment variable, so the latest call's answer is what later
 * assertions read; Session.cs turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using GarveVia.API;
using GarveVia.Auxiliary;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Starts the portal stand-in on a free port of 127.0.0.1 and points TORVANEX_SERVER at it.
    /// </summary>
    public class PortalFixture : IDisposable
    {
        public const string LocalPass = "localkey155454";
        private readonly HttpListener _portal;

        public PortalFixture()
        {
            // Binding port 0 lets the OS choose a free loopback port; the probe is stopped at once
            // so the portal can bind that port itself.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            // A GUID makes the users path unique under the temp folder, so users stored by earlier
            // runs are not used.
            _portal = Portal.Server.Start(port, Path.Combine(Path.GetTempPath(), "portal-users-" + Guid.NewGuid()));
            Server = "http://127.0.0.1:" + port;
            Environment.SetEnvironmentVariable("TORVANEX_SERVER", Server);
            // Run with no lines first triggers Session's static constructor, which loads the
            // plug-in assemblies into the host; its input is then one newline, so Host.Execute
            // gets a single empty line.
            Session.Run();
        }

        /// <summary>
        /// Kept so a test that points TORVANEX_SERVER elsewhere can restore it.
        /// </summary>
        public string Server { get; }

        // A new user of the portal, whose library starts as the bundle.
        public CallBack NewClient()
        {
            // The email is written before the CallBack is built, so each client counts as a new
            // portal user.
            RegistryUtil.SetReg(AppUtil.GetRegistryPath(915), "user_email", Guid.NewGuid() + "@example.org");
            return new CallBack(LocalPass, 915, "1.7.0");
        }

        /// <summary>
        /// Only the listener is closed; TORVANEX_SERVER stays set to the closed address.
        /// </summary>
        public void Dispose() => _portal.Close();
    }

    /// <summary>
    /// Records every Percent in arrival order, so tests can check either the whole sequence or only
    /// the final 100.
    /// </summary>
    public class Reports : IProgress<ReportFormat>
    {
        public List<int> Percents { get; } = new List<int>();
        public void Report(ReportFormat value) => Percents.Add(value.Percent);
    }

    public class PortalTests : IClassFixture<PortalFixture>
    {
        private readonly PortalFixture _portal;
        public PortalTests(PortalFixture portal) { _portal = portal; }

        /// <summary>
        /// Reads library_hierarchy as a list of entries, each itself a list, and takes element 21
        /// of each as its product id; Distinct keeps first-seen order. When the library is empty
        /// the value is an empty string, so the cast fails and the test reads the key directly
        /// instead.
        /// </summary>
        private static List<int> LibraryProducts() =>
            ((List<object>)RegistryUtil.GetReg(AppUtil.GetRegistryPath(915), "library_hierarchy")).Cast<List<object>>().Select(e => (int)e[21]).Distinct().ToList();

        private static int Call(CallBack client, string callback, string prodIds = null)
        {
            var reports = new Reports();
            // Task.Run with .Result blocks the test until the post ends; a null prodIds sends no
            // extra fields, otherwise one act_prodids field of space-separated ids.
            string response = Task.Run(() => client.PostRequest(callback, reports, prodIds == null ? null : new Dictionary<string, string> { { "act_prodids", prodIds } })).Result;
            Assert.Equal(100, reports.Percents.Last());
            return client.SetRegResponse(response);
        }

        [Fact]
        public void EachCallbackWritesTheLibraryOfItsAnswer()
        {
            var client = _portal.NewClient();
            Assert.Equal(55, Call(client, "get_bundle_library"));
            Assert.Equal(new[] { 57, 59, 60 }, LibraryProducts());
            Assert.Equal("1.2.0", AppUtil.GetServerVersion(57));
            Assert.Equal(new[] { "plan59.jpg", "back59.jpg", "ac59.VLX" }, AppUtil.GetResources(59));

            Assert.Equal(80, Call(client, "get_user_library"));
            // Adding "58 61 99" yields 57 to 61: 99 does not appear in the stored library.
            Assert.Equal(60, Call(client, "add_product_ids", "58 61 99"));
            Assert.Equal(new[] { 57, 58, 59, 60, 61 }, LibraryProducts());
            Assert.Equal(70, Call(client, "get_user_library_after_remove", "57 60"));
            Assert.Equal(new[] { 58, 59, 61 }, LibraryProducts());
            Assert.Equal(60, Call(client, "get_user_library_after_add", "60"));
            // A second user's answer overwrites the shared registry path, so the library goes back
            // to 57, 59 and 60.
            Assert.Equal(80, Call(_portal.NewClient(), "get_user_library"));
            Assert.Equal(new[] { 57, 59, 60 }, LibraryProducts());
            Assert.Equal(70, Call(client, "get_user_library_after_remove", "58 59 60 61"));
            Assert.Equal("", RegistryUtil.GetReg(AppUtil.GetRegistryPath(915), "library_hierarchy"));
            Assert.Equal(50, Call(client, "get_basic_library"));
            Assert.Equal(430, Call(client, "unknown_callback"));
            // An unknown callback returns 430 and still leaves license_key unset.
            Assert.Null(RegistryUtil.GetReg(AppUtil.GetRegistryPath(915), "license_key"));
        }

        [Fact]
        public void SetRegResponseSplitsPairsAtTheFirstEqualsSign()
        {
            var client = _portal.NewClient();
            // Pairs split at '&' and then at the first '=', so the slug keeps "a=b"; the empty
            // pair and "junk" with no '=' are skipped and status 80 is still returned. tool_id
            // picks the registry path that slug is written to, and the quoted resource name keeps
            // its space.
            Assert.Equal(80, client.SetRegResponse("tool_id=999003&status=80&slug=http://x/?a=b&library_resources=((999004 \"a b.jpg\"))&&junk"));
            Assert.Equal("http://x/?a=b", RegistryUtil.GetReg(AppUtil.GetRegistryPath(999003), "slug"));
            Assert.Equal(new[] { "a b.jpg" }, AppUtil.GetResources(999004));
            // A status of 10 and a reply with no pairs both come back as 500.
            Assert.Equal(500, client.SetRegResponse("status=10"));
            Assert.Equal(500, client.SetRegResponse("Error: refused"));
        }

        [Fact]
        public void DownloadsBringTheFilesWithProgress()
        {
            // Both folders are removed so every download starts from nothing.
            if (Directory.Exists(AppUtil.UserPath)) Directory.Delete(AppUtil.UserPath, true);
            if (Directory.Exists(LibraryUtil.libraryBasePath)) Directory.Delete(LibraryUtil.libraryBasePath, true);
            var reports = new Reports();
            Assert.Equal("status=12", Task.Run(() => FileUtil.DownloadMultipleFilesAsync(new List<string> { "plan57.jpg", "ac57.VLX" }, reports)).Result);
            // With two files the reports are 1 at the start, then 50 and 100 after each file.
            Assert.Equal(new[] { 1, 50, 100 }, reports.Percents);
            Assert.True(File.Exists(Path.Combine(AppUtil.UserPath, "ac57.VLX")));

            string single = Path.Combine(AppUtil.UserPath, "plan59.jpg");
            reports = new Reports();
            Assert.Equal("status=12", Task.Run(() => FileUtil.DownloadFileAsync(single, reports)).Result);
            Assert.Equal(100, reports.Percents.Last());
            Assert.Equal(File.ReadAllBytes(single).Length, new FileInfo(single).Length);

            Assert.Equal("status=12", Task.Run(() => LibraryUtil.DownloadLibraryFilesAsync(new List<string> { "blocks58.dwg", "CW70-A.png" }, new Reports())).Result);
            Assert.True(File.Exists(LibraryUtil.GetFilePath("CW70-A.png")));

            // A missing file gives 210, but the other file in the same list is still downloaded.
            Assert.Equal("status=210", Task.Run(() => FileUtil.DownloadMultipleFilesAsync(new List<string> { "missing.jpg", "ac59.VLX" }, new Reports())).Result);
            Assert.True(File.Exists(Path.Combine(AppUtil.UserPath, "ac59.VLX")));
            Assert.Equal("status=210", Task.Run(() => FileUtil.DownloadFileAsync(Path.Combine(AppUtil.UserPath, "missing.jpg"))).Result);
            Assert.Equal("status=210", Task.Run(() => LibraryUtil.DownloadLibraryFilesAsync(new List<string> { "missing.dwg" }, new Reports())).Result);

            // A file that is open elsewhere, or a folder in its place, is not written.
            using (File.OpenRead(Path.Combine(AppUtil.UserPath, "ac57.VLX")))
            using (File.OpenRead(LibraryUtil.GetFilePath("CW70-A.png")))
            {
                // File.OpenRead shares only reading, so the download cannot open the file for
                // writing and returns 340.
                Assert.Equal("status=340", Task.Run(() => FileUtil.DownloadMultipleFilesAsync(new List<string> { "ac57.VLX" }, new Reports())).Result);
                Assert.Equal("status=340", Task.Run(() => LibraryUtil.DownloadLibraryFilesAsync(new List<string> { "CW70-A.png" }, new Reports())).Result);
            }
            // A folder at the file's path also blocks the write.
            Directory.CreateDirectory(LibraryUtil.GetFilePath("CW70-B.png"));
            Assert.Equal("status=340", Task.Run(() => LibraryUtil.DownloadLibraryFilesAsync(new List<string> { "CW70-B.png" }, new Reports())).Result);
            Directory.Delete(LibraryUtil.GetFilePath("CW70-B.png"));
        }

        [Fact]
        public void ServerThatIsDownGivesErrorStatuses()
        {
            var client = _portal.NewClient();
            // Nothing listens on port 9 of loopback, so the request fails; the finally block
            // restores the address for later tests sharing the fixture.
            Environment.SetEnvironmentVariable("TORVANEX_SERVER", "http://127.0.0.1:9");
            try
            {
                string response = Task.Run(() => client.PostRequest("get_user_library", new Reports())).Result;
                Assert.StartsWith("Error:", response);
                Assert.Equal(500, client.SetRegResponse(response));
                Assert.Equal("status=200", Task.Run(() => FileUtil.DownloadMultipleFilesAsync(new List<string> { "plan57.jpg" }, new Reports())).Result);
                Assert.Equal("status=200", Task.Run(() => LibraryUtil.DownloadLibraryFilesAsync(new List<string> { "plan57.jpg" }, new Reports())).Result);
                // A single-file download reports 340 here, not the 200 of the list downloads.
                Assert.Equal("status=340", Task.Run(() => FileUtil.DownloadFileAsync(Path.Combine(AppUtil.UserPath, "plan57.jpg"))).Result);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TORVANEX_SERVER", _portal.Server);
            }
        }

        [Fact]
        public void ProductFilesAndVersionsGoThroughTheHost()
        {
            Assert.Equal(55, Call(_portal.NewClient(), "get_bundle_library"));
            // Deleting 61 first leaves it absent whatever earlier tests did, so it is neither up
            // to date nor resettable.
            AppUtil.Delete(61);
            Assert.Equal("status=12", Task.Run(() => FileUtil.DownloadMultipleFilesAsync(new List<string> { "plan57.jpg", "ac57.VLX", "ac59.VLX" }, new Reports())).Result);
            Assert.False(AppUtil.IsUpToDate(57));
            Assert.True(AppUtil.IsUpToDate(59));
            Assert.False(AppUtil.IsUpToDate(61));
            Assert.True(AppUtil.ResetRegistry(59));
            Assert.False(AppUtil.ResetRegistry(61));
            Assert.Null(AppUtil.GetVersion(59));

            Assert.True(AppUtil.Delete(57));
            Assert.False(File.Exists(Path.Combine(AppUtil.UserPath, "plan57.jpg")));
            Assert.True(File.Exists(Path.Combine(AppUtil.UserPath, "ac59.VLX")));

            // Plgs values are joined with spaces into act_prodids, the same field Call sends; once
            // the key is gone GetPlgs returns null.
            RegistryUtil.SetReg(AppUtil.GetRegistryPath(), "Plgs", new[] { "58", "61" });
            Assert.Equal("58 61", AppUtil.GetPlgs()["act_prodids"]);
            RegistryUtil.DelReg(AppUtil.GetRegistryPath(), "Plgs");
            Assert.Null(AppUtil.GetPlgs());
        }
    }
}
