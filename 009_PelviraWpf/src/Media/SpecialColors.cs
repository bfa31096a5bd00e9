using System.Windows.Media;

namespace Pelvira.Wpf.Media {

    /// <summary>
    /// Special colors class
    /// </summary>
    public static class SpecialColors {

        /// <summary>
        /// ByLayer linetype color
        /// </summary>
        public static Color ByLineType {
            // Special values differ only in alpha, from 255 down to 250, and their RGB is always
            // zero, so all four channels must be compared. This one equals opaque black.
            get { return Color.FromArgb(255, 0x00, 0x00, 0x00); }
        }

        /// <summary>
        /// ByLayer color
        /// </summary>
        public static Color ByLayer {
            get { return Color.FromArgb(254, 0x00, 0x00, 0x00); }
        }

        /// <summary>
        /// ByBlock color mode
        /// </summary>
        public static Color ByBlock {
            get { return Color.FromArgb(253, 0x00, 0x00, 0x00); }
        }

        /// <summary>
        /// ByObject color
        /// </summary>
        public static Color ByObject {
            get { return Color.FromArgb(252, 0x00, 0x00, 0x00); }
        }

        /// <summary>
        /// Background color
        /// </summary>
        public static Color Background {
            get { return Color.FromArgb(251, 0x00, 0x00, 0x00); }
        }

        /// <summary>
        /// None color
        /// </summary>
        public static Color None {
            // The lowest alpha in the special range.
            get { return Color.FromArgb(250, 0x00, 0x00, 0x00); }
        }
    }

    /// <summary>
    /// Standard colors class
    /// </summary>
    public static class StandardColors {

        /// <summary>
        /// Red color
        /// </summary>
        public static Color Red {
            // Standard colours are fully opaque with nonzero RGB, so none equals a special value.
            get { return Color.FromArgb(255, 255, 0, 0); }
        }

        /// <summary>
        /// Yellow color
        /// </summary>
        public static Color Yellow {
            get { return Color.FromArgb(255, 255, 255, 0); }
        }

        /// <summary>
        /// Green color
        /// </summary>
        public static Color Green {
            get { return Color.FromArgb(255, 0, 255, 0); }
        }

        /// <summary>
        /// Cyan color
        /// </summary>
        public static Color Cyan {
            get { return Color.FromArgb(255, 0, 255, 255); }
        }

        /// <summary>
        /// Blue color
        /// </summary>
        public static Color Blue {
            get { return Color.FromArgb(255, 0, 0, 255); }
        }

        /// <summary>
        /// Magenta color
        /// </summary>
        public static Color Magenta {
            get { return Color.FromArgb(255, 255, 0, 255); }
        }

        /// <summary>
        /// White color
        /// </summary>
        public static Color White {
            get { return Color.FromArgb(255, 255, 255, 255); }
        }
    }

}
