using System.Drawing;
using System.Drawing.Imaging;

namespace Pelvira.Wpf.Media
{
    /// <summary>
    /// Specifies special PELVIRA colors.
    /// </summary>
    public static class SpecialColors
    {
        /// <summary>
        /// Creates a color with the ByLineType opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color ByLineType => System.Windows.Media.Color.FromArgb(255, 0, 0, 0);

        /// <summary>
        /// Creates a color with the ByLayer opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color ByLayer => System.Windows.Media.Color.FromArgb(254, 0, 0, 0);

        /// <summary>
        /// Creates a color with the ByBlock opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color ByBlock => System.Windows.Media.Color.FromArgb(253, 0, 0, 0);

        /// <summary>
        /// Creates a color with the ByObject opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color ByObject => System.Windows.Media.Color.FromArgb(252, 0, 0, 0);

        /// <summary>
        /// Creates a color with the Background opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color Background => System.Windows.Media.Color.FromArgb(251, 0, 0, 0);

        /// <summary>
        /// Creates a color with the None opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color None => System.Windows.Media.Color.FromArgb(250, 0, 0, 0);
    }
}
