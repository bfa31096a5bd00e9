/*
 * Builds every image the monitor uses at run time rather than loading it. Icons are a letter or
 * sign drawn in bold on a transparent 16x16 bitmap, black for the light theme and white for the
 * dark one. Swatches are framed 11x11 bitmaps. The two split cursors are the standard Windows
 * Forms ones.
 */
using System.Drawing;

namespace SysVarMonitor
{
    /// <summary>
    /// The images and cursors of the monitor, in their plainest form: each icon is a 16x16 glyph
    /// drawn in black (in white for the dark theme), each colour swatch an 11x11 square.
    /// </summary>
    internal static class Resource1
    {
        /// <summary>
        /// Each getter is expression-bodied, so every access draws a new bitmap and makes a new
        /// icon; a caller that needs the same image repeatedly should keep it.
        /// </summary>
        internal static Icon pinned => glyph("P", false);
        internal static Icon pinned_dark => glyph("P", true);
        internal static Icon lamp => glyph("o", false);
        internal static Icon lamp_dark => glyph("o", true);
        internal static Icon lamp_on => glyph("O", false);
        internal static Icon lamp_on_dark => glyph("O", true);
        internal static Icon save => glyph("S", false);
        internal static Icon save_dark => glyph("S", true);
        internal static Icon load => glyph("L", false);
        internal static Icon load_dark => glyph("L", true);
        internal static Icon settings => glyph("*", false);
        internal static Icon settings_dark => glyph("*", true);
        internal static Icon help => glyph("?", false);
        internal static Icon help_dark => glyph("?", true);
        internal static Icon search => glyph("Q", false);
        internal static Icon search_dark => glyph("Q", true);
        internal static Icon collapse => glyph("-", false);
        internal static Icon collapse_dark => glyph("-", true);
        internal static Icon expand => glyph("+", false);
        internal static Icon expand_dark => glyph("+", true);
        internal static Icon storage_database => glyph("D", false);
        internal static Icon storage_database_dark => glyph("D", true);
        internal static Icon storage_register => glyph("R", false);
        internal static Icon storage_register_dark => glyph("R", true);
        /// <summary>
        /// storage_session draws the same letter as save, so the two icons look identical.
        /// </summary>
        internal static Icon storage_session => glyph("S", false);
        internal static Icon storage_session_dark => glyph("S", true);
        internal static Icon storage_def => glyph(".", false);
        internal static Icon storage_def_dark => glyph(".", true);
        internal static Icon storage_none => glyph("", false);
        internal static Icon storage_none_dark => glyph("", true);

        /// <summary>
        /// The white and by-layer swatches are drawn identically; only color_none_11x11 differs.
        /// </summary>
        internal static Bitmap color_11x11_white => swatch(false);
        internal static Bitmap color_bylayer_11x11_white => swatch(false);
        internal static Bitmap color_none_11x11 => swatch(true);

        /// <summary>
        /// Both cursors are the stock splitter cursors, not custom double-line ones.
        /// </summary>
        internal static System.Windows.Forms.Cursor VSplitCursorDouble => System.Windows.Forms.Cursors.VSplit;
        internal static System.Windows.Forms.Cursor HSplitCursorDouble => System.Windows.Forms.Cursors.HSplit;

        private static Icon glyph(string text, bool dark)
        {
            Bitmap bmp = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(bmp))
            using (Font font = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Bold))
            {
                g.Clear(Color.Transparent);
                // The text starts at (1,1) in a 9-point bold font; anything that runs past the
                // 16x16 bitmap is simply not drawn.
                g.DrawString(text, font, dark ? Brushes.White : Brushes.Black, 1, 1);
            }
            // GetHicon turns the bitmap into a Windows icon handle, which Icon.FromHandle wraps.
            return Icon.FromHandle(bmp.GetHicon());
        }

        /// <summary>A white square in a grey frame; the empty one is crossed out.</summary>
        private static Bitmap swatch(bool none)
        {
            Bitmap bmp = new Bitmap(11, 11);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                // The empty swatch stays transparent inside its frame, while the others are filled
                // white.
                g.Clear(none ? Color.Transparent : Color.White);
                // DrawRectangle with width and height 10 covers pixels 0 through 10, so the frame
                // exactly fills the 11x11 bitmap.
                g.DrawRectangle(Pens.Gray, 0, 0, 10, 10);
                if (none)
                    g.DrawLine(Pens.Gray, 0, 10, 10, 0);
            }
            return bmp;
        }
    }
}
