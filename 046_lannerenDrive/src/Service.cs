/*
 * Handles per-user housekeeping for the agent. This covers the most-recently-used lists of servers
 * and logins, stored as semicolon-joined values under a current-user registry key, and the autorun
 * entry in the current user's Run key. It also covers assembly version lookups and launching or
 * restarting processes. The constructor makes sure the log folder exists, reads both lists and
 * seeds the server list with DefaultSettings.ServerUrl when it is empty. AddServer and AddLogin
 * change only the in-memory lists: SaveUserFriendlyInfo writes them back and ClearUserData removes
 * both values. ClearUpdate deletes a temporary update folder and resets its GUID in
 * DefaultSettings.
 */
using Microsoft.Extensions.Logging;
using LogLevel = Microsoft.Extensions.Logging.LogLevel;
using Microsoft.Win32;
using lanneren.Drive.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Security;

namespace lanneren.Drive
{
    /// <summary>
    /// Сервис, работающий под пользователем - его можно перезапустить без UAC
    /// </summary>
    public class Service
    {
        /// <summary>
        /// Used for the window title and, through TitleWithoutVersion, as the process name that
        /// Restart looks for.
        /// </summary>
        private const string _title = "lanneren";
        /// <summary>
        /// Serves as both the Run value name and the file name of the executable written into the
        /// autorun command.
        /// </summary>
        private const string _registryKeyName = "lanneren";
        /// <summary>
        /// Used as the registry value name under _REGISTRY_FOLDER that holds the server list.
        /// </summary>
        private const string _SERVERS_FILE_NAME = "Servers";
        /// <summary>
        /// Most recently used first. It is null until the constructor reads it, and stays null when
        /// the constructor runs with isJustChangeAutorun.
        /// </summary>
        private readonly List<string> _servers;
        private const string _LOGINS_FILE_NAME = "Logins";
        /// <summary>
        /// Same ordering and lifetime as _servers, but for logins. It is read after the possible
        /// first save in the constructor.
        /// </summary>
        private readonly List<string> _logins;

        /// <summary>
        /// The next fields are lazily filled caches; null or empty means not computed yet.
        /// </summary>
        private string _assemblyPath;
        private string _assemblyDirectory;
        private string _assemblyVersion;
        private string _assemblyVersionShort;
        private string _assemblyLastWriteTime;

        /// <summary>
        /// Relative to HKEY_CURRENT_USER; both list values live under this key.
        /// </summary>
        private const string _REGISTRY_FOLDER = @"SOFTWARE\Prisarix\lanneren\";

        public string Title
        {
            // For example "lanneren 1.2.3".
            get { return _title + " " + AssemblyVersionShort; }
        }

        public static string TitleWithoutVersion
        {
            get { return _title; }
        }

        public string AssemblyVersionShort
        {
            get
            {
                if (string.IsNullOrEmpty(_assemblyVersionShort))
                {
                    string[] strings = GetAssemblyVersionAndLastWriteTime();
                    string s = strings[0]; 
                    s = s.Substring(0, s.LastIndexOf('.'));
                    _assemblyVersionShort = s;
                }

                return _assemblyVersionShort;
            }
        }

        /// <summary>
        /// Путь к файлу сборки
        /// </summary>
        private string AssemblyPath
        {
            get
            {
                if (string.IsNullOrEmpty(_assemblyPath))
                    _assemblyPath = Assembly.GetExecutingAssembly().Location;
                return _assemblyPath;
            }
        }

        /// <summary>
        /// Корневая папка, в которой установлен агент
        /// </summary>
        private string AssemblyDirectory
        {
            get
            {
                if (string.IsNullOrEmpty(_assemblyDirectory))
                    _assemblyDirectory = Path.GetDirectoryName(AssemblyPath);
                return _assemblyDirectory;
            }
        }

        /// <summary>
        /// Returns a copy, so callers can't change the stored list through it. This requires the
        /// constructor to have read the list, which doesn't happen with isJustChangeAutorun.
        /// </summary>
        public string[] Logins
        {
            get { return _logins.ToArray(); }

        }

        public string[] Servers
        {
            get { return _servers.ToArray(); }
        }

        /// <summary>
        /// These static accessors expose the registry names so other code can reach the same
        /// values.
        /// </summary>
        public static string ServersRegistryKey
        {
            get { return _SERVERS_FILE_NAME; }
        }

        public static string LoginsRegistryKey
        {
            get { return _LOGINS_FILE_NAME; }
        }

        public static string RegistryKeyName
        {
            get { return _registryKeyName; }
        }

        public static string RegistryFolder
        {
            get { return _REGISTRY_FOLDER; }
        }

        private ILogger _logger;
        public Service(ILogger<Service> logger, bool isJustChangeAutorun = false)
        {
            // The log folder is created even when isJustChangeAutorun is set. A failure is only
            // logged, through the logger parameter, because _logger isn't assigned yet.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZenvaLia", "TDMS", "Logs");
            if (!Directory.Exists(folder))
            {
                try
                {
                    Directory.CreateDirectory(folder);
                }
                catch (Exception exc)
                {
                    logger.Error(exc, "Не удалось создать папку для хранения логов");
                }
            }

            // Returns before _logger and the lists are set. In this mode only members that don't
            // touch _servers or _logins, such as TrySetAutorun and CheckAutorun, can be used, and
            // their log output is dropped.
            if (isJustChangeAutorun)
            {
                return;
            }

            _logger = logger;

            // Servers are read first because AddServer needs a non-null list, and
            // ReadUserFriendlyInfo always assigns one, even on error.
            ReadUserFriendlyInfo(ref _servers, _SERVERS_FILE_NAME);
            if (_servers == null || _servers.Count == 0)
            {
                AddServer(DefaultSettings.ServerUrl);
                // At this point _logins is still null, so only the server list is written; the
                // null check in SaveUserFriendlyInfo covers that.
                SaveUserFriendlyInfo();
            }
            ReadUserFriendlyInfo(ref _logins, _LOGINS_FILE_NAME);
        }

        /// <summary>
        /// Empties both lists at finalization; nothing is saved here.
        /// </summary>
        ~Service()
        {
            _servers?.Clear();
            _logins?.Clear();
        }

        private void Debug(string msg)
        {
            // Debug, Warn and Error do nothing while _logger is null, which is the case in
            // isJustChangeAutorun mode.
            if (_logger?.IsEnabled(LogLevel.Debug) ?? false)
                _logger?.Debug(msg);
        }

        private void Warn(Exception e, string msg)
        {
            if (_logger?.IsEnabled(LogLevel.Warning) ?? false)
                _logger?.Warn(e, msg);
        }

        private void Error(Exception e, string msg)
        {
            if (_logger?.IsEnabled(LogLevel.Error) ?? false)
                _logger?.Error(e, msg);
        }

        public void SaveUserFriendlyInfo()
        {
            Debug("SaveUserFriendlyInfo");
            // Empty lists are skipped rather than written as an empty value. Clearing a list in
            // memory and then saving therefore leaves the old registry value in place;
            // ClearUserData deletes the values for that case.
            if (_servers != null && _servers.Count > 0)
                SaveUserFriendlyInfo(_servers, _SERVERS_FILE_NAME);

            if (_logins != null && _logins.Count > 0)
                SaveUserFriendlyInfo(_logins, _LOGINS_FILE_NAME);
        }

        public void ReadUserFriendlyInfo(ref List<string> array, string parameterName)
        {
            Debug("ReadUserFriendlyInfo: parameterName=" + parameterName);
            try
            {
                using (var registryKey = Registry.CurrentUser.OpenSubKey(_REGISTRY_FOLDER))
                {
                    string data = registryKey?.GetValue(parameterName)?.ToString();
                    // A missing key, a missing value or an empty string all give an empty list.
                    // Otherwise "a;b" becomes ["a", "b"], and "a;;b" keeps an empty entry between
                    // them.
                    array = string.IsNullOrEmpty(data) ? new List<string>() : new List<string>(data.Split(';'));
                }
            }
            catch (Exception exc)
            {
                Error(exc, $"{nameof(ReadUserFriendlyInfo)}: parameterName={parameterName} - не удалось считать данные пользователя из реестра");
                // On any failure the list is still replaced with an empty one, so the caller never
                // receives null.
                array = new List<string>();
            }
        }

        private void SaveUserFriendlyInfo(List<string> data, string parameterName)
        {
            Debug($"SaveUserFriendlyInfo: data={string.Join(";", data)}, parameterName={parameterName}");
            try
            {
                // Opened writable, and created when the key doesn't exist yet, for example on
                // first run.
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(_REGISTRY_FOLDER, true);
                if (registryKey == null)
                    registryKey = Registry.CurrentUser.CreateSubKey(_REGISTRY_FOLDER, true);
                // Stored as one string joined with ';', the format ReadUserFriendlyInfo splits. A
                // value that itself contains ';' comes back as two entries.
                registryKey.SetValue(parameterName, string.Join(";", data));
                registryKey.Flush();
                registryKey.Close();
                registryKey.Dispose();
            }
            catch (Exception exc)
            {
                Error(exc, $"SaveUserFriendlyInfo: data={string.Join(";", data)}, parameterName={parameterName} - не удалось сохранить данные пользователя в реестр");
            }
        }

        public void AddLogin(string login)
        {
            Debug("AddLogin: login=" + login);
            AddToList(_logins, login);
        }

        public void AddServer(string server)
        {
            Debug("AddServer: server=" + server);
            AddToList(_servers, server);
        }

        private void AddToList(List<string> list, string value)
        {
            Debug($"{nameof(AddToList)}: list={list}, value={value}");
            // Moves an existing value to the front instead of duplicating it: ["b", "a"] plus "a"
            // becomes ["a", "b"]. The match is case-sensitive, and the change is not saved until
            // SaveUserFriendlyInfo is called.
            if (list.Contains(value))
                list.Remove(value);
            list.Insert(0, value);
        }

        public void StartProcess(string path)
        {
            Debug("StartProcess: path=" + path);
            // Passes the path to explorer.exe as its argument.
            Process.Start("explorer.exe", path);
        }

        public void TrySetAutorun(bool value)
        {
            Debug($"{nameof(TrySetAutorun)}: value={value}");
            try
            {
                // Opens the current user's Run key writable. If the key is missing, nothing is
                // written and no error is raised.
                using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(Path.Combine("SOFTWARE", "Microsoft", "Windows", "CurrentVersion", "Run") + Path.DirectorySeparatorChar, true))
                {
                    if (registryKey != null)
                    {
                        if (value)
                        {
                            // Writes the quoted full path of the executable in the install folder,
                            // followed by the -t argument.
                            registryKey.SetValue(_registryKeyName, $"\"{AssemblyDirectory}{Path.DirectorySeparatorChar}{_registryKeyName}.exe\" -t");
                        }
                        else
                        {
                            // The false argument makes deleting an absent value a no-op instead of
                            // an exception.
                            registryKey.DeleteValue(_registryKeyName, false);
                        }

                        registryKey.Flush();
                    }
                }
            }
            catch (SecurityException exc)
            {
                // Only SecurityException is handled here. It is logged and rethrown as a plain
                // Exception whose message asks to run as administrator; other exception types
                // reach the caller unchanged.
                Error(exc, $"{nameof(TrySetAutorun)}: value={value} - не удалось добавить запись в реестр");
                throw new Exception("Не удалось получить доступ к реестру. " + exc.Message + " Запустите приложение от имени Администратора");
            }
        }

        /// <summary>
        /// Определить запись в реестре
        /// </summary>
        public void CheckAutorun()
        {
            //Проверка ключа
            try
            {
                using (RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(Path.Combine("SOFTWARE", "Microsoft", "Windows", "CurrentVersion", $"Run{Path.DirectorySeparatorChar}")))
                {
                    bool b = registryKey != null;
                    // Autorun becomes true only when the Run key exists and holds a value named
                    // _registryKeyName. The value's content is not compared with the current path.
                    DefaultSettings.Autorun = b && registryKey.GetValue(_registryKeyName) != null;
                    if (b)
                        registryKey.Close();
                }
                Debug($"{nameof(CheckAutorun)}: autorun={DefaultSettings.Autorun}");
            }
            catch (SecurityException exc)
            {
                // On SecurityException, DefaultSettings.Autorun keeps its previous value.
                Error(exc, $"{nameof(CheckAutorun)}: не удалось проверить запись в реестре");
            }
        }

        public string[] GetAssemblyVersionAndLastWriteTime()
        {
            // Both cached fields must be set to skip reloading the assembly.
            if (string.IsNullOrEmpty(_assemblyVersion) || string.IsNullOrEmpty(_assemblyLastWriteTime))
            {
                try
                {
                    Assembly assembly = Assembly.LoadFrom(AssemblyPath);
                    FileInfo resFileInfo = new FileInfo(AssemblyPath);
                    _assemblyVersion = assembly.GetName().Version.ToString();
                    // Formatted as a short date in the current culture.
                    _assemblyLastWriteTime = resFileInfo.LastWriteTime.ToShortDateString();
                }
                catch (Exception e)
                {
                    Error(e, $"{nameof(GetAssemblyVersionAndLastWriteTime)}: не удалось узнать версию сборки");
                    // Fallback values are returned without being cached, so the next call tries
                    // again.
                    string[] strings1 = { "0.0.0.0", DateTime.MinValue.ToShortDateString() };
                    Debug($"{nameof(GetAssemblyVersionAndLastWriteTime)}: returns {string.Join(";", strings1)}");
                    return strings1;
                }
            }

            string[] strings = { _assemblyVersion, _assemblyLastWriteTime };
            Debug($"{nameof(GetAssemblyVersionAndLastWriteTime)}: returns {string.Join(";", strings)}");
            return strings;
        }

        public void RunBrowser(string url)
        {
            Debug($"{nameof(RunBrowser)}: url={url}");
            // UseShellExecute lets the system open the URL with its default handler rather than
            // treating it as a file to execute.
            ProcessStartInfo startInfo = new ProcessStartInfo(url)
            {
                UseShellExecute = true
            };
            Process.Start(startInfo);
        }

        /// <summary>
        /// Запустить lanneren от имени администратора
        /// </summary>
        public int RunAsAdmin()
        {
            // The "runas" verb asks Windows for elevation, which needs UseShellExecute; the
            // elevated instance receives -autorun.
            ProcessStartInfo procInfo = new ProcessStartInfo(AssemblyPath.Replace(".dll", ".exe"))
            {
                UseShellExecute = true,
                Verb = "runas",
                Arguments = "-autorun"
            };
            int exitCode = -1;
            using (Process process = Process.Start(procInfo))
            {
                // Waits at most 10000 ms (10 s). If the process hasn't exited by then, -1 is
                // returned and the process keeps running.
                if (process.WaitForExit(10000))
                    exitCode = process.ExitCode;
            }
            Debug($"{nameof(RunAsAdmin)}: exitCode={exitCode}");
            return exitCode;
        }

        public void Restart(string arguments = null, bool waitForClose = false)
        {
            Debug($"{nameof(Restart)}: arguments={arguments}, waitForClose={waitForClose}");
            ProcessStartInfo procInfo = new ProcessStartInfo()
            {
                FileName = AgentEnvironment.GetExecutingProcess(),
                UseShellExecute = true,
                Arguments = arguments
            };
            // Waits with no timeout for the first other process named "lanneren" to exit before
            // starting the new instance, so the two never run together. Only one such process is
            // awaited.
            if (waitForClose)
            {
                Process[] lannerenes = Process.GetProcessesByName(TitleWithoutVersion);
                int current = Process.GetCurrentProcess().Id;
                // The current process shares the name, so it is excluded by Id.
                Process lannerenDrive = Array.Find(lannerenes, e => e.Id != current);
                lannerenDrive?.WaitForExit();
            }

            // Starts the new instance; this process is not ended here.
            Process.Start(procInfo);
        }

        /// <summary>
        /// Очистить список серверов и логинов
        /// </summary>
        public void ClearUserData(bool deleteFromRegistry = true)
        {
            Debug($"{nameof(ClearUserData)}: deleteFromRegistry={deleteFromRegistry}");
            // The in-memory lists are cleared first, so they are empty even when
            // deleteFromRegistry is false.
            _logins.Clear();
            _servers.Clear();
            if (!deleteFromRegistry)
                return;
            try
            {
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(_REGISTRY_FOLDER, true);
                // DeleteValue without a second argument throws when the value is absent. The
                // message check below keeps that case out of the error log.
                registryKey?.DeleteValue(_LOGINS_FILE_NAME);
            }
            catch (Exception exc)
            {
                string s = exc.Message;
                if (s != "No value exists with that name.")
                    Error(exc, $"{nameof(ClearUserData)}: не удалось удалить пользовательскую информацию из реестра");
            }
            // A separate try block, so a failure on the logins value doesn't stop the servers
            // value from being deleted.
            try
            {
                RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(_REGISTRY_FOLDER, true);
                registryKey?.DeleteValue(_SERVERS_FILE_NAME);
            }
            catch (Exception exc)
            {
                string s = exc.Message;
                if (s != "No value exists with that name.")
                    Error(exc, $"{nameof(ClearUserData)}: не удалось удалить пользовательскую информацию из реестра");
            }
            // Settings are saved whether or not the registry deletes succeeded.
            DefaultSettings.Save();
        }

        public void ClearUpdate()
        {
            string updateGuid = DefaultSettings.UpdateGuid;
            Debug($"{nameof(ClearUpdate)}: updateGuid={updateGuid}");
            // No GUID means there is no update folder to remove, so nothing is cleared or saved.
            if (string.IsNullOrEmpty(updateGuid))
                return;
            string updateFolder = Path.Combine(Path.GetTempPath(), updateGuid);
            if (Directory.Exists(updateFolder))
            {
                try
                {
                    Directory.Delete(updateFolder, true);
                }
                catch (Exception exc)
                {
                    Error(exc, $"{nameof(ClearUpdate)}: updateGuid={updateGuid} - не удалось удалить установщик Агента");
                }
            }
            // The GUID is reset and saved even if deletion failed, so a leftover folder is not
            // retried on later calls.
            DefaultSettings.UpdateGuid = string.Empty;
            DefaultSettings.Save();
        }
    }
}
