/*
 * Converts GDI+ bitmaps and bitmap resources in native modules into WPF ImageSource objects. The
 * common-image methods read an index from McContext.CommonImageList or CommonImageListDisabled,
 * copy that entry into a new Bitmap, and pass the copy to ConvertGDIPlusBitmapToImageSource, which
 * goes through an HBITMAP. GetBitmapFromModuleResources uses the kernel32, user32 and gdi32
 * imports to find or load a module, read a bitmap from it and make magenta transparent. Every
 * property getter builds a new image on each read, so callers that need the same image twice
 * should keep the result.
 */
using System;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using DImage = System.Drawing.Image;
using DBitmap = System.Drawing.Bitmap;
using DColor = System.Drawing.Color;
using DImageFormat = System.Drawing.Imaging.ImageFormat;
using System.Diagnostics.CodeAnalysis;

namespace Pelvira.Wpf.Media
{
    public static class McImageService
    {
        #region Private pInvoke declarations
        [DllImport("kernel32")]
        private extern static IntPtr GetModuleHandle(string moduleName);

        [DllImport("kernel32")]
        private extern static IntPtr LoadLibraryEx(string moduleName, IntPtr hFile, int flags);

        [DllImport("kernel32")]
        private extern static bool FreeLibrary(IntPtr hModule);

        [DllImport("user32.dll", EntryPoint = "LoadImage")]
        extern static IntPtr LoadImage(IntPtr hModule, IntPtr resourceName, int imageType, int width, int height, int flags);

        [DllImport("gdi32.dll")]
        private extern static bool DeleteObject(IntPtr hGdiObject);
        #endregion

        public static System.Windows.Media.ImageSource HelpImage
        {
            get
            {
                // Index 0 of the common list; a missing list or too few entries yields null.
                return GetCommonImage(0);
            }
        }

        public static System.Windows.Media.ImageSource HelpGrayedOutImage
        {
            get
            {
                return GetCommonGrayedOutImage(0);
            }
        }

        public static System.Windows.Media.ImageSource OptionsImage
        {
            get
            {
                // The same index 72 is used for OptionsGrayedOutImage, so the pair stays matched
                // across both lists.
                return GetCommonImage(72);
            }
        }

        public static System.Windows.Media.ImageSource OptionsGrayedOutImage
        {
            get
            {
                return GetCommonGrayedOutImage(72);
            }
        }

        public static System.Windows.Media.ImageSource AppIcon
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                // The icon is encoded as PNG in memory so that its alpha channel survives the
                // round trip into BitmapFrame.
                Pelvira.AplicationServices.McContext.MainIcon.ToBitmap().Save(ms, System.Drawing.Imaging.ImageFormat.Png);
                return System.Windows.Media.Imaging.BitmapFrame.Create(ms);
            }
        }

        public static System.Windows.Media.ImageSource? ConvertGDIPlusBitmapToImageSource(System.Drawing.Bitmap? gdiPlusBitmap)
        {
            // A null bitmap, or any exception during conversion, returns null.
            if (gdiPlusBitmap != null)
            {
                IntPtr handle = IntPtr.Zero;
                try
                {
                    handle = gdiPlusBitmap.GetHbitmap();
                    System.Windows.Media.Imaging.BitmapSource result = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(handle, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
                    // GetHbitmap creates a GDI handle that the caller owns, so it is released with
                    // DeleteObject once the BitmapSource exists.
                    DeleteObject(handle);
                    return result;
                }
                catch
                {
                }
            }
            return null;
        }

        public static System.Windows.Media.ImageSource? GetCommonImage(int imageIdentifier)
        {
            // The identifier must lie in [0, Count): with 10 images loaded, GetCommonImage(72)
            // returns null instead of throwing.
            if (null != Pelvira.AplicationServices.McContext.CommonImageList && imageIdentifier >= 0 && imageIdentifier < Pelvira.AplicationServices.McContext.CommonImageList.Count)
            {
                //weired, we need to create a new bitmap from the stored bitmap or 
                //  the stored bitmap is refreshed later and grayed
                System.Drawing.Image? bmp = Pelvira.AplicationServices.McContext.CommonImageList[imageIdentifier];

                if (bmp != null)
                {
                    return ConvertGDIPlusBitmapToImageSource(new System.Drawing.Bitmap(bmp));
                }
            }
            return null;
        }

        public static System.Windows.Media.ImageSource? GetCommonGrayedOutImage(int imageIdentifier)
        {
            // Bounds are checked against the disabled list's own Count, which may differ from the
            // normal list's Count.
            if (null != Pelvira.AplicationServices.McContext.CommonImageListDisabled && imageIdentifier >= 0 && imageIdentifier < Pelvira.AplicationServices.McContext.CommonImageListDisabled.Count)
            {
                System.Drawing.Image? bmp = Pelvira.AplicationServices.McContext.CommonImageListDisabled[imageIdentifier];
                if (bmp != null)
                {
                    return ConvertGDIPlusBitmapToImageSource(new System.Drawing.Bitmap(bmp));
                }
            }
            return null;
        }

        public static System.Windows.Media.Imaging.BitmapSource? GetBitmapFromModuleResources(string moduleName, int resourceId)
        {
            // Records whether the module was already in the process, so the method frees only a
            // module it loaded itself.
            bool alreadyLoaded = true;

            // Get the module handle
            IntPtr hModule = GetModuleHandle(moduleName);
            if (IntPtr.Zero == hModule)
            {
                // If the module is not loaded, do so and set to free it later on
                alreadyLoaded = false;
                // Loading as a data file maps the module's resources without running its entry
                // point.
                hModule = LoadLibraryEx(moduleName, IntPtr.Zero, /*LOAD_LIBRARY_AS_DATAFILE | LOAD_LIBRARY_AS_IMAGE_RESOURCE*/0x00000022);
            }

            // If module loaded, load bitmap
            if (IntPtr.Zero == hModule)
                return null;

            // The resource ID is passed in integer-resource form, with type 0 for a bitmap; a
            // width and height of 0 with no flags load the bitmap at its stored size.
            IntPtr hbit = LoadImage(hModule, new IntPtr(resourceId), /*GdiObjectTypes.IMAGE_BITMAP*/0, 0, 0, 0);

            // Free module if it was loaded explicitly, even if the bitmap could not be loaded
            if (IntPtr.Zero == hbit)
            {
                if (!alreadyLoaded)
                {
                    FreeLibrary(hModule);
                }
                return null;
            }

            // Convert to .NET bitmap
            DBitmap dn_bmp = DBitmap.FromHbitmap(hbit);
            // Magenta pixels become transparent, so the resource's magenta background drops out of
            // the WPF image.
            dn_bmp.MakeTransparent(DColor.Magenta);

            // Convert .NET bitmap to save WPF PNG import option
            IntPtr hbit2 = dn_bmp.GetHbitmap();
            // A second HBITMAP is taken from the edited bitmap so that the transparency reaches
            // WPF; both handles are deleted after the conversion.
            System.Windows.Media.Imaging.BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hbit2, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hbit2);
            DeleteObject(hbit);

            // Free module if it was load explicitly
            if (!alreadyLoaded)
            {
                // A module the process already held stays loaded, because only this call's own
                // LoadLibraryEx is balanced here.
                FreeLibrary(hModule);
            }

            // Return WPF image
            return bitmapSource;
        }
    }
}
