namespace Pelvira.Wpf.Media
{
    /// <summary>
    /// Specifies standard PELVIRA colors.
    /// </summary>
    public static class StandardColors
    {
        /// <summary>
        /// Creates a color with the Red opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color Red => System.Windows.Media.Color.FromArgb(255, 255, 0, 0);

        /// <summary>
        /// Creates a color with the Yellow opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color Yellow => System.Windows.Media.Color.FromArgb(255, 255, 255, 0);

        /// <summary>
        /// Creates a color with the Green opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color Green => System.Windows.Media.Color.FromArgb(255, 0, 255, 0);

        /// <summary>
        /// Creates a color with the Cyan opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color Cyan => System.Windows.Media.Color.FromArgb(255, 0, 255, 255);

        /// <summary>
        /// Creates a color with the Blue opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color Blue => System.Windows.Media.Color.FromArgb(255, 0, 0, 255);

        /// <summary>
        /// Creates a color with the Magenta opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color Magenta => System.Windows.Media.Color.FromArgb(255, 255, 0, 255);

        /// <summary>
        /// Creates a color with the White opaque RGB value.
        /// </summary>
        public static System.Windows.Media.Color White => System.Windows.Media.Color.FromArgb(255, 255, 255, 255);
    }
}
