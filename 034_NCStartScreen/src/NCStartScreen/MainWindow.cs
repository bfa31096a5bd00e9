/*
 * Runs a start-screen window hosting a CefSharp browser that shows local HTML pages in tabs,
 * filled from settings and status that a main application writes to ini.xml. init reads ini.xml
 * via XmlParser, copies and checks page files, starts CEF, then builds the browser and timers,
 * each step using paths set by the one before. Pages report clicks as console messages, which
 * Browser_ConsoleMessage turns into tab changes, ini.xml edits followed by a reload, or DDE
 * commands. BeforeBrowse filters each navigation against host and path lists. Timers poll ini.xml
 * and the main process, and a registered window message lets another process show, hide or close
 * the window.
 */
using CefSharp;
using CefSharp.WinForms;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.Http;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Web;
using System.Windows.Forms;

namespace NCStartScreen
{
    public partial class MainWindow : Form
    {
        /// <summary>
        /// Gives the id of a message registered by name; every process that registers the same
        /// string gets the same id, which is how MainWindow_Shown and WndProc share commands with
        /// another process.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
        static extern uint RegisterWindowMessage(string lpString);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SendMessage(IntPtr hWnd, int Msg, int wParam, IntPtr lParam);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);


        private const bool isSplashFullPage = false;

        /// <summary>
        /// Command-line arguments; parseAppArgs reads only the first element, as a replacement path
        /// for ini.xml.
        /// </summary>
        private string[] Args;
        /// <summary>
        /// Default ini.xml location under the executable's folder; parseAppArgs overwrites it when
        /// an argument is given, so it must run before loadXmlIni.
        /// </summary>
        private string pathIniXml = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ncss_files\\ini.xml");
        /// <summary>
        /// Folder of ini.xml with a trailing backslash, which lets code append names directly, as
        /// initCef does with "cefcache" and updateFilesHtml does with thumbnail paths.
        /// </summary>
        private string pathIniXmlDir;
        /// <summary>
        /// Folders whose pages count as local. Index 0 is always pathHtmlsDir and the rest come
        /// from ini.xml in order; the two-digit index in local-page click events refers to this
        /// order.
        /// </summary>
        private List<string> listExtLocalPagePath = new List<string>();
        private const string pathHtmlsDirTemp = "temp";

        /// <summary>
        /// Requested topmost state. The TopMost property is dropped whenever the window is
        /// deactivated, and the Activated and GotFocus handlers restore it from this flag.
        /// </summary>
        private bool isTopmost = false;
        /// <summary>
        /// Focus state of the main application as last reported by window-message command 6.
        /// </summary>
        private bool isMainAppFocused = false;
        /// <summary>
        /// Zero until MainWindow_Shown registers the command message; WndProc compares every
        /// incoming message against it.
        /// </summary>
        private UInt32 indexMsgStartScreenCmd;
        /// <summary>
        /// Becomes true only as the last step of a complete init and false again in deinit;
        /// invokeIfRequired drops actions from other threads while it is false.
        /// </summary>
        private bool isReady = false;
        private bool isWebBrowserReady = false;
        /// <summary>
        /// showTab sets this. reloadXmlIni clears it first and reads it afterwards to learn whether
        /// a show-tab command already displayed a page, so the page is not reloaded a second time.
        /// </summary>
        private bool isWebBrowserPageLoaded = false;
        /// <summary>
        /// Set in MainWindow_Shown. Until then, sizing, moving and deactivation during start-up do
        /// not count as user actions that turn off auto-hide or drop TopMost.
        /// </summary>
        private bool isLoaded = false;
        /// <summary>
        /// Session copy of the auto-hide setting. Clicking the page, moving or resizing the window
        /// turns it off, and closing or minimizing after the main application loads requires both
        /// this and the ini.xml flag.
        /// </summary>
        private bool isAutoHideInternal = false;
        /// <summary>
        /// Whether the window was minimized at the last SizeChanged. It keeps the resize that
        /// restores a minimized window from counting as a user resize.
        /// </summary>
        private bool wasMinimized = false;
        /// <summary>
        /// Set when a window message opens the window and cleared at the next tick of the XML or
        /// main-process timer. Focus reports that arrive in that window of at most about two
        /// seconds re-activate this window.
        /// </summary>
        private bool wasJustActivated = false;
        /// <summary>
        /// Last main-application status read from ini.xml. checkMainAppLoadingStatus compares new
        /// values with it to detect transitions.
        /// </summary>
        private int stateMainAppLast = 0;
        /// <summary>
        /// Item id of the previous page event with its prefix removed. It lets a body click that
        /// follows a click on the auto-hide box or popup accept button be ignored, so the splash
        /// stays.
        /// </summary>
        private string msgPrevEvent = "";
        /// <summary>
        /// Navigation-bar state handed to the main page by updateHtmlForGeneralParams.
        /// manageNaviButtons compares new Back, Forward and Home values with these to decide
        /// whether script must run.
        /// </summary>
        private bool isBrowserTabVisible = true;
        private bool IsBrowserButtonHomeVisible = false;
        private bool IsBrowserButtonHome = false;
        private bool IsBrowserButtonVisible = false;
        private bool IsBrowserButtonBack = false;
        /// <summary>
        /// Extra gate on Back. showTab clears it when leaving the splash, and BeforeBrowse clears
        /// it when history would lead back to the splash, so Back cannot return there by accident.
        /// </summary>
        private bool IsBrowserButtonBackAllow = false;
        private bool IsBrowserButtonForward = false;
        /// <summary>
        /// Uploader confirmation popups. DataUploader_StateChanged sets them, and the page shows
        /// them through ShowPopup and ShowPopupDetailed; the accept click or a waiting uploader
        /// state clears them.
        /// </summary>
        private bool isNeedToShowPopupWindow = false;
        private bool isNeedToShowPopupDetailedWindow = false;
        /// <summary>
        /// One-shot permission for the next navigation onto the splash page. The close button and
        /// popup accept set it before going back, and BeforeBrowse clears it after every navigation
        /// check.
        /// </summary>
        private bool isBackToSplashAllow = false;
        /// <summary>
        /// Close reason written to ini.xml in MainWindow_Closing. closeApp sets a specific code,
        /// and a close that never went through closeApp is recorded as a user close.
        /// </summary>
        private int codeLogClosedBy = LogCodeClosedByUnknown;

        /// <summary>
        /// Window handle taken from the lParam of command 3. Command 6 passes it to
        /// ActivateByWindow again when the main application regains focus.
        /// </summary>
        private IntPtr wndMainFocus = (IntPtr)0;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on pool threads, so every handler below reaches the
        /// form only through invokeIfRequired.
        /// </summary>
        private System.Timers.Timer timerSplash;
        private System.Timers.Timer timerSplashMax;
        private System.Timers.Timer timerNaviButtonsUpdate;
        private System.Timers.Timer timerXmlUpdate;

        /// <summary>
        /// Parsed ini.xml. loadXmlIni replaces the whole object on each reload, so unsaved edits in
        /// the old instance are lost unless Save was called first.
        /// </summary>
        private XmlParser XmlIni;
        /// <summary>
        /// Write time of ini.xml at the last load; checkXmlForUpdates reloads when the file's time
        /// differs.
        /// </summary>
        private DateTime XmlDateTime;
        /// <summary>
        /// Write times of each tab page at its last update. The update methods skip regeneration
        /// when the file time matches, unless they are forced.
        /// </summary>
        private DateTime FilesHtmlDateTime;
        private DateTime LicenseHtmlDateTime;
        private DateTime TrainingHtmlDateTime;
        private DateTime WhatsnewHtmlDateTime;
        private DateTime BrowserHtmlDateTime;

        /// <summary>
        /// Per-tab lists indexed by tab number; loadHtmlFilesPaths fills each with exactly
        /// NumberOfTabs entries, since the constructor argument only reserves capacity. They hold,
        /// in order: the home page, the page shown now, the page shown before, and every page
        /// visited, which getTabByAddress uses to map an address back to its tab.
        /// </summary>
        List<string> listHomePagePath = new List<string>(NumberOfTabs);
        List<string> listSrcPagePath = new List<string>(NumberOfTabs);
        List<string> listSrcPagePathPrev = new List<string>(NumberOfTabs);
        List<List<string>> listSrcPagePathAll = new List<List<string>>(NumberOfTabs);
        /// <summary>
        /// Active and previously active tab; showTab updates both, and the splash counts as tab 0.
        /// </summary>
        private int numCurrentTab = TabNumberSplash;
        private int numTabPrev = TabNumberSplash;

        /// <summary>
        /// Folder of generated pages, and the lowercased path of the main page that frames every
        /// tab. getTabMainPagePath returns this single path for all tabs, so only the subframe
        /// content changes between tabs.
        /// </summary>
        private string pathHtmlsDir;
        private string pathPageMain;

        /// <summary>
        /// Failed main-process checks. Closing happens when the count passes 2, so at start-up
        /// three failures (about six seconds) are tolerated. After any success it is set to 2, so
        /// from then on one failure closes the window.
        /// </summary>
        private int cntDdeConnectTry = 0;
        /// <summary>
        /// Created once, on the first connect, from DDE names in ini.xml and reused by every later
        /// command.
        /// </summary>
        private DdeClient ddeClient;

        private System.Timers.Timer timerMainAppCheck;
        private System.Timers.Timer timerWindowOpacity;

        /// <summary>
        /// Address last passed to webBrowser.Load. It is compared with the browser's current local
        /// path to decide whether the page in view is the one loaded, which lets updates go through
        /// script instead of a reload.
        /// </summary>
        string addresWebBrowserCurrentLocalPage = "";
        /// <summary>
        /// Subframe page waiting to be shown, cleared once the loading step has run. The next field
        /// holds the subframe page known to be in view; comparing the two decides whether the
        /// subframe must be loaded again.
        /// </summary>
        string pathSubFrameSrcPage = "";
        string pathSubFrameSrcPageLoaded = "";
        /// <summary>
        /// Last values of the page, element and tab commands read from ini.xml. Each runCommand
        /// method acts only when the value changes, so a command left in ini.xml does not repeat on
        /// every reload.
        /// </summary>
        string xmlCmdShowHtmlPage ="";
        string xmlCmdShowHtmlElementById = "";
        string xmlCmdShowTab = "";

        /// <summary>
        /// Navigation lists. MainLocals are exact paths of the main and home pages, Locals are
        /// folder paths matched as substrings, Hosts are hosts allowed inside the browser, and
        /// Exist holds URL pieces allowed inside. ExistForDefBrowser holds hosts and mailto sent to
        /// the system browser, and Except holds URL pieces that keep such links inside.
        /// </summary>
        List<string> listWhiteMainLocals;
        List<string> listWhiteLocals;
        List<string> listWhiteHosts;
        List<string> listWhiteExist;
        List<string> listWhiteExistForDefBrowser;
        List<string> listExceptExistForDefBrowser;

        /// <summary>
        /// Tab numbers index the per-tab lists and select page names in getTabName. Only Files
        /// through Whatsnew are accepted by showInitialTab and runCommandShowTab, so the splash and
        /// browser tabs are never opened from ini.xml by number.
        /// </summary>
        const int TabNumberSplash = 0;
        const int TabNumberFiles = 1;
        const int TabNumberLicense = 2;
        const int TabNumberTraining = 3;
        const int TabNumberWhatsnew = 4;
        const int TabNumberBrowser = 5;
        const int NumberOfTabs = 6;
        /// <summary>
        /// Close-reason codes stored through SetLogClosedBy.
        /// </summary>
        const int LogCodeClosedByUnknown = 0;
        const int LogCodeClosedByUser = 1;
        const int LogCodeClosedByMainAppLoaded = 2;
        const int LogCodeClosedByMainAppClosed = 3;
        const int LogCodeClosedByMainAppProcessClosed = 4;
        const int LogCodeClosedBySplashMaxTime = 5;

        /// <summary>
        /// Minimum client size at 96 DPI; alignToDisplay scales it by DisplayScale and caps it at
        /// the screen's working area.
        /// </summary>
        const int MinWidth = 1024;
        const int MinHeight = 720;

        /// <summary>
        /// Cumulative scale since start and the DPI seen last; alignToDisplay scales only by the
        /// change between the old and new DPI.
        /// </summary>
        double DisplayScale = 1;
        double DisplayWidthInches = 0;
        double DisplayDPI = 96;

        ChromiumWebBrowser webBrowser;

        AppUpdater appUpdater;
        DataUploader dataUploader;
        bool closeAppAfterUploading = false;

        ApngCreator aPngCreator;

        /// <summary>
        /// CurrVersion is parsed from the main-application version in ini.xml and NewVersion from
        /// the version service; the shared static HttpClient serves every check.
        /// </summary>
        double CurrVersion, NewVersion;
        static readonly System.Net.Http.HttpClient client = new System.Net.Http.HttpClient();
        /// <summary>
        /// Empty until a check finds a higher version; once set, getAvailableNewAppVersion returns
        /// it and starts no further checks.
        /// </summary>
        string NewVersionAvailable = "";
        bool isNewVersionCheckRunning = false;


        /// <summary>
        /// Uses the default ini.xml path beside the executable.
        /// </summary>
        public MainWindow()
        {
            init();
        }
        /// <summary>
        /// The first argument, if any, replaces the ini.xml path.
        /// </summary>
        public MainWindow(string[] args)
        {
            Args = args;
            init();
        }

        /// <summary>
        /// Builds everything in a fixed order. Arguments set the ini path, ini.xml is loaded, page
        /// files are prepared, CEF starts, and only then are the form, browser, timers and handlers
        /// created. An early return after a failed XML load or file setup leaves isReady false and
        /// InitializeComponent uncalled, which callers can see through IsReady.
        /// </summary>
        private void init()
        {
            isReady = false;
            isWebBrowserReady = false;

            isTopmost = false;
            isMainAppFocused = false;
            isLoaded = false;
            isWebBrowserPageLoaded = false;
            stateMainAppLast = XmlParser.MainAppStatusValueNotLoaded;
            wasMinimized = false;
            cntDdeConnectTry = 0;

            isBrowserTabVisible = true;
            IsBrowserButtonHomeVisible = false;
            IsBrowserButtonHome = false;
            IsBrowserButtonVisible = false;
            IsBrowserButtonBack = false;
            IsBrowserButtonForward = false;
            isNeedToShowPopupWindow = false;
            isNeedToShowPopupDetailedWindow = false;
            isBackToSplashAllow = false;

            codeLogClosedBy = LogCodeClosedByUnknown;

            wndMainFocus = (IntPtr)0;

            numCurrentTab = TabNumberSplash;
            numTabPrev = TabNumberSplash;

            DisplayScale = 1;
            DisplayWidthInches = 0;
            DisplayDPI = 96;

            xmlCmdShowHtmlPage = "";
            xmlCmdShowHtmlElementById = "";
            xmlCmdShowTab = "";

            listHomePagePath = new List<string>(NumberOfTabs);
            listSrcPagePath = new List<string>(NumberOfTabs);
            listSrcPagePathPrev = new List<string>(NumberOfTabs);
            listSrcPagePathAll = new List<List<string>>(NumberOfTabs);

            listExtLocalPagePath = new List<string>();

            // Set before any resource string is read, so messages and page ids follow the UI
            // culture.
            Properties.Resources.Culture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            #region "parse parameters"
            // Must come first: it fixes pathIniXml and pathIniXmlDir, on which the log, cache,
            // profile and page paths all depend.
            parseAppArgs();
            #endregion

            #region "loads initial XML"
            if (!loadXmlIni())
            {
                System.Windows.Forms.MessageBox.Show(NCStartScreen.Properties.Resources.Msg_UnableOpenXML, NCStartScreen.Properties.Resources.Msg_AppTitle);
                return;
            }

            // The log sits beside ini.xml, in the profile folder.
            Logger.GlobalLogFilePath = Utilities.CombinePaths(pathIniXmlDir, "ncssmain.log");
            Logger.Log("Application started", "");
            #endregion

            #region "prepare and update HTML files"
            // setupFiles shows its own message on failure, so this branch only stops.
            if (!setupFiles())
            {
                return;
            }

            // Start health monitor
            HealthMonitor hm = new HealthMonitor();
            // The monitor gets the main application's autosave folder, and any nonzero
            // config-check value in ini.xml turns its check flag on.
            hm.UnsavedFilesFolder = XmlIni.GetMainAppDirectory("AutoSaveFolder");
            hm.PostgreSQLConfigCheckFlag = (XmlIni.GetCheckPostgreSQLConfig() != 0);
            hm.Start();

            #endregion

            #region "loads CEF for web pages viewer"
            // CEF must be initialized before a ChromiumWebBrowser is created; initCef throws on
            // failure, which ends construction.
            initCef();
            #endregion

            #region "main window initialization"
            InitializeComponent();

            // Layout is suspended while size, position and browser are set, and resumed at the end
            // of init.
            SuspendLayout();

            this.Text = XmlIni.GetAppTitleString(this.Text);
            this.Icon = NCStartScreen.Properties.Resources.nano_logo;
            this.MinimumSize = new Size(MinWidth, MinHeight);
            // Starts topmost; MainWindow_Shown then applies isTopmost, which stays false unless a
            // window message asked for topmost.
            TopMost = true;
            codeLogClosedBy = LogCodeClosedByUnknown;
            // Stores the Unknown code at start, so a run that ends without MainWindow_Closing
            // leaves Unknown in ini.xml.
            XmlIni.SetLogClosedBy(codeLogClosedBy, true);
            XmlDateTime = File.GetLastWriteTime(pathIniXml);

            // Size first, then DPI scaling and clamping to the screen, then centering, because
            // centering uses the final size.
            setAppInitSize();
            alignToDisplay();
            setAppInitPosition();
            panel1.Size = ClientSize;

            // The status is read before the first page is chosen, since it decides between the
            // splash and a normal tab.
            stateMainAppLast = XmlIni.GetMainAppStatusValue(XmlParser.MainAppStatusValueNotLoaded);

            // The session flag starts equal to the ini.xml auto-hide setting.
            isAutoHideInternal = XmlIni.GetAppFlagAutoHide();

            aPngCreator = new ApngCreator();
            aPngCreator.Completed += APngCreator_Completed;

            // Web-view
            webBrowser = new ChromiumWebBrowser();

            // The browser fills the client area; MainWindow_SizeChanged keeps it that size.
            webBrowser.Size = ClientSize;

            panel1.Controls.Add(webBrowser);
            // Needs pathPageMain and listHomePagePath from setupFiles, because the local whitelist
            // is built from them.
            initWebBrowsers();
            
            // Main application not loaded yet: the splash is shown and the self-update starts.
            // numCurrentTab is set to Files first, so showTab records Files as the previous tab
            // when it switches to the splash.
            if (stateMainAppLast != XmlParser.MainAppStatusValueLoaded)
            {
                numCurrentTab = TabNumberFiles;
                showTabHomePage(TabNumberSplash);
                updateSelf();
            }
            else
            {
                // Main application already loaded: the splash is skipped and showInitialTab picks
                // the tab.
                showInitialTab();
            }

            timerSplash = new System.Timers.Timer();
            timerSplash.Elapsed += timerSplash_Elapsed;
            int time = XmlIni.GetAppTimeShowSplash();

            timerSplashMax = new System.Timers.Timer();
            timerSplashMax.Elapsed += timerSplashMax_Elapsed;
            int timemax = XmlIni.GetAppTimeSplashMax();
            // The maximum-splash timer runs only when the splash is showing and ini.xml gives a
            // nonzero time; zero disables it.
            if (isSplash && timemax != 0)
            {
                timerSplashMax.Interval = (double)timemax;
                timerSplashMax.Start();
            }

            timerXmlUpdate = new System.Timers.Timer();
            timerXmlUpdate.Elapsed += timerXmlUpdate_Elapsed;
            int timexmlcheck = XmlIni.GetAppTimeXmlCheck();
            // Zero in ini.xml turns off polling of ini.xml for changes.
            if (timexmlcheck != 0)
            {
                timerXmlUpdate.Interval = (double)timexmlcheck;
                timerXmlUpdate.Start();
            }

            timerMainAppCheck = new System.Timers.Timer();
            timerMainAppCheck.Elapsed += timerMainAppCheck_Elapsed;
            // Checks for the main process every 2000 ms. The handler stops the timer before
            // checking and restarts it afterwards, so checks never overlap.
            timerMainAppCheck.Interval = 2000;
            timerMainAppCheck.Start();

            timerNaviButtonsUpdate = new System.Timers.Timer();
            timerNaviButtonsUpdate.Elapsed += timerNaviButtonsUpdate_Elapsed;
            // One-shot helper started by updateWebBrowserPage while a page is loading, to refresh
            // the navigation buttons 300 ms later.
            timerNaviButtonsUpdate.Interval = 300;

            timerWindowOpacity = new System.Timers.Timer();
            timerWindowOpacity.Elapsed += timerWindowOpacity_Elapsed;
            // Started in MainWindow_Load. It ticks every 300 ms until the browser has finished
            // loading the expected page, then sets Opacity to 1 and stops.
            timerWindowOpacity.Interval = 300;

            Shown += MainWindow_Shown;
            SizeChanged += MainWindow_SizeChanged;
            LocationChanged += MainWindow_LocationChanged;
            Closing += MainWindow_Closing;
            Load += MainWindow_Load;
            GotFocus += MainWindow_GotFocus;
            Activated += MainWindow_Activated;
            LostFocus += MainWindow_LostFocus;
            Deactivate += MainWindow_Deactivate;
            // A static system event; a resolution or DPI change re-scales and re-centers the
            // window.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);

            dataUploader = new DataUploader();
            dataUploader.StateChanged += DataUploader_StateChanged;
            closeAppAfterUploading = false;

            // Sets TLS 1.2 for the process's ServicePointManager-based web requests.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // Hands the uploader its parameters from ini.xml and starts it; reloadXmlIni repeats
            // this after every reload.
            UpdateDataUploaderParam();

            // Set only after every part exists; until now, invokeIfRequired drops actions arriving
            // from other threads.
            isReady = true;
            ResumeLayout();
            #endregion
        }
        /// <summary>
        /// Runs its body once, guarded by isReady. Both closeApp and MainWindow_Closing call it,
        /// and the second call does nothing. Clearing isReady also makes invokeIfRequired drop any
        /// later action from timer or browser threads.
        /// </summary>
        private void deinit()
        {
            if (isReady)
            {
                isReady = false;

                timerSplash.Elapsed -= timerSplash_Elapsed;
                timerSplashMax.Elapsed -= timerSplashMax_Elapsed;
                timerXmlUpdate.Elapsed -= timerXmlUpdate_Elapsed;
                timerMainAppCheck.Elapsed -= timerMainAppCheck_Elapsed;
                timerNaviButtonsUpdate.Elapsed -= timerNaviButtonsUpdate_Elapsed;

                Shown -= MainWindow_Shown;
                SizeChanged -= MainWindow_SizeChanged;
                LocationChanged -= MainWindow_LocationChanged;
                Load -= MainWindow_Load;
            }
        }

        private void APngCreator_Completed(object sender, ApngCreator.CompletedEventArgs e)
        {
        }

        /// <summary>
        /// Handles uploader states in priority order. A needed confirmation turns on the popup,
        /// redraws the page so it appears, and stores the request state. A finished upload stores
        /// the state and completes a close deferred by MainWindow_Closing. A waiting state removes
        /// any popup still shown.
        /// </summary>
        private void DataUploader_StateChanged(object sender, DataUploader.StateChangedEventArgs e)
        {
            if (dataUploader.IsNeedToConfirm)
            {
                isNeedToShowPopupWindow = true;
                reloadCurrentPage();

                XmlIni.SetDataUploaderConfirmRequestStartDate(dataUploader.Parameters.ConfirmRequestStartDate, false);
                XmlIni.SetDataUploaderConfirmRequestWas(dataUploader.Parameters.ConfirmRequestWas, true);
                return;
            }
            if (dataUploader.IsDone && !dataUploader.IsBusy)
            {
                XmlIni.SetDataUploaderConfirmRequestStartDate(dataUploader.Parameters.ConfirmRequestStartDate, false);
                XmlIni.SetDataUploaderConfirmRequestWas(dataUploader.Parameters.ConfirmRequestWas, true);
                if (closeAppAfterUploading)
                {
                    Close();
                }
                return;
            }
            if (dataUploader.State == DataUploader.UploadState.DataWait ||
                dataUploader.State == DataUploader.UploadState.ParamWait)
            {
                if (isNeedToShowPopupWindow || isNeedToShowPopupDetailedWindow)
                {
                    isNeedToShowPopupWindow = false;
                    isNeedToShowPopupDetailedWindow = false;
                    reloadCurrentPage();
                }
            }
        }
        /// <summary>
        /// Builds uploader parameters from ini.xml and starts an upload with them. WaitForConfirm
        /// is always true, and the confirmation arrives through the popup accept click, which calls
        /// dataUploader.Confirm(true).
        /// </summary>
        private void UpdateDataUploaderParam()
        {
            DataUploader.Param param = new DataUploader.Param();
            param.GUID = XmlIni.GetMainAppLicenseGUID();
            param.SN = XmlIni.GetMainAppLicenseSN();
            param.LogsFolder = XmlIni.GetMainAppDirectory("NnmsstcsPath");
            param.PostMode = XmlIni.GetDataUploaderPostMode();
            param.WaitForConfirm = true;
            param.ConfirmAccepted = XmlIni.GetDataUploaderAccepted();
            param.ConfirmRequestStartDate = XmlIni.GetDataUploaderConfirmRequestStartDate();
            param.ConfirmRequestWas = XmlIni.GetDataUploaderConfirmRequestWas();

            dataUploader.Upload(param);
        }
        /// <summary>
        /// Re-applies DPI scaling and re-centers or re-places the window after a display change.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            alignToDisplay();
            setAppInitPosition();
        }

        #region "main window events"
        /// <summary>
        /// Stops every timer, detaches browser and form handlers, and stores the close reason,
        /// turning Unknown into User. If the uploader is busy the close is cancelled and the window
        /// hidden; DataUploader_StateChanged calls Close again when the upload is done, and that
        /// second pass finds the timers stopped and deinit already run.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            timerSplash.Stop();
            timerXmlUpdate.Stop();
            timerMainAppCheck.Stop();
            timerNaviButtonsUpdate.Stop();
            timerSplashMax.Stop();
            deinitWebBrowsers();
            deinit();
            if (codeLogClosedBy == LogCodeClosedByUnknown)
            {
                codeLogClosedBy = LogCodeClosedByUser;
            }
            if (XmlIni != null)
            {
                XmlIni.SetLogClosedBy(codeLogClosedBy, true);
            }

            if(dataUploader.IsBusy) 
            {
                e.Cancel = true;
                closeAppAfterUploading = true;
                Hide();
            }
        }

        /// <summary>
        /// Keeps the browser and panel the size of the client area. After Shown, a resize turns off
        /// auto-hide, except the resize into minimized and the one restoring from it. Trace:
        /// minimizing sets wasMinimized true, and the restore that follows is skipped and sets it
        /// false again.
        /// </summary>
        private void MainWindow_SizeChanged(object sender, EventArgs e)
        {
            webBrowser.Size = ClientSize;
            panel1.Size = ClientSize;
            if (isLoaded && WindowState != FormWindowState.Minimized && !wasMinimized)
            {
                isAutoHideInternal = false;
            }
            wasMinimized = (WindowState == FormWindowState.Minimized);
        }
        /// <summary>
        /// A move after Shown turns off auto-hide the same way; wasMinimized is updated only in
        /// SizeChanged.
        /// </summary>
        private void MainWindow_LocationChanged(object sender, EventArgs e)
        {
            if (isLoaded && WindowState != FormWindowState.Minimized && !wasMinimized)
            {
                isAutoHideInternal = false;
            }
        }

        /// <summary>
        /// Re-applies TopMost when it was requested, since deactivation cleared the property but
        /// not isTopmost.
        /// </summary>
        private void MainWindow_Activated(object sender, EventArgs e)
        {
            if (isTopmost)
            {
                TopMost = true;
            }
        }
        /// <summary>
        /// Leaving the window drops TopMost so other windows can come in front; isTopmost is kept,
        /// so the next activation restores it.
        /// </summary>
        private void MainWindow_Deactivate(object sender, EventArgs e)
        {
            if (isLoaded)
            {
                clearTopmost();
            }
        }
        private void MainWindow_LostFocus(object sender, EventArgs e)
        {
            if (isLoaded)
            {
                clearTopmost();
            }
        }

        private void MainWindow_GotFocus(object sender, EventArgs e)
        {
            if (isTopmost)
            {
                TopMost = true;
            }
        }

        /// <summary>
        /// Starts polling until the browser has loaded before the window is made fully opaque.
        /// </summary>
        private void MainWindow_Load(object sender, EventArgs e)
        {
            timerWindowOpacity.Start();
        }

        /// <summary>
        /// Registers the command message only once the window exists and applies the requested
        /// topmost state. Commands that arrive before this point are not recognized.
        /// </summary>
        private void MainWindow_Shown(object sender, EventArgs e)
        {
            isLoaded = true;
            if (isTopmost != TopMost)
            {
                TopMost = isTopmost;
            }
            indexMsgStartScreenCmd = RegisterWindowMessage("WM_NCAD_START_SCREEN_COMMAND");
        }
        #endregion
        #region "other events"

        /// <summary>
        /// Lets the form handle the message first, then runs the registered command and returns its
        /// result in m.Result.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if(m.Msg == indexMsgStartScreenCmd)
            {
                bool handled = false;
                m.Result = WndProc(m.HWnd, m.Msg, m.WParam, m.LParam, ref handled);
            }
        }
        /// <summary>
        /// Runs a command sent by another process: wParam is the command number and lParam its
        /// argument. 1 reloads ini.xml and shows the window topmost; 2 drops topmost; 3 reloads and
        /// shows it without topmost; 4 closes only while the splash shows; 5 drops topmost and
        /// minimizes; 6 reports main-application focus. Any recognized message returns this
        /// window's handle.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            IntPtr ret = System.IntPtr.Zero;

            if (msg == indexMsgStartScreenCmd)
            {
                int ncmd = (int)wParam;
                const int ncmdDummy = 0;
                const int ncmdOpenTop = 1;
                const int ncmdClose = 2;
                const int ncmdOpenAfter = 3;
                const int ncmdCloseByMainapp = 4;
                const int ncmdClearTopmost = 5;
                const int ncmdOpenAfterMainAppFocus = 6;

                switch (ncmd)
                {
                    case ncmdDummy:
                        break;
                    case ncmdOpenTop: // Open TopMost
                        reloadXmlIni();
                        ActivateByTopMost();
                        wasJustActivated = true;
                        break;
                    case ncmdClose: // Close
                        clearTopmost();
                        isTopmost = false;
                        break;
                    case ncmdOpenAfter: // Open After some window
                        reloadXmlIni();
                        // hwnd here is this window's own handle and lParam is stored as
                        // wndMainFocus for command 6.
                        ActivateByWindow(hwnd, lParam);
                        wasJustActivated = true;
                        break;
                    case ncmdCloseByMainapp: // Close By MainApp
                        if (isSplash)
                        {
                            closeApp(LogCodeClosedByMainAppLoaded);
                        }
                        break;
                    case ncmdClearTopmost: // Clear topmost
                        clearTopmost();
                        minimizeWindow();
                        break;
                    // lParam 0 means the main application lost focus, and the window re-activates
                    // only if a command opened it moments ago. A nonzero value means it gained
                    // focus; while it is not yet loaded, or right after opening, ini.xml is
                    // reloaded and the window re-shown in its last mode.
                    case ncmdOpenAfterMainAppFocus: // MainApp focus state (isFocused=lParam)
                        if((int)lParam == 0)
                        {
                            isMainAppFocused = false;
                            if (wasJustActivated)
                            {
                                this.Activate();
                            }
                        }
                        else
                        {
                            isMainAppFocused = true;
                            if (stateMainAppLast != XmlParser.MainAppStatusValueLoaded || wasJustActivated)
                            {
                                reloadXmlIni();
                                if (isTopmost)
                                {
                                    ActivateByTopMost();
                                }
                                else
                                {
                                    ActivateByWindow(hwnd, wndMainFocus);
                                }
                            }
                        }
                        break;
                }

                ret = hwnd;
                handled = true;
            }

            return ret;
        }

        /// <summary>
        /// One-shot: stops itself, so hideSplashPage sees the timer disabled and leaves the splash.
        /// </summary>
        private void timerSplash_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerSplash.Stop();
            hideSplashPage();
        }
        /// <summary>
        /// Closes the window when the maximum splash time passes while the splash still shows and
        /// both auto-hide flags are on. The timer keeps its default repeat, so the check runs again
        /// each interval until these hold.
        /// </summary>
        private void timerSplashMax_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerSplash.Stop();
            if(isSplash && XmlIni.GetAppFlagAutoHide() && isAutoHideInternal)
            {
                closeApp(LogCodeClosedBySplashMaxTime);
            }
        }
        /// <summary>
        /// Ends the just-activated window and reloads ini.xml on the UI thread if its write time
        /// changed.
        /// </summary>
        private void timerXmlUpdate_Elapsed(object sender, ElapsedEventArgs e)
        {
            wasJustActivated = false;
            Action act = () =>
            {
                checkXmlForUpdates();
            };
            invokeIfRequired(act);
        }
        /// <summary>
        /// Counts failed checks for the main process. Trace: failures 1 and 2 keep polling and the
        /// third closes; after any success the count sits at 2, so the next failure closes. Polling
        /// restarts only when the window stays open.
        /// </summary>
        private void timerMainAppCheck_Elapsed(object sender, ElapsedEventArgs e)
        {
            wasJustActivated = false;
            timerMainAppCheck.Stop();
            if (!checkMainAppProcess())
            {
                ++cntDdeConnectTry;
                if (cntDdeConnectTry > 2)
                {
                    Action act = () =>
                    {
                        closeApp(LogCodeClosedByMainAppProcessClosed);
                    };
                    invokeIfRequired(act);
                    return;
                }
            }
            else
            {
                cntDdeConnectTry = 2;
            }
            timerMainAppCheck.Interval = 2000;
            timerMainAppCheck.Start();
        }
        /// <summary>
        /// Second pass of the navigation-button refresh; updateWebBrowserPage restarts this timer
        /// while loading continues.
        /// </summary>
        private void timerNaviButtonsUpdate_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerNaviButtonsUpdate.Stop();
            Action act = () =>
            {
                updateWebBrowserPage();
            };
            invokeIfRequired(act);
        }
        /// <summary>
        /// Makes the window fully opaque once the expected page has loaded, then stops polling.
        /// </summary>
        private void timerWindowOpacity_Elapsed(object sender, ElapsedEventArgs e)
        {
            Action act = () =>
            {
                if (checkIsWebBrowserLoaded())
                {
                    Opacity = 1.0;
                    timerWindowOpacity.Stop();
                }
            };
            invokeIfRequired(act);
        }

        #endregion

        #region "properties"
        /// <summary>
        /// False when init stopped early because ini.xml or the page files could not be prepared.
        /// </summary>
        public bool IsReady
        {
            get
            {
                return isReady;
            }
        }
        /// <summary>
        /// True only after a complete init and once the browser shows the page last loaded, with no
        /// load running.
        /// </summary>
        public bool IsWebBrowserLoaded
        {
            get
            {
                return (isReady && checkIsWebBrowserLoaded());
            }
        }
        #endregion

        #region "web browsers"

        /// <summary>
        /// Hides the browser while the lists and handlers are set, then marks it ready. The lists
        /// must exist before BeforeBrowse runs, and the local whitelist is built from paths that
        /// setupFiles loaded.
        /// </summary>
        private void initWebBrowsers()
        {
            webBrowser.Visible = false;
            pathSubFrameSrcPage = "";
            pathSubFrameSrcPageLoaded = "";
            addresWebBrowserCurrentLocalPage = getWebBrowserAddressLocal();
            listWhiteMainLocals = new List<string>();
            loadWhiteMainLocalsList();
            listWhiteLocals = new List<string>();
            loadWhiteLocalsList();
            listWhiteHosts = new List<string>();
            // A host ending in a dot matches that name under any last label; see
            // checkIsHostOfItem.
            listWhiteHosts.Add("vendor.");
            listWhiteHosts.Add("developer.vendor.example");
            listWhiteHosts.Add("forum.vendor.example");
            listWhiteHosts.Add("online-help.vendor.example");
            listWhiteHosts.Add("online-help.platform.vendordev.example");
            listWhiteHosts.Add("normacs.");
            listWhiteHosts.Add("glagol.razoom.tech");
            // Starts empty; runCommandShowHtmlPage adds each external page that ini.xml asks to
            // show, so BeforeBrowse lets it in.
            listWhiteExist = new List<string>(); // for trailer links etc
            listWhiteExistForDefBrowser = new List<string>(); // for general site links
            listWhiteExistForDefBrowser.Add("vendor.example");
            listWhiteExistForDefBrowser.Add("vendordev.");
            listWhiteExistForDefBrowser.Add("mailto:");
            listWhiteExistForDefBrowser.Add("forum.vendor.ru.example");
            listWhiteExistForDefBrowser.Add("20.vendor.ru.example");
            listExceptExistForDefBrowser = new List<string>(); // for exceptional site links
            listExceptExistForDefBrowser.Add("developer.vendor.example");
            listExceptExistForDefBrowser.Add("forum.vendor.example");
            listExceptExistForDefBrowser.Add("online-help.vendor.example");
            listExceptExistForDefBrowser.Add("online-help.platform.vendordev.example");

            CustomLifeSpanHandler customLifeSpanHandler = new CustomLifeSpanHandler();
            webBrowser.LifeSpanHandler = customLifeSpanHandler;

            // BeforeBrowse decides every navigation. In its branches, true goes with navigations
            // that are refused or handed on elsewhere, and false with those let through.
            CustomRequestHandler customRequestHandler = new CustomRequestHandler();
            customRequestHandler.BeforeBrowse += BeforeBrowse;
            webBrowser.RequestHandler = customRequestHandler;

            // When a download completes, the file is shown in Windows Explorer.
            DownloadHandler dwnloadhandler = new DownloadHandler();
            dwnloadhandler.OnDownloadUpdatedFired += dwnlh_OnDownloadUpdatedFired;
            webBrowser.DownloadHandler = dwnloadhandler;

            // Pages send their click and change events as console messages.
            webBrowser.ConsoleMessage += Browser_ConsoleMessage; ;
            webBrowser.LoadingStateChanged += webBrowser_LoadingStateChanged;
            webBrowser.AddressChanged += webBrowser_AddressChanged;
            webBrowser.FrameLoadStart += webBrowser_FrameLoadStart;

            // reloadCurrentPage does nothing until this flag is true.
            webBrowser.Visible = true;
            isWebBrowserReady = true;
        }
        /// <summary>
        /// Runs once, guarded by isWebBrowserReady. It detaches the request, download, console and
        /// loading handlers, then stops any load in progress.
        /// </summary>
        private void deinitWebBrowsers()
        {
            if (isWebBrowserReady)
            {
                isWebBrowserReady = false;

                (webBrowser.RequestHandler as CustomRequestHandler).BeforeBrowse -= BeforeBrowse;
                (webBrowser.DownloadHandler as DownloadHandler).OnDownloadUpdatedFired -= dwnlh_OnDownloadUpdatedFired;
                webBrowser.ConsoleMessage -= Browser_ConsoleMessage;
                webBrowser.LoadingStateChanged -= webBrowser_LoadingStateChanged;

                webBrowser.GetBrowser().StopLoad();
            }
        }
        /// <summary>
        /// Sets process-wide CEF options, then picks a locale file. For culture "de-DE" it tries
        /// locales\de-DE.pak, then locales\de.pak, and otherwise leaves the CEF default.
        /// </summary>
        private void initCef()
        {
            CefSharpSettings.SubprocessExitIfParentProcessClosed = false;
            CefSharpSettings.ShutdownOnExit = false;
            CefSharpSettings.ConcurrentTaskExecution = false;
            // Initialize cef with the provided settings
            CefSettings settings = new CefSettings();

            // Use the user preferred, if the preferred language doesn't exist, rely on the automatic Locale fallback
            string lng = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            string pathLocale = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "locales");
            string pathLocaleFull = Path.Combine(pathLocale, (lng + ".pak"));
            if (File.Exists(pathLocaleFull))
            {
                settings.Locale = lng;
            }
            else
            {
                lng = System.Threading.Thread.CurrentThread.CurrentCulture.TwoLetterISOLanguageName;
                pathLocaleFull = Path.Combine(pathLocale, (lng + ".pak"));
                if (File.Exists(pathLocaleFull))
                {
                    settings.Locale = lng;
                }
            }

            // The cache sits beside ini.xml as the "cefcache" folder and is deleted at every
            // start. Errors during deletion are ignored, so start-up goes on with whatever
            // remains.
            string pathCache = pathIniXmlDir + "cefcache";
            if (Directory.Exists(pathCache))
            {
                try
                {
                    Directory.Delete(pathCache, true);
                }
                catch (Exception)
                {
                }
            }

            settings.CachePath = pathCache;
            settings.LogFile = pathCache + "\\debug.log";
            settings.SetOffScreenRenderingBestPerformanceArgs();
            settings.CefCommandLineArgs.Add("high-dpi-support", "1");
            settings.CefCommandLineArgs.Add("force-renderer-accessibility", "1");

            // The exception is not caught in init, so the window is not created when CEF fails.
            if (!Cef.Initialize(settings))
            {
                throw new Exception("Unable to Initialize Cef");
            }
        }

        /// <summary>
        /// Reacts only to loads in the named subframe, never the main frame, and only for subframe,
        /// link and back/forward transitions. The URL is mapped to its tab, and update=true marks
        /// the page as already loading, so it is not loaded a second time.
        /// </summary>
        private void webBrowser_FrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            if(e.Frame.Identifier != webBrowser.GetBrowser().MainFrame.Identifier && e.Frame.Name == Properties.Resources.HTML_Name_Main_SubFrame)
            {
                bool IsSubFrame = e.TransitionType.HasFlag(TransitionType.ManualSubFrame);
                bool IsAutoSubFrame = e.TransitionType.HasFlag(TransitionType.AutoSubFrame);
                bool IsLink = e.TransitionType.HasFlag(TransitionType.LinkClicked);
                bool IsForwardBack = e.TransitionType.HasFlag(TransitionType.ForwardBack);
                if (IsSubFrame || IsAutoSubFrame || IsLink || IsForwardBack)
                {
                    loadTabByAddress(e.Url, true);
                }
            }
        }

        /// <summary>
        /// When the main frame leaves the page last loaded for one outside the main-page list, the
        /// window falls back to the Files tab, which reloads the main page.
        /// </summary>
        private void webBrowser_AddressChanged(object sender, AddressChangedEventArgs e)
        {
            string pathbefore = addresWebBrowserCurrentLocalPage;
            string pathafter = getWebBrowserAddressLocal();
            if (pathbefore.ToLowerInvariant() != pathafter.ToLowerInvariant() && !checkIsPageMainLocal(pathafter))
            {
                showTab(TabNumberFiles);
            }
        }

        /// <summary>
        /// A completed download is shown selected in Explorer through the argument /select, "path".
        /// If starting Explorer throws, the containing folder is opened with its default handler
        /// instead.
        /// </summary>
        void dwnlh_OnDownloadUpdatedFired(object sender, DownloadItem e)
        {
            if (e.IsComplete && File.Exists(e.FullPath))
            {
                try
                {
                    String argument = "/select, \"" + e.FullPath + "\"";

                    System.Diagnostics.Process.Start("explorer.exe", argument);
                }
                catch
                {
                    string pathFolder = Path.GetDirectoryName(e.FullPath);
                    if (Directory.Exists(pathFolder))
                        openDefaultAppForPath(pathFolder);
                }
            }
        }

        void webBrowser_MouseDown(object sender, MouseEventArgs e)
        {
            isAutoHideInternal = false;
            hideSplashPage();
        }

        /// <summary>
        /// Refreshes the navigation buttons on every loading change. When loading ends, a pending
        /// subframe page that differs from the one in view is loaded into the subframe; otherwise
        /// the current tab's subframe is refreshed by script and pending ini.xml commands run. The
        /// pending path is cleared in both cases.
        /// </summary>
        void webBrowser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            Action act = () =>
            {
                updateWebBrowserPage();
                if (!e.IsLoading)
                {
                    if (pathSubFrameSrcPage != "" && pathSubFrameSrcPage.ToLowerInvariant() != pathSubFrameSrcPageLoaded.ToLowerInvariant())
                    {
                        loadWebBrowserSubFrameAddress(pathSubFrameSrcPage, false);
                        pathSubFrameSrcPageLoaded = pathSubFrameSrcPage;
                    }
                    else
                    {
                        updateSubFrame(numCurrentTab, true, true);
                        runXmlCommands();
                    }
                    pathSubFrameSrcPage = "";
                }
            };
            invokeIfRequired(act);
        }

        /// <summary>
        /// Turns console messages from local pages into actions. Click messages carry an item id
        /// after the click prefix, and change messages a value id after the change prefix. Settings
        /// changes set reload, which saves ini.xml and reloads it so the pages are regenerated.
        /// </summary>
        void Browser_ConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
            bool reload = false;
            Action act = () =>
            {
                string onClickPrefix = Properties.Resources.HTML_Event_OnClick_Prefix;
                string onChangePrefix = Properties.Resources.HTML_Event_OnChange_Prefix;

                string itemid = e.Message;

                Uri srcUri;
                // Only messages whose source is an absolute file URI on a main or local page
                // count; console output from web pages is ignored.
                if (!Uri.TryCreate(e.Source, UriKind.Absolute, out srcUri) || !srcUri.IsFile ||
                    (!checkIsPageMainLocal(srcUri.LocalPath) && !checkIsPageLocal(srcUri.LocalPath)))
                {
                    return;
                }

                // IndexOf(...) == 0 tests that the message starts with the prefix.
                if (itemid.IndexOf(onClickPrefix) == 0)
                {
                    itemid = itemid.Substring(onClickPrefix.Length);
                    // A body click on the splash leaves it for the initial tab, unless the
                    // previous event was the auto-hide box or the popup accept button.
                    if (itemid == "main_body")
                    {
                        if (numCurrentTab == TabNumberSplash && msgPrevEvent != Properties.Resources.HTML_Item_ID_Check_AutoHide && 
                            msgPrevEvent != Properties.Resources.HTML_Item_ID_PopupWindowButtonAccept)
                        {
                            isAutoHideInternal = false;
                            hideSplashPage();
                        }
                    }
                    else if (itemid == "splash_body")
                    {
                        if(msgPrevEvent != Properties.Resources.HTML_Item_ID_Check_AutoHide)
                        {
                            isAutoHideInternal = false;
                            hideSplashPage();
                        }
                    }
                    else if (itemid == Properties.Resources.HTML_Item_ID_PopupWindowButtonAccept)
                    {
                        isNeedToShowPopupWindow = false;
                        isNeedToShowPopupDetailedWindow = false;
                        if (checkPathIsTrailerLogs(pathSubFrameSrcPageLoaded))
                        {
                            isBackToSplashAllow = true;
                            executeWebBrowserBack();
                        }
                        else
                        {
                            reloadCurrentPage();
                        }
                        dataUploader.Confirm(true);
                        XmlIni.SetDataUploaderAccepted(dataUploader.Parameters.ConfirmAccepted, false);
                        XmlIni.SetDataUploaderConfirmRequestStartDate(dataUploader.Parameters.ConfirmRequestStartDate, false);
                        XmlIni.SetDataUploaderConfirmRequestWas(dataUploader.Parameters.ConfirmRequestWas, true);
                    }
                    else if (itemid == Properties.Resources.HTML_Item_ID_TopMenuTab_Files)
                    {
                        if (numCurrentTab == TabNumberFiles)
                        {
                            executeWebBrowserHome();
                        }
                        else
                        {
                            showTab(TabNumberFiles);
                        }
                    }
                    else if (itemid == Properties.Resources.HTML_Item_ID_TopMenuTab_License)
                    {
                        if (numCurrentTab == TabNumberLicense)
                        {
                            executeWebBrowserHome();
                        }
                        else
                        {
                            showTab(TabNumberLicense);
                        }
                    }
                    else if (itemid == Properties.Resources.HTML_Item_ID_TopMenuTab_Training)
                    {
                        if (numCurrentTab == TabNumberTraining)
                        {
                            executeWebBrowserHome();
                        }
                        else
                        {
                            showTab(TabNumberTraining);
                        }
                    }
                    else if (itemid == Properties.Resources.HTML_Item_ID_TopMenuTab_Whatsnew)
                    {
                        if (numCurrentTab == TabNumberWhatsnew)
                        {
                            executeWebBrowserHome();
                        }
                        else
                        {
                            showTab(TabNumberWhatsnew);
                        }
                    }
                    else if (itemid == Properties.Resources.HTML_Item_ID_TopMenuTab_Browser)
                    {
                        if (numCurrentTab == TabNumberBrowser)
                        {
                            executeWebBrowserHome();
                        }
                        else
                        {
                            showTab(TabNumberBrowser);
                        }
                    }
                    else if (itemid == Properties.Resources.HTML_Item_ID_TopMenuTab_Home)
                    {
                        executeWebBrowserHome();
                    }
                    else if (itemid == Properties.Resources.HTML_Item_ID_TopMenuTab_Back)
                    {
                        executeWebBrowserBack();
                    }
                    else if (itemid == Properties.Resources.HTML_Item_ID_TopMenuTab_Forward)
                    {
                        executeWebBrowserForward();
                    }
                    else if (itemid == Properties.Resources.HTML_Item_ID_General_CloseButton)
                    {
                        closeApp(LogCodeClosedByUser);
                    }
                    else if (itemid.IndexOf(Properties.Resources.HTML_EventPart_LocalPage_Suffix) == 0)
                    {
                        parseEventOnClickLocalPage(itemid);
                    }
                    else if (itemid.IndexOf(Properties.Resources.HTML_EventPart_WebPage_Suffix) == 0)
                    {
                        itemid = itemid.Substring(Properties.Resources.HTML_EventPart_WebPage_Suffix.Length);
                        loadPageBrowser(itemid.Replace("\\", "/"));
                    }
                    else if (itemid.IndexOf(Properties.Resources.HTML_EventPart_TestDrive_Prefix) == 0)
                    {
                        itemid = itemid.Substring(Properties.Resources.HTML_EventPart_TestDrive_Prefix.Length);
                        string path = XmlIni.GetMainAppDirectory(Properties.Resources.XML_MainApp_Dir_TestDrive);
                        parseEventOnClickFileDir(itemid, path);
                    }
                    else if (itemid.IndexOf(Properties.Resources.HTML_EventPart_Samples_Prefix) == 0)
                    {
                        itemid = itemid.Substring(Properties.Resources.HTML_EventPart_Samples_Prefix.Length);
                        string path = XmlIni.GetMainAppDirectory(Properties.Resources.XML_MainApp_Dir_Samples);
                        parseEventOnClickFileDir(itemid, path);
                    }
                    else if (itemid.IndexOf(Properties.Resources.HTML_Event_OnClick_OpenPanel_Id_Suffix) == 0)
                    {
                        itemid = itemid.Substring(Properties.Resources.HTML_Event_OnClick_OpenPanel_Id_Suffix.Length);
                        sendOpenPanel(itemid);
                    }
                    else if (itemid == "page_close_button")
                    {
                        isBackToSplashAllow = true;
                        executeWebBrowserBack();
                    }
                    else if (itemid == Properties.Resources.HTML_Item_ID_logsAcceptPopupDetailedLink)
                    {
                        string path = Utilities.CombinePaths(pathHtmlsDir, "\\trailers\\logs.htm").ToLowerInvariant();
                        runCommandShowHtmlPage(path);
                    }
                    else
                    {
                        reload = true;
                        // New file, open dialog and folder buttons send DDE commands to the main
                        // application.
                        if (itemid == Properties.Resources.HTML_Item_ID_Button_NewFile)
                        {
                            sendNewFile();
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_Button_OpenFile)
                        {
                            string path = XmlIni.GetMainAppDirectory(Properties.Resources.XML_MainApp_Dir_Open);
                            sendOpenDir(path);
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_Button_Files)
                        {
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_Button_Underlays)
                        {
                            string path = XmlIni.GetMainAppDirectory(Properties.Resources.XML_MainApp_Dir_Underlays);
                            sendOpenDir(path);
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_Button_Templates)
                        {
                            string path = XmlIni.GetMainAppDirectory(Properties.Resources.XML_MainApp_Dir_Templates);
                            sendOpenDir(path);
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_Button_Examples)
                        {
                            string path = XmlIni.GetMainAppDirectory(Properties.Resources.XML_MainApp_Dir_Samples);
                            sendOpenDir(path);
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_Button_View_List)
                        {
                            XmlIni.SetRecentFilesListViewMode(Properties.Resources.View_Mode_List, false);
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_Button_View_SmallIcons)
                        {
                            XmlIni.SetRecentFilesListViewMode(Properties.Resources.View_Mode_Small_Icons, false);
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_Button_View_LargeIcons)
                        {
                            XmlIni.SetRecentFilesListViewMode(Properties.Resources.View_Mode_Large_Icons, false);
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_Button_View_Files)
                        {
                            string viewMode = XmlIni.GetRecentFilesListViewFileDirMode();
                            if (viewMode == Properties.Resources.View_FileDir_Dirs)
                            {
                                XmlIni.SetRecentFilesListViewFileDirMode(Properties.Resources.View_FileDir_FilesDirs, false);
                            }
                            else if (viewMode == Properties.Resources.View_FileDir_FilesDirs)
                            {
                                XmlIni.SetRecentFilesListViewFileDirMode(Properties.Resources.View_FileDir_Dirs, false);
                            }
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_Button_View_Dirs)
                        {
                            string viewMode = XmlIni.GetRecentFilesListViewFileDirMode();
                            if (viewMode == Properties.Resources.View_FileDir_Files)
                            {
                                XmlIni.SetRecentFilesListViewFileDirMode(Properties.Resources.View_FileDir_FilesDirs, false);
                            }
                            else if (viewMode == Properties.Resources.View_FileDir_FilesDirs)
                            {
                                XmlIni.SetRecentFilesListViewFileDirMode(Properties.Resources.View_FileDir_Files, false);
                            }
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_List_Sort_ByName)
                        {
                            string sort = XmlIni.GetRecentFilesListSortMode();
                            if (sort == Properties.Resources.Param_Sort_Mode_NameDown)
                            {
                                XmlIni.SetRecentFilesListSortMode(Properties.Resources.Param_Sort_Mode_NameUp, false);
                            }
                            else
                            {
                                XmlIni.SetRecentFilesListSortMode(Properties.Resources.Param_Sort_Mode_NameDown, false);
                            }
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_List_Sort_ByOpenDateTime)
                        {
                            string sort = XmlIni.GetRecentFilesListSortMode();
                            if(sort == Properties.Resources.Param_Sort_Mode_OpenDateTimeUp)
                            {
                                XmlIni.SetRecentFilesListSortMode(Properties.Resources.Param_Sort_Mode_OpenDateTimeDown, false);
                            }
                            else
                            {
                                XmlIni.SetRecentFilesListSortMode(Properties.Resources.Param_Sort_Mode_OpenDateTimeUp, false);
                            }
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_List_Sort_BySize)
                        {
                            string sort = XmlIni.GetRecentFilesListSortMode();
                            if (sort == Properties.Resources.Param_Sort_Mode_SizeDown)
                            {
                                XmlIni.SetRecentFilesListSortMode(Properties.Resources.Param_Sort_Mode_SizeUp, false);
                            }
                            else
                            {
                                XmlIni.SetRecentFilesListSortMode(Properties.Resources.Param_Sort_Mode_SizeDown, false);
                            }
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_Check_Show_Separators)
                        {
                            bool show = XmlIni.GetRecentFilesListSeparatorsFlag();
                            XmlIni.SetRecentFilesListSeparatorsFlag(!show, false);
                        }
                        else if (itemid == Properties.Resources.HTML_Item_ID_Check_AutoHide)
                        {
                            bool hide = XmlIni.GetAppFlagAutoHide();
                            isAutoHideInternal = !hide;
                            XmlIni.SetAppFlagAutoClose(!hide, false);
                        }
                        else if (itemid.IndexOf(Properties.Resources.HTML_Event_File_Pin_Prefix) == 0)
                        {
                            itemid = itemid.Substring(Properties.Resources.HTML_Event_File_Pin_Prefix.Length);
                            int index;
                            if (int.TryParse(itemid, out index))
                            {
                                // Pinning toggles the stored flag of that file, found by name.
                                FileInfo finfo = XmlIni.GetRecentFileInfo(index);
                                if (finfo != null)
                                {
                                    XmlIni.SetRecentFilePinnedStatus(finfo.Name, !finfo.IsPinned, false);
                                }
                            }
                        }
                        else if (itemid.IndexOf(Properties.Resources.HTML_Event_File_Prefix) == 0)
                        {
                            itemid = itemid.Substring(Properties.Resources.HTML_Event_File_Prefix.Length);
                            int index;
                            if (int.TryParse(itemid, out index))
                            {
                                FileInfo finfo = XmlIni.GetRecentFileInfo(index);
                                if (finfo != null)
                                {
                                    string path = finfo.Name;
                                    sendOpenFile(path);
                                }
                            }
                        }
                        else if (parseEventOnClickFileDir(itemid, ""))
                        {
                            reload = false;
                        }
                        else
                        {
                            reload = false;
                        }
                    }
                }
                else if (itemid.IndexOf(onChangePrefix) == 0)
                {
                    reload = true;
                    itemid = itemid.Substring(onChangePrefix.Length);
                    if (itemid == Properties.Resources.HTML_Item_Value_Sort_ByName)
                    {
                        XmlIni.SetRecentFilesListSortMode(Properties.Resources.Param_Sort_Mode_NameDown, false);
                    }
                    else if (itemid == Properties.Resources.HTML_Item_Value_Sort_ByOpenDateTime)
                    {
                        XmlIni.SetRecentFilesListSortMode(Properties.Resources.Param_Sort_Mode_OpenDateTimeUp, false);
                    }
                    else if (itemid == Properties.Resources.HTML_Item_Value_Sort_BySize)
                    {
                        XmlIni.SetRecentFilesListSortMode(Properties.Resources.Param_Sort_Mode_SizeDown, false);
                    }
                    else if (itemid == Properties.Resources.HTML_Item_Value_ShowPeriod_1Day)
                    {
                        XmlIni.SetRecentFilesListShowPeriod(Properties.Resources.ShowPeriod_1Day, false);
                    }
                    else if (itemid == Properties.Resources.HTML_Item_Value_ShowPeriod_2Days)
                    {
                        XmlIni.SetRecentFilesListShowPeriod(Properties.Resources.ShowPeriod_2Days, false);
                    }
                    else if (itemid == Properties.Resources.HTML_Item_Value_ShowPeriod_Week)
                    {
                        XmlIni.SetRecentFilesListShowPeriod(Properties.Resources.ShowPeriod_Week, false);
                    }
                    else if (itemid == Properties.Resources.HTML_Item_Value_ShowPeriod_Month)
                    {
                        XmlIni.SetRecentFilesListShowPeriod(Properties.Resources.ShowPeriod_Month, false);
                    }
                    else if (itemid == Properties.Resources.HTML_Item_Value_ShowPeriod_HalfYear)
                    {
                        XmlIni.SetRecentFilesListShowPeriod(Properties.Resources.ShowPeriod_HalfYear, false);
                    }
                    else if (itemid == Properties.Resources.HTML_Item_Value_ShowPeriod_Year)
                    {
                        XmlIni.SetRecentFilesListShowPeriod(Properties.Resources.ShowPeriod_Year, false);
                    }
                    else if (itemid == Properties.Resources.HTML_Item_Value_ShowPeriod_All)
                    {
                        XmlIni.SetRecentFilesListShowPeriod(Properties.Resources.ShowPeriod_All, false);
                    }
                    else if (itemid == Properties.Resources.HTML_Item_Value_ShowPeriod_Calendar)
                    {
                        XmlIni.SetRecentFilesListShowPeriod(Properties.Resources.ShowPeriod_Calendar, false);
                    }
                    else
                    {
                        reload = true;
                    }
                }
                // Save must come before the reload: reloadXmlIni re-reads the file into a new
                // XmlParser, so unsaved edits in the old one would be lost.
                if (reload)
                {
                    XmlIni.Save();
                    reloadXmlIni();
                }

                // Stored for the next event, with the prefix removed.
                msgPrevEvent = itemid;
            };
            invokeIfRequired(act);
        }

        /// <summary>
        /// Decides each navigation, called on a CEF thread. The body runs on the UI thread through
        /// Invoke and sets ret, which starts true, so a navigation checked before isReady or after
        /// deinit keeps true. The order is: splash rule, main pages, local pages, main-frame
        /// redirects, system-browser list, host and URL whitelists, other frames, then reloading or
        /// refusing.
        /// </summary>
        private bool BeforeBrowse(IWebBrowser chromiumWebBrowser, BeforeBrowseEvetArgs e)
        {
            bool ret = true;

            Action act = () =>
            {
                // The decoded URL is used for display and substring checks, while the Uri is built
                // from the lowercased raw URL.
                string unscapedurl = HttpUtility.UrlDecode(e.request.Url);
                string requesturl = unscapedurl.ToLowerInvariant();
                Uri urlnew = new Uri(e.request.Url.ToLowerInvariant());
                string host = urlnew.Host.ToLowerInvariant();
                string pathname = urlnew.LocalPath.ToLowerInvariant();

                // A navigation onto the splash page while history exists passes only with the
                // one-shot permission, which also makes the splash the current tab. Otherwise ret
                // stays true and the main page is redrawn with Back disabled.
                if (pathname == listHomePagePath[TabNumberSplash].ToLowerInvariant() && webBrowser.CanGoBack)
                {
                    if(isBackToSplashAllow)
                    {
                        numCurrentTab = TabNumberSplash;
                        ret = false;
                    }
                    else
                    {
                        IsBrowserButtonBackAllow = false;
                        updateMainPage(true);
                        return;
                    }
                }
                else
                {
                    // Back is enabled only when neither the current nor the previous tab is the
                    // splash.
                    if (numCurrentTab != TabNumberSplash && numTabPrev != TabNumberSplash)
                        IsBrowserButtonBackAllow = true;
                }

                isBackToSplashAllow = false;

                if (checkIsPageMainLocal(pathname))
                {
                    ret = false;
                    return;
                }
                else if (checkIsPageLocal(pathname))
                {
                    // A local page loading in the named subframe switches to its tab and joins
                    // that tab's visited list.
                    if (e.frame.Name == Properties.Resources.HTML_Name_Main_SubFrame)
                    {
                        loadTabByAddress(e.request.Url);
                        if (!listSrcPagePathAll[numCurrentTab].Contains(pathname))
                            listSrcPagePathAll[numCurrentTab].Add(pathname);
                    }
                    ret = false;
                    return;
                }
                else if (e.isRedirect && e.frame.IsMain)
                {
                    loadPageBrowser(unscapedurl);
                    ret = true;
                    return;
                }
                else
                {

                    // Sent to the system browser when the URL is http or https with a host
                    // containing a listed piece, or mailto while "mailto:" is listed, and the URL
                    // contains none of the exception pieces. Trace: host "forum.x.org" with
                    // "x.org" listed, but "forum.x.org" also in the exceptions, stays inside and
                    // goes on to the whitelist.
                    bool isWebScheme = urlnew.Scheme == Uri.UriSchemeHttp || urlnew.Scheme == Uri.UriSchemeHttps;
                    if (listWhiteExistForDefBrowser != null &&
                        ((isWebScheme && listWhiteExistForDefBrowser.Exists(item => host.Contains(item))) ||
                         (urlnew.Scheme == Uri.UriSchemeMailto && listWhiteExistForDefBrowser.Contains("mailto:"))) &&
                        listExceptExistForDefBrowser != null &&
                        !listExceptExistForDefBrowser.Exists(item => requesturl.Contains(item)))
                    {
                        openDefaultInternetBrowser(unscapedurl);
                        ret = true;
                        return;
                    }

                    // Allowed inside when the host matches a whitelisted host or the URL contains
                    // a piece from listWhiteExist; anything else keeps ret true.
                    if (listWhiteHosts != null &&
                        listWhiteHosts.Exists(item => checkIsHostOfItem(host, item.ToLowerInvariant())))
                    {
                        ret = false;
                    }
                    else if (listWhiteExist != null &&
                        listWhiteExist.Exists(item => requesturl.Contains(item.ToLowerInvariant())))
                    {
                        ret = false;
                    }

                    // Frames other than the main frame and the named subframe may load anything
                    // that the user did not start.
                    if (!e.frame.IsMain && e.frame.Name != Properties.Resources.HTML_Name_Main_SubFrame && !e.userGesture)
                    {
                        ret = false;
                        return;
                    }

                    // An allowed main-frame navigation is cancelled and reopened through the
                    // browser tab, so the page shows inside the subframe of the main page; an
                    // allowed subframe navigation passes as it is.
                    if (!ret)
                    {
                        if (e.request.ResourceType == ResourceType.MainFrame)
                        {
                            loadPageBrowser(unscapedurl);
                            ret = true;
                            return;
                        }
                    }
                    else
                    {
                        if (MessageBox.Show(this, XmlIni.GetMessageText("BlockedWebPage", "Web page was blocked: ") + unscapedurl + "!\n" + XmlIni.GetMessageText("OpenInDefBrowserRequest", "Do you whant to open web page in default browser?"), XmlIni.GetAppTitleString(""), MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            openDefaultInternetBrowser(unscapedurl);
                        }
                    }
                }
            };
            invokeIfRequired(act);
            return ret;
        }

        /// <summary>
        /// True only when the browser is initialized, nothing is loading, and its local path equals
        /// the address last passed to Load, compared case-insensitively.
        /// </summary>
        private bool checkIsWebBrowserLoaded()
        {
            if (!(webBrowser.IsBrowserInitialized))
            {
                return false;
            }
            var browser = webBrowser.GetBrowser();
            if(browser == null)
            {
                return false;
            }
            return !(browser.IsLoading || webBrowser.IsLoading || addresWebBrowserCurrentLocalPage.ToLowerInvariant() != getWebBrowserAddressLocal().ToLowerInvariant());
        }

        private bool isCanExecuteJavaScriptAsync()
        {
            return webBrowser.CanExecuteJavascriptInMainFrame;
        }

        /// <summary>
        /// Splits the script at newlines and drops blank lines. Each line runs in the main frame
        /// and then in the named subframe when that exists, so every statement must fit on one
        /// line. Nothing runs while the main frame cannot execute script.
        /// </summary>
        private void executeJavaScriptAsync(string script)
        {
            Action act = () =>
            {
                if (webBrowser.CanExecuteJavascriptInMainFrame)
                {
                    List<string> frames = webBrowser.GetBrowser().GetFrameNames();

                    string[] strarr = script.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                    foreach(var str in strarr)
                    {
                        webBrowser.GetBrowser().MainFrame.ExecuteJavaScriptAsync(str, "about:blank", 1);

                        foreach (string name in frames)
                        {
                            if(name == Properties.Resources.HTML_Name_Main_SubFrame)
                            {
                                webBrowser.GetBrowser().GetFrame(name).ExecuteJavaScriptAsync(str, "about:blank", 1);
                                break;
                            }
                        }
                    }
                }
            };
            invokeIfRequired(act);
        }

        private void executeWebBrowserReload()
        {
            Action act = () =>
            {
                webBrowser.GetBrowser().Reload();
            };
            invokeIfRequired(act);
        }
        /// <summary>
        /// Does nothing when the browser has no history in that direction; the Forward method below
        /// works the same way.
        /// </summary>
        private void executeWebBrowserBack()
        {
            Action act = () =>
            {
                if (webBrowser.CanGoBack)
                    webBrowser.GetBrowser().GoBack();
            };
            invokeIfRequired(act);
        }
        private void executeWebBrowserForward()
        {
            Action act = () =>
            {
                if (webBrowser.CanGoForward)
                    webBrowser.GetBrowser().GoForward();
            };
            invokeIfRequired(act);
        }
        /// <summary>
        /// Home reloads the current tab's home page.
        /// </summary>
        private void executeWebBrowserHome()
        {
            Action act = () =>
            {
                showTabHomePage(numCurrentTab);
            };
            invokeIfRequired(act);
        }
        private bool isValidWebBrowserAddress()
        {
            return !(webBrowser.Address == null || webBrowser.Address == "");
        }
        private string getLocalPathOfAddress(string addr)
        {
            Uri URI = new Uri(addr);
            return URI.LocalPath;
        }
        private string getWebBrowserAddressLocal()
        {
            string addr = "";
            Action act = () =>
            {
                if (isValidWebBrowserAddress())
                {
                    Uri URI = new Uri(webBrowser.Address);
                    addr = URI.LocalPath;
                }
            };
            invokeIfRequired(act);
            return addr;
        }
        private string getWebBrowserAddress()
        {
            string addr = "";
            Action act = () =>
            {
                if (isValidWebBrowserAddress())
                {
                    addr = webBrowser.Address;
                }
            };
            invokeIfRequired(act);
            return addr;
        }

        /// <summary>
        /// Lights Home when the tab's current page differs from its home page, and takes Back and
        /// Forward from the browser's history. While a load runs, the check is repeated after 300
        /// ms. When the main frame shows something other than the main page, that address is moved
        /// into the browser tab.
        /// </summary>
        private void updateWebBrowserPage()
        {
            bool visitem = listSrcPagePath[numCurrentTab].ToLowerInvariant() != listHomePagePath[numCurrentTab].ToLowerInvariant();
            manageNaviButtons(IsBrowserButtonVisible, webBrowser.CanGoBack,
                    webBrowser.CanGoForward,
                    IsBrowserButtonHomeVisible, visitem);
            if (IsBrowserButtonVisible && webBrowser.GetBrowser().IsLoading)
            {
                timerNaviButtonsUpdate.Start();
            }
            if (getWebBrowserAddressLocal().ToLowerInvariant() != pathPageMain.ToLowerInvariant())
            {
                loadPageBrowser(getWebBrowserAddress());
            }
        }

        /// <summary>
        /// A main page matches only by whole path, ignoring case.
        /// </summary>
        private bool checkIsPageMainLocal(string path)
        {
            return ((!string.IsNullOrEmpty(path)) && (listWhiteMainLocals != null) && listWhiteMainLocals.Exists(item => path.ToLowerInvariant() == item.ToLowerInvariant()));
        }
        /// <summary>
        /// A local page matches when its path contains any listed folder path, ignoring case.
        /// </summary>
        private bool checkIsPageLocal(string path)
        {
            return ((!string.IsNullOrEmpty(path)) && (listWhiteLocals != null) && listWhiteLocals.Exists(item => path.ToLowerInvariant().Contains(item.ToLowerInvariant())));
        }
        /// <summary>
        /// The host is the listed name or a name under it; a listed name ending in a dot ("vendor.")
        /// stands for that name under any top-level domain.
        /// </summary>
        private static bool checkIsHostOfItem(string host, string item)
        {
            // For a listed name ending in a dot, the host loses everything after its last dot.
            // Trace: item "y.", host "a.y.org" becomes "a.y.", and ".a.y." ends with ".y.", so it
            // matches; host "ay.org" becomes "ay." and does not.
            if (item.EndsWith("."))
            {
                host = host.Substring(0, host.LastIndexOf('.') + 1);
            }
            return ("." + host).EndsWith("." + item);
        }

        /// <summary>
        /// Back counts only while Back is allowed. With the bar hidden, the state is only recorded.
        /// With it visible, CSS classes are pushed by script only when Back, Forward or Home
        /// changed and script can run, and the state is recorded only after that, so a change that
        /// could not be pushed is retried on the next call.
        /// </summary>
        private void manageNaviButtons(bool visible, bool back = false, bool forward = false, bool homevisible = false, bool home = false)
        {
            back = back && IsBrowserButtonBackAllow;
            if (!visible)
            {
                IsBrowserButtonHome = home;
                IsBrowserButtonBack = back;
                IsBrowserButtonForward = forward;
                return;
            }
            if (back != IsBrowserButtonBack || 
                forward != IsBrowserButtonForward ||
                home != IsBrowserButtonHome)
            {
                if (isCanExecuteJavaScriptAsync())
                {
                    string js = "";
                    js += JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Back, "item lable");
                    js += JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Forward, "item lable");
                    string cls;
                    cls = "icon";
                    if (back)
                        cls = "icon selected";
                    js += JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Back_Icon, cls);
                    cls = "icon";
                    if (forward)
                        cls = "icon selected";
                    js += JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Forward_Icon, cls);
                    cls = "icon";
                    if (homevisible)
                    {
                        js += JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Home, "item lable");
                        if (home)
                            cls = "icon selected";
                        js += JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Home_Icon, cls);
                    }
                    else
                    {
                        js += JSGenerator.SetHtmlElementClassById(Properties.Resources.HTML_Item_ID_TopMenuTab_Home, "item hidden lable");
                    }

                    executeJavaScriptAsync(js);

                    IsBrowserButtonHome = home;
                    IsBrowserButtonBack = back;
                    IsBrowserButtonForward = forward;
                }
            }
        }

        /// <summary>
        /// Calls the page function showElement with the id inserted as is, so the ini.xml value
        /// must already be a valid script argument. It returns false, and nothing runs, while the
        /// page is still loading.
        /// </summary>
        private bool showPageElementById(string id)
        {
            if (checkIsWebBrowserLoaded() && isCanExecuteJavaScriptAsync())
            {
                string scripttemplate = "showElement({0})";
                string script = string.Format(scripttemplate, id);
                executeJavaScriptAsync(script);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Addresses outside the main and local lists belong to the browser tab. Local ones belong
        /// to the first tab, with a home page, whose home, current or previous page equals the
        /// address or whose visited list contains it; -1 means no tab.
        /// </summary>
        private int getTabByAddress(string addr)
        {
            int ret = -1;

            if (!checkIsPageMainLocal(addr) && !checkIsPageLocal(addr))
            {
                ret = TabNumberBrowser;
            }
            if (ret == -1)
            {
                string path = addr.ToLowerInvariant();
                for (int i = 0; i < NumberOfTabs; i++)
                {
                    if (!string.IsNullOrEmpty(listHomePagePath[i]))
                    {
                        if (path == listHomePagePath[i].ToLowerInvariant() || 
                            path == listSrcPagePath[i].ToLowerInvariant() ||
                            path == listSrcPagePathPrev[i].ToLowerInvariant() ||
                            listSrcPagePathAll[i].Contains(addr))
                        {
                            ret = i;
                            break;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Every tab shares the same main page.
        /// </summary>
        private string getTabMainPagePath(int tab)
        {
            return pathPageMain;
        }

        private static string GetNormalizedAddress(string addr)
        {
            string ret = "";
            Uri uri;
            if (!string.IsNullOrEmpty(addr) && Uri.TryCreate(addr, UriKind.RelativeOrAbsolute, out uri) && uri.IsAbsoluteUri)
            {
                if (!string.IsNullOrEmpty(uri.Host))
                {
                    ret = uri.AbsoluteUri;
                }
                else
                {
                    ret = uri.LocalPath;
                }
            }
            return ret;
        }

        /// <summary>
        /// Switches only when the tab or its page differs from what is shown. With update, the page
        /// is already loading in the subframe, so it is marked loaded before showTab, letting
        /// showTab treat the subframe as current, and the pending path is cleared afterwards so
        /// LoadingStateChanged does not load it again. An address that maps to no tab is only
        /// marked loaded.
        /// </summary>
        private void loadTabByAddress(string addr, bool update = false)
        {
            string address = GetNormalizedAddress(addr);
            int tab = getTabByAddress(address);
            if (tab != -1)
            {
                if (tab != numCurrentTab || listSrcPagePath[tab].ToLowerInvariant() != address.ToLowerInvariant())
                {
                    listSrcPagePath[tab] = address;
                    if (update)
                    {
                        pathSubFrameSrcPageLoaded = address;
                    }
                    showTab(tab);
                    if (update)
                    {
                        pathSubFrameSrcPage = "";
                    }
                }
            }
            else
            {
                pathSubFrameSrcPageLoaded = address;
            }
        }

        private void updateMainFrame(bool iscurrent = false, bool iscurrentSubframe = false)
        {
            IsBrowserButtonVisible = !(numCurrentTab == TabNumberSplash);
            pathSubFrameSrcPage = listSrcPagePath[numCurrentTab];
            updateMainPage(iscurrent, iscurrentSubframe);
            listSrcPagePathPrev[numCurrentTab] = pathSubFrameSrcPage;
        }

        /// <summary>
        /// Regenerates the given tab's page content and sets whether Home is shown, then refreshes
        /// the logs page when it is the pending subframe page. It returns the tab updater's result.
        /// </summary>
        private bool updateSubFrame(int tab, bool force = false, bool iscurrent = false)
        {
            bool ret = false;
            IsBrowserButtonHomeVisible = ((listSrcPagePath[tab].ToLowerInvariant() != listHomePagePath[tab].ToLowerInvariant()));
            if (tab == TabNumberBrowser)
            {
                ret = updateBrowserHtml(force, iscurrent);
            }
            else if (tab == TabNumberFiles)
            {
                ret = updateFilesHtml(force, iscurrent);
            }
            else if (tab == TabNumberLicense)
            {
                ret = updateLicenseHtml(force, iscurrent);
            }
            else if (tab == TabNumberTraining)
            {
                ret = updateTrainingHtml(force, iscurrent);
            }
            else if (tab == TabNumberWhatsnew)
            {
                ret = updateWhatsnewHtml(force, iscurrent);
            }
            else if (tab == TabNumberSplash)
            {
                ret = updateSplashHtml(force, iscurrent);
            }
            updateSubFrameOtherPages(force, iscurrent);
            return ret;
        }
        /// <summary>
        /// Only the logs page has an updater outside the tab pages.
        /// </summary>
        private bool updateSubFrameOtherPages(bool force = false, bool iscurrent = false)
        {
            bool ret = false;
            if(checkPathIsTrailerLogs(pathSubFrameSrcPage))
            {
                ret = updateTrailerLogs(force, iscurrent);
            }
            return ret;
        }
        /// <summary>
        /// Compares lowercased paths directly and again with slashes turned into backslashes, since
        /// browser addresses use slashes.
        /// </summary>
        private bool checkPathIsTrailerLogs(string path)
        {
            path = path.ToLowerInvariant();
            string path_trailer_page = Utilities.CombinePaths(pathHtmlsDir, "\\trailers\\logs.htm").ToLowerInvariant();
            return path == path_trailer_page || path.Replace("/", "\\") == path_trailer_page;
        }

        private bool updateTabPage(int tab, bool force = false, bool iscurrent = false)
        {
            bool ret = updateSubFrame(numCurrentTab, true, iscurrent);
            updateMainFrame(iscurrent);
            return ret;
        }
        /// <summary>
        /// Collects application and license data for the splash. The user name and company come
        /// from the first package with a non-empty user name, and module infos are appended after
        /// the packages. The update runs by script on a current page, otherwise the file is
        /// rewritten in place. It returns true only when forced and the updater returned data.
        /// </summary>
        private bool updateSplashHtml(bool force, bool iscurrent = false)
        {
            string path = listHomePagePath[TabNumberSplash];
            string path_temp = path;
            SplashHtmlUpdaterData param = new SplashHtmlUpdaterData();
            param.AppPlatform = XmlIni.GetMainAppPlatformName();
            param.AppName = XmlIni.GetMainAppName();
            param.AppVersion = XmlIni.GetMainAppVersion();
            param.UserName = XmlIni.GetMainAppUserName();
            param.UserCompany = XmlIni.GetMainAppUserCompany();
            param.NFR = XmlIni.GetMainAppLicenseNFR();
            param.NFRText = XmlIni.GetMainAppLicenseNFRText();
            param.AppModuleInfoList = XmlIni.GetMainAppPackagesInfos();
            param.EndDate = FileInfo.GetDateTimeFromString(XmlIni.GetMainAppLicenseEndDate());
            param.Days = XmlIni.GetMainAppLicenseRemainingDays();
            param.TypeString = XmlIni.GetMainAppLicenseStatusValue();
            param.SerialNum = XmlIni.GetMainAppLicenseSN();
            foreach(var info in param.AppModuleInfoList)
            {
                if(!string.IsNullOrEmpty(info.UserName))
                {
                    param.UserName = info.UserName;
                    param.UserCompany = info.UserCompany;
                    break;
                }
            }
            param.AppModuleInfoList.AddRange(XmlIni.GetMainAppModulesInfos());

            SplashHtmlUpdaterData param_temp;

            if (iscurrent && isCanExecuteJavaScriptAsync())
            {
                string script = HtmlUpdaters.GetScriptToUpdateSplashHtml(param, out param_temp);
                executeJavaScriptAsync(script);
            }
            else
            {
                param_temp = HtmlUpdaters.UpdateSplashHtml(path, path_temp, param);
            }
            return (force && (param_temp != null));
        }

        /// <summary>
        /// Writes the shared navigation and status data into the main page, in place or by script.
        /// </summary>
        private bool updateMainPage(bool iscurrent = false, bool iscurrentSubframe = false)
        {
            string path = pathPageMain;

            return updateHtmlForGeneralParams(path, path, iscurrent, iscurrentSubframe);
        }

        /// <summary>
        /// Skips work when the page file is unchanged and the call is not forced. Recent files are
        /// read until GetRecentFileInfo returns null. Thumbnail paths get the profile folder
        /// prefixed, and an animation becomes its APNG, the existing file, or falls back to the
        /// thumbnail. If the updater returns a different object, its settings are written back to
        /// ini.xml and saved.
        /// </summary>
        private bool updateFilesHtml(bool force = false, bool iscurrent = false)
        {
            string path = listHomePagePath[TabNumberFiles];

            DateTime date = File.GetLastWriteTime(path);
            if (force || date != FilesHtmlDateTime)
            {
                string path_temp = path;
                // The files page is always rewritten as a file, never by script. Clearing the
                // loaded path makes the next showTab treat the subframe as stale and reload it.
                if(iscurrent)
                {
                    pathSubFrameSrcPageLoaded = "";
                }

                FilesHtmlUpdaterData param = new FilesHtmlUpdaterData();
                param.ViewMode = XmlIni.GetRecentFilesListViewMode();
                param.ViewFileDir = "Files";
                param.ShowSeparators = XmlIni.GetRecentFilesListSeparatorsFlag();
                param.SortMode = XmlIni.GetRecentFilesListSortMode();
                param.ShowPeriod = XmlIni.GetRecentFilesListShowPeriod();
                param.FileInfoList = new List<FileInfo>();

                int index = 0;
                while (true)
                {
                    FileInfo finfo = XmlIni.GetRecentFileInfo(index);
                    if (finfo == null)
                    {
                        break;
                    }
                    finfo.ThumbnailPath = pathIniXmlDir + finfo.ThumbnailPath;
                    if (!string.IsNullOrEmpty(finfo.AnimationPath))
                    {
                        string newpath = checkForRecentFileAnimation(pathIniXmlDir + finfo.AnimationPath);
                        if (!string.IsNullOrEmpty(newpath))
                        {
                            finfo.AnimationPath = newpath;
                        }
                        else
                        {
                            finfo.AnimationPath = finfo.ThumbnailPath;
                        }
                    }
                    else
                    {
                        finfo.AnimationPath = finfo.ThumbnailPath;
                    }

                    param.FileInfoList.Add(finfo);
                    index++;
                }

                FilesHtmlUpdaterData param_temp = HtmlUpdaters.UpdateFilesHtml(path, path_temp, param);
                if (param_temp != null)
                {
                    FilesHtmlDateTime = File.GetLastWriteTime(path);
                    if((object)param_temp != (object)param)
                    {
                        XmlIni.SetRecentFilesListViewMode(param_temp.ViewMode, false);
                        XmlIni.SetRecentFilesListViewFileDirMode(param_temp.ViewFileDir, false);
                        XmlIni.SetRecentFilesListSeparatorsFlag(param_temp.ShowSeparators, false);
                        XmlIni.SetRecentFilesListSortMode(param_temp.SortMode, false);
                        XmlIni.SetRecentFilesListShowPeriod(param_temp.ShowPeriod, false);
                        XmlIni.Save();
                    }
                }
                return (param_temp != null);
            }
            return false;
        }
        /// <summary>
        /// License data for the license page; NewVersion may trigger the background version check.
        /// </summary>
        private LicenseHtmlUpdaterData getLicenseHtmlUpdaterData()
        {
            LicenseHtmlUpdaterData param = new LicenseHtmlUpdaterData();
            param.AppName = XmlIni.GetMainAppLicenseNameString();
            param.NFR = XmlIni.GetMainAppLicenseNFR();
            param.NFRText = XmlIni.GetMainAppLicenseNFRText();
            param.EndDate = FileInfo.GetDateTimeFromString(XmlIni.GetMainAppLicenseEndDate());
            param.EndDateString = "";
            param.Days = XmlIni.GetMainAppLicenseRemainingDays();
            param.TypeString = XmlIni.GetMainAppLicenseStatusValue();
            param.Modules = XmlIni.GetMainAppModulesInfos();
            param.UserID = XmlIni.GetMainAppLicenseGUID();
            param.SerialNum = XmlIni.GetMainAppLicenseSN();
            param.NewVersion = getAvailableNewAppVersion();

            return param;
        }
        /// <summary>
        /// Regenerates the license page when it changed or when forced, by script on a current page
        /// or by rewriting the file; the stored write time updates only when the updater returned
        /// data.
        /// </summary>
        private bool updateLicenseHtml(bool force = false, bool iscurrent = false)
        {
            string path = listHomePagePath[TabNumberLicense];

            DateTime date = File.GetLastWriteTime(path);
            if (force || date != LicenseHtmlDateTime)
            {
                LicenseHtmlUpdaterData param = getLicenseHtmlUpdaterData();
                LicenseHtmlUpdaterData param_temp;
                if (iscurrent && isCanExecuteJavaScriptAsync())
                {
                    string script = HtmlUpdaters.GetScriptToUpdateLicenseHtml(param, out param_temp);
                    executeJavaScriptAsync(script);
                }
                else
                {
                    string path_temp = path;
                    param_temp = HtmlUpdaters.UpdateLicenseHtml(path, path_temp, param);
                }
                if (param_temp != null)
                {
                    LicenseHtmlDateTime = File.GetLastWriteTime(path);
                }
                return (param_temp != null);
            }
            return false;
        }
        /// <summary>
        /// The training and what's-new pages are not regenerated; only their write time is tracked,
        /// and true means forced or changed.
        /// </summary>
        private bool updateTrainingHtml(bool force = false, bool iscurrent = false)
        {
            string path = listHomePagePath[TabNumberTraining];

            DateTime date = File.GetLastWriteTime(path);
            if (force || date != TrainingHtmlDateTime)
            {
                TrainingHtmlDateTime = File.GetLastWriteTime(path);
                return true;
            }
            return false;
        }
        private bool updateWhatsnewHtml(bool force = false, bool iscurrent = false)
        {
            string path = listHomePagePath[TabNumberWhatsnew];

            DateTime date = File.GetLastWriteTime(path);
            if (force || date != WhatsnewHtmlDateTime)
            {
                WhatsnewHtmlDateTime = File.GetLastWriteTime(path);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Tracks the write time but returns only the force flag.
        /// </summary>
        private bool updateBrowserHtml(bool force = false, bool iscurrent = false)
        {
            string path = listHomePagePath[TabNumberBrowser];

            DateTime date = File.GetLastWriteTime(path);
            if (force || date != BrowserHtmlDateTime)
            {
                BrowserHtmlDateTime = File.GetLastWriteTime(path);
            }
            return force;
        }
        /// <summary>
        /// Gathers all data the main page shows: app info, active tab, navigation state, subframe
        /// address, popups, license and new version. The previous subframe address is the pending
        /// one when the subframe is current, otherwise the one loaded.
        /// </summary>
        private bool updateHtmlForGeneralParams(string srcpath, string dstpath, bool iscurrent = false, bool iscurrentSubframe = false)
        {
            GeneralHtmlUpdaterData param = new GeneralHtmlUpdaterData();

            param.AppPlatform = XmlIni.GetMainAppPlatformName();
            param.AppName = XmlIni.GetMainAppName();
            param.AppVersion = XmlIni.GetMainAppVersion();
            param.AutoHide = XmlIni.GetAppFlagAutoHide();
            param.ActiveTab = numCurrentTab;
            param.IsBrowserTabVisible = isBrowserTabVisible;
            param.IsNaviButtonHomeVisible = IsBrowserButtonHomeVisible;
            param.IsNaviButtonHome = IsBrowserButtonHome;
            param.IsNaviButtonVisible = IsBrowserButtonVisible;
            param.IsNaviButtonBack = IsBrowserButtonBack;
            param.IsNaviButtonForward = IsBrowserButtonForward;
            param.MainAppLoadingString = XmlIni.GetMainAppStatusString();
            param.SubFrameSourceAddress = pathSubFrameSrcPage;
            param.SubFrameSourceAddressPrev = iscurrentSubframe ? pathSubFrameSrcPage : pathSubFrameSrcPageLoaded;
            param.ShowPopup = isNeedToShowPopupWindow;
            param.ShowPopupDetailed = isNeedToShowPopupDetailedWindow;
            param.NFR = XmlIni.GetMainAppLicenseNFR();
            param.Days = XmlIni.GetMainAppLicenseRemainingDays();
            param.TypeString = XmlIni.GetMainAppLicenseStatusValue();
            param.NewVersion = getAvailableNewAppVersion();

            // Any status other than Loaded, including a missing value, which defaults to
            // NotLoaded, counts as not loaded.
            if (XmlIni.GetMainAppStatusValue(XmlParser.MainAppStatusValueNotLoaded) != XmlParser.MainAppStatusValueLoaded)
            {
                param.IsMainAppLoaded = false;
            }
            else
            {
                param.IsMainAppLoaded = true;
            }

            GeneralHtmlUpdaterData param_temp;

            if (iscurrent && isCanExecuteJavaScriptAsync())
            {
                string script = HtmlUpdaters.GetScriptToUpdateGeneralHtml(param, out param_temp);
                executeJavaScriptAsync(script);
            }
            else
            {
                param_temp = HtmlUpdaters.UpdateGeneralHtml(srcpath, dstpath, param);
            }

            return (param_temp != null);
        }

        /// <summary>
        /// Puts the uploader's log file list into the logs page, by script on a current page or by
        /// rewriting the file.
        /// </summary>
        private bool updateTrailerLogs(bool force = false, bool iscurrent = false)
        {
            string path = Utilities.CombinePaths(pathHtmlsDir, "\\trailers\\logs.htm").ToLowerInvariant();

            TrailerLogsHtmlUpdaterData param = new TrailerLogsHtmlUpdaterData();

            param.fileInfoList = dataUploader.GetLogFiles();

            TrailerLogsHtmlUpdaterData param_temp;

            if (iscurrent && isCanExecuteJavaScriptAsync())
            {
                string script = HtmlUpdaters.GetScriptToUpdateTrailerLogs(param, out param_temp);
                executeJavaScriptAsync(script);
            }
            else
            {
                string path_temp = path;
                param_temp = HtmlUpdaters.UpdateTrailerLogs(path, path_temp, param);
            }

            return false;
        }

        /// <summary>
        /// The main page and every tab home page, lowercased; checkIsPageMainLocal matches against
        /// these whole paths.
        /// </summary>
        private void loadWhiteMainLocalsList()
        {
            if (listWhiteMainLocals != null)
            {
                listWhiteMainLocals.Clear();

                listWhiteMainLocals.Add(pathPageMain.ToLowerInvariant());
                foreach(string path in listHomePagePath)
                {
                    listWhiteMainLocals.Add(path.ToLowerInvariant());
                }
            }
        }
        /// <summary>
        /// Copies the local page folders in lowercase; loadHtmlsDirs calls this after changing the
        /// folder list.
        /// </summary>
        private void loadWhiteLocalsList()
        {
            if (listWhiteLocals != null)
            {
                listWhiteLocals.Clear();

                foreach (string path in listExtLocalPagePath)
                {
                    listWhiteLocals.Add(path.ToLowerInvariant());
                }
            }
        }


        /// <summary>
        /// Uses the tab number from the ini.xml status when it is 1 or more, capped at Whatsnew.
        /// Otherwise it uses the last tab, falling back to Files when out of range. Traces: status
        /// 0 and last tab 5 give Files (1); status 7 gives Whatsnew (4).
        /// </summary>
        private void showInitialTab()
        {
            int extabnum = XmlIni.GetMainAppStatusTabNum();
            if (extabnum < 1)
            {
                extabnum = XmlIni.GetAppTabLastNum();
                if (extabnum < TabNumberFiles || extabnum > TabNumberWhatsnew)
                {
                    extabnum = TabNumberFiles;
                }
            }
            else if (extabnum > TabNumberWhatsnew)
                extabnum = TabNumberWhatsnew;

            showTabHomePage(extabnum);
        }

        /// <summary>
        /// Resets the tab to its home page before showing it.
        /// </summary>
        private void showTabHomePage(int tab)
        {
            listSrcPagePath[tab] = listHomePagePath[tab];
            showTab(tab, true);
        }

        /// <summary>
        /// Central tab switch. A tab with no home page is skipped, moving to the next one when
        /// useNext is set. Script updates replace reloads when the page in view is the one loaded
        /// and reload is false, so frames load only when stale. The page joins the tab's history
        /// and the tab is saved as the last one.
        /// </summary>
        private void showTab(int tab, bool useNext = false, bool reload = false)
        {
            if (tab >= NumberOfTabs)
            {
                return;
            }
            // Trace: with no Training page, showTab(3, true) tries 4, then 5; past the last tab
            // the call returns without a change.
            if (string.IsNullOrEmpty(listHomePagePath[tab]))
            {
                if (useNext)
                {
                    showTab(++tab, useNext);
                }
                return;
            }
            if (listSrcPagePath[tab] == "")
            {
                listSrcPagePath[tab] = listHomePagePath[tab];
            }
            // Leaving the splash turns Back off, so history cannot lead back into it.
            if (numCurrentTab == TabNumberSplash)
            {
                IsBrowserButtonBackAllow = false;
            }
            if (tab != TabNumberSplash)
            {
                if(tab == TabNumberBrowser)
                {
                    isBrowserTabVisible = true;
                    IsBrowserButtonVisible = true;
                    IsBrowserButtonHomeVisible = true;
                }
                else
                {
                    IsBrowserButtonVisible = true;
                    IsBrowserButtonHomeVisible = false;
                }
            }

            numTabPrev = numCurrentTab;
            numCurrentTab = tab;
            
            bool iscurrent = false;
            // The main page is current when it stays the same for both tabs, which always holds
            // here, and the browser still shows the address last loaded.
            if (!reload && getTabMainPagePath(numCurrentTab).ToLowerInvariant() == getTabMainPagePath(numTabPrev).ToLowerInvariant())
            {
                if (addresWebBrowserCurrentLocalPage != "" && getWebBrowserAddressLocal().ToLowerInvariant() == addresWebBrowserCurrentLocalPage.ToLowerInvariant())
                {
                    iscurrent = true;
                }
            }

            bool iscurrentsubframe = false;

            IsBrowserButtonVisible = !(numCurrentTab == TabNumberSplash);
            pathSubFrameSrcPage = listSrcPagePath[numCurrentTab];
            listSrcPagePathPrev[numCurrentTab] = pathSubFrameSrcPage;

            // The subframe is current only when the main page is current too and the page wanted
            // is the one already loaded; both page regenerations then go through script.
            if (pathSubFrameSrcPage != "")
            {
                if (!reload && pathSubFrameSrcPage.ToLowerInvariant() == pathSubFrameSrcPageLoaded.ToLowerInvariant())
                {
                    iscurrentsubframe = true;
                }
                iscurrentsubframe = iscurrent && iscurrentsubframe;
                updateSubFrame(numCurrentTab, true, iscurrentsubframe);
            }
            updateMainPage(iscurrent, iscurrentsubframe);

            // Loads only what is not current: a stale main page reloads everything, while a stale
            // subframe is only marked loaded.
            loadWebBrowserFrames(!iscurrent, !iscurrentsubframe);
            
            isWebBrowserPageLoaded = true;

            if (!listSrcPagePathAll[numCurrentTab].Contains(listSrcPagePath[numCurrentTab]))
                listSrcPagePathAll[numCurrentTab].Add(listSrcPagePath[numCurrentTab]);

            // Remembers the tab, which showInitialTab reads on the next start.
            XmlIni.SetAppTabLastNum(tab, true);
        }

        /// <summary>
        /// Loading the main page brings the subframe address with it, so the pending subframe page
        /// becomes the loaded one. With only a stale subframe, the page is recorded as loaded and
        /// the pending path cleared; the subframe itself is not navigated here.
        /// </summary>
        private void loadWebBrowserFrames(bool mainframe, bool subframe)
        {
            if (mainframe)
            {
                loadWebBrowserAddress(getTabMainPagePath(numCurrentTab));
                pathSubFrameSrcPageLoaded = pathSubFrameSrcPage;
                pathSubFrameSrcPage = "";
            }
            else if (subframe)
            {
                if (pathSubFrameSrcPage != "" && pathSubFrameSrcPage.ToLowerInvariant() != pathSubFrameSrcPageLoaded.ToLowerInvariant())
                {
                    pathSubFrameSrcPageLoaded = pathSubFrameSrcPage;
                }
                pathSubFrameSrcPage = "";
            }
        }

        /// <summary>
        /// The address is recorded before Load, so AddressChanged and checkIsWebBrowserLoaded
        /// compare against the new page.
        /// </summary>
        private void loadWebBrowserAddress(string address)
        {
            Action act = () =>
            {
                addresWebBrowserCurrentLocalPage = address;
                webBrowser.Load(address);
           };
            invokeIfRequired(act);
		}

        /// <summary>
        /// Loads the address into the named subframe, doing nothing when no such frame exists.
        /// </summary>
        private void loadWebBrowserSubFrameAddress(string address, bool iscurrent)
        {
            Action act = () =>
            {
                List<string> frames = webBrowser.GetBrowser().GetFrameNames();
                foreach (string name in frames)
                {
                    if (name == Properties.Resources.HTML_Name_Main_SubFrame)
                    {
                        webBrowser.GetBrowser().GetFrame(name).LoadUrl(address);
                        break;
                    }
                }
            };
            invokeIfRequired(act);
        }
        /// <summary>
        /// Shell execution opens the address with its default handler; failures show a message
        /// instead of throwing.
        /// </summary>
        private void openDefaultInternetBrowser(string address)
        {
            try
            {
                Process.Start(new ProcessStartInfo(address) { UseShellExecute = true });
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(this, XmlIni.GetMessageText("UnableToOpenWebPage", "Unable to open web page: ") + address, XmlIni.GetAppTitleString(""));
            }
        }

        /// <summary>
        /// Opens a file or folder with its default handler, showing a message on failure.
        /// </summary>
        private void openDefaultAppForPath(string address)
        {
            try
            {
                Process.Start(new ProcessStartInfo(address) { UseShellExecute = true });
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(this, XmlIni.GetMessageText("UnableToOpen", "Unable to open: ") + address, XmlIni.GetAppTitleString(""));
            }
        }

        /// <summary>
        /// A tab's home page switches to that tab. Other non-local pages open in the browser tab
        /// unless that tab is already active; local pages, or any page while the browser tab is
        /// active, replace the current tab's page.
        /// </summary>
        private void loadPage(string page)
        {
            bool found = false;
            int i = 0;
            foreach(string home in listHomePagePath)
            {
                if(page.ToLowerInvariant() == home.ToLowerInvariant())
                {
                    listSrcPagePath[i] = page;
                    showTabHomePage(i);
                    found = true;
                    break;
                }
                ++i;
            }
            if (!found)
            {
                if (!checkIsPageMainLocal(page) && !checkIsPageLocal(page) && numCurrentTab != TabNumberBrowser)
                {
                    loadPageBrowser(page);
                    return;
                }
                listSrcPagePath[numCurrentTab] = page;
                showTab(numCurrentTab);
            }
        }

        /// <summary>
        /// Any page handed here becomes the browser tab's page and makes the tab visible.
        /// </summary>
        private void loadPageBrowser(string page)
        {
            isBrowserTabVisible = true;
            listSrcPagePath[TabNumberBrowser] = page;
            showTab(TabNumberBrowser);
        }

        #endregion

        // Global Logic
        private bool isSplash
        {
            // The splash is tab 0.
            get { return (numCurrentTab == TabNumberSplash); }
        }

        /// <summary>
        /// Size from ini.xml, with the current size as the default.
        /// </summary>
        private void setAppInitSize()
        {
            Size size = XmlIni.GetAppSize(Width, Height);
            Width = size.Width;
            Height = size.Height;
        }
        /// <summary>
        /// Places the window at the ini.xml location in manual mode, otherwise centers it on its
        /// screen's working area. Trace: working area 1920x1040 at (0,0) and window 1024x720 give
        /// Left 448, Top 160.
        /// </summary>
        private void setAppInitPosition()
        {
            string mode = XmlIni.GetAppLocationMode();
            Point point = XmlIni.GetAppLocation();

            WindowState = FormWindowState.Normal;
            if (mode == Properties.Resources.XML_App_Location_Mode_Manual)
            {
                StartPosition = FormStartPosition.Manual;
                Left = point.X;
                Top = point.Y;
            }
            else
            {
                Screen displayAt = Screen.FromControl(this);
                Left = (displayAt.WorkingArea.Width - Width) / 2 + displayAt.WorkingArea.X;
                Top = (displayAt.WorkingArea.Height - Height) / 2 + displayAt.WorkingArea.Y;
                StartPosition = FormStartPosition.CenterScreen;
            }
        }

        /// <summary>
        /// Only the first argument is used, as the ini.xml path. Trace: "D:\p\ini.xml" gives
        /// pathIniXmlDir "D:\p\". It returns whether an argument was given.
        /// </summary>
        private bool parseAppArgs()
        {
            bool ret = false;
            if (Args != null)
            {
                if (Args.Length >= 1)
                {
                    pathIniXml = Args[0];
                    ret = true;
                }
            }
            pathIniXmlDir = Path.GetDirectoryName(pathIniXml) + "\\";
            return ret;
        }

        /// <summary>
        /// The main application counts as running when a process with any of four names exists, or
        /// when a DDE connection to it succeeds.
        /// </summary>
        private bool checkMainAppProcess()
        {
            if (Process.GetProcessesByName("nCAD").Length != 0)
            {
                return true;
            }
            if (Process.GetProcessesByName("nCADS").Length != 0)
            {
                return true;
            }
            if (Process.GetProcessesByName("nCADM").Length != 0)
            {
                return true;
            }
            if (Process.GetProcessesByName("reclouds").Length != 0)
            {
                return true;
            }
            if (checkConnectionDdeClient())
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A changed write time triggers a full reload of ini.xml.
        /// </summary>
        private void checkXmlForUpdates()
        {
            if (File.GetLastWriteTime(pathIniXml) != XmlDateTime)
            {
                reloadXmlIni();
            }
        }
        /// <summary>
        /// Acts only on a change of status. The last status is the default, so a missing value
        /// means no change. NotLoaded closes the window and Loaded runs OnMainAppLoaded; the two
        /// other states have empty handlers.
        /// </summary>
        private void checkMainAppLoadingStatus()
        {
            int status = XmlIni.GetMainAppStatusValue(stateMainAppLast);
            if (status != stateMainAppLast)
            {
                stateMainAppLast = status;
                if (status == XmlParser.MainAppStatusValueNotLoaded)
                {
                    OnMainAppClosed();
                }
                else if (status == XmlParser.MainAppStatusValueLoadStarted)
                {
                    OnMainAppLoading();
                }
                else if (status == XmlParser.MainAppStatusValueLoaded)
                {
                    OnMainAppLoaded();
                }
                else if (status == XmlParser.MainAppStatusValueLoadEnded)
                {
                    OnMainAppClosing();
                }
            }
        }

        /// <summary>
        /// Drops topmost. On the splash it closes when both auto-hide flags are on, otherwise it
        /// stops the splash timer and moves to the initial tab.
        /// </summary>
        private void OnMainAppLoaded()
        {
            clearTopmost();
            isTopmost = false;


            if (isSplash)
            {
                if (XmlIni.GetAppFlagAutoHide() && isAutoHideInternal)
                {
                    closeApp(LogCodeClosedByMainAppLoaded);
                    return;
                }
                timerSplash.Enabled = false;
                hideSplashPage();
            }
        }
        private void OnMainAppLoading()
        {
        }
        private void OnMainAppClosing()
        {
        }
        /// <summary>
        /// The main application closed, so the window closes and records that reason.
        /// </summary>
        private void OnMainAppClosed()
        {
            closeApp(LogCodeClosedByMainAppClosed);
        }

        /// <summary>
        /// Scales by the change in DPI since the last call and caps sizes at the working area.
        /// Trace: 96 to 144 DPI gives scale 1.5, a minimum of 1536x1080 and a 1024x720 window grown
        /// to 1536x1080. On a 1040-high area the height drops to 1040 and the window moves to the
        /// area's top. An unchanged DPI gives scale 1 and only the capping.
        /// </summary>
        private void alignToDisplay()
        {
            float dpi = this.CreateGraphics().DpiX;
            Screen screen = Screen.FromControl(this);

            double scale = 1;
            if (DisplayDPI != dpi)
            {
                scale = dpi / 96.0f;
                DisplayDPI = dpi;
            }
            DisplayScale *= scale;

            int mheight = (int)Math.Round(MinHeight * DisplayScale);
            int mwidth = (int)Math.Round(MinWidth * DisplayScale);

            int newheight = (int)Math.Round(Height * scale);
            int newwidth = (int)Math.Round(Width * scale);

            if (mheight > screen.WorkingArea.Height)
            {
                mheight = screen.WorkingArea.Height;
            }
            if (mwidth > screen.WorkingArea.Width)
            {
                mwidth = screen.WorkingArea.Width;
            }

            Size minsize = new Size(mwidth, mheight);
            if (MinimumSize != minsize)
            {
                MinimumSize = minsize;
            }
            if (newheight > screen.WorkingArea.Height)
            {
                newheight = screen.WorkingArea.Height;
                Top = screen.WorkingArea.Y;
            }
            if (newwidth > screen.WorkingArea.Width)
            {
                newwidth = screen.WorkingArea.Width;
                Left = screen.WorkingArea.X;
            }
            if (Width != newwidth)
            {
                Width = newwidth;
            }
            if (Height != newheight)
            {
                Height = newheight;
            }
        }

        /// <summary>
        /// Restores from minimized while keeping maximized, then forces TopMost and focus; the
        /// stored main-window handle is dropped.
        /// </summary>
        private void ActivateByTopMost()
        {
            wndMainFocus = (IntPtr)0;
            if (WindowState == FormWindowState.Maximized)
            {
                WindowState = FormWindowState.Maximized;
            }
            else
            {
                WindowState = FormWindowState.Normal;
            }
            TopMost = true;
            isTopmost = true;
            Activate();
            Focus();
        }
        /// <summary>
        /// Minimizing and then restoring the previous state brings the window forward without
        /// topmost; the handle is kept for later focus reports.
        /// </summary>
        private void ActivateByWindow(IntPtr selfptr, IntPtr wndptr)
        {
            clearTopmost();
            isTopmost = false;

            bool ismaximized = (WindowState == FormWindowState.Maximized);

            WindowState = FormWindowState.Minimized;
            if (ismaximized)
            {
                WindowState = FormWindowState.Maximized;
            }
            else
            {
                WindowState = FormWindowState.Normal;
            }

            wndMainFocus = wndptr;
        }

        /// <summary>
        /// Acts only on the splash and only while the splash timer is not running; it then shows
        /// the initial tab on the UI thread.
        /// </summary>
        private void hideSplashPage()
        {
            if (isSplash)
            {
                if (!timerSplash.Enabled)
                {
                    Action act = () =>
                    {
                        showInitialTab();
                    };
                    invokeIfRequired(act);
                }
            }
        }

        /// <summary>
        /// Returns false when ini.xml is missing or does not parse; XmlIni then keeps the previous
        /// object. On success it replaces XmlIni and records the file's write time.
        /// </summary>
        private bool loadXmlIni()
        {
            if (!System.IO.File.Exists(pathIniXml))
            {
                return false;
            }

            XmlParser xml = new XmlParser(pathIniXml);
            if ((xml == null) || (!xml.IsLoaded))
            {
                return false;
            }

            XmlIni = xml;
            XmlDateTime = System.IO.File.GetLastWriteTime(pathIniXml);

            return true;
        }
        /// <summary>
        /// After a successful load it re-prepares files, updates the title and local folders, and
        /// handles status changes and uploader parameters. It then applies a show-tab command,
        /// reloads the page if nothing was shown yet, runs the other commands, and deletes APNG
        /// files no longer used. A failed load changes nothing.
        /// </summary>
        private void reloadXmlIni()
        {
            if (loadXmlIni())
            {
                if (!setupFiles())
                {
                    System.Windows.Forms.MessageBox.Show(NCStartScreen.Properties.Resources.Msg_AppWillBeClosed, NCStartScreen.Properties.Resources.Msg_AppTitle);
                    Close();
                }

                Text = XmlIni.GetAppTitleString(Text);

                loadHtmlsDirs();

                isWebBrowserPageLoaded = false;
                checkMainAppLoadingStatus();
                UpdateDataUploaderParam();
                if (runCommandShowTab(XmlIni.GetMainAppCommandShowTab()))
                {
                    XmlIni.ClearMainAppCommandShowHtmlPage(true);
                }
                if (!isWebBrowserPageLoaded)
                {
                    reloadCurrentPage();
                }
                runXmlCommands();

                cleanupUnusedFiles();
            }
        }
        /// <summary>
        /// Re-shows the current tab, by script where possible; fullReload forces both frames to
        /// load.
        /// </summary>
        private void reloadCurrentPage(bool fullReload = false)
        {
            if (isWebBrowserReady)
            {
                showTab(numCurrentTab, false, fullReload);
            }
        }

        /// <summary>
        /// Acts only when the value differs from the last one seen, or when forced. A number from 1
        /// to 4 shows that tab, or the next one with a page. Any other non-empty value is still
        /// reported as handled. Trace: "3" after "3" does nothing.
        /// </summary>
        private bool runCommandShowTab(string tabNum, bool forced = false)
        {
            bool ret = false;
            if ((xmlCmdShowTab != tabNum) || forced)
            {
                if (tabNum != "")
                {
                    int tabNumber;
                    if (int.TryParse(tabNum, out tabNumber))
                    {
                        if (tabNumber >= TabNumberFiles && tabNumber <= TabNumberWhatsnew)
                        {
                            showTab(tabNumber, true);
                        }
                    }
                    ret = true;
                }
            }
            xmlCmdShowTab = tabNum;
            return ret;
        }
        /// <summary>
        /// Acts once per new path. Local pages go through loadPage. Other addresses get their
        /// slashes normalized and are added to listWhiteExist, so BeforeBrowse allows them, then
        /// shown in the browser tab.
        /// </summary>
        private bool runCommandShowHtmlPage(string path)
        {
            bool ret = false;
            if (path != xmlCmdShowHtmlPage)
            {
                if (path != "")
                {
                    if (checkIsPageLocal(path))
                    {
                        loadPage(path);
                    }
                    else
                    {
                        string path2 = path.Replace("\\", "/");
                        listWhiteExist.Add(path2.ToLowerInvariant());
                        loadPageBrowser(path2);
                    }
                    ret = true;
                }
                xmlCmdShowHtmlPage = path;
            }
            return ret;
        }
        /// <summary>
        /// The id is remembered only once the script could run. A command read while the page is
        /// loading is retried on the next run, such as the one when LoadingStateChanged reports the
        /// end of a load.
        /// </summary>
        private bool runCommandShowHtmlElement(string elemId)
        {
            bool ret = false;
            if (elemId != xmlCmdShowHtmlElementById)
            {
                if (elemId != "")
                {
                    if (showPageElementById(elemId))
                    {
                        xmlCmdShowHtmlElementById = elemId;
                        ret = true;
                    }
                }
                else
                {
                    xmlCmdShowHtmlElementById = elemId;
                }
            }
            return ret;
        }

        /// <summary>
        /// Runs the tab, page and element commands in that order, clearing each handled command in
        /// ini.xml.
        /// </summary>
        private void runXmlCommands()
        {
            if (runCommandShowTab(XmlIni.GetMainAppCommandShowTab()))
            {
                XmlIni.ClearMainAppCommandShowHtmlPage(true);
            }
            if (runCommandShowHtmlPage(XmlIni.GetMainAppCommandShowHtmlPage().ToLowerInvariant()))
            {
                XmlIni.ClearMainAppCommandShowHtmlPage(true);
            }
            if (runCommandShowHtmlElement(XmlIni.GetMainAppCommandShowHtmlElementById()))
            {
                XmlIni.ClearMainAppCommandShowHtmlElementById(true);
            }
        }

        /// <summary>
        /// True only when the main page and every non-empty home page exist.
        /// </summary>
        private bool checkHtmlFilesPaths()
        {
            bool ret = true;
            if (!File.Exists(pathPageMain))
            {
                ret = false;
            }
            else
            {
                foreach (string path in listHomePagePath)
                {
                    if (!string.IsNullOrEmpty(path) && !File.Exists(path))
                    {
                        ret = false;
                        break;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Takes the pages folder from ini.xml, or profile\htmls when it is empty, and builds each
        /// tab's home path, lowercased. The first call, or any call with reset, adds exactly
        /// NumberOfTabs entries. Later calls reset a tab's current and previous page only when its
        /// home path changed, and keep its history.
        /// </summary>
        private void loadHtmlFilesPaths(bool reset = false)
        {
            pathHtmlsDir = XmlIni.GetAppPagesDirPath();
            if (string.IsNullOrEmpty(pathHtmlsDir))
            {
                pathHtmlsDir = Utilities.CombinePaths(ProfileDirPath, "htmls");
            }
            pathPageMain = Utilities.CombinePaths(pathHtmlsDir, XmlIni.GetAppPagePath(Properties.Resources.XML_App_PagePath_Main)).ToLowerInvariant();

            if(reset)
            {
                listHomePagePath.Clear();
                listSrcPagePath.Clear();
                listSrcPagePathPrev.Clear();
                listSrcPagePathAll.Clear();
            }
            for (int tab = 0; tab < NumberOfTabs; tab++)
            {
                string pagename = XmlIni.GetAppPagePath(getTabName(tab));
                string pathHome;
                if(!string.IsNullOrEmpty(pagename))
                {
                    pathHome = Utilities.CombinePaths(pathHtmlsDir, pagename).ToLowerInvariant();
                }
                else
                {
                    pathHome = "";
                }
                if (listHomePagePath.Count <= tab)
                {
                    listHomePagePath.Add(pathHome);
                    listSrcPagePath.Add(pathHome);
                    listSrcPagePathPrev.Add("");
                    listSrcPagePathAll.Add(new List<string>());
                }
                else if (listHomePagePath[tab] != pathHome)
                {
                    listHomePagePath[tab] = pathHome;
                    listSrcPagePath[tab] = pathHome;
                    listSrcPagePathPrev[tab] = "";
                }
            }
        }

        /// <summary>
        /// The profile is the folder of ini.xml.
        /// </summary>
        private string ProfileDirPath
        {
            get
            {
                return pathIniXmlDir;
            }
        }
        /// <summary>
        /// Source folder of the page files, taken from ini.xml.
        /// </summary>
        private string InitialFilesDirPath
        {
            get
            {
                return XmlIni.GetMainAppDirectory("NcSsFilesSource");
            }
        }


        /// <summary>
        /// Copies the base files first; if they were copied, every module is forced. Modules are
        /// also forced when the version file in the profile differs from the version ini.xml
        /// recorded last time. It returns whether any set was updated.
        /// </summary>
        private bool updateFiles(bool forced = false)
        {
            bool ret = false;
            ret |= updateFilesForModule("", InitialFilesDirPath, ProfileDirPath, forced);
            forced |= ret;

            int verstart = AppUpdater.GetVersionFromVersionFile(AppUpdater.GetVersionFilePathByDirPath(ProfileDirPath));
            int verlast = XmlIni.GetFilesLastVersion();
            if(verstart != verlast)
            {
                forced = true;
            }

            foreach(AppModuleInfo module in XmlIni.GetMainAppPackagesInfos())
            {
                if(!string.IsNullOrEmpty(module.DirPath))
                {
                    string mpath = Utilities.CombinePaths(module.DirPath, "ss20/ncss_files");
                    ret |= updateFilesForModule(module.Name, mpath, ProfileDirPath, forced);
                }
            }
            return ret;
        }
        /// <summary>
        /// Updates one file set when forced or when its version file is newer by AppUpdater's
        /// check. ini.xml and the version file itself are never copied over. A module also gets its
        /// version file copied with a "&lt;name&gt;_" prefix for the next comparison. The
        /// what's-new archive is extracted on every call.
        /// </summary>
        private bool updateFilesForModule(string moduleName, string srcPath, string dstPath, bool forced = false)
        {
            bool ret = false;
            if (Directory.Exists(srcPath))
            {
                string srcVersionFilePath = AppUpdater.GetVersionFilePathByDirPath(srcPath);
                string moduleName_ = (string.IsNullOrEmpty(moduleName) ? "" : moduleName + "_");
                string dstVersionFilePath = AppUpdater.GetVersionFilePathByDirPath(dstPath, moduleName_ + AppUpdater.VersionFileDefaultName);

                        if (forced || AppUpdater.CheckVersionFilesNeedUpdate(srcVersionFilePath, dstVersionFilePath))
                {
                    if (string.IsNullOrEmpty(moduleName))
                    {
                        if (forced)
                        {
                            List<string> skipList = new List<string>();
                            skipList.Add(Utilities.CombinePaths(srcPath, "ini.xml"));
                            skipList.Add(srcVersionFilePath);
                            Utilities.CopyDir(srcPath, dstPath, true, true, skipList);
                        }
                    }
                    else
                    {
                        List<string> skipList = new List<string>();
                        skipList.Add(Utilities.CombinePaths(srcPath, "ini.xml"));
                        skipList.Add(srcVersionFilePath);
                        Utilities.CopyDir(srcPath, dstPath, true, true, skipList);
                        File.Copy(srcVersionFilePath, dstVersionFilePath, true);
                    }
                    ret = true;
                }
            }
            updateHtmlFiles(pathHtmlsDir);
            return ret;
        }

        /// <summary>
        /// Extracts the "whatsnew" archive into the pages folder.
        /// </summary>
        private void updateHtmlFiles(string pathHtmls)
        {
            AppUpdater.ExtractZipArchiveByName("whatsnew", pathHtmls, pathHtmls, true);
        }


        private void setupFilesPaths(bool reset = false)
        {
            loadHtmlFilesPaths(reset);
        }
        /// <summary>
        /// Loads the page paths and forces a file copy when any page is missing. After a copy it
        /// reloads ini.xml and rebuilds the paths from scratch. It fails with a message when pages
        /// are still missing; otherwise it registers local folders and records the profile's file
        /// version.
        /// </summary>
        private bool setupFiles()
        {
            setupFilesPaths();

            bool forcedUpdate = !checkHtmlFilesPaths();
            if (updateFiles(forcedUpdate))
            {
                if (!loadXmlIni())
                {
                    System.Windows.Forms.MessageBox.Show(NCStartScreen.Properties.Resources.Msg_UnableOpenXML, NCStartScreen.Properties.Resources.Msg_AppTitle);
                    return false;
                }
                setupFilesPaths(true);
            }
            if (!checkHtmlFilesPaths())
            {
                System.Windows.Forms.MessageBox.Show(NCStartScreen.Properties.Resources.Msg_UnableOpenHTML, NCStartScreen.Properties.Resources.Msg_AppTitle);
                return false;
            }

            loadHtmlsDirs();

            int verlast = AppUpdater.GetVersionFromVersionFile(AppUpdater.GetVersionFilePathByDirPath(ProfileDirPath));
            XmlIni.SetFilesLastVersion(verlast, false);
            return true;
        }


        /// <summary>
        /// Maps a tab number to the ini.xml key of its page; an unknown tab gives "", so no page is
        /// loaded for it.
        /// </summary>
        private string getTabName(int tab)
        {
            string name = "";
            switch(tab)
            {
                case TabNumberSplash:
                    name = Properties.Resources.XML_App_PagePath_Splash;
                    break;
                case TabNumberFiles:
                    name = Properties.Resources.XML_App_PagePath_Files;
                    break;
                case TabNumberLicense:
                    name = Properties.Resources.XML_App_PagePath_License;
                    break;
                case TabNumberTraining:
                    name = Properties.Resources.XML_App_PagePath_Training;
                    break;
                case TabNumberWhatsnew:
                    name = Properties.Resources.XML_App_PagePath_Whatsnew;
                    break;
                case TabNumberBrowser:
                    name = Properties.Resources.XML_App_PagePath_Browser;
                    break;
                default:
                    break;
            }
            return name;
        }

        private string getMainLocalHomePagePathOf(string path)
        {
            return path.Remove(path.Length - ".html".Length) + "_home.html";
        }

        /// <summary>
        /// A ".bin" animation is converted to APNG and the creator's result returned; any other
        /// existing file is used as is; otherwise "". The extension test is case-sensitive.
        /// </summary>
        private string checkForRecentFileAnimation(string path)
        {
            string ret = "";
            if (System.IO.Path.GetExtension(path) == ".bin")
            {
                ret = aPngCreator.Create(path);
            }
            else if (File.Exists(path))
            {
                ret = path;
            }
            return ret;
        }
        /// <summary>
        /// Keeps the APNG files of recent-file ".bin" animations and deletes every other "*.apng"
        /// file directly in the profile folder. Paths are compared as exact strings.
        /// </summary>
        private void cleanupUnusedFiles()
        {
            List<string> filepathlist = new List<string>();
            int index = 0;
            while (true)
            {
                FileInfo finfo = XmlIni.GetRecentFileInfo(index);
                if (finfo == null)
                {
                    break;
                }
                if (!string.IsNullOrEmpty(finfo.AnimationPath))
                {
                    string binpath = pathIniXmlDir + finfo.AnimationPath;
                    if (System.IO.Path.GetExtension(binpath) == ".bin")
                    {
                        filepathlist.Add(aPngCreator.GetApngFilePathByBinPath(binpath));
                    }
                }
                index++;
            }

            DirectoryInfo dir = new DirectoryInfo(pathIniXmlDir);
            foreach (System.IO.FileInfo finfo in dir.GetFiles("*.apng", SearchOption.TopDirectoryOnly))
            {
                if (!filepathlist.Contains(finfo.FullName))
                {
                    File.Delete(finfo.FullName);
                }
            }

        }

        /// <summary>
        /// Index 0 is the pages folder; up to 16 more come from ini.xml, stopping at the first
        /// empty entry. Missing folders are skipped, so later folders move down one index, which
        /// changes what the two-digit index in local-page events points to.
        /// </summary>
        private void loadHtmlsDirs()
        {
            listExtLocalPagePath.Clear();
            listExtLocalPagePath.Add(pathHtmlsDir);
            for (int i = 0; i < 16; i++)
            {
                string path = XmlIni.GetAppPagesDirPath(i);
                if (path == "")
                {
                    break;
                }
                if (Directory.Exists(path))
                {
                    listExtLocalPagePath.Add(path);
                }
            }
            loadWhiteLocalsList();
        }

        /// <summary>
        /// Creates the client once from the DDE names in ini.xml and connects anew on each call.
        /// </summary>
        private bool connectDdeClient()
        {
            if (ddeClient == null)
            {
                ddeClient = new DdeClient(XmlIni.GetMainAppDdeParam("AppName"), XmlIni.GetMainAppDdeParam("Topic"));
            }
            return ((ddeClient != null) && ddeClient.Connect());
        }
        private bool disconnectDdeClient()
        {
            return ((ddeClient != null) && ddeClient.UnInitialize());
        }
        /// <summary>
        /// A connect-and-disconnect probe used to detect the main application.
        /// </summary>
        private bool checkConnectionDdeClient()
        {
            bool ret = false;
            if (connectDdeClient())
            {
                ret = true;
            }
            disconnectDdeClient();
            return ret;
        }
        /// <summary>
        /// Each DDE command drops topmost, connects, and executes with a 15000 ms timeout, then
        /// disconnects whether or not the command succeeded. On success the window minimizes when
        /// the main application is loaded and auto-hide is on.
        /// </summary>
        private void sendNewFile()
        {
            clearTopmost();
            if (connectDdeClient())
            {
                if (ddeClient.Execute("<NewDocument>", 15000))
                {
                    hideAutoIfAppStatusIsLoaded();
                }
            }
            disconnectDdeClient();
        }
        private void sendOpenFile(string path)
        {
            clearTopmost();
            if (connectDdeClient())
            {
                if (ddeClient.Execute("<OpenDocument|FileName|" + path + ">", 15000))
                {
                    hideAutoIfAppStatusIsLoaded();
                }
            }
            disconnectDdeClient();
        }
        private void sendOpenDir(string path)
        {
            clearTopmost();
            if (connectDdeClient())
            {
                if (ddeClient.Execute("<OpenDocument|DirName|" + path + ">", 15000))
                {
                    hideAutoIfAppStatusIsLoaded();
                }
            }
            disconnectDdeClient();
        }
        /// <summary>
        /// Same pattern, sending a tool-palette request with the panel id.
        /// </summary>
        private void sendOpenPanel(string id)
        {
            clearTopmost();
            if (connectDdeClient())
            {
                if (ddeClient.Execute("<ToolPalettes|ODTC_PARAM_ID|" + id + ">", 15000))
                {
                    if (XmlIni.GetMainAppStatusValue(XmlParser.MainAppStatusValueNotLoaded) == XmlParser.MainAppStatusValueLoaded)
                    {
                        hideAuto();
                    }
                }
            }
            disconnectDdeClient();
        }

        private void clearTopmost()
        {
            if (TopMost)
                TopMost = false;
        }

        /// <summary>
        /// Minimizes only when both the ini.xml setting and the session flag allow auto-hide.
        /// </summary>
        private void hideAuto()
        {
            if (XmlIni.GetAppFlagAutoHide() && isAutoHideInternal)
            {
                minimizeWindowInvoked();
            }
        }
        private void hideAutoIfAppStatusIsLoaded()
        {
            if (XmlIni.GetMainAppStatusValue(XmlParser.MainAppStatusValueNotLoaded) == XmlParser.MainAppStatusValueLoaded)
            {
                hideAuto();
            }
        }
        private void minimizeWindow()
        {
            WindowState = FormWindowState.Minimized;
        }
        private void minimizeWindowInvoked()
        {
            Action act = () =>
            {
                minimizeWindow();
            };
            invokeIfRequired(act);
        }

        /// <summary>
        /// Stores the reason, then detaches handlers and closes on the UI thread;
        /// MainWindow_Closing writes the reason to ini.xml.
        /// </summary>
        private void closeApp(int logcode)
        {
            codeLogClosedBy = logcode;
            Action act = () =>
            {
                deinitWebBrowsers();
                deinit();
                Close();
            };
            invokeIfRequired(act);
        }
        /// <summary>
        /// On another thread, the action runs synchronously through Invoke, so callers can read
        /// values it sets. It is dropped silently when init is unfinished, deinit has run, or the
        /// form is disposing or has no handle. On the UI thread it runs directly.
        /// </summary>
        private void invokeIfRequired(Action act)
        {
            if (InvokeRequired)
            {
                if(!isReady || Disposing || IsDisposed || !IsHandleCreated)
                {
                    return;
                }
                Invoke(act);
            }
            else
            {
                act();
            }
        }

        // --------- Events parsing
        private void parseEventOnClickLocalPage(string msg)
        {
            // The message after the prefix is a two-digit folder index followed by a relative
            // path. Trace: "01help\a.htm" gives folder 1 and help\a.htm. A failed parse sets the
            // index to 0. An index outside the folder list searches every folder and opens the
            // first existing match; an existing file opens through loadPage.
            string page = "";
            msg = msg.Substring(Properties.Resources.HTML_EventPart_LocalPage_Suffix.Length);
            int pageIndex = -1;
            int.TryParse(msg.Substring(0, 2), out pageIndex);
            msg = msg.Substring(2);
            if (pageIndex >= 0 && pageIndex < listExtLocalPagePath.Count)
            {
                page = listExtLocalPagePath[pageIndex];
                page = Utilities.CombinePaths(page, msg);
                if (File.Exists(page))
                {
                    loadPage(page);
                }
            }
            else
            {
                foreach (string path in listExtLocalPagePath)
                {
                    page = path;
                    page = Utilities.CombinePaths(page, msg);
                    if (File.Exists(page))
                    {
                        loadPage(page);
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// Dispatches on the prefix. A file in the application opens over DDE. A plain file opens
        /// over DDE when it is ".dwg" or with its default handler when it is ".pdf"; other types
        /// are ignored. Folders open over DDE or in the shell, and a pdf prefix opens with the
        /// default handler. It returns false only when no prefix matched.
        /// </summary>
        private bool parseEventOnClickFileDir(string msg, string path)
        {
            bool ret = true;
            if (msg.IndexOf(Properties.Resources.HTML_EventPart_FileInApp_Suffix) == 0)
            {
                msg = msg.Substring(Properties.Resources.HTML_EventPart_FileInApp_Suffix.Length);
                path = Utilities.CombinePaths(path, msg);
                if (File.Exists(path))
                {
                    sendOpenFile(path);
                }
            }
            else if (msg.IndexOf(Properties.Resources.HTML_EventPart_File_Suffix) == 0)
            {
                msg = msg.Substring(Properties.Resources.HTML_EventPart_File_Suffix.Length);
                path = Utilities.CombinePaths(path, msg);
                if (File.Exists(path))
                {
                    string ext = System.IO.Path.GetExtension(path);
                    if (ext == ".dwg")
                    {
                        sendOpenFile(path);
                    }
                    if (ext == ".pdf")
                    {
                        openDefaultAppForPath(path);
                    }
                }
            }
            else if (msg.IndexOf(Properties.Resources.HTML_EventPart_DirInApp_Suffix) == 0)
            {
                msg = msg.Substring(Properties.Resources.HTML_EventPart_DirInApp_Suffix.Length);
                path = Utilities.CombinePaths(path, msg);
                sendOpenDir(path);
            }
            else if (msg.IndexOf(Properties.Resources.HTML_EventPart_Dir_Suffix) == 0)
            {
                msg = msg.Substring(Properties.Resources.HTML_EventPart_Dir_Suffix.Length);
                path = Utilities.CombinePaths(path, msg);
                openDefaultAppForPath(path);
            }
            else if (msg.IndexOf(Properties.Resources.HTML_EventPart_Pdf_Suffix) == 0)
            {
                msg = msg.Substring(Properties.Resources.HTML_EventPart_Pdf_Suffix.Length);
                path = Utilities.CombinePaths(path, msg);
                if (File.Exists(path))
                {
                    openDefaultAppForPath(path);
                }
            }
            else
            {
                ret = false;
            }

            return ret;
        }

        /// <summary>
        /// Starts an update from the main application's update folder into the source folder of the
        /// page files, passing the time of the previous update when ini.xml has one.
        /// </summary>
        private void updateSelf()
        {

            appUpdater = new AppUpdater();
            appUpdater.SourceDirectory = XmlIni.GetMainAppDirectory(Properties.Resources.XML_MainApp_Dir_Update);
            appUpdater.NCSSFilesDestinationDirectory = InitialFilesDirPath;
            string datetimestring = XmlIni.GetLastUpdateDateTime();
            if (datetimestring != "")
            {
                appUpdater.PreviouseUpdateDatetime = FileInfo.GetDateTimeFromString(datetimestring);
            }

            appUpdater.StatusChangedEvent += SelfUpdater_StatusChangedEvent;
            appUpdater.StartUpdate();
        }

        /// <summary>
        /// On completion, stores the update time in ini.xml and saves it.
        /// </summary>
        private void SelfUpdater_StatusChangedEvent(object sender, AppUpdater.StatusChangedEventArgs e)
        {
            Action act = () =>
            {
                if (e.Status == AppUpdater.Status.Done)
                {
                    DateTime datetime = ((AppUpdater)sender).LastUpdateDatetime;
                    XmlIni.SetLastUpdateDateTime(FileInfo.GetDateString(datetime) + " " + FileInfo.GetTimeString(datetime, true), false);
                    XmlIni.Save();
                }
            };
            invokeIfRequired(act);
        }

        /// <summary>
        /// Returns "" until a newer version is found. A check starts only once the current version
        /// parses as a number and no check is running; afterwards the found version is returned and
        /// no further check starts.
        /// </summary>
        private string getAvailableNewAppVersion()
        {
            if (string.IsNullOrEmpty(NewVersionAvailable))
            {
                if (CurrVersion != 0 || double.TryParse(XmlIni.GetMainAppVersion(), out CurrVersion))
                {
                    if (!isNewVersionCheckRunning)
                    {
                        isNewVersionCheckRunning = true;
                        checkForNewVersion();
                    }
                }
            }
            return NewVersionAvailable;
        }

        /// <summary>
        /// Fetches the version service address from ini.xml, with a resource default, and reads the
        /// text after "version":. Trace: {"version": 24.1, "x": 1} gives 24.1. A higher value than
        /// the current version is stored and ini.xml reloaded so the pages show it. Errors are
        /// swallowed and the running flag cleared, so a later call can retry.
        /// </summary>
        private async void checkForNewVersion()
        {
            try
            {
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                // The address of the version service is a setting of ini.xml; the resource is its default.
                string url = XmlIni.getStringFromNode("//doc/AppParams/NewVersionCheckUrl", NCStartScreen.Properties.Resources.URL_NewVersionCheck);
                HttpResponseMessage response = await client.GetAsync(url);
                if (response.IsSuccessStatusCode)
                {
                    byte[] result = await response.Content.ReadAsByteArrayAsync();
                    string data = Encoding.ASCII.GetString(result, 0, result.Length);

                    string target = "\"version\":";
                    int pos = data.IndexOf(target);

                    if (pos >= 0)
                    {
                        pos += target.Length;
                        int pend = data.Length;
                        // The value ends at the first comma, closing brace or newline after it; a
                        // delimiter right at the start position is ignored.
                        foreach (char c in new char[] { ',', '}', '\n' })
                        {
                            int p = data.IndexOf(c, pos);
                            if (p > pos)
                            {
                                pend = Math.Min(pend, p);
                            }
                        }
                        if (pend > pos)
                        {
                            if (!double.TryParse(data.Substring(pos, pend - pos).Trim(), out NewVersion))
                            {
                                NewVersion = 0;
                            }
                            if (NewVersion > CurrVersion)
                            {
                                NewVersionAvailable = NewVersion.ToString();
                                reloadXmlIni();
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            isNewVersionCheckRunning = false;
        }
    }
}
