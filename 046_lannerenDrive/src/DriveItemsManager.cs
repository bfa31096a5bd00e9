/*
 * Keeps the set of live drives, one DriveItem per project, and routes each request to the right
 * one. Add creates an item and wires its events to the manager's own events, so one subscriber
 * hears every drive. Remove and the Unmount methods detach those handlers and drop the item.
 * Requests arrive keyed either by project GUID, resolved by GetDriveItem, or by a virtual path,
 * whose first character GetDriveItem1 matches against a drive letter. When nothing matches, the
 * forwarding methods do nothing or return a fixed default, while Remove, Mount and Unmount need
 * the project to exist.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MediatR;
using Microsoft.Extensions.Logging;
using lanneren.Drive.CacheProvider;
using lanneren.Drive.Logging;

namespace lanneren.Drive
{
    public class DriveItemsManager : Loggable
    {
        /// <summary>
        /// Holds at most one item per project GUID, which Add enforces.
        /// </summary>
        private readonly List<DriveItem> _driveItems;
        private readonly DirectoryManager _directoryManager;
        private readonly AuthorizationService _authorizationService;
        private readonly FileManager _fileManager;
        private readonly ExtensionModuleCompatibilityChecker _extensionModuleCompatibilityChecker;
        private readonly RecentAuthenticationService _recentAuthenticationService;
        private readonly HttpConnectionService _httpConnectionService;
        private readonly UserDtoManager _userDtoManager;
        private readonly NotificationService _notificationService;
        private readonly RootManager _rootManager;
        private readonly UploadProgressMiddleware _uploadProgressMiddleware;
        private readonly ConflictsManager _conflictsManager;
        private readonly ReconnectService _reconnectService;
        private readonly ExtensionsRestrictionService _extensionsRestrictionService;
        private readonly IMediator _mediator;
        private readonly Logging.LoggerFactory _loggerFactory;

        /// <summary>
        /// These events are forwarded from every DriveItem. Handlers must be attached here before
        /// Add, because each Add copies the handler list the event holds at that moment, and later
        /// subscribers are not passed on to items already added.
        /// </summary>
        public event MountedEventHandler Mounted;
        public event SynchronizationStartedEventHandler SynchronizationStarted;
        public event Action SynchronizationStopped;
        public event ProjectDeletedEventHandler ProjectDeleted;
        public event VirtualFileSystem.ConflictFoundEventHandler ConflictFound;
        public event DriveLetterChangedEventHandler DriveLetterChanged;
        public event UploadProgressChangedEventHandler UploadProgressChanged;
        
        /// <summary>
        /// Returns a copy, so callers can iterate it while drives are added or removed.
        /// </summary>
        public DriveItem[] DriveItems => _driveItems.ToArray();

        public DriveItemsManager(DirectoryManager directoryManager, AuthorizationService authorizationService, FileManager fileManager, ExtensionModuleCompatibilityChecker extensionModuleCompatibilityChecker, RecentAuthenticationService recentAuthenticationService, HttpConnectionService httpConnectionService, UserDtoManager userDtoManager, NotificationService notificationService, RootManager rootManager, UploadProgressMiddleware uploadProgressMiddleware, ConflictsManager conflictsManager, ReconnectService reconnectService, ExtensionsRestrictionService extensionsRestrictionService, Logging.LoggerFactory loggerFactory, IMediator mediator, ILogger<DriveItemsManager> logger) : base(logger)
        {
            _driveItems = new List<DriveItem>();
            _directoryManager = directoryManager;
            _authorizationService = authorizationService;
            _fileManager = fileManager;
            _extensionModuleCompatibilityChecker = extensionModuleCompatibilityChecker;
            _recentAuthenticationService = recentAuthenticationService;
            _httpConnectionService = httpConnectionService;
            _userDtoManager = userDtoManager;
            _notificationService = notificationService;
            _rootManager = rootManager;
            _uploadProgressMiddleware = uploadProgressMiddleware;
            _conflictsManager = conflictsManager;
            _reconnectService = reconnectService;
            _extensionsRestrictionService = extensionsRestrictionService;
            _loggerFactory = loggerFactory;
            _mediator = mediator;
        }

        public void Add(string dbGuid, string userSysId, string server, string login, string driveLetter, string projectGuid, string projectDescription, bool isPrivate)
        {
            // A second Add for a project already present is ignored, so the earlier item and its
            // settings stay even if driveLetter or login differ.
            if (_driveItems.Any(e => e.ProjectGuid == projectGuid)) return;
            
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Add)}: server={server}, login={login}, driveLetter={driveLetter}, projectGuid={projectGuid}, projectDescription={projectDescription}, isPrivate={isPrivate}");
            // The item gets this manager and the same shared service instances, so every drive
            // works through one set of services.
            var driveItem = new DriveItem(dbGuid, userSysId, server, login, driveLetter, projectGuid, projectDescription, isPrivate, this, 
                _directoryManager, _authorizationService, _fileManager, _extensionModuleCompatibilityChecker, _recentAuthenticationService, _httpConnectionService, _userDtoManager, _notificationService, 
                _rootManager, _reconnectService, _extensionsRestrictionService, _uploadProgressMiddleware, _conflictsManager, _mediator, _loggerFactory);
            // Each += adds the manager's current handlers to the item. If an event has no
            // subscribers yet, null is added and that event is never forwarded for this item.
            driveItem.Mounted += Mounted;
            driveItem.SynchronizationStarted += SynchronizationStarted;
            driveItem.SynchronizationStopped += SynchronizationStopped;
            driveItem.ProjectDeleted += ProjectDeleted;
            driveItem.ConflictFound += ConflictFound;
            driveItem.DriveLetterChanged += DriveLetterChanged;
            driveItem.UploadProgressChanged += UploadProgressChanged;
            _driveItems.Add(driveItem);
        }

        public void Remove(string projectGuid)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"Remove: projectGuid={projectGuid}");
            // First throws InvalidOperationException when the project is unknown, so callers must
            // be sure the project was added.
            var driveItem = _driveItems.First(e => e.ProjectGuid == projectGuid);
            // A mounted drive can't be removed here; it has to go through Unmount, which also
            // drops it from the list.
            if (driveItem.IsMounted) throw new Exception();
            // Handlers come off before the item leaves the list, so a removed item no longer
            // reaches the manager's subscribers.
            driveItem.Mounted -= Mounted;
            driveItem.SynchronizationStarted -= SynchronizationStarted;
            driveItem.SynchronizationStopped -= SynchronizationStopped;
            driveItem.ProjectDeleted -= ProjectDeleted;
            driveItem.ConflictFound -= ConflictFound;
            driveItem.DriveLetterChanged -= DriveLetterChanged;
            driveItem.UploadProgressChanged -= UploadProgressChanged;
            _driveItems.Remove(driveItem);
        }

        public void Mount(string projectGuid, string customer, long totalSpace, long freeSpace, bool isArchived, string cacheFolder, TaskCompletionSource tcsDriveMounted = null)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"Mount: projectGuid={projectGuid}");
            // Throws like Remove when the project is unknown. tcsDriveMounted is passed through to
            // the item unchanged.
            _driveItems.First(e => e.ProjectGuid == projectGuid).Mount(customer, totalSpace, freeSpace, isArchived, cacheFolder, tcsDriveMounted);
        }

        public void Unmount(string projectGuid, Action onUnmountAction = null)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"Unmount: projectGuid={projectGuid}");
            var driveItem = _driveItems.First(e => e.ProjectGuid == projectGuid);
            // The unmount is started but not awaited. The item is detached and removed at once,
            // and onUnmountAction is handed to the item itself.
            driveItem.Unmount(onUnmountAction);
            driveItem.Mounted -= Mounted;
            driveItem.SynchronizationStarted -= SynchronizationStarted;
            driveItem.SynchronizationStopped -= SynchronizationStopped;
            driveItem.ProjectDeleted -= ProjectDeleted;
            driveItem.ConflictFound -= ConflictFound;
            driveItem.DriveLetterChanged -= DriveLetterChanged;
            driveItem.UploadProgressChanged -= UploadProgressChanged;
            _driveItems.Remove(driveItem);
        }

        public async Task UnmountByServer(string server, Action onUnmountAction = null)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"UnmountByServer: server={server}");
            // The Where is evaluated lazily over the live list, so the list must not change while
            // this loop waits on each unmount.
            foreach (var driveItem in _driveItems.Where(d => d.Server == server))
            {
                // Each item reports completion through a callback. Wrapping it in a
                // TaskCompletionSource lets the drives of one server be unmounted one after
                // another.
                var tcs = new TaskCompletionSource();
                driveItem.Unmount(() =>
                {
                    // TrySetResult keeps a second call of the callback from throwing.
                    tcs.TrySetResult();
                });
                // Any exception from the wait is ignored, so one failed drive does not stop the
                // others from being processed.
                try
                {
                    // ConfigureAwait(false) lets the rest of the loop continue on a thread-pool
                    // thread rather than on the caller's context.
                    await tcs.Task.ConfigureAwait(false);
                }
                catch { }
                // Handlers stay attached during the unmount, so events the item raises while going
                // down still reach subscribers.
                driveItem.Mounted -= Mounted;
                driveItem.SynchronizationStarted -= SynchronizationStarted;
                driveItem.SynchronizationStopped -= SynchronizationStopped;
                driveItem.ProjectDeleted -= ProjectDeleted;
                driveItem.ConflictFound -= ConflictFound;
                driveItem.DriveLetterChanged -= DriveLetterChanged;
                driveItem.UploadProgressChanged -= UploadProgressChanged;
            }
            // Items leave the list only after the loop, because removing them during the
            // enumeration would make it throw.
            _driveItems.RemoveAll(d => d.Server == server);
            // Called once for the whole server, after all of its drives are removed.
            onUnmountAction?.Invoke();
        }
        
        public async Task UnmountAll(Action onUnmountAction = null)
        {
            if (DefaultSettings.IsDebugEnabled) Debug("UnmountAll");
            // Iterates the list itself, so the list must not change until the loop ends.
            foreach (var driveItem in _driveItems)
            {
                var tcs = new TaskCompletionSource();
                // Unlike UnmountByServer, handlers are detached before each unmount, so events
                // raised while a drive goes down are not forwarded.
                driveItem.Mounted -= Mounted;
                driveItem.SynchronizationStarted -= SynchronizationStarted;
                driveItem.SynchronizationStopped -= SynchronizationStopped;
                driveItem.ProjectDeleted -= ProjectDeleted;
                driveItem.ConflictFound -= ConflictFound;
                driveItem.DriveLetterChanged -= DriveLetterChanged;
                driveItem.UploadProgressChanged -= UploadProgressChanged;
                driveItem.Unmount(() =>
                {
                    tcs.TrySetResult();
                });
                try
                {
                    // Awaited without ConfigureAwait, so the loop resumes on the caller's context
                    // if it has one.
                    await tcs.Task;
                }
                catch { }
            }
            // The callback runs before the list is cleared, so during the callback DriveItems
            // still returns the unmounted items.
            onUnmountAction?.Invoke();
            _driveItems.Clear();
        }

        public DriveItem GetDriveItem(string projectGuid)
        {
            // Returns null for an unknown project and logs a warning. Each projectGuid-based
            // method below turns that null into its own default.
            var driveItem = _driveItems.FirstOrDefault(e => e.ProjectGuid == projectGuid);
            if (driveItem == null)
                Warn($"GetDriveItem: projectGuid={projectGuid} - return null");
            else
            {
                if (DefaultSettings.IsDebugEnabled) Debug($"GetDriveItem: projectGuid={projectGuid} - return not null");
            }
            return driveItem;
        }

        private DriveItem GetDriveItem1(string virtualPath)
        {
            // The drive is chosen by comparing the first character of virtualPath with the first
            // character of each DriveLetter, case-sensitively. With drives "X:" and "Y:",
            // "Y:\docs\a.txt" goes to the Y item and "y:\docs" to none. An empty virtualPath or
            // DriveLetter makes the index throw.
            var driveItem = _driveItems.FirstOrDefault(e => e.DriveLetter[0] == virtualPath[0]);
            if (driveItem == null)
                Warn($"GetDriveItem1: virtualPath={virtualPath} - return null");
            else
            {
                if (DefaultSettings.IsDebugEnabled) Debug($"GetDriveItem1: virtualPath={virtualPath} - return not null");
            }
            return driveItem;
        }

        public string GetProjectDescription(string projectGuid)
        {
            var driveItem = GetDriveItem(projectGuid);
            // Null when the project is unknown.
            var projectDescription = driveItem?.ProjectDescription;
            if (DefaultSettings.IsDebugEnabled) Debug($"GetProjectDescription: projectGuid={projectGuid} - returns {projectDescription}");
            return projectDescription;
        }

        public string GetProjectGuid(string virtualPath)
        {
            // Resolves the project from the path's drive letter. It is null when no drive uses
            // that letter.
            var projectGuid = GetDriveItem1(virtualPath)?.ProjectGuid;
            if (DefaultSettings.IsDebugEnabled) Debug($"GetProjectGuid: virtualPath={virtualPath} - returns {projectGuid}");
            return projectGuid;
        }

        public async Task<bool> LockObjectAsync(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            var result = false;
            if (driveItem != null)
                result = await driveItem.LockObjectAsync(virtualPath).ConfigureAwait(false);
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(LockObjectAsync)}: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public async Task<bool> UnlockObject(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            var result = false;
            if (driveItem != null)
                result = await driveItem.UnlockObjectAsync(virtualPath).ConfigureAwait(false);
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(UnlockObject)}: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public async Task CreateLink(string virtualPath)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"CreateLink: virtualPath={virtualPath}");
            // The request is logged before the lookup, so it appears in the log even when no drive
            // matches and nothing is created.
            var driveItem = GetDriveItem1(virtualPath);
            if (driveItem != null)
                await driveItem.CreateLink(virtualPath).ConfigureAwait(false);
        }
        
        public async Task<bool> CancelEditRequest(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            var result = false;
            if (driveItem != null)
                result = await driveItem.CancelEditRequest(virtualPath).ConfigureAwait(false);
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(CancelEditRequest)}: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public bool IsObjectLocked(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            // ?? false reports a path on an unknown drive as not locked.
            var result = driveItem?.IsObjectLocked(virtualPath) ?? false;
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsObjectLocked)}: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public bool IsObjectLockedByAnotherUser(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            var result = driveItem?.IsObjectLockedByAnotherUser(virtualPath) ?? false;
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsObjectLockedByAnotherUser)}: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public bool IsFileUnavailable(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            // A path on an unknown drive is reported as available, not unavailable.
            var result = driveItem?.IsFileUnavailable(virtualPath) ?? false;
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsFileUnavailable)}: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public bool IsFileDownloading(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            var result = driveItem?.IsFileDownloading(virtualPath) ?? false;
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsFileDownloading)}: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public bool IsObjectInConflict(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            // A path on an unknown drive is reported as free of conflict.
            var result = driveItem?.IsObjectInConflict(virtualPath) ?? false;
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsObjectInConflict)}: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public async Task<bool> IsSubscribedOnFileChanges(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            var result = false;
            if (driveItem != null)
                result = await driveItem.IsSubscribedOnFileChanges(virtualPath).ConfigureAwait(false);
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsSubscribedOnFileChanges)}: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public string GetLockUserDescription(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            // Null for a missing drive, unlike GetAttributes and GetVersions, which fall back to
            // an empty string.
            var result = driveItem?.GetLockUserDescription(virtualPath);
            if (DefaultSettings.IsDebugEnabled) Debug($"GetLockUserDescription: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public async Task<string> GetAttributes(string virtualPath)
        {
            // Starts as an empty string, so the caller gets an empty string, not null, when no
            // drive matches.
            var result = string.Empty;
            var driveItem = GetDriveItem1(virtualPath);
            if (driveItem != null)
                result = await driveItem.GetAttributes(virtualPath).ConfigureAwait(false);
            if (DefaultSettings.IsDebugEnabled) Debug($"GetAttributes: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public string GetLockedUserOrIsDirectory(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            var result = driveItem?.GetLockedUserOrIsDirectory(virtualPath);
            if (DefaultSettings.IsDebugEnabled) Debug($"GetLockedUserOrIsDirectory: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public async Task<string> GetVersions(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            var result = string.Empty;
            if (driveItem != null)
                result = await driveItem.GetVersions(virtualPath).ConfigureAwait(false);
            if (DefaultSettings.IsDebugEnabled) Debug($"GetVersions: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public async Task<int> RestoreVersion(string virtualPath, string versionGuid)
        {
            var driveItem = GetDriveItem1(virtualPath);
            // -1 is returned when no drive matches the path's letter. Otherwise the item's own
            // result comes back unchanged.
            var result = -1;
            if (driveItem != null)
                result = await driveItem.RestoreVersion(virtualPath, versionGuid).ConfigureAwait(false);
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(RestoreVersion)}: virtualPath={virtualPath}, versionGuid={versionGuid} - returns {result}");
            return result;
        }

        public async Task Subscribe(string virtualPath)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Subscribe)}: virtualPath={virtualPath}");
            var driveItem = GetDriveItem1(virtualPath);
            // Both Subscribe and Unsubscribe do nothing when the path's letter matches no drive.
            if (driveItem != null)
                await driveItem.Subscribe(virtualPath).ConfigureAwait(false);
        }

        public async Task Unsubscribe(string virtualPath)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Unsubscribe)}: virtualPath={virtualPath}");
            var driveItem = GetDriveItem1(virtualPath);
            if (driveItem != null)
                await driveItem.Unsubscribe(virtualPath).ConfigureAwait(false);
        }

        public async Task Restore(string virtualPath)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(Restore)}: virtualPath={virtualPath}");
            var driveItem = GetDriveItem1(virtualPath);
            if (driveItem != null)
                await driveItem.Restore(virtualPath).ConfigureAwait(false);
        }

        public bool IsObjectExistsInCurrentFolder(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            // False for a path on an unknown drive.
            var result = driveItem?.IsObjectExistsInCurrentFolder(virtualPath) ?? false;
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsObjectExistsInCurrentFolder)}: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public string GetVirtualPathByGuid(string projectGuid, string objectGuid)
        {
            var driveItem = GetDriveItem(projectGuid);
            // Null when the project is unknown or when the item itself returns null for the
            // object.
            var virtualPath = driveItem?.GetVirtualPathByGuid(objectGuid);
            if (DefaultSettings.IsDebugEnabled) Debug($"GetVirtualPathByGuid: projectGuid={projectGuid}, objectGuid={objectGuid} - returns {virtualPath}");
            return virtualPath;
        }

        public string GetGuidByVirtualPath(string projectGuid, string virtualPath)
        {
            var driveItem = GetDriveItem(projectGuid);
            var guid = driveItem?.GetGuidByVirtualPath(virtualPath);
            if (DefaultSettings.IsDebugEnabled) Debug($"GetGuidByVirtualPath: projectGuid={projectGuid}, virtualPath={virtualPath} - returns {guid}");
            return guid;
        }

        public void NeedToCheckExtensionModuleCompatibility(string projectGuid)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"NeedToCheckExtensionModuleCompatibility: projectGuid={projectGuid}");
            var driveItem = GetDriveItem(projectGuid);
            // Does nothing when the project is unknown, apart from the warning GetDriveItem logs.
            driveItem?.NeedToCheckExtensionModuleCompatibility();
        }

        public string GetFreeSpaceAndTotalSize(string projectGuid)
        {
            var driveItem = GetDriveItem(projectGuid);
            // Null for an unknown project. Otherwise it is whatever text the item builds.
            var result = driveItem?.GetFreeSpaceAndTotalSize();
            if (DefaultSettings.IsDebugEnabled) Debug($"GetFreeSpaceAndTotalSize: projectGuid={projectGuid} - returns {result}");
            return result;
        }

        public string GetVirtualPathByExplorerPath(string projectGuid, string explorerPath)
        {
            var driveItem = GetDriveItem(projectGuid);
            var virtualPath = driveItem?.GetVirtualPathByExplorerPath(explorerPath);
            if (DefaultSettings.IsDebugEnabled) Debug($"GetVirtualPathByExplorerPath: explorerPath={explorerPath} - returns {virtualPath}");
            return virtualPath;
        }

        public bool IsMounted(string projectGuid)
        {
            var driveItem = GetDriveItem(projectGuid);
            // An unknown project gives false, the same answer as a known drive that is not
            // mounted.
            var result = driveItem?.IsMounted ?? false;
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsMounted)}: projectGuid={projectGuid} - returns {result}");
            return result;
        }

        public string GetDriveLetter(string projectGuid)
        {
            var driveItem = GetDriveItem(projectGuid);
            var result = driveItem?.DriveLetter;
            if (DefaultSettings.IsDebugEnabled) Debug($"GetDriveLetter: projectGuid={projectGuid} - returns {result}");
            return result;
        }
        
        /// <summary>
        /// Same as GetDriveLetter but resolved from the path's first character instead of the
        /// project.
        /// </summary>
        public string GetDriveLetter1(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            var result = driveItem?.DriveLetter;
            if (DefaultSettings.IsDebugEnabled) Debug($"GetDriveLetter1: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public bool IsFileUploading(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            var result = driveItem?.IsFileUploading(virtualPath) ?? false;
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsFileUploading)}: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public string GetServer(string projectGuid)
        {
            var driveItem = GetDriveItem(projectGuid);
            var result = driveItem?.Server;
            if (DefaultSettings.IsDebugEnabled) Debug($"GetServer: projectGuid={projectGuid} - returns {result}");
            return result;
        }

        /// <summary>
        /// Resolved from the path's first character, like GetDriveLetter1.
        /// </summary>
        public string GetServer1(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            var result = driveItem?.Server;
            if (DefaultSettings.IsDebugEnabled) Debug($"GetServer1: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public bool IsOnline(string projectGuid)
        {
            var driveItem = GetDriveItem(projectGuid);
            // False for an unknown project.
            var result = driveItem?.IsOnline ?? false;
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsOnline)}: projectGuid={projectGuid} - returns {result}");
            return result;
        }

        public bool IsOnline1(string server)
        {
            // Only the first item for the server is checked. With two projects on one server, the
            // second project's state is never consulted.
            var driveItem = _driveItems.FirstOrDefault(e => e.Server == server);
            var result = driveItem?.IsOnline ?? false;
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsOnline1)}: server={server} - returns {result}");
            return result;
        }

        public void UpdateAccessToken(string server)
        {
            if (DefaultSettings.IsDebugEnabled) Debug($"UpdateAccessToken: server={server}");
            // Every project on the server refreshes its token, not just the first.
            foreach (var driveItem in _driveItems.Where(d => d.Server == server))
                driveItem.UpdateAccessToken();
        }

        public bool IsProjectPrivate(string virtualPath)
        {
            var driveItem = GetDriveItem1(virtualPath);
            // Defaults to true when no drive matches, so an unknown path is treated as private.
            var result = driveItem?.IsPrivate ?? true;
            if (DefaultSettings.IsDebugEnabled) Debug($"{nameof(IsProjectPrivate)}: virtualPath={virtualPath} - returns {result}");
            return result;
        }

        public void DownloadFile(string projectGuid, string virtualPath)
        {
            var driveItem = GetDriveItem(projectGuid);
            // With an unknown project nothing is downloaded, and the only trace is the warning
            // GetDriveItem logs.
            driveItem?.DownloadFile(virtualPath);
        }

        public string GetExplorerPath(string projectGuid, string virtualPath)
        {
            var driveItem = GetDriveItem(projectGuid);
            // Not logged at debug level, unlike the other lookups. Returns null for an unknown
            // project.
            return driveItem?.GetExplorerPath(virtualPath);
        }
    }
}
