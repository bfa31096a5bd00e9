/*
 * Registers a shell property sheet for directories that appears only when exactly one item is
 * selected and its drive letter is listed in the current user's registry. CanShowSheet reads a
 * semicolon-separated DriveLetters value and compares it case-insensitively with the root letter
 * of the first selected path. CreatePages then supplies a single AttributesPropertyPage and hands
 * it the Log method. Log writes timestamped lines to a file under the roaming application data
 * folder, but only when _logging is true.
 */
namespace lanneren.AttributesPropertySheet
{
    using Microsoft.Win32;
    using SharpShell.Attributes;
    using SharpShell.SharpPropertySheet;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    [COMServerAssociation(AssociationType.Directory)]
    public class AttributesPropertySheet : SharpPropertySheet
    {
        /// <summary>
        /// Gates every Log call; the constructor sets it to false, so Log returns at once unless
        /// this value changes.
        /// </summary>
        private readonly bool _logging;

        public AttributesPropertySheet() 
        {
            _logging = false;
        }

        private void Log(string msg)
        {
            if (!_logging) return;
            string logPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"Prisarix\lanneren\Extensions\Logs\AttributesPropertySheet.log");
            string logPathName = Path.GetDirectoryName(logPath);
            if (!Directory.Exists(logPathName))
            {
                Directory.CreateDirectory(logPathName);
            }
            // OpenOrCreate keeps existing content, so the seek to the end below is what makes each
            // call append instead of overwriting the start of the file.
            using (StreamWriter writer = new StreamWriter(new FileStream( logPath, FileMode.OpenOrCreate, FileAccess.Write)) { AutoFlush = true })
            {
                if (writer.BaseStream.CanSeek)
                {
                    writer.BaseStream.Seek(0, SeekOrigin.End);
                }
                writer.WriteLine($"{DateTime.Now:yyyy.MM.dd HH.mm.ss.fff} {msg}");
            }
        }

        protected override bool CanShowSheet()
        {
            string letters = null;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\Prisarix\lanneren"))
            {
                if (key != null)
                    letters = key.GetValue("DriveLetters")?.ToString();
            }
            if (string.IsNullOrEmpty(letters))
            {
                Log("CanShowSheet: can't get drive letters, returns false");
                return false;
            }
            // A path that is not rooted, including null, yields a null letter. A UNC root gives a
            // backslash, which no listed drive letter matches.
            string path = SelectedItemPaths.FirstOrDefault();
            string letter = Path.IsPathRooted(path) ? Path.GetPathRoot(path)[0].ToString().ToLower() : null;
            if (string.IsNullOrEmpty(letter))
            {
                Log($"CanShowSheet: path={path} - root letter is null or empty, returns false");
                return false;
            }
            string[] lettersArray = letters.Split(';');
            // Example: DriveLetters "d;E" and path "E:\Data" give letter "e", which matches "E"
            // after lowering, so the result is true when only one item is selected.
            var result = SelectedItemPaths.Count() == 1 && lettersArray.Any(e => e.ToLower() == letter);
            Log($"CanShowSheet: path={path} - returns {result}");
            return result;
        }

        protected override IEnumerable<SharpPropertyPage> CreatePages()
        {
            Log("CreatePages");
            SharpPropertyPage page = new AttributesPropertyPage(Log);
            return new SharpPropertyPage[] { page };
        }
    }
}
