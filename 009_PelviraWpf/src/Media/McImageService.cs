/*
 * Turns GDI+ images and native bitmap resources into WPF `ImageSource` objects, building a new
 * image on every call rather than caching. Common images are looked up by index in `McContext`'s
 * normal and disabled image lists. Each is copied into a new `Bitmap` and passed through a GDI
 * bitmap handle into `CreateBitmapSourceFromHBitmap`. The app icon is encoded to PNG in memory and
 * decoded by `BitmapFrame`. Module resources are loaded through kernel32/user32 calls, get magenta
 * made transparent, and then go through the same handle conversion.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Drawing;
using Pelvira.ApplicationServices;
using Pelvira.AplicationServices;

namespace Pelvira.Wpf.Media {
    /// <summary>
    /// Class to retrieve common application images
    /// </summary>
    public static class McImageService {

        /// <summary>
        /// Gets help image from common images (identifier 0)
        /// </summary>
        public static ImageSource HelpImage {
            // Index 0 of the common list, so this is null only when that list is missing or empty
            // or its first entry is null.
            get { return GetCommonImage(0); }
        }

        /// <summary>
        /// Gets help gray image from common images (identifier 0)
        /// </summary>
        public static ImageSource HelpGrayedOutImage {
            get { return GetCommonGrayedOutImage(0); }
        }

        /// <summary>
        /// Gets options image from common images (identifier 72)
        /// </summary>
        public static ImageSource OptionsImage {
            // Goes through the range check in `GetCommonImage`, so a common list with 72 or fewer
            // entries makes this null rather than throwing.
            get { return GetCommonImage(72); }
        }

        /// <summary>
        /// Gets options gray image from common images (identifier 72)
        /// </summary>
        public static ImageSource OptionsGrayedOutImage {
            get { return GetCommonGrayedOutImage(72); }
        }

        /// <summary>
        /// Pelvira application icon
        /// </summary>
        public static ImageSource AppIcon {
            // The icon is turned into a `Bitmap` and saved as PNG into a fresh stream, so WPF can
            // decode it with `BitmapFrame`; each read produces a new frame.
            get {
                MemoryStream stream = new MemoryStream();
                McContext.MainIcon.ToBitmap().Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                return BitmapFrame.Create(stream);
            }
        }

        /// <summary>
        /// Convert System.Drawing.Bitmap to System.Windows.Media.ImageSource
        /// </summary>
        /// <param name="gdiPlusBitmap"> image for convert</param>
        /// <returns>
        /// ImageSource </returns>
        public static ImageSource ConvertGDIPlusBitmapToImageSource(System.Drawing.Bitmap gdiPlusBitmap) {
            // A null bitmap, or any exception during conversion, yields null instead of an
            // exception.
            if (gdiPlusBitmap != null) {
                try {
                    // `GetHbitmap` creates a GDI handle owned by this method;
                    // `CreateBitmapSourceFromHBitmap` builds the WPF bitmap from it, and
                    // `Int32Rect.Empty` takes the whole image.
                    IntPtr hBitmap = gdiPlusBitmap.GetHbitmap();
                    ImageSource result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                                hBitmap,
                                IntPtr.Zero,
                                Int32Rect.Empty,
                                BitmapSizeOptions.FromEmptyOptions());
                    // The handle is released only once the WPF bitmap exists, because WPF reads
                    // the pixels from it during creation.
                    DeleteObject(hBitmap);
                    return result;
                }
                catch {
                }
            }
            return null;
        }

        /// <summary>
        /// Get common image from specified image identifier
        /// </summary>
        /// <param name="imageIdentifier"></param>
        /// <returns></returns>
        public static ImageSource GetCommonImage(int imageIdentifier) {
            // Accepts only indexes inside the list: with 10 images, 0 through 9 are converted,
            // while -1 or 10 return null.
            if (McContext.CommonImageList != null &&
                imageIdentifier >= 0 && imageIdentifier < McContext.CommonImageList.Count) {
                Image image = McContext.CommonImageList[imageIdentifier];
                if (image != null) {
                    // Copying into a new `Bitmap` lets any `Image` kind go through `GetHbitmap`.
                    return ConvertGDIPlusBitmapToImageSource(new System.Drawing.Bitmap(image));
                    }
                }
            return null;
            }

        /// <summary>
        /// Get common gray image from specified image identifier
        /// </summary>
        /// <param name="imageIdentifier"></param>
        /// <returns></returns>
        public static ImageSource GetCommonGrayedOutImage(int imageIdentifier) {
            // The disabled list is checked on its own, so an index can have a normal image but no
            // gray one.
            if (McContext.CommonImageListDisabled != null &&
                imageIdentifier >= 0 && imageIdentifier < McContext.CommonImageListDisabled.Count) {
                Image image = McContext.CommonImageListDisabled[imageIdentifier];
                if (image != null) {
                    return ConvertGDIPlusBitmapToImageSource(new System.Drawing.Bitmap(image));
                    }
                }
            return null;
            }

        /// <summary>
        /// Get custom bitmap image from module resources.
        /// </summary>
        /// <param name="moduleName">Module name</param>
        /// <param name="resourceId">Image resourceId</param>
        /// <returns></returns>
        public static BitmapSource GetBitmapFromModuleResources(string moduleName, int resourceId) {
            // An already loaded module is reused; `isFree` records that this method loaded it
            // itself and so must free it on every exit path.
            IntPtr hModule = GetModuleHandle(moduleName);
            bool isFree = hModule == IntPtr.Zero;
            if (hModule == IntPtr.Zero)
                hModule = LoadLibraryEx(moduleName, IntPtr.Zero, 2 | 32);

            if (hModule == IntPtr.Zero)
                return null;

            // The integer resource id is passed as a pointer value, the Win32 form for numeric
            // resource names.
            IntPtr hImage = LoadImage(hModule, new IntPtr(resourceId), 0, 0, 0, 0);

            // When the bitmap is not found, only a module loaded here is freed before returning
            // null.
            if (hImage == IntPtr.Zero) {
                if (isFree)
                    FreeLibrary(hModule);
                return null;
            }

            // The native bitmap is copied into GDI+ so magenta pixels can become transparent, then
            // a new handle is taken for the WPF conversion.
            var image = System.Drawing.Image.FromHbitmap(hImage);
            image.MakeTransparent(System.Drawing.Color.Magenta);
            var hBmp = image.GetHbitmap();

            var result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(
                        hBmp,
                        IntPtr.Zero,
                        Int32Rect.Empty,
                        BitmapSizeOptions.FromEmptyOptions());

            // Both handles are released: `hBmp` from `GetHbitmap` and `hImage` from `LoadImage`.
            DeleteObject(hBmp);
            DeleteObject(hImage);

            if (isFree)
                FreeLibrary(hModule);

            return result;
        }

        #region Help functions

        /// <summary>
        /// Win32 entry points used by `GetBitmapFromModuleResources` and by the handle cleanup in
        /// the converters.
        /// </summary>
        [DllImport("kernel32")]
        private static extern IntPtr GetModuleHandle(string moduleName);

        [DllImport("kernel32")]
        private static extern IntPtr LoadLibraryEx(string moduleName, IntPtr hFile, int flags);

        [DllImport("kernel32")]
        private static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("user32.dll")]
        private static extern IntPtr LoadImage(IntPtr hModule, IntPtr resourceName, int imageType, int width, int height, int flags);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr hGdiObject);

        #endregion
    }
}
