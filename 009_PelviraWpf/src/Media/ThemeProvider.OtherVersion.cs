/*
 * Supplies theme-dependent WPF colors and brushes through one shared instance, created by the
 * static constructor and reached via Current. Color getters read an element from the theme
 * returned by McContext.GetTheme, fall back to a system color, and store the result in a
 * _resourceCache slot keyed by ThemeObjectID. Brush getters wrap a color in a frozen
 * SolidColorBrush cached the same way. Menu highlight and border colors are derived by lightening
 * or darkening, and the contrast text color by comparing luminance ratios. On a theme change the
 * cache and theme are dropped and PropertyChanged fires per ID.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

using Pelvira.AplicationServices;
using Pelvira.Wpf.MarkupExtensions;

namespace Pelvira.Wpf.Media
{
    public sealed class ThemeProvider
      : INotifyPropertyChanged
    {
        /// <summary>
        /// Creates the single instance when the type is first used; Current returns it and the
        /// constructor is private.
        /// </summary>
        static ThemeProvider()
        {
            _provider = new ThemeProvider();
        }

        private ThemeProvider()
        {
            // The handler stays attached for the life of the instance; a ThemeChanged event resets
            // caches and flags.
            GlobalEvents.CustomEvent += GlobalEvents_CustomEvent;

            McTheme theme = GetMcTheme();
            if (theme != null)
            {
                ThemeIsDark = theme.IsDark;
                ThemeIsAvailable = theme.IsValid;
            }
        }

        private static ThemeProvider _provider;
        private McTheme _theme;
        private bool _themeIsDark;
        private bool _themeIsAvailable;
        /// <summary>
        /// One slot per ThemeObjectID value, indexed by its integer; color IDs hold boxed Colors,
        /// brush IDs frozen brushes. Any ID of 37 or more would throw IndexOutOfRangeException.
        /// </summary>
        private object[] _resourceCache = new object[37];

        public event PropertyChangedEventHandler PropertyChanged;

        public static ThemeProvider Current
        {
            get { return _provider; }
        }

        public bool ThemeIsDark
        {
            get { return _themeIsDark; }
            // Raises PropertyChanged only when the value actually changes; ThemeIsAvailable
            // follows the same rule.
            private set
            {
                if (_themeIsDark != value)
                {
                    _themeIsDark = value;
                    NotifyPropertyChanged("ThemeIsDark");
                }
            }
        }

        public bool ThemeIsAvailable
        {
            get { return _themeIsAvailable; }
            private set
            {
                if (_themeIsAvailable != value)
                {
                    _themeIsAvailable = value;
                    NotifyPropertyChanged("ThemeIsAvailable");
                }
            }
        }

        // Цвета
        public Color ControlActiveTextColor
        {
            // Each color getter tries the cache, then the theme element, then the given system
            // color.
            get { return GetColor(ThemeObjectID.ControlActiveTextColor, McTheme.ThemeElement.ControlActiveText, SystemColors.ControlTextColor); }
        }

        public Color ControlBackgroundColor
        {
            get { return GetColor(ThemeObjectID.ControlBackgroundColor, McTheme.ThemeElement.ControlBackground, SystemColors.ControlColor); }
        }

        public Color ControlInactiveTextColor
        {
            get { return GetColor(ThemeObjectID.ControlInactiveTextColor, McTheme.ThemeElement.ControlInactiveText, SystemColors.GrayTextColor); }
        }

        public Color ControlTextColor
        {
            get { return GetColor(ThemeObjectID.ControlTextColor, McTheme.ThemeElement.ControlText, SystemColors.ControlTextColor); }
        }

        public Color ControlContrastTextColor
        {
            get
            {
                // Not cached: luminance and contrast are recomputed on every read, including every
                // read of ControlContrastTextBrush, since its color argument is evaluated before
                // the cache lookup.
                double backgroundLuminance = _CalcLuminance(ControlBackgroundColor);
                double activeTextLuminance = _CalcLuminance(ControlActiveTextColor);
                double textLuminance = _CalcLuminance(ControlTextColor);
                double activeTextContrast = _CalcContrastRatio(activeTextLuminance, backgroundLuminance);
                double textContrast = _CalcContrastRatio(textLuminance, backgroundLuminance);

                // Picks the text color with the higher contrast against the background; on white
                // (luminance 1.0), black active text gives (1.0+0.05)/(0+0.05)=21, which beats any
                // other text, so the active color wins. Otherwise ControlTextColor is returned.
                if (Util.FGT(activeTextContrast, textContrast))
                {
                    return ControlActiveTextColor;
                }

                return ControlTextColor;
            }
        }

        public Color EditActiveBackgroundColor
        {
            get { return GetColor(ThemeObjectID.EditActiveBackgroundColor, McTheme.ThemeElement.EditActiveBackground, SystemColors.WindowColor); }
        }

        public Color EditActiveTextColor
        {
            get { return GetColor(ThemeObjectID.EditActiveTextColor, McTheme.ThemeElement.EditActiveText, SystemColors.WindowTextColor); }
        }

        public Color EditInactiveBackgroundColor
        {
            get { return GetColor(ThemeObjectID.EditInactiveBackgroundColor, McTheme.ThemeElement.EditInactiveBackground, SystemColors.WindowColor); }
        }

        public Color EditInactiveTextColor
        {
            get { return GetColor(ThemeObjectID.EditInactiveTextColor, McTheme.ThemeElement.EditInactiveText, SystemColors.GrayTextColor); }
        }

        public Color SelectedItemBackgroundColor
        {
            // Selection colors come straight from SystemColors and ignore both the theme and the
            // cache.
            get { return SystemColors.ActiveCaptionColor; }
        }

        public Color SelectedItemTextColor
        {
            get { return SystemColors.ActiveCaptionTextColor; }
        }

        public Color ActiveCellFrameColor
        {
            get { return GetColor(ThemeObjectID.ActiveCellFrameColor, McTheme.ThemeElement.ActiveCellFrame, SystemColors.WindowFrameColor); }
        }

        public Color MenuColor
        {
            // Menu colors reuse the control colors, so a theme change affects both.
            get { return ControlBackgroundColor; }
        }

        public Color MenuTextColor
        {
            get { return ControlContrastTextColor; }
        }

        public Color MenuInactiveTextColor
        {
            get { return ControlInactiveTextColor; }
        }

        public Color MenuHighlightColor
        {
            get
            {
                // Shifts the menu color by 16: lighter when ThemeIsDark, darker otherwise;
                // ifPossible lets it move the other way when the color has no room.
                if (ThemeIsDark)
                {
                    return MakeColorLighter(MenuColor, 16, false, true);
                }

                return MakeColorDarker(MenuColor, 16, false, true);
            }
        }

        public Color MenuHighlightTextColor
        {
            get { return MenuTextColor; }
        }

        public Color MenuBorderColor
        {
            get
            {
                // Same rule as the highlight, with a larger shift of 64.
                if (ThemeIsDark)
                {
                    return MakeColorLighter(MenuColor, 64, false, true);
                }

                return MakeColorDarker(MenuColor, 64, false, true);
            }
        }

        // Кисти
        public Brush ControlActiveTextBrush
        {
            // Each brush getter evaluates its color first, then returns the cached brush for that
            // ID if present; the color only matters when the brush is first built after startup or
            // a theme change.
            get { return GetSolidBrush(ThemeObjectID.ControlActiveTextBrush, ControlActiveTextColor); }
        }

        public Brush ControlBackgroundBrush
        {
            get { return GetSolidBrush(ThemeObjectID.ControlBackgroundBrush, ControlBackgroundColor); }
        }

        public Brush ControlInactiveTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.ControlInactiveTextBrush, ControlInactiveTextColor); }
        }

        public Brush ControlTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.ControlTextBrush, ControlTextColor); }
        }

        public Brush ControlContrastTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.ControlContrastTextBrush, ControlContrastTextColor); }
        }

        public Brush EditActiveBackgroundBrush
        {
            get { return GetSolidBrush(ThemeObjectID.EditActiveBackgroundBrush, EditActiveBackgroundColor); }
        }

        public Brush EditActiveTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.EditActiveTextBrush, EditActiveTextColor); }
        }

        public Brush EditInactiveBackgroundBrush
        {
            get { return GetSolidBrush(ThemeObjectID.EditInactiveBackgroundBrush, EditInactiveBackgroundColor); }
        }

        public Brush EditInactiveTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.EditInactiveTextBrush, EditInactiveTextColor); }
        }

        public Brush SelectedItemBackgroundBrush
        {
            get { return GetSolidBrush(ThemeObjectID.SelectedItemBackgroundBrush, SelectedItemBackgroundColor); }
        }

        public Brush SelectedItemTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.SelectedItemTextBrush, SelectedItemTextColor); }
        }

        public Brush ActiveCellFrameBrush
        {
            get { return GetSolidBrush(ThemeObjectID.ActiveCellFrameBrush, ActiveCellFrameColor); }
        }

        public Brush MenuBrush
        {
            get { return GetSolidBrush(ThemeObjectID.MenuBrush, MenuColor); }
        }

        public Brush MenuTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.MenuTextBrush, MenuTextColor); }
        }

        public Brush MenuInactiveTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.MenuInactiveTextBrush, MenuInactiveTextColor); }
        }

        public Brush MenuHighlightBrush
        {
            get { return GetSolidBrush(ThemeObjectID.MenuHighlightBrush, MenuHighlightColor); }
        }

        public Brush MenuHighlightTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.MenuHighlightTextBrush, MenuHighlightTextColor); }
        }

        public Brush MenuBorderBrush
        {
            get { return GetSolidBrush(ThemeObjectID.MenuBorderBrush, MenuBorderColor); }
        }

        // Работа с цветом
        public static Color MakeColorDarker(Color color, int delta, bool affectAlpha, bool ifPossible)
        {
            // Darkens by scaling each channel in proportion to its share of the brightest channel,
            // so that channel drops by exactly delta and channel ratios stay roughly the same.
            // Example (200,100,50), delta 20: max 200, giving 180, 100-10=90, 50-5=45.
            byte maxChannel = Math.Max(Math.Max(color.R, color.G), color.B);
            if (affectAlpha)
            {
                maxChannel = Math.Max(maxChannel, color.A);
            }

            // Too dark to lose delta: when ifPossible, lighten instead; false is passed so the
            // fallback cannot bounce back here.
            if (maxChannel < delta && ifPossible)
            {
                return MakeColorLighter(color, delta, affectAlpha, false);
            }

            int alpha = color.A - (affectAlpha ? (int)Math.Round((float)color.A / (float)maxChannel * delta) : 0);
            int red = color.R - (int)Math.Round((float)color.R / (float)maxChannel * delta);
            int green = color.G - (int)Math.Round((float)color.G / (float)maxChannel * delta);
            int blue = color.B - (int)Math.Round((float)color.B / (float)maxChannel * delta);

            // Clamps to 0 for the case where ifPossible is false and a channel goes negative.
            return Color.FromArgb(
                (byte)(alpha >= 0 ? alpha : 0),
                (byte)(red >= 0 ? red : 0),
                (byte)(green >= 0 ? green : 0),
                (byte)(blue >= 0 ? blue : 0));
        }

        public static Color MakeColorInverted(Color color, bool affectAlpha)
        {
            return Color.FromArgb(
                (byte)(affectAlpha ? 255 - color.A : color.A),
                (byte)(255 - color.R),
                (byte)(255 - color.G),
                (byte)(255 - color.B));
        }

        public static Color MakeColorLighter(Color color, int delta, bool affectAlpha, bool ifPossible)
        {
            // Lightens by giving each channel a share of delta proportional to its headroom to
            // 255, so the darkest channel rises by exactly delta. Example (50,100,200), delta 20:
            // range 205, giving 70, 100+15=115, 200+5=205.
            byte minChannel = Math.Min(Math.Min(color.R, color.G), color.B);
            if (affectAlpha)
            {
                minChannel = Math.Min(minChannel, color.A);
            }

            int range = 255 - minChannel;
            // Too little headroom: when ifPossible, darken instead, passing false to stop the
            // recursion.
            if (range < delta && ifPossible)
            {
                return MakeColorDarker(color, delta, affectAlpha, false);
            }

            int alpha = color.A + (affectAlpha ? (int)Math.Round((float)(255 - color.A) / (float)range * delta) : 0);
            int red = color.R + (int)Math.Round((float)(255 - color.R) / (float)range * delta);
            int green = color.G + (int)Math.Round((float)(255 - color.G) / (float)range * delta);
            int blue = color.B + (int)Math.Round((float)(255 - color.B) / (float)range * delta);

            return Color.FromArgb(
                (byte)(alpha <= 255 ? alpha : 255),
                (byte)(red <= 255 ? red : 255),
                (byte)(green <= 255 ? green : 255),
                (byte)(blue <= 255 ? blue : 255));
        }

        private Brush GetSolidBrush(ThemeObjectID objectId, Color brushColor)
        {
            int index = (int)objectId;
            object cached = _resourceCache[index];
            // The type check keeps a slot holding something other than a Brush from being returned
            // as one; such a slot is overwritten below.
            if (cached != null && cached is Brush)
            {
                return (Brush)cached;
            }

            SolidColorBrush brush = new SolidColorBrush(brushColor);
            // A frozen brush is immutable in WPF and can be shared across bindings and threads.
            brush.Freeze();
            _resourceCache[index] = brush;
            return brush;
        }

        private Color GetColor(ThemeObjectID objectId, McTheme.ThemeElement element, Color defaultColor)
        {
            // ID 0 never touches the cache and always yields the fallback.
            if ((int)objectId == 0)
            {
                return defaultColor;
            }

            int index = (int)objectId;
            object cached = _resourceCache[index];
            if (cached != null && cached is Color)
            {
                return (Color)cached;
            }

            // The fallback is cached too, so while the theme is unavailable the system colors are
            // kept until the next theme change.
            Color result = defaultColor;
            McTheme theme = GetMcTheme();
            if (theme != null && theme.IsValid)
            {
                System.Drawing.Color themeColor = theme.GetColor(element);
                // Converts the theme's System.Drawing.Color to a WPF Color channel by channel,
                // alpha included.
                result = Color.FromArgb(themeColor.A, themeColor.R, themeColor.G, themeColor.B);
            }

            _resourceCache[index] = result;
            return result;
        }

        private McTheme GetMcTheme()
        {
            // Fetched lazily and held until OnThemeChanged clears it.
            if (_theme == null)
            {
                _theme = McContext.GetTheme();
            }

            return _theme;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void OnThemeChanged()
        {
            // Drops the held theme and swaps in an empty cache, so the next getter reads fetch
            // fresh theme colors and rebuild brushes.
            _theme = null;
            _resourceCache = new object[37];

            McTheme theme = GetMcTheme();
            if (theme != null)
            {
                ThemeIsDark = theme.IsDark;
                ThemeIsAvailable = theme.IsValid;
            }
            else
            {
                ThemeIsDark = false;
                ThemeIsAvailable = false;
            }

            // Notifies each ID from 1 to 36 by its enum name; this refreshes bindings only where
            // the ThemeObjectID member name matches a property name of this class.
            for (int id = 1; id < 37; id++)
            {
                NotifyPropertyChanged(GetPropertyName((ThemeObjectID)id));
            }
        }

        private void GlobalEvents_CustomEvent(object sender, CustomEventEventArgs e)
        {
            if (e.Event == CustomEventEventArgs.CustomEventEnum.ThemeChanged)
            {
                OnThemeChanged();
            }
        }

        internal static string GetPropertyName(ThemeObjectID objectId)
        {
            // Returns the ThemeObjectID member name, which serves as the property name in change
            // notifications.
            return Enum.GetName(typeof(ThemeObjectID), objectId);
        }

        // Расчёт контрастности
        public static double _CalcLuminance(Color color)
        {
            // Relative luminance from linearised channels weighted 0.2126, 0.7152 and 0.0722;
            // white gives 1.0, black 0.
            return 0.2126 * _CalcColorChannel(color.R)
                 + 0.7152 * _CalcColorChannel(color.G)
                 + 0.0722 * _CalcColorChannel(color.B);
        }

        public static double _CalcColorChannel(byte channelValue)
        {
            // Scales the channel to 0..1; small values are linear, others use the power curve.
            // Example 128: (0.502+0.055)/1.055=0.528, raised to 2.4, about 0.216.
            double value = channelValue / 255d;
            if (Util.FLE(value, 0.03928))
            {
                return value / 12.92;
            }

            return Math.Pow((value + 0.055) / 1.055, 2.4);
        }

        public static double _CalcContrastRatio(double colorLuminance_01, double colorLuminance_02)
        {
            // Puts the lighter luminance on top, so the ratio is at least 1 whatever the argument
            // order and at most 21, for white against black.
            if (Util.FGT(colorLuminance_01, colorLuminance_02))
            {
                return (colorLuminance_01 + 0.05) / (colorLuminance_02 + 0.05);
            }

            return (colorLuminance_02 + 0.05) / (colorLuminance_01 + 0.05);
        }
    }
}
