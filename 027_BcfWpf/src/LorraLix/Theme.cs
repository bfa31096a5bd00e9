using System.Windows;
using System.Windows.Media;

namespace LorraLix
{
    /// <summary>
    /// Colours of the BCF panel. The host hands its theme in through BcfWpfWindow.BcfPanApi_UpdateThemeColors.
    /// </summary>
    internal static class ThemeProvider
    {
        public static Theme Theme { get; } = new Theme();
    }

    internal class Theme
    {
        public SolidColorBrush TextBrush { get; private set; } = SystemColors.WindowTextBrush;
        public SolidColorBrush SelectionBrush => SystemColors.HighlightBrush;
        public SolidColorBrush InactiveSelectionBrush => SystemColors.InactiveSelectionHighlightBrush;

        /// <summary>The panel draws selected items in the host's text colour.</summary>
        public void UpdateThemeColors(bool isDark, SolidColorBrush backgroundBrush, SolidColorBrush textBrush, SolidColorBrush inactiveTextBrush)
        {
            if (textBrush != null)
                TextBrush = textBrush;
        }
    }
}
