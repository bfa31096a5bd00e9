/*
 * Loads and caches WPF images for commands and for application resources. A command icon comes
 * either straight from an .ico or .bmp file or, by name, from an icon library found on the PATH.
 * Each library is loaded once into a MultiIcon cache, and each converted image is kept in a name
 * cache shared with resource images. Conversions go through a PNG memory stream with load-time
 * caching, so the finished BitmapImage no longer needs the stream. Instance creates the single
 * cache holder on first access.
 */
using System.Drawing.IconLib;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Media.Imaging;
using Image = System.Drawing.Image;

namespace VelveNix.Helpers
{
    internal class IconHelper
    {
        private static IconHelper _instance;
        private readonly Dictionary<string, BitmapImage> _imageCache;
        private readonly Dictionary<string, MultiIcon> _dllCache;

        private IconHelper()
        {
            // Both caches compare keys case-insensitively under the current culture, so "Copy" and
            // "COPY" share one entry.
            _imageCache = new Dictionary<string, BitmapImage>(StringComparer.CurrentCultureIgnoreCase);
            _dllCache = new Dictionary<string, MultiIcon>(StringComparer.CurrentCultureIgnoreCase);
        }

        public static IconHelper Instance
        {
            get { return _instance ?? (_instance = new IconHelper()); }
        }

        /// <summary>
        /// Turns a file URI or absolute path into an upper-case full path with trailing separators
        /// removed, e.g. "c:\tools\" becomes "C:\TOOLS"; null or empty gives an empty string, and a
        /// relative path makes the Uri constructor throw.
        /// </summary>
        public static string NormalizePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            return Path
                .GetFullPath(new Uri(path).LocalPath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                .ToUpperInvariant();
        }

        /// <summary>
        /// Returns the first PATH directory (split on ';', empty entries skipped) that holds
        /// fileName; when PATH is set but nothing matches, FirstOrDefault yields null rather than
        /// the empty string.
        /// </summary>
        public static string GetPath(string fileName)
        {
            var path = Environment.GetEnvironmentVariable("PATH");
            var result = string.Empty;
            if (path != null)
            {
                result =
                    path.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Path.Combine(x, fileName)).FirstOrDefault(File.Exists);
            }

            return result;
        }

        /// <summary>
        /// Runs the same PATH search as GetPath; GetIconForCommand uses it to locate icon
        /// libraries.
        /// </summary>
        public static string GetDllPath(string dllName)
        {
            var path = Environment.GetEnvironmentVariable("PATH");
            var result = string.Empty;
            if (path != null)
            {
                result =
                    path.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Path.Combine(x, dllName)).FirstOrDefault(File.Exists);
            }

            return result;
        }

        public static string GetPathForBinDirectory()
        {
            var name = Assembly.GetExecutingAssembly().Location;
            return Path.GetDirectoryName(name);
        }

        public BitmapImage GetIconForCommand(string intername, string bitmapDll, string icon)
        {
            // A name ending in .ico or .bmp (case-sensitive check) loads directly by file URI and
            // skips both caches; if that file is missing, lookup goes on by name.
            if (!string.IsNullOrEmpty(bitmapDll) && (bitmapDll.EndsWith(".ico") || bitmapDll.EndsWith(".bmp")))
            {
                if (File.Exists(bitmapDll))
                {
                    var path = Path.GetFullPath(bitmapDll);
                    return new BitmapImage(new Uri("file:///" + path));
                }
            }

            var bmi = new BitmapImage();

            var iconName = string.IsNullOrEmpty(icon) ? intername : icon;
            if (string.IsNullOrEmpty(iconName))
            {
                return null;
            }

            // The cache key is the icon name alone, so a name cached from one library is returned
            // whatever bitmapDll is passed.
            if (_imageCache.ContainsKey(iconName))
            {
                return _imageCache[iconName];
            }

            if (string.IsNullOrEmpty(bitmapDll))
            {
                bitmapDll = "newbtns.dll";
            }

            MultiIcon mi;
            if (_dllCache.ContainsKey(bitmapDll))
            {
                mi = _dllCache[bitmapDll];
            }
            else
            {
                // A library not found on the PATH returns null and is not cached, so it is
                // searched for again on the next call.
                var path = GetDllPath(bitmapDll);
                if (string.IsNullOrEmpty(path))
                {
                    return null;
                }
                mi = new MultiIcon();
                mi.Load(path);
                _dllCache.Add(bitmapDll, mi);
            }

            var si = mi.FirstOrDefault(x => string.Equals(x.Name, iconName, StringComparison.OrdinalIgnoreCase));
            if (si == null)
            {
                return null;
            }
            var bitmap = si.Icon.ToBitmap();

            using (var ms = new MemoryStream())
            {
                bitmap.Save(ms, ImageFormat.Png);
                ms.Position = 0;
                bmi.BeginInit();
                // OnLoad reads the whole stream during EndInit, which lets the using block dispose
                // it afterwards.
                bmi.CacheOption = BitmapCacheOption.OnLoad;
                bmi.StreamSource = ms;
                bmi.EndInit();
            }

            _imageCache.Add(iconName, bmi);

            return bmi;
        }

        public BitmapImage GetImageFromResources(string name)
        {
            BitmapImage bmi;
            if (_imageCache.ContainsKey(name))
            {
                bmi = _imageCache[name];
            }
            else
            {
                bmi = new BitmapImage();
                var bitmap = (System.Drawing.Bitmap)Properties.Resources.ResourceManager.GetObject(name);
                // A missing resource returns an empty, uncached BitmapImage rather than null.
                if (bitmap == null)
                {
                    return bmi;
                }

                using (var ms = new MemoryStream())
                {
                    bitmap.Save(ms, ImageFormat.Png);
                    ms.Position = 0;
                    bmi.BeginInit();
                    bmi.StreamSource = ms;
                    bmi.CacheOption = BitmapCacheOption.OnLoad;
                    bmi.EndInit();
                    _imageCache.Add(name, bmi);
                }
            }

            return bmi;
        }

        public static BitmapImage ConvertBitmapToBitmapImage(System.Drawing.Bitmap bmp)
        {
            var bmi = new BitmapImage();
            using (var ms = new MemoryStream())
            {
                bmp.Save(ms, ImageFormat.Png);
                ms.Position = 0;
                bmi.BeginInit();
                bmi.CacheOption = BitmapCacheOption.OnLoad;
                bmi.StreamSource = ms;
                bmi.EndInit();
            }

            return bmi;
        }
    }
}
