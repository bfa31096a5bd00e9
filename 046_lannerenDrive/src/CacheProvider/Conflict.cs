/*
 * Represents one disagreement between locally unsynced state and the server's state for a single
 * virtual path, and applies its resolution through the shared in-memory cache. Solve chooses an
 * action from Type: recreate the element at VirtualPath (and for some types upload it), move it
 * between two cached paths, or upload the local file. Three element snapshots feed these paths:
 * _lsdElement, _notSyncedElement and _actualElementFromServer. A successful resolution, like
 * Discard, ends with ConflictsManager.Remove(this). The two lock groups skip that call while the
 * element is still locked.
 */
using lanneren.Drive.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace lanneren.Drive.CacheProvider
{
    /// <summary>
    /// All state is fixed at construction; Solve and Discard act only on the cache and manager
    /// instances passed in.
    /// </summary>
    public class Conflict : Loggable
    {
        private readonly ConflictsManager _conflictsManager;
        private readonly InMemoryCache _memoryCache;
        private readonly FileSystemElement _lsdElement;
        private readonly FileSystemElement _notSyncedElement;
        private readonly FileSystemElement _actualElementFromServer;
        public string VirtualPath { get; private set; }
        public ConflictType Type { get; private set; }
        public Conflict(ConflictsManager conflictsManager, InMemoryCache memoryCache, FileSystemElement lsdElement,
            FileSystemElement notSyncedElement, FileSystemElement actualElementFromServer, string virtualPath,
            ConflictType type,  Microsoft.Extensions.Logging.ILogger<Conflict> logger) : base(logger)
        {
            _lsdElement = lsdElement;
            _conflictsManager = conflictsManager;
            _memoryCache = memoryCache;
            _notSyncedElement = notSyncedElement;
            _actualElementFromServer = actualElementFromServer;
            VirtualPath = virtualPath;
            Type = type;
        }
        /// <summary>
        /// Dispatches on Type. Most handled cases end by removing this conflict from the manager.
        /// The exceptions are the lock cases while the element is still locked, and unlisted types,
        /// which reach default and return with nothing changed.
        /// </summary>
        public async Task Solve()
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug("Solve");

            // Declared before the switch because all case sections share one scope; every file
            // branch assigns both flags before passing them to Move.
            bool isOldTemp = false;
            bool isNewTemp = false;

            switch (Type)
            {
                case ConflictType.MovedLocallyButErasedRemotely:
                case ConflictType.RenamedLocallyButErasedRemotely:
                case ConflictType.ModifiedLocallyButErasedRemotely:
                case ConflictType.ModifiedLocallyButDeleted:
                    // The element is recreated at VirtualPath. Only a file also has its content
                    // uploaded, with the server snapshot passed alongside. Other element types
                    // create nothing, but the conflict is still removed.
                    switch (_notSyncedElement.Type)
                    {
                        case FileSystemElementType.Directory:
                            _memoryCache.CreateDirectory(VirtualPath);
                            break;
                        case FileSystemElementType.File:
                            _memoryCache.CreateFile(VirtualPath, FileAttributes.Archive, FileMode.Create);
                            await _memoryCache.UploadFileAsync(VirtualPath,
                                    _notSyncedElement, _actualElementFromServer)
                                .ConfigureAwait(false);
                            break;
                        default:
                            break;
                    }
                    _conflictsManager.Remove(this);
                    break;
                // Same recreation as the erased-remotely group, but a file is not uploaded here.
                case ConflictType.MovedLocallyButDeleted:
                case ConflictType.RenamedLocallyButDeleted:
                    switch (_notSyncedElement.Type)
                    {
                        case FileSystemElementType.Directory:
                            _memoryCache.CreateDirectory(VirtualPath);
                            break;
                        case FileSystemElementType.File:
                            _memoryCache.CreateFile(VirtualPath, FileAttributes.Archive, FileMode.Create);
                            break;
                        default:
                            break;
                    }
                    _conflictsManager.Remove(this);
                    break;
                case ConflictType.MovedLocallyButLocked:
                case ConflictType.RenamedLocallyButLocked:
                    // Reads the element's current state by Guid and path; its IsLocked value
                    // decides between cancelling and moving.
                    FileSystemElement actualFileSystemElement = await _memoryCache.GetFileSystemElementAsync(_notSyncedElement.Guid, VirtualPath)
                        .ConfigureAwait(false);

                    if (actualFileSystemElement.IsLocked)
                    {
                        // While still locked, the pending edit request is cancelled and Remove is
                        // skipped, so the conflict stays with the manager and Solve can run again
                        // later.
                        await _memoryCache.CancelEditRequest(VirtualPath).ConfigureAwait(false);
                    }
                    else
                    {
                        // The cached entry at VirtualPath is deleted before the move. The move
                        // then goes from the _lsdElement location to the _notSyncedElement
                        // location: parent Docs with a.txt and parent Archive with a.txt give Docs
                        // and a.txt joined as the source, Archive and a.txt as the target.
                        _memoryCache.DeleteFromSqliteCache(VirtualPath, true);
                        string oldName = Path.Combine(_lsdElement.ParentVirtualPath, _lsdElement.Description);
                        string newName = Path.Combine(_notSyncedElement.ParentVirtualPath, _notSyncedElement.Description);
                        // Directories pass false for both temp flags and true as the last
                        // argument. Files pass the FileManager.IsTempFile result for each name and
                        // false last.
                        if (_notSyncedElement.Type == FileSystemElementType.Directory)
                        {
                            _memoryCache.Move(oldName, newName, false, false, true);
                        }
                        else
                        {
                            isOldTemp = FileManager.IsTempFile(_lsdElement.Description);
                            isNewTemp = FileManager.IsTempFile(_notSyncedElement.Description);
                            _memoryCache.Move(oldName, newName, isOldTemp, isNewTemp, false);
                        }
                        _conflictsManager.Remove(this);
                    }
                    break;
                case ConflictType.MovedLocallyButMovedRemovely:
                    // Unlike the lock case, the source is the server's current location, so the
                    // element moves from where the server now has it to the locally chosen place.
                    _memoryCache.DeleteFromSqliteCache(VirtualPath, true);
                    {
                        // The nested braces give oldName and newName their own scope, letting
                        // later sections declare the same names.
                        string oldName = Path.Combine(_actualElementFromServer.ParentVirtualPath, _actualElementFromServer.Description);
                        {
                            string newName = Path.Combine(_notSyncedElement.ParentVirtualPath, _notSyncedElement.Description);

                            if (_notSyncedElement.Type == FileSystemElementType.Directory)
                            {
                                _memoryCache.Move(oldName, newName, false, false, true);
                            }
                            else
                            {
                                isOldTemp = FileManager.IsTempFile(_actualElementFromServer.Description);
                                isNewTemp = FileManager.IsTempFile(_notSyncedElement.Description);
                                _memoryCache.Move(oldName, newName, isOldTemp, isNewTemp, false);
                            }
                        }
                    }
                    _conflictsManager.Remove(this);
                    break;
                case ConflictType.MovedLocallyButRenamedRemovely:
                    _memoryCache.DeleteFromSqliteCache(VirtualPath, true);
                    {
                        var oldName = Path.Combine(_actualElementFromServer.ParentVirtualPath, _actualElementFromServer.Description);
                        {
                            var newName = Path.Combine(_notSyncedElement.ParentVirtualPath, _notSyncedElement.Description);
                            if (_notSyncedElement.Type == FileSystemElementType.Directory)
                            {
                                _memoryCache.Move(oldName, newName, false, false, true);
                            }
                            else
                            {
                                isOldTemp = FileManager.IsTempFile(_actualElementFromServer.Description);
                                isNewTemp = FileManager.IsTempFile(_notSyncedElement.Description);
                                _memoryCache.Move(oldName, newName, isOldTemp, isNewTemp, false);

                            }

                        }
                    }
                    _conflictsManager.Remove(this);
                    break;
                case ConflictType.MovedLocallyButModifiedRemovely:
                    _memoryCache.DeleteFromSqliteCache(VirtualPath, true);
                    {
                        // The source here is _lsdElement rather than the server snapshot, matching
                        // the lock case.
                        var oldName = Path.Combine(_lsdElement.ParentVirtualPath, _lsdElement.Description);
                        {
                            var newName =Path.Combine(_notSyncedElement.ParentVirtualPath, _notSyncedElement.Description);
                            if (_notSyncedElement.Type == FileSystemElementType.Directory)
                            {
                                _memoryCache.Move(oldName, newName, false, false, true);
                            }
                            else
                            {
                                isOldTemp = FileManager.IsTempFile(_lsdElement.Description);
                                isNewTemp = FileManager.IsTempFile(_notSyncedElement.Description);
                                _memoryCache.Move(oldName, newName, isOldTemp, isNewTemp, false);

                            }

                        }
                    }
                    _conflictsManager.Remove(this);
                    break;
                case ConflictType.RenamedLocallyButMovedRemotely:
                case ConflictType.RenamedLocallyButRenamedRemotely:
                case ConflictType.RenamedLocallyButModifiedRemotely:
                    _memoryCache.DeleteFromSqliteCache(VirtualPath, true);
                    {
                        var oldName =Path.Combine(_actualElementFromServer.ParentVirtualPath, _actualElementFromServer.Description);
                        {
                            // The target keeps the server's parent but takes the local
                            // description. For example, a server copy at Archive with b.txt and a
                            // local name c.txt moves Archive/b.txt to Archive/c.txt.
                            var newName =Path.Combine(_actualElementFromServer.ParentVirtualPath, _notSyncedElement.Description);

                            if (_notSyncedElement.Type == FileSystemElementType.Directory)
                            {
                                _memoryCache.Move(oldName, newName, false, false, true);
                            }
                            else
                            {
                                isOldTemp = FileManager.IsTempFile(_actualElementFromServer.Description);
                                isNewTemp = FileManager.IsTempFile(_notSyncedElement.Description);
                                _memoryCache.Move(oldName, newName, isOldTemp, isNewTemp, false);

                            }

                        }
                    }
                    _conflictsManager.Remove(this);
                    break;
                case ConflictType.ModifiedLocallyButLocked:
                    FileSystemElement lockedElement =
                        await _memoryCache.GetFileSystemElementAsync(_notSyncedElement.Guid, VirtualPath)
                            .ConfigureAwait(false);
                    // Same lock check as the move cases. While locked, the edit request is
                    // cancelled and the conflict kept. Once unlocked, a file is uploaded and a
                    // directory is just removed.
                    if (lockedElement.IsLocked)
                     {
                        await _memoryCache.CancelEditRequest(VirtualPath).ConfigureAwait(false);
                    }
                    else
                    {
                        if (_notSyncedElement.Type == FileSystemElementType.File)
                            await _memoryCache.UploadFileAsync(VirtualPath, _notSyncedElement, _actualElementFromServer)
                                .ConfigureAwait(false);
                        _conflictsManager.Remove(this);
                    }
                    break;
                case ConflictType.ModifiedLocallyButMovedRemotely:
                case ConflictType.ModifiedLocallyButRenamedRemotely:
                case ConflictType.ModifiedLocallyButModifiedRemotely:
                    // The local file is uploaded with both snapshots passed; a directory is
                    // removed with no upload.
                    if (_notSyncedElement.Type == FileSystemElementType.File)
                        await _memoryCache.UploadFileAsync(VirtualPath, _notSyncedElement, _actualElementFromServer)
                            .ConfigureAwait(false);
                    _conflictsManager.Remove(this);
                    break;
                default:
                    // Unlisted types leave both cache and manager untouched.
                    return;
            }
        }

        /// <summary>
        /// Runs the same cache deletion Solve uses before moves, then unregisters the conflict;
        /// nothing is uploaded or moved.
        /// </summary>
        public void Discard()
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug("Discard");

            _memoryCache.DeleteFromSqliteCache(VirtualPath, true);
            _conflictsManager.Remove(this);
        }

        public override bool Equals(object obj)
        {
            // Equality uses only path and type, ignoring the three snapshots; null or a
            // non-Conflict argument gives false.
            return !(obj is Conflict conflict) ? false : VirtualPath == conflict.VirtualPath && Type == conflict.Type;
        }
    }
}
