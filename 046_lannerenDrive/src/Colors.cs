/*
 * Holds the application's fixed palette as named RGB colors for backgrounds, borders, and normal,
 * focused and pressed variants of buttons, warnings and success states.
 */
using System.Drawing;

namespace lanneren.Drive
{
    public static class Colors
    {
        /// <summary>
        /// Each property is expression-bodied, so every read builds a new Color, and FromArgb with
        /// three arguments makes it fully opaque (alpha 255).
        /// </summary>
        public static Color Background => Color.FromArgb(242, 242, 242);

        public static Color BackgroundAccent => Color.FromArgb(215, 215, 215);

        public static Color Border => Color.FromArgb(132, 134, 139);

        public static Color BorderDisabled => Color.FromArgb(210, 210, 210);

        public static Color ButtonNormal => Color.FromArgb(0, 181, 226);

        public static Color ButtonFocused => Color.FromArgb(0, 163, 255);

        public static Color ButtonPressed => Color.FromArgb(64, 179, 244);

        /// <summary>
        /// Warning, Success and the Button entries each come in normal, focused and pressed shades,
        /// while Error has only one.
        /// </summary>
        public static Color Warning => Color.FromArgb(224, 158, 30);

        public static Color WarningFocused => Color.FromArgb(244, 140, 59);

        public static Color WarningPressed => Color.FromArgb(224, 168, 89);

        public static Color Error => Color.FromArgb(217, 41, 54);

        public static Color Success => Color.FromArgb(3, 198, 23);

        public static Color SuccessFocused => Color.FromArgb(4, 226, 63);

        public static Color SuccessPressed => Color.FromArgb(61, 198, 86);

        public static Color WarningBackground => Color.FromArgb(250, 244, 194);

        public static Color ButtonBackground => Color.FromArgb(161, 252, 247);
    }
}
