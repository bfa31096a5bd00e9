/*
 * Static helpers for deleting a folder tree and for listing folders recursively; the instance
 * constructor only passes the logger to Loggable.
 */
using lanneren.Drive.Logging;
using System;
using System.Collections.Generic;
using System.IO;

namespace lanneren.Drive
{
    public class DirectoryManager : Loggable
    {
        public DirectoryManager(Microsoft.Extensions.Logging.ILogger<DirectoryManager> logger) : base(logger)
        {
        }

        public static bool DeleteFolder(string path)
        {
            if (!Directory.Exists(path))
                return false;

            // A recursive Directory.Delete throws on read-only files, so the flag is cleared
            // first; exceptions from this loop are not caught.
            foreach (var p in FileManager.GetFilesRecursively(path))
            {
                var fileInfo = new FileInfo(p);
                if (fileInfo.IsReadOnly)
                    fileInfo.IsReadOnly = false;
            }

            try
            {
                Directory.Delete(path, true);
            }
            catch (Exception)
            {
                // A failed delete returns false without logging.
                return false;
            }
            return true;
        }

        public static List<string> GetDirectoriesRecursively(string dir, bool includeHiddenFolders = false)
        {
            if (!Directory.Exists(dir))
                return new List<string>();

            var result = new List<string>();
            // The hidden check applies to each folder on its own, and subfolders are still
            // visited: a hidden A containing a visible A\B yields A\B but not A. Folders are
            // listed in pre-order, each parent before its subfolders.
            if (includeHiddenFolders || !new DirectoryInfo(dir).Attributes.HasFlag(FileAttributes.Hidden))
                result.Add(dir);
            var subdirs = Directory.GetDirectories(dir);
            foreach (var s in subdirs)
                result.AddRange(GetDirectoriesRecursively(s, includeHiddenFolders));
            return result;
        }
    }
}
