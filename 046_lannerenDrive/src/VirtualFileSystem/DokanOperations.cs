/*
 * Implements the Dokan callbacks for a mounted project drive. Each kernel file request becomes
 * checks and calls on a shared InMemoryCache, plus reads and writes of the local backing files
 * whose paths the cache supplies through GetExplorerPath. CreateFile is the gatekeeper: it refuses
 * requests while the project is archived, read-only or offline, may create cache entries or start
 * downloads, and stores either an open FileStream or a plain placeholder object in info.Context.
 * ReadFile, WriteFile, LockFile, SetEndOfFile and the rest reuse that handle; ReadFile, WriteFile
 * and SetFileTime fall back to the backing path when no stream is stored. Deletes take two steps:
 * DeleteFile and DeleteDirectory only validate, and Cleanup removes the entry once Dokan marks the
 * delete pending.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.AccessControl;
using Microsoft.Extensions.Logging;
using DokanNet;
using FileAccess = DokanNet.FileAccess;
using lanneren.Drive.CacheProvider;

namespace lanneren.Drive.VirtualFileSystem
{
    /// <summary>
    /// Logging comes from Logging.Loggable; the private Debug and Warn below take precedence inside
    /// this class, so every unqualified Debug call here goes through the debug gate.
    /// </summary>
    public class DokanOperations : Logging.Loggable, IDokanOperations
    {
        /// <summary>
        /// Flags that count as touching file contents. CreateFile sets readAccess when a request
        /// carries none of them. Example: an open asking only for ReadAttributes matches none, so
        /// readAccess is true and an existing entry is answered without opening its backing file.
        /// </summary>
        private const FileAccess DataAccess = FileAccess.ReadData | FileAccess.WriteData | FileAccess.AppendData | FileAccess.Execute | FileAccess.GenericExecute | FileAccess.GenericWrite | FileAccess.GenericRead;

        /// <summary>
        /// Flags that imply changing the file. When a request has none of them, CreateFile opens
        /// the backing FileStream read-only. Delete is included, so an open with delete intent gets
        /// a read-write stream.
        /// </summary>
        private const FileAccess DataWriteAccess = FileAccess.WriteData | FileAccess.AppendData | FileAccess.Delete | FileAccess.GenericWrite;

        private const FileAccess Generic = FileAccess.GenericExecute | FileAccess.GenericWrite | FileAccess.GenericRead;

        /// <summary>
        /// Base text of the volume label; GetVolumeInformation appends a suffix when the cache is
        /// archived or offline.
        /// </summary>
        private readonly string _projectDescription;
        /// <summary>
        /// Used, together with _isPrivateProject, only as an argument to the extension check made
        /// before new files are created.
        /// </summary>
        private readonly string _server;
        private readonly bool _isPrivateProject;
        /// <summary>
        /// Shared cache that answers all existence, directory, read-only, online and archived
        /// questions in this class and maps virtual paths to local backing files.
        /// </summary>
        private readonly InMemoryCache _memoryCache;
        /// <summary>
        /// Decides whether a new file's extension is allowed; CreateFile takes its result through
        /// RunSync and refuses with AccessDenied when it is false.
        /// </summary>
        private readonly ExtensionsRestrictionService _extensionsRestrictionService;

        /// <summary>
        /// Public delegate field rather than an event, so any holder of the instance can assign or
        /// replace it; Unmounted invokes it only when it is set.
        /// </summary>
        public Action UnmountedEvent;
        /// <summary>
        /// Raised from Mounted; having no subscribers is allowed because of the null-conditional
        /// invoke.
        /// </summary>
        public event Action MountedEvent;

        /// <summary>
        /// Output appears only when DefaultSettings.IsDebugEnabled is set, but the interpolated
        /// message strings at each call site are still built before this check runs.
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

        /// <summary>
        /// Status returned for refusals while the cache is offline. Several read-only, not-a-file
        /// and not-a-directory refusals below also return it, so clients see one status for all of
        /// those cases.
        /// </summary>
        private readonly NtStatus _offlineAnswer = NtStatus.PrivilegeNotHeld;

        /// <summary>
        /// Only stores its arguments; the cache is not touched until Dokan starts invoking the
        /// callbacks.
        /// </summary>
        public DokanOperations(InMemoryCache memoryCache, ExtensionsRestrictionService extensionsRestrictionService,  string server, string projectDescription, bool isPrivateProject, ILogger logger)
            : base(logger)
        {
            _memoryCache = memoryCache;
            _extensionsRestrictionService = extensionsRestrictionService;
            _server = server;
            _projectDescription = projectDescription;
            _isPrivateProject = isPrivateProject;
        }

        /// <summary>
        /// Runs when the last user handle closes, before CloseFile. It disposes any FileStream so
        /// the backing file is released, then carries out the delete that DeleteFile or
        /// DeleteDirectory approved earlier.
        /// </summary>
        public void Cleanup(string fileName, IDokanFileInfo info)
        {
            (info.Context as FileStream)?.Dispose();
            // Cleared so CloseFile and any later callback find no disposed stream in the context.
            info.Context = null;
            // DeletePending is set by Dokan after an approved delete. The read-only and archived
            // state is checked again at this point; if either blocks the delete, the entry
            // silently stays.
            if (info.DeletePending)
            {
                if (!_memoryCache.IsReadOnly(fileName, false, true) && !_memoryCache.IsArchived)
                {
                    _memoryCache.Delete(fileName);
                    Debug($"{nameof(Cleanup)}: fileName={fileName}, info={info}");
                }
            }
        }

        /// <summary>
        /// Last callback for a handle. The dispose is a no-op when Cleanup already cleared the
        /// context.
        /// </summary>
        public void CloseFile(string fileName, IDokanFileInfo info)
        {
            Debug($"{nameof(CloseFile)}: fileName={fileName}, info={info}");
            (info.Context as FileStream)?.Dispose();
            info.Context = null;
        }

        /// <summary>
        /// Answers every open and create. Directory requests are settled against the cache alone.
        /// File requests end by opening a FileStream on the local backing path and storing it in
        /// info.Context for the other callbacks. Failures map to AccessDenied, FileNotFound, the
        /// offline status, DeviceBusy, PathNotFound or SharingViolation.
        /// </summary>
        public NtStatus CreateFile(string fileName, FileAccess access, FileShare share, FileMode mode, FileOptions options, FileAttributes attributes, IDokanFileInfo info)
        {
            // The drive root always opens successfully without consulting the cache.
            if (fileName == $"{Path.DirectorySeparatorChar}")
                return DokanResult.Success;

            // Any request with Delete intent is refused for read-only entries before the mode is
            // examined.
            if (access.HasFlag(FileAccess.Delete))
            {
                if (_memoryCache.IsReadOnly(fileName, true, true))
                {
                    Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AccessDenied}");
                    return DokanResult.AccessDenied;
                }
            }

            NtStatus result = DokanResult.Success;
            // Dokan sets IsDirectory when the caller explicitly asked for a directory.
            if (info.IsDirectory)
            {
                switch (mode)
                {
                    // Opening a directory only needs it to exist as a directory in the cache; no
                    // handle is stored.
                    case FileMode.Open:
                        if (!_memoryCache.Exists(fileName))
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.FileNotFound}");
                            return DokanResult.FileNotFound;
                        }

                        if (!_memoryCache.IsDirectory(fileName))
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {NtStatus.NotADirectory}");
                            return NtStatus.NotADirectory;
                        }
                        break;
                    // The order sets which status wins: archived comes before an existing name,
                    // which comes before offline. An existing name in an offline project therefore
                    // still reports AlreadyExists.
                    case FileMode.CreateNew:
                        if (_memoryCache.IsArchived)
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AccessDenied}");
                            return DokanResult.AccessDenied;
                        }
                        if (_memoryCache.Exists(fileName))
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AlreadyExists}");
                            return DokanResult.AlreadyExists;
                        }

                        if (!_memoryCache.IsOnline)
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {_offlineAnswer}");
                            return _offlineAnswer;
                        }

                        // The parent folder must be neither read-only nor closed to creation. For
                        // \A\B the parent checked is \A.
                        if (_memoryCache.IsReadOnly(Path.GetDirectoryName(fileName), true, false))
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AccessDenied}");
                            return DokanResult.AccessDenied;
                        }

                        if (!_memoryCache.IsCreationAllowed(Path.GetDirectoryName(fileName)))
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AccessDenied}");
                            return DokanResult.AccessDenied;
                        }

                        // Directory creation is delegated to the cache. Any mode other than Open
                        // and CreateNew leaves the switch untouched and returns Success.
                        _memoryCache.CreateDirectory(fileName);
                        break;
                }
            }
            else
            {
                // Execute access on files is always refused, whatever the mode.
                if (access.HasFlag(FileAccess.Execute))
                {
                    Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AccessDenied}");
                    return DokanResult.AccessDenied;
                }

                // These two names are reported missing whatever the cache holds, so requests for
                // them never reach the cache.
                if (fileName.EndsWith("desktop.ini", StringComparison.OrdinalIgnoreCase) || fileName.EndsWith("autorun.inf", StringComparison.OrdinalIgnoreCase))
                    return DokanResult.FileNotFound;

                // Names that FileManager.IsTempFile accepts get looser rules below: they can be
                // created offline and skip the download step.
                bool isTempFile = FileManager.IsTempFile(Path.GetFileName(fileName));

                bool isFileExists = _memoryCache.Exists(fileName);
                // Short-circuited, so IsDirectory is queried only for names the cache knows.
                bool isDirectoryExists = isFileExists && _memoryCache.IsDirectory(fileName);

                // True when none of the DataAccess flags are requested, as for an attribute-only
                // query.
                bool readAccess = (access & DataAccess) == 0;
                // True when none of the DataWriteAccess flags are requested; it later selects a
                // read-only stream.
                bool writeAccess = (access & DataWriteAccess) == 0;

                switch (mode)
                {
                    // An existing entry opened without content access, or any existing directory,
                    // is answered from the cache with a placeholder context. Existing files opened
                    // for data fall through to open their backing file. Missing names return
                    // FileNotFound.
                    case FileMode.Open:
                        if (isFileExists)
                        {
                            if (readAccess || isDirectoryExists)
                            {
                                // A directory opened for delete without Synchronize is refused;
                                // with Synchronize the open proceeds like any other.
                                if (isDirectoryExists && access.HasFlag(FileAccess.Delete) && !access.HasFlag(FileAccess.Synchronize))
                                    return DokanResult.AccessDenied;

                                // Makes the flag match the cache, so a directory reached through
                                // this file path is treated as a directory by later callbacks.
                                info.IsDirectory = isDirectoryExists;
                                // A plain object, not a FileStream. ReadFile and WriteFile
                                // therefore find no stream and open the backing file by path
                                // themselves.
                                info.Context = new object();
                                Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.Success}");
                                return DokanResult.Success;
                            }
                        }
                        else
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.FileNotFound}");
                            return DokanResult.FileNotFound;
                        }
                        break;
                    // A name already in the cache yields FileExists. The archive, extension and
                    // creation checks here run before the explorer path lookup, and similar checks
                    // run again in the creation block below.
                    case FileMode.CreateNew:
                        if (_memoryCache.IsArchived)
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AccessDenied}");
                            return DokanResult.AccessDenied;
                        }
                        if (isFileExists)
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.FileExists}");
                            return DokanResult.FileExists;
                        }

                        // Rejected extensions give AccessDenied before any cache entry is made.
                        if (!_extensionsRestrictionService.IsValidExtension(_server, fileName, _isPrivateProject).RunSync())
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AccessDenied}");
                            return DokanResult.AccessDenied;
                        }

                        if (!_memoryCache.IsCreationAllowed(Path.GetDirectoryName(fileName)))
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AccessDenied}");
                            return DokanResult.AccessDenied;
                        }
                        break;

                    // Truncate needs an existing entry; the FileStream opened below with
                    // FileMode.Truncate then empties the backing file.
                    case FileMode.Truncate:
                        if (!isFileExists)
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.FileNotFound}");
                            return DokanResult.FileNotFound;
                        }
                        break;
                }

                try
                {
                    // A null or empty result means the cache has no local backing path for this
                    // name yet.
                    string explorerPath = _memoryCache.GetExplorerPath(fileName);
                    // Only the creating modes may make a new backing path. Any other mode with no
                    // path ends in FileNotFound just below.
                    if (string.IsNullOrEmpty(explorerPath) && (mode == FileMode.CreateNew || mode == FileMode.Create || mode == FileMode.OpenOrCreate))
                    {
                        // Temp names may be created offline; any other new file needs the cache
                        // online.
                        if (!_memoryCache.IsOnline && !isTempFile)
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {_offlineAnswer}");
                            return _offlineAnswer;
                        }

                        if (_memoryCache.IsArchived)
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AccessDenied}");
                            return DokanResult.AccessDenied;
                        }

                        // A read-only parent folder is refused with the offline status.
                        if (_memoryCache.IsReadOnly(Path.GetDirectoryName(fileName), true, false))
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {_offlineAnswer}");
                            return _offlineAnswer;
                        }

                        if (!_extensionsRestrictionService.IsValidExtension(_server, fileName, _isPrivateProject).RunSync())
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AccessDenied}");
                            return DokanResult.AccessDenied;
                        }

                        if (!_memoryCache.IsCreationAllowed(Path.GetDirectoryName(fileName)))
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AccessDenied}");
                            return DokanResult.AccessDenied;
                        }

                        // The cache registers the new entry and supplies the backing path used
                        // from here on.
                        explorerPath = _memoryCache.CreateFile(fileName, attributes, mode);
                    }

                    if (string.IsNullOrEmpty(explorerPath))
                    {
                        Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.FileNotFound}");
                        return DokanResult.FileNotFound;
                    }

                    // A known entry whose backing file is absent locally must be fetched first;
                    // temp names skip the fetch.
                    if (!File.Exists(explorerPath) && !isTempFile)
                    {
                        if (!_memoryCache.IsOnline)
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {_offlineAnswer}");
                            return _offlineAnswer;
                        }

                        // A download already running for this name gives DeviceBusy instead of a
                        // second DownloadFile call.
                        if (_memoryCache.IsFileDownloading(fileName))
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {NtStatus.DeviceBusy}");
                            return NtStatus.DeviceBusy;
                        }

                        // After the download call the backing file is tested again. The creating
                        // modes tolerate it still being absent, because the FileStream below
                        // creates it.
                        _memoryCache.DownloadFile(fileName, explorerPath, mode);

                        if (!System.IO.File.Exists(explorerPath) && mode != FileMode.CreateNew && mode != FileMode.Create && mode != FileMode.OpenOrCreate)
                        {
                            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.FileNotFound}");
                            return DokanResult.FileNotFound;
                        }
                    }

                    // Read-only stream when no write-type flag was requested, read-write
                    // otherwise. CreateNew always ends up read-write, since FileStream rejects
                    // FileAccess.Read combined with CreateNew.
                    System.IO.FileAccess fileAccess = writeAccess ? System.IO.FileAccess.Read : System.IO.FileAccess.ReadWrite;
                    if (mode == FileMode.CreateNew & writeAccess)
                        fileAccess = System.IO.FileAccess.ReadWrite;

                    // CreateNew is downgraded to Open when the backing file already exists on
                    // disk, because a FileStream opened with CreateNew throws for an existing
                    // file.
                    FileMode fileOpen = mode;
                    if (fileOpen == FileMode.CreateNew && File.Exists(explorerPath))
                        fileOpen = FileMode.Open;

                    // Uses the caller's FileShare and options with a 4096-byte buffer. The stream
                    // stays in info.Context until Cleanup, CloseFile or MoveFile disposes it.
                    info.Context = new FileStream(explorerPath, fileOpen, fileAccess, share, 4096, options);
                    // For Create and OpenOrCreate on an existing entry, AlreadyExists is returned
                    // together with the open handle, telling Dokan the file was opened rather than
                    // created.
                    if (isFileExists && (mode == FileMode.OpenOrCreate || mode == FileMode.Create))
                        result = DokanResult.AlreadyExists;
                    // A file counts as newly created for CreateNew and Create always, and for
                    // OpenOrCreate only when the cache did not know the name.
                    bool fileCreated = mode == FileMode.CreateNew || mode == FileMode.Create || (!isFileExists && mode == FileMode.OpenOrCreate);
                    if (fileCreated)
                    {
                        // Normal is dropped because it is only valid on its own, and Archive is
                        // added. Requested Normal becomes Archive; Hidden|Normal becomes
                        // Hidden|Archive.
                        FileAttributes newAttributes = attributes;
                        newAttributes |= FileAttributes.Archive;
                        newAttributes &= ~FileAttributes.Normal;
                        File.SetAttributes(explorerPath, newAttributes);
                    }
                }
                catch (UnauthorizedAccessException ex)
                {
                    // Disposes a stream that was already stored before the failure, as when
                    // SetAttributes throws after the open, so no open handle is left in the
                    // context.
                    FileStream fileStream = info.Context as FileStream;
                    if (fileStream != null)
                    {
                        fileStream.Dispose();
                        info.Context = null;
                    }

                    base.Error(ex, $"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.AccessDenied}");

                    return DokanResult.AccessDenied;
                }
                catch (DirectoryNotFoundException ex)
                {
                    // A missing backing folder maps to PathNotFound.
                    base.Error(ex, $"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.PathNotFound}");

                    return DokanResult.PathNotFound;
                }
                catch (Exception ex)
                {
                    base.Error(ex, $"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {DokanResult.SharingViolation}");

                    // The HRESULT of the exception decides the answer.
                    int errorCode = System.Runtime.InteropServices.Marshal.GetHRForException(ex);

                    switch ((uint)errorCode)
                    {
                        // ERROR_SHARING_VIOLATION
                        case 0x80070020:
                            return DokanResult.SharingViolation;
                        // Any other exception is rethrown with its original stack and propagates
                        // out of the callback.
                        default:
                            throw;
                    }
                }
            }

            // Reached by directory requests that passed their checks and by file opens that stored
            // a stream; result is Success or AlreadyExists.
            Debug($"{nameof(CreateFile)}: fileName={fileName}, access={access}, share={share}, mode={mode}, options={options}, attributes={attributes}, info={info} - returns {result}");

            return result;
        }

        /// <summary>
        /// Only decides whether a delete may go ahead; the entry is removed later in Cleanup.
        /// Checks run in order: offline, archived, missing, then read-only or not a directory, the
        /// last returning the offline status.
        /// </summary>
        public NtStatus DeleteDirectory(string fileName, IDokanFileInfo info)
        {
            if (!_memoryCache.IsOnline)
            {
                Debug($"{nameof(DeleteDirectory)}: fileName={fileName}, info={info} - returns {_offlineAnswer}");
                return _offlineAnswer;
            }

            if (_memoryCache.IsArchived)
            {
                Debug($"{nameof(DeleteDirectory)}: fileName={fileName}, info={info} - returns {DokanResult.AccessDenied}");
                return DokanResult.AccessDenied;
            }

            if (!_memoryCache.Exists(fileName))
            {
                Debug($"{nameof(DeleteDirectory)}: fileName={fileName}, info={info} - returns {DokanResult.FileNotFound}");
                return DokanResult.FileNotFound;
            }

            if (_memoryCache.IsReadOnly(fileName, false, true) || !_memoryCache.IsDirectory(fileName))
            {
                Debug($"{nameof(DeleteDirectory)}: fileName={fileName}, info={info} - returns {_offlineAnswer}");
                return _offlineAnswer;
            }

            Debug($"{nameof(DeleteDirectory)}: fileName={fileName}, info={info} - returns {DokanResult.Success}");
            return DokanResult.Success;
        }

        /// <summary>
        /// Validation step like DeleteDirectory. Temp names are approved at once, even when
        /// archived. Other files have no online check here.
        /// </summary>
        public NtStatus DeleteFile(string fileName, IDokanFileInfo info)
        {
            if (FileManager.IsTempFile(Path.GetFileName(fileName)))
            {
                Debug($"{nameof(DeleteFile)}: fileName={fileName}, info={info} - returns {DokanResult.Success}");
                return DokanResult.Success;
            }

            if (_memoryCache.IsArchived)
            {
                Debug($"{nameof(DeleteFile)}: fileName={fileName}, info={info} - returns {DokanResult.AccessDenied}");
                return DokanResult.AccessDenied;
            }

            if (!_memoryCache.Exists(fileName))
            {
                Debug($"{nameof(DeleteFile)}: fileName={fileName}, info={info} - returns {DokanResult.FileNotFound}");
                return DokanResult.FileNotFound;
            }

            // Read-only entries and directories are refused with the offline status.
            if (_memoryCache.IsReadOnly(fileName, false, true) || _memoryCache.IsDirectory(fileName))
            {
                Debug($"{nameof(DeleteFile)}: fileName={fileName}, info={info} - returns {_offlineAnswer}");
                return _offlineAnswer;
            }

            Debug($"{nameof(DeleteFile)}: fileName={fileName}, info={info} - returns {DokanResult.Success}");
            return DokanResult.Success;
        }

        /// <summary>
        /// Lists a folder from the cache. A null or empty result is FileNotFound, except for the
        /// root and the three fixed top-level folders held in the variables below, which always
        /// list, possibly empty.
        /// </summary>
        public NtStatus FindFiles(string fileName, out IList<FileInformation> files, IDokanFileInfo info)
        {
            string documentDirectory = $"{Path.DirectorySeparatorChar}Документы проекта";
            string linkDirectory = $"{Path.DirectorySeparatorChar}Ссылки";
            string trashDirectory = $"{Path.DirectorySeparatorChar}Корзина";
            string rootDirectory = $"{Path.DirectorySeparatorChar}";

            files = _memoryCache.FindFiles(fileName);
            if (files == null || files.Count == 0)
            {
                if (fileName != documentDirectory && fileName != linkDirectory && fileName != trashDirectory && fileName != rootDirectory)
                {
                    Debug($"{nameof(FindFiles)}: fileName={fileName}, info={info} - returns {DokanResult.FileNotFound}");
                    return DokanResult.FileNotFound;
                }
            }

            // Null from the cache becomes an empty list, so callers never receive null alongside
            // Success.
            if (files == null)
                files = new List<FileInformation>();

            Debug($"{nameof(FindFiles)}: fileName={fileName}, info={info} - returns {DokanResult.Success}");
            return DokanResult.Success;
        }

        /// <summary>
        /// Same rules as FindFiles, with pattern matching left to the cache. A pattern that matches
        /// nothing inside an ordinary folder returns FileNotFound rather than an empty list.
        /// </summary>
        public NtStatus FindFilesWithPattern(string fileName, string searchPattern, out IList<FileInformation> files, IDokanFileInfo info)
        {
            string documentDirectory = $"{Path.DirectorySeparatorChar}Документы проекта";
            string linkDirectory = $"{Path.DirectorySeparatorChar}Ссылки";
            string trashDirectory = $"{Path.DirectorySeparatorChar}Корзина";
            string rootDirectory = $"{Path.DirectorySeparatorChar}";

            files = _memoryCache.FindFilesWithPattern(fileName, searchPattern);
            if (files == null || files.Count == 0)
            {
                if (fileName != documentDirectory && fileName != linkDirectory && fileName != trashDirectory && fileName != rootDirectory)
                {
                    Debug($"{nameof(FindFilesWithPattern)}: fileName={fileName}, searchPattern={searchPattern}, info={info} - returns {DokanResult.FileNotFound}");
                    return DokanResult.FileNotFound;
                }
            }

            if (files == null)
                files = new List<FileInformation>();

            Debug($"{nameof(FindFilesWithPattern)}: fileName={fileName}, searchPattern={searchPattern}, info={info} - returns {DokanResult.Success}");
            return DokanResult.Success;
        }

        /// <summary>
        /// Alternate data streams are not reported; the empty array keeps the out value non-null.
        /// </summary>
        public NtStatus FindStreams(string fileName, out IList<FileInformation> streams, IDokanFileInfo info)
        {
            streams = Array.Empty<FileInformation>();
            return DokanResult.NotImplemented;
        }

        /// <summary>
        /// Flushes the stored stream; an IOException is reported as DiskFull.
        /// </summary>
        public NtStatus FlushFileBuffers(string fileName, IDokanFileInfo info)
        {
            try
            {
                ((FileStream)info.Context).Flush();
                return DokanResult.Success;
            }
            catch (IOException)
            {
                return DokanResult.DiskFull;
            }
        }

        /// <summary>
        /// Sizes come from the cache. The same free value fills both the caller-available and the
        /// total free counts, so no per-user quota is shown.
        /// </summary>
        public NtStatus GetDiskFreeSpace(out long freeBytesAvailable, out long totalNumberOfBytes, out long totalNumberOfFreeBytes, IDokanFileInfo info)
        {
            _memoryCache.GetDiskFreeSpace(out long totalBytes, out long freeBytes);

            freeBytesAvailable = freeBytes;
            totalNumberOfBytes = totalBytes;
            totalNumberOfFreeBytes = freeBytes;

            return DokanResult.Success;
        }

        /// <summary>
        /// The root is synthesized with just the Directory attribute and default times. Other names
        /// come from the cache after an existence check.
        /// </summary>
        public NtStatus GetFileInformation(string fileName, out FileInformation fileInfo, IDokanFileInfo info)
        {
            if (fileName == $"{Path.DirectorySeparatorChar}")
            {
                fileInfo = new FileInformation()
                {
                    Attributes = FileAttributes.Directory,
                    FileName = $"{Path.DirectorySeparatorChar}",
                };
                return DokanResult.Success;
            }

            if (!_memoryCache.Exists(fileName))
            {
                fileInfo = default(FileInformation);
                Debug($"{nameof(GetFileInformation)}: fileName={fileName}, info={info} - returns {DokanResult.FileNotFound}");
                return DokanResult.FileNotFound;
            }

            fileInfo = _memoryCache.GetFileInformation(fileName);
            Debug($"{nameof(GetFileInformation)}: fileName={fileName}, info={info} - returns {DokanResult.Success}");
            return DokanResult.Success;
        }

        /// <summary>
        /// The root, and any cached directory when info.IsDirectory is set, reuse the ACL of the
        /// current user's Documents folder. Files expose the ACL of their local backing file.
        /// </summary>
        public NtStatus GetFileSecurity(string fileName, out FileSystemSecurity security, AccessControlSections sections, IDokanFileInfo info)
        {
            if (fileName == $"{Path.DirectorySeparatorChar}")
            {
                // Temporarily hardcoding permissions
                security = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)).GetAccessControl();
                return DokanResult.Success;
            }

            // A missing or non-directory name opened as a directory is FileNotFound.
            if (info.IsDirectory)
            {
                if (_memoryCache.Exists(fileName) && _memoryCache.IsDirectory(fileName))
                {
                    security = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)).GetAccessControl();
                    return DokanResult.Success;
                }
                else
                {
                    security = null;
                    return DokanResult.FileNotFound;
                }
            }


            // Files use the backing file's own ACL, so a file with no local copy yet reports
            // FileNotFound.
            if (_memoryCache.Exists(fileName) && !_memoryCache.IsDirectory(fileName))
            {
                string file = _memoryCache.GetExplorerPath(fileName);

                if (File.Exists(file))
                {
                    try
                    {
                        security = new FileInfo(file).GetAccessControl();
                        return DokanResult.Success;
                    }
                    catch (System.Security.SecurityException)
                    {
                        // The current process does not have permission to get the full path.
                        security = null;
                        return DokanResult.AccessDenied;
                    }
                    catch (UnauthorizedAccessException)
                    {
                        security = null;
                        return DokanResult.AccessDenied;
                    }
                }
                else
                {
                    security = null;
                    return DokanResult.FileNotFound;
                }
            }
            else
            {
                security = null;
                return DokanResult.FileNotFound;
            }
        }

        /// <summary>
        /// Label precedence is archived, then offline, then plain. A description of X gives X when
        /// online, and X with the archived suffix even when the cache is also offline.
        /// </summary>
        public NtStatus GetVolumeInformation(out string volumeLabel, out FileSystemFeatures features, out string fileSystemName, out uint maximumComponentLength, IDokanFileInfo info)
        {
            volumeLabel = _memoryCache.IsArchived ? (_projectDescription + " (архивный)") : (_memoryCache.IsOnline ? _projectDescription : (_projectDescription + " (офлайн)"));
            fileSystemName = "NTFS";
            maximumComponentLength = 256;

            features = FileSystemFeatures.CasePreservedNames | FileSystemFeatures.CaseSensitiveSearch |
                       FileSystemFeatures.PersistentAcls | FileSystemFeatures.SupportsRemoteStorage | FileSystemFeatures.UnicodeOnDisk;

            return DokanResult.Success;
        }

        /// <summary>
        /// Byte-range lock on the stored stream; a region that cannot be locked raises IOException,
        /// reported as AccessDenied.
        /// </summary>
        public NtStatus LockFile(string fileName, long offset, long length, IDokanFileInfo info)
        {
            if (info.Context == null)
                return DokanResult.FileNotFound;
            try
            {
                ((FileStream)info.Context).Lock(offset, length);
                return DokanResult.Success;
            }
            catch (IOException)
            {
                return DokanResult.AccessDenied;
            }
        }

        /// <summary>
        /// Notifies the host through MountedEvent; mountPoint is not used.
        /// </summary>
        public NtStatus Mounted(string mountPoint, IDokanFileInfo info)
        {
            MountedEvent?.Invoke();
            return DokanResult.Success;
        }

        /// <summary>
        /// Renames or moves through the cache after several refusals: archived, read-only source
        /// (offline status), and a move into another folder where creation is not allowed. A rename
        /// inside one folder skips the creation check: \A\x to \A\y has equal parents \A and
        /// passes.
        /// </summary>
        public NtStatus MoveFile(string oldName, string newName, bool replace, IDokanFileInfo info)
        {
            if (_memoryCache.IsArchived)
            {
                Debug($"{nameof(MoveFile)}: oldName={oldName}, newName={newName}, replace={replace}, info={info} - returns {DokanResult.AccessDenied}");
                return DokanResult.AccessDenied;
            }

            if (_memoryCache.IsReadOnly(oldName, false, true))
            {
                Debug($"{nameof(MoveFile)}: oldName={oldName}, newName={newName}, replace={replace}, info={info} - returns {_offlineAnswer}");
                return _offlineAnswer;
            }

            if (!_memoryCache.IsCreationAllowed(Path.GetDirectoryName(newName)) && Path.GetDirectoryName(oldName) != Path.GetDirectoryName(newName))
            {
                Debug($"{nameof(MoveFile)}: oldName={oldName}, newName={newName}, replace={replace}, info={info} - returns {DokanResult.AccessDenied}");
                return DokanResult.AccessDenied;
            }

            (info.Context as FileStream)?.Dispose();
            // The stored stream is disposed before the cache moves anything, so this handle no
            // longer holds the backing file open.
            info.Context = null;

            bool oldNameIsTempFile = FileManager.IsTempFile(Path.GetFileName(oldName));
            bool newNameIsTempFile = FileManager.IsTempFile(Path.GetFileName(newName));

            // Offline moves are allowed only when either name is a temp name.
            if (!_memoryCache.IsOnline && !oldNameIsTempFile && !newNameIsTempFile)
            {
                Debug($"{nameof(MoveFile)}: oldName={oldName}, newName={newName}, replace={replace}, info={info} - returns {_offlineAnswer}");
                return _offlineAnswer;
            }

            // Target free: move directly. Target taken: with replace, a file overwrites it but a
            // directory source is refused. Without replace, a directory on either side gives
            // AccessDenied and two files give FileExists.
            bool newPathExists = _memoryCache.Exists(newName);
            if (!newPathExists)
            {
                _memoryCache.Move(oldName, newName, oldNameIsTempFile, newNameIsTempFile, info.IsDirectory);
                Debug($"{nameof(MoveFile)}: oldName={oldName}, newName={newName}, replace={replace}, info={info} - returns {DokanResult.Success}");
                return DokanResult.Success;
            }

            if (replace)
            {
                if (_memoryCache.IsDirectory(oldName))
                {
                    Debug($"{nameof(MoveFile)}: oldName={oldName}, newName={newName}, replace={replace}, info={info} - returns {DokanResult.AccessDenied}");
                    return DokanResult.AccessDenied;
                }

                _memoryCache.Move(oldName, newName, oldNameIsTempFile, newNameIsTempFile, info.IsDirectory);

                Debug($"{nameof(MoveFile)}: oldName={oldName}, newName={newName}, replace={replace}, info={info} - returns {DokanResult.Success}");
                return DokanResult.Success;
            }

            if (_memoryCache.IsDirectory(oldName) || _memoryCache.IsDirectory(newName))
            {
                Debug($"{nameof(MoveFile)}: oldName={oldName}, newName={newName}, replace={replace}, info={info} - returns {DokanResult.AccessDenied}");
                return DokanResult.AccessDenied;
            }

            Debug($"{nameof(MoveFile)}: oldName={oldName}, newName={newName}, replace={replace}, info={info} - returns {DokanResult.FileExists}");
            return DokanResult.FileExists;
        }

        /// <summary>
        /// Reads from the stored stream when CreateFile left one, otherwise opens the backing file
        /// read-only just for this call.
        /// </summary>
        public NtStatus ReadFile(string fileName, byte[] buffer, out int bytesRead, long offset, IDokanFileInfo info)
        {
            bytesRead = 0;

            if (info.Context != null && info.Context is FileStream stream) // already open for read/write
            {
                // Locking the stream makes setting Position and reading one step for concurrent
                // callbacks that share the handle.
                lock (stream)
                {
                    if (!stream.CanRead)
                    {
                        Debug($"{nameof(ReadFile)}: fileName={fileName}, bytesRead={bytesRead}, offset={offset}, info={info} - returns {DokanResult.InvalidHandle}");
                        return DokanResult.InvalidHandle;
                    }
                    stream.Position = offset;
                    // Reads up to buffer.Length bytes. A shorter count, or 0 at end of file, is
                    // still Success.
                    bytesRead = stream.Read(buffer, 0, buffer.Length);
                }
            }
            else
            {
                // Placeholder handles from metadata-only opens reach this branch; the cache must
                // still know the name as a file.
                if (!_memoryCache.Exists(fileName) || _memoryCache.IsDirectory(fileName))
                {
                    Debug($"{nameof(ReadFile)}: fileName={fileName}, bytesRead={bytesRead}, offset={offset}, info={info} - returns {DokanResult.FileNotFound}");
                    return DokanResult.FileNotFound;
                }

                string explorerPath = _memoryCache.GetExplorerPath(fileName);
                // No local copy: a running download gives DeviceBusy, otherwise FileNotFound. This
                // path never starts a download itself.
                if (!File.Exists(explorerPath))
                {
                    if (_memoryCache.IsFileDownloading(fileName))
                    {
                        Debug($"{nameof(ReadFile)}: fileName={fileName}, bytesRead={bytesRead}, offset={offset}, info={info} - returns {NtStatus.DeviceBusy}");
                        return NtStatus.DeviceBusy;
                    }

                    Debug($"{nameof(ReadFile)}: fileName={fileName}, bytesRead={bytesRead}, offset={offset}, info={info} - returns {DokanResult.FileNotFound}");
                    return DokanResult.FileNotFound;
                }

                using (var fileStream = new FileStream(explorerPath, FileMode.Open, System.IO.FileAccess.Read))
                {
                    fileStream.Position = offset;
                    bytesRead = fileStream.Read(buffer, 0, buffer.Length);
                }
            }

            Debug($"{nameof(ReadFile)}: fileName={fileName}, bytesRead={bytesRead}, offset={offset}, info={info} - returns {DokanResult.Success}");
            return DokanResult.Success;
        }

        /// <summary>
        /// Resizes the stored stream to length, truncating or extending the backing file. The name
        /// must be a known file and the handle open; IOException maps to DiskFull.
        /// </summary>
        public NtStatus SetAllocationSize(string fileName, long length, IDokanFileInfo info)
        {
            if (!_memoryCache.Exists(fileName) || _memoryCache.IsDirectory(fileName))
                return DokanResult.FileNotFound;

            if (info.Context == null)
                return DokanResult.FileNotFound;

            try
            {
                ((FileStream)info.Context).SetLength(length);
                return DokanResult.Success;
            }
            catch (IOException)
            {
                return DokanResult.DiskFull;
            }
        }

        /// <summary>
        /// Same body as SetAllocationSize: the backing file's length becomes length.
        /// </summary>
        public NtStatus SetEndOfFile(string fileName, long length, IDokanFileInfo info)
        {
            if (!_memoryCache.Exists(fileName) || _memoryCache.IsDirectory(fileName))
                return DokanResult.FileNotFound;

            if (info.Context == null)
                return DokanResult.FileNotFound;

            try
            {
                ((FileStream)info.Context).SetLength(length);
                return DokanResult.Success;
            }
            catch (IOException)
            {
                return DokanResult.DiskFull;
            }
        }

        /// <summary>
        /// Attribute changes go straight to the backing file. A zero value, or a name with no
        /// backing path, is accepted without change.
        /// </summary>
        public NtStatus SetFileAttributes(string fileName, FileAttributes attributes, IDokanFileInfo info)
        {
            try
            {
                if (attributes != 0)
                {
                    string explorerPath = _memoryCache.GetExplorerPath(fileName);
                    if(!string.IsNullOrEmpty(explorerPath))
                        File.SetAttributes(explorerPath, attributes);
                }
                return DokanResult.Success;
            }
            catch (UnauthorizedAccessException)
            {
                return DokanResult.AccessDenied;
            }
            catch (FileNotFoundException)
            {
                return DokanResult.FileNotFound;
            }
            catch (DirectoryNotFoundException)
            {
                return DokanResult.PathNotFound;
            }
        }

        /// <summary>
        /// File ACL changes are written to the local backing file, which is where GetFileSecurity
        /// reads them back.
        /// </summary>
        public NtStatus SetFileSecurity(string fileName, FileSystemSecurity security, AccessControlSections sections, IDokanFileInfo info)
        {
            if (info.IsDirectory)
            {
                // The project folder contains security descriptor (permissions). Don't need it.
                return DokanResult.NotImplemented;
            }

            string explorerPath = _memoryCache.GetExplorerPath(fileName);
            if (!System.IO.File.Exists(explorerPath))
                return DokanResult.FileNotFound;

            try
            {
                // The descriptor is cast to FileSecurity, since only non-directory requests reach
                // this point.
                new FileInfo(explorerPath).SetAccessControl((FileSecurity)security);
                return DokanResult.Success;
            }
            catch (UnauthorizedAccessException)
            {
                return DokanResult.AccessDenied;
            }
        }

        /// <summary>
        /// Prefers the open handle via NativeMethods.SetFileTime, passing 0 for each time not
        /// supplied. If there is no stream, or that call returns false, each supplied time is set
        /// on the backing path instead.
        /// </summary>
        public NtStatus SetFileTime(string fileName, DateTime? creationTime, DateTime? lastAccessTime, DateTime? lastWriteTime, IDokanFileInfo info)
        {
            try
            {
                FileStream stream = info.Context as FileStream;
                if (stream != null)
                {
                    long ctime = creationTime.HasValue ? creationTime.Value.ToFileTime() : 0;
                    long atime = lastAccessTime.HasValue ? lastAccessTime.Value.ToFileTime() : 0;
                    long wtime = lastWriteTime.HasValue ? lastWriteTime.Value.ToFileTime() : 0;
                    if (NativeMethods.SetFileTime(stream.SafeFileHandle, ref ctime, ref atime, ref wtime))
                        return DokanResult.Success;
                }

                string explorerPath = _memoryCache.GetExplorerPath(fileName);
                // A missing backing file is treated as success, so time changes on entries with no
                // local copy are dropped.
                if (!File.Exists(explorerPath))
                    return DokanResult.Success;

                if (creationTime.HasValue)
                    File.SetCreationTime(explorerPath, creationTime.Value);

                if (lastAccessTime.HasValue)
                    File.SetLastAccessTime(explorerPath, lastAccessTime.Value);

                if (lastWriteTime.HasValue)
                    File.SetLastWriteTime(explorerPath, lastWriteTime.Value);

                return DokanResult.Success;
            }
            catch (UnauthorizedAccessException)
            {
                return DokanResult.AccessDenied;
            }
            catch (FileNotFoundException)
            {
                return DokanResult.FileNotFound;
            }
        }

        /// <summary>
        /// Releases a range taken by LockFile. An IOException, such as unlocking a range that was
        /// never locked, maps to AccessDenied.
        /// </summary>
        public NtStatus UnlockFile(string fileName, long offset, long length, IDokanFileInfo info)
        {
            if (info.Context == null)
                return DokanResult.FileNotFound;

            try
            {
                ((FileStream)info.Context).Unlock(offset, length);
                return DokanResult.Success;
            }
            catch (IOException)
            {
                return DokanResult.AccessDenied;
            }
        }

        /// <summary>
        /// Invokes the host's UnmountedEvent delegate when one is set.
        /// </summary>
        public NtStatus Unmounted(IDokanFileInfo info)
        {
            UnmountedEvent?.Invoke();
            return DokanResult.Success;
        }

        /// <summary>
        /// Archived or read-only entries refuse writes before any stream is touched. Data goes to
        /// the stored stream when present, otherwise to a stream opened on the backing path for
        /// this call. Either way the cache's last write time is then set to the local current time.
        /// </summary>
        public NtStatus WriteFile(string fileName, byte[] buffer, out int bytesWritten, long offset, IDokanFileInfo info)
        {
            if (_memoryCache.IsArchived || _memoryCache.IsReadOnly(fileName, true, false))
            {
                bytesWritten = 0;
                Debug($"{nameof(WriteFile)}: fileName={fileName}, bytesWritten={bytesWritten}, offset={offset}, info={info} - returns {DokanResult.AccessDenied}");
                return DokanResult.AccessDenied;
            }

            // An offset of -1 is taken as append-to-end.
            bool append = offset == -1;
            FileStream stream = info.Context as FileStream;
            if (stream != null)
            {
                // Locked so seeking and writing form one step for callbacks sharing the handle.
                lock (stream)
                {
                    if (append)
                    {
                        // An unseekable stream cannot find its end, so an append fails with Error.
                        if (stream.CanSeek)
                        {
                            stream.Seek(0, SeekOrigin.End);
                        }
                        else
                        {
                            bytesWritten = 0;
                            Debug($"{nameof(WriteFile)}: fileName={fileName}, bytesWritten={bytesWritten}, offset={offset}, info={info} - returns {DokanResult.Error}");
                            return DokanResult.Error;
                        }
                    }
                    else
                    {
                        stream.Position = offset;
                    }
                    // Paging I/O may cut the write short (see GetNumOfBytesToCopy); bytesWritten
                    // reports the count actually written.
                    int bytesToCopy = GetNumOfBytesToCopy(buffer.Length, offset, info, stream);
                    stream.Write(buffer, 0, bytesToCopy);
                    bytesWritten = bytesToCopy;
                }
            }
            else
            {
                string explorerPath = _memoryCache.GetExplorerPath(fileName);

                // Append mode opens at the end, while Open plus Position writes in place; in both
                // modes the backing file must already exist.
                using (var newStream = new FileStream(explorerPath, append ? FileMode.Append : FileMode.Open, System.IO.FileAccess.Write))
                {
                    if (!append)
                    {
                        newStream.Position = offset;
                    }
                    int bytesToCopy = GetNumOfBytesToCopy(buffer.Length, offset, info, newStream);
                    newStream.Write(buffer, 0, bytesToCopy);
                    bytesWritten = bytesToCopy;
                }
            }
            // Runs after either branch succeeds, so writes through placeholder handles also update
            // the cache time.
            _memoryCache.SetLastWriteTime(fileName, DateTime.Now);

            Debug($"{nameof(WriteFile)}: fileName={fileName}, bytesWritten={bytesWritten}, offset={offset}, info={info} - returns {DokanResult.Success}");
            return DokanResult.Success;
        }

        /// <summary>
        /// Limits paging I/O writes to the current end of the file so they never grow it; other
        /// writes use the full buffer. Example: Length 10000, offset 8192 and buffer 4096 give
        /// fileLen 1808, so 1808 bytes are copied.
        /// </summary>
        protected static int GetNumOfBytesToCopy(int bufferLength, long offset, IDokanFileInfo info, FileStream stream)
        {
            if (info.PagingIo)
            {
                long fileLen = stream.Length - offset;
                // A remaining length above int.MaxValue cannot limit an int-sized buffer, so the
                // full buffer length is returned.
                bool tooLong = fileLen > int.MaxValue;
                if (tooLong)
                    return bufferLength;

                int curLen = (int)fileLen;
                return curLen < bufferLength ? curLen : bufferLength;
            }

            return bufferLength;
        }
    }
}
