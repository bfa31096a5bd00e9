/*
 * Tests for the start screen that drive MainWindow, XmlParser and AppUpdater inside the test
 * process, plus one run of the program under mono. Profile builds a throwaway profile folder for
 * each call. It copies ssini.xml and the htmls pages from the output's ncss_files folder and
 * writes an ini.xml that holds licence data, a single recent file and whatever parameters the
 * caller adds. ShowAndWait shows a window and pumps its messages until the embedded browser's page
 * text passes a check. Message boxes the program raises are caught by WinForms timers, whose ticks
 * run inside the box's modal loop and close it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using CefSharp.WinForms;
using Xunit;

namespace NCStartScreen.Tests
{
    // Run under xvfb-run with MONO_IOMAP=all: the program builds its paths with backslashes and
    // lowercases them, so each profile lives in a lowercase folder.
    public class StartScreenTests
    {
        static string Profile(string mainAppParams, string appParams = "")
        {
            // GUID format "N" is lowercase hex with no dashes, so the whole folder path is already
            // lowercase and stays valid after the program lowercases it.
            string dir = Path.Combine("/tmp", "ncsstest_" + Guid.NewGuid().ToString("N"));
            string src = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ncss_files");
            Directory.CreateDirectory(Path.Combine(dir, "htmls"));
            File.Copy(Path.Combine(src, "ssini.xml"), Path.Combine(dir, "ssini.xml"));
            foreach (string f in Directory.GetFiles(Path.Combine(src, "htmls")))
                File.Copy(f, Path.Combine(dir, "htmls", Path.GetFileName(f)));
            // The single recent file, plan.dwg, is the text the tests later wait for in the
            // rendered page and in the generated files.html.
            File.WriteAllText(Path.Combine(dir, "ini.xml"),
                "<doc><AppParams>" + appParams + "</AppParams><MainAppParams><Name>Platform App 24.0</Name><AppNames><MainLicense>App 24</MainLicense></AppNames>" +
                "<License><Value>COMMERCIAL</Value><NFR>0</NFR><Days>120</Days><EndDate>31.12.2030</EndDate><SN>SN-1</SN></License>" +
                mainAppParams + "</MainAppParams>" +
                "<Files><File><Name>/home/user/plan.dwg</Name><Size>2048</Size><OpenDateTime>01.02.2024 10:30:00</OpenDateTime></File></Files></doc>");
            // Callers take the folder of this path to find the files the window writes next to
            // ini.xml.
            return Path.Combine(dir, "ini.xml");
        }

        static string ShowAndWait(MainWindow window, Func<string, bool> until)
        {
            window.Show();
            // The browser is one level below the window's own controls; Single throws if that
            // level holds none or more than one.
            ChromiumWebBrowser browser = window.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<ChromiumWebBrowser>().Single();
            DateTime end = DateTime.Now.AddSeconds(15);
            // The page renders asynchronously. DoEvents lets the browser's callbacks run on this
            // thread, and the 15-second limit stops a page that never matches from hanging the
            // test. The text is still returned so the asserts can report it.
            while (!until(browser.PageText) && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return browser.PageText;
        }

        [Fact]
        public void WindowOpensWithTheRecentFilesOfTheIniAndCopiesAPackagesPageFiles()
        {
            // The package holds ss20/ncss_files with last.version "3" and extra.html; the
            // package's Name "mod" becomes the prefix of the copied mod_last.version.
            string package = Path.Combine("/tmp", "ncsspkg_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(package, "ss20", "ncss_files"));
            File.WriteAllText(Path.Combine(package, "ss20", "ncss_files", "last.version"), "3");
            File.WriteAllText(Path.Combine(package, "ss20", "ncss_files", "extra.html"), "<html></html>");
            string ini = Profile("<Status><Value>2</Value></Status><Packages><Package><Name>mod</Name><Path>" + package + "</Path></Package></Packages>");
            using (MainWindow window = new MainWindow(new[] { ini }))
            {
                Assert.True(window.IsReady);
                string text = ShowAndWait(window, t => t.Contains("plan.dwg"));
                Assert.Contains("plan.dwg", text);
                // files.html in the profile's htmls folder is written from the ini's Files list.
                Assert.Contains("plan.dwg", File.ReadAllText(Path.Combine(Path.GetDirectoryName(ini), "htmls", "files.html")));
                Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(ini), "extra.html")));
                Assert.Equal("3", File.ReadAllText(Path.Combine(Path.GetDirectoryName(ini), "mod_last.version")));
            }
        }

        [Fact]
        public void LicencePageCarriesTheStatusAndTheVersionCheckAnswer()
        {
            var listener = new HttpListener();
            // Next excludes its upper bound, so the port falls in 20000–39999. BeginGetContext is
            // called once, so the listener answers only the first request, with version 99.
            int port = new Random().Next(20000, 40000);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            listener.BeginGetContext(ar =>
            {
                HttpListenerContext ctx = listener.EndGetContext(ar);
                byte[] body = Encoding.ASCII.GetBytes("{\"version\": 99,\"date\":\"x\"}");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }, null);
            // NewVersionCheckUrl points the program's version check at the local listener, and the
            // test expects PageToShow 2 to bring up the licence page.
            string ini = Profile("<Status><Value>2</Value><PageToShow>2</PageToShow></Status>",
                "<NewVersionCheckUrl>http://127.0.0.1:" + port + "/version</NewVersionCheckUrl>");
            using (MainWindow window = new MainWindow(new[] { ini }))
            {
                // The version answer arrives after the page first loads, so the wait is for "99"
                // rather than for the licence text.
                string text = ShowAndWait(window, t => t.Contains("99"));
                Assert.Contains("App 24", text);
                Assert.Contains("2030", text);
                Assert.Contains("New version available: 99", text);
            }
            listener.Stop();
        }

        /// <summary>
        /// The first URL is expected to open in the window without a question; the second is
        /// expected to raise one.
        /// </summary>
        [Theory]
        [InlineData("https://www.vendor.ru/", false)]
        [InlineData("https://bestvendor.org/", true)]
        public void ListedSitesShowInTheWindowAndOtherSitesAreAskedAbout(string url, bool asks)
        {
            using (MainWindow window = new MainWindow(new[] { Profile("<Status><Value>2</Value></Status>") }))
            {
                ShowAndWait(window, t => t.Contains("plan.dwg"));
                ChromiumWebBrowser browser = window.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<ChromiumWebBrowser>().Single();
                // The program asks (a message box) whether to open a page it does not show itself.
                bool asked = false;
                // Every tick treats any open form other than the window as the question, records
                // it and closes it so that the load can go on.
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != window).ToList())
                    {
                        asked = true;
                        f.Close();
                    }
                };
                timer.Start();
                browser.Load(url);
                timer.Stop();
                Assert.Equal(asks, asked);
            }
        }

        [Fact]
        public void MissingIniGetsTheProgramsMessageAndNoWindow()
        {
            string caption = null;
            // With no ini the constructor shows a modal message. This timer's tick runs inside
            // that box's loop, keeps its caption and closes it so the constructor can return.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    caption = f.Text;
                    f.Close();
                }
            };
            timer.Start();
            // No test creates this folder, so the ini is always missing.
            MainWindow window = new MainWindow(new[] { "/tmp/ncss_missing/ini.xml" });
            timer.Stop();
            Assert.False(window.IsReady);
            Assert.Equal("Стартовый экран", caption);
        }

        [Fact]
        public void UserSettingsBusyAtLoadAreReadOnceFree()
        {
            string ini = Profile("");
            string ssvar = Path.Combine(Path.GetDirectoryName(ini), "ssvar.xml");
            File.WriteAllText(ssvar, "<doc><AppParams><TabLast>3</TabLast></AppParams></doc>");
            // FileShare.None keeps ssvar.xml unreadable until the other thread releases it after
            // one second. A parser that read only once would miss TabLast 3.
            FileStream busy = new FileStream(ssvar, FileMode.Open, FileAccess.ReadWrite, FileShare.None);
            new Thread(() => { Thread.Sleep(1000); busy.Dispose(); }).Start();
            Assert.Equal(3, new XmlParser(ini).GetAppTabLastNum());
        }

        [Fact]
        public void PinningAFileKeepsTheFilesPinnedInTheIni()
        {
            string ini = Profile("");
            // The PinnedFiles block goes in before the closing tag, so /a.dwg is already pinned
            // before the call.
            File.WriteAllText(ini, File.ReadAllText(ini).Replace("</doc>", "<PinnedFiles><File><Name>/a.dwg</Name></File></PinnedFiles></doc>"));
            new XmlParser(ini).SetRecentFilePinnedStatus("/b.dwg", true, true);
            // A fresh parser reads from disk, so both pins must have been written to the file and
            // not just held in memory.
            XmlParser xml = new XmlParser(ini);
            Assert.True(xml.getRecentFilePinnedStatus("/a.dwg") && xml.getRecentFilePinnedStatus("/b.dwg"));
        }

        // An unsigned ncss_files.zip (version 5, new.html) in an update folder; dest is where it would go.
        static void UnsignedUpdate(out string update, out string dest)
        {
            string root = Path.Combine("/tmp", "ncssupd_" + Guid.NewGuid().ToString("N"));
            string content = Path.Combine(root, "content");
            update = Path.Combine(root, "update");
            dest = Path.Combine(root, "dest");
            Directory.CreateDirectory(content);
            Directory.CreateDirectory(update);
            Directory.CreateDirectory(dest);
            File.WriteAllText(Path.Combine(content, "last.version"), "5");
            File.WriteAllText(Path.Combine(content, "new.html"), "<html></html>");
            // CreateFromDirectory stores entries relative to the content folder, so last.version
            // and new.html sit at the root of the archive.
            ZipFile.CreateFromDirectory(content, Path.Combine(update, "ncss_files.zip"));
        }

        [Fact]
        public void UpdateArchiveNotSignedLikeTheRunningProgramIsRefused()
        {
            // The test runner is a signed program, so an unsigned ncss_files.zip must not be taken.
            string update, dest;
            UnsignedUpdate(out update, out dest);

            // StatusChangedEvent may be raised off the test thread, which is why a concurrent
            // queue and an event are used; Done ends the wait.
            var statuses = new System.Collections.Concurrent.ConcurrentQueue<AppUpdater.Status>();
            var done = new ManualResetEventSlim();
            AppUpdater updater = new AppUpdater { SourceDirectory = update, NCSSFilesDestinationDirectory = dest };
            updater.StatusChangedEvent += (s, e) => { statuses.Enqueue(e.Status); if (e.Status == AppUpdater.Status.Done) done.Set(); };
            updater.StartUpdate();
            Assert.True(done.Wait(20000));
            Assert.Contains(AppUpdater.Status.SignWrong, statuses);
            Assert.False(File.Exists(Path.Combine(dest, "new.html")));
        }

        [Fact]
        public void UnsignedProgramTakesNoUpdateArchive()
        {
            // NCStartScreen.exe itself is not signed, so it has no signer to check ncss_files.zip against.
            string update, dest;
            UnsignedUpdate(out update, out dest);
            // The Dirs entries point the program at the same update folder and destination that
            // UnsignedUpdate prepared.
            string ini = Profile("<Dirs><Update>" + update + "</Update><NcSsFilesSource>" + dest + "</NcSsFilesSource></Dirs>");

            // The working directory is the test output folder so that the relative name
            // NCStartScreen.exe resolves; the program must exit within 60 seconds.
            Process program = Process.Start(new ProcessStartInfo("mono", "NCStartScreen.exe " + ini)
                { UseShellExecute = false, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
            Assert.True(program.WaitForExit(60000));
            Assert.False(File.Exists(Path.Combine(dest, "new.html")));
        }
    }
}
