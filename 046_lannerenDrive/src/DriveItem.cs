using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using DokanNet;
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.CacheProvider;
using lanneren.Drive.DataTransferObjects;
using lanneren.Drive.Logging;
using lanneren.Drive.VirtualFileSystem;

namespace lanneren.Drive
{
    /// <summary>
    /// Инкапсулирует виртуальный SSD-диск, подключенный к проекту
    /// </summary>
    public class DriveItem : Loggable
    {
        // shared services
        private readonly DriveItemsManager _driveItemsManager;
        private readonly DirectoryManager _directoryManager;
        private readonly AuthorizationService _authorizationService;
        private readonly FileManager _fileManager;
        private readonly ExtensionModuleCompatibilityChecker _extensionModuleCompatibilityChecker;
        private readonly RecentAuthenticationService _recentAuthenticationService;
        private readonly HttpConnectionService _httpConnectionService;
        private readonly UserDtoManager _userDtoManager;
        private readonly Logging.LoggerFactory _loggerFactory;
        private readonly NotificationService _notificationService;
        private readonly RootManager _rootManager;
        private readonly ReconnectService _reconnectService;
        private readonly ExtensionsRestrictionService _extensionsRestrictionService;
        private readonly ILogger<lanneren.Drive.Logging.DriveLogger> _driveLogger;
        /// <summary>
        /// Completed by Unmount to end the drive session that Mount's background task waits on. It
        /// is null whenever no session is running, which turns Unmount into a no-op.
        /// </summary>
        private TaskCompletionSource _tcs;
        /// <summary>
        /// Cancelled by Unmount and handed to the cache. The background task disposes it and sets
        /// it to null on exit.
        /// </summary>
        private CancellationTokenSource _cts;

        private ConflictsManager _conflictsManager;
        // drive-specific services
        private InMemoryCache _memoryCache;
        /// <summary>
        /// Created only inside Mount's background task, so ReallyUnmounted has nothing to attach to
        /// before then.
        /// </summary>
        private DokanOperations _dokanOperations;


        /// <summary>
        /// Guid связки (сервер-проект)
        /// </summary>
        public string DbGuid { get; private set; }

        public string UserSysId { get; private set; }


        /// <summary>
        /// Сервер подключения диска (Консоль управления)
        /// </summary>
        public string Server { get; private set; }

        /// <summary>
        /// Логин пользователя
        /// </summary>
        public string Login { get; private set; }

        /// <summary>
        /// Буква диска в проводнике
        /// </summary>
        public string DriveLetter { get; private set; }

        /// <summary>
        /// Guid проекта
        /// </summary>
        public string ProjectGuid { get; private set; }

        /// <summary>
        /// Описание проекта
        /// </summary>
        public string ProjectDescription { get; private set; }

        /// <summary>
        /// Проект является частным (Приватным)
        /// </summary>
        public bool IsPrivate { get; private set; }

        /// <summary>
        /// Признак того, что кеш диска находится в режиме онлайн
        /// </summary>
        public bool IsOnline => _memoryCache.IsOnline;

        /// <summary>
        /// Диск присоединен в данный момент?
        /// </summary>
        public bool IsMounted { get; private set; }

        /// <summary>
        /// Идет процедура присоединения диска?
        /// </summary>
        public bool IsMountingInProgress { get; private set; }

        /// <summary>
        /// Событие, когда проект подключен
        /// </summary>
        public event MountedEventHandler Mounted;

        /// <summary>
        /// Синхронизация с проектом начата
        /// </summary>
        public event SynchronizationStartedEventHandler SynchronizationStarted;

        /// <summary>
        /// Синхронизация с проектом прекращена
        /// </summary>
        public event Action SynchronizationStopped;

        /// <summary>
        /// Проект удален
        /// </summary>
        public event ProjectDeletedEventHandler ProjectDeleted;

        /// <summary>
        /// Найден объект с таким же названием, как у перенесенного в проект с локального диска
        /// </summary>
        public event ConflictFoundEventHandler ConflictFound;

        /// <summary>
        /// Диск отсоединился
        /// </summary>
        public Action ReallyUnmounted
        {
            // Null until Mount has created the DokanOperations.
            get
            {
                return _dokanOperations?.UnmountedEvent;
            }
            // The setter always appends to the existing handlers, even on plain assignment. It
            // drops the value when no DokanOperations exists yet.
            set
            {
                if (_dokanOperations != null) _dokanOperations.UnmountedEvent += value;
            }
        }

        /// <summary>
        /// Сменилась буква подключения диска
        /// </summary>
        public event DriveLetterChangedEventHandler DriveLetterChanged;

        /// <summary>
        /// Слушает события формирования загружаемого файла
        /// </summary>
        public event UploadProgressChangedEventHandler UploadProgressChanged;


        /// <summary>
        /// Ctr
        /// </summary>
        public DriveItem(string dbGuid,
                         string userSysId,
                         string server,
                         string login,
                         string driveLetter,
                         string projectGuid,
                         string projectDescription,
                         bool isPrivate,
                         // shared services
                         DriveItemsManager driveItemsManager,
                         DirectoryManager directoryManager,
                         AuthorizationService authorizationService,
                         FileManager fileManager,
                         ExtensionModuleCompatibilityChecker extensionModuleCompatibilityChecker,
                         RecentAuthenticationService recentAuthenticationService,
                         HttpConnectionService httpConnectionService,
                         UserDtoManager userDtoManager,
                         NotificationService notificationService,
                         RootManager rootManager,
                         ReconnectService reconnectService,
                         ExtensionsRestrictionService extensionsRestrictionService,
                         UploadProgressMiddleware uploadProgressMiddleware,
                         ConflictsManager conflictsManager,
                         IMediator mediator,
                         Logging.LoggerFactory loggerFactory
                         ) : base(loggerFactory.Create("lanneren.Drive.DriveItem"))
        {
            // The constructor only stores state; no folder, cache or drive is created until Mount.
            DbGuid = dbGuid;
            UserSysId = userSysId;
            Server = server;
            Login = login;
            DriveLetter = driveLetter;
            ProjectGuid = projectGuid;
            ProjectDescription = projectDescription;
            IsPrivate = isPrivate;

            _driveItemsManager = driveItemsManager;
            _directoryManager = directoryManager;
            _authorizationService = authorizationService;
            _fileManager = fileManager;
            _extensionModuleCompatibilityChecker = extensionModuleCompatibilityChecker;
            _recentAuthenticationService = recentAuthenticationService;
            _httpConnectionService = httpConnectionService;
            _userDtoManager = userDtoManager;
            _loggerFactory = loggerFactory;
            _notificationService = notificationService;
            _rootManager = rootManager;
            _reconnectService = reconnectService;
            _extensionsRestrictionService = extensionsRestrictionService;
            _conflictsManager = conflictsManager;
        }

        /// <summary>
        /// Выполняет монтирование виртуального диска
        /// </summary>
        public void Mount(string customer,
                          long totalSpace,
                          long freeSpace,
                          bool isArchived,
                          string cacheFolder,
                          TaskCompletionSource tcsDriveMounted = null)
        {
            // Сбрасываем завершенность задачи работы с диском.
            _tcs = new TaskCompletionSource();
            // The previous source is disposed before being replaced.
            _cts?.Dispose();
            _cts = new CancellationTokenSource();

            // Mount returns at once, and the drive lives inside this task until _tcs completes.
            // Callers that need to know when mounting has started pass tcsDriveMounted. Failures
            // other than cancellation are reported through it if it has not completed yet.
            _ = Task.Run(async () =>
            {
                try
                {
                    // Both folders must exist before the cache is built over them. CreateDirectory
                    // also creates any missing parent folders.
                    if (!Directory.Exists(cacheFolder)) Directory.CreateDirectory(cacheFolder);

                    if (!Directory.Exists(DefaultSettings.WorkFolder)) Directory.CreateDirectory(DefaultSettings.WorkFolder);

                    // Project guid without braces, used as a logger name suffix; "{1A2B}" becomes
                    // "1A2B".
                    var cs = ProjectGuid.Trim(new[] {'{', '}'});

                    // кеш диска
                    using var memoryCache = _memoryCache = new InMemoryCache(Server,
                                                     DefaultSettings.WorkFolder,
                                                     cacheFolder,
                                                     ProjectGuid
                                                     , _httpConnectionService.GetHttpClient(Server)
                                                     , _conflictsManager
                                                     , _authorizationService
                                                     , _notificationService
                                                     , _reconnectService
                                                     , _cts.Token
                                                     , _loggerFactory.CreateWithSuffix("InMemoryCache", cs)
                                                     , _loggerFactory
                                                    );


                    // Adding an event field copies its current invocation list. Only handlers
                    // attached to this DriveItem before this point are forwarded to the cache;
                    // later subscriptions never reach it, and an event with no subscribers adds
                    // nothing.
                    _memoryCache.SyncStarted += SynchronizationStarted;
                    _memoryCache.SyncCompleted += SynchronizationStopped;
                    _memoryCache.ProjectDeleted += ProjectDeleted;
                    _memoryCache.ConflictFound += ConflictFound;
                    _memoryCache.DriveLetterChanged += DriveLetterChanged;
                    _memoryCache.UploadProgressChanged += UploadProgressChanged;

                    // Project info is set before the file system starts, so the first disk queries
                    // see the given sizes and letter.
                    _memoryCache.SetProjectInfo(new ObjectDto()
                    {
                        Customer = customer,
                        DiskLetter = DriveLetter,
                        TotalSpace = totalSpace,
                        FreeSpace = freeSpace,
                        IsArchive = isArchived
                    });

                    // The Dokan object must outlive the instance built from it. The inner using
                    // block disposes the instance first.
                    using var dokan = new Dokan(logger: null);
                    {
                        _dokanOperations = new DokanOperations(_memoryCache, 
                                                               _extensionsRestrictionService, 
                                                               Server, 
                                                               ProjectDescription, 
                                                               IsPrivate,
                                                               _loggerFactory.CreateWithSuffix("DokanOperations", cs));
                        // Mounted is raised with Server and ProjectGuid when DokanOperations
                        // reports the mount. The null check covers a DriveItem with no
                        // subscribers.
                        _dokanOperations.MountedEvent += async () =>
                                                         {
                                                             if (Mounted != null)
                                                                 await Mounted(Server, ProjectGuid).ConfigureAwait(false);
                                                         };

                        var dokanBuilder = new DokanInstanceBuilder(dokan)
                                          .ConfigureOptions(options =>
                                                            {
                                                                // UserModeLock hands lock and unlock requests to the
                                                                // operations object instead of Dokan.
                                                                // EnableNetworkUnmount lets the drive be unmounted
                                                                // from Explorer.
                                                                options.Options =  DokanOptions.UserModeLock | DokanOptions.EnableNetworkUnmount;
                                                                // The letter is stored without a colon; the colon is
                                                                // added where full paths are built below.
                                                                options.MountPoint = this.DriveLetter;
                                                                // Single-threaded dispatch is a global setting
                                                                // shared by every drive.
                                                                options.SingleThread = DefaultSettings.SingleThreadMode;
                                                            });

                        // IsMounted and tcsDriveMounted are set before Build. They signal that
                        // mounting is about to start, not that the drive is already visible; the
                        // Mounted event reports that later moment.
                        IsMounted = true;

                        tcsDriveMounted?.SetResult();

                        using (var dokanInstance = dokanBuilder.Build(_dokanOperations))
                        {
                            // Tells Explorer to refresh a path. For example, letter "M" and
                            // virtual path "\Docs\a.txt" give "M:\Docs\a.txt". The handler only
                            // runs while the instance exists.
                            _memoryCache.RefreshExplorer += virtualPath => Dokan.Notify.Update(dokanInstance, DriveLetter + ":" + virtualPath);

                            // Leaving this block disposes the instance, which removes the drive.
                            await _tcs.Task.ConfigureAwait(false); // Диск отмонтирован
                        }
                    }
                }
                catch (TaskCanceledException)
                {
                    // do nothing
                }
                catch (Exception ex)
                {
                    // Passes the mount failure to the caller waiting on tcsDriveMounted.
                    tcsDriveMounted?.TrySetException(ex);

                    Error(ex, "Mount: работа диска завершилась с ошибкой");
                }
                finally
                {
                    // Resetting _tcs to null makes later Unmount calls return early and lets Mount
                    // start a new session.
                    IsMounted = false;
                    _tcs = null;
                    _cts.Dispose();
                    _cts = null;
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Отключает виртуальный диск проекта
        /// </summary>
        /// <param name="onUnmountAction">
        /// Действие, вызываемое после отключения диска
        /// </param>
        public void Unmount(Action onUnmountAction = null)
        {
            if (DefaultSettings.IsDebugEnabled) Debug("Unmount");

            // No session is running, so there is nothing to cancel or complete, and
            // onUnmountAction is not registered.
            if (_tcs == null)
                return;

            // сигнал для прекращения задачи реконнекта
            _cts?.Cancel();

            if (onUnmountAction != null)
            {
                // Both branches append, because the property setter always uses +=.
                if (ReallyUnmounted == null) ReallyUnmounted = onUnmountAction;
                else                         ReallyUnmounted += onUnmountAction;
            }

            // Переводим задачу в завершенное состояние
            Task.Run(() =>
                     {
                         // Completed from the thread pool, because continuations of a default
                         // TaskCompletionSource can run synchronously inside TrySetResult. That
                         // would run the drive teardown on the caller's thread. TrySetResult makes
                         // repeated Unmount calls harmless.
                         _tcs.TrySetResult(); // метод ожидает завершения задачи на работу фоновой таски
                     }).ConfigureAwait(false);
        }

        /// <summary>
        /// Блокирует объект для редактирования
        /// </summary>
        /// <param name="virtualPath">
        /// Виртуальный путь на проекте
        /// </param>
        public async Task<bool> LockObjectAsync(string virtualPath)
        {
            // This and every query below go straight to _memoryCache, which exists only after
            // Mount's background task has created it.
            var result = await _memoryCache.LockObjectAsync(virtualPath).ConfigureAwait(false);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(LockObjectAsync)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        /// <summary>
        /// Снимает режим редактирования с выбранного объекта
        /// </summary>
        /// <param name="virtualPath">
        /// Виртуальный путь на проекте
        /// </param>
        public async Task<bool> UnlockObjectAsync(string virtualPath)
        {
            var result = await _memoryCache.UnlockObjectAsync(virtualPath).ConfigureAwait(false);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(UnlockObjectAsync)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public async Task CreateLink(string virtualPath)
        {
            if (DefaultSettings.IsDebugEnabled) Debug("CreateLink: virtualPath=" + virtualPath);

            await _memoryCache.CreateLink(virtualPath).ConfigureAwait(false);
        }

        /// <summary>
        /// Запрос отмены редактирования объекта на сервере сервиса
        /// </summary>
        /// <param name="virtualPath">
        /// Windows путь к файлу на проекте
        /// </param>
        /// <returns>
        /// True - если объект был заблокирован и теперь разаблокирован
        /// </returns>
        public async Task<bool> CancelEditRequest(string virtualPath)
        {
            var result = await _memoryCache.CancelEditRequest(virtualPath).ConfigureAwait(false);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(CancelEditRequest)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        /// <summary>
        /// Признак того, что объект кем - либо заблокирован
        /// </summary>
        /// <param name="virtualPath">
        /// Виртуальный путь на проекте
        /// </param>
        /// <returns></returns>
        public bool IsObjectLocked(string virtualPath)
        {
            // Backed by the cache's IsObjectBeingEdited; the cache's IsObjectLocked backs
            // IsObjectLockedByAnotherUser below instead.
            var result = _memoryCache.IsObjectBeingEdited(virtualPath);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsObjectLocked)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        /// <summary>
        /// Признак того, что объект заблокирован другим пользователем
        /// </summary>
        /// <param name="virtualPath">
        /// Виртуальный путь на проекте
        /// </param>
        /// <returns></returns>
        public bool IsObjectLockedByAnotherUser(string virtualPath)
        {
            // Backed by the cache's IsObjectLocked, not by IsObjectBeingEdited.
            var result = _memoryCache.IsObjectLocked(virtualPath);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsObjectLockedByAnotherUser)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        /// <summary>
        /// Проверяет доступность файла на чтение
        /// </summary>
        /// <param name="virtualPath">
        /// Виртуальный путь к файлу на проекте
        /// </param>
        /// <returns>
        /// true - если данные файла недоступны для чтения
        /// </returns>
        public bool IsFileUnavailable(string virtualPath)
        {
            var result = _memoryCache.IsFileUnavailable(virtualPath);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsFileUnavailable)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        /// <summary>
        /// Проверяет загружается ли файл в данный момент
        /// </summary>
        /// <param name="virtualPath">
        /// Виртуальный путь к файлу на проекте
        /// </param>
        /// <returns>
        /// true - если файл загружается
        /// </returns>
        public bool IsFileDownloading(string virtualPath)
        {
            var result = _memoryCache.IsFileDownloading(virtualPath);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsFileDownloading)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        /// <summary>
        /// Проверяет имя объекта на соответствие конфликтному имени
        /// </summary>
        /// <param name="virtualPath">
        /// Виртуальный путь к объекту
        /// </param>
        /// <returns>
        /// true - если имя объекта найдено в конфликтном - последующие команды не дадут результата
        /// </returns>
        public bool IsObjectInConflict(string virtualPath)
        {
            var result = _memoryCache.IsObjectInConflict(virtualPath);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsObjectInConflict)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public async Task<bool> IsSubscribedOnFileChanges(string virtualPath)
        {
            var result = await _memoryCache.IsSubscribedOnFileChanges(virtualPath).ConfigureAwait(false);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsSubscribedOnFileChanges)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        /// <summary>
        /// Возвращает пользовательское описание редактирования объекта
        /// </summary>
        /// <param name="virtualPath">
        /// Виртуальный путь к объекту на проекте
        /// </param>
        /// <returns>
        /// Пользовательское описание редактирования объекта
        /// </returns>
        public string GetLockUserDescription(string virtualPath)
        {
            var result = _memoryCache.GetLockUserDescription(virtualPath);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetLockUserDescription)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public async Task<string> GetAttributes(string virtualPath)
        {
            var result = await _memoryCache.GetAttributes(virtualPath).ConfigureAwait(false);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetAttributes)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public string GetLockedUserOrIsDirectory(string virtualPath)
        {
            var result = _memoryCache.GetLockedUserOrIsDirectory(virtualPath);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetLockedUserOrIsDirectory)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public async Task<string> GetVersions(string virtualPath)
        {
            var result = await _memoryCache.GetVersions(virtualPath).ConfigureAwait(false);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetVersions)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public async Task<int> RestoreVersion(string virtualPath, string versionGuid)
        {
            var result = await _memoryCache.RestoreVersion(virtualPath, versionGuid).ConfigureAwait(false);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(RestoreVersion)}: virtualPath={virtualPath}, versionGuid={versionGuid} - returns {result}");

            return result;
        }

        public async Task Subscribe(string virtualPath)
        {
            if (DefaultSettings.IsDebugEnabled) Debug("Subscribe: virtualPath=" + virtualPath);

            await _memoryCache.Subscribe(virtualPath).ConfigureAwait(false);
        }

        public async Task Unsubscribe(string virtualPath)
        {
            if (DefaultSettings.IsDebugEnabled) Debug("Unsubscribe: virtualPath=" + virtualPath);

            await _memoryCache.Unsubscribe(virtualPath).ConfigureAwait(false);
        }

        public async Task Restore(string virtualPath)
        {
            if (DefaultSettings.IsDebugEnabled) Debug("Restore: virtualPath=" + virtualPath);

            await _memoryCache.Restore(virtualPath).ConfigureAwait(false);
        }

        /// <summary>
        /// Проверяет наличие файла или каталога в текущем каталоге
        /// </summary>
        /// <param name="virtualPath">
        /// Windows-путь к объекту
        /// </param>
        /// <returns>
        /// True - если файл или каталог есть в текущем каталоге
        /// </returns>
        public bool IsObjectExistsInCurrentFolder(string virtualPath)
        {
            // The given path is checked in the cache as a whole; no parent folder is derived here.
            var result = _memoryCache.Exists(virtualPath);
            
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsObjectExistsInCurrentFolder)}: virtualPath={virtualPath} - returns {result}");
            
            return result;
        }

        /// <summary>
        /// Возвращает внутренний путь к объекту в виртуальной структуре кеша диска
        /// </summary>
        /// <param name="explorerPath">
        /// Windows-путь к объекту - от буквы диска
        /// </param>
        /// <returns>
        /// Внутренний путь к объекту в виртуальной структуре кеша диска
        /// </returns>
        public string GetVirtualPathByExplorerPath(string explorerPath)
        {
            var result = _memoryCache.GetVirtualPathByExplorerPath(explorerPath);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetVirtualPathByExplorerPath)}: explorerPath={explorerPath} - returns {result}");

            return result;
        }

        /// <summary>
        /// Возвращает внутренний путь к объекту в виртуальной структуре кеша диска
        /// </summary>
        /// <param name="guid">
        /// внутренний guid объекта в кеше
        /// </param>
        /// <returns>
        /// Внутренний путь к объекту в виртуальной структуре кеша диска
        /// </returns>
        public string GetVirtualPathByGuid(string guid)
        {
            var result = _memoryCache.GetVirtualPathByGuid(guid);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetVirtualPathByGuid)}: guid={guid} - returns {result}");

            return result;
        }


        public string GetGuidByVirtualPath(string virtualPath)
        {
            var result = _memoryCache.GetGuid(virtualPath);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(GetGuidByVirtualPath)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public void NeedToCheckExtensionModuleCompatibility()
        {
            if (DefaultSettings.IsDebugEnabled) Debug("NeedToCheckExtensionModuleCompatibility");

            _memoryCache.NeedToCheckExtensionModuleCompatibility();
        }

        /// <summary>
        /// Возвращает общий и свободный размер диска проекта
        /// </summary>
        /// <returns>
        /// Строка, содержащая общий и свободный размер диска проекта, разделенные точкой с запятой
        /// </returns>
        public string GetFreeSpaceAndTotalSize()
        {
            // The cache returns free space first, but the result puts total first: total 100 and
            // free 40 give "100;40".
            _memoryCache.GetDiskFreeSpace(out var freeSpace, out var totalSpace);

            var result = $"{totalSpace};{freeSpace}";

            if (DefaultSettings.IsDebugEnabled) Debug("GetFreeSpaceAndTotalSize: returns " + result);

            return result;
        }

        public bool IsFileUploading(string virtualPath)
        {
            var result = _memoryCache.IsFileUploading(virtualPath);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsFileUploading)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public void UpdateAccessToken()
        {
        }


        
        public void DownloadFile(string virtualPath)
        {
            if (DefaultSettings.IsDebugEnabled) Debug("DownloadFile: virtualPath=" + virtualPath);

            // Passed through InMemoryCache.TrimDriveLetter before any lookup. The trimmed path is
            // used both for the explorer path and for the download.
            virtualPath = InMemoryCache.TrimDriveLetter(virtualPath);

            var explorerPath = _memoryCache.GetExplorerPath(virtualPath);

            _memoryCache.DownloadFile(virtualPath, explorerPath, FileMode.Open);
        }


        public string GetExplorerPath(string virtualPath)
        {
            // Same trimming as in DownloadFile; the debug log shows the trimmed path, not the one
            // passed in.
            virtualPath = InMemoryCache.TrimDriveLetter(virtualPath);

            var result = _memoryCache.GetExplorerPath(virtualPath);

            if (DefaultSettings.IsDebugEnabled) Debug("GetExplorerPath: virtualPath=" + virtualPath + " - returns " + result);

            return result;
        }


        public bool HasObjectWithExplorerPathGuid(string explorerPathGuid)
        {
            var result = _memoryCache.HasObjectWithExplorerPathGuid(explorerPathGuid);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(HasObjectWithExplorerPathGuid)}: explorerPathGuid={explorerPathGuid} - returns {result}");

            return result;
        }


        public bool IsObjectModified(string explorerPathGuid)
        {
            var result = _memoryCache.IsObjectModified(explorerPathGuid);

            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsObjectModified)}: explorerPathGuid={explorerPathGuid} - returns {result}");

            return result;
        }
    }
}
