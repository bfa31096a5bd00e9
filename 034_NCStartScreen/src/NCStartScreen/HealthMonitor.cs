/*
 * Runs a one-time background check. On Start, a background thread logs the size of the
 * unsaved-files folder against the free space on its drive. Then, if checkPostgreSQLConfig is set,
 * it checks whether pg_hba.conf carries an expected reject-all block and logs the result. Both
 * setters must be called before Start, because the thread reads the fields when it runs.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using System.IO;
#pragma warning disable CA1416

namespace NCStartScreen
{
    public class HealthMonitor
    {
        ThreadStart thrdstartMonitor;
        Thread thrdMonitor;
        string pathUnsavedFilesFolder;
        bool checkPostgreSQLConfig;
        public HealthMonitor()
        {
            thrdstartMonitor = new ThreadStart(monitorProcess);
            thrdMonitor = new Thread(thrdstartMonitor);
        }

        /// <summary>
        /// The Thread is created once, in the constructor. After monitorProcess returns, IsAlive is
        /// false, and calling Start on the same Thread again throws ThreadStateException.
        /// </summary>
        public void Start()
        {
            if (!thrdMonitor.IsAlive)
            {
                // A background thread never keeps the process alive at exit.
                thrdMonitor.IsBackground = true;
                thrdMonitor.Start();
            }
        }

        public string UnsavedFilesFolder { set { pathUnsavedFilesFolder = value; } }
        public bool PostgreSQLConfigCheckFlag { set { checkPostgreSQLConfig = value; } }
        private void monitorProcess()
        {
            monitorUnsavedFilesFolder();
            monitorPostgreSQL();
        }
        /// <summary>
        /// Skipped when the folder is unset or missing. Both numbers share one unit, which is
        /// chosen only if both exceed its threshold, and integer division truncates. Example: 5 MiB
        /// of files and 1 GiB free log as 5 MB and 1024 MB; 500 KiB and 1 GiB free log as 500 KB
        /// and 1048576 KB.
        /// </summary>
        private void monitorUnsavedFilesFolder()
        {
            string path = pathUnsavedFilesFolder;
            if (Directory.Exists(path))
            {
                long allsize = 0;
                DirectoryInfo dirinfo = new DirectoryInfo(path);
                foreach (System.IO.FileInfo file in dirinfo.GetFiles("*", SearchOption.AllDirectories))
                {
                    allsize += file.Length;
                }
                DriveInfo disk = new DriveInfo(dirinfo.Root.FullName);
                long freespace = disk.AvailableFreeSpace;
                string suffix;
                if (allsize > 1024 * 1024 && freespace > 1024 * 1024)
                {
                    allsize /= 1024 * 1024;
                    freespace /= 1024 * 1024;
                    suffix = "MB";
                }
                else if (allsize > 1024 && freespace > 1024)
                {
                    allsize /= 1024;
                    freespace /= 1024;
                    suffix = "KB";
                }
                else
                {
                    suffix = "B";
                }
                Logger.Log(string.Format("UnsavedFiles folder size is {0} {3}. A free space on the drive {1} is {2} {3}", allsize, disk.Name, freespace, suffix));
            }
        }
        private void monitorPostgreSQL()
        {
            if (!checkPostgreSQLConfig)
            {
                return;
            }
            try
            {
                // Registry.GetValue returns null when the key is missing, and returns the empty
                // default when only the value is missing.
                Object objDataDir = Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\WOW6432Node\PostgreSQL\Services\postgresql-12", "Data Directory", "");
                if (objDataDir == null)
                {
                    return;
                }
                string pgDataDir = objDataDir.ToString();
                const string pgConfigFile = @"pg_hba.conf";
                string confPath = Path.Combine(pgDataDir, pgConfigFile);
                if (!File.Exists(confPath))
                {
                    return;
                }
                // Stays false unless lines two through five after the column header match the
                // expected comment block and the reject rule, the last one character for character
                // including spacing. If the file ends before those lines, the indexing throws and
                // the catch ends the check with nothing logged.
                bool bPatchConfirmed = false;
                string[] lines = File.ReadAllLines(confPath);
                // startLine ends at the index of the column header line, or at lines.Length if
                // there is none.
                int startLine = 0;
                foreach (string line in lines)
                {
                    if (line.StartsWith("# TYPE  DATABASE"))
                    {
                        break;
                    }
                    startLine++;
                }
                // Skip empty lines, comments etc.
                // This lines may be changed in the next releases.
                if (startLine < lines.Length && 
                    lines[startLine + 2].StartsWith("# No users are able to access database from outside network connection.") &&
                    lines[startLine + 3].StartsWith("# The record was added") && 
                    lines[startLine + 4].StartsWith("# product") &&
                    lines[startLine + 5] == "host    all             all             0.0.0.0/0               reject")
                {
                    bPatchConfirmed = true;
                }
                if (bPatchConfirmed)
                {
                    Logger.Log("OK Patch for PosgreSQL pg_hba.conf file found");
                } else {
                    Logger.Log("!!! Patch for PosgreSQL pg_hba.conf file NOT found");
                }
            }
            catch (Exception)
            {

            }
        }
    }
}
