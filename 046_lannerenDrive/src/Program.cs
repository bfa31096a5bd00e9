/*
 * Runs a tray application that hosts a local Kestrel web server, mounts project drives for the
 * logged-in user and opens a main form or context menu from a notify icon. When another process of
 * the same name is already running, Main only forwards its arguments to that instance over a named
 * pipe and exits. Otherwise it checks for Dokan Library 2, picks a free port from a fixed list,
 * applies cleanup flags stored in the registry, starts the web host and runs the WinForms message
 * loop, stopping services once the loop ends. Static state ties the members together:
 * ServiceProvider resolves services, _uiSynchronizationContext carries work onto the UI thread
 * through RunTaskInUiContext, and the busy and notification flags decide which tray icon is shown.
 * AuthorizeWithRefreshToken runs on the thread pool after startup, logs in again with a stored
 * refresh token and remounts the drives saved for the current server.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.SignalR.Client;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using Microsoft.Extensions.Primitives;
using Microsoft.Toolkit.Uwp.Notifications;
using Microsoft.Win32;
using Newtonsoft.Json;
using lanneren.Drive.DataTransferObjects;
using lanneren.Drive.Logging;
using lanneren.Drive.Properties;

namespace lanneren.Drive
{
	/// <summary>
	/// All members are static and assume Main has already set _notifyIcon, _mainForm, _contextMenu,
	/// _uiSynchronizationContext and ServiceProvider before they are called.
	/// </summary>
	internal static class Program
	{
		/// <summary>
		/// Candidate ports for the local web server, probed in parallel at startup. The first one
		/// found free and outside an excluded range becomes DefaultSettings.Port; if none
		/// qualifies, Main exits with ERROR_noTcpPortFromRange.
		/// </summary>
		private static readonly int[] _ports = new[]
		{
			732, 733, 734, 735, 736, 737, 738, 739, 740, 743
		};
		/// <summary>
		/// Display time in milliseconds passed to every balloon tip shown by the ShowNotify*
		/// methods.
		/// </summary>
		private const int _notificationTimeout = 5000;
		private const string _applicationName = "lanneren";
		/// <summary>
		/// Exit codes returned by Main when startup has to stop; normal shutdown and a successfully
		/// forwarded command both return 0.
		/// </summary>
		private const int ERROR_commandNotSent = 7;
		private const int ERROR_noTcpPort = 9;
		private const int ERROR_noTcpPortFromRange = 10;
		private const int ERROR_serverRunException = 13;
		private const int ERROR_noDokan = 14;
		private const int ERROR_dokanCheckFailed = 15;
		/// <summary>
		/// True until the main form has been shown once: the first left click calls Show, later
		/// clicks call FadeIn. _firstTimeContextMenu does the same for the context menu.
		/// </summary>
		private static bool _firstTimeMainForm = true;
		private static bool _firstTimeContextMenu = true;
		private static NotifyIcon _notifyIcon;
		private static MainForm _mainForm;
		private static ContextMenu _contextMenu;
		/// <summary>
		/// Screen point of the last real click on the tray icon. A simulated click from
		/// NotifyIconPerformClick reuses it so the form opens where the user last clicked; it stays
		/// empty until the first real click.
		/// </summary>
		private static Point _lastClickPoint;
		/// <summary>
		/// True while the notification variant of the icon is displayed; both Set* icon methods
		/// read it to skip redundant changes.
		/// </summary>
		private static bool _notificationUnread = false;
		/// <summary>
		/// Set when a notification arrives while the busy animation runs, so the animation timer
		/// shows the notification icon when it stops instead of the default one.
		/// </summary>
		private static bool _notificationArrivedDuringAnimation = false;
		private static bool _isBusy = false;
		/// <summary>
		/// True from the moment the animation timer starts until it stops, which can be up to one
		/// full cycle after IsBusy turns false.
		/// </summary>
		private static bool _animationInProgress = false;
        /// <summary>
        /// Captured in Main after the forms are resolved; RunTaskInUiContext sends all UI work
        /// through it.
        /// </summary>
        private static SynchronizationContext _uiSynchronizationContext;
		/// <summary>
		/// Null until Main creates it from the logger factory, so only code that runs after the web
		/// host has started can log through it.
		/// </summary>
		private static ILogger _logger = null;
		/// <summary>
		/// The configuration handed to the web host; SetLogLevel and GetLogLevel change and read
		/// its default log level at runtime.
		/// </summary>
		private static IConfiguration _configuration;
		/// <summary>
		/// Registry value names under Service.RegistryFolder. The presence of a value at startup
		/// requests the matching cleanup, and Autoshow requests that the main form be opened right
		/// away.
		/// </summary>
		private const string 
			_isNeedToClearOfflineCacheParameterName = "IsNeedToClearOfflineCache",
			_isNeedToClearWorkFolderParameterName = "IsNeedToClearWorkFolder",
			_isNeedToClearRegistryValuesParameterName = "IsNeedToClearRegistryValues",
			_isNeedToClearIsolatedStorageParameterName = "IsNeedToClearIsolatedStorage",
			_autoshowParameterName = "Autoshow";
        /// <summary>
        /// Token source of the running auto-login. Each AuthorizeWithRefreshToken call replaces it,
        /// a fully successful run sets it back to null, and Main cancels it at shutdown if it is
        /// still present.
        /// </summary>
        public static CancellationTokenSource CancellationTokenSourceAutoAuthorize { get; private set; } = null;
		public static ContextMenu ContextMenu => _contextMenu;
        /// <summary>
        /// Service container used by static code; Main reads it right after starting the web host
        /// and expects it to be assigned by then.
        /// </summary>
        public static IServiceProvider ServiceProvider { get; set; }
        /// <summary>
        /// Setting it marks long work in progress: it starts the tray icon animation, stops left
        /// clicks from opening the main form, and refreshes the tooltip when cleared.
        /// </summary>
        internal static bool IsBusy
		{
			get => _isBusy;
			set
			{
				// Setting the value it already has does nothing, so the animation and tooltip work
				// runs only on real changes.
				if (_isBusy == value) return;
				_isBusy = value;
                // Runs on the UI thread because the notify icon is a UI object and a WinForms
                // timer ticks on the thread that started it. The returned task is not awaited, so
                // the setter returns before the icon changes.
                RunTaskInUiContext(() =>
                {
                    // The running timer is kept in _notifyIcon.Tag, so a non-null Tag means an
                    // animation is already going and no second timer is created; if IsBusy turns
                    // true again before the old timer stops, that timer simply keeps looping.
                    if (_isBusy && _notifyIcon.Tag == null)
                    {
                        // Ticks about every 33 ms, so the 30 frames take roughly one second per
                        // cycle (30 x 33 = 990 ms); Tag holds the current frame number.
                        System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 33, Tag = 0 };
                        timer.Tick += (s, e) =>
                        {
                            int animationNumber = (int)timer.Tag;
                            // The counter starts at 0 and is incremented before use, so the first
                            // tick shows frame _02 and frame _01 appears only after the first
                            // wrap.
                            animationNumber++;
                            // The busy state is checked only at the end of a cycle: clearing
                            // IsBusy mid-cycle lets the remaining frames play, and the timer stops
                            // after frame 29 (_30) instead of freezing on a middle frame.
                            if (animationNumber > 29)
                            {
                                if (_isBusy)
                                {
                                    animationNumber = 0;
                                }
                                else
                                {
                                    // The timer is stopped and disposed before Tag and
                                    // _animationInProgress are cleared, so a later busy period
                                    // creates a fresh timer.
                                    timer.Stop(); timer.Dispose();
                                    _notifyIcon.Tag = null;
                                    _animationInProgress = false;
                                    // A notification that came in during the animation was
                                    // deferred by SetNotifyIconWithNotifications; calling it again
                                    // now, with _animationInProgress already false, sets the
                                    // unread flag and shows the notification icon.
                                    if (_notificationArrivedDuringAnimation)
                                    {
                                        _notificationArrivedDuringAnimation = false;
                                        SetNotifyIconWithNotifications();
                                    }
                                    else
                                    {
                                        _notifyIcon.SetNotifyIcon(Resources.lanneren);
                                    }
                                    return;
                                }
                            }
                            timer.Tag = animationNumber;
                            // Maps frame numbers 0 to 29 onto the resources _01 to _30, one frame
                            // per tick.
                            switch (animationNumber)
                            {
                                case 0: _notifyIcon.SetNotifyIcon(Resources._01); break;
                                case 1: _notifyIcon.SetNotifyIcon(Resources._02); break;
                                case 2: _notifyIcon.SetNotifyIcon(Resources._03); break;
                                case 3: _notifyIcon.SetNotifyIcon(Resources._04); break;
                                case 4: _notifyIcon.SetNotifyIcon(Resources._05); break;
                                case 5: _notifyIcon.SetNotifyIcon(Resources._06); break;
                                case 6: _notifyIcon.SetNotifyIcon(Resources._07); break;
                                case 7: _notifyIcon.SetNotifyIcon(Resources._08); break;
                                case 8: _notifyIcon.SetNotifyIcon(Resources._09); break;
                                case 9: _notifyIcon.SetNotifyIcon(Resources._10); break;
                                case 10: _notifyIcon.SetNotifyIcon(Resources._11); break;
                                case 11: _notifyIcon.SetNotifyIcon(Resources._12); break;
                                case 12: _notifyIcon.SetNotifyIcon(Resources._13); break;
                                case 13: _notifyIcon.SetNotifyIcon(Resources._14); break;
                                case 14: _notifyIcon.SetNotifyIcon(Resources._15); break;
                                case 15: _notifyIcon.SetNotifyIcon(Resources._16); break;
                                case 16: _notifyIcon.SetNotifyIcon(Resources._17); break;
                                case 17: _notifyIcon.SetNotifyIcon(Resources._18); break;
                                case 18: _notifyIcon.SetNotifyIcon(Resources._19); break;
                                case 19: _notifyIcon.SetNotifyIcon(Resources._20); break;
                                case 20: _notifyIcon.SetNotifyIcon(Resources._21); break;
                                case 21: _notifyIcon.SetNotifyIcon(Resources._22); break;
                                case 22: _notifyIcon.SetNotifyIcon(Resources._23); break;
                                case 23: _notifyIcon.SetNotifyIcon(Resources._24); break;
                                case 24: _notifyIcon.SetNotifyIcon(Resources._25); break;
                                case 25: _notifyIcon.SetNotifyIcon(Resources._26); break;
                                case 26: _notifyIcon.SetNotifyIcon(Resources._27); break;
                                case 27: _notifyIcon.SetNotifyIcon(Resources._28); break;
                                case 28: _notifyIcon.SetNotifyIcon(Resources._29); break;
                                case 29: _notifyIcon.SetNotifyIcon(Resources._30); break;
                            }
                        };
                        // Stored before Start so the Tag check above sees this timer on the very
                        // next IsBusy change.
                        _notifyIcon.Tag = timer;
                        _animationInProgress = true;
                        timer.Start();
                    }
                    // Only on leaving the busy state, since busy steps replace the tooltip with
                    // progress messages through SetNotifyIconText.
                    if (!_isBusy) UpdateToolTip();
                });
			}
		}
		/// <summary>
		/// Главная точка входа для приложения.
		/// </summary>
        [STAThread]
		static int Main(string[] args)
		{
			// Both calls must come before any form or control is created, which happens later when
			// MainForm and ContextMenu are resolved.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			// This first handler shows an error box for unhandled UI-thread exceptions; a second
			// handler that logs is added once the logger exists, and from then on both run.
			Application.ThreadException += (s, e) => InteractionHelper.ShowError("Необработанное исключение: " + e.Exception?.Message, "Ошибка");

            // Counts processes with this process's name; more than one means an instance is
            // already running, so this one only forwards its arguments over the pipe and exits.
            if (Process.GetProcesses().Count(e => e.ProcessName == Process.GetCurrentProcess().ProcessName) > 1)
            { // Другая вкладка
                string command, path;
                // Anything other than exactly two arguments is treated as a plain start and sends
                // "show" as both command and path; with two arguments the first is the command and
                // the second the path.
                if (args.Length != 2)
                {
                    command = "show";
                    path = command;
                }
                else
                {
                    command = args[0];
                    path = args[1];
                }

                NamedPipeClientStream pipeClient = null;
                try
                {
                    pipeClient = new NamedPipeClientStream(
                        ".",
                        "lannerenPipe",
                        PipeDirection.InOut);
                    // Waits up to 1000 ms for the running instance's pipe server; a timeout or any
                    // other failure lands in the catch and returns ERROR_commandNotSent.
                    pipeClient.Connect(1000);

                    // leaveOpen is true, so disposing the writer flushes the line but leaves the
                    // pipe itself to the finally block.
                    var pipeWriter = new StreamWriter(
                        pipeClient,
                        Encoding.UTF8,
                        pipeClient.InBufferSize,
                        true)
                    {
                        AutoFlush = true
                    };

                    using (var pipeWriter2 = pipeWriter)
                    {
                        // Sends a single line of XML; the path goes through SecurityElement.Escape
                        // so characters such as < and & in a file path do not break the element
                        // structure.
                        pipeWriter2.WriteLine(@"<data><command>" + command + @"</command><path>" + System.Security.SecurityElement.Escape(path) + @"</path></data>");
                    }
                }
                catch (Exception ex)
                {
                    ShowMessage("Не удалось выполнить команду " + command + ": " + ex.Message, MessageBoxIcon.Error);
                    return ERROR_commandNotSent;
                }
                finally
                {
                    pipeClient?.Dispose();
                }

                return 0; // Закрываем вкладку
            }



            bool dokanIsInstalled = false;
            try
            {
                // Dokan is judged present only when the DokanLibrary2 environment variable is
                // non-empty; an exception while reading it ends startup with
                // ERROR_dokanCheckFailed.
                dokanIsInstalled = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DokanLibrary2"));
            }
            catch (Exception ex)
            {
                ShowMessage("Не удалось проверить наличие Dokan Library 2. " + ex.Message + " Приложение будет закрыто.", MessageBoxIcon.Warning);
                return ERROR_dokanCheckFailed;
            }

            if (!dokanIsInstalled)
            {
                // Whatever the answer and whatever the repair does, this branch returns
                // ERROR_noDokan, so the application never continues without Dokan.
                if (MessageBox.Show("Отсутствует критически важный компонент: Dokan Library 2. Выполнить восстановление?", _applicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                {
                    // Looks for the first uninstall entry whose DisplayName starts with "lanneren"
                    // and ends with "Bundle".
                    string productGuid = null;
                    // Reads the machine-wide uninstall entries; if the key cannot be opened,
                    // productGuid stays null and the user sees the ProductGuid warning.
                    using (var uninstallKey = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall"))
                    {
                        if (uninstallKey != null)
                        {
                            var subKeyNames = uninstallKey.GetSubKeyNames();
                            foreach (var subKeyName in subKeyNames)
                            {
                                using (var subKey = uninstallKey.OpenSubKey(subKeyName))
                                {
                                    if (subKey == null) continue;

                                    if (subKey.GetValue("DisplayName") is string displayName)
                                    {
                                        if (!string.IsNullOrEmpty(displayName))
                                        {
                                            if (displayName.StartsWith("lanneren") && displayName.EndsWith("Bundle"))
                                            {
                                                // RegistryKey.ToString returns the full key path, so
                                                // GetFileName takes the text after the last
                                                // backslash, which is the entry's subkey name used
                                                // as the folder under Package Cache.
                                                productGuid = Path.GetFileName(subKey.ToString());
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(productGuid))
                    {
                        // The repair program is looked for at a fixed path on drive C: built from
                        // that subkey name, and it is started with /repair without waiting for it
                        // to finish.
                        string setupFilename = Path.Combine("C:\\", "ProgramData", "Package Cache", productGuid, "lanneren.Setup.exe");
                        if (File.Exists(setupFilename))
                        {
                            try
                            {
                                Process.Start(setupFilename, "/repair");
                            }
                            catch (Exception ex)
                            {
                                ShowMessage("Не удалось запустить восстановление. " + ex.Message + " " + ex.StackTrace, MessageBoxIcon.Error);
                            }
                        }
                        else
                        {
                            ShowMessage("Файл восстановления не найден", MessageBoxIcon.Warning);
                        }
                    }
                    else
                    {
                        ShowMessage("Не удалось определить ProductGuid", MessageBoxIcon.Warning);
                    }
                }

                return ERROR_noDokan;
            }



            // Инициализация и сохранение настроек по умолчанию.
            DefaultSettings.Initialize();
			// The Port value serves as the marker of saved settings: when it is missing, the
			// defaults are written before anything reads them.
			if (!RegistryHelper.PathExists(Registry.CurrentUser, DefaultSettings.RegistryFolder, "Port"))
                DefaultSettings.Save();

            // Поиск свободного TCP-порта
            DefaultSettings.Port = string.Empty;
            // cts stops the loop and the probes once a free port is found; tcs completes either on
            // the first free port or when every probe has ended.
            CancellationTokenSource cts = new CancellationTokenSource();
            TaskCompletionSource tcs = new TaskCompletionSource();
            List<Task> tasks = new List<Task>();
            // A probe that starts after cancellation returns at its IsCancellationRequested check
            // without touching the settings, and one whose token is already cancelled when queued
            // never runs.
            for (int i = 0; !cts.IsCancellationRequested && i < _ports.Length; i++)
            {
                // Copied into a loop-local variable so each lambda probes its own port rather than
                // reading i after the loop has moved on.
                int port = _ports[i];
                tasks.Add(Task.Run(() =>
                {
                    // A port counts as free only if it is not in use and not in an excluded range;
                    // e.g. if 732 is in use and 733 is free, the 733 probe sets Port to "733",
                    // saves it and completes tcs.
                    bool free = !AgentEnvironment.IsPortAlreadyInUse(port) && !AgentEnvironment.IsPortInExcludedPortRange(port);

                    if (cts.IsCancellationRequested)
                        return;

                    if (free)
                    { // Нашли свободный TCP-порт
                        cts.Cancel();
                        DefaultSettings.Port = port.ToString();
                        DefaultSettings.Save();
                        tcs.TrySetResult();
                    }
                }, cts.Token));
            }
            // When all probes are done: faults are passed on to tcs; otherwise TrySetResult does
            // nothing if a free port already completed it, or completes it with Port still empty
            // when no port was free. Cancelled probes leave WhenAll cancelled, not faulted, so
            // they also reach TrySetResult.
            Task.WhenAll(tasks).ContinueWith(t =>
            {
                if (t.IsFaulted)
                    tcs.TrySetException(t.Exception.InnerExceptions);
                else
                    tcs.TrySetResult();
            });
            try
            {
                tcs.Task.RunSync(); // Дожидаемся нахождения свободного TCP-порта
            }
            catch (Exception ex) when (!(ex is TaskCanceledException))
            {
                ShowMessage("Не удалось проверить доступность портов. Приложение будет закрыто", MessageBoxIcon.Warning);
                return ERROR_noTcpPort;
            }
            if (string.IsNullOrEmpty(DefaultSettings.Port))
            {
                ShowMessage("Все порты из допустимого диапазона заняты. Приложение будет закрыто", MessageBoxIcon.Warning);
                return ERROR_noTcpPortFromRange;
            }



            // Очистка офлайн кэша?
            if (RegistryHelper.PathExists(Registry.CurrentUser, Service.RegistryFolder, _isNeedToClearOfflineCacheParameterName))
            {
                // The Caches list is reset to an empty array before the folder is deleted, so the
                // saved list no longer names deleted caches.
                if (RegistryHelper.PathExists(Registry.CurrentUser, Service.RegistryFolder, "Caches"))
                    RegistryHelper.WriteValue<string[]>("Caches", Array.Empty<string>(), Service.RegistryFolder);
                bool cacheCleared = false;
                // The cache lives in %AppData%\Prisarix\<TitleWithoutVersion>\Cache.
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Prisarix", Service.TitleWithoutVersion, "Cache");
                if (Directory.Exists(folder))
                {
                    try
                    {
                        Directory.Delete(folder, true);
                        cacheCleared = true;
                    }
                    catch (Exception ex)
                    {
                        ShowMessage("Не удалось очистить офлайн кэш. " + ex.Message, MessageBoxIcon.Warning);
                    }
                }
                // The flag is removed only after a successful delete; if deletion throws, the flag
                // stays and the cleanup is tried again at the next start.
                if (cacheCleared)
                {
                    if (!RegistryHelper.DeletePath(Service.RegistryFolder, _isNeedToClearOfflineCacheParameterName))
                        ShowMessage("Не удалось удалить флаг очистки офлайн кэша", MessageBoxIcon.Warning);
                }
            }

            // Очистка рабочей папки?
            if (RegistryHelper.PathExists(Registry.CurrentUser, Service.RegistryFolder, _isNeedToClearWorkFolderParameterName))
            {
                bool wfCleared = false;
                // The work folder is deleted and then created again empty, so code that expects it
                // to exist still finds it.
                string wf = DefaultSettings.WorkFolder;
                if (!string.IsNullOrEmpty(wf) && Directory.Exists(wf))
                {
                    try
                    {
                        if (!DirectoryManager.DeleteFolder(wf))
                            ShowMessage("Не удалось очистить рабочую папку", MessageBoxIcon.Warning);
                        else
                            wfCleared = true;
                    }
                    catch (Exception ex)
                    {
                        ShowMessage("Не удалось очистить рабочую папку. " + ex.Message, MessageBoxIcon.Warning);
                    }
                    // Recreating the folder also counts as success: if DeleteFolder reported
                    // failure but the folder is gone, a successful CreateDirectory still lets the
                    // flag be removed.
                    if (!Directory.Exists(wf))
                    {
                        try
                        {
                            Directory.CreateDirectory(wf);
                            wfCleared = true;
                        }
                        catch (Exception ex)
                        {
                            ShowMessage("Не удалось создать рабочую папку. " + ex.Message, MessageBoxIcon.Warning);
                        }
                    }
                }
                if (wfCleared)
                {
                    if (!RegistryHelper.DeletePath(Service.RegistryFolder, _isNeedToClearWorkFolderParameterName))
                        ShowMessage("Не удалось удалить флаг очистки рабочей папки", MessageBoxIcon.Warning);
                }
            }

            // Очистка значений реестра?
            if (RegistryHelper.PathExists(Registry.CurrentUser, Service.RegistryFolder, _isNeedToClearRegistryValuesParameterName))
            {
                try
                {
                    // Opens the settings key writable and deletes every value except "installed"
                    // and Autoshow; DefaultSettings.Save then writes the defaults back, so later
                    // reads find a full set of values.
                    using (var subkey = Registry.CurrentUser.OpenSubKey(DefaultSettings.RegistryFolder, true))
                    {
                        if (subkey != null)
                        {
                            var valueNames = subkey.GetValueNames();
                            foreach (var valueName in valueNames)
                            {
                                if (valueName == "installed" || valueName == _autoshowParameterName)
                                    continue;
                                subkey.DeleteValue(valueName);
                            }
                        }
                    }
                    DefaultSettings.Save();
                }
                catch (Exception ex)
                {
                    ShowMessage("Не удалось очистить значения реестра. " + ex.Message, MessageBoxIcon.Warning);
                }
            }

            // Очистка изолированного хранилища?
            if (RegistryHelper.PathExists(Registry.CurrentUser, Service.RegistryFolder, _isNeedToClearIsolatedStorageParameterName))
            {
                // Deletes the "data.dat" entry from isolated storage; the flag is removed only
                // when that call does not throw.
                bool isCleared = false;
                try
                {
                    IsolatedStorageHelper.DeleteData("data.dat");
                    isCleared = true;
                }
                catch (Exception ex)
                {
                    ShowMessage("Не удалось очистить изолированное хранилище. " + ex.Message, MessageBoxIcon.Warning);
                }
                if (isCleared)
                {
                    if (!RegistryHelper.DeletePath(Service.RegistryFolder, _isNeedToClearIsolatedStorageParameterName))
                        ShowMessage("Не удалось удалить флаг очистки изолированного хранилища", MessageBoxIcon.Warning);
                }
            }



            // Локальный веб-сервер
            CancellationTokenSource webHostCancellationTokenSource = new CancellationTokenSource();
                try
                {
                    // The in-memory values give the log file prefix, allowed hosts and the default
                    // log level from DefaultSettings; SetLogLevel later changes the level in this
                    // same object.
                    _configuration = new ConfigurationBuilder()
                        .SetBasePath(AgentEnvironment.GetExecutingDirectory())
                        .AddInMemoryCollection(new Dictionary<string, string>
                        {
                            { "Logging:LogFilePrefix", "lanneren" },
                            { "AllowedHosts", "*" },
                            { "Logging:LogLevel:Default", DefaultSettings.LogLevel }
                        })
                        .Build();

                    // RunAsync starts the host and returns a task that is not awaited, so the
                    // server keeps running in the background until webHostCancellationTokenSource
                    // is cancelled after the message loop; only exceptions thrown before RunAsync
                    // returns reach the catch.
                    var task = CreateWebHostBuilder(args)
                        .UseConfiguration(_configuration)
                        .Build()
                        .RunAsync(webHostCancellationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    ShowMessage("Не удалось запустить локальный сервер. " + ex.Message, MessageBoxIcon.Error);
                    return ERROR_serverRunException;
                }

            // Максимальное количество одновременных соединений
            ServicePointManager.DefaultConnectionLimit = DefaultSettings.DefaultConnectionLimit;

			// Глобальный провайдер зависимостей. Используется для получения зависимостей в классах, которые не создаются ASP.NET механизмом внедрения зависимостей.
			Logging.LoggerFactory loggerFactory = ServiceProvider.GetService<Logging.LoggerFactory>();
			// Creates the program's logger and writes the version as its first entry; from here on
			// _logger is available to AuthorizeWithRefreshToken.
			_logger = loggerFactory.Create("lanneren.Drive.Program");
			_logger.Info("lanneren " + ServiceProvider.GetService<Service>().GetAssemblyVersionAndLastWriteTime()[0]);

			// Added alongside the message-box handler registered at the top of Main, so unhandled
			// UI-thread exceptions are now both shown and logged.
			Application.ThreadException += (s, e) => _logger.Error(e.Exception, "Необработанное исключение");

			// The removal runs on the thread pool so startup does not wait for it.
			IncompatibleServersRemover incompatibleServersRemover = ServiceProvider.GetService<IncompatibleServersRemover>();
            Task.Run(() =>
            { // Удаление устаревших и не прошедших проверку сертификатов локальных серверов
                incompatibleServersRemover.RemoveIncompatibleServersAsync();
            }).ConfigureAwait(false);

			// Служебные именованные каналы
			IconOverlayNamedPipeService iconOverlayNamedPipeService = ServiceProvider.GetService<IconOverlayNamedPipeService>();
			// Both pipe services are kept in locals so they can be stopped after the message loop
			// ends.
			ConsoleNamedPipeService consoleNamedPipeService = ServiceProvider.GetService<ConsoleNamedPipeService>();
			
			// Отслеживание запуска службы с Windows
			ServiceProvider.GetService<Service>().CheckAutorun();

            // Удаление файлов лога, которые являются слишком старыми или занимают слишком много места
            Task.Run(() => { ServiceProvider.GetService<LogCleaner>(); }).ConfigureAwait(false);

            // Удаление файлов обновлений, которые являются слишком старыми или занимают слишком много места
            Task.Run(() => { ServiceProvider.GetService<Service>().ClearUpdate(); }).ConfigureAwait(false);

            // Resolving the forms creates WinForms controls on this thread, which installs a
            // WindowsFormsSynchronizationContext; that is why SynchronizationContext.Current is
            // read only afterwards.
            _mainForm = ServiceProvider.GetService<MainForm>();
			_contextMenu = ServiceProvider.GetService<ContextMenu>();
            // Captured on this STA thread before Application.Run; RunTaskInUiContext and
            // everything built on it need it.
            _uiSynchronizationContext = SynchronizationContext.Current;
               // The icon lives only as long as the message loop; leaving the using block disposes
               // it, while _notifyIcon still refers to the disposed instance.
               using (NotifyIcon notifyIcon = new NotifyIcon())
               {
                   notifyIcon.Icon = Resources.lanneren;
                   notifyIcon.Text = ServiceProvider.GetService<Service>().Title;
				   notifyIcon.MouseClick += NotifyIcon_MouseClick;
				   // Stored in the static field before the icon becomes visible, so click handlers
				   // and the busy animation already find it.
				   _notifyIcon = notifyIcon;
                   notifyIcon.Visible = true;

                   // With the Autoshow flag the flag is removed and the main form opens through a
                   // simulated click, and no auto-login is started here; without it
                   // AuthorizeWithRefreshToken runs in the background.
                   if (RegistryHelper.PathExists(Registry.CurrentUser, Service.RegistryFolder, _autoshowParameterName))
                   {
                       if (!RegistryHelper.DeletePath(Service.RegistryFolder, _autoshowParameterName))
                           ShowMessage("Не удалось удалить флаг автоматического показа приложения", MessageBoxIcon.Warning);
                       RunTaskInUiContext(() =>
                       {
                            NotifyIconPerformClick();
                       }).ConfigureAwait(false);
                   }
                   else
                   {
                       // Авторизация
                       AuthorizeWithRefreshToken();

                   }

                   // Удаление файлов лога, которые являются слишком старыми или занимают слишком много места. Запускается еще раз, для запуска после разблокировки компьютера.
                   Task.Run(() => { ServiceProvider.GetService<LogCleaner>(); }).ConfigureAwait(false);

                   // Runs without a main form, so the loop keeps going while the form is hidden
                   // and ends only on Application.Exit or ExitThread.
                   Application.Run(); // Цикл обработки сообщений потока

                   // Stops an auto-login that is still in progress; after a successful run the
                   // property is already null.
                   if(CancellationTokenSourceAutoAuthorize != null)
                   {
                       CancellationTokenSourceAutoAuthorize.Cancel();
                       CancellationTokenSourceAutoAuthorize.Dispose();
                   }

                   notifyIcon.Visible = false;
                   // The IsDisposed checks avoid disposing a form a second time.
                   if (!_mainForm.IsDisposed) _mainForm.Dispose();
                   if (!_contextMenu.IsDisposed) _contextMenu.Dispose();
               }
            
            // Останавливаем локальный веб-сервер
            webHostCancellationTokenSource.Cancel();

			// Останавливаем службы
			iconOverlayNamedPipeService.Stop();
			consoleNamedPipeService.Stop();
			
			// Удаление временных папок .new, оставшихся в рабочей папке
            ServiceProvider.GetService<TempFoldersManager>().DeleteTemporaryFolders();

			// Останавливаем shared task
			ServiceProvider.GetService<LogRepository>().Stop();

			// Очищаем меню "Центра действий"
			ToastNotificationManagerCompat.History.Clear();

			return 0; // Завершаем работу приложения
		}
        /// <summary>
        /// Logs in again with the saved refresh token and remounts the drives stored for the
        /// current server, all on a thread-pool task. Each call disposes the previous token source
        /// and stores a new one, and the task body reads the static property at every check, so
        /// checks always test the most recent source. If that token is cancelled before the task
        /// starts, the body never runs.
        /// </summary>
        public static void AuthorizeWithRefreshToken()
        {
            CancellationTokenSourceAutoAuthorize?.Dispose();
            CancellationTokenSourceAutoAuthorize = new CancellationTokenSource();
            Task.Run(async () =>
            { // Автоматическая авторизация
                DriveItemInfoService driveItemInfoService = ServiceProvider.GetService<DriveItemInfoService>();
                
                // Drive items saved for the current server; with none there is nothing to remount,
                // and the task ends before touching the busy state.
                var driveItems = driveItemInfoService.Get(DefaultSettings.ServerUrl);
                if (driveItems == null || driveItems.Length == 0)
                    return;

                AuthorizationService authorizationService = ServiceProvider.GetService<AuthorizationService>();
                
                RefreshTokenManager refreshTokenManager = ServiceProvider.GetService<RefreshTokenManager>();

                // The run also ends when the user is already logged in or no refresh token is
                // stored for this server and login.
                if (authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl) || string.IsNullOrEmpty(refreshTokenManager.GetRefreshToken(DefaultSettings.ServerUrl, DefaultSettings.Login)))
                    return;

                // The return paths below clear IsBusy again so the tray animation stops and the
                // main form can open.
                IsBusy = true;
                SetNotifyIconText("Авторизация на сервере...");
                // The form is loaded on the UI thread and awaited, so its pages exist before later
                // steps switch between them.
                await RunTaskInUiContext(() =>
                {
                    _mainForm.LoadForm();
                }).ConfigureAwait(false);

                // Cancellation is checked between steps; a cancelled run clears IsBusy and stops
                // without switching pages.
                if (CancellationTokenSourceAutoAuthorize.Token.IsCancellationRequested)
                {
                    IsBusy = false;
                    return;
                }

                // The initial value never reaches the switch, because any exception from the call
                // returns early; cancellations are not logged.
                AuthorizationResult result = AuthorizationResult.ServerNotAvailable;
                try
                {
                    result = await authorizationService.AuthorizeWithRefreshTokenAsync(DefaultSettings.ServerUrl, DefaultSettings.Login, false, CancellationTokenSourceAutoAuthorize.Token).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    if (!(ex is TaskCanceledException))
                        _logger.Error(ex, "Main: can't authorize");
                    IsBusy = false;
                    return;
                }

                if (CancellationTokenSourceAutoAuthorize.Token.IsCancellationRequested)
                {
                    IsBusy = false;
                    return;
                }

                switch (result)
                {
                    case AuthorizationResult.Success:
                        {
                            // The result is confirmed against the stored login state before the
                            // server is marked online; if the user does not show as authorized,
                            // the run stops.
                            if (!authorizationService.IsUserAuthorized(DefaultSettings.ServerUrl))
                            {
                                IsBusy = false;
                                return;
                            }
                            
                            // Делаем пометку о работе с сервером в сети
                            await ServiceProvider.GetService<ReconnectService>().SetOnline(DefaultSettings.ServerUrl).ConfigureAwait(false);

                            SetNotifyIconText("Получение информации о пользователе...");

                            UserDto userDto = null;
                            try
                            {
                                userDto = await ServiceProvider.GetService<UserDtoManager>().GetUserDtoAsync(DefaultSettings.ServerUrl, false, CancellationTokenSourceAutoAuthorize.Token).ConfigureAwait(false);
                            }
                            catch (Exception ex)
                            {
                                if (!(ex is TaskCanceledException))
                                    _logger.Error(ex, "Main: can't get userDto");
                            }
                            if (userDto == null)
                            {
                                IsBusy = false;
                                return;
                            }

                            SetNotifyIconText("Проверка лицензии...");

                            // The license check is queued on the form's thread and not awaited, so
                            // mounting continues while the buy button text updates.
                            _mainForm.InvokeIfRequired(async () =>
                            {
                                await _mainForm.UpdateBuyButtonText(false, default).ConfigureAwait(false);
                            });

                            SetNotifyIconText("Подключение веб-сокета...");

                            SignalRConnectionService signalRConnectionService = ServiceProvider.GetService<SignalRConnectionService>();
                            try
                            {
                                // Connects with the access token just obtained; a failure clears
                                // IsBusy and breaks out of the switch, so no drive is mounted.
                                await signalRConnectionService.ConnectAsync(DefaultSettings.ServerUrl, authorizationService.GetAccessToken(DefaultSettings.ServerUrl), false, default).ConfigureAwait(false);
                            }
                            catch (Exception ex)
                            {
                                if (!(ex is TaskCanceledException))
                                    _logger.LogError(ex, "Main: can't connect SignalR");
                                IsBusy = false;
                                break;
                            }

                            SetNotifyIconText("Получение проектов...");

                            // Shows the project selection page while projects load; it is replaced
                            // by the main or login page at the end of the run.
                            _mainForm.InvokeIfRequired(() =>
                            {
                                _mainForm.SetSelectProjectPage();
                            });

                            RootManager rootManager = ServiceProvider.GetService<RootManager>();
                            List<ObjectDto> projects = null;
                            try
                            {
                                // A failed request is logged and leaves projects null, which ends
                                // the run just below.
                                projects = await rootManager.GetProjectsAsync(DefaultSettings.ServerUrl, false, CancellationTokenSourceAutoAuthorize.Token).ConfigureAwait(false);
                            }
                            catch (Exception ex)
                            {
                                _logger.Error(ex, "Main: can't get projects");
                            }
                            if (CancellationTokenSourceAutoAuthorize.Token.IsCancellationRequested)
                            {
                                IsBusy = false;
                                return;
                            }
                            if (projects == null || !projects.Any())
                            {
                                IsBusy = false;
                                return;
                            }

                            RecentAuthenticationService recentAuthenticationService=ServiceProvider.GetService<RecentAuthenticationService>();
                            DriveItemsManager driveItemsManager=ServiceProvider.GetService<DriveItemsManager>();
                            // Only drive items saved for the same database and user as the
                            // logged-in account are remounted; the others are skipped.
                            foreach (var driveItemInfo in driveItems)
                            {
                                if (driveItemInfo.DbGuid != userDto.DatabaseGuid || driveItemInfo.UserSysId != userDto.UserSysName)
                                    continue;

                                // A saved project missing from the server's list is reported and
                                // removed from the saved drive items for this server, and the
                                // saved list is written at once.
                                var project = projects.FirstOrDefault(p => p.Guid == driveItemInfo.ProjectGuid);
                                if(project == null)
                                {// Проект был удален
                                    NotificationService notificationService = ServiceProvider.GetService<NotificationService>();
                                    notificationService.Put(NotificationType.Informational, NotificationLogLevel.Warning, driveItemInfo.Server, driveItemInfo.ProjectDescription, "Проект не найден", driveItemInfo.ProjectGuid, null, true);
                                    driveItemInfoService.Remove(DefaultSettings.ServerUrl, driveItemInfo.ProjectGuid);
                                    driveItemInfoService.Save();
                                    continue;
                                }
                                var projectView = new ProjectView(project);

                                SetNotifyIconText("Проверка проекта...");

                                string newLetter;
                                // Uses the project's own letter, otherwise P for private projects
                                // and N for others; e.g. a private project without a letter gets
                                // P, and if drive P: already exists the project is skipped, not
                                // mounted under another letter.
                                if (string.IsNullOrEmpty(projectView.DriveLetter))
                                    newLetter = projectView.IsPrivate ? "P" : "N";
                                else
                                    newLetter = projectView.DriveLetter;

                                bool letterAlreadyUsed = true;
                                try
                                {
                                    // Compares the first character of each drive root, so "P:\"
                                    // matches letter "P"; if listing drives fails, the project is
                                    // skipped as if the letter were taken.
                                    letterAlreadyUsed = DriveInfo.GetDrives().Any(d => d.Name[0] == newLetter[0]);
                                }
                                catch(Exception ex)
                                {
                                    _logger.Error(ex, "Main: can't check drive letter");
                                    continue;
                                }
                                if(letterAlreadyUsed)
                                    continue;
                                
                                SetNotifyIconText("Монтирование проекта...");

                                // The project is recorded in the recent list and in the drive
                                // items manager before mounting, with numbers and flags passed as
                                // strings.
                                recentAuthenticationService.Add(
                                    userDto.DatabaseGuid,
                                    userDto.UserSysName,
                                    DefaultSettings.ServerUrl,
                                    DefaultSettings.Login,
                                    userDto.UserDescription,
                                    projectView.Guid,
                                    projectView.Description,
                                    projectView.Customer,
                                    projectView.Organization,
                                    projectView.IsArchived.ToString(),
                                    newLetter,
                                    projectView.MaxValue.ToString(),
                                    projectView.Value.ToString(),
                                    projectView.IsPrivate.ToString());
                                recentAuthenticationService.Save();

                                driveItemsManager.Add(
                                    userDto.DatabaseGuid,
                                    userDto.UserSysName,
                                    DefaultSettings.ServerUrl,
                                    DefaultSettings.Login,
                                    newLetter,
                                    projectView.Guid,
                                    projectView.Description,
                                    projectView.IsPrivate);

                                // Mount reports its outcome through this TaskCompletionSource;
                                // awaiting it mounts the projects one after another.
                                var tcs = new TaskCompletionSource();
                                // The fourth argument is MaxValue minus Value, e.g. 100 and 30
                                // give 70, and the cache folder is
                                // CacheFolder\DatabaseGuid\UserSysName.
                                driveItemsManager.Mount(
                                    projectView.Guid,
                                    projectView.Customer,
                                    projectView.MaxValue,
                                    projectView.MaxValue - projectView.Value,
                                    projectView.IsArchived,
                                    Path.Combine(DefaultSettings.CacheFolder, userDto.DatabaseGuid, userDto.UserSysName),
                                    tcs);
                                try
                                {
                                    await tcs.Task.ConfigureAwait(false);
                                }
                                catch (Exception ex)
                                {
                                    // A mount failure other than cancellation removes the item
                                    // again, logs the error and posts an error notification; a
                                    // cancelled mount only skips these steps.
                                    if (!(ex is TaskCanceledException))
                                    {
                                        driveItemsManager.Remove(project.Guid);

                                        _logger.Error(ex, "Main: ошибка при монтировании диска");

                                        NotificationService notificationService = ServiceProvider.GetService<NotificationService>();
                                        notificationService.Put(
                                            NotificationType.ForDebugging, NotificationLogLevel.Error,
                                            driveItemInfo.Server, "Ошибка",
                                            $"Не удалось монтировать проект \"{project.Description}\"",
                                            project.Guid,
                                            null,
                                            true);
                                    }
                                }
                                // Logged for every project that ended up unmounted, whatever the
                                // reason.
                                if (!driveItemsManager.IsMounted(projectView.Guid))
                                    _logger.LogWarning($"Main: проект {project.Description} не был монтирован");
                            }

                            // If at least one drive item remains, drive letters are written to the
                            // registry and the main page is shown with the server marked as having
                            // had a project selected; otherwise the login page is shown.
                            if (driveItemsManager.DriveItems.Length != 0)
                            {
                                _mainForm.UpdateDriveLettersInRegistry();
                                _mainForm.InvokeIfRequired(() =>
                                {
                                    ServerInfoManager serverInfoManager = ServiceProvider.GetService<ServerInfoManager>();
                                    serverInfoManager.SetIsProjectSelectedOnce(DefaultSettings.ServerUrl, true);
                                    
                                    _mainForm.SetMainPage();
                                });
                            }
                            else
                            {
                                _mainForm.InvokeIfRequired(() =>
                                {
                                    _mainForm.SetLoginPage();
                                });
                            }

                            // Clearing the source marks the run as complete, so shutdown in Main
                            // finds nothing to cancel.
                            CancellationTokenSourceAutoAuthorize.Dispose();
                            CancellationTokenSourceAutoAuthorize = null;
                            IsBusy = false;
                        }
                        break;
                    case AuthorizationResult.ServerNotAvailable:
                        IsBusy = false;
                        break;
                    // For a missing or incompatible module the error text is shown on the form and
                    // the user is logged out before the busy state ends.
                    case AuthorizationResult.ModuleNotFound:
                    case AuthorizationResult.ModuleIncompatible:
                        _mainForm.InvokeIfRequired(() =>
                        {
                            _mainForm.SetLoginErrorText(result.GetDescription());
                        });
                        await _mainForm.Logout().ConfigureAwait(false);
                        IsBusy = false;
                        break;
                    // These results only show the error text on the login page and end the busy
                    // state, without logging out.
                    case AuthorizationResult.WrongLoginOrPassword:
                    case AuthorizationResult.UntrustableCertificate:
                    case AuthorizationResult.AccessTokenExpired:
                    case AuthorizationResult.InvalidServer:
                        _mainForm.InvokeIfRequired(() =>
                        {
                            _mainForm.SetLoginErrorText(result.GetDescription());
                        });
                        IsBusy = false;
                        break;
                    case AuthorizationResult.UpdateAvailable:

                        // An available update only ends the busy state here.
                        IsBusy = false;

                        if (CancellationTokenSourceAutoAuthorize.Token.IsCancellationRequested)
                            return;

                        break;
                }
            }, CancellationTokenSourceAutoAuthorize.Token).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds the Kestrel host bound to localhost on DefaultSettings.Port, so it must be called
        /// after the port search has set that value.
        /// </summary>
        public static IWebHostBuilder CreateWebHostBuilder(string[] args)
        {
            return WebHost.CreateDefaultBuilder(args)
                .UseKestrel()
                .UseContentRoot(Directory.GetCurrentDirectory())
                // ASP.NET Core 2.3 builds its own logger from these services, before Startup's (on .NET 5
                // after), so the logger provider finds its LogRepository here as well.
                .ConfigureServices(services => Microsoft.Extensions.DependencyInjection.ServiceCollectionServiceExtensions.AddSingleton<LogRepository>(services))
                .UseStartup<Startup>()
                .UseUrls("http://localhost:" + DefaultSettings.Port + "/")
                .ConfigureLogging((context, logging) =>
                {
                    // Removes the providers that CreateDefaultBuilder adds, so log output goes
                    // only to the provider added next.
                    logging.ClearProviders();
                    logging.AddLogger();
                });
        }
        /// <summary>
        /// Runs an action on the UI thread and returns a task for it: a pool thread calls Send,
        /// which blocks until the UI thread has run the action, so awaiting the task waits for the
        /// UI work. Exceptions are caught inside the delegate and rethrown on the pool thread,
        /// which faults the returned task.
        /// </summary>
        public static Task RunTaskInUiContext(Action func)
        {
            return Task.Run(() =>
            {
                Exception exRethrow = null;
                _uiSynchronizationContext.Send(state =>
                {
                    try
                    {
                        func();
                    }
                    catch (Exception ex)
                    {
                        exRethrow = ex;
                    }
                }, null);
                // ObjectDisposedException is ignored, so work that touches a disposed object
                // completes without faulting the task.
                if (exRethrow is ObjectDisposedException)
                    return;
                if (exRethrow != null)
                    throw exRethrow;
            });
        }


        /// <summary>
        /// Shows a modal message box titled with the application name; Main uses it for problems
        /// found while starting up.
        /// </summary>
        private static void ShowMessage(string text, MessageBoxIcon icon)
		{
#pragma warning disable CA1416 // Проверка совместимости платформы
			MessageBox.Show(text, _applicationName, MessageBoxButtons.OK, icon);
#pragma warning restore CA1416 // Проверка совместимости платформы
        }
        /// <summary>
        /// Casts the number straight to Microsoft.Extensions.Logging.LogLevel, e.g. 2 becomes
        /// Information and 4 Error, then updates the shared configuration. The new level reaches
        /// the logger only when the registered ILoggerProvider is the application's LoggerProvider;
        /// otherwise false is returned although the configuration has already changed.
        /// </summary>
        public static bool SetLogLevel(int logLevel)
		{
			var level = (LogLevel)logLevel;
			_configuration.SetDefaultLogLevel(level);
			if (!(ServiceProvider.GetService<Microsoft.Extensions.Logging.ILoggerProvider>() is LoggerProvider provider)) return false;
			provider.SetIConfiguration(_configuration);
			return true;
		}
		/// <summary>
		/// Returns the current default level as its enum number, the inverse of the cast in
		/// SetLogLevel.
		/// </summary>
		public static int GetLogLevel()
		{
			return (int)_configuration.GetDefaultLogLevel();
		}
        /// <summary>
        /// Switches the tray icon to the notification variant; while the busy animation runs it
        /// only records the request, which the animation timer applies when it stops. Does nothing
        /// if the notification icon is already shown.
        /// </summary>
        public static void SetNotifyIconWithNotifications()
        {
            if (_notificationUnread)
                return;
            if (_animationInProgress)
            {
                _notificationArrivedDuringAnimation = true;
                return;
            }
            _notificationUnread = true;
            UpdateNotifyIcon();
        }
        /// <summary>
        /// Restores the default icon once notifications are read and drops any deferred request;
        /// does nothing if the notification icon is not shown.
        /// </summary>
        public static void SetNotifyIconDefault()
        {
            if (!_notificationUnread)
                return;
            _notificationUnread = false;
            _notificationArrivedDuringAnimation = false;
            UpdateNotifyIcon();
        }
		/// <summary>
		/// Chooses the icon from _notificationUnread alone.
		/// </summary>
		private static void UpdateNotifyIcon()
		{
			if (_notificationUnread)
				_notifyIcon.SetNotifyIcon(Resources.lannerenNotification);
			else
				_notifyIcon.SetNotifyIcon(Resources.lanneren);
		}


		/// <summary>
		/// Balloon tips disappear after _notificationTimeout; the three ShowNotify methods differ
		/// only in the icon.
		/// </summary>
		public static void ShowNotifyInfo(string title, string text)
		{
			_notifyIcon.ShowBalloonTip(_notificationTimeout, title, text, ToolTipIcon.Info);
		}
		public static void ShowNotifyWarn(string title, string text)
		{
			_notifyIcon.ShowBalloonTip(_notificationTimeout, title, text, ToolTipIcon.Warning);
		}
		public static void ShowNotifyError(string title, string text)
		{
			_notifyIcon.ShowBalloonTip(_notificationTimeout, title, text, ToolTipIcon.Error);
		}
		/// <summary>
		/// Handles real tray clicks and the simulated one from NotifyIconPerformClick: any button
		/// other than left opens the context menu, the left button opens the main form, and both
		/// windows are placed next to the taskbar.
		/// </summary>
		public static void NotifyIcon_MouseClick(object sender, MouseEventArgs e)
		{

            // NotifyIconPerformClick passes -1 for X, Y and Delta; this combination marks its
            // simulated click.
            bool viaShortcut = e.X == -1 && e.Y == -1 && e.Delta == -1;
            if (e.Button != MouseButtons.Left)
            {
				_lastClickPoint = Cursor.Position;
                // Opacity above zero counts as still showing, e.g. during a fade, so the menu is
                // not opened again.
                if (_contextMenu.Visible || _contextMenu.Opacity > 0)
                    return;
                // The menu sits 28 pixels off the taskbar: for a left taskbar the offset starts at
                // its width (screen width minus working width), for a top one at its height, and
                // for right and bottom it is measured from the far edge of the working area.
                switch (TaskBarHelper.GetTaskBarDock())
                {
                    case TaskBarDock.Left:
                        var left = Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.WorkingArea.Width;
						var top = Cursor.Position.Y - _contextMenu.Height;
						_contextMenu.Location = new Point(left + 28, top);
                        break;
                    case TaskBarDock.Top:
                        var top1 = Screen.PrimaryScreen.Bounds.Height - Screen.PrimaryScreen.WorkingArea.Height;
						var left1 = Cursor.Position.X - _contextMenu.Width / 2;
						_contextMenu.Location = new Point(left1, top1 + 28);
                        break;
                    case TaskBarDock.Right:
						var left2 = Screen.PrimaryScreen.WorkingArea.Width - _contextMenu.Width - 28;
						var top2 = Cursor.Position.Y - _contextMenu.Height;
						_contextMenu.Location = new Point(left2, top2);
                        break;
                    case TaskBarDock.Bottom:
                        // On a bottom taskbar height works out to the working area height; e.g. a
                        // 1080-pixel screen with a 40-pixel taskbar gives 1040, and a 300-pixel
                        // menu is placed at 1040 - 300 - 28 = 712.
                        var workingAreaHeight = Screen.PrimaryScreen.Bounds.Height - Screen.PrimaryScreen.WorkingArea.Height;
                        var height = Screen.PrimaryScreen.Bounds.Height - workingAreaHeight;
						var left3 = Cursor.Position.X - _contextMenu.Width / 2;
						_contextMenu.Location = new Point(left3, height - _contextMenu.Height - 28);
                        break;
                }
                // The first opening calls Show to create the window; later openings use FadeIn.
                if (_firstTimeContextMenu)
                {
                    _firstTimeContextMenu = false;
                    _contextMenu.Show();
                }
                else
                {
                    _contextMenu.FadeIn(true);
                }
            }
            else
            {
			// The main form is not opened while busy or while it is already showing or still
			// fading.
			if (_isBusy || _mainForm.Visible || _mainForm.Opacity > 0)
                    return;

                // A simulated click keeps the stored point, so the form opens where the user last
                // clicked the icon.
                if (!viaShortcut)
					_lastClickPoint = Cursor.Position;
                switch (TaskBarHelper.GetTaskBarDock())
                {
                    case TaskBarDock.Left:
                        var left = Screen.PrimaryScreen.Bounds.Width - Screen.PrimaryScreen.WorkingArea.Width;
						// For simulated clicks the form is placed at the last real click or, if
						// there has been none, 28 pixels from the far corner of the working area;
						// real clicks use the cursor position.
						var top = viaShortcut ? (_lastClickPoint.IsEmpty ? Screen.PrimaryScreen.WorkingArea.Height - _mainForm.Height - 28 : _lastClickPoint.Y - _mainForm.Height) : Cursor.Position.Y - _mainForm.Height;
						_mainForm.Location = new Point(left + 28, top);
                        break;
                    case TaskBarDock.Top:
                        var top1 = Screen.PrimaryScreen.Bounds.Height - Screen.PrimaryScreen.WorkingArea.Height;
						var left1 = viaShortcut ? (_lastClickPoint.IsEmpty ? Screen.PrimaryScreen.WorkingArea.Width - _mainForm.Width - 28 : _lastClickPoint.X - _mainForm.Width / 2) : Cursor.Position.X - _mainForm.Width / 2;
						_mainForm.Location = new Point(left1, top1 + 28);
                        break;
                    case TaskBarDock.Right:
						var left2 = Screen.PrimaryScreen.WorkingArea.Width - _mainForm.Width - 28;
						var top2 = viaShortcut ? (_lastClickPoint.IsEmpty ? Screen.PrimaryScreen.WorkingArea.Height - _mainForm.Height - 28 : _lastClickPoint.Y - _mainForm.Height) : Cursor.Position.Y - _mainForm.Height;
						_mainForm.Location = new Point(left2, top2);
                        break;
                    case TaskBarDock.Bottom:
                        var workingAreaHeight = Screen.PrimaryScreen.Bounds.Height - Screen.PrimaryScreen.WorkingArea.Height;
                        var height = Screen.PrimaryScreen.Bounds.Height - workingAreaHeight;
						// E.g. bottom taskbar, simulated click with no earlier click, working
						// width 1920 and form width 400: left = 1920 - 400 - 28 = 1492.
						var left3 = viaShortcut ? (_lastClickPoint.IsEmpty ? Screen.PrimaryScreen.WorkingArea.Width - _mainForm.Width - 28 : _lastClickPoint.X - _mainForm.Width / 2) : Cursor.Position.X - _mainForm.Width / 2;
						_mainForm.Location = new Point(left3, height - _mainForm.Height - 28);
                        break;
                }
                // Same split as for the menu: Show the first time, FadeIn afterwards.
                if (_firstTimeMainForm)
                {
                    _firstTimeMainForm = false;
                    _mainForm.Show();
                }
                else
                {
                    _mainForm.FadeIn(true);
                }
            }
        }
        /// <summary>
        /// Opens the main form as if the icon had been left-clicked; the -1 values mark the click
        /// as simulated, so the position comes from the last real click.
        /// </summary>
        public static void NotifyIconPerformClick()
		{
			NotifyIcon_MouseClick(_notifyIcon, new MouseEventArgs(MouseButtons.Left, 1, -1, -1, -1));
		}
		/// <summary>
		/// Shows only the title when logged out, and adds the server URL, with an offline mark when
		/// the server is not online, when logged in.
		/// </summary>
		public static void UpdateToolTip()
		{
			if (ServiceProvider.GetService<AuthorizationService>().IsUserAuthorized(DefaultSettings.ServerUrl))
			{
				if (ServiceProvider.GetService<ReconnectService>().IsOnline(DefaultSettings.ServerUrl))
					_notifyIcon.Text = ServiceProvider.GetService<Service>().Title + " [" + DefaultSettings.ServerUrl + "]";
				else
					_notifyIcon.Text = ServiceProvider.GetService<Service>().Title + " [" + DefaultSettings.ServerUrl + " - офлайн]";
			}
			else
			{
				_notifyIcon.Text = ServiceProvider.GetService<Service>().Title;
			}
		}
		/// <summary>
		/// Marshals the text change to the UI thread without waiting, so the new text may appear
		/// after the caller has moved on.
		/// </summary>
		public static void SetNotifyIconText(string text)
		{
			Program.RunTaskInUiContext(() =>
            {
                _notifyIcon.Text = text;
            });
        }
        /// <summary>
        /// Gives focus to the main form without changing its visibility or position.
        /// </summary>
        public static void FocusMainWindow()
        {
            _mainForm.Focus();
        }
	}
}
