/*
 * Holds a file entry with id, path, size, open time, pin flag and display paths, plus static
 * helpers that convert sizes and dates to and from display strings. GetFileInfoOfFile builds an
 * entry from disk, and the Get...String methods format the values that
 * GetLongIntegerSizeFromString and GetDateTimeFromString parse back. Inside this namespace the
 * name FileInfo means this class, which is why the other code spells out System.IO.FileInfo.
 */
using System;
using System.IO;
using System.Linq;
namespace NCStartScreen
{
    public class FileInfo
    {
        int id;
        string name;
        long size;
        DateTime opendt;
        bool pinned;

        string thumbnail;
        string animation;
        string description;
        public FileInfo(int id, string name, long size, DateTime opendt, bool pinned, string thumbnail, string animation, string description)
        {
            this.id = id;
            this.name = name;
            this.size = size;
            this.opendt = opendt;
            this.pinned = pinned;
            this.thumbnail = thumbnail;
            this.animation = animation;
            this.description = description;
        }
        public int ID { get { return id; } }
        public string Name { get { return name; } }
        public long Size { get { return size; } }
        public DateTime OpenDateTime { get { return opendt; } }
        public bool IsPinned { get { return pinned; } }
        public string ThumbnailPath { get { return thumbnail; } set { thumbnail = value; } }
        public string AnimationPath { get { return animation; } set { animation = value; } }
        public string Description { get { return description; } }
        /// <summary>
        /// Reads the leading decimal digits, then multiplies by 1024 if the text contains KB, or by
        /// 1024*1024 if it contains MB. Example: "12 KB" gives 12288; "1.5 MB" keeps only the 1 and
        /// gives 1048576; text with no leading digit gives 0.
        /// </summary>
        public static long GetLongIntegerSizeFromString(string str)
        {
            long res = 0;
            if (!Int64.TryParse(new string(str.TakeWhile(item => item >= '0' && item <= '9').ToArray()), out res))
            {
                res = 0;
            }
            if (str.Contains("KB"))
                res *= 1024;
            else if (str.Contains("MB"))
                res *= 1024 * 1024;
            return res;
        }

        /// <summary>
        /// Expects day, month and year, then an optional hour, minute and second, separated by '.',
        /// ' ' or ':', the way GetDateString and GetTimeString write them. Fields that fail to
        /// parse stay 0. DateTime rejects a day, month or year of 0, so fewer than three fields, or
        /// any invalid part, returns DateTime.MinValue. Adjacent separators produce empty fields
        /// that shift the later ones.
        /// </summary>
        public static DateTime GetDateTimeFromString(string str)
        {
            DateTime dt;
            int d = 0, m = 0, y = 0, hh = 0, mm = 0, ss = 0;
            string[] seps = { ".", " ", ":" };
            string[] fields = str.Split(seps, StringSplitOptions.None);
            if (fields.Length >= 3)
            {
                int.TryParse(fields[0], out d);
                int.TryParse(fields[1], out m);
                int.TryParse(fields[2], out y);
            }
            if (fields.Length >= 5)
            {
                int.TryParse(fields[3], out hh);
                int.TryParse(fields[4], out mm);
            }
            if (fields.Length >= 6)
            {
                int.TryParse(fields[5], out ss);
            }
            try
            {
                dt = new DateTime(y, m, d, hh, mm, ss);
            }
            catch
            {
                dt = DateTime.MinValue;
            }
            return dt;
        }
        /// <summary>
        /// Values above 10 * 1024 bytes become whole kilobytes with the fraction dropped: 20000
        /// gives 19 KB, while 10240 stays 10240 B.
        /// </summary>
        public static string GetSizeStringFromInteger(long val)
        {
            string res = "";
            if (val > 10 * 1024)
            {
                val /= 1024;
                res = val.ToString() + " KB";
            }
            else
            {
                res = val.ToString() + " B";
            }
            return res;
        }
        /// <summary>
        /// Writes dd.MM.yyyy with leading zeros, the order GetDateTimeFromString reads back.
        /// </summary>
        public static string GetDateString(DateTime dt)
        {
            return string.Format("{0}.{1}.{2}", dt.Day.ToString("D2"), dt.Month.ToString("D2"), dt.Year.ToString("D4"));
        }
        public static string GetTimeString(DateTime dt, bool secs = false)
        {
            if (!secs)
                return string.Format("{0}:{1}", dt.Hour.ToString("D2"), dt.Minute.ToString("D2"));
            return string.Format("{0}:{1}:{2}", dt.Hour.ToString("D2"), dt.Minute.ToString("D2"), dt.Second.ToString("D2"));
        }
        /// <summary>
        /// Returns null when the file does not exist. The name is the full path rebuilt from the
        /// directory and file name; pinned is false and the text fields are empty, for callers to
        /// fill in.
        /// </summary>
        public static FileInfo GetFileInfoOfFile(string path, int id)
        {
            FileInfo fileInfo = null;
            if (File.Exists(path))
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(path);
                string name = fi.DirectoryName + "\\" + fi.Name;
                long size = fi.Length;
                DateTime dt = fi.LastWriteTime;
                bool pinned = false;
                string thumbnail = "";
                string animation = "";
                string description = "";
                fileInfo = new FileInfo(id, name, size, dt, pinned, thumbnail, animation, description);
            }
            return fileInfo;
        }
    }
}
