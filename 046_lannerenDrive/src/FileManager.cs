/*
 * Wraps local file-system and Windows shell operations: running shell verbs on files, starting
 * processes, revealing files in Explorer, listing files recursively, hashing file contents and
 * recognising temporary file names. ExecuteShellCommand calls the native ShellExecuteEx through
 * the ShellExecuteInfo structure. OpenFile is a checked entry point for its "open" verb, and
 * FileChangedNotifier uses it. The static helpers need no instance. IsTempFile builds its regular
 * expressions from DefaultSettings.TempFilesMask on first use and keeps them in _patterns for
 * later calls.
 */
using Microsoft.Extensions.Logging;
using lanneren.Drive.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

namespace lanneren.Drive
{
    public class FileManager : Loggable
    {
        private const int _swShow = 5;
        private const uint _seeMaskInvokedList = 12;
        private readonly NotificationService _notificationService;
        /// <summary>
        /// Regular expressions translated from the temp-file mask; null until the first IsTempFile
        /// call.
        /// </summary>
        private static string[] _patterns;

        /// <summary>
        /// Managed layout of the ShellExecuteEx parameter structure. Fields must keep this order
        /// and these types, because the native call reads them in sequence as Unicode strings and
        /// pointer-sized values.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class ShellExecuteInfo
        {
            public int Size;
            public uint Mask;
            public IntPtr hwnd;
            public string Verb;
            public string File;
            public string Parameters;
            public string Directory;
            public int Show;
            public IntPtr InstApp;
            public IntPtr IDList;
            public string Class;
            public IntPtr hkeyClass;
            public uint HotKey;
            public IntPtr IconOrMonitor;
            public IntPtr Process;
            public ShellExecuteInfo()
            {
                // ShellExecuteEx expects the structure's size in its first field.
                Size = Marshal.SizeOf(this);
            }
        }

        [DllImport("shell32.dll", EntryPoint = "ShellExecuteEx", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern bool ShellExecuteEx(ShellExecuteInfo lpExecInfo);

        public FileManager(NotificationService notificationService, ILogger<FileManager> logger) : base(logger)
        {
            _notificationService = notificationService;
        }

        /// <summary>
        /// commands: open, edit
        /// </summary>
        public bool ExecuteShellCommand(string command, string filePath)
        {
            // Returns false when the path cannot be checked, or when it is neither a directory nor
            // an existing file. Otherwise it runs the verb through ShellExecuteEx. If that fails
            // for open or edit, it retries once with the other of those two verbs.
            bool isDirectory;
            try
            {
                isDirectory = IsDirectory(filePath);
            }
            catch (Exception e)
            {
                Error(e, "ExecuteShellCommand: command=" + command + ", filePath=" + filePath + " - не удалось проверить, является ли путь папкой, returns false");
                return false;
            }
            // A directory passes this check even though File.Exists is false for it, so a verb can
            // also run on a folder.
            if (!isDirectory && !File.Exists(filePath))
            {
                Warn("ExecuteShellCommand: command=" + command + ", filePath=" + filePath + " - путь является файлом, который не существует, returns false");
                return false;
            }
            ShellExecuteInfo shinfo = new ShellExecuteInfo();
            shinfo.Verb = command;
            shinfo.File = filePath;
            shinfo.Show = _swShow;
            shinfo.Mask = _seeMaskInvokedList;
            shinfo.Size = Marshal.SizeOf(shinfo);
            bool result = ShellExecuteEx(shinfo);
            if (!result)
            {
                Warn("ExecuteShellCommand: command=" + command + ", filePath=" + filePath + " - не удалось выполнить команду \"" + command + "\" для файла \"" + filePath + "\"");
                // Only open and edit have a fallback; any other verb returns the failed result
                // without a retry. For example, a failed "open" is retried as "edit", and the
                // debug line then logs "edit".
                switch (command)
                {
                    case "open":
                        command = "edit";
                        break;
                    case "edit":
                        command = "open";
                        break;
                    default:
                        return result;
                }
                shinfo.Verb = command;
                shinfo.Size = Marshal.SizeOf(shinfo);
                result = ShellExecuteEx(shinfo);
            }
            if(DefaultSettings.IsDebugEnabled)
                Debug(string.Format("{0}: command={1}, filePath={2} - returns {3}", nameof(ExecuteShellCommand), command, filePath, result));
            return result;
        }

        /// <summary>
        /// Checks that the path exists before delegating, so a missing path logs a warning here and
        /// never reaches ExecuteShellCommand.
        /// </summary>
        public bool OpenFile(string filePath)
        {
            if (!Directory.Exists(filePath) && !File.Exists(filePath))
            {
                Warn("OpenFile: filePath=" + filePath + " - path " + filePath + " is not exist, returns false");
                return false;
            }

            var result = ExecuteShellCommand("open", filePath);
            if (DefaultSettings.IsDebugEnabled) Debug(string.Format("{0}: filePath={1} - returns {2}", nameof(OpenFile), filePath, result));
            return result;
        }

        public void StartProcess(string fileName, string arguments = null)
        {
            if (DefaultSettings.IsDebugEnabled) Debug("StartProcess: fileName=" + fileName + ", arguments=" + arguments);
            var processStartInfo = new ProcessStartInfo
            {
                FileName = fileName,
                Arguments = arguments
            };
            // There is no existence check or exception handling here, so anything Process.Start
            // throws reaches the caller.
            Process.Start(processStartInfo);
        }

        public void OpenAndSelect(string filePath)
        {
            if (DefaultSettings.IsDebugEnabled) Debug("OpenAndSelect: filePath=" + filePath);
            var processStartInfo = new ProcessStartInfo
            {
                FileName = "explorer.exe",
                Arguments = "/select, \"" + filePath + "\""
            };
            Process.Start(processStartInfo);
        }

        /// <summary>
        /// Lists depth-first: a folder's own files come before those of its subfolders. A missing
        /// path gives an empty list. With ignoreHiddenFolders, a hidden folder contributes nothing,
        /// and this includes the starting folder.
        /// </summary>
        public static IEnumerable<string> GetFilesRecursively(string directoryPath, bool ignoreHiddenFolders = false)
        {
            var files = new List<string>();
            if (Directory.Exists(directoryPath))
            {
                if (ignoreHiddenFolders)
                {
                    var dir = new DirectoryInfo(directoryPath);
                    if (dir.Attributes.HasFlag(FileAttributes.Hidden))
                        return files;
                }
                var filesOnTopPath = Directory.GetFiles(directoryPath);
                files.AddRange(filesOnTopPath);
                var directories = Directory.GetDirectories(directoryPath);
                for (int i = 0; i < directories.Length; i++)
                    files.AddRange(GetFilesRecursively(directories[i], ignoreHiddenFolders));
            }
            return files;
        }

        public static bool IsDirectory(string directoryPath)
        {
            var dirInfo = new DirectoryInfo(directoryPath);
            return IsDirectory(dirInfo);
        }

        public static bool IsDirectory(DirectoryInfo directoryInfo)
        {
            // A path to an existing file gives false, because DirectoryInfo.Exists is false for
            // files.
            return (directoryInfo.Exists && directoryInfo.Attributes.HasFlag(FileAttributes.Directory));
        }

        public static string GetFileHash(string filePath)
        {
            if (string.IsNullOrEmpty(filePath))
                return null;
            else if (!File.Exists(filePath))
                return null;
            else
            {
                string hash = null;
                try
                {
                    // FileShare.ReadWrite lets the file be hashed while another process has it
                    // open for writing.
                    using (FileStream fileStream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // Reads through a 4 MB buffer (1024 * 4096 = 4,194,304 bytes).
                        using (BufferedStream bufferedStream = new BufferedStream(fileStream, 1024 * 4096))
                        {
                            using (var md5 = MD5.Create())
                            {
                                // Returns the MD5 digest as Base64. Any exception while opening or
                                // reading leaves hash null, the same result as a missing file.
                                hash = Convert.ToBase64String(md5.ComputeHash(bufferedStream));
                            }
                        }
                    }
                }
                catch (Exception)
                { }
                return hash;
            }
        }

        public static bool IsTempFile(string fileName)
        {
            if (_patterns == null)
            {
                // The mask is split on ';' and each wildcard entry becomes a regex. It gets "^"
                // unless it starts with "*", literal $ and . are escaped, each "*" becomes a lazy
                // ".*?", and it gets "$" unless it ends with "*". For example, "~$*" becomes
                // ^~\$.*? and matches any name starting with "~$".
                var patterns = DefaultSettings.TempFilesMask.Split(';');
                _patterns = new string[patterns.Length];
                for (int i = 0; i < patterns.Length; i++)
                {
                    var pattern = patterns[i];
                    var regexPattern = string.Empty;
                    if (pattern[0] != '*')
                        regexPattern += "^";
                    regexPattern += pattern.Trim().Replace("$", "\\$").Replace(".", "\\.").Replace("*", ".*?");
                    if (pattern[pattern.Length - 1] != '*')
                        regexPattern += "$";
                    _patterns[i] = regexPattern;
                }
            }
            var result = false;
            foreach (var pattern in _patterns)
            {
                // Matching ignores case and stops at the first pattern that matches.
                result = Regex.IsMatch(fileName, pattern, RegexOptions.IgnoreCase);
                if (result)
                {
                    break;
                }
            }
            // A name of exactly eight characters with no extension is also treated as temporary
            // when it has eight uppercase letters or digits, such as "A1B2C3D4". This check is
            // case-sensitive.
            if (!result && string.IsNullOrEmpty(Path.GetExtension(fileName)) && fileName.Length == 8)
                result = Regex.IsMatch(fileName, "[A-Z0-9]{8}");
            return result;
        }
    }
}
