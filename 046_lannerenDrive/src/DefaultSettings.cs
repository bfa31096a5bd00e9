using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace lanneren.Drive
{
    /// <summary>
    /// Параметры приложения по умолчанию
    /// </summary>
    public static class DefaultSettings
    {
        #region Imports/Defaults

        /// <summary>
        /// Расположение ключей реестра, в которых хранятся параметры приложения
        /// </summary>
        private const string _REGISTRY_FOLDER = @"SOFTWARE\Prisarix\lanneren\";

        /// <summary>
        /// Параметры приложения
        /// </summary>
        private static Dictionary<string, object> _settings;

        /// <summary>
        /// Свойства, по которым запрещена запись в реестр
        /// </summary>
        private static string[] _ignoreList;


        #endregion

        #region Typed Settings

        /// <summary>
        /// Папка с параметрами приложения
        /// </summary>
        public static string RegistryFolder => _REGISTRY_FOLDER;

        /// <summary>
        /// Пароль доступа к кэшу
        /// </summary>
        public static string Password
        {
            get { return _settings["Password"].ToString(); }
            set { _settings["Password"] = value; }
        }

        /// <summary>
        /// Both folder paths are built under the user's roaming AppData on first read and then
        /// cached. They are derived, never loaded from or saved to the registry.
        /// </summary>
        private static string _workfolder;
        /// <summary>
        /// Папка для временных файлов
        /// </summary>
        public static string WorkFolder => _workfolder ?? (_workfolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Prisarix", "lanneren", "Workfolder"));

        private static string _cacheFolder;
        /// <summary>
        /// Папка для хранения файлов кэша
        /// </summary>
        public static string CacheFolder => _cacheFolder ?? (_cacheFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Prisarix", "lanneren", "Cache"));

        /// <summary>
        /// Порт для обмена командами (нумерация начинается с него)
        /// </summary>
        public static string Port
        {
            get { return _settings["Port"].ToString(); }
            set { _settings["Port"] = value; }
        }

        /// <summary>
        /// Маска для определения временных файлов
        /// </summary>
        public static string TempFilesMask
        {
            get { return _settings["TempFilesMask"].ToString(); }
            set { _settings["TempFilesMask"] = value; }
        }

        /// <summary>
        /// Автозапуск приложения при входе в систему
        /// </summary>
        public static bool Autorun
        {
            get { return Convert.ToBoolean(_settings["Autorun"]); }
            set { _settings["Autorun"] = value; }
        }

        /// <summary>
        /// Система автоматизированного проектирования, которая была выбрана по умолчанию
        /// </summary>
        public static short DefaultCAD
        {
            get { return Convert.ToInt16(_settings["DefaultCAD"]); }
            set { _settings["DefaultCAD"] = value; }
        }

        /// <summary>
        /// Активация и синхронизация
        /// </summary>
        public static bool Activate
        {
            get { return Convert.ToBoolean(_settings["Activate"]); }
            set { _settings["Activate"] = value; }
        }

        /// <summary>
        /// Показывать предупреждения
        /// </summary>
        public static bool ShowNotify
        {
            get { return Convert.ToBoolean(_settings["ShowNotify"]); }
            set { _settings["ShowNotify"] = value; }
        }

        /// <summary>
        /// Значение autorun по умолчанию
        /// </summary>
        public static bool DefaultAutorun => true;

        /// <summary>
        /// Значение activate по умолчанию
        /// </summary>
        public static bool DefaultActivate => true;

        /// <summary>
        /// Значение TempFilesMask по умолчанию
        /// </summary>
        public static string DefaultTempFilesMask => "~*.*;$*.*;*.tmp;*.$$$;*.bak;*.original;*.dwl*;*.ini;*.*~;*.temporary;*.pdnSave;*.TMP;*.~tmp;.*";

        /// <summary>
        /// Значение port по умолчанию
        /// </summary>
        public static string DefaultPort => "54545";

        /// <summary>
        /// Guid обновления приложения
        /// </summary>
        public static string UpdateGuid
        {
            get { return _settings["UpdateGuid"].ToString(); }
            set { _settings["UpdateGuid"] = value; }
        }

        /// <summary>
        /// Синхронизировать изменения с сервером
        /// </summary>
        public static bool SyncWithWeb
        {
            get { return Convert.ToBoolean(_settings["SyncWithWeb"]); }
            set { _settings["SyncWithWeb"] = value; }
        }

        /// <summary>
        /// Включить синхронный режим
        /// </summary>
        public static bool SingleThreadMode
        {
            get { return Convert.ToBoolean(_settings["SingleThreadMode"]); }
            set { _settings["SingleThreadMode"] = value; }
        }


        /// <summary>
        /// Отключить все уведомления, кроме критических
        /// </summary>
        public static bool SilentMode
        {
            get { return Convert.ToBoolean(_settings["SilentMode"]); }
            set { _settings["SilentMode"] = value; }
        }

        /// <summary>
        /// Уровень логирования
        /// </summary>
        public static string LogLevel
        {
            get { return _settings["LogLevel"].ToString(); }
            set { _settings["LogLevel"] = value; }
        }

        /// <summary>
        /// Время жизни отико в днях
        /// </summary>
        public static int ExpirationTime
        {
            // Registry text and in-memory ints both pass through ToString, so either form
            // converts. Load only stores text that int.TryParse accepted.
            get { return Convert.ToInt32(_settings["ExpirationTime"].ToString()); }
            set { _settings["ExpirationTime"] = value; }
        }

        /// <summary>
        /// Кол-во сохраняемых логов, дни
        /// </summary>
        public static int DaysToKeepLogs
        {
            get { return Convert.ToInt32(_settings["DaysToKeepLogs"].ToString()); }
            set { _settings["DaysToKeepLogs"] = value; }
        }

        /// <summary>
        /// Буквы дисков для монтирования, например, nxz
        /// </summary>
        public static string DriveLetters
        {
            get { return _settings["DriveLetters"].ToString(); }
            set { _settings["DriveLetters"] = value; }
        }


        /// <summary>
        /// Сервер авторизации
        /// </summary>
        public static string ServerUrl
        {
            get { return _settings["ServerUrl"].ToString(); }
            set { _settings["ServerUrl"] = value; }
        }
        /// <summary>
        /// Логин
        /// </summary>
        public static string Login
        {
            get { return _settings["Login"].ToString(); }
            set { _settings["Login"] = value; }
        }

        /// <summary>
        /// Показывать всплывашки для дебага
        /// </summary>
        public static bool ShowNotificationForDebug
        {
            get { return Convert.ToBoolean(_settings["ShowNotificationForDebug"]); }
            set { _settings["ShowNotificationForDebug"] = value; }
        }

        /// <summary>
        /// Отключить всплывашки об успешной синхронизации
        /// </summary>
        public static bool DisableSuccessSyncNotifications
        {
            get { return Convert.ToBoolean(_settings["DisableSuccessSyncNotifications"]); }
            set { _settings["DisableSuccessSyncNotifications"] = value; }
        }

        /// <summary>
        /// Уровень ограничений для HTTP сервера
        /// </summary>
        public static int DefaultConnectionLimit
        {
            get { return Convert.ToInt32(_settings["DefaultConnectionLimit"].ToString()); }
            set { _settings["DefaultConnectionLimit"] = value; }
        }

        /// <summary>
        /// Расширения, для которых нужно выполнить конвертацию в Revit
        /// </summary>
        public static string ExtensionsToConvert
        {
            get { return _settings["ExtensionsToConvert"].ToString(); }
            set { _settings["ExtensionsToConvert"] = value; }
        }

        /// <summary>
        /// Дебаг?
        /// </summary>
        public static bool IsDebugEnabled => Program.GetLogLevel() < 2;

        #endregion

        #region Load/Save

        /// <summary>
        /// Загрузка параметров из реестра
        /// </summary>
        public static void Initialize()
        {
            // Must run before any setting is read or saved. Getters and Save use _settings, and
            // Load and Save use _ignoreList. The list holds every get-only property, which
            // SetValue cannot write. It also holds Password and DefaultCAD, which therefore never
            // reach the registry.
            _ignoreList = new[]
            {
                nameof(RegistryFolder),
                nameof(Password),
                nameof(DefaultCAD),
                nameof(DefaultAutorun),
                nameof(DefaultActivate),
                nameof(DefaultTempFilesMask),
                nameof(DefaultPort),
                nameof(WorkFolder),
                nameof(CacheFolder),
                nameof(IsDebugEnabled)
            };

            PropertyInfo[] infos = typeof(DefaultSettings).GetProperties();
            //заполняем параметры приложения
            _settings = new Dictionary<string, object>();
            // One entry per public property, so every getter finds its key. Each entry starts as
            // the value from no(type).
            for (int i = 0; i < infos.Length; i++)
                _settings.Add(infos[i].Name, no(infos[i].PropertyType));
            // Autorun starts as whether a "TdmsAgent" value exists under the user's Run key. Load
            // runs afterwards, so a value saved under the settings key overrides it.
            _settings[nameof(Autorun)] = Registry.CurrentUser.OpenSubKey(Path.Combine(@"SOFTWARE", "Microsoft", "Windows", "CurrentVersion", "Run") + Path.DirectorySeparatorChar)?.GetValue("TdmsAgent") != null;
            _settings[nameof(Port)] = DefaultPort;
            _settings[nameof(TempFilesMask)] = DefaultTempFilesMask;
            // -1 lives only in memory, because DefaultCAD is in the ignore list.
            _settings[nameof(DefaultCAD)] = -1;
            _settings[nameof(Activate)] = DefaultActivate;
            _settings[nameof(SilentMode)] = false;
            _settings[nameof(LogLevel)] = "Information";
            _settings[nameof(ExpirationTime)] = 5;
            _settings[nameof(DaysToKeepLogs)] = 7;
            _settings["SyncWithWeb"] = true;
            _settings["SingleThreadMode"] = false;
            _settings["DriveLetters"] = "";
            _settings["ShowNotificationForDebug"] = false;
            _settings["DisableSuccessSyncNotifications"] = false;
            _settings["DefaultConnectionLimit"] = 4;
            _settings["ExtensionsToConvert"] = ".dwg;.dgn;.dwf;.dxf;.obj;.rcs;.rfa;.rvt;.ifc;.nwc;.nwd;.vsf";

            //загружаем сохраненные параметры
            Load();
        }

        /// <summary>
        /// Загрузка параметров из реестра
        /// </summary>
        private static void Load()
        {
            var infos = typeof(DefaultSettings).GetProperties();
            // Without the settings key, every value keeps the default set in Initialize.
            using (var registryKey = Registry.CurrentUser.OpenSubKey(_REGISTRY_FOLDER))
            {
                if (registryKey != null)
                {
                    // Index i pairs the i-th settings entry with the i-th property. This holds
                    // while _settings is filled in the same GetProperties order and no key is
                    // added or removed afterwards.
                    for (int i = 0; i < _settings.Count; i++)
                    {
                        //ключ текущего параметра приложения
                        string key = _settings.ElementAt(i).Key;
                        if (_ignoreList.Contains(key))
                            continue;
                       
                        try
                        {
                            var value = registryKey?.GetValue(key)?.ToString();
                            // A missing or empty registry value keeps the current default. An
                            // empty string saved earlier therefore never replaces it.
                            if (string.IsNullOrEmpty(value))
                                continue;

                            //обновляем свойство значением из реестра
                            var info = infos[i];
                            // Values are stored as text. bool expects "True" or "False", as
                            // written by Save, and int expects digits. A value that fails to parse
                            // is skipped, and every other type receives the raw string. Any
                            // exception from SetValue is swallowed, so one bad value never stops
                            // the rest.
                            if (info.PropertyType == typeof(bool)) //проверяем является ли тип bool
                            {
                                if (bool.TryParse(value, out bool parsed))
                                    info.SetValue(null, parsed);
                            }
                            else if (info.PropertyType == typeof(int))
                            {
                                if (int.TryParse(value, out int parsed))
                                    info.SetValue(null, parsed);
                            }
                            else
                                info.SetValue(null, value);
                        }
                        catch (Exception) { }
                    }
                    registryKey.Close();
                }
            }
        }

        /// <summary>
        /// Сохранение параметров в реестре
        /// </summary>
        public static void Save()
        {
            var registryKey = Registry.CurrentUser.OpenSubKey(_REGISTRY_FOLDER, true) ?? Registry.CurrentUser.CreateSubKey(_REGISTRY_FOLDER, true);
            if (registryKey != null)
            {
                // Each value is written as its ToString text, for example true as "True". A failed
                // write skips only that value.
                foreach (var kv in _settings)
                {
                    string key = kv.Key;
                    if (_ignoreList.Contains(key))
                        continue;

                    //обновляем ключ реестра
                    try { registryKey.SetValue(key, kv.Value.ToString()); } catch (Exception) { }
                }
                // Flush commits the written values before the handle is closed.
                registryKey.Flush();
                registryKey.Close();
                registryKey.Dispose();
            }
        }
        #endregion

        #region Extra

        /// <summary>
        /// Gives the placeholder for Initialize: the default instance of a value type (0, false),
        /// or an empty string for any reference type. All reference-type settings here are strings.
        /// </summary>
        internal static object no(Type type)
        {
            if (type.IsValueType)
                return Activator.CreateInstance(type);
            else
                return string.Empty;
        }

        #endregion
    }
}
