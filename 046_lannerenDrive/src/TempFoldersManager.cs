/*
 * Collects temporary folder paths during the run and deletes them in one pass when
 * DeleteTemporaryFolders is called.
 */
using System.Collections.Generic;
using System.IO;
using Microsoft.Extensions.Logging;

namespace lanneren.Drive
{
    /// <summary>
    /// Удалять временные папки можно только при завершении работы приложения
    /// </summary>
    public class TempFoldersManager : Logging.Loggable
    {
        private object _locker;
        /// <summary>
        /// Holds each path at most once, compared case-sensitively.
        /// </summary>
        private List<string> _tempDirectories;

        public TempFoldersManager(ILogger<TempFoldersManager> logger) : base(logger)
        {
            _locker = new object();
            _tempDirectories = new List<string>();
        }

        /// <summary>
        /// Only empties the in-memory list at finalization; no folders are deleted here.
        /// </summary>
        ~TempFoldersManager()
        {
            lock (_locker)
            {
                _tempDirectories?.Clear();
            }
        }

        public void AddTemporaryDirectoryToDelete(string directory)
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(AddTemporaryDirectoryToDelete)}: directory={directory}");
            lock (_locker)
            {
                if (!_tempDirectories.Contains(directory))
                    _tempDirectories.Add(directory);
            }
        }

        public void DeleteTemporaryFolders()
        {
            if (DefaultSettings.IsDebugEnabled)
                Debug($"{nameof(DeleteTemporaryFolders)}");
            lock (_locker)
            {
                foreach(var tempDirectory in _tempDirectories)
                {
                    // Missing folders are skipped, and a failed delete is ignored so the remaining
                    // folders are still tried. The list is not cleared afterwards.
                    if (!Directory.Exists(tempDirectory))
                        continue;
                    try
                    {
                        Directory.Delete(tempDirectory, true);
                    }
                    catch
                    {

                    }
                }
            }
        }
    }
}
