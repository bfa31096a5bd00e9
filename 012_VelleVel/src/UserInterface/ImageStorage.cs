/*
 * Lazily slices two strip bitmaps from the resources into WPF image frames and caches them in
 * static arrays: 2 selection cursors and 7 direction icons. Each strip has the colour of pixel
 * (1,1) made transparent, is converted through a GDI HBITMAP into a BitmapSource, has that handle
 * released, and is cut into equal-width columns. The named properties return a fixed frame index,
 * or null when the array length does not match.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Runtime.InteropServices;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.AplicationServices;
using MediaColor = System.Windows.Media.Color;
using DrawingColor = System.Drawing.Color;

namespace VelleVel.UserInterface
{
    public static class ImageStorage
    {
        /// <summary>
        /// Frees the GDI bitmap handle that GetHbitmap allocates; creating the BitmapSource from it
        /// does not release it.
        /// </summary>
        [DllImport("gdi32")]
        public static extern int DeleteObject(IntPtr obj);

        /// <summary>
        /// Null until first access, then filled once and reused on later reads.
        /// </summary>
        private static ImageSource[] m_SelectionCursors = null;
        private static ImageSource[] m_DirectionIcons = null;

        public static ImageSource RedCursor
        {
            get
            { var arr = SelectionCursors; if (arr != null && arr.Count() == 2) return arr[1]; else return null; }
        }

        public static ImageSource WhiteCursor
        {
            get
            { var arr = SelectionCursors; if (arr != null && arr.Count() == 2) return arr[0]; else return null; }
        }

        public static ImageSource[] SelectionCursors
        {
            get
            {
                if (m_SelectionCursors == null)
                {
                    int maxFrames = 2;
                    m_SelectionCursors = new ImageSource[maxFrames];

                    System.Drawing.Bitmap cursors = Resources.Resources.SelectionCursors;
                    // Every pixel matching the colour at (1,1) becomes transparent, so that pixel
                    // must hold the background colour.
                    cursors.MakeTransparent(cursors.GetPixel(1, 1));
                    IntPtr intptr = cursors.GetHbitmap();
                    BitmapSource s = Imaging.CreateBitmapSourceFromHBitmap(intptr, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    DeleteObject(intptr);

                    // Integer division: for example, a 48-pixel-wide strip gives two 24-pixel
                    // frames. Leftover columns when the width does not divide evenly are dropped
                    // from the right edge.
                    int width = s.PixelWidth / maxFrames;
                    int height = s.PixelHeight;

                    for (int i = 0; i < maxFrames; i++)
                    {                        
                        // Frame i spans x from i*width to (i+1)*width over the full height.
                        ImageSource icon = new CroppedBitmap(s, new Int32Rect(i * width, 0, width, height)); ;
                        m_SelectionCursors[i] = icon;
                    }
                }
                return m_SelectionCursors;
            }
        }

        public static ImageSource[] DirectionIcons
        {
            get
            {
                if (m_DirectionIcons == null)
                {
                    int maxFrames = 7;
                    m_DirectionIcons = new ImageSource[maxFrames];

                    System.Drawing.Bitmap cursors = Resources.Resources.DirectionIcons;
                    cursors.MakeTransparent(cursors.GetPixel(1, 1));
                    IntPtr intptr = cursors.GetHbitmap();
                    BitmapSource s = Imaging.CreateBitmapSourceFromHBitmap(intptr, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    DeleteObject(intptr);

                    // Same slicing as the cursors, with seven frames; each direction property
                    // below picks one frame by index.
                    int width = s.PixelWidth / maxFrames;
                    int height = s.PixelHeight;

                    for (int i = 0; i < maxFrames; i++)
                    {
                        ImageSource icon = new CroppedBitmap(s, new Int32Rect(i * width, 0, width, height)); ;
                        m_DirectionIcons[i] = icon;
                    }
                }
                return m_DirectionIcons;
            }
        }


        public static ImageSource DirectionLeft
        {
            get
            { var arr = DirectionIcons; if (arr != null && arr.Count() == 7) return arr[0]; else return null; }
        }
        public static ImageSource DirectionRight
        {
            get
            { var arr = DirectionIcons; if (arr != null && arr.Count() == 7) return arr[1]; else return null; }
        }
        public static ImageSource DirectionLeftRight
        {
            get
            { var arr = DirectionIcons; if (arr != null && arr.Count() == 7) return arr[2]; else return null; }
        }
        public static ImageSource DirectionLeftDown
        {
            get
            { var arr = DirectionIcons; if (arr != null && arr.Count() == 7) return arr[3]; else return null; }
        }
        public static ImageSource DirectionRightDown
        {
            get
            { var arr = DirectionIcons; if (arr != null && arr.Count() == 7) return arr[4]; else return null; }
        }
        public static ImageSource DirectionLeftDownRightDown
        {
            get
            { var arr = DirectionIcons; if (arr != null && arr.Count() == 7) return arr[5]; else return null; }
        }
        public static ImageSource DirectionLeftRightRed
        {
            get
            { var arr = DirectionIcons; if (arr != null && arr.Count() == 7) return arr[6]; else return null; }
        }


        /// <summary>
        /// Converts a whole bitmap through an HBITMAP, frees the handle and crops to the full size.
        /// It returns null for null input.
        /// </summary>
        private static ImageSource _ConvertBitmapToImageSource(System.Drawing.Bitmap bmp)
        {
            if (bmp == null)
                return null;

            IntPtr hBitmap = bmp.GetHbitmap();
            BitmapSource s = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);

            return new CroppedBitmap(s, new Int32Rect(0, 0, s.PixelWidth, s.PixelHeight));
        }
    }
}
