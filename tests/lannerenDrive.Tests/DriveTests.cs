/*
 * Integration tests for the lanneren Drive client against an in-process cloud server: sign-in, the
 * in-memory project cache, the SQLite cache database, reconnection, the local HTTP API, TLS
 * checks, list painting and the Explorer property-page pipe. Services() builds the
 * dependency-injection container as Startup wires it and writes the configuration and provider
 * into Program's private statics, where the services look them up; each call replaces them, so the
 * container built last wins. Project and SignedInCache set up a server-side project and a
 * signed-in, online cache over it. Tests that start background work (pipe service, reconnect
 * service, mounted drive, TLS accept loop) stop or dispose it in the test or in a finally block.
 */
using System;
using System.IO;
using System.Reflection;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using lanneren.Drive;
using lanneren.Drive.CacheProvider;
using lanneren.Drive.Logging;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Xunit;

namespace lannerenDrive.Tests
{
    public class DriveTests
    {
        /// <summary>The services as Startup.ConfigureServices wires them, with the program's logger.</summary>
        private static IServiceProvider Services()
        {
            // Only the log prefix and an Error level are configured, so test logging stays limited
            // to errors.
            var configuration = new ConfigurationBuilder().AddInMemoryCollection(new System.Collections.Generic.Dictionary<string, string>
            {
                { "Logging:LogFilePrefix", "lanneren" }, { "Logging:LogLevel:Default", "Error" }
            }).Build();
            DefaultSettings.Initialize();
            var services = new ServiceCollection();
            services.AddSingleton<IConfiguration>(configuration);
            services.AddLogging(logging => logging.AddLogger());
            new Startup(configuration).ConfigureServices(services);
            var provider = services.BuildServiceProvider();
            // Main keeps both in Program's statics; the services read them from there.
            var program = typeof(Startup).Assembly.GetType("lanneren.Drive.Program");
            // Both statics are set by reflection; every later Services() call overwrites them for
            // all tests in the process.
            program.GetField("_configuration", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, configuration);
            program.GetProperty("ServiceProvider").SetValue(null, provider);
            return provider;
        }

        /// <summary>A project's cache as DriveItem.Mount builds it (without the Dokan drive), signed in and online.</summary>
        private static async Task<InMemoryCache> SignedInCache(lanneren.CloudServer.CloudServer server, string projectGuid)
        {
            // Every test here that expects a Success sign-in first sets the server's extension
            // version to this assembly's version.
            server.ExtensionVersion = typeof(Startup).Assembly.GetName().Version.ToString();
            var services = Services();
            var auth = services.GetRequiredService<AuthorizationService>();
            Assert.Equal(AuthorizationResult.Success, await auth.AuthorizeAsync(server.Url, "user", "secret", false));
            var reconnect = services.GetRequiredService<ReconnectService>();
            await reconnect.SetOnline(server.Url);
            // A fresh folder under the temp path keeps each cache's work and cache subfolders
            // apart from other tests.
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            var loggerFactory = services.GetRequiredService<lanneren.Drive.Logging.LoggerFactory>();
            // The cache gets the same authorization and reconnect instances that were just used to
            // sign in and go online, so it starts from that state.
            return new InMemoryCache(server.Url, Directory.CreateDirectory(Path.Combine(folder, "work")).FullName, Directory.CreateDirectory(Path.Combine(folder, "cache")).FullName,
                projectGuid, services.GetRequiredService<HttpConnectionService>().GetHttpClient(server.Url), services.GetRequiredService<ConflictsManager>(), auth,
                services.GetRequiredService<NotificationService>(), reconnect, CancellationToken.None, loggerFactory.Create("InMemoryCache"), loggerFactory);
        }

        /// <summary>
        /// Virtual paths start at the platform's separator, so Root + Documents names the project's
        /// documents folder on both Windows and Linux.
        /// </summary>
        private static readonly string Root = Path.DirectorySeparatorChar.ToString();
        private const string Documents = "Документы проекта";

        /// <summary>A project on the server with the folders every project has.</summary>
        private static lanneren.CloudServer.CloudServer.StoredObject Project(lanneren.CloudServer.CloudServer server, out lanneren.CloudServer.CloudServer.StoredObject documents)
        {
            // A null parent makes the project a top-level object; true creates folders, while
            // files below pass false with their content bytes.
            var project = server.AddObject(null, "Project", true);
            documents = server.AddObject(project.Guid, Documents, true);
            server.AddObject(project.Guid, "Ссылки", true);
            return project;
        }

        [Fact]
        public async Task ListsProjectFiles()
        {
            using (var server = new lanneren.CloudServer.CloudServer())
            {
                server.AddUser("user", "secret");
                var project = Project(server, out var documents);
                server.AddObject(documents.Guid, "Docs", true);
                server.AddObject(documents.Guid, "a.txt", false, Encoding.UTF8.GetBytes("v1"));
                using (var cache = await SignedInCache(server, project.Guid))
                {
                    // The root shows the project's folders and the drive's own Корзина and Согласования.
                    Assert.Equal(new[] { "Документы проекта", "Корзина", "Согласования", "Ссылки" }, cache.FindFiles(Root).Select(f => f.FileName).OrderBy(n => n, StringComparer.Ordinal));
                    var files = cache.FindFiles(Root + Documents);
                    // Length 2 is the byte count of "v1" in UTF-8.
                    Assert.Contains(files, f => f.FileName == "a.txt" && f.Length == 2);
                    Assert.Contains(files, f => f.FileName == "Docs" && f.Attributes.HasFlag(FileAttributes.Directory));
                }
            }
        }

        [Fact]
        public async Task LockUploadAndRestoreVersion()
        {
            using (var server = new lanneren.CloudServer.CloudServer())
            {
                server.AddUser("user", "secret");
                var project = Project(server, out var documents);
                var file = server.AddObject(documents.Guid, "a.txt", false, Encoding.UTF8.GetBytes("v1"));
                using (var cache = await SignedInCache(server, project.Guid))
                {
                    // The folders are listed from the root down, as a drive would be browsed, so
                    // the cache knows a.txt before it is locked.
                    cache.FindFiles(Root);
                    cache.FindFiles(Root + Documents);
                    // The cache lists the top folders in the background when it starts; a listing
                    // still under way when the file is locked would bring back its unlocked state.
                    await Task.Delay(1000);
                    string path = Path.Combine(Root, Documents, "a.txt"), local = Path.GetTempFileName();
                    Assert.True(await cache.LockObjectAsync(path));
                    // The lock state comes back as XML naming the signed-in user.
                    Assert.Equal("<data><lockeduser>user</lockeduser></data>", cache.GetLockedUserOrIsDirectory(path));
                    File.WriteAllText(local, "v2");
                    // The local file supplies the new content and the server object is identified
                    // by its guid, so the server adds a second version.
                    await cache.UploadFileAsync(path, new FileSystemElement { ExplorerPath = local }, new FileSystemElement { Guid = file.Guid, Description = "a.txt" });
                    Assert.Equal(2, file.Versions.Count);
                    var versions = await cache.GetVersions(path);
                    Assert.Contains("<guid>" + file.Versions[0].Guid + "</guid>", versions);
                    Assert.Contains("<allowrestoring>True</allowrestoring>", versions);
                    // Restoring the first version returns 0 and makes index 0 the server's active
                    // version again.
                    Assert.Equal(0, await cache.RestoreVersion(path, file.Versions[0].Guid));
                    Assert.Equal(0, file.Active);
                }
            }
        }

        [Fact]
        public async Task SavingOverTempNameKeepsFileContent()
        {
            using (var server = new lanneren.CloudServer.CloudServer())
            {
                server.AddUser("user", "secret");
                var project = Project(server, out var documents);
                server.AddObject(documents.Guid, "a.txt", false, Encoding.UTF8.GetBytes("v1"));
                using (var cache = await SignedInCache(server, project.Guid))
                {
                    cache.FindFiles(Root);
                    cache.FindFiles(Root + Documents);
                    string path = Path.Combine(Root, Documents, "a.txt"), temp = Path.Combine(Root, Documents, "~WRL0001.tmp");
                    // The file is downloaded first so there is local content for the move to
                    // carry.
                    cache.DownloadFile(path, cache.GetExplorerPath(path), FileMode.Open);
                    // An editor saving the file first renames it to a temporary name.
                    cache.Move(path, temp, false, true, false);
                    // The content must still be "v1" under the temporary name; an empty or missing
                    // file here means the move lost the local copy.
                    Assert.Equal("v1", File.ReadAllText(cache.GetExplorerPath(temp)));
                }
            }
        }

        [Fact]
        public void CacheDatabaseKeepsLengthOfFileOver2GB()
        {
            var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            // One temp folder serves as both folder arguments, and a null logger discards output.
            var db = new SqliteDatabaseCache(folder, folder, "project", Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance);
            string path = Path.Combine(Root, Documents, "big.dwg");
            db.AddOrUpdate(path, new FileSystemElement { Guid = "g", Type = FileSystemElementType.File, ParentVirtualPath = Root + Documents, Description = "big.dwg",
                CreationTime = DateTime.Now, ModifiedTime = DateTime.Now, ExplorerPathGuid = "e", LockUser = "", Length = 3000000000 });
            Assert.Equal(3000000000, db.Get(path, false).Length);
        }

        [Fact]
        public async Task LoginToServer()
        {
            using (var server = new lanneren.CloudServer.CloudServer())
            {
                server.AddUser("user", "secret");
                // The server's extension module matches this program's version.
                server.ExtensionVersion = typeof(Startup).Assembly.GetName().Version.ToString();
                var auth = Services().GetRequiredService<AuthorizationService>();
                var result = await auth.AuthorizeAsync(server.Url, "user", "secret", false);
                Assert.Equal(AuthorizationResult.Success, result);
                // Success must also leave the service reporting this server as signed in.
                Assert.True(auth.IsUserAuthorized(server.Url));
            }
        }

        [Fact]
        public async Task WrongPasswordGetsProgramsAnswer()
        {
            using (var server = new lanneren.CloudServer.CloudServer())
            {
                server.AddUser("user", "secret");
                var auth = Services().GetRequiredService<AuthorizationService>();
                // A wrong password must map to WrongLoginOrPassword, and no signed-in state may
                // remain.
                Assert.Equal(AuthorizationResult.WrongLoginOrPassword, await auth.AuthorizeAsync(server.Url, "user", "wrong", false));
                Assert.False(auth.IsUserAuthorized(server.Url));
            }
        }
    
        [Fact]
        public async Task CancelledLoginIsNotSuccess()
        {
            using (var server = new lanneren.CloudServer.CloudServer())
            {
                server.AddUser("user", "secret");
                var auth = Services().GetRequiredService<AuthorizationService>();
                // The token is cancelled before the call starts; cancellation must come back as
                // ServerNotAvailable, not as an exception or a sign-in.
                Assert.Equal(AuthorizationResult.ServerNotAvailable, await auth.AuthorizeAsync(server.Url, "user", "secret", false, new CancellationToken(true)));
                Assert.False(auth.IsUserAuthorized(server.Url));
            }
        }

        [Fact]
        public async Task UnreachableServerIsProbedAgainNotSignedOut()
        {
            // Services and URL are kept outside the using block so they outlive the server, whose
            // disposal closes its port.
            IServiceProvider services;
            string url;
            using (var server = new lanneren.CloudServer.CloudServer())
            {
                server.AddUser("user", "secret");
                server.ExtensionVersion = typeof(Startup).Assembly.GetName().Version.ToString();
                services = Services();
                Assert.Equal(AuthorizationResult.Success, await services.GetRequiredService<AuthorizationService>().AuthorizeAsync(server.Url, "user", "secret", false));
                // A recent-authentication entry for this server's URL is stored alongside the
                // sign-in.
                services.GetRequiredService<RecentAuthenticationService>().Add("db", "user", server.Url, "user", "User", Guid.NewGuid().ToString(), "Project", "", "", "False", "Z", "100", "0", "False");
                url = server.Url;
            }
            // The server is gone: its port refuses connections.
            var reconnect = services.GetRequiredService<ReconnectService>();
            var failed = new TaskCompletionSource<AuthorizationResult>();
            // Any unsuccessful reconnect result completes this source, which the wait below must
            // never see.
            reconnect.ServerConnectionRestoredUnsuccessfully += (s, result) => { failed.TrySetResult(result); return Task.CompletedTask; };
            await reconnect.SetOnline(url);
            // Going online then offline marks the connection as lost and starts the probing.
            reconnect.SetOffline(url, true);
            // The first probe comes 10 s after the loss; a refused connection is retried, not answered with a refresh-token login that fails.
            Assert.NotSame(failed.Task, await Task.WhenAny(failed.Task, Task.Delay(13000)));
            Assert.False(reconnect.IsOnline(url));
            // Disposing the service ends its probing so it does not outlive the test.
            reconnect.Dispose();
        }

        [Fact]
        public async Task LocalApiAnswersOnItsPort()
        {
            using (var server = new lanneren.CloudServer.CloudServer())
            {
                server.AddUser("user", "secret");
                server.ExtensionVersion = typeof(Startup).Assembly.GetName().Version.ToString();
                Services();
                // Binding to port 0 lets the system pick a free port; the listener is stopped
                // right away so the local server can take that port.
                var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
                listener.Start();
                DefaultSettings.Port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port.ToString();
                listener.Stop();
                // The local server as Main builds it; its Startup.Configure hands its services to Program.
                var program = typeof(Startup).Assembly.GetType("lanneren.Drive.Program");
                // CreateWebHostBuilder is called as Main calls it, with an empty argument list.
                var builder = (Microsoft.AspNetCore.Hosting.IWebHostBuilder)program.GetMethod("CreateWebHostBuilder").Invoke(null, new object[] { new string[0] });
                // The configuration comes back from the Program static that Services() set.
                var configuration = (IConfiguration)program.GetField("_configuration", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                using (var host = Microsoft.AspNetCore.Hosting.HostingAbstractionsWebHostBuilderExtensions.UseConfiguration(builder, configuration).Build())
                using (var client = new System.Net.Http.HttpClient { BaseAddress = new Uri("http://localhost:" + DefaultSettings.Port + "/") })
                {
                    await host.StartAsync();
                    // A server value that is not a URL must be answered with 422 Unprocessable
                    // Entity.
                    var answer = await client.PostAsync("api/drive/login", new System.Net.Http.StringContent("{\"server\":\"not a url\"}", Encoding.UTF8, "application/json"));
                    Assert.Equal(422, (int)answer.StatusCode);
                    // The provider is read again after StartAsync because the running host has
                    // replaced the one Services() stored.
                    var services = (IServiceProvider)program.GetProperty("ServiceProvider").GetValue(null);
                    Assert.Equal(AuthorizationResult.Success, await services.GetRequiredService<AuthorizationService>().AuthorizeAsync(server.Url, "user", "secret", false));
                    // api/test must report the extension version the server announces.
                    Assert.Contains("\"serverVersion\":\"" + server.ExtensionVersion + "\"", await client.GetStringAsync("api/test?server=" + Uri.EscapeDataString(server.Url)));
                    // A browser page may read the answers only when it comes from a server entered at the login.
                    services.GetRequiredService<Service>().AddServer(server.Url);
                    // Sends a request with the given Origin and returns the
                    // Access-Control-Allow-Origin header value, or null when the header is absent.
                    async Task<string> AllowedOrigin(string origin)
                    {
                        var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, "api/test?server=" + Uri.EscapeDataString(server.Url));
                        request.Headers.Add("Origin", origin);
                        var response = await client.SendAsync(request);
                        return response.Headers.TryGetValues("Access-Control-Allow-Origin", out var allowed) ? allowed.Single() : null;
                    }
                    // GetLeftPart(Authority) keeps only scheme, host and port, the form a browser
                    // sends as Origin.
                    var own = new Uri(server.Url).GetLeftPart(UriPartial.Authority);
                    // An origin never entered at login gets no allow header; the server's own
                    // origin is echoed back.
                    Assert.Null(await AllowedOrigin("http://example.org"));
                    Assert.Equal(own, await AllowedOrigin(own));
                }
            }
        }

        [Fact]
        public async Task UntrustedCertificatesFlagStillChecksServerCertificate()
        {
            Services();
            // A server on this machine whose certificate is self-signed.
            var certificate = new System.Security.Cryptography.X509Certificates.X509Certificate2(Path.Combine(Path.GetDirectoryName(typeof(DriveTests).Assembly.Location), "localhost.pfx"), "");
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var url = "https://localhost:" + ((System.Net.IPEndPoint)listener.LocalEndpoint).Port + "/";
            // Answers each connection until the listener stops.
            _ = Task.Run(() =>
            {
                // A failed handshake or read is swallowed so the loop keeps serving; once the
                // listener stops, AcceptTcpClient throws outside the try and the loop ends.
                while (true)
                    using (var ssl = new System.Net.Security.SslStream(listener.AcceptTcpClient().GetStream()))
                    {
                        try
                        {
                            ssl.AuthenticateAsServer(certificate);
                            ssl.Read(new byte[4096], 0, 4096);
                            // Content-Length 2 matches the two-byte body "ok".
                            var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 2\r\nConnection: close\r\n\r\nok");
                            ssl.Write(answer, 0, answer.Length);
                        }
                        catch (Exception) { }
                    }
            });
            try
            {
                using (var client = new lanneren.Drive.CustomHttp.CustomHttpClient(url, Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance, allowUntrustedCertificates: true))
                {
                    // Even built with allowUntrustedCertificates: true, the client must refuse the
                    // self-signed certificate.
                    await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => client.GetStringAsync(url));
                    client.AllowUntrustedCertificates();
                    // Calling AllowUntrustedCertificates afterwards must not change that: the
                    // request still fails.
                    await Assert.ThrowsAsync<System.Net.Http.HttpRequestException>(() => client.GetStringAsync(url));
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        private class PaintedProjects : CustomListViewForProjects
        {
            /// <summary>
            /// Exposes the protected OnDrawItem so a single row can be drawn into a fixed 400 by
            /// 100 rectangle.
            /// </summary>
            public void PaintRow(System.Drawing.Graphics g, int index) =>
                OnDrawItem(new DrawListViewItemEventArgs(g, Items[index], new System.Drawing.Rectangle(0, 0, 400, 100), index, ListViewItemStates.Default));
        }

        [Fact]
        public void ArchivedAndPrivateProjectRowsPaintAtDoubleScale()
        {
            Services();
            // The scale factor is a private static, so it is saved, set by reflection and restored
            // in finally.
            var scale = typeof(Startup).Assembly.GetType("lanneren.Drive.DisplayHelper").GetField("_scaleFactor", BindingFlags.NonPublic | BindingFlags.Static);
            var before = scale.GetValue(null);
            // Display scaling at 200 %.
            scale.SetValue(null, 2f);
            try
            {
                // The main form sets the usage bar's thickness when it loads.
                using (var list = new PaintedProjects { LineThickness = 4 })
                using (var bitmap = new System.Drawing.Bitmap(400, 100))
                using (var g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    // One archived and one private project, each with 100 of total space, cover
                    // the two row styles under test.
                    list.Add(new ProjectView(new lanneren.Drive.DataTransferObjects.ObjectDto { Guid = "a", Description = "Archive", IsArchive = true, TotalSpace = 100 }));
                    list.Add(new ProjectView(new lanneren.Drive.DataTransferObjects.ObjectDto { Guid = "p", Description = "Private", IsPrivate = true, TotalSpace = 100 }));
                    // No pixels are checked: the test passes when painting both rows at double
                    // scale throws nothing.
                    list.PaintRow(g, 0);
                    list.PaintRow(g, 1);
                }
            }
            finally
            {
                scale.SetValue(null, before);
            }
        }

        private class OpenedPage : lanneren.AttributesPropertySheet.AttributesPropertyPage
        {
            /// <summary>
            /// The base page gets a callback that does nothing; Open exposes the protected
            /// initialisation the shell calls.
            /// </summary>
            public OpenedPage() : base(_ => { }) { }
            public void Open(SharpShell.SharpPropertySheet.SharpPropertySheet sheet) => OnPropertyPageInitialised(sheet);
        }

        /// <summary>One request over the program's pipe, as the Explorer property page sends it; the unescaped answer.</summary>
        private static string Ask(string request)
        {
            using (var pipe = new NamedPipeClientStream(".", "lannerenPipe", PipeDirection.InOut))
            {
                // Connects to the pipe on the local machine, waiting at most 5 s for the server.
                pipe.Connect(5000);
                // AutoFlush sends the request line at once, and both streams leave the pipe open
                // so only the using block closes it.
                var writer = new StreamWriter(pipe, Encoding.UTF8, 256, true) { AutoFlush = true };
                var reader = new StreamReader(pipe, Encoding.UTF8, false, 256, true);
                writer.WriteLine(request);
                // Exactly one line comes back per request; it arrives escaped and is unescaped
                // here.
                return Uri.UnescapeDataString(reader.ReadLine());
            }
        }

        [Fact]
        public void PropertyPageAsksAboutFileOfNoMountedDrive()
        {
            // Resolving the service is the only step before Ask, so that is what makes the pipe
            // available.
            var pipeService = Services().GetRequiredService<IconOverlayNamedPipeService>();
            // The request the Explorer property page sends first.
            Assert.Equal(string.Empty, Ask("<data><command>lockeduser</command><path>Q:\\a.txt</path></data>"));
            // Stopping the service frees the pipe name for later tests.
            pipeService.Stop();
        }

        [Fact]
        public async Task PropertyPageShowsLockHolderAndVersionsOfMountedFile()
        {
            using (var server = new lanneren.CloudServer.CloudServer())
            {
                server.AddUser("user", "secret");
                server.ExtensionVersion = typeof(Startup).Assembly.GetName().Version.ToString();
                var project = Project(server, out var documents);
                var file = server.AddObject(documents.Guid, "a.txt", false, Encoding.UTF8.GetBytes("v1"));
                // A second version is added and made active, and another user holds the lock, so
                // the page has two versions and a lock holder to show.
                file.Versions.Add((Guid.NewGuid().ToString(), DateTime.Now, Encoding.UTF8.GetBytes("v2")));
                file.Active = 1;
                file.LockUser = "other";
                var services = Services();
                var pipeService = services.GetRequiredService<IconOverlayNamedPipeService>();
                // Signed in and online, then the project mounted as Program.AuthorizeWithRefreshToken does it.
                Assert.Equal(AuthorizationResult.Success, await services.GetRequiredService<AuthorizationService>().AuthorizeAsync(server.Url, "user", "secret", false));
                await services.GetRequiredService<ReconnectService>().SetOnline(server.Url);
                var drives = services.GetRequiredService<DriveItemsManager>();
                // The project is registered for drive letter N, which the path below uses.
                drives.Add("db", "user", server.Url, "user", "N", project.Guid, "Project", false);
                var mounted = new TaskCompletionSource();
                drives.Mount(project.Guid, "", 1000, 1000, false, Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName, mounted);
                // The stand-in Dokan library lets the mount start; without it this never completes.
                Assert.Same(mounted.Task, await Task.WhenAny(mounted.Task, Task.Delay(10000)));
                Assert.True(drives.IsMounted(project.Guid));
                try
                {
                    string path = "N:" + Path.Combine(Root, Documents, "a.txt");
                    var lockedUser = "";
                    // Polls at most 50 times at 100 ms, about 5 s, since the pipe answers empty
                    // until the mounted drive is known.
                    for (int i = 0; i < 50 && lockedUser == ""; i++, await Task.Delay(100))
                        lockedUser = Ask("<data><command>lockeduser</command><path>" + path + "</path></data>");
                    Assert.Equal("<data><lockeduser>other</lockeduser></data>", lockedUser);
                    var versions = Ask("<data><command>getversions</command><path>" + path + "</path></data>");
                    Assert.Contains("<guid>" + file.Versions[0].Guid + "</guid>", versions);
                    Assert.Contains("<guid>" + file.Versions[1].Guid + "</guid>", versions);
                    // Explorer's page for that file, shown in a form. CanShowSheet is not asked: Mono's Path
                    // on Linux does not take "N:" for a root, so the page is initialised as the shell does next.
                    using (var form = new Form())
                    using (var page = new OpenedPage())
                    {
                        form.Controls.Add(page);
                        form.Show();
                        page.Open(new lanneren.AttributesPropertySheet.AttributesPropertySheet { SelectedItemPaths = new[] { path } });
                        // The lock group box must hold the holder's name in its first control.
                        Assert.Contains(page.Controls.OfType<GroupBox>(), g => g.Text == "Заблокировано" && g.Controls[0].Text == "other");
                        var tabs = page.Controls.OfType<TabControl>().Single();
                        // Selecting the second tab starts loading the versions grid; it is polled
                        // with DoEvents at most 100 times at 50 ms.
                        tabs.SelectedIndex = 1;
                        DataGridView grid = null;
                        for (int i = 0; i < 100 && grid == null; i++, Thread.Sleep(50))
                        {
                            Application.DoEvents();
                            grid = tabs.TabPages[1].Controls.OfType<DataGridView>().FirstOrDefault();
                        }
                        // Both sides are sorted because the grid's row order need not match the
                        // server's list.
                        Assert.Equal(file.Versions.Select(v => v.Guid).OrderBy(g => g), grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells["Guid"].Value).OrderBy(g => g));
                    }
                }
                finally
                {
                    // Unmount and stop run in finally so neither the drive nor the pipe outlives a
                    // failed assertion.
                    drives.GetDriveItem(project.Guid).Unmount();
                    pipeService.Stop();
                }
            }
        }
    }
}
