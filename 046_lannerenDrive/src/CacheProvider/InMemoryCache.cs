/*
 * Presents a remote project's folders and files as a Dokan drive by keeping an in-memory view of
 * server objects, backed by a SQLite store and by plain files in a work folder. Lookups go first
 * to _cache (virtual path to element) and _tree (folder to child paths), fall back to
 * SqliteDatabaseCache when offline, and reach the server through blocking HTTP calls that all
 * share one two-attempt retry loop. FindFiles and FindFilesWithPattern refill both maps when a
 * folder's stamp in _lastDataRequestTickCount is five seconds old or more. Local edits sit in
 * SQLite as not-synced rows until SynchronizeAsync (timer), InitialSync (per file) or a
 * reconnection uploads them, and any clashes go to ConflictsManager. Paths under \Корзина are
 * rewritten to \Документы проекта and filtered to deleted items, and \Согласования is built as a
 * renamed copy of the \Ссылки entry.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;

using DokanNet;
using FileAccess = System.IO.FileAccess;

using lanneren.Drive.Core.Helpers;
using lanneren.Drive.CustomHttp;
using lanneren.Drive.DataTransferObjects;
using lanneren.Drive.Logging;
using lanneren.Drive.VirtualFileSystem;

using Newtonsoft.Json;

namespace lanneren.Drive.CacheProvider
{
    public class InMemoryCache : Loggable, IDisposable
    {
        /// <summary>
        /// Интервал обновления списка файлов и папок для FindFiles, 5 секунд
        /// </summary>
        public const int _cacheExpirationTimeMilliseconds = 5000;

        /// <summary>
        /// Buffer size in bytes (4,096,000, a little under 4 MiB). It is passed to File.Create,
        /// FileStream, Stream.CopyTo and StreamContent, so downloads and uploads move data in
        /// chunks of this size.
        /// </summary>
        private const int _buffer = 4096000;
        /// <summary>
        /// This is the total number of attempts per server call, not the number of extra retries.
        /// Every loop in the class counts tries up and stops once tries equals 2, so a call gives
        /// up after its second swallowed exception.
        /// </summary>
        public const int _retryCount = 2;
        /// <summary>
        /// This limit is compared against a counter that the constructor's prefetch loop increases
        /// once per dequeued folder, not once per depth level. The effect is described at that
        /// loop.
        /// </summary>
        private const int _onStartFindFilesLevel = 2; // С этим уровнем грузится дерево проекта, проверено для проекта с 4а тысячами файлов, обновление происходит быстро

        private readonly string _workfolder;
        private readonly string _server;
        private readonly string _projectGuid;
        private readonly CustomHttpClient _httpClient;
        private readonly CancellationToken _ct;
        private readonly SynchronizationService _synchronizationService;
        private readonly InitialSyncService _initialSyncService;
        private readonly SqliteDatabaseCache _sqliteCache;
        private readonly ConflictsManager _conflictsManager;
        private readonly AuthorizationService _authorizationService;
        private readonly ReconnectService _reconnectService;
        private readonly NotificationService _notificationService;

        /// <summary>
        /// Only the offline branches of FindFiles and FindFilesWithPattern read this list and add
        /// to it. An entry here is trusted only while _tree still holds the same path, so dropping
        /// a folder's tree entry makes SQLite be read for it again.
        /// </summary>
        private readonly List<string> _childrenRead; // Список путей для которых уже прочитали детей, нужен для того чтобы не вычитывать детей из БД много раз
        /// <summary>
        /// Guarded by lock(_downloading). DownloadFile adds a path before its request and removes
        /// it afterwards, and IsFileDownloading reports whether a path is in the list.
        /// </summary>
        private readonly List<string> _downloading; // Какие файлы @file_path сейчас скачиваем
        /// <summary>
        /// Holds paths deleted or replaced while offline. GetExplorerPath, Exists and IsDirectory
        /// treat these paths as absent while offline, and the offline listing branches leave them
        /// out of results. The temp-to-real branch of Move is the only place that removes an entry.
        /// </summary>
        private readonly List<string> _temporaryDeleted;
        private readonly List<string> _childrenRequested;

        /// <summary>
        /// Keys are virtual paths that begin with the directory separator, with recycle-bin paths
        /// already rewritten. Values are updated in place by AddToMemoryCacheOrUpdate, so a
        /// reference taken from here reflects later refreshes.
        /// </summary>
        private readonly ConcurrentDictionary<string, FileSystemElement> _cache; // Пары из виртуального пути и элемента файловой системы
        /// <summary>
        /// Maps a folder's virtual path to the full virtual paths of its children. It is a plain
        /// Dictionary, so every access takes lock(_tree). AddToChildrenOrUpdate clears and refills
        /// the lists in place.
        /// </summary>
        private readonly Dictionary<string, List<string>> _tree; // list of virtual pathes inside folder

        /// <summary>
        /// Если сравнение с текущей датой меньше устанавливаемого интервала, то данные из кэша являются актуальными
        /// </summary>
        private readonly ConcurrentDictionary<string, int> _lastDataRequestTickCount;
        /// <summary>
        /// Paths whose download failed on both tries. DownloadFile adds them and IsFileUnavailable
        /// reads them; no method in this class removes them.
        /// </summary>
        private readonly List<string> _unavailableFiles;
        /// <summary>
        /// Paths that have an upload in progress. SynchronizeAsync, InitialSync1 and
        /// UploadFileAsync add a path before posting and remove it again before returning normally,
        /// and IsFileUploading reads the list.
        /// </summary>
        private readonly List<string> _uploadingFiles;

        /// <summary>
        /// Guids that the server reports as subscribed. IsSubscribedOnFileChanges fetches them
        /// again at most every five seconds, or whenever the list is empty, and reads them under
        /// lock(_subscribes).
        /// </summary>
        private List<string> _subscribes;
        /// <summary>
        /// The default of zero means the list was never fetched, and IsTimeToUpdateSubscribes
        /// treats zero as stale.
        /// </summary>
        private int _lastSubscribesRequestTickCount;

        /// <summary>
        /// Memo of guid to handle strings, filled by GetHandle. A successful lookup stays here for
        /// the life of the instance.
        /// </summary>
        private ConcurrentDictionary<string, string> _handles;

        /// <summary>
        /// Атрибуты для объекта (folder_path)
        /// </summary>
        private readonly ConcurrentDictionary<string, List<AttributeDto>> _attributes;

        /// <summary>
        /// Если сравнение с текущей датой меньше устанавливаемого интервала, то данные из кэша являются актуальными
        /// </summary>
        private readonly ConcurrentDictionary<string, int> _lastAttributesRequestTickCount;

        /// <summary>
        /// Версии объекта (folder_path)
        /// </summary>
        private readonly ConcurrentDictionary<string, List<VersionDto>> _versions;

        /// <summary>
        /// Если сравнение с текущей датой меньше устанавливаемого интервала, то данные из кэша являются актуальными
        /// </summary>
        private readonly ConcurrentDictionary<string, int> _lastVersionsRequestTickCount;

        /// <summary>
        /// Disk figures and the drive letter are copied from the project object by SetProjectInfo.
        /// While offline, GetDiskFreeSpace reloads them from SQLite when either figure is zero.
        /// </summary>
        private long _totalSpace;
        private long _freeSpace;
        private string _diskLetter;
        /// <summary>
        /// When set, Convert marks every entry read-only, and SynchronizeAsync, InitialSync,
        /// SyncAfterReconnect and the sync trigger in SetLastWriteTime all do nothing.
        /// </summary>
        private bool _isArchived;

        /// <summary>
        /// ReconnectService owns the connection state and it is read fresh on each access, so two
        /// checks inside one method can give different answers.
        /// </summary>
        public bool IsOnline => _reconnectService.IsOnline(_server);
        public bool IsArchived => _isArchived;

        /// <summary>
        /// SyncStarted carries either a status text or a drive path. Like the other events, its
        /// handlers run synchronously on the thread that raises it.
        /// </summary>
        public event SynchronizationStartedEventHandler SyncStarted;
        public event Action SyncCompleted;
        public event ProjectDeletedEventHandler ProjectDeleted;
        public event ConflictFoundEventHandler ConflictFound;
        public event DriveLetterChangedEventHandler DriveLetterChanged;
        /// <summary>
        /// Handlers receive the drive-letter path, the server and a percentage. The class sends -1
        /// when a transfer starts and 100 when it ends.
        /// </summary>
        public event UploadProgressChangedEventHandler UploadProgressChanged;
        public event RefreshExplorerHandler RefreshExplorer;

        /// <summary>
        /// Wires the periodic sync, the per-file initial sync and the reconnection handler, and
        /// opens the SQLite store. When online at construction, it also starts two background tasks
        /// without awaiting them: uploads of files never initially synced, and a prefetch of the
        /// top-level listings.
        /// </summary>
        public InMemoryCache(string server, string workfolder, string cacheFolder, string projectGuid, CustomHttpClient httpClient, ConflictsManager conflictsManager, AuthorizationService authorizationService, NotificationService notificationService, ReconnectService reconnectService, CancellationToken ct, Microsoft.Extensions.Logging.ILogger logger, LoggerFactory loggerFactory) : base(logger)
        {
            _workfolder = workfolder;
            _server = server;
            _projectGuid = projectGuid;
            _httpClient = httpClient;
            _conflictsManager = conflictsManager;
            _authorizationService = authorizationService;
            _notificationService = notificationService;
            _reconnectService = reconnectService;
            _ct = ct;

            // Only the logger suffixes below get the guid without braces. _projectGuid was
            // assigned before this trim and keeps any braces, and that value is the one used in
            // URIs and in SQLite.
            projectGuid = projectGuid.Trim(new char[] { '{', '}' });

            _synchronizationService = new SynchronizationService(loggerFactory.CreateWithSuffix("SynchronizationService", projectGuid));
            // The synchronization service raises Elapsed on its own schedule, and SynchronizeAsync
            // runs as an async void handler of that event.
            _synchronizationService.Elapsed += SynchronizeAsync;

            _initialSyncService = new InitialSyncService(loggerFactory.CreateWithSuffix("InitialSyncService", projectGuid));
            // The initial sync service calls InitialSync with a virtual path; SetLastWriteTime is
            // the caller here that asks it to sync a path.
            _initialSyncService.OnInitialSync += InitialSync;

            _sqliteCache = new SqliteDatabaseCache(_workfolder, cacheFolder, _projectGuid, loggerFactory.CreateWithSuffix("SqliteDatabaseCache", projectGuid));

            _cache = new ConcurrentDictionary<string, FileSystemElement>();
            _tree = new Dictionary<string, List<string>>();

            _lastDataRequestTickCount = new ConcurrentDictionary<string, int>();

            _childrenRead = new List<string>();
            _downloading = new List<string>();
            _temporaryDeleted = new List<string>();
            _childrenRequested = new List<string>();

            _unavailableFiles = new List<string>();
            _uploadingFiles = new List<string>();

            _subscribes = new List<string>();

            _handles = new ConcurrentDictionary<string, string>();

            _attributes = new ConcurrentDictionary<string, List<AttributeDto>>();
            _lastAttributesRequestTickCount = new ConcurrentDictionary<string, int>();

            _versions = new ConcurrentDictionary<string, List<VersionDto>>();
            _lastVersionsRequestTickCount = new ConcurrentDictionary<string, int>();

            // Reconnection starts SyncAfterReconnect, and Dispose detaches this handler again.
            _reconnectService.ServerConnectionRestored += SyncAfterReconnect;

            if (IsOnline)
            {
                // The returned task is discarded, so the constructor neither waits for these
                // uploads nor sees their failures.
                Task.Run(async () => { await SynchronizeNotInitialSynced().ConfigureAwait(false); }, _ct).ConfigureAwait(false);

                // Заранее получаем список папок верхних уровней, чтобы папки отображались быстрее.
                Task.Run(() =>
                {
                    // currentLevel counts dequeued folders rather than depth. The root is dequeued
                    // first, at level 1, and enqueues its subfolders. Every later dequeue reaches
                    // level 2 or higher, is listed by FindFiles to fill _cache and _tree, and then
                    // continues without enqueuing anything. With root subfolders A and B, exactly
                    // three FindFiles calls run: \, \A and \B.
                    var currentLevel = 0;
                    var queue = new Queue<string>();
                    queue.Enqueue($"{Path.DirectorySeparatorChar}");

                    while (queue.Count > 0)
                    {
                        currentLevel++;

                        var currentVirtualPath = queue.Dequeue();
                        var children = FindFiles(currentVirtualPath);
                        // The \Корзина folder is listed but never expanded. After the root, the
                        // level check alone already stops all further expansion.
                        if (currentLevel >= _onStartFindFilesLevel || currentVirtualPath == $"{Path.DirectorySeparatorChar}Корзина")
                            continue;

                        foreach (var child in children)
                        {
                            // Only folders are queued, because files have no listing to prefetch.
                            if (!child.Attributes.HasFlag(FileAttributes.Directory))
                                continue;

                            // The root path is a single separator, so child names are appended to
                            // it directly; other folders go through Path.Combine.
                            if (currentVirtualPath.Length == 1)
                                queue.Enqueue(currentVirtualPath + child.FileName);
                            else
                                queue.Enqueue(Path.Combine(currentVirtualPath, child.FileName));
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Debug and DebugHttp write only when DefaultSettings.IsDebugEnabled is true. Warn, Info
        /// and Trace always forward to the base logger.
        /// </summary>
        private void Debug(string text)
        {
            if (DefaultSettings.IsDebugEnabled)
                base.Debug(text);
        }

        private void Warn(string text)
        {
            base.Warn(text);
        }

        private void Info(string text)
        {
            base.Info(text);
        }

        private void Trace(string text)
        {
            base.Trace(text);
        }

        private void DebugHttp(string text)
        {
            if (DefaultSettings.IsDebugEnabled)
                base.Debug(text);
        }

        /// <summary>
        /// Получить GUID для файла/папки
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        /// <returns></returns>
        public string GetGuid(string virtualPath)
        {
            // Resolves a guid in three steps: the root maps to _projectGuid, then the cached
            // element's guid is used, then, only when online, a server lookup is made. Offline
            // misses, cancellation and two failed tries all return null. Callers treat null or
            // empty as "not found".
            if (virtualPath == $"{Path.DirectorySeparatorChar}")
                return _projectGuid;

            // Recycle-bin paths share guids with their \Документы проекта counterparts, so the
            // lookup uses the rewritten path.
            var isFromRecycleBin = IsFromRecycleBin(virtualPath);
            if (isFromRecycleBin)
                virtualPath = ReplaceRecycleBinToProjectDocuments(virtualPath);

            string guid = null;

            if (_cache.TryGetValue(virtualPath, out var outElement))
                guid = outElement.Guid;

            if (string.IsNullOrEmpty(guid) && IsOnline)
            {
                var tries = 0;
                var triesExhausted = false;

                // The query holds the escaped rewritten path and the project guid. The response
                // body is taken as the guid string without any parsing.
                var uri = _server + "/api/nanodisk/vm/v1/helper/guid?virtualpath=" + virtualPath.Escape() + "&projectguid=" + _projectGuid;
                while (!triesExhausted && !_ct.IsCancellationRequested)
                {
                    DebugHttp("GetGuid: uri=" + uri);
                    try
                    {
                        // Blocks the calling thread on the async request. Any exception counts as
                        // one failed try and is swallowed.
                        guid = _httpClient.GetStringAsync(uri, false, _ct).ConfigureAwait(false).GetAwaiter().GetResult();
                        break;
                    }
                    catch (Exception)
                    {
                    }
                    // This is the retry pattern used throughout the class. After a first failure,
                    // tries goes from 0 to 1 and the loop runs again; after a second failure,
                    // tries equals _retryCount (2) and triesExhausted ends the loop. A success
                    // breaks out with triesExhausted still false, and that flag is how the code
                    // below tells the two outcomes apart.
                    ++tries;
                    triesExhausted = tries == _retryCount;
                }
                if (_ct.IsCancellationRequested)
                    return null;

                if (triesExhausted)
                {
                    Warn("GetGuid: virtualPath=" + virtualPath + " - tries exhausted, returns null");
                    return null;
                }
            }

            Debug("GetGuid: virtualPath=" + virtualPath + " - returns " + guid);

            return guid;
        }

        /// <summary>
        /// Удалить файл/папку
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        public void Delete(string virtualPath) // DeleteFile and DeleteDirectory idientical, because of we don't know the element type (file or folder) in dokan
        {
            // Temp-named files exist only locally and have an empty guid. They are removed from
            // memory and from SQLite, including not-synced rows (the true argument), with no
            // server call.
            if (FileManager.IsTempFile(Path.GetFileName(virtualPath)))
            {
                _cache.TryRemove(virtualPath, out _);
                _sqliteCache.Delete(virtualPath, true);

                Debug("Delete: virtualPath=" + virtualPath);

                return;
            }

            if (IsOnline)
            {
                // Without a guid nothing is changed, locally or on the server, and the call
                // returns without logging.
                var guidToDelete = GetGuid(virtualPath);
                if (string.IsNullOrEmpty(guidToDelete))
                {
                    return;
                }

                // The element is marked deleted in memory before the server answers. Listings then
                // hide it right away and the \Корзина view shows it.
                if (_cache.TryGetValue(virtualPath, out var outElement))
                    outElement.IsDeleted = true;
                
                // The SQLite row is dropped in the background. The false argument is the
                // deleteNotSynchronized flag named by DeleteFromSqliteCache.
                Task.Run(() =>
                {
                    _sqliteCache.Delete(virtualPath, false);
                }).ConfigureAwait(false);

                // The folder or document endpoint is picked from the cached type. A path not in
                // the cache counts as a file, because IsDirectory returns false for it.
                var uri = IsDirectory(virtualPath) ? _server + "/api/lanneren/data/v1/folders/" + guidToDelete : _server + "/api/lanneren/data/v1/documents/" + guidToDelete;

                var tries = 0;
                var triesExhausted = false;

                while (!triesExhausted && !_ct.IsCancellationRequested)
                {
                    DebugHttp("Delete: uri=" + uri);
                    try
                    {
                        using (var response = _httpClient.DeleteAsync(uri, false, _ct).ConfigureAwait(false).GetAwaiter().GetResult())
                        {
                            // A non-success status does not throw, so the loop falls through and
                            // uses up a try, the same as a thrown error.
                            if (response.IsSuccessStatusCode)
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    ++tries;
                    triesExhausted = tries == _retryCount;
                }
                if (_ct.IsCancellationRequested)
                    return;

                // AddToMemoryCacheOrUpdate copies IsDeleted from server data onto the same
                // instance, so a refresh during the request could clear the early mark; it is set
                // again after success. If both tries fail, the early mark stays and nothing is
                // logged.
                if (!triesExhausted)
                {
                    if (_cache.TryGetValue(virtualPath, out var e))
                        e.IsDeleted = true;

                    Debug("Delete: virtualPath=" + virtualPath);
                }
            }
            else
            {
                // While offline, a delete is only recorded in _temporaryDeleted, which hides the
                // path from the offline lookups. No server request is made here.
                lock (_temporaryDeleted)
                {
                    if (!_temporaryDeleted.Contains(virtualPath))
                        _temporaryDeleted.Add(virtualPath);
                }
            }
        }

        /// <summary>
        /// Заменить виртуальный путь (/69-000017bd.xps) на путь в мостовой папке диска (рабочая папка кэша\69-000017bd.xps)
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        /// <returns></returns>
        public string GetExplorerPath(string virtualPath)
        {
            // Returns the work-folder file that backs a virtual path. It returns null when the
            // element is unknown or hidden by the visibility rule, and, while offline, for paths
            // deleted earlier in this session.
            if (!IsOnline)
            {
                lock (_temporaryDeleted)
                {
                    if (_temporaryDeleted.Contains(virtualPath))
                        return null;
                }
            }

            var isFromRecycleBin = IsFromRecycleBin(virtualPath);

            var deletedVirtualPath = virtualPath;

            if (isFromRecycleBin)
                virtualPath = ReplaceRecycleBinToProjectDocuments(virtualPath);

            string explorerPath = null;
            if (_cache.TryGetValue(virtualPath, out var element))
            {
                // This visibility rule is shared with Exists and the listings. In the recycle-bin
                // view an entry shows if it is deleted or holds deleted items. Elsewhere it shows
                // if it is not deleted, or if its path is under \Ссылки or \Согласования, where
                // deleted items stay visible.
                if (isFromRecycleBin)
                {
                    if ((element.IsDeleted || element.HasDeletedElements))
                        explorerPath = element.ExplorerPath;
                }
                else
                {
                    if ((!element.IsDeleted || IsFromLink(virtualPath)) || IsFromAgreements(virtualPath))
                        explorerPath = element.ExplorerPath;
                }
            }

            // SQLite is used only while offline, and a hit is copied into _cache so later calls
            // stay in memory. Online, a cache miss returns null until a listing fills the cache.
            if (string.IsNullOrEmpty(explorerPath) && !IsOnline)
            {
                var sqliteElement = _sqliteCache.Get(virtualPath, IsFromRecycleBin(virtualPath));
                if (sqliteElement != null)
                {
                    AddToMemoryCacheOrUpdate(virtualPath, sqliteElement);

                    if (isFromRecycleBin)
                    {
                        if ((sqliteElement.IsDeleted || sqliteElement.HasDeletedElements))
                            explorerPath = sqliteElement.ExplorerPath;
                    }
                    else
                    {
                        if ((!sqliteElement.IsDeleted || IsFromLink(virtualPath)) || IsFromAgreements(virtualPath))
                            explorerPath = sqliteElement.ExplorerPath;
                    }
                }
            }

            // The log shows the path as the caller passed it, before any recycle-bin rewrite.
            Debug("GetExplorerPath: virtualPath=" + deletedVirtualPath + " - returns " + explorerPath);

            return explorerPath;
        }

        /// <summary>
        /// Проверить существует ли файл или папка на сервере
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        /// <returns></returns>
        public bool Exists(string virtualPath)
        {
            // Drops a two-character drive prefix such as "X:" when the path starts with the
            // current disk letter. _diskLetter must already be set by SetProjectInfo or
            // GetDiskFreeSpace, because StartsWith does not accept null.
            if (virtualPath.StartsWith(_diskLetter))
                virtualPath = virtualPath.Substring(2);

            if (!IsOnline)
            {
                lock (_temporaryDeleted)
                {
                    if (_temporaryDeleted.Contains(virtualPath))
                        return false;
                }
            }

            // The two built-in root folders always exist, even before any listing has put them in
            // the cache.
            if (virtualPath == $@"\Корзина" || virtualPath == $@"\Согласования")
                return true;

            var isFromRecycleBin = IsFromRecycleBin(virtualPath);

            var deletedVirtualPath = virtualPath;

            if (isFromRecycleBin)
                virtualPath = ReplaceRecycleBinToProjectDocuments(virtualPath);

            var exists = false;

            // Uses the same visibility rule as GetExplorerPath. Online, a path that no listing has
            // cached yet reports false.
            if (_cache.TryGetValue(virtualPath, out var element))
            {
                if (isFromRecycleBin)
                    exists = (element.IsDeleted || element.HasDeletedElements);
                else
                    exists = (!element.IsDeleted || IsFromLink(virtualPath)) || IsFromAgreements(virtualPath);
            }
            else if (!IsOnline)
            {
                var sqliteElement = _sqliteCache.Get(virtualPath, isFromRecycleBin);
                if (sqliteElement is not null)
                {
                    AddToMemoryCacheOrUpdate(virtualPath, sqliteElement);

                    if (isFromRecycleBin)
                        exists = (sqliteElement.IsDeleted || sqliteElement.HasDeletedElements);
                    else
                        exists = (!sqliteElement.IsDeleted || IsFromLink(virtualPath)) || IsFromAgreements(virtualPath);
                }
            }

            Debug($"{nameof(Exists)}: virtualPath={deletedVirtualPath} - returns {exists}");

            return exists;
        }

        /// <summary>
        /// Проверить, является ли объект папкой
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        /// <returns></returns>
        public bool IsDirectory(string virtualPath)
        {
            // Answers from the cache only. Unknown paths, and paths deleted while offline, report
            // false; Delete relies on this when it chooses the document endpoint.
            if (!IsOnline)
            {
                lock (_temporaryDeleted)
                {
                    if (_temporaryDeleted.Contains(virtualPath))
                        return false;
                }
            }

            var isFromRecycleBin = IsFromRecycleBin(virtualPath);

            var deletedVirtualPath = virtualPath;

            if (isFromRecycleBin)
                virtualPath = ReplaceRecycleBinToProjectDocuments(virtualPath);

            bool result = false;

            if (_cache.TryGetValue(virtualPath, out var outElement))
                result = outElement.Type == FileSystemElementType.Directory;

            Debug($"{nameof(IsDirectory)}: virtualPath={deletedVirtualPath} - returns {result}");

            return result;
        }

        /// <summary>
        /// Обновить данные, если время на обновление прошло указанное время или вернуть список файловов
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        /// <returns></returns>
        public List<FileInformation> FindFiles(string virtualPath)
        {
            // Lists a folder for Dokan. Cached children are served while the folder's stamp is
            // under five seconds old. Otherwise, or when nothing is cached, online mode fetches
            // the folder from the server and merges local not-synced rows, and offline mode reads
            // SQLite once per folder. Returns null when the guid cannot be found, on cancellation,
            // or when both tries fail.
            List<FileInformation> result = null;

            var isFromRecycleBin = IsFromRecycleBin(virtualPath);

            if (isFromRecycleBin)
                virtualPath = ReplaceRecycleBinToProjectDocuments(virtualPath);

            // Evaluated before the stamp is changed below, so this call decides on the stamp as it
            // was on entry.
            var isTimeToUpdate = IsTimeToUpdate(virtualPath, Environment.TickCount);

            var elements = new List<FileSystemElement>();
            List<string> pathsToDelete = null;

            // Collects the cached children. Those with a guid came from the server and go into
            // pathsToDelete, to be dropped and replaced by the fresh listing. Guid-less temp files
            // are kept, because the server never returns them.
            lock (_tree)
            {
                if (_tree.TryGetValue(virtualPath, out var children))
                {
                    foreach (var child in children)
                    {
                        if (_cache.TryGetValue(child, out var element))
                        {
                            elements.Add(element);

                            if (!string.IsNullOrEmpty(element.Guid)) // Иначе это файл, который мы не обновляем
                            {
                                if (pathsToDelete == null)
                                    pathsToDelete = new List<string>();

                                pathsToDelete.Add(child);
                            }
                        }
                    }
                }
            }

            // Age alone never refreshes the root: it is read again only when it has no cached
            // children. Any other folder is refreshed when it is stale or has no cached children.
            if (elements.Count == 0 || (isTimeToUpdate && virtualPath != $@"{Path.DirectorySeparatorChar}"))
            {
                // Stamping int.MaxValue before the request makes other callers treat this folder
                // as fresh, so they serve the cached children instead of sending the same request
                // again. With Environment.TickCount at 100000, 100000 - int.MaxValue gives
                // -2147383647, which is below the 5000 ms limit. A real stamp is written once the
                // listing is built or fails, or right below when the guid cannot be found.
                SetLastDataRequestTickCount(virtualPath, int.MaxValue);

                if (IsOnline)
                {
                    var guid = GetGuid(virtualPath);
                    if (string.IsNullOrEmpty(guid))
                    {
                        // A real stamp here keeps the int.MaxValue marker from leaving the folder
                        // looking fresh for good.
                        SetLastDataRequestTickCount(virtualPath, Environment.TickCount);
                        Warn("FindFiles: virtualPath=" + virtualPath + " - guid is null, returns null");

                        return null;
                    }

                    List<ObjectDto> children = null;
                    var tries = 0;
                    var triesExhausted = false;

                    var isAgreements = IsAgreements(virtualPath);
                    // isagreements is true only for \Согласования itself. When that entry was
                    // cached from the root listing, its guid is the one copied from \Ссылки (see
                    // AddAgreements), so the same server object is requested with a different
                    // flag.
                    var uri = $"{_server}/api/nanodisk/data/v1/objects?guid={guid}&computer=" + MachineHelper.FQDN.Escape() + $"&isagreements={isAgreements}";
                    while (!triesExhausted && !_ct.IsCancellationRequested)
                    {
                        DebugHttp("FindFiles: uri=" + uri);
                        try
                        {
                            children = _httpClient.GetAsync<List<ObjectDto>>(uri, false, _ct).ConfigureAwait(false).GetAwaiter().GetResult();
                            break;
                        }
                        catch (Exception)
                        {
                        }
                        ++tries;
                        triesExhausted = tries == _retryCount;
                    }
                    // Both failure exits need a real stamp; otherwise the int.MaxValue marker
                    // would keep the folder looking fresh with no children fetched.
                    if (_ct.IsCancellationRequested || triesExhausted)
                        SetLastDataRequestTickCount(virtualPath, Environment.TickCount);

                    if (_ct.IsCancellationRequested)
                        return null;

                    if (triesExhausted)
                    {
                        Warn("FindFiles: virtualPath=" + virtualPath + " - tries exhausted, returns null");
                        return null;
                    }

                    // SQLite rows for the old server-backed children are dropped in the background
                    // before the new listing is merged.
                    if (pathsToDelete != null && pathsToDelete.Count > 0)
                        Task.Run(() => { _sqliteCache.Delete(pathsToDelete); }).ConfigureAwait(false);

                    List<string> paths = null;

                    Dictionary<string, FileSystemElement> notSyncedElements = null;
                    // Local not-synced rows are merged only outside the recycle-bin view.
                    if (!isFromRecycleBin)
                    {
                        var children1 = _sqliteCache.GetChildrenNotSynced(virtualPath);
                        if (children1 != null)
                            notSyncedElements = children1.ToDictionary(e => e.Key, e => e.Value);
                    }

                    Dictionary<string, FileSystemElement> dictionary = null;
                    if (children != null && children.Count > 0)
                    {
                        // Only the root listing gets the built-in \Корзина and \Согласования
                        // entries. AddAgreements needs a \Ссылки child to clone, and First throws
                        // if there is none.
                        if (virtualPath == $"{Path.DirectorySeparatorChar}")
                        {
                            AddRecycleBin(ref children);
                            AddAgreements(ref children);
                        }
                        
                        if (result == null)
                            result = new List<FileInformation>();

                        dictionary = new Dictionary<string, FileSystemElement>();
                        paths = new List<string>();

                        var elementsToAdd = new List<KeyValuePair<string, FileSystemElement>>();

                        // Each server object is keyed by this folder's path plus its description.
                        // A local not-synced row for the same path takes precedence over the
                        // server copy and is listed only if it is not deleted locally. Otherwise
                        // the server element is kept, queued for SQLite and filtered by the
                        // visibility rule. A second object with the same path is logged and
                        // dropped.
                        for (var i = 0; i < children.Count; i++)
                        {
                            var obj = children[i];
                            var explorerPath1 = Path.Combine(virtualPath, obj.Description);
                            var element = Convert(obj, explorerPath1);
                            paths.AddIfNotExist(explorerPath1);

                            if (notSyncedElements is not null && notSyncedElements.TryGetValue(explorerPath1, out var notSyncedElement))
                            {
                                dictionary.Add(explorerPath1, notSyncedElement);
                                if (!notSyncedElement.IsDeleted)
                                    result.Add(Convert(notSyncedElement, isFromRecycleBin));
                            }
                            else
                            {
                                if (!dictionary.ContainsKey(explorerPath1))
                                {
                                    dictionary.Add(explorerPath1, element);
                                    elementsToAdd.Add(new KeyValuePair<string, FileSystemElement>(explorerPath1, element));

                                    if (isFromRecycleBin)
                                    {
                                        if ((element.IsDeleted || element.HasDeletedElements))
                                            result.Add(Convert(element, isFromRecycleBin));
                                    }
                                    else
                                    {
                                        if ((!element.IsDeleted || IsFromLink(virtualPath)) || IsFromAgreements(virtualPath))
                                            result.Add(Convert(element, isFromRecycleBin));
                                    }
                                }
                                else
                                {
                                    Warn("FindFilesWithPattern: virtualPath=" + virtualPath + " - more than 1 object with path \"" + explorerPath1 + "\"");
                                }
                            }
                        }

                        // New server elements are written to SQLite in the background. Merged
                        // not-synced rows are not written again, since they came from SQLite
                        // already.
                        if (elementsToAdd.Count > 0)
                            Task.Run(() => { _sqliteCache.AddOrUpdate(elementsToAdd); }).ConfigureAwait(false);
                    }

                    // Adds not-synced rows the server did not list, such as items created locally.
                    // TryAdd skips rows already merged in the loop above.
                    if (notSyncedElements is not null)
                    {
                        if (result is null)
                            result = new List<FileInformation>();
                        if (dictionary is null)
                            dictionary = new Dictionary<string, FileSystemElement>();
                        if (paths is null)
                            paths = new List<string>();

                        foreach (var pair in notSyncedElements)
                            if (dictionary.TryAdd(pair.Key, pair.Value))
                            {
                                paths.AddIfNotExist(pair.Key);
                                result.Add(Convert(pair.Value, isFromRecycleBin));
                            }
                    }

                    // The removal and re-insertion run under lock(_cache), so this refresh and the
                    // matching one in FindFilesWithPattern do not interleave with each other.
                    lock (_cache)
                    {
                        if (pathsToDelete != null)
                        {
                            foreach (var key in pathsToDelete)
                                _cache.TryRemove(key, out var _);
                        }

                        if (dictionary != null && dictionary.Count > 0)
                        {
                            foreach (var pair in dictionary)
                                AddToMemoryCacheOrUpdate(pair.Key, pair.Value);
                        }
                    }

                    // Replaces the folder's child list. When paths is null (no server children and
                    // no local rows), the old list stays in _tree, but its server-backed entries
                    // were just removed from _cache, so they no longer appear.
                    AddToChildrenOrUpdate(virtualPath, paths);
                }
                else
                {
                    // Offline, SQLite is read once per folder. A folder counts as read only if it
                    // is in _childrenRead and still has a _tree entry, so a folder whose tree
                    // entry is gone is read again.
                    var childrenRead = false;

                    lock (_childrenRead)
                    {
                        childrenRead = _childrenRead.Contains(virtualPath);
                    }

                    if (childrenRead)
                    {
                        lock (_tree)
                        {
                            childrenRead = _tree.ContainsKey(virtualPath);
                        }
                    }

                    if (!childrenRead)
                    {
                        lock (_childrenRead)
                        {
                            _childrenRead.Add(virtualPath);
                        }

                        // The cached server-backed children are dropped so that the SQLite copies
                        // below take their place.
                        if (pathsToDelete != null)
                        {
                            foreach (var key in pathsToDelete)
                                _cache.TryRemove(key, out _);
                        }

                        var children = _sqliteCache.GetChildren(virtualPath, isFromRecycleBin);
                        if (children != null && children.Count > 0)
                        {
                            if (virtualPath == $"{Path.DirectorySeparatorChar}")
                            {
                                AddRecycleBin(children);
                                // Offline, \Согласования is cloned from the \Ссылки element stored
                                // in SQLite. The root's children must include \Ссылки, or First
                                // throws.
                                AddAgreements(children, children.First(c => c.Key == $@"{Path.DirectorySeparatorChar}Ссылки").Value);
                            }

                            var paths = new List<string>();

                            if (result == null)
                                result = new List<FileInformation>();

                            foreach (var pair in children)
                            {
                                // Every SQLite child goes into the cache and into the child list,
                                // including those hidden from the result, so later visibility
                                // checks can still find them.
                                AddToMemoryCacheOrUpdate(pair.Key, pair.Value);
                                paths.AddIfNotExist(pair.Key);

                                var explorerPath1 = Path.Combine(virtualPath, pair.Value.Description);
                                bool contains1 = false;
                                // Children deleted during this offline session are left out of the
                                // result but stay cached.
                                lock (_temporaryDeleted)
                                {
                                    contains1 = _temporaryDeleted.Contains(explorerPath1);
                                }
                                if (contains1)
                                    continue;

                                if (isFromRecycleBin)
                                {
                                    if ((pair.Value.IsDeleted || pair.Value.HasDeletedElements))
                                        result.Add(Convert(pair.Value, isFromRecycleBin));
                                }
                                else
                                {
                                    // Here each child's own key is tested against the \Ссылки and
                                    // \Согласования prefixes; the online branch tests the folder
                                    // path instead.
                                    if ((!pair.Value.IsDeleted || IsFromLink(pair.Key)) || IsFromAgreements(pair.Key))
                                        result.Add(Convert(pair.Value, isFromRecycleBin));
                                }
                            }

                            AddToChildrenOrUpdate(virtualPath, paths);
                        }
                    }
                    else
                    {
                        // The folder was already read this session, so the cached elements are
                        // served, minus those deleted while offline.
                        if (result == null)
                            result = new List<FileInformation>(elements.Count);

                        foreach (var element in elements)
                        {
                            var explorerPath1 = Path.Combine(virtualPath, element.Description);
                            bool contains1 = false;
                            lock (_temporaryDeleted)
                            {
                                contains1 = _temporaryDeleted.Contains(explorerPath1);
                            }
                            if (contains1)
                                continue;

                            if (isFromRecycleBin)
                            {
                                if ((element.IsDeleted || element.HasDeletedElements))
                                    result.Add(Convert(element, isFromRecycleBin));
                            }
                            else
                            {
                                if ((!element.IsDeleted || IsFromLink(virtualPath)) || IsFromAgreements(virtualPath))
                                    result.Add(Convert(element, isFromRecycleBin));
                            }
                        }
                    }
                }

                // Stamps the completion time, so the folder is served from memory for the next
                // 5000 ms. For example, a stamp at tick 20000 makes calls up to tick 24999 use the
                // cache, and the call at 25000 refreshes.
                SetLastDataRequestTickCount(virtualPath, Environment.TickCount);
            }
            else
            {
                // Найдено в кэше

                if (result == null)
                    result = new List<FileInformation>(elements.Count);

                // On a cache hit there is no I/O; the visibility rule is applied to the collected
                // elements only.
                foreach (var element in elements)
                {
                    if (isFromRecycleBin)
                    {
                        if ((element.IsDeleted || element.HasDeletedElements))
                            result.Add(Convert(element, isFromRecycleBin));
                    }
                    else
                    {
                        if ((!element.IsDeleted || IsFromLink(virtualPath)) || IsFromAgreements(virtualPath))
                            result.Add(Convert(element, isFromRecycleBin));
                    }
                }
            }

            Debug("FindFiles: virtualPath=" + virtualPath + " - returns " + (result == null ? "null" : $"{result.Count} items"));

            return result;
        }

        /// <summary>
        /// Обновить данные, если время на обновление прошло указанное время или вернуть список файловов по паттерну
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        /// <returns></returns>
        public List<FileInformation> FindFilesWithPattern(string virtualPath, string searchPattern)
        {
            // A pattern of "*" matches every name, so the unfiltered listing is reused. Otherwise
            // this mirrors FindFiles, except that each entry added to the result must also pass
            // DokanHelper.DokanIsNameInExpression with case ignored. _cache and _tree still
            // receive the full, unfiltered listing.
            if (searchPattern == "*")
                return FindFiles(virtualPath);

            List<FileInformation> result = null;

            var isFromRecycleBin = IsFromRecycleBin(virtualPath);

            if (isFromRecycleBin)
                virtualPath = ReplaceRecycleBinToProjectDocuments(virtualPath);

            var isTimeToUpdate = IsTimeToUpdate(virtualPath, Environment.TickCount);

            var elements = new List<FileSystemElement>();
            List<string> pathsToDelete = null;
            lock (_tree)
            {
                if (_tree.TryGetValue(virtualPath, out var children))
                {
                    foreach (var child in children)
                    {
                        if (_cache.TryGetValue(child, out var element))
                        {
                            elements.Add(element);

                            if (!string.IsNullOrEmpty(element.Guid)) // Иначе это файл, который мы не обновляем
                            {
                                if (pathsToDelete == null)
                                    pathsToDelete = new List<string>();

                                pathsToDelete.Add(child);
                            }
                        }
                    }
                }
            }

            if (elements.Count == 0 || (isTimeToUpdate && virtualPath != $@"{Path.DirectorySeparatorChar}"))
            {
                // Uses the same int.MaxValue marker as FindFiles, so concurrent calls for this
                // folder serve the cache while the request runs.
                SetLastDataRequestTickCount(virtualPath, int.MaxValue);

                if (IsOnline)
                {
                    var guid = GetGuid(virtualPath);
                    if (string.IsNullOrEmpty(guid))
                    {
                        SetLastDataRequestTickCount(virtualPath, Environment.TickCount);
                        Warn("FindFilesWithPattern: virtualPath=" + virtualPath + ", searchPattern=" + searchPattern + " - guid is null, returns null");

                        return null;
                    }

                    List<ObjectDto> children = null;
                    var tries = 0;
                    var triesExhausted = false;

                    var isAgreements = IsAgreements(virtualPath);
                    var uri = $"{_server}/api/nanodisk/data/v1/objects?guid={guid}&computer=" + MachineHelper.FQDN.Escape() + $"&isagreements={isAgreements}";
                    while (!triesExhausted && !_ct.IsCancellationRequested)
                    {
                        DebugHttp("FindFilesWithPattern: uri=" + uri);
                        try
                        {
                            children = _httpClient.GetAsync<List<ObjectDto>>(uri, false, _ct).ConfigureAwait(false).GetAwaiter().GetResult();
                            break;
                        }
                        catch (Exception)
                        {
                        }
                        ++tries;
                        triesExhausted = tries == _retryCount;
                    }
                    if (_ct.IsCancellationRequested || triesExhausted)
                        SetLastDataRequestTickCount(virtualPath, Environment.TickCount);

                    if (_ct.IsCancellationRequested)
                        return null;

                    if (triesExhausted)
                    {
                        Warn("FindFilesWithPattern: virtualPath=" + virtualPath + ", searchPattern=" + searchPattern + " - tries exhausted, returns null");
                        return null;
                    }

                    if (pathsToDelete != null && pathsToDelete.Count > 0)
                        Task.Run(() => { _sqliteCache.Delete(pathsToDelete); }).ConfigureAwait(false);

                    List<string> pathes = null;

                    Dictionary<string, FileSystemElement> notSyncedElements = null;
                    if (!isFromRecycleBin)
                    {
                        var children1 = _sqliteCache.GetChildrenNotSynced(virtualPath);
                        if (children1 != null)
                            notSyncedElements = children1.ToDictionary(e => e.Key, e => e.Value);
                    }

                    Dictionary<string, FileSystemElement> dictionary = null;
                    if (children != null && children.Count > 0)
                    {
                        if (virtualPath == $"{Path.DirectorySeparatorChar}")
                        {
                            AddRecycleBin(ref children);
                            AddAgreements(ref children);
                        }

                        if (result == null)
                            result = new List<FileInformation>();

                        dictionary = new Dictionary<string, FileSystemElement>();
                        pathes = new List<string>();

                        var elementsToAdd = new List<KeyValuePair<string, FileSystemElement>>();

                        for (var i = 0; i < children.Count; i++)
                        {
                            var obj = children[i];
                            var explorerPath1 = Path.Combine(virtualPath, obj.Description);
                            var element = Convert(obj, explorerPath1);
                            pathes.AddIfNotExist(explorerPath1);
                            // A not-synced local row takes precedence over the server copy for the
                            // same path, as in FindFiles, and is listed only if it is not deleted
                            // and its description matches the pattern.
                            if (notSyncedElements is not null && notSyncedElements.TryGetValue(explorerPath1, out var notSyncedElement))
                            {
                                dictionary.Add(explorerPath1, notSyncedElement);
                                if (!notSyncedElement.IsDeleted)
                                    if (DokanHelper.DokanIsNameInExpression(searchPattern, notSyncedElement.Description, true))
                                        result.Add(Convert(notSyncedElement, isFromRecycleBin));
                            }
                            else
                            {
                                if (!dictionary.ContainsKey(explorerPath1))
                                {
                                    dictionary.Add(explorerPath1, element);
                                    elementsToAdd.Add(new KeyValuePair<string, FileSystemElement>(explorerPath1, element));

                                    if (isFromRecycleBin)
                                    {
                                        if ((element.IsDeleted || element.HasDeletedElements))
                                            if (DokanHelper.DokanIsNameInExpression(searchPattern, element.Description, true))
                                                result.Add(Convert(element, isFromRecycleBin));
                                    }
                                    else
                                    {
                                        if ((!element.IsDeleted || IsFromLink(virtualPath)) || IsFromAgreements(virtualPath))
                                            if (DokanHelper.DokanIsNameInExpression(searchPattern, element.Description, true))
                                                result.Add(Convert(element, isFromRecycleBin));
                                    }
                                }
                                else
                                {
                                    Warn("FindFilesWithPattern: virtualPath=" + virtualPath + ", searchPattern=" + searchPattern + " - more than 1 object with path \"" + explorerPath1 + "\"");
                                }
                            }
                        }

                        if (elementsToAdd.Count > 0)
                            Task.Run(() => { _sqliteCache.AddOrUpdate(elementsToAdd); }).ConfigureAwait(false);
                    }

                    if (notSyncedElements != null)
                    {
                        if (result is null)
                            result = new List<FileInformation>();
                        if (dictionary is null)
                            dictionary = new Dictionary<string, FileSystemElement>();
                        if (pathes is null)
                            pathes = new List<string>();

                        foreach (var pair in notSyncedElements)
                            if (dictionary.TryAdd(pair.Key, pair.Value))
                            {
                                pathes.AddIfNotExist(pair.Key);

                                if (DokanHelper.DokanIsNameInExpression(searchPattern, pair.Value.Description, true))
                                    result.Add(Convert(pair.Value, isFromRecycleBin));
                            }
                    }

                    lock (_cache)
                    {
                        if (pathsToDelete != null)
                        {
                            foreach (var key in pathsToDelete)
                                _cache.TryRemove(key, out var _);
                        }

                        if (dictionary != null && dictionary.Count > 0)
                        {
                            foreach (var pair in dictionary)
                                AddToMemoryCacheOrUpdate(pair.Key, pair.Value);
                        }
                    }

                    // The child list holds every child, not only those that match, so a later call
                    // with another pattern can be served from the cache.
                    AddToChildrenOrUpdate(virtualPath, pathes);
                }
                else
                {
                    var childrenRead = false;

                    lock (_childrenRead)
                    {
                        childrenRead = _childrenRead.Contains(virtualPath);
                    }

                    if (childrenRead)
                    {
                        lock (_tree)
                        {
                            childrenRead = _tree.TryGetValue(virtualPath, out var paths);
                        }
                    }

                    if (!childrenRead)
                    {
                        lock (_childrenRead)
                        {
                            _childrenRead.Add(virtualPath);
                        }
                        // Unlike FindFiles, the old tree entry is removed before SQLite is read.
                        // If SQLite returns no children, the folder is left without a child list,
                        // and the next offline call reads SQLite again.
                        lock (_tree)
                        {
                            _tree.Remove(virtualPath);
                        }

                        if (pathsToDelete != null)
                        {
                            foreach (var key in pathsToDelete)
                                _cache.TryRemove(key, out _);
                        }

                        var children = _sqliteCache.GetChildren(virtualPath, isFromRecycleBin);
                        if (children != null && children.Count > 0)
                        {
                            if (virtualPath == $"{Path.DirectorySeparatorChar}")
                            {
                                AddRecycleBin(children);
                                AddAgreements(children, children.First(c => c.Key == $@"{Path.DirectorySeparatorChar}Ссылки").Value);
                            }

                            var paths = new List<string>();

                            if (result == null)
                                result = new List<FileInformation>();

                            foreach (var pair in children)
                            {
                                AddToMemoryCacheOrUpdate(pair.Key, pair.Value);
                                paths.AddIfNotExist(pair.Key);

                                var explorerPath1 = Path.Combine(virtualPath, pair.Value.Description);
                                bool contains1 = false;
                                lock (_temporaryDeleted)
                                {
                                    contains1 = _temporaryDeleted.Contains(explorerPath1);
                                }
                                if (contains1)
                                    continue;

                                if (isFromRecycleBin)
                                {
                                    if ((pair.Value.IsDeleted || pair.Value.HasDeletedElements))
                                        if (DokanHelper.DokanIsNameInExpression(searchPattern, pair.Value.Description, true))
                                            result.Add(Convert(pair.Value, isFromRecycleBin));
                                }
                                else
                                {
                                    if ((!pair.Value.IsDeleted || IsFromLink(pair.Key)) || IsFromAgreements(pair.Key))
                                        if (DokanHelper.DokanIsNameInExpression(searchPattern, pair.Value.Description, true))
                                            result.Add(Convert(pair.Value, isFromRecycleBin));
                                }
                            }

                            AddToChildrenOrUpdate(virtualPath, paths);
                        }
                    }
                    else
                    {
                        if (result == null)
                            result = new List<FileInformation>(elements.Count);

                        foreach (var element in elements)
                        {
                            var explorerPath1 = Path.Combine(virtualPath, element.Description);
                            bool contains1 = false;
                            lock (_temporaryDeleted)
                            {
                                contains1 = _temporaryDeleted.Contains(explorerPath1);
                            }
                            if (contains1)
                                continue;

                            if (isFromRecycleBin)
                            {
                                if ((element.IsDeleted || element.HasDeletedElements))
                                    if (DokanHelper.DokanIsNameInExpression(searchPattern, element.Description, true))
                                        result.Add(Convert(element, isFromRecycleBin));
                            }
                            else
                            {
                                if ((!element.IsDeleted || IsFromLink(virtualPath)) || IsFromAgreements(virtualPath))
                                    if (DokanHelper.DokanIsNameInExpression(searchPattern, element.Description, true))
                                        result.Add(Convert(element, isFromRecycleBin));
                            }
                        }
                    }
                }

                SetLastDataRequestTickCount(virtualPath, Environment.TickCount);
            }
            else
            {
                // Найдено в кэше

                if (result == null)
                    result = new List<FileInformation>(elements.Count);

                // Pattern filtering applies only to the result, so a folder cached by one pattern
                // serves any later pattern without a refresh.
                foreach (var element in elements)
                {
                    if (isFromRecycleBin)
                    {
                        if ((element.IsDeleted || element.HasDeletedElements))
                            if (DokanHelper.DokanIsNameInExpression(searchPattern, element.Description, true))
                                result.Add(Convert(element, isFromRecycleBin));
                    }
                    else
                    {
                        if ((!element.IsDeleted || IsFromLink(virtualPath)) || IsFromAgreements(virtualPath))
                            if (DokanHelper.DokanIsNameInExpression(searchPattern, element.Description, true))
                                result.Add(Convert(element, isFromRecycleBin));
                    }
                }
            }

            Debug("FindFilesWithPattern: virtualPath=" + virtualPath + ", searchPattern=" + searchPattern + " - returns " + (result == null ? "null" : $"{result.Count} items"));

            return result;
        }

        /// <summary>
        /// Информация по объекту
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        /// <returns></returns>
        public FileInformation GetFileInformation(string virtualPath)
        {
            // Uses the cache only. An unknown path returns a default FileInformation rather than
            // null.
            var isFromRecycleBin = IsFromRecycleBin(virtualPath);

            if (isFromRecycleBin)
                virtualPath = ReplaceRecycleBinToProjectDocuments(virtualPath);

            var result = new FileInformation();

            if (_cache.TryGetValue(virtualPath, out var element))
                result = Convert(element, isFromRecycleBin);

            Debug($"{nameof(GetFileInformation)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        /// <summary>
        /// Переместить файл/папку
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <param name="isOldTemp"></param>
        /// <param name="isNewTemp"></param>
        /// <param name="isDirectory"></param>
        public void Move(string oldName, string newName, bool isOldTemp, bool isNewTemp, bool isDirectory)
        {
            // Handles three cases chosen by the temp flags. A real rename goes to the server and
            // then updates _cache and _tree. Real-to-temp and temp-to-real emulate saving through
            // a temp file by copying the local content between explorer paths. Temp-to-temp
            // matches no branch, and a real rename while offline does nothing.
            if (!isOldTemp && !isNewTemp) // Move (rename) file or directory
            {
                if (IsOnline)
                {
                    var oldParent = Path.GetDirectoryName(oldName);
                    var newParent = Path.GetDirectoryName(newName);
                    // The parents are compared as strings to decide whether _tree needs an
                    // in-place swap or a move between two child lists.
                    var sameParent = oldParent.Equals(newParent);

                    var guidToMove = GetGuid(oldName);
                    if (string.IsNullOrEmpty(guidToMove))
                    {
                        Warn($"{nameof(Move)}: oldName={oldName}, newName={newName}, isOldTemp={isOldTemp}, isNewTemp={isNewTemp}, isDirectory={isDirectory} - guidToMove is null");

                        return;
                    }

                    // The target folder's guid is needed even for a plain rename, because the move
                    // request always names the new parent.
                    var newParentGuid = GetGuid(Path.GetDirectoryName(newName));
                    if (string.IsNullOrEmpty(newParentGuid))
                    {
                        Warn($"{nameof(Move)}: oldName={oldName}, newName={newName}, isOldTemp={isOldTemp}, isNewTemp={isNewTemp}, isDirectory={isDirectory} - newParentGuid is null");

                        return;
                    }

                    var newFileName = Path.GetFileName(newName);
                    ObjectDto obj = null;

                    var tries = 0;
                    var triesExhausted = false;

                    // One request both re-parents and renames. The server returns the moved
                    // object, which becomes the cached element at newName.
                    var uri = _server + "/api/nanodisk/data/v1/objects/move?newparentguid=" + newParentGuid + "&guid=" + guidToMove + "&newname=" + newFileName.Escape() + "&computer=" + MachineHelper.FQDN.Escape();
                    while (!triesExhausted && !_ct.IsCancellationRequested)
                    {
                        DebugHttp("Move: uri=" + uri);
                        try
                        {
                            obj = _httpClient.PostAsync<ObjectDto>(uri, false, _ct).ConfigureAwait(false).GetAwaiter().GetResult();
                            break;
                        }
                        catch (Exception)
                        {
                        }
                        ++tries;
                        triesExhausted = tries == _retryCount;
                    }
                    if (_ct.IsCancellationRequested)
                        return;

                    if (triesExhausted)
                    {
                        Warn($"{nameof(Move)}: oldName={oldName}, newName={newName}, isOldTemp={isOldTemp}, isNewTemp={isNewTemp}, isDirectory={isDirectory} - tries exhausted");

                        return;
                    }

                    FileSystemElement element = null;
                    if (obj != null)
                    {
                        // Converted with newName, so ParentVirtualPath and the SQLite row show the
                        // new location. The SQLite write runs in the background.
                        element = Convert(obj, newName);

                        Task.Run(() => { _sqliteCache.AddOrUpdate(newName, element, false, false); }).ConfigureAwait(false);

                        Debug($"{nameof(Move)}: oldName={oldName}, newName={newName}, isOldTemp={isOldTemp}, isNewTemp={isNewTemp}, isDirectory={isDirectory}");
                    }
                    else
                        Warn($"{nameof(Move)}: oldName={oldName}, newName={newName}, isOldTemp={isOldTemp}, isNewTemp={isNewTemp}, isDirectory={isDirectory} - obj is null");

                    // With the same parent, the child-list entry is swapped in place. Otherwise
                    // the old parent loses the path and the new parent gains it through
                    // AddVirtualPathToTree.
                    if (sameParent)
                    {
                        lock (_tree)
                        {
                            if (_tree.TryGetValue(oldParent, out var paths))
                            {
                                paths.Remove(oldName);
                                paths.AddIfNotExist(newName);
                            }
                        }
                    }
                    else
                    {
                        lock (_tree)
                        {
                            if (_tree.TryGetValue(oldParent, out var paths1))
                                paths1.Remove(oldName);
                        }
                        AddVirtualPathToTree(newName);
                    }

                    // The old key is dropped even when the server returned no object, so newName
                    // is then absent from the cache until the next listing of its folder.
                    _cache.TryRemove(oldName, out var _);
                    if (element != null)
                        AddToMemoryCacheOrUpdate(newName, element);

                    // For folders, the child list under oldName is dropped and the direct children
                    // it named leave the cache. Only that one level is removed.
                    if (isDirectory)
                    {
                        lock (_tree)
                        {
                            _tree.Remove(oldName, out var paths1);
                            if (paths1 != null)
                            {
                                foreach (var path in paths1)
                                    _cache.TryRemove(path, out var _);
                            }
                        }
                    }
                }
            }
            else if (!isOldTemp & isNewTemp) // Move file/directory to temporary file/directory (saving file in Word, Excel, etc. via on-edit functionality)
            {
                // Real-to-temp: the explorer path is read before the delete, because after it
                // GetExplorerPath hides the entry (online through IsDeleted, offline through
                // _temporaryDeleted).
                var explorerPath = GetExplorerPath(oldName);

                if (IsOnline)
                    Delete(oldName);
                else
                {
                    lock (_temporaryDeleted)
                    {
                        if (!_temporaryDeleted.Contains(oldName))
                            _temporaryDeleted.Add(oldName);
                    }
                }

                // The Hidden attribute forces the temp branch of CreateFile, and FileMode.Open
                // makes it create an empty file at a new guid-named explorer path. The old content
                // is then copied over it.
                var path1 = CreateFile(newName, FileAttributes.Hidden, FileMode.Open);

                if (File.Exists(explorerPath))
                    File.Copy(explorerPath, path1, true);

                Debug($"{nameof(Move)}: oldName={oldName}, newName={newName}, isOldTemp={isOldTemp}, isNewTemp={isNewTemp}, isDirectory={isDirectory}");
            }
            else if (isOldTemp && !isNewTemp) // Move or create- temporary file/directory to file/directory
            {
                // Temp-to-real: the temp file's explorer path is captured before Delete removes
                // its records.
                var explorerPath = GetExplorerPath(oldName);

                Delete(oldName);


                string path1;
                if (IsOnline)
                {
                    // Online, CreateFile with Archive creates the real file on the server (unless
                    // FileManager.IsTempFile matches its name) and returns its explorer path.
                    path1 = CreateFile(newName, FileAttributes.Archive, FileMode.Open);
                }
                else
                {
                    // Offline, the real file must already be known locally. It is unhidden from
                    // _temporaryDeleted, and its existing explorer path receives the temp content.
                    lock (_temporaryDeleted)
                    {
                        _temporaryDeleted.Remove(newName);
                    }

                    path1 = GetExplorerPath(newName);
                }

                if (File.Exists(explorerPath))
                    File.Copy(explorerPath, path1, true);

                // Updating the write time queues the replaced content for upload through the sync
                // trigger in SetLastWriteTime.
                SetLastWriteTime(newName, DateTime.Now);

                Debug($"{nameof(Move)}: oldName={oldName}, newName={newName}, isOldTemp={isOldTemp}, isNewTemp={isNewTemp}, isDirectory={isDirectory}");
            }
        }

        /// <summary>
        /// Создать файл
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        /// <param name="attributes">Аттрибуты файла</param>
        /// <param name="mode">Режим</param>
        /// <returns></returns>
        public string CreateFile(string virtualPath, FileAttributes attributes, FileMode mode)
        {
            // A file is temporary when it is created Hidden or Temporary, or when
            // FileManager.IsTempFile matches its name. Temp files never reach the server. They get
            // an empty Guid, which is how FindFiles, Convert, Delete and SynchronizeAsync
            // recognise them.
            var isTempFile = attributes.HasFlag(FileAttributes.Hidden) || attributes.HasFlag(FileAttributes.Temporary) || FileManager.IsTempFile(Path.GetFileName(virtualPath));
            if (isTempFile)
            {
                // Looks like we have to create file with unique name
                var explorerPath1 = Guid.NewGuid().ToString();
                // The backing file name is a fresh Guid, so temp files with the same name in
                // different folders never share a file.
                var element = new FileSystemElement
                {
                    Guid = string.Empty,
                    Type = FileSystemElementType.File,
                    ParentVirtualPath = Path.GetDirectoryName(virtualPath),
                    Description = Path.GetFileName(virtualPath),
                    CreationTime = DateTime.Now,
                    ModifiedTime = DateTime.Now,
                    IsReadOnly = false,
                    IsDeleted = false,
                    IsLocked = false,
                    ExplorerPathGuid = explorerPath1,
                    ExplorerPath = Path.Combine(_workfolder, explorerPath1),
                    Length = 0,
                };

                AddToMemoryCacheOrUpdate(virtualPath, element);
                AddVirtualPathToTree(virtualPath);
                // Written to SQLite synchronously, so an offline listing can find the temp file as
                // soon as this returns.
                _sqliteCache.AddOrUpdate(virtualPath, element, false, false);

                var explorerPath = element.ExplorerPath;

                // For the creating modes no backing file is made here. Every other mode gets an
                // empty file, created and closed at once, so the path exists for the caller.
                switch (mode)
                {
                    case FileMode.CreateNew:
                    case FileMode.Create:
                    case FileMode.OpenOrCreate:
                        break;
                    default:
                        {
                            using (File.Create(explorerPath))
                            { }
                            break;
                        }
                }

                Debug($"{nameof(CreateFile)}: virtualPath={virtualPath} - returns {explorerPath}");

                return explorerPath;
            }
            else
            {
                // A non-temp file is created on the server under its parent's guid. Offline,
                // nothing is created and null is returned.
                if (IsOnline)
                {
                    var parentGuid = GetGuid(Path.GetDirectoryName(virtualPath));
                    if (string.IsNullOrEmpty(parentGuid))
                    {
                        Warn($"{nameof(CreateFile)}: virtualPath={virtualPath} - parentGuid is null, returns null");
                        
                        return null;
                    }

                    var name = Path.GetFileName(virtualPath);

                    ObjectDto obj = null;

                    var tries = 0;
                    var triesExhausted = false;

                    var uri = _server + "/api/nanodisk/data/v1/files/create?parentguid=" + parentGuid + "&name=" + name.Escape() + "&computer=" + MachineHelper.FQDN.Escape();
                    while (!triesExhausted && !_ct.IsCancellationRequested)
                    {
                        DebugHttp("CreateFile: uri=" + uri);
                        try
                        {
                            obj = _httpClient.PostAsync<ObjectDto>(uri, false, _ct).ConfigureAwait(false).GetAwaiter().GetResult();
                            break;
                        }
                        catch (Exception)
                        {
                        }
                        ++tries;
                        triesExhausted = tries == _retryCount;
                    }
                    if (_ct.IsCancellationRequested)
                        return null;

                    if (triesExhausted)
                    {
                        Warn($"{nameof(CreateFile)}: virtualPath={virtualPath} - tries exhausted, returns null");

                        return null;
                    }

                    if (obj != null)
                    {
                        var element = Convert(obj, virtualPath);

                        AddToMemoryCacheOrUpdate(virtualPath, element);
                        AddVirtualPathToTree(virtualPath);

                        // Written synchronously before the path is returned. This is the only call
                        // in the class that passes true as the fourth argument.
                        _sqliteCache.AddOrUpdate(virtualPath, element, false, true);

                        var newExplorerPath = element.ExplorerPath;

                        Debug($"{nameof(CreateFile)}: virtualPath={virtualPath} - returns {newExplorerPath}");

                        return newExplorerPath;
                    }
                    else Warn($"{nameof(CreateFile)}: virtualPath={virtualPath} - obj is null, returns null");
                }

                return null;
            }
        }

        /// <summary>
        /// Создать папку
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        public void CreateDirectory(string virtualPath)
        {
            // The parent's guid can come from the cache even offline; the create request and its
            // retries then decide the outcome. A new folder enters _cache and _tree, and SQLite in
            // the background.
            var parentGuid = GetGuid(Path.GetDirectoryName(virtualPath));
            if (string.IsNullOrEmpty(parentGuid))
            {
                Warn($"{nameof(CreateDirectory)}: virtualPath={virtualPath} - parentGuid is null");
                
                return;
            }

            var name = Path.GetFileName(virtualPath);

            ObjectDto obj = null;

            var tries = 0;
            var triesExhausted = false;

            var uri = _server + "/api/nanodisk/data/v1/directories/create?parentguid=" + parentGuid + "&name=" + name.Escape() + "&computer=" + MachineHelper.FQDN.Escape();
            while (!triesExhausted && !_ct.IsCancellationRequested)
            {
                DebugHttp("CreateDirectory: uri=" + uri);
                try
                {
                    obj = _httpClient.PostAsync<ObjectDto>(uri, false, _ct).ConfigureAwait(false).GetAwaiter().GetResult();
                    break;
                }
                catch (Exception)
                {
                }
                ++tries;
                triesExhausted = tries == _retryCount;
            }
            if (_ct.IsCancellationRequested)
                return;

            if (triesExhausted)
            {
                Warn($"{nameof(CreateDirectory)}: virtualPath={virtualPath} - tries exhausted");
                
                return;
            }

            if (obj != null)
            {
                var element = Convert(obj, virtualPath);

                AddToMemoryCacheOrUpdate(virtualPath, element);
                AddVirtualPathToTree(virtualPath);

                // The SQLite write is fire-and-forget, so a failure there does not reach the
                // caller.
                Task.Run(() => { _sqliteCache.AddOrUpdate(virtualPath, element, false, false); }).ConfigureAwait(false);

                Debug($"{nameof(CreateDirectory)}: virtualPath={virtualPath}");
            }
            else Warn($"{nameof(CreateDirectory)}: virtualPath={virtualPath} - obj is null");
        }

        /// <summary>
        /// Установить дату модификации
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        /// <param name="modifyTime">Дата модификации</param>
        public void SetLastWriteTime(string virtualPath, DateTime modifyTime)
        {
            Debug($"{nameof(SetLastWriteTime)}: virtualPath={virtualPath}, modifyTime={modifyTime}");

            // The in-memory time changes at once. The SQLite write and the sync trigger run on a
            // background task that is tied to the class's cancellation token.
            if (_cache.TryGetValue(virtualPath, out var element))
                element.ModifiedTime = modifyTime;

            Task.Run(() =>
            {
                _sqliteCache.SetLastWriteTime(virtualPath, modifyTime);
                if (IsOnline && !_isArchived)
                {
                    // Both sync paths are started: the periodic pass over not-synced rows and the
                    // per-file initial sync for this path.
                    _synchronizationService.Synchronize();
                    _initialSyncService.Synchronize(virtualPath);
                }
            }, _ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Скачать файл
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        /// <param name="explorerPath">Путь в файловой системе диска</param>
        /// <param name="mode">Режим</param>
        public void DownloadFile(string virtualPath, string explorerPath, FileMode mode)
        {
            // Offline calls return at once and leave the local file as it is.
            if (!IsOnline)
                return;

            // A path already in _downloading is skipped, so repeated opens of one file do not
            // start parallel downloads.
            lock (_downloading)
            {
                if (_downloading.Contains(virtualPath))
                {
                    Debug($"{nameof(DownloadFile)}: virtualPath={virtualPath}, explorerPath={explorerPath} - already downloading");

                    return;
                }
            }

            Debug($"{nameof(DownloadFile)}: virtualPath={virtualPath}, explorerPath={explorerPath}");

            // The body is written to a .tmp sibling and moved into place only after a complete
            // copy, so a failed transfer never writes a partial file at explorerPath.
            var tempExplorerPath = explorerPath + ".tmp";

            lock (_downloading)
            {
                _downloading.Add(virtualPath);
            }

            var guid = GetGuid(virtualPath);
            if (string.IsNullOrEmpty(guid))
            {
                lock (_downloading)
                {
                    _downloading.Remove(virtualPath);
                }

                Warn($"{nameof(DownloadFile)}: virtualPath={virtualPath}, explorerPath={explorerPath} - guid is null");

                return;
            }

            // The start and end of the transfer are both reported, with -1 here and 100 at the
            // end, as for uploads.
            SyncStarted?.Invoke("Синхронизация файлов...");
            UploadProgressChanged?.Invoke(_diskLetter + ":" + virtualPath, _server, -1);

            var fileName = Path.GetFileName(virtualPath);

            var tries = 0;
            var triesExhausted = false;

            // activeversion is false for paths under \Ссылки and true everywhere else.
            var uri = $"{_server}/api/nanodisk/data/v1/files/download?guid={guid}&name={fileName.Escape()}&activeversion={!IsFromLink(virtualPath)}";

            while (!triesExhausted && !_ct.IsCancellationRequested)
            {
                DebugHttp("DownloadFile: uri=" + uri);

                try
                {
                    // Each try recreates the .tmp file, so bytes from a failed first try are
                    // overwritten by the second.
                    using (var response = _httpClient.GetStreamAsync(uri, false, _ct).ConfigureAwait(false).GetAwaiter().GetResult())
                    using (var file = File.Create(tempExplorerPath, _buffer))
                        response.CopyTo(file, _buffer);

                    break;
                }
                catch (Exception)
                {
                }
                ++tries;
                triesExhausted = tries == _retryCount;
            }
            if (_ct.IsCancellationRequested)
                return;

            if (triesExhausted)
            {
                Warn($"{nameof(DownloadFile)}: virtualPath={virtualPath}, explorerPath={explorerPath} - tries exhausted");

                // After two failures the path is recorded as unavailable and explorerPath is left
                // unchanged.
                lock (_unavailableFiles)
                {
                    _unavailableFiles.AddIfNotExist(virtualPath);
                }
            }
            else
            {
                // With a creating FileMode, an empty download is discarded so it does not replace
                // the caller's new local file. For example, CreateNew with 0 bytes received
                // deletes the .tmp file and keeps explorerPath as it is.
                var isCreationMode = mode == FileMode.CreateNew || mode == FileMode.Create || mode == FileMode.OpenOrCreate;

                // Не перезаписываем пустым файлом при создании
                var sourceFileInfo = new FileInfo(tempExplorerPath);
                if (isCreationMode && sourceFileInfo.Length == 0)
                    sourceFileInfo.Delete();
                else
                    sourceFileInfo.MoveTo(explorerPath);
            }

            lock (_downloading)
            {
                _downloading.Remove(virtualPath);
            }
            
            UploadProgressChanged?.Invoke(_diskLetter + ":" + virtualPath, _server, 100);
            SyncCompleted?.Invoke();
        }

        /// <summary>
        /// Возможность записи в папку/файл
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        /// <param name="create">Возможность создания</param>
        /// <param name="delete">Возможность удаления</param>
        /// <returns>
        /// В том числе запрет на запись из всех веток Согласований и Ссылок
        /// </returns>
        public bool IsReadOnly(string virtualPath, bool create, bool delete)
        {
            // Всегда ReadOnly для корневой папки, потому чтобы невозможно было создавать папки и файлы
            if (virtualPath.Length == 1 && virtualPath[0] == Path.DirectorySeparatorChar)
                return true;

            // \Документы проекта itself allows creating things inside it but cannot be deleted:
            // the result equals the delete flag.
            if (virtualPath == $@"{Path.DirectorySeparatorChar}Документы проекта")
                return delete;
            
            // Всегда ReadOnly для этой папки
            if (virtualPath == $@"{Path.DirectorySeparatorChar}Корзина")
                return true;

            // Всегда ReadOnly из папки Ссылки
            if (IsFromLink(virtualPath))
            {
                Debug($"{nameof(IsReadOnly)}: virtualPath={virtualPath} - returns true");

                return true;
            }

            // Всегда ReadOnly из папки Согласования
            if (IsFromAgreements(virtualPath))
            {
                Debug($"{nameof(IsReadOnly)}: virtualPath={virtualPath} - returns true");

                return true;
            }

            // Выставляем readonly в зависимости от состояния элемента в кэше
            var fromRecycleBin = IsFromRecycleBin(virtualPath);
            if (fromRecycleBin)
                virtualPath = ReplaceRecycleBinToProjectDocuments(virtualPath);

            var result = false;

            // Rules for cached elements. In the recycle-bin view, creating is always refused;
            // otherwise folders refuse creation when read-only or deleted, and files when
            // read-only, deleted or locked. For other access, folders are read-only when
            // read-only, locked, or deleted (outside the bin) or holding system elements (inside
            // it), and files are read-only when read-only or locked. An uncached path reports
            // writable.
            if (_cache.TryGetValue(virtualPath, out var element))
            {
                if (element.Type == FileSystemElementType.Directory)
                {
                    if (fromRecycleBin)
                    {
                        if (create)
                            result = true;
                        else
                        {
                            // !((a || b) == false) is simply a || b: a locked or read-only folder
                            // in the bin is read-only, and otherwise one holding system elements
                            // is read-only too.
                            result = !((element.IsReadOnly || element.IsLocked) == false);
                            if (!result)
                                result = element.HasSystemElements;
                        }
                    }
                    else
                    {
                        if (create)
                            result = element.IsReadOnly || element.IsDeleted;
                        else
                        {
                            result = !((element.IsReadOnly || element.IsDeleted) == false);
                            if (!result)
                                result = element.IsLocked;
                        }
                    }
                }
                else
                {
                    if (fromRecycleBin)
                    {
                        if (create)
                            result = true;
                        else
                            result = element.IsReadOnly || element.IsLocked;
                    }
                    else
                    {
                        if (create)
                            result = (element.IsReadOnly || element.IsDeleted) || element.IsLocked;
                        else
                            result = element.IsReadOnly || element.IsLocked;
                    }
                }
            }

            Debug($"{nameof(IsReadOnly)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        /// <summary>
        /// Проверить возможность создания файла/папки в заданном пути
        /// </summary>
        /// <param name="virtualPath">Путь в системе</param>
        /// <returns></returns>
        public bool IsCreationAllowed(string virtualPath)
        {
            // Creation is allowed only under \Документы проекта, and only while the folder lists
            // fewer than 1024 entries. A null listing, from a failed lookup, does not block it.
            if (virtualPath.Length == 1 && virtualPath[0] == Path.DirectorySeparatorChar) // Корневая папка
                return false;

            if (!IsFromDocuments(virtualPath))
                return false;

            // Runs a full FindFiles, so the check itself can trigger a server refresh of the
            // folder.
            var children = FindFiles(virtualPath);
            var result = children is null || children.Count < 1024; // Проверка, сколько файлов уже создано в папке

            Debug($"{nameof(IsCreationAllowed)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        /// <summary>
        /// Проверить, что кэш устарел
        /// </summary>
        /// <param name="path">Путь к папке или файлу</param>
        /// <param name="tickCount">Время</param>
        /// <returns></returns>
        private bool IsTimeToUpdate(string path, int tickCount)
        {
            // A path is stale when it was never stamped or when at least 5000 ms have passed. For
            // example, with a stamp of 10000, tick 14999 gives 4999 (fresh) and tick 15000 gives
            // 5000 (stale). In C#'s default unchecked context the int subtraction wraps, so the
            // difference stays correct when Environment.TickCount rolls over.
            return !_lastDataRequestTickCount.TryGetValue(path, out var lastTickCount) || tickCount - lastTickCount >= _cacheExpirationTimeMilliseconds;
        }

        private void SetLastDataRequestTickCount(string path, int tickCount)
        {
            // ContainsKey followed by the indexer or TryAdd ends up like a plain indexer set. The
            // attribute and version stamps below use the same pattern.
            if (_lastDataRequestTickCount.ContainsKey(path))
            {
                _lastDataRequestTickCount[path] = tickCount;
            }
            else
            {
                _lastDataRequestTickCount.TryAdd(path, tickCount);
            }
        }

        /// <summary>
        /// The same five-second rule, kept per path, for the attribute and version caches.
        /// </summary>
        private bool IsTimeToUpdateAttributes(string virtualPath, int tickCount)
        {
            return !_lastAttributesRequestTickCount.TryGetValue(virtualPath, out var lastTickCount) || tickCount - lastTickCount >= _cacheExpirationTimeMilliseconds;
        }

        private void SetLastAttributesRequestTickCount(string virtualPath, int tickCount)
        {
            if (_lastAttributesRequestTickCount.ContainsKey(virtualPath))
                _lastAttributesRequestTickCount[virtualPath] = tickCount;
            else
                _lastAttributesRequestTickCount.TryAdd(virtualPath, tickCount);
        }

        private bool IsTimeToUpdateVersions(string virtualPath, int tickCount)
        {
            return !_lastVersionsRequestTickCount.TryGetValue(virtualPath, out var lastTickCount) || tickCount - lastTickCount >= _cacheExpirationTimeMilliseconds;
        }

        private void SetLastVersionsRequestTickCount(string virtualPath, int tickCount)
        {
            if (_lastVersionsRequestTickCount.ContainsKey(virtualPath))
                _lastVersionsRequestTickCount[virtualPath] = tickCount;
            else
                _lastVersionsRequestTickCount.TryAdd(virtualPath, tickCount);
        }

        private bool IsTimeToUpdateSubscribes(int tickCount)
        {
            return _lastSubscribesRequestTickCount == 0 || tickCount - _lastSubscribesRequestTickCount >= _cacheExpirationTimeMilliseconds;
        }

        private void SetLastSubscribesRequestTickCount(int tickCount)
        {
            _lastSubscribesRequestTickCount = tickCount;
        }

        /// <summary>
        /// Обертка для десериализованного объекта из api
        /// </summary>
        /// <param name="obj">Объект из api</param>
        /// <param name="virtualPath">Путь в системе</param>
        /// <returns></returns>
        private FileSystemElement Convert(ObjectDto obj, string virtualPath)
        {
            FileSystemElement element;
            // Folders carry aggregate flags (locked, system, deleted and being-edited objects
            // inside) and have no explorer path. Files use BodyId as ExplorerPathGuid and map to
            // _workfolder plus BodyId, so a new server body means a new local file name.
            if (obj.Type == DiskItemType.Directory)
            {
                element = new FileSystemElement
                {
                    Guid = obj.Guid,
                    Type = FileSystemElementType.Directory,
                    ParentVirtualPath = Path.GetDirectoryName(virtualPath),
                    Description = obj.Description,
                    CreationTime = obj.CreatedTime,
                    ModifiedTime = obj.ModifiedTime,
                    IsReadOnly = obj.IsReadOnly,
                    IsDeleted = obj.IsDeleted,
                    IsLocked = obj.HasLockedObjects,
                    HasSystemElements = obj.HasSystemObjects,
                    HasDeletedElements = obj.HasDeletedObjects,
                    IsBeingEdited = obj.HasBeingEditedObjects,
                };
            }
            else
            {
                var bodyId = obj.BodyId;
                element = new FileSystemElement
                {
                    Guid = obj.Guid,
                    Type = FileSystemElementType.File,
                    ParentVirtualPath = Path.GetDirectoryName(virtualPath),
                    Description = obj.Description,
                    CreationTime = obj.CreatedTime,
                    ModifiedTime = obj.ModifiedTime,
                    IsReadOnly = obj.IsReadOnly,
                    IsDeleted = obj.IsDeleted,
                    IsLocked = obj.IsLocked(),
                    IsBeingEdited = obj.IsBeingEdited(),
                    ExplorerPathGuid = bodyId,
                    ExplorerPath = Path.Combine(_workfolder, bodyId),
                    Length = obj.Length,
                    Hash = obj.Hash,
                    LockUser = obj.LockUser
                };
            }

            return element;
        }

        /// <summary>
        /// Обертка для отображения объекта в проводнике
        /// </summary>
        /// <param name="element">Элемент</param>
        /// <param name="fromRecycleBin">Обратиться к элементу из корзины</param>
        /// <returns></returns>
        private FileInformation Convert(FileSystemElement element, bool fromRecycleBin)
        {
            // Builds what Dokan shows for an element. When the backing file exists, a file uses
            // its real length and times instead of the server's, so local edits not yet uploaded
            // show their own size.
            FileInformation result;
            if (element.Type == FileSystemElementType.Directory)
            {
                result = new FileInformation
                {
                    Attributes = FileAttributes.Directory,
                    CreationTime = element.CreationTime,
                    LastWriteTime = element.ModifiedTime,
                    FileName = element.Description,
                };

                if (fromRecycleBin)
                {
                    // In the recycle-bin view a folder is read-only when locked, read-only or
                    // holding system elements; elsewhere only locked or read-only count.
                    if ((!(!element.IsLocked && !element.IsReadOnly) || element.HasSystemElements))
                        result.Attributes |= FileAttributes.ReadOnly;
                }
                else
                {
                    if ((element.IsLocked || element.IsReadOnly))
                        result.Attributes |= FileAttributes.ReadOnly;
                }
            }
            else
            {
                result = new FileInformation
                {
                    Attributes = FileAttributes.Archive,
                    CreationTime = element.CreationTime,
                    FileName = element.Description,
                    LastWriteTime = element.ModifiedTime,
                    Length = element.Length,
                };

                var info = new FileInfo(element.ExplorerPath);
                if (info.Exists)
                {
                    result.Length = info.Length;
                    result.CreationTime = info.CreationTime;
                    result.LastWriteTime = info.LastWriteTime;
                }

                // Guid-less entries are local temp files and are shown Hidden.
                if (string.IsNullOrEmpty(element.Guid))
                    result.Attributes |= FileAttributes.Hidden;

                if (element.IsLocked || element.IsReadOnly || element.IsDeleted)
                    result.Attributes |= FileAttributes.ReadOnly;

                // Offline, a file is read-only unless it is marked as being edited.
                if (!IsOnline && !element.IsBeingEdited)
                    result.Attributes |= FileAttributes.ReadOnly;
            }

            // An archived project shows every entry read-only, whatever the element's own flags.
            if (_isArchived)
                result.Attributes |= FileAttributes.ReadOnly;

            return result;
        }

        /// <summary>
        /// These are prefix tests on the raw string, so any path that begins with the folder name
        /// matches. IsAgreements is the only exact comparison.
        /// </summary>
        private bool IsFromDocuments(string virtualPath) => virtualPath.StartsWith($@"{Path.DirectorySeparatorChar}Документы проекта");
        private bool IsFromLink(string virtualPath) => virtualPath.StartsWith($@"{Path.DirectorySeparatorChar}Ссылки");
        private bool IsFromAgreements(string virtualPath) => virtualPath.StartsWith($@"{Path.DirectorySeparatorChar}Согласования");
        private bool IsFromRecycleBin(string virtualPath) => virtualPath.StartsWith($@"{Path.DirectorySeparatorChar}Корзина");
        private bool IsAgreements(string virtualPath) => virtualPath == $@"{Path.DirectorySeparatorChar}Согласования";

        /// <summary>
        /// Appends a guid-less, read-only \Корзина folder to the root's server listing unless one
        /// is already there.
        /// </summary>
        private void AddRecycleBin(ref List<ObjectDto> children)
        {
            if (children.Any(c => c.Description == "Корзина"))
                return;

            var element = new ObjectDto
            {
                HasDeletedObjects = true,
                CreatedTime = DateTime.MinValue,
                Description = "Корзина",
                Guid = string.Empty,
                IsReadOnly = true,
                Type = DiskItemType.Directory,
                ModifiedTime = DateTime.MinValue,
            };

            children.Add(element);
        }

        private void AddRecycleBin(List<KeyValuePair<string, FileSystemElement>> children)
        {
            // The offline form of the above: it checks by key and adds the element built by
            // GetRecycleBin.
            if (children.Any(pair => pair.Key == $@"{Path.DirectorySeparatorChar}Корзина"))
                return;

            var element = GetRecycleBin();

            children.Add(new KeyValuePair<string, FileSystemElement>($@"{Path.DirectorySeparatorChar}Корзина", element));
        }

        /// <summary>
        /// Returns a new instance on each call, parented at the root, with an empty Guid and
        /// minimum dates.
        /// </summary>
        private FileSystemElement GetRecycleBin()
        {
            return new FileSystemElement
            {
                HasDeletedElements = true,
                CreationTime = DateTime.MinValue,
                Description = "Корзина",
                Guid = string.Empty,
                IsReadOnly = true,
                Type = FileSystemElementType.Directory,
                ModifiedTime = DateTime.MinValue,
                ParentVirtualPath = $@"{Path.DirectorySeparatorChar}",
            };
        }

        /// <summary>
        /// Clones the \Ссылки object and renames the copy, so \Согласования carries the same guid
        /// and flags. If \Ссылки is absent, First throws.
        /// </summary>
        private void AddAgreements(ref List<ObjectDto> children)
        {
            if (children.Any(c => c.Description == "Согласования"))
                return;

            var links = children.First(c => c.Description == "Ссылки");
            children.Add(GetAgreements(links));
        }

        private void AddAgreements(List<KeyValuePair<string, FileSystemElement>> children, FileSystemElement links)
        {
            if (children.Any(pair => pair.Key == $@"{Path.DirectorySeparatorChar}Согласования"))
                return;

            // The offline form: it clones the \Ссылки element through Clone1 instead of cloning a
            // server object.
            var agreements = links.Clone1();
            agreements.Description = "Согласования";
            children.Add(new KeyValuePair<string, FileSystemElement>($@"{Path.DirectorySeparatorChar}Согласования", agreements));
        }

        private ObjectDto GetAgreements(ObjectDto links)
        {
            var agreements = links.Clone() as ObjectDto;
            agreements.Description = "Согласования";

            return agreements;
        }
        
        private FileSystemElement GetAgreements1(ObjectDto links)
        {
            return Convert(GetAgreements(links), $@"{Path.DirectorySeparatorChar}");
        }

        /// <summary>
        /// A timer-driven upload pass over every not-synced SQLite row. For each server-backed row
        /// it compares the row with its lsdElement snapshot to find local moves, renames and edits,
        /// fetches the server's current object, and then either raises conflicts or replays the
        /// change. Two failed fetches or uploads end the whole pass early.
        /// </summary>
        private async void SynchronizeAsync(object sender, ElapsedEventArgs e)
        {
            if (!IsOnline || _isArchived)
                return;

            var pairs = _sqliteCache.GetAllNotSynced();
            // When there is nothing pending, no SyncStarted is raised.
            if (pairs == null)
            {
                Debug("SynchronizeAsync: nothing to sync");

                return;
            }

            SyncStarted?.Invoke("Синхронизация файлов...");

            foreach (var pair in pairs)
            {
                // Going offline or being cancelled in the middle of the pass stops it at once, but
                // SyncCompleted is still raised so listeners see the pass end.
                if (!IsOnline || _ct.IsCancellationRequested)
                {
                    SyncCompleted?.Invoke();

                    return;
                }

                var virtualPath = pair.Key;

                var notSyncedElement = pair.Value;

                var guid = notSyncedElement.Guid;
                // A temp file has no server object to compare against, so it is never uploaded
                // here.
                if (string.IsNullOrEmpty(guid))
                {
                    Debug("SynchronizeAsync: " + virtualPath + " is temp file, skipping");

                    continue;
                }

                // GetNotSyncedLSD supplies the snapshot that the local row is compared against.
                // Without it no comparison is possible, so the row is skipped and stays pending.
                var lsdElement = _sqliteCache.GetNotSyncedLSD(virtualPath);
                if (lsdElement == null)
                {
                    Warn("SynchronizeAsync: " + virtualPath + " lsdElement is null");

                    continue;
                }

                IsObjectModifiedLocally(notSyncedElement, lsdElement, out bool isMovedLocally, out bool isRenamedLocally, out bool isModifiedLocally);

                // A row with no local change needs no work, even if the server copy changed in the
                // meantime.
                if (!isMovedLocally && !isRenamedLocally && !isModifiedLocally)
                {
                    Debug("SynchronizeAsync: " + virtualPath + " not modified locally");

                    continue;
                }

                FileSystemElement actualElementFromServer = null;

                var tries = 0;
                var triesExhausted = false;
                ObjectDto obj = null;

                // The fromlink flag is false, so the server object for the real location is
                // fetched, not a link view.
                var uri = $"{_server}/api/nanodisk/data/v1/objects/dto?guid={guid}&fromlink={false}&computer=" + MachineHelper.FQDN.Escape();
                while (!triesExhausted && !_ct.IsCancellationRequested)
                {
                    Trace("SynchronizeAsync: uri=" + uri + " (bg)");
                    try
                    {
                        obj = await _httpClient.GetAsync<ObjectDto>(uri, false, _ct).ConfigureAwait(false);
                        break;
                    }
                    catch (Exception)
                    {
                    }
                    ++tries;
                    triesExhausted = tries == _retryCount;
                }
                if (_ct.IsCancellationRequested)
                {
                    SyncCompleted?.Invoke();

                    return;
                }

                // Both fetch tries failed. The loop stops for every remaining row, not just this
                // one, and SyncCompleted is raised after the loop.
                if (triesExhausted)
                    break;

                // A null object means the server no longer has it. One conflict is raised per kind
                // of local change, so a file that was both renamed and edited produces two.
                if (obj == null)
                {
                    if (isMovedLocally)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.MovedLocallyButErasedRemotely);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);
                    }

                    if (isRenamedLocally)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.RenamedLocallyButErasedRemotely);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);
                    }

                    if (isModifiedLocally)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.ModifiedLocallyButErasedRemotely);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);
                    }

                    Warn("SynchronizeAsync: " + virtualPath + " erased by another user");

                    continue;
                }

                actualElementFromServer = Convert(obj, virtualPath);

                if (actualElementFromServer == null)
                {
                    Warn("SynchronizeAsync: " + virtualPath + " element is null");

                    continue;
                }

                // A server-side lock, or a move to the recycle bin, also produces one conflict per
                // kind of local change. The local row stays not-synced.
                if (actualElementFromServer.IsLocked)
                {
                    if (isMovedLocally)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.MovedLocallyButLocked);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);
                    }

                    if (isRenamedLocally)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.RenamedLocallyButLocked);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);
                    }

                    if (isModifiedLocally)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.ModifiedLocallyButLocked);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);
                    }

                    Warn("SynchronizeAsync: " + virtualPath + " locked by another user");

                    continue;
                }

                if (actualElementFromServer.IsDeleted)
                {
                    if (isMovedLocally)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.MovedLocallyButDeleted);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);
                    }

                    if (isRenamedLocally)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.RenamedLocallyButDeleted);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);
                    }

                    if (isModifiedLocally)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.ModifiedLocallyButDeleted);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);
                    }

                    Warn("SynchronizeAsync: " + virtualPath + " deleted (to recycle bin) by another user");

                    continue;
                }

                // Remote changes are measured against the same snapshot: parent path, description,
                // and modification time compared to the second.
                var isMovedRemotey = lsdElement.ParentVirtualPath != actualElementFromServer.ParentVirtualPath;
                var isRenamedRemotely = lsdElement.Description != actualElementFromServer.Description;

                var modifiedTimeLSD = lsdElement.ModifiedTime;
                var modifiedTimeServer = actualElementFromServer.ModifiedTime;
                var isModifiedRemotely = !DateTimeHelper.IsDatesEqualSecondsAccuracy(modifiedTimeLSD, modifiedTimeServer); 
                // Different times alone are not enough when the sizes match; then only a hash
                // difference counts. For example, same length, times 1 s apart and equal hashes
                // means not modified remotely, while different lengths keep it modified.
                if (isModifiedRemotely)
                {
                    if (actualElementFromServer.Length == lsdElement.Length)
                        isModifiedRemotely = actualElementFromServer.Hash != lsdElement.Hash;
                }

                // The three local-change blocks run in this order, and a conflict in any of them
                // skips the rest of this row. A move or rename with no remote change is replayed
                // through Move.
                if (isMovedLocally)
                {
                    if (isMovedRemotey)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.MovedLocallyButMovedRemovely);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);
                        
                        continue;
                    }

                    if (isRenamedRemotely)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.MovedLocallyButRenamedRemovely);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);

                        continue;
                    }

                    if (isModifiedRemotely)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.MovedLocallyButModifiedRemovely);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);

                        continue;
                    }

                    var oldName = Path.Combine(lsdElement.ParentVirtualPath, lsdElement.Description);
                    var newName = Path.Combine(notSyncedElement.ParentVirtualPath, notSyncedElement.Description);
                    var isOldTemp = FileManager.IsTempFile(lsdElement.Description);
                    var isNewTemp = FileManager.IsTempFile(notSyncedElement.Description);

                    // The not-synced row, including unsynced data, is deleted before Move runs;
                    // Move then writes a fresh SQLite row for newName.
                    _sqliteCache.Delete(virtualPath, true);

                    Move(oldName, newName, isOldTemp, isNewTemp, lsdElement.Type == FileSystemElementType.Directory);
                }

                if (isRenamedLocally)
                {
                    if (isMovedRemotey)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.RenamedLocallyButMovedRemotely);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);

                        continue;
                    }

                    if (isRenamedRemotely)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.RenamedLocallyButRenamedRemotely);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);

                        continue;
                    }

                    if (isModifiedRemotely)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.MovedLocallyButModifiedRemovely);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);

                        continue;
                    }

                    var oldName = Path.Combine(lsdElement.ParentVirtualPath, lsdElement.Description);
                    var newName = Path.Combine(notSyncedElement.ParentVirtualPath, notSyncedElement.Description);
                    var isOldTemp = FileManager.IsTempFile(lsdElement.Description);
                    var isNewTemp = FileManager.IsTempFile(notSyncedElement.Description);

                    _sqliteCache.Delete(virtualPath, true);

                    Move(oldName, newName, isOldTemp, isNewTemp, lsdElement.Type == FileSystemElementType.Directory);
                }

                if (isModifiedLocally)
                {
                    if (isMovedRemotey)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.ModifiedLocallyButMovedRemotely);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);

                        continue;
                    }

                    if (isRenamedRemotely)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.ModifiedLocallyButRenamedRemotely);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);

                        continue;
                    }

                    if (isModifiedRemotely)
                    {
                        var conflict = _conflictsManager.AddConflict(this, lsdElement, notSyncedElement, actualElementFromServer, virtualPath, ConflictType.ModifiedLocallyButModifiedRemotely);
                        ConflictFound?.Invoke(conflict, _server, _projectGuid);

                        continue;
                    }

                    // Only a local edit with no remote change of any kind is uploaded, aimed at
                    // the server's guid and current description.
                    lock (_uploadingFiles)
                    {
                        _uploadingFiles.AddIfNotExist(virtualPath);
                    }

                    UploadProgressChanged?.Invoke(_diskLetter + ":" + virtualPath, _server, -1);

                    ObjectDto newObj = null;

                    tries = 0;
                    triesExhausted = false;

                    while (!triesExhausted && !_ct.IsCancellationRequested)
                    {
                        try
                        {
                            // FileShare.ReadWrite lets the upload read the file while an editor
                            // still has it open. Each try opens a new stream.
                            using (var fs = new FileStream(notSyncedElement.ExplorerPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, _buffer))
                            using (var content = new StreamContent(fs, _buffer))
                            {
                                content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/binary");
                                content.Headers.ContentLength = fs.Length;

                                var fileInfo = new FileInfo(notSyncedElement.ExplorerPath);
                                // The local file's UTC creation and write times are sent with the
                                // upload.
                                uri = _server + "/api/nanodisk/data/v1/files/upload?guid=" + actualElementFromServer.Guid + "&name=" + actualElementFromServer.Description.Escape() +
                                "&createtime=" + DateTimeExtension.ConvertToUniversalString(fileInfo.CreationTimeUtc) +
                                "&modifytime=" + DateTimeExtension.ConvertToUniversalString(fileInfo.LastWriteTimeUtc) +
                                "&computer=" + MachineHelper.FQDN.Escape();
                                Trace("SynchronizeAsync: uri=" + uri + " (bg)");
                                using (var response = await _httpClient.PostAsync(uri, content, false, _ct).ConfigureAwait(false))
                                using (response.EnsureSuccessStatusCode())
                                {
                                    var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                                    newObj = JsonConvert.DeserializeObject<ObjectDto>(json);
                                }
                            }

                            break;

                        }
                        catch (Exception)
                        {
                        }
                        ++tries;
                        triesExhausted = tries == _retryCount;
                    }
                    if (_ct.IsCancellationRequested)
                    {
                        SyncCompleted?.Invoke();

                        lock (_uploadingFiles)
                        {
                            _uploadingFiles.Remove(virtualPath);
                        }

                        return;
                    }

                    if (triesExhausted)
                    {
                        lock (_uploadingFiles)
                        {
                            _uploadingFiles.Remove(virtualPath);
                        }

                        // Two failed uploads stop the pass for all remaining rows, just like
                        // failed fetches above.
                        break;
                    }

                    UploadProgressChanged?.Invoke(_diskLetter + ":" + virtualPath, _server, 100);

                    if (newObj != null)
                    {
                        // The server gives the new upload a new BodyId, so the local content is
                        // copied to the matching explorer file name. If the copy fails it is
                        // logged, and the cache still switches to the new element.
                        try
                        {
                            var newExplorerPath = Path.Combine(Path.GetDirectoryName(notSyncedElement.ExplorerPath), newObj.BodyId);
                            File.Copy(notSyncedElement.ExplorerPath, newExplorerPath, true);
                        }
                        catch (Exception ex1)
                        {
                            Error(ex1, "SynchronizeAsync: can't duplicate local copy with new bodyId");
                        }

                        actualElementFromServer = Convert(newObj, virtualPath);

                        AddToMemoryCacheOrUpdate(virtualPath, actualElementFromServer);
                        // true as the third argument appears only on the SQLite writes made after
                        // a successful upload.
                        _sqliteCache.AddOrUpdate(virtualPath, actualElementFromServer, true, false);

                        Info("SynchronizeAsync: object \"" + virtualPath + "\" successfully synced");
                    }
                    else
                    {
                        Warn("SynchronizeAsync: newObj is null");
                    }

                    lock (_uploadingFiles)
                    {
                        _uploadingFiles.Remove(virtualPath);
                    }
                    newObj = null;
                }

                actualElementFromServer = null;
                obj = null;
            }

            SyncCompleted?.Invoke();
        }

        private async Task InitialSync(string virtualPath)
        {
            // A per-file upload requested by the initial sync service. It is skipped offline, for
            // archived projects, for temp names, for uncached paths, and for guids that SQLite
            // already marks as initially synced.
            if (!IsOnline || _isArchived)
                return;

            if (FileManager.IsTempFile(virtualPath))
            {
                Debug($"{nameof(InitialSync)}: virtualPath={virtualPath} - temp file, no need to sync");
                
                return;
            }

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn($"{nameof(InitialSync)}: virtualPath={virtualPath} - element is null");
                
                return;
            }

            if (_sqliteCache.IsInitialSynced(outElement.Guid))
            {
                Debug($"{nameof(InitialSync)}: virtualPath={virtualPath} - already synced");
                
                return;
            }

            await InitialSync1(virtualPath, outElement.ExplorerPath, outElement.Guid, outElement.Description).ConfigureAwait(false);
        }

        private async Task InitialSync1(string virtualPath, string explorerPath, string guid, string description)
        {
            // Uploads a local file as it is, with no change detection or conflict checks. A
            // missing or zero-length file is skipped, so an empty file is never uploaded here.
            var fileInfo = new FileInfo(explorerPath);
            if (!fileInfo.Exists)
            {
                Warn($"{nameof(InitialSync1)}: virtualPath={virtualPath}, explorerPath={explorerPath}, guid={guid}, description={description} - file \"{explorerPath}\" does not exist");
                
                return;
            }
            if (fileInfo.Length == 0)
            {
                Debug($"{nameof(InitialSync1)}: virtualPath={virtualPath}, explorerPath={explorerPath}, guid={guid}, description={description} - empty file, no need to sync");

                return;
            }

            lock (_uploadingFiles)
            {
                _uploadingFiles.AddIfNotExist(virtualPath);
            }

            // Unlike the other upload paths, SyncStarted here carries the drive-letter path of the
            // file.
            SyncStarted?.Invoke(_diskLetter + ":" + virtualPath);

            ObjectDto newObj = null;

            var tries = 0;
            var triesExhausted = false;

            while (!triesExhausted && !_ct.IsCancellationRequested)
            {
                try
                {
                    using (var fs = new FileStream(explorerPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, _buffer))
                    using (var content = new StreamContent(fs, _buffer))
                    {
                        content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/binary");
                        content.Headers.ContentLength = fs.Length;

                        var uri = _server + "/api/nanodisk/data/v1/files/upload?guid=" + guid + "&name=" + description.Escape() +
                            "&createtime=" + DateTimeExtension.ConvertToUniversalString(fileInfo.CreationTimeUtc) +
                            "&modifytime=" + DateTimeExtension.ConvertToUniversalString(fileInfo.LastWriteTimeUtc) +
                            "&computer=" + MachineHelper.FQDN.Escape();
                        Trace("SynchronizeAsync: uri=" + uri + " (bg)");
                        using (var response = await _httpClient.PostAsync(uri, content, false, _ct).ConfigureAwait(false))
                        using (response.EnsureSuccessStatusCode())
                        {
                            var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            newObj = JsonConvert.DeserializeObject<ObjectDto>(json);
                        }
                    }

                    break;

                }
                catch (Exception)
                {
                }
                ++tries;
                triesExhausted = tries == _retryCount;
            }

            // After two failed tries newObj stays null. The code below then logs a warning and
            // still reports 100 percent and SyncCompleted.
            if (_ct.IsCancellationRequested)
            {
                SyncCompleted?.Invoke();

                lock (_uploadingFiles)
                {
                    _uploadingFiles.Remove(virtualPath);
                }

                return;
            }

            UploadProgressChanged?.Invoke(_diskLetter + ":" + virtualPath, _server, 100);

            if (newObj != null)
            {
                try
                {
                    // The local content is copied under the new BodyId so the explorer path of the
                    // refreshed element points at an existing file.
                    var newExplorerPath = Path.Combine(Path.GetDirectoryName(explorerPath), newObj.BodyId);
                    File.Copy(explorerPath, newExplorerPath, true);
                }
                catch (Exception ex1)
                {
                    Error(ex1, "InitialSync1: can't duplicate local copy with new bodyId");
                }

                var actualElementFromServer = Convert(newObj, virtualPath);

                AddToMemoryCacheOrUpdate(virtualPath, actualElementFromServer);
                _sqliteCache.AddOrUpdate(virtualPath, actualElementFromServer, true, false);

                Info($"{nameof(InitialSync1)}: virtualPath={virtualPath}, explorerPath={explorerPath}, guid={guid}, description={description} - successfully synced");
            }
            else
            {
                Warn($"{nameof(InitialSync1)}: virtualPath={virtualPath}, explorerPath={explorerPath}, guid={guid}, description={description} - newObj is null");
            }

            lock (_uploadingFiles)
            {
                _uploadingFiles.Remove(virtualPath);
            }

            SyncCompleted?.Invoke();
        }

        private async Task SynchronizeNotInitialSynced()
        {
            Debug($"SynchronizeNotInitialSynced");

            // Uploads pending initial syncs one after another, awaiting each. It runs at startup
            // when online and again after reconnection.
            var notInitialSynced = _sqliteCache.GetAllNotInitialSynced();
            if (notInitialSynced == null)
                return;

            foreach (var pair in notInitialSynced)
            {
                var virtualPath = pair.Key;

                // Temp names in SQLite are skipped rather than uploaded.
                if (FileManager.IsTempFile(virtualPath))
                {
                    Debug($"{nameof(SynchronizeNotInitialSynced)}: virtualPath={virtualPath} - temp file, no need to upload");

                    continue;
                }

                var element = pair.Value;

                await InitialSync1(virtualPath, element.ExplorerPath, element.Guid, element.Description).ConfigureAwait(false);
            }
        }

        private void IsObjectModifiedLocally(FileSystemElement notSyncedElement, FileSystemElement lsdElement, out bool isMovedLocally, out bool isRenamedLocally, out bool isModifiedLocally)
        {
            // Checks run in order of cost: parent path and name, then modification time to the
            // second, then file length, and a full file hash only when time and length agree. When
            // the local file is missing, only the time decides.
            isMovedLocally = lsdElement.ParentVirtualPath != notSyncedElement.ParentVirtualPath;
            isRenamedLocally = lsdElement.Description != notSyncedElement.Description;
            var modifiedTimeLSD = lsdElement.ModifiedTime;
            var modifiedTimeNotSynced = notSyncedElement.ModifiedTime;
            isModifiedLocally = !DateTimeHelper.IsDatesEqualSecondsAccuracy(modifiedTimeLSD, modifiedTimeNotSynced);
            if (!isModifiedLocally)
            {
                var file = new FileInfo(notSyncedElement.ExplorerPath);
                if (file.Exists)
                {
                    isModifiedLocally = !(lsdElement.Length == file.Length);
                    if (!isModifiedLocally)
                    {
                        var hash = FileManager.GetFileHash(notSyncedElement.ExplorerPath);
                        isModifiedLocally = hash != lsdElement.Hash;
                    }
                }
            }

            Debug($"{nameof(IsObjectModifiedLocally)}: isMovedLocally={isMovedLocally}, isRenamedLocally={isRenamedLocally}, isModifiedLocally={isModifiedLocally}");
        }

        public async Task UploadFileAsync(string virtualPath, FileSystemElement notSyncedElement, FileSystemElement actualElementFromServer)
        {
            // A public single-file upload with the same request and follow-up as SynchronizeAsync,
            // but without change detection or conflict checks. Unlike InitialSync1, exhausted
            // tries return early after raising SyncCompleted.
            Debug("UploadFileAsync: virtualPath=" + virtualPath);

            SyncStarted?.Invoke(virtualPath);

            lock (_uploadingFiles)
            {
                _uploadingFiles.AddIfNotExist(virtualPath);
            }

            UploadProgressChanged?.Invoke(_diskLetter + ":" + virtualPath, _server, -1);

            ObjectDto newObj = null;

            var tries = 0;
            var triesExhausted = false;

            while (!triesExhausted && !_ct.IsCancellationRequested)
            {
                try
                {
                    using (var fs = new FileStream(notSyncedElement.ExplorerPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, _buffer))
                    using (var content = new StreamContent(fs, _buffer))
                    {
                        content.Headers.ContentType = System.Net.Http.Headers.MediaTypeHeaderValue.Parse("application/binary");
                        content.Headers.ContentLength = fs.Length;

                        var fileInfo = new FileInfo(notSyncedElement.ExplorerPath);
                        var uri = _server + "/api/nanodisk/data/v1/files/upload?guid=" + actualElementFromServer.Guid + "&name=" + actualElementFromServer.Description.Escape() +
                            "&createtime=" + DateTimeExtension.ConvertToUniversalString(fileInfo.CreationTimeUtc) +
                            "&modifytime=" + DateTimeExtension.ConvertToUniversalString(fileInfo.LastWriteTimeUtc) +
                            "&computer=" + MachineHelper.FQDN.Escape();
                        Trace("UploadFileAsync: uri=" + uri + " (bg)");
                        using (var response = await _httpClient.PostAsync(uri, content, false, _ct).ConfigureAwait(false))
                        using (response.EnsureSuccessStatusCode())
                        {
                            var json = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                            newObj = JsonConvert.DeserializeObject<ObjectDto>(json);
                        }
                    }

                    break;

                }
                catch (Exception)
                {
                }
                ++tries;
                triesExhausted = tries == _retryCount;
            }

            if (_ct.IsCancellationRequested)
            {
                SyncCompleted?.Invoke();

                lock (_uploadingFiles)
                {
                    _uploadingFiles.Remove(virtualPath);
                }
                
                return;
            }

            // Failed uploads leave the local file and SQLite rows untouched, so a later pass can
            // retry.
            if (triesExhausted)
            {
                SyncCompleted?.Invoke();

                lock (_uploadingFiles)
                {
                    _uploadingFiles.Remove(virtualPath);
                }

                return;
            }

            UploadProgressChanged?.Invoke(_diskLetter + ":" + virtualPath, _server, 100);

            if (newObj != null)
            {
                try
                {
                    var newExplorerPath = Path.Combine(Path.GetDirectoryName(notSyncedElement.ExplorerPath), newObj.BodyId);
                    File.Copy(notSyncedElement.ExplorerPath, newExplorerPath, true);
                }
                catch (Exception ex1)
                {
                    Error(ex1, "UploadFileAsync: can't duplicate local copy with new bodyId");
                }

                actualElementFromServer = Convert(newObj, virtualPath);

                AddToMemoryCacheOrUpdate(virtualPath, actualElementFromServer);
                _sqliteCache.AddOrUpdate(virtualPath, actualElementFromServer, true, false);

                Info("UploadFileAsync: object \"" + virtualPath + "\" successfully synced");
            }
            else
            {
                Warn("UploadFileAsync: newObj is null");
            }

            lock (_uploadingFiles)
            {
                _uploadingFiles.Remove(virtualPath);
            }
            SyncCompleted?.Invoke();
        }

        /// <summary>
        /// Сохранить данные о проекте
        /// </summary>
        /// <param name="project">Проект</param>
        public void SetProjectInfo(ObjectDto project)
        {
            // Stores the disk figures, the drive letter and the archive flag in fields, and
            // persists them in the background with the customer text defaulted when it is empty.
            var totalSpace = project.TotalSpace;
            var freeSpace = project.FreeSpace;
            var customer = project.Customer;
            if (string.IsNullOrEmpty(customer))
                customer = "Заказчик не задан";

            _totalSpace = totalSpace;
            _freeSpace = freeSpace;
            _diskLetter = project.DiskLetter;
            _isArchived = project.IsArchive;

            Task.Run(() =>
            {
                _sqliteCache.SetProjectInfo(project.Description, project.DiskLetter, totalSpace, freeSpace, customer, project.Organization, project.IsArchive);
            }).ConfigureAwait(false);
            // Stamping the root makes GetDiskFreeSpace skip its own refresh for five seconds; root
            // listings ignore age anyway.
            SetLastDataRequestTickCount(Path.DirectorySeparatorChar.ToString(), Environment.TickCount);
        }

        /// <summary>
        /// Информация по свободному месту в папке диска
        /// </summary>
        /// <param name="totalSpace">Общий объём</param>
        /// <param name="freeSpace">Свободное место</param>
        /// <returns></returns>
        public void GetDiskFreeSpace(out long totalSpace, out long freeSpace)
        {
            // Offline, zero figures are reloaded from SQLite together with the archive flag.
            if (!IsOnline)
            {
                if (_totalSpace == 0 || _freeSpace == 0)
                {
                    _sqliteCache.GetProjectInfo(out _, out _, out _totalSpace, out _freeSpace, out _, out _, out _isArchived);
                }
            }

            // Answers right away from the fields; the server refresh below only affects later
            // calls.
            totalSpace = _totalSpace;
            freeSpace = _freeSpace;

            var isTimeToUpdate = IsTimeToUpdate($"{Path.DirectorySeparatorChar}", Environment.TickCount);
            // The root's listing stamp also serves as the timer for this refresh.
            if (!isTimeToUpdate || !IsOnline)
                return;

            Task.Run(async () =>
            {
                ObjectDto project = null;

                var tries = 0;
                var triesExhausted = false;
                var uri = $"{_server}/api/nanodisk/data/v1/objects/dto?guid={_projectGuid}&fromlink={false}&computer=" + MachineHelper.FQDN.Escape();
                while (!triesExhausted && !_ct.IsCancellationRequested)
                {
                    Trace("GetDiskFreeSpace: uri=" + uri + " (bg)");
                    try
                    {
                        project = await _httpClient.GetAsync<ObjectDto>(uri, false, _ct).ConfigureAwait(false);
                        break;
                    }
                    catch (Exception)
                    {
                    }
                    ++tries;
                    triesExhausted = tries == _retryCount;
                }
                if (_ct.IsCancellationRequested)
                    return;

                // A changed drive letter goes to DriveLetterChanged instead of SetProjectInfo,
                // leaving the fields unchanged. The same letter updates them.
                if (project != null)
                {
                    if (_diskLetter != project.DiskLetter)
                    {
                        if (DriveLetterChanged != null)
                            await DriveLetterChanged(project).ConfigureAwait(false);
                    }
                    else
                    {
                        SetProjectInfo(project);
                    }
                }
                else
                {
                    // A null project while still online raises ProjectDeleted. A null left by two
                    // failed tries also reaches this branch.
                    if (IsOnline)
                    {
                        if (ProjectDeleted != null)
                            await ProjectDeleted(_projectGuid).ConfigureAwait(false);
                    }
                }
            }, _ct).ConfigureAwait(false);
        }

        /// <summary>
        /// Обращение к api за объектом
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="virtualPath"></param>
        /// <returns></returns>
        public async Task<FileSystemElement> GetFileSystemElementAsync(string guid, string virtualPath)
        {
            // Fetches one object by guid, caches it under virtualPath with a fresh stamp, and
            // writes it to SQLite in the background. Returns null on cancellation or after two
            // failures.
            ObjectDto obj = null;

            var tries = 0;
            var triesExhausted = false;

            var uri = $"{_server}/api/nanodisk/data/v1/objects/dto?guid={guid}&fromlink={false}&computer=" + MachineHelper.FQDN.Escape();
            while (!triesExhausted && !_ct.IsCancellationRequested)
            {
                Trace("GetDiskFreeSpace: uri=" + uri + " (bg)");
                try
                {
                    obj = await _httpClient.GetAsync<ObjectDto>(uri, false, _ct).ConfigureAwait(false);
                    break;
                }
                catch (Exception)
                {
                }
                ++tries;
                triesExhausted = tries == _retryCount;
            }
            if (_ct.IsCancellationRequested)
                return null;

            if (triesExhausted)
                return null;

            var result = Convert(obj, virtualPath);

            AddToMemoryCacheOrUpdate(virtualPath, result);
            SetLastDataRequestTickCount(virtualPath, Environment.TickCount);

            Task.Run(() => { _sqliteCache.AddOrUpdate(virtualPath, result, false, false); }).ConfigureAwait(false);

            Debug($"{nameof(GetFileSystemElementAsync)}: guid={guid}, virtualPath={virtualPath} - returns {result}");

            return result;
        }

        private void AddVirtualPathToTree(string virtualPath)
        {
            Debug("AddVirtualPathToTree: virtualPath=" + virtualPath);
            
            // Adds one path to its parent's child list, and creates the list when the parent has
            // none. The child's own list is not touched.
            var parentVirtualPath = Path.GetDirectoryName(virtualPath);
            lock (_tree)
            {
                if (_tree.TryGetValue(parentVirtualPath, out var virtualPaths))
                    virtualPaths.AddIfNotExist(virtualPath);
                else
                    _tree.TryAdd(parentVirtualPath, new List<string> { virtualPath });
            }
        }

        private async Task GetObjectsDeepAsync(int level)
        {
            // Loads the project tree to the given depth in one request: a folder-to-children map
            // and a path-to-object map. The request has no retry loop, so its exceptions propagate
            // to the caller.
            var uri = $"{_server}/api/nanodisk/data/v1/projects/content?guid={_projectGuid}&computer={MachineHelper.FQDN.Escape()}&level={level}";
            Trace("GetObjectsDeepAsync: uri=" + uri + " (bg)");
            var (tree, cache) = await _httpClient.GetAsync<(Dictionary<string, List<string>> tree, Dictionary<string, ObjectDto> cache)>(uri, false, _ct).ConfigureAwait(false);
            var recycleBinPath = $"{Path.DirectorySeparatorChar}Корзина";

            foreach (var pair in tree)
            {
                // Server paths may use either slash, and both are converted to the platform
                // separator before being used as keys.
                var virtualPath = pair.Key.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);

                for (var i = 0; i < pair.Value.Count; i++)
                    pair.Value[i] = pair.Value[i].Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);

                // \Корзина is added to the root's child list, and its built-in element is cached
                // and saved below.
                if (virtualPath == $"{Path.DirectorySeparatorChar}")
                    pair.Value.Add(recycleBinPath);

                AddToChildrenOrUpdate(virtualPath, pair.Value);

                // Each folder from the tree map is stamped fresh, so FindFiles serves it from
                // memory for five seconds.
                SetLastDataRequestTickCount(virtualPath, Environment.TickCount);
            }

            ObjectDto links = null;
            var elementsToAdd = new List<KeyValuePair<string, FileSystemElement>>();
            foreach (var pair in cache)
            {
                var virtualPath = pair.Key.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar);
                if (links == null && virtualPath == $"{Path.DirectorySeparatorChar}Ссылки")
                {
                    links = pair.Value;
                }

                var element = Convert(pair.Value, virtualPath);

                elementsToAdd.Add(new KeyValuePair<string, FileSystemElement>(virtualPath, element));
                AddToMemoryCacheOrUpdate(virtualPath, element);
            }

            var recycleBin = GetRecycleBin();
            AddToMemoryCacheOrUpdate(recycleBinPath, recycleBin);
            elementsToAdd.Add(new KeyValuePair<string, FileSystemElement>($"{Path.DirectorySeparatorChar}Корзина", recycleBin));

            // All converted elements, the recycle bin included, are written to SQLite in a single
            // synchronous call.
            _sqliteCache.AddOrUpdate(elementsToAdd);
        }

        private void AddToMemoryCacheOrUpdate(string virtualPath, FileSystemElement element)
        {
            // Keeps the first instance stored for a path and copies the new values onto it.
            // Elements already handed out, for example in a listing's elements list, therefore see
            // the refresh.
            _cache.AddOrUpdate(virtualPath, element, (a, existingElement) =>
            {
                existingElement.HasDeletedElements = element.HasDeletedElements;
                existingElement.CreationTime = element.CreationTime;
                existingElement.Description = element.Description;
                existingElement.ExplorerPath = element.ExplorerPath;
                existingElement.ExplorerPathGuid = element.ExplorerPathGuid;
                existingElement.Guid = element.Guid;
                existingElement.Hash = element.Hash;
                existingElement.IsDeleted = element.IsDeleted;
                existingElement.IsLocked = element.IsLocked;
                existingElement.IsBeingEdited = element.IsBeingEdited;
                existingElement.LockUser = element.LockUser;
                existingElement.IsReadOnly = element.IsReadOnly;
                existingElement.Length = element.Length;
                existingElement.ModifiedTime = element.ModifiedTime;
                existingElement.ParentVirtualPath = element.ParentVirtualPath;
                existingElement.Type = element.Type;

                return existingElement;
            });
        }

        private void AddToChildrenOrUpdate(string virtualPath, List<string> virtualPaths)
        {
            // Null or empty lists are ignored, so a folder never gets an empty child list from
            // here. An existing list is cleared and refilled in place; a new entry stores the
            // caller's list object itself.
            if (virtualPaths == null || virtualPaths.Count == 0)
                return;

            lock (_tree)
            {
                if (_tree.TryGetValue(virtualPath, out var value))
                {
                    value.Clear();
                    value.AddRange(virtualPaths);
                }
                else
                    _tree.Add(virtualPath, virtualPaths);
            }
        }

        /// <summary>
        /// Replaces the leading \Корзина (8 characters) with \Документы проекта. For example,
        /// \Корзина\Plans\a.dwg becomes \Документы проекта\Plans\a.dwg, and \Корзина alone becomes
        /// \Документы проекта.
        /// </summary>
        private string ReplaceRecycleBinToProjectDocuments(string virtualPath) => $@"{Path.DirectorySeparatorChar}Документы проекта{virtualPath.Substring($@"{Path.DirectorySeparatorChar}Корзина".Length)}";

        public void DeleteFromSqliteCache(string virtualPath, bool deleteNotSynchronized = false)
        {
            _sqliteCache.Delete(virtualPath, deleteNotSynchronized);
        }

        public async Task<bool> LockObjectAsync(string virtualPath)
        {
            // The element must already be cached for its guid. The object the server returns
            // replaces the cached one, so IsLocked and LockUser update at once.
            virtualPath = TrimDriveLetter(virtualPath);

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("LockObjectAsync: virtualPath=" + virtualPath + " - outElement is null, returns false");

                return false;
            }

            ObjectDto obj = null;

            var tries = 0;
            var triesExhausted = false;

            while (!triesExhausted && !_ct.IsCancellationRequested)
            {
                var uri = _server + "/api/nanodisk/data/v1/objects/lock?guid=" + outElement.Guid + "&computer=" + MachineHelper.FQDN.Escape();
                try
                {
                    obj = await _httpClient.PostAsync<ObjectDto>(uri, false, _ct).ConfigureAwait(false);
                    break;
                }
                catch (Exception)
                {
                }
                ++tries;
                triesExhausted = tries == _retryCount;
            }
            if (_ct.IsCancellationRequested)
            {
                Warn("LockObjectAsync: virtualPath=" + virtualPath + " - canceled, returns false");

                return false;
            }

            if (!triesExhausted)
            {
                if (obj != null)
                {
                    var element = Convert(obj, virtualPath);
                    AddToMemoryCacheOrUpdate(virtualPath, element);
                    Task.Run(() => { _sqliteCache.AddOrUpdate(virtualPath, element, false, false); }).ConfigureAwait(false);
                    SetLastDataRequestTickCount(virtualPath, Environment.TickCount);
                }
            }

            // The result is true only when the server returned an object; exhausted tries leave
            // obj null and give false.
            var result = obj != null;

            Debug($"{nameof(LockObjectAsync)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public async Task<bool> UnlockObjectAsync(string virtualPath)
        {
            // Mirrors LockObjectAsync with the unlock request: the returned object refreshes the
            // cache, SQLite and the path's stamp.
            virtualPath = TrimDriveLetter(virtualPath);

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("UnlockObjectAsync: virtualPath=" + virtualPath + " - outElement is null, returns false");

                return false;
            }

            ObjectDto obj = null;

            var tries = 0;
            var triesExhausted = false;

            while (!triesExhausted && !_ct.IsCancellationRequested)
            {
                var uri = _server + "/api/nanodisk/data/v1/objects/unlock?guid=" + outElement.Guid + "&computer=" + MachineHelper.FQDN.Escape();
                try
                {
                    obj = await _httpClient.PostAsync<ObjectDto>(uri, false, _ct).ConfigureAwait(false);
                    break;
                }
                catch (Exception)
                {
                }
                ++tries;
                triesExhausted = tries == _retryCount;
            }
            if (_ct.IsCancellationRequested)
            {
                Warn("UnlockObjectAsync: virtualPath=" + virtualPath + " - canceled, returns false");

                return false;
            }

            if (!triesExhausted)
            {
                if (obj != null)
                {
                    var element = Convert(obj, virtualPath);
                    AddToMemoryCacheOrUpdate(virtualPath, element);
                    Task.Run(() => { _sqliteCache.AddOrUpdate(virtualPath, element, false, false); }).ConfigureAwait(false);
                    SetLastDataRequestTickCount(virtualPath, Environment.TickCount);
                }
            }

            var result = obj != null;

            Debug($"{nameof(UnlockObjectAsync)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public bool IsObjectBeingEdited(string virtualPath)
        {
            // Reads the cached flag only. An uncached path logs a warning and answers false;
            // IsObjectLocked below works the same way.
            virtualPath = TrimDriveLetter(virtualPath);

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("IsObjectBeingEdited: virtualPath=" + virtualPath + " - outElement is null, returns false");

                return false;
            }

            Debug($"{nameof(IsObjectBeingEdited)}: virtualPath={virtualPath} - returns {outElement.IsBeingEdited}");

            return outElement.IsBeingEdited;
        }

        public bool IsObjectLocked(string virtualPath)
        {
            virtualPath = TrimDriveLetter(virtualPath);

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("IsObjectLocked: virtualPath=" + virtualPath + " - outElement is null, returns false");

                return false;
            }

            Debug($"{nameof(IsObjectLocked)}: virtualPath={virtualPath} - returns {outElement.IsLocked}");

            return outElement.IsLocked;
        }

        public bool IsFileUnavailable(string virtualPath)
        {
            // The list only grows, so once a download has failed for a path this keeps answering
            // true.
            virtualPath = TrimDriveLetter(virtualPath);

            lock (_unavailableFiles)
            {
                var result = _unavailableFiles.Contains(virtualPath);
                Debug($"{nameof(IsFileUnavailable)}: virtualPath={virtualPath} - returns {result}");
                return result;
            }
        }

        public bool IsFileDownloading(string virtualPath)
        {
            virtualPath = TrimDriveLetter(virtualPath);

            lock (_downloading)
            {
                var result = _downloading.Contains(virtualPath);
                Debug($"{nameof(IsFileDownloading)}: virtualPath={virtualPath} - returns {result}");
                return result;
            }
        }

        public bool IsObjectInConflict(string virtualPath)
        {
            virtualPath = TrimDriveLetter(virtualPath);

            // Conflict state lives in ConflictsManager, keyed by the path with the drive letter
            // trimmed.
            var result = _conflictsManager.Has(virtualPath);

            Debug($"{nameof(IsObjectInConflict)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public async Task<bool> IsSubscribedOnFileChanges(string virtualPath)
        {
            virtualPath = TrimDriveLetter(virtualPath);

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("IsSubscribedOnFileChanges: virtualPath=" + virtualPath + " - outElement is null, returns false");

                return false;
            }

            var result = false;
            // The subscription list is fetched again when five seconds have passed or when it is
            // empty, so an empty list is requested on every call.
            var isEmpty = IsTimeToUpdateSubscribes(Environment.TickCount);
            if (!isEmpty)
            {
                lock (_subscribes)
                {
                    isEmpty = _subscribes.Count == 0;
                }
            }
            List<string> temp = null;
            if (isEmpty)
            {
                var tries = 0;
                var triesExhausted = false;

                while (!triesExhausted && !_ct.IsCancellationRequested)
                {
                    // Asks with the element's guid, yet the answer is the whole subscription list,
                    // which is then shared by every path.
                    var uri = _server + "/api/nanodisk/vm/v1/explorer/subscribes?guid=" + outElement.Guid;
                    try
                    {
                        temp = await _httpClient.GetAsync<List<string>>(uri, false, _ct).ConfigureAwait(false);
                        break;
                    }
                    catch (Exception)
                    {
                    }
                    ++tries;
                    triesExhausted = tries == _retryCount;
                }
                if (_ct.IsCancellationRequested)
                    return false;
            }

            lock (_subscribes)
            {
                // A failed fetch leaves temp null and keeps the old list and stamp; the answer
                // then comes from whatever list is held.
                if (isEmpty && temp != null)
                {
                    SetLastSubscribesRequestTickCount(Environment.TickCount);
                    _subscribes.Clear();
                    _subscribes.AddRange(temp);
                }
                result = _subscribes.Contains(outElement.Guid);
            }

            Debug($"{nameof(IsSubscribedOnFileChanges)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public async Task CreateLink(string virtualPath)
        {
            // Opens a browser URL built from the project handle plus a comma-separated list of
            // handles: the chosen file's, or those of every non-deleted file under the chosen
            // folder.
            virtualPath = TrimDriveLetter(virtualPath);

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("CreateLink: virtualPath=" + virtualPath + " - outElement is null");

                return;
            }

            var projectHandle = await GetHandle(_projectGuid).ConfigureAwait(false);

            var url = _server + "/bim/docs/" + projectHandle + "/create-transmittal?handles=";

            if (outElement.Type == FileSystemElementType.Directory)
            {
                var uri = _server + "/api/nanodisk/data/v1/objects/content?guid=" + outElement.Guid + "&computer=" + MachineHelper.FQDN.Escape();
                // Subtree paths come back relative to the folder and are joined onto virtualPath
                // before they go into _tree and _cache, each stamped fresh. This request has no
                // retry loop.
                var (tree, cache) = await _httpClient.GetAsync<(Dictionary<string, List<string>> tree, Dictionary<string, ObjectDto> cache)>(uri, false, _ct).ConfigureAwait(false);

                foreach (var pair in tree)
                {
                    for (var i = 0; i < pair.Value.Count; i++)
                        pair.Value[i] = Path.Combine(virtualPath, pair.Value[i].Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar));

                    var fullVirtualPath = Path.Combine(virtualPath, pair.Key.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar));
                    AddToChildrenOrUpdate(fullVirtualPath, pair.Value);
                    SetLastDataRequestTickCount(fullVirtualPath, Environment.TickCount);
                }

                foreach (var pair in cache)
                {
                    var fullVirtualPath = Path.Combine(virtualPath, pair.Key.Replace('\\', Path.DirectorySeparatorChar).Replace('/', Path.DirectorySeparatorChar));
                    AddToMemoryCacheOrUpdate(fullVirtualPath, Convert(pair.Value, fullVirtualPath));
                    SetLastDataRequestTickCount(fullVirtualPath, Environment.TickCount);
                }

                SetLastDataRequestTickCount(virtualPath, Environment.TickCount);

                // A breadth-first walk over the freshly filled maps. Folders enqueue their
                // children, deleted or uncached entries are skipped, and each file adds its handle
                // when one was found.
                var queue = new Queue<string>();
                queue.Enqueue(virtualPath);

                while (queue.Count > 0)
                {
                    var currentVirtualPath = queue.Dequeue();

                    if (!_cache.TryGetValue(currentVirtualPath, out var outElement1) || outElement1.IsDeleted)
                        continue;

                    if (outElement1.Type == FileSystemElementType.Directory)
                    {
                        lock (_tree)
                        {
                            if (_tree.TryGetValue(currentVirtualPath, out var childrenVirtualPaths))
                            {
                                foreach (var childVirtualPath in childrenVirtualPaths)
                                    queue.Enqueue(childVirtualPath);
                            }
                        }
                    }
                    else
                    {
                        var handle = await GetHandle(outElement1.Guid).ConfigureAwait(false);
                        if (!string.IsNullOrEmpty(handle))
                            url += handle + ",";
                    }
                }

                // Drops the trailing comma. A folder with no resolved handles leaves the URL
                // ending at the empty handles list.
                url = url.TrimEnd(',');
            }
            else
            {
                // For a single file with no handle, no browser is opened.
                var handle = await GetHandle(outElement.Guid).ConfigureAwait(false);
                if (!string.IsNullOrEmpty(handle))
                    url += handle;
                else
                    return;
            }

            // UseShellExecute passes the URL to the system's default handler for it.
            var psi = new ProcessStartInfo(url) { UseShellExecute = true };
            try
            {
                Process.Start(psi);
                
                Debug("CreateLink: virtualPath=" + virtualPath);
            }
            catch (Exception e)
            {
                Error(e, "CreateLink: virtualPath=" + virtualPath + " - can't run browser");
            }
        }

        private async Task<string> GetHandle(string guid)
        {
            // Handles are cached per guid. Failures are not cached, so the next call asks again.
            // Cancellation returns null, and two failures return the null left by the dictionary
            // lookup.
            if (!_handles.TryGetValue(guid, out var handle))
            {
                var tries = 0;
                var triesExhausted = false;

                while (!triesExhausted && !_ct.IsCancellationRequested)
                {
                    var uri = _server + "/api/nanodisk/vm/v1/helper/handle?guid=" + guid;
                    try
                    {
                        handle = await _httpClient.GetStringAsync(uri, false, _ct).ConfigureAwait(false);
                        break;
                    }
                    catch (Exception)
                    {
                    }
                    ++tries;
                    triesExhausted = tries == _retryCount;
                }
                if (_ct.IsCancellationRequested)
                    return null;

                if (!triesExhausted)
                    _handles.TryAdd(guid, handle);
            }

            return handle;
        }

        public string GetLockUserDescription(string virtualPath)
        {
            virtualPath = TrimDriveLetter(virtualPath);

            var lockUserDescription = string.Empty;

            if (_cache.TryGetValue(virtualPath, out var outElement))
                lockUserDescription = outElement.LockUser;

            Debug($"{nameof(GetLockUserDescription)}: virtualPath={virtualPath} - returns {lockUserDescription}");

            return lockUserDescription;
        }

        public async Task<string> GetAttributes(string virtualPath)
        {
            virtualPath = TrimDriveLetter(virtualPath);

            var result = string.Empty;

            // Served from _attributes unless missing or older than five seconds. Otherwise the
            // guid comes from the cached element, or the project guid for the root, and the list
            // is fetched again.
            if (!_attributes.TryGetValue(virtualPath, out var outAttributes) || IsTimeToUpdateAttributes(virtualPath, Environment.TickCount))
            {
                string guid;

                if (!_cache.TryGetValue(virtualPath, out var outElement))
                {
                    if (virtualPath == $"{Path.DirectorySeparatorChar}")
                    {
                        guid = _projectGuid;
                    }
                    else
                    {
                        Warn("GetAttributes: virtualPath=" + virtualPath + " - outElement is null");

                        return result;
                    }
                }
                else guid = outElement.Guid;

                var tries = 0;
                var triesExhausted = false;

                while (!triesExhausted && !_ct.IsCancellationRequested)
                {
                    var uri = _server + "/api/nanodisk/data/v1/objects/attributes?guid=" + guid;
                    try
                    {
                        outAttributes = await _httpClient.GetAsync<List<AttributeDto>>(uri, false, _ct).ConfigureAwait(false);
                        break;
                    }
                    catch (Exception)
                    {
                    }
                    ++tries;
                    triesExhausted = tries == _retryCount;
                }
                if (_ct.IsCancellationRequested)
                {
                    Warn("GetAttributes: virtualPath=" + virtualPath + " - canceled");

                    return result;
                }

                if (triesExhausted)
                {
                    return result;
                }

                // Removing and then adding replaces the stored list, and the stamp is set
                // afterwards.
                _attributes.TryRemove(virtualPath, out _);
                _attributes.TryAdd(virtualPath, outAttributes);
                SetLastAttributesRequestTickCount(virtualPath, Environment.TickCount);
            }

            var attrSeparator = '\u00A0';
            var attrNewLine = '\n';

            var lastIdx = outAttributes.Count - 1;
            for (int i = 0; i < outAttributes.Count; i++)
            {
                AttributeDto attr = outAttributes[i];
                if (i == lastIdx)
                    result += $"{attr.Description}{attrSeparator}{attr.Value}";
                else
                    result += $"{attr.Description}{attrSeparator}{attr.Value}{attrNewLine}";
            }

            Debug("GetAttributes: virtualPath=" + virtualPath + " - returns " + result);

            return result;
        }

        public string GetLockedUserOrIsDirectory(string virtualPath)
        {
            virtualPath = TrimDriveLetter(virtualPath);

            if (IsFromRecycleBin(virtualPath))
                virtualPath = ReplaceRecycleBinToProjectDocuments(virtualPath);

            var result = string.Empty;

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("GetLockedUserOrIsDirectory: virtualPath=" + virtualPath + " - outElement is null");

                return result;
            }

            // Folders get the directory marker. Files get the lock user only when locked or being
            // edited; otherwise the result is the empty string.
            if (outElement.Type == FileSystemElementType.Directory)
            {
                result = $"<data><directory>true</directory></data>";
            }
            else
            {
                if (outElement.IsLocked || outElement.IsBeingEdited)
                    result = $"<data><lockeduser>{outElement.LockUser}</lockeduser></data>";
            }

            Debug("GetLockedUserOrIsDirectory: virtualPath=" + virtualPath + " - returns " + result);

            return result;
        }

        public async Task<string> GetVersions(string virtualPath)
        {
            virtualPath = TrimDriveLetter(virtualPath);

            var isFromRecycleBin = IsFromRecycleBin(virtualPath);

            if (isFromRecycleBin)
                virtualPath = ReplaceRecycleBinToProjectDocuments(virtualPath);

            var result = string.Empty;

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("GetVersions: virtualPath=" + virtualPath + " - outElement is null");

                return result;
            }

            // Version lists use the same five-second cache as attributes, keyed by the rewritten
            // path.
            if (!_versions.TryGetValue(virtualPath, out var outVersions) || IsTimeToUpdateVersions(virtualPath, Environment.TickCount))
            {
                var tries = 0;
                var triesExhausted = false;

                while (!triesExhausted && !_ct.IsCancellationRequested)
                {
                    var uri = _server + "/api/nanodisk/data/v1/objects/versions?guid=" + outElement.Guid;
                    try
                    {
                        outVersions = await _httpClient.GetAsync<List<VersionDto>>(uri, false, _ct).ConfigureAwait(false);
                        break;
                    }
                    catch (Exception)
                    {
                    }
                    ++tries;
                    triesExhausted = tries == _retryCount;
                }
                if (_ct.IsCancellationRequested)
                {
                    Warn("GetVersions: virtualPath=" + virtualPath + " - canceled");

                    return result;
                }

                if (triesExhausted)
                {
                    return result;
                }

                _versions.TryRemove(virtualPath, out _);
                _versions.TryAdd(virtualPath, outVersions);
                SetLastVersionsRequestTickCount(virtualPath, Environment.TickCount);
            }

            var parentVirtualPath = Path.GetDirectoryName(virtualPath);
            // The parent folder must be cached for its guid; otherwise the empty string is
            // returned even when versions are in hand.
            if (!_cache.TryGetValue(parentVirtualPath, out var outParent))
                return result;

            var isFromLink = IsFromLink(virtualPath);

            var parentGuid = outParent.Guid;

            // One version element is written per entry, with Date given as DateTime ticks and the
            // parent's guid repeated in each one.
            result = "<data><versions>";
            foreach (var version in outVersions)
                result +=
                    $"<version><guid>{version.VersionGuid}</guid><parent_guid>{parentGuid}</parent_guid><date>{version.Date.Ticks}</date><length>{version.Length}</length><user>{version.User}</user><comment>{version.Comment}</comment><active>{version.IsActive}</active></version>";

            // Restoring is offered only for elements being edited and not reached through \Ссылки
            // or \Корзина.
            result += $"</versions><permissions><allowrestoring>{outElement.IsBeingEdited && !isFromLink && !isFromRecycleBin}</allowrestoring></permissions></data>";

            Debug("GetVersions: virtualPath=" + virtualPath + " - returns " + result);

            return result;
        }

        public static string TrimDriveLetter(string virtualPath)
        {
            // A colon anywhere in the path makes it drop the first two characters. For example,
            // "X:\Docs\a.txt" becomes "\Docs\a.txt"; paths without a colon pass through unchanged.
            if (virtualPath.Contains(':'))
                virtualPath = virtualPath.Substring(2);

            return virtualPath;
        }

        public async Task<int> RestoreVersion(string virtualPath, string versionGuid)
        {
            virtualPath = TrimDriveLetter(virtualPath);

            if (IsFromRecycleBin(virtualPath))
                virtualPath = ReplaceRecycleBinToProjectDocuments(virtualPath);

            // Return codes: -2 for an uncached path, -3 for an element not being edited, -4 when
            // cancelled or both tries failed, and otherwise the server's errorCode.
            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("RestoreVersion: virtualPath=" + virtualPath + ", versionGuid=" + versionGuid + " - outElement is null, returns -2");

                return -2;
            }

            if (!outElement.IsBeingEdited)
            {
                Warn("RestoreVersion: virtualPath=" + virtualPath + ", versionGuid=" + versionGuid + " - object not being edited, returns -3");

                return -3;
            }

            var result = -4;

            (int errorCode, ObjectDto obj) response = new();

            var tries = 0;
            var triesExhausted = false;

            while (!triesExhausted && !_ct.IsCancellationRequested)
            {
                var uri = _server + "/api/nanodisk/data/v1/objects/versions/restore?guid=" + outElement.Guid + "&versionguid=" + versionGuid + "&computer=" + MachineHelper.FQDN.Escape();
                try
                {
                    response = await _httpClient.PostAsync<(int errorCode, ObjectDto obj)>(uri, false, _ct).ConfigureAwait(false);
                    break;
                }
                catch (Exception)
                {
                }
                ++tries;
                triesExhausted = tries == _retryCount;
            }
            if (_ct.IsCancellationRequested)
            {
                Warn($"{nameof(RestoreVersion)}: virtualPath={virtualPath}, versionGuid={versionGuid} - canceled, returns {result}");

                return result;
            }

            if (triesExhausted)
            {
                return result;
            }

            // A zero errorCode with a null object keeps -4. A returned object refreshes the cache
            // entry and its stamp. For example, (0, obj) returns 0, (0, null) returns -4, and (5,
            // null) returns 5.
            if (response.errorCode != 0 || response.obj != null)
            {
                result = response.errorCode;
                var obj = response.obj;
                if (obj != null)
                {
                    AddToMemoryCacheOrUpdate(virtualPath, Convert(obj, virtualPath));
                    SetLastDataRequestTickCount(virtualPath, Environment.TickCount);
                }
            }

            Debug($"{nameof(RestoreVersion)}: virtualPath={virtualPath}, versionGuid={versionGuid} - returns {result}");

            return result;
        }

        public async Task Subscribe(string virtualPath)
        {
            // The path with its drive letter is kept for the notification text.
            var fullVirtualPath = virtualPath;

            virtualPath = TrimDriveLetter(virtualPath);

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("Subscribe: virtualPath=" + virtualPath + " - outElement is null");

                return;
            }

            Debug("Subscribe: virtualPath=" + virtualPath);

            // Starts at -1. Only replies of 0 and -1 produce a notification; other codes produce
            // none, and exhausted tries return before the switch.
            var result = -1;

            var tries = 0;
            var triesExhausted = false;

            while (!triesExhausted && !_ct.IsCancellationRequested)
            {
                var uri = _server + "/api/nanodisk/data/v1/explorer/subscribes/subscribe?guid=" + outElement.Guid;
                try
                {
                    result = await _httpClient.PostAsync<int>(uri, false, _ct).ConfigureAwait(false);
                    break;
                }
                catch (Exception)
                {
                }
                ++tries;
                triesExhausted = tries == _retryCount;
            }
            if (_ct.IsCancellationRequested)
                return;

            if (triesExhausted)
            {
                return;
            }

            switch (result)
            {
                case +0: _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Info, _server, "Информация", "Оформлена подписка на изменение файла " + fullVirtualPath, _projectGuid, null, true); break;
                case -1: _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Warning, _server, "Внимание", "Не удалось подписаться на изменение файла " + fullVirtualPath, _projectGuid, null, true); break;
            }
        }

        public async Task Unsubscribe(string virtualPath)
        {
            // Same flow as Subscribe, using the unsubscribe request and the same two notification
            // texts.
            var fullVirtualPath = virtualPath;

            virtualPath = TrimDriveLetter(virtualPath);

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("Unsubscribe: virtualPath=" + virtualPath + " - outElement is null");

                return;
            }

            Debug("Unsubscribe: virtualPath=" + virtualPath);

            var result = -1;

            var tries = 0;
            var triesExhausted = false;

            while (!triesExhausted && !_ct.IsCancellationRequested)
            {
                var uri = _server + "/api/nanodisk/data/v1/explorer/subscribes/unsubscribe?guid=" + outElement.Guid;
                try
                {
                    result = await _httpClient.PostAsync<int>(uri, false, _ct).ConfigureAwait(false);
                    break;
                }
                catch (Exception)
                {
                }
                ++tries;
                triesExhausted = tries == _retryCount;
            }
            if (_ct.IsCancellationRequested)
                return;
            
            if (triesExhausted)
            {
                return;
            }

            switch (result)
            {
                case +0: _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Info, _server, "Информация", "Оформлена подписка на изменение файла " + fullVirtualPath, _projectGuid, null, true); break;
                case -1: _notificationService.Put(NotificationType.Informational, NotificationLogLevel.Warning, _server, "Внимание", "Не удалось подписаться на изменение файла " + fullVirtualPath, _projectGuid, null, true); break;
            }
        }

        public async Task Restore(string virtualPath)
        {
            virtualPath = TrimDriveLetter(virtualPath);

            if (IsFromRecycleBin(virtualPath))
                virtualPath = ReplaceRecycleBinToProjectDocuments(virtualPath);

            // The target folder is checked against the 1024-entry limit through IsCreationAllowed.
            // That check also requires a \Документы проекта path and may refresh the folder.
            if (!IsCreationAllowed(Path.GetDirectoryName(virtualPath)))
            {
                Warn("Restore: virtualPath=" + virtualPath + " - max 1024 items");

                return;
            }

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("Restore: virtualPath=" + virtualPath + " - outElement is null");

                return;
            }

            Debug("Restore: virtualPath=" + virtualPath);

            string uri = null;

            // The endpoint depends on the element type. The cache is not changed by this method.
            switch (outElement.Type)
            {
                case FileSystemElementType.Directory:
                    uri = _server + "/api/lanneren/data/v1/folders/" + outElement.Guid + "/restore";
                    break;
                case FileSystemElementType.File:
                    uri = _server + "/api/lanneren/data/v1/documents/" + outElement.Guid + "/restore";
                    break;
            }

            var tries = 0;
            var triesExhausted = false;

            // A failed status throws inside the try through EnsureSuccessStatusCode. After two
            // tries the method returns without reporting anything.
            while (!triesExhausted && !_ct.IsCancellationRequested)
            {
                try
                {
                    using (var response = await _httpClient.PostAsync(uri, null, false, _ct).ConfigureAwait(false))
                    {
                        response.EnsureSuccessStatusCode();
                        break;
                    }
                }
                catch (Exception)
                {
                }
                ++tries;
                triesExhausted = tries == _retryCount;
            }
        }

        public string GetVirtualPathByExplorerPath(string explorerPath)
        {
            // A linear scan of the cache. Returns null when nothing matches, and when several
            // entries match, whichever the dictionary enumerates first.
            var result = _cache.FirstOrDefault(e => e.Value.ExplorerPath == explorerPath).Key;

            Debug("GetVirtualPathByExplorerPath: explorerPath=" + explorerPath + " - returns " + result);

            return result;
        }

        public string GetVirtualPathByGuid(string guid)
        {
            // The same scan, by guid. \Согласования shares the \Ссылки guid, so either path may be
            // returned for it.
            var result = _cache.FirstOrDefault(e => e.Value.Guid == guid).Key;

            Debug("GetVirtualPathByGuid: guid=" + guid + " - returns " + result);

            return result;
        }

        public void NeedToCheckExtensionModuleCompatibility()
        {
            Debug($"{nameof(NeedToCheckExtensionModuleCompatibility)}");

            // Only sets a flag on the shared HTTP client; the compatibility check itself happens
            // there.
            _httpClient.IsNeedToCheckExtensionModuleCompatibility = true;
        }

        public bool IsFileUploading(string virtualPath)
        {
            lock (_uploadingFiles)
            {
                var result = _uploadingFiles.Contains(virtualPath);
                Debug($"{nameof(IsFileUploading)}: virtualPath={virtualPath} - returns {result}");
                return result;
            }
        }

        public async Task<bool> CancelEditRequest(string virtualPath)
        {
            virtualPath = TrimDriveLetter(virtualPath);

            if (!_cache.TryGetValue(virtualPath, out var outElement))
            {
                Warn("CancelEditRequest: virtualPath=" + virtualPath + " - outElement is null, returns false");

                return false;
            }

            // An unlocked object needs no request and counts as success.
            if (!outElement.IsLocked)
            {
                Debug("CancelEditRequest: virtualPath=" + virtualPath + " - not locked, returns true");

                return true;
            }

            var result = false;

            var tries = 0;
            var triesExhausted = false;

            while (!triesExhausted && !_ct.IsCancellationRequested)
            {
                try
                {
                    // The request runs with CancellationToken.None, so cancellation is noticed
                    // only between tries, by the loop condition.
                    result = await _httpClient.PostAsync<bool>(_server + "/api/nanodisk/data/v1/explorer/requests/send?guid=" + outElement.Guid, true, CancellationToken.None).ConfigureAwait(false);
                    break;
                }
                catch (Exception)
                {
                }
                ++tries;
                triesExhausted = tries == _retryCount;
            }
            if (_ct.IsCancellationRequested)
                return false;

            Debug($"{nameof(CancelEditRequest)}: virtualPath={virtualPath} - returns {result}");

            return result;
        }

        public bool HasObjectWithExplorerPathGuid(string explorerPathGuid)
        {
            // Checks memory first, then SQLite by explorer file name.
            var result = _cache.Any(e => e.Value.ExplorerPathGuid == explorerPathGuid);
            if (!result)
                result = _sqliteCache.Get(explorerPathGuid) != null;

            Debug($"{nameof(HasObjectWithExplorerPathGuid)}: explorerPathGuid={explorerPathGuid} - returns {result}");

            return result;
        }

        public bool IsObjectModified(string explorerPathGuid)
        {
            // An unknown element or a missing snapshot is reported as modified (true). Otherwise
            // the answer is the content check from IsObjectModifiedLocally, with its move and
            // rename outputs discarded.
            var element = _cache.Values.FirstOrDefault(e => e.ExplorerPathGuid == explorerPathGuid);
            if (element is null)
            {
                element = _sqliteCache.Get(explorerPathGuid);
                if (element is null)
                {
                    Warn("IsObjectModified: explorerPathGuid=" + explorerPathGuid + " - element is null, returns true");

                    return true;
                }
            }

            var lsdElement = _sqliteCache.GetLSD(explorerPathGuid);
            if (lsdElement == null)
            {
                Warn("IsObjectModified: explorerPathGuid=" + explorerPathGuid + " - lsdElement is null, returns true");

                return true;
            }

            IsObjectModifiedLocally(element, lsdElement, out _, out _, out var isModifiedLocally);

            Debug($"{nameof(IsObjectModified)}: explorerPathGuid={explorerPathGuid} - returns {isModifiedLocally}");

            return isModifiedLocally;
        }

        private async Task SyncAfterReconnect(string server, bool showNotify)
        {
            // An archived project skips both the periodic pass and the pending initial uploads.
            if (!_isArchived)
            {
                _synchronizationService.Synchronize();
                await SynchronizeNotInitialSynced().ConfigureAwait(false);
            }
        }

        public void Dispose()
        {
            Debug($"{nameof(Dispose)}");

            // Stops both sync services and detaches from reconnection events.
            _synchronizationService.Dispose();
            _initialSyncService.Dispose();
            _reconnectService.ServerConnectionRestored -= SyncAfterReconnect;
        }
    }
}
