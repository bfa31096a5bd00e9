/*
 * Adds up the byte size of a directory tree. It counts the files in each folder and recurses into
 * subfolders.
 */
using System.IO;

namespace System
{
    public static class DirectoryInfoExtension
    {
        /// <summary>
        /// Общий размер папки в байтах
        /// </summary>
        /// <param name="info">папка</param>
        /// <param name="skipHidden">пропустить скрытые папки и файлы</param>
        public static long GetLength(this DirectoryInfo info, bool skipHidden = false)
        {
            // A directory that does not exist counts as 0 bytes.
            if (!info.Exists)
                return 0L;

            long totalSize = 0L;

            try
            {
                foreach (FileInfo file in info.GetFiles())
                {
                    if (file.Exists)
                    {
                        // When skipHidden is set, hidden files are left out, and hidden folders
                        // are skipped together with everything inside them.
                        if (skipHidden && file.Attributes.HasFlag(FileAttributes.Hidden))
                        {
                            continue;
                        }

                        totalSize += file.Length;
                    }
                }

                foreach (DirectoryInfo dir in info.GetDirectories())
                {
                    if (skipHidden && dir.Attributes.HasFlag(FileAttributes.Hidden))
                    {
                        continue;
                    }

                    // Each subfolder is measured by a recursive call with the same skipHidden
                    // flag.
                    totalSize += GetLength(dir, skipHidden);
                }
            }
            catch (Exception) { }

            return totalSize;
        }
    }
}
