/*
 * Loads and caches WPF BitmapImage objects from standalone .ico or .bmp files, from icon libraries
 * found on PATH, and from the application's resources. One lazily created instance keeps two
 * caches that use case-insensitive keys. One cache holds loaded icon libraries and the other holds
 * finished images. Command icons and resource images share the image cache, so a resource name and
 * an icon name that differ only in case resolve to the same entry. Each bitmap is turned into a
 * BitmapImage by saving it as PNG into a memory stream.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media.Imaging;
using VelveNix.Properties;

namespace VelveNix.Helpers
{
    internal class IconHelper
    {
        private static IconHelper _instance;
        private readonly Dictionary<string, BitmapImage> _imageCache;
        private readonly Dictionary<string, System.Drawing.IconLib.MultiIcon> _dllCache;

        private IconHelper()
        {
            _imageCache = new Dictionary<string, BitmapImage>(StringComparer.CurrentCultureIgnoreCase);
            _dllCache = new Dictionary<string, System.Drawing.IconLib.MultiIcon>(StringComparer.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Created on first access. No locking is done around the creation.
        /// </summary>
        public static IconHelper Instance => _instance ??= new IconHelper();

        public static string NormalizePath(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            // new Uri needs an absolute path or file URI. The result has no trailing separator and
            // is upper-cased, so equal paths compare equal as strings.
            string normalized = Path.GetFullPath(new Uri(path).LocalPath)
                                    .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                                    .ToUpperInvariant();

            return normalized;
        }

        public static string GetPath(string fileName)
        {
            var path = Environment.GetEnvironmentVariable("PATH");
            var fullPath = string.Empty;
            if (path != null)
            {
                // Entries are split on ';' and each directory is tried in PATH order.
                // FirstOrDefault gives null when no directory holds the file. The empty string is
                // returned only when PATH is not set.
                fullPath = path.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Path.Combine(x, fileName)).FirstOrDefault(File.Exists);
            }

            return fullPath;
        }

        public static string GetDllPath(string dllName)
        {
            var path = Environment.GetEnvironmentVariable("PATH");
            var fullPath = string.Empty;
            if (path != null)
            {
                fullPath = path.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(x => Path.Combine(x, dllName)).FirstOrDefault(File.Exists);
            }

            return fullPath;
        }

        public static string GetPathForBinDirectory()
        {
            return Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        }

        public BitmapImage? GetIconForCommand(string intername, string bitmapDll, string icon)
        {
            // This EndsWith check is case-sensitive. A matching file that exists is loaded
            // directly from its full path and is never cached. A missing file falls through to the
            // library lookup.
            if (bitmapDll != null && (bitmapDll.EndsWith(".ico") || bitmapDll.EndsWith(".bmp")))
            {
                if (File.Exists(bitmapDll))
                {
                    var path = Path.GetFullPath(bitmapDll);
                    return new BitmapImage(new Uri("file:///" + path));
                }
            }

            var result = new BitmapImage();

            // The icon argument takes priority and intername is the fallback name. Cache lookups
            // use this name alone, whichever library it came from.
            var iconName = string.IsNullOrEmpty(icon) ? intername : icon;

            if (string.IsNullOrEmpty(iconName))
            {
                return null;
            }

            if (_imageCache.ContainsKey(iconName))
            {
                return _imageCache[iconName];
            }

            if (string.IsNullOrEmpty(bitmapDll))
            {
                // With no library given, the icon is looked up in newbtns.dll.
                bitmapDll = "newbtns.dll";
            }

            System.Drawing.IconLib.MultiIcon mIcon;
            if (_dllCache.ContainsKey(bitmapDll))
            {
                mIcon = _dllCache[bitmapDll];
            }
            else
            {
                // The library is searched for on PATH. It is loaded once and then reused from
                // _dllCache. If it cannot be found, the result is null and nothing is cached.
                var iconCache = GetDllPath(bitmapDll);
                if (string.IsNullOrEmpty(iconCache))
                {
                    return null;
                }

                mIcon = new System.Drawing.IconLib.MultiIcon();
                mIcon.Load(iconCache);
                _dllCache.Add(bitmapDll, mIcon);
            }

            // Icons inside the library are matched by name, ignoring case. An unknown name returns
            // null and is not cached.
            var singleIcon = mIcon.FirstOrDefault(x =>string.Equals(x.Name, iconName, StringComparison.OrdinalIgnoreCase));
            if (singleIcon == null)
            {
                return null;
            }

            var bitmap = singleIcon.Icon.ToBitmap();
            using (var memory = new MemoryStream())
            {
                bitmap.Save(memory, ImageFormat.Png);
                memory.Position = 0;
                result.BeginInit();
                // OnLoad makes the decoder read the whole stream during EndInit. That is what lets
                // the using block dispose the stream afterwards.
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.StreamSource = memory;
                result.EndInit();
            }

            _imageCache.Add(iconName, result);

            return result;
        }

        public BitmapImage GetImageFromResources(string name)
        {
            BitmapImage result;
            if (_imageCache.ContainsKey(name))
            {
                result = _imageCache[name];
            }
            else
            {
                result = new BitmapImage();

                var bitmap = (System.Drawing.Bitmap)Resources.ResourceManager.GetObject(name);
                if (bitmap == null)
                {
                    // A missing resource returns an empty BitmapImage that is not cached, so the
                    // next call looks the resource up again.
                    return result;
                }

                using (var memory = new MemoryStream())
                {
                    bitmap.Save(memory, ImageFormat.Png);
                    memory.Position = 0;
                    result.BeginInit();
                    result.StreamSource = memory;
                    result.CacheOption = BitmapCacheOption.OnLoad;
                    result.EndInit();
                    _imageCache.Add(name, result);
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same PNG round trip as the methods above, but keeps no cache.
        /// </summary>
        public static BitmapImage ConvertBitmapToBitmapImage(System.Drawing.Bitmap bmp)
        {
            var result = new BitmapImage();

            using (var memory = new MemoryStream())
            {
                bmp.Save(memory, ImageFormat.Png);
                memory.Position = 0;
                result.BeginInit();
                result.CacheOption = BitmapCacheOption.OnLoad;
                result.StreamSource = memory;
                result.EndInit();
            }

            return result;
        }
    }
}
