/*
 * Hands out toolbar and list images. Each icon accessor picks the dark or light resource from
 * VisualManager.isThemeDark at call time and renders it at the requested size as a new Bitmap.
 * ColorView makes a colour swatch by recolouring the near-white pixels of a template image.
 * Nothing is cached, so every sized or recoloured image is a fresh object that the caller holds.
 */
namespace SystemVariable
{
    using HostMgd.Native;
    using SysVarMonitor;
    using System.Drawing;

    public static class ListViewImages
    {
        #region Colors

        /// <summary>
        /// Colour pair exposed through ForeColor and BackColor; the static constructor and both
        /// setters run updateImages.
        /// </summary>
        private static Color clrFore = Color.White;
        private static Color clrBack = Color.Black;

        static ListViewImages()
        {
            updateImages();
        }

        public static Color ForeColor
        {
            get { return clrFore; }
            set
            {
                clrFore = value;
                updateImages();
            }
        }
        public static Color BackColor
        {
            get { return clrBack; }
            set
            {
                clrBack = value;
                updateImages();
            }
        }

        /// <summary>
        /// Returned as the resource class supplies them, with no theme choice or resizing, unlike
        /// the sized accessors below.
        /// </summary>
        public static Image ColorViewNone { get { return Resource1.color_none_11x11; } }
        public static Image ColorViewByLayer { get { return Resource1.color_bylayer_11x11_white; } }
        /// <summary>
        /// Pixels of the white template whose red, green and blue each lie within 5 of 255 take the
        /// new colour's RGB, and their alpha is kept. A pixel (255, 252, 255, 250) becomes (255,
        /// color.R, color.G, color.B), while one with red 240 is left as it is.
        /// </summary>
        public static Image ColorView(Color color)
        {
            return replaceColor(Resource1.color_11x11_white, Color.White, color, 5, false, true, true, true);
        }

        #endregion

        /// <summary>
        /// This pattern is repeated by each icon accessor down to Expand. The dark variant is used
        /// when isThemeDark is set, otherwise the light one. The flag is read on each call, so a
        /// theme switch shows on the next request. The Icon(Icon, Size) constructor picks the image
        /// in the icon that best fits the size, and ToBitmap turns it into a new Bitmap.
        /// </summary>
        public static Image StorageRegister(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.storage_register_dark, size).ToBitmap();
            return new Icon(Resource1.storage_register, size).ToBitmap();
        }
        public static Image StorageSession(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.storage_session_dark, size).ToBitmap();
            return new Icon(Resource1.storage_session, size).ToBitmap();
        }
        public static Image StorageDatabase(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.storage_database_dark, size).ToBitmap();
            return new Icon(Resource1.storage_database, size).ToBitmap();
        }
        public static Image StorageNone(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.storage_none_dark, size).ToBitmap();
            return new Icon(Resource1.storage_none, size).ToBitmap();
        }
        public static Image StorageDefault(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.storage_def_dark, size).ToBitmap();
            return new Icon(Resource1.storage_def, size).ToBitmap();
        }

        public static Image PinnedEnabled(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.pinned_dark, size).ToBitmap();
            return new Icon(Resource1.pinned, size).ToBitmap();
        }
        public static Image NotifyEnabled(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.lamp_dark, size).ToBitmap();
            return new Icon(Resource1.lamp, size).ToBitmap();
        }
        public static Image NotifyActive(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.lamp_on_dark, size).ToBitmap();
            return new Icon(Resource1.lamp_on, size).ToBitmap();
        }

        public static Image SaveFile(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.save_dark, size).ToBitmap();
            return new Icon(Resource1.save, size).ToBitmap();
        }
        public static Image LoadFile(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.load_dark, size).ToBitmap();
            return new Icon(Resource1.load, size).ToBitmap();
        }
        public static Image Settings(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.settings_dark, size).ToBitmap();
            return new Icon(Resource1.settings, size).ToBitmap();
        }
        public static Image Help(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.help_dark, size).ToBitmap();
            return new Icon(Resource1.help, size).ToBitmap();
        }
        public static Image Search(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.search_dark, size).ToBitmap();
            return new Icon(Resource1.search, size).ToBitmap();
        }
        public static Image Collapse(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.collapse_dark, size).ToBitmap();
            return new Icon(Resource1.collapse, size).ToBitmap();
        }
        public static Image Expand(Size size)
        {
            if (VisualManager.isThemeDark)
                return new Icon(Resource1.expand_dark, size).ToBitmap();
            return new Icon(Resource1.expand, size).ToBitmap();
        }

        private static void updateImages()
        {
        }

        /// <summary>
        /// Works on a copy, so the source image is untouched. A channel whose flag is false is
        /// neither tested nor changed. Each tested channel must lie in the inclusive range old ±
        /// tolerance, and only when all tested channels match does the pixel take the new colour's
        /// values for them. Against white the upper bound exceeds 255, so with tolerance 5 the test
        /// reduces to each channel being at least 250.
        /// </summary>
        private static Image replaceColor(Image image, Color oldcolor, Color newcolor, int tolerance, bool usealpha, bool usered, bool usegreen, bool useblue)
        {
            //create drawing objects
            Bitmap bmp = new Bitmap(image);

            //step through every pixel
            for (int x = 0; x < bmp.Width; x++)
            {
                // GetPixel and SetPixel run once per pixel, so cost grows with width times height;
                // every pixel is written back, matched or not.
                for (int y = 0; y < bmp.Height; y++)
                {
                    //get pixel
                    Color pixcol = bmp.GetPixel(x, y);

                    //if pixel within range
                    if ((!usealpha || (pixcol.A >= oldcolor.A - tolerance && pixcol.A <= oldcolor.A + tolerance)) && (!usered || (pixcol.R >= oldcolor.R - tolerance && pixcol.R <= oldcolor.R + tolerance)) && (!usegreen || (pixcol.G >= oldcolor.G - tolerance && pixcol.G <= oldcolor.G + tolerance)) && (!useblue || (pixcol.B >= oldcolor.B - tolerance && pixcol.B <= oldcolor.B + tolerance)))
                    {
                        //change pixel
                        pixcol = Color.FromArgb(usealpha ? newcolor.A : pixcol.A, usered ? newcolor.R : pixcol.R, usegreen ? newcolor.G : pixcol.G, useblue ? newcolor.B : pixcol.B);
                    }

                    //change the pixel colour
                    bmp.SetPixel(x, y, pixcol);
                }
            }

            return bmp;
        }
    }
}
