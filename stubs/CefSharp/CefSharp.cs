// Stand-in for CefSharp (Chromium embedded browser for WinForms), which NuGet does not serve.
// Only the members 034_NCStartScreen calls. ChromiumWebBrowser shows the page as the code hands it
// over: the text of the local HTML file and of the page in its sub frame (no script engine).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace CefSharp
{
    public interface IWebBrowser { }
    public interface ILifeSpanHandler { }
    public interface IDownloadHandler { }
    public enum ResourceType { MainFrame, SubFrame }
    public interface IRequest { string Url { get; } ResourceType ResourceType { get; } }
    public interface IRequestHandler
    {
        bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect);
    }

    public interface IFrame
    {
        long Identifier { get; }
        string Name { get; }
        bool IsMain { get; }
        string Url { get; }
        void ExecuteJavaScriptAsync(string code, string scriptUrl, int startLine);
        void LoadUrl(string url);
    }

    public interface IBrowser
    {
        IFrame MainFrame { get; }
        bool IsLoading { get; }
        void StopLoad();
        void Reload();
        void GoBack();
        void GoForward();
        List<string> GetFrameNames();
        IFrame GetFrame(string name);
    }

    [Flags]
    public enum TransitionType { LinkClicked = 0, Explicit = 1, AutoSubFrame = 3, ManualSubFrame = 4, ForwardBack = 0x01000000 }

    public class FrameLoadStartEventArgs : EventArgs
    {
        public IFrame Frame { get; set; }
        public string Url { get; set; }
        public TransitionType TransitionType { get; set; }
    }
    public class AddressChangedEventArgs : EventArgs { public string Address { get; set; } }
    public class LoadingStateChangedEventArgs : EventArgs { public bool IsLoading { get; set; } }
    public class ConsoleMessageEventArgs : EventArgs { public string Message { get; set; } public string Source { get; set; } }
    public class DownloadItem { public bool IsComplete { get; set; } public string FullPath { get; set; } }

    public static class CefSharpSettings
    {
        public static bool SubprocessExitIfParentProcessClosed { get; set; }
        public static bool ShutdownOnExit { get; set; }
        public static bool ConcurrentTaskExecution { get; set; }
    }

    public class CefSettings
    {
        public string Locale { get; set; }
        public string CachePath { get; set; }
        public string LogFile { get; set; }
        public Dictionary<string, string> CefCommandLineArgs { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Does nothing in this stub, whereas CefSharp adds command-line switches to the settings
        /// for faster off-screen rendering.
        /// </summary>
        public void SetOffScreenRenderingBestPerformanceArgs() { }
    }

    public static class Cef
    {
        /// <summary>
        /// Answers true without starting anything in this stub; CefSharp's Initialize starts the
        /// Chromium runtime and can answer false when that fails.
        /// </summary>
        public static bool Initialize(CefSettings settings) { return true; }
    }
}

namespace CefSharp.Handler
{
    public class RequestHandler : IRequestHandler
    {
        bool IRequestHandler.OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            return OnBeforeBrowse(chromiumWebBrowser, browser, frame, request, userGesture, isRedirect);
        }
        protected virtual bool OnBeforeBrowse(IWebBrowser chromiumWebBrowser, IBrowser browser, IFrame frame, IRequest request, bool userGesture, bool isRedirect)
        {
            return false;
        }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        class Frame : IFrame
        {
            internal ChromiumWebBrowser Owner;
            public long Identifier { get; set; }
            public string Name { get; set; }
            public bool IsMain { get { return Identifier == 0; } }
            public string Url { get; set; }
            /// <summary>
            /// Ignores the script in this stub, unlike CefSharp, which runs it in the frame's page.
            /// </summary>
            public void ExecuteJavaScriptAsync(string code, string scriptUrl, int startLine) { }
            public void LoadUrl(string url) { Url = url; Owner.ShowPage(); }
        }

        class Request : IRequest { public string Url { get; set; } public ResourceType ResourceType { get; set; } }

        class Browser : IBrowser
        {
            internal ChromiumWebBrowser Owner;
            public IFrame MainFrame { get { return Owner.main; } }
            /// <summary>
            /// Loading is never reported and StopLoad does nothing in this stub, as pages are read
            /// at once; CefSharp reports a page still loading and can stop it.
            /// </summary>
            public bool IsLoading { get { return false; } }
            public void StopLoad() { }
            public void Reload() { Owner.Navigate(Owner.main.Url, false); }
            public void GoBack() { if (Owner.CanGoBack) Owner.Navigate(Owner.history[--Owner.historyPos], false); }
            public void GoForward() { if (Owner.CanGoForward) Owner.Navigate(Owner.history[++Owner.historyPos], false); }
            public List<string> GetFrameNames() { return Owner.frames.Select(f => f.Name).ToList(); }
            public IFrame GetFrame(string name) { return Owner.frames.FirstOrDefault(f => f.Name == name); }
        }

        readonly Frame main;
        readonly Browser browser;
        readonly List<Frame> frames = new List<Frame>();
        readonly List<string> history = new List<string>();
        int historyPos = -1;
        readonly TextBox view = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };

        public ChromiumWebBrowser()
        {
            main = new Frame { Owner = this, Identifier = 0, Name = "" };
            browser = new Browser { Owner = this };
            Controls.Add(view);
            // No script engine: the program writes its page updates into the files, so the
            // shown pages are read again every second.
            refresh.Tick += (s, e) => ShowPage();
            refresh.Start();
        }
        readonly Timer refresh = new Timer { Interval = 1000 };

        // Mono gives the docked multiline view its one-line height again when its window is made.
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            PerformLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) refresh.Dispose();
            base.Dispose(disposing);
        }

        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IRequestHandler RequestHandler { get; set; }
        public IDownloadHandler DownloadHandler { get; set; }

        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;

        /// <summary>
        /// These answer fixed values in this stub: CefSharp reports the browser initialized only
        /// once Chromium has created it, and allows scripts in the main frame only once its page
        /// context exists.
        /// </summary>
        public bool IsBrowserInitialized { get { return true; } }
        public bool IsLoading { get { return false; } }
        public bool CanExecuteJavascriptInMainFrame { get { return false; } }
        public bool CanGoBack { get { return historyPos > 0; } }
        public bool CanGoForward { get { return historyPos < history.Count - 1; } }
        public string Address { get { return main.Url; } }
        /// <summary>The text the browser shows now: the main page and its sub frames.</summary>
        public string PageText { get { ShowPage(); return view.Text; } }

        public IBrowser GetBrowser() { return browser; }

        public void Load(string address)
        {
            if (RequestHandler != null && RequestHandler.OnBeforeBrowse(this, browser, main, new Request { Url = ToUrl(address) }, false, false))
                return;
            Navigate(ToUrl(address), true);
        }

        static string ToUrl(string address)
        {
            Uri uri;
            return Uri.TryCreate(address.Replace("\\", "/"), UriKind.Absolute, out uri) ? uri.AbsoluteUri : address;
        }

        void Navigate(string url, bool addToHistory)
        {
            if (addToHistory)
            {
                history.RemoveRange(historyPos + 1, history.Count - historyPos - 1);
                history.Add(url);
                historyPos = history.Count - 1;
            }
            main.Url = url;
            // The sub frames are those the page declares; each loads its own src.
            frames.Clear();
            HtmlAgilityPack.HtmlDocument doc = LoadDoc(url);
            var iframes = doc == null ? null : doc.DocumentNode.SelectNodes("//iframe");
            if (iframes != null)
                foreach (var f in iframes)
                    frames.Add(new Frame { Owner = this, Identifier = frames.Count + 1, Name = f.GetAttributeValue("name", f.Id), Url = f.GetAttributeValue("src", "") });
            ShowPage();
            // Chromium reports navigation asynchronously, on the UI thread here.
            Raise(() =>
            {
                // Only these two events are raised here, and LoadingStateChanged only with
                // IsLoading false; CefSharp also raises LoadingStateChanged with true when loading
                // starts, FrameLoadStart for each frame and ConsoleMessage for the page's console
                // output.
                AddressChanged?.Invoke(this, new AddressChangedEventArgs { Address = url });
                LoadingStateChanged?.Invoke(this, new LoadingStateChangedEventArgs { IsLoading = false });
            });
        }

        void Raise(Action act)
        {
            if (IsHandleCreated) BeginInvoke(act);
            else pending += act;
        }
        Action pending;

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Action act = pending;
            pending = null;
            if (act != null) BeginInvoke(act);
        }

        static HtmlAgilityPack.HtmlDocument LoadDoc(string url)
        {
            Uri uri;
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url.Replace("\\", "/"), UriKind.Absolute, out uri) || !uri.IsFile || !File.Exists(uri.LocalPath))
                return null;
            var doc = new HtmlAgilityPack.HtmlDocument();
            doc.Load(uri.LocalPath);
            return doc;
        }

        static string TextOf(HtmlAgilityPack.HtmlDocument doc)
        {
            if (doc == null) return "";
            // What the page's style sheet hides (class "hidden"), scripts and styles are not shown.
            var gone = doc.DocumentNode.SelectNodes("//script|//style|//*[contains(concat(' ', @class, ' '), ' hidden ')]");
            if (gone != null)
                foreach (var n in gone) n.Remove();
            var body = doc.DocumentNode.SelectSingleNode("//body") ?? doc.DocumentNode;
            var lines = body.InnerText.Split('\n').Select(l => System.Net.WebUtility.HtmlDecode(l).Trim()).Where(l => l.Length > 0);
            return string.Join(Environment.NewLine, lines);
        }

        void ShowPage()
        {
            string text = TextOf(LoadDoc(main.Url));
            foreach (Frame f in frames)
                text += Environment.NewLine + Environment.NewLine + TextOf(LoadDoc(f.Url));
            if (view.Text != text) view.Text = text;
        }
    }
}
