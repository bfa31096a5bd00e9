using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Wpf.ManagedNativeBridge;
using Pelvira.Wpf.MarkupExtensions;
using Pelvira.Wpf.ViewModels.Utility;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace Pelvira.Wpf.Media
{
    /// <summary>
    /// Provides the methods that returns theme resources and helps to create/modify theme.
    /// </summary>
    public sealed class ThemeProvider : INotifyPropertyChanged
    {
        /// <summary>
        /// The single shared instance, created by the static constructor and reached through
        /// Current.
        /// </summary>
        private static ThemeProvider _provider;
        /// <summary>
        /// One slot per ThemeObjectID value, holding a boxed Color for colour IDs and a frozen
        /// Brush for brush IDs. The size 37 must match the IDs that GetColor, GetSolidBrush and the
        /// loop in OnThemeChanged index with.
        /// </summary>
        private Object[] _resourceCache = new object[37];
        private McTheme _theme;
        private bool _themeIsDark;
        private bool _themeIsAvailable;

        static ThemeProvider()
        {
            _provider = new ThemeProvider();
        }

        private ThemeProvider()
        {
            // The handler stays attached for the life of the singleton. It is the only path that
            // resets the cache and flags after startup.
            GlobalEvents.CustomEvent += new EventHandler<CustomEventEventArgs>(GlobalEvents_CustomEvent);

            // If no theme is returned here, both flags keep their default of false and every
            // colour getter falls back to its system colour.
            McTheme currentTheme = GetMcTheme();
            if (currentTheme != null)
            {
                ThemeIsDark = currentTheme.IsDark;
                ThemeIsAvailable = currentTheme.IsValid;
            }
        }

        /// <summary>
        /// Gets current instance of ThemeProvider class.
        /// </summary>
        public static ThemeProvider Current
        {
            get { return ThemeProvider._provider; }
        }

        /// <summary>
        /// Determines whether the current theme is dark.
        /// </summary>
        public bool ThemeIsDark
        {
            get { return this._themeIsDark; }

            private set
            {
                // PropertyChanged is raised only on a real change, so repeated theme events with
                // the same darkness notify nothing.
                if (this._themeIsDark != value)
                {
                    this._themeIsDark = value;
                    this.NotifyPropertyChanged("ThemeIsDark");
                }
            }
        }

        /// <summary>
        /// Determines whether MC theme is available for using.
        /// </summary>
        public bool ThemeIsAvailable
        {
            get { return this._themeIsAvailable; }

            private set
            {
                if (this._themeIsAvailable != value)
                {
                    this._themeIsAvailable = value;
                    this.NotifyPropertyChanged("ThemeIsAvailable");
                }
            }
        }


        /// <summary>
        /// Gets color of text in active controls like forms etc, but not the edit controls.
        /// </summary>
        public System.Windows.Media.Color ControlActiveTextColor
        {
            get { return GetColor(ThemeObjectID.ControlActiveTextColor, McTheme.ThemeElement.ControlActiveText, SystemColors.ControlTextColor); }
        }

        /// <summary>
        /// Gets color of background in active controls like forms etc, but not the edit controls.
        /// </summary>
        public System.Windows.Media.Color ControlBackgroundColor
        {
            get { return GetColor(ThemeObjectID.ControlBackgroundColor, McTheme.ThemeElement.ControlBackground, SystemColors.ControlColor); }
        }

        /// <summary>
        /// Gets color of text in inactive controls like forms etc, but not the edit controls.
        /// </summary>
        public System.Windows.Media.Color ControlInactiveTextColor
        {
            get { return GetColor(ThemeObjectID.ControlInactiveTextColor, McTheme.ThemeElement.ControlInactiveText, SystemColors.GrayTextColor); }
        }

        /// <summary>
        /// Gets color of text in controls like static labels, etc, but not the edit boxes.
        /// </summary>
        public System.Windows.Media.Color ControlTextColor
        {
            get { return GetColor(ThemeObjectID.ControlTextColor, McTheme.ThemeElement.ControlText, SystemColors.ControlTextColor); }
        }

        /// <summary>
        /// Gets color of text which should be the most constrasting with color of background in form/control in period of active/inactive state, but not in the edit controls.
        /// </summary>
        public System.Windows.Media.Color ControlContrastTextColor
        {
            get
            {
                // Picks whichever of the active-form text and static text contrasts more with the
                // form background. A tie goes to ControlTextColor.
                return ThemeProvider.GetContrastColor(ControlBackgroundColor, ControlActiveTextColor, ControlTextColor);
            }
        }


        /// <summary>
        /// Gets background color of edit control in active state.
        /// </summary>
        public System.Windows.Media.Color EditActiveBackgroundColor
        {
            get { return GetColor(ThemeObjectID.EditActiveBackgroundColor, McTheme.ThemeElement.EditActiveBackground, SystemColors.WindowColor); }
        }

        /// <summary>
        /// Gets text color of edit control in active state.
        /// </summary>
        public System.Windows.Media.Color EditActiveTextColor
        {
            get { return GetColor(ThemeObjectID.EditActiveTextColor, McTheme.ThemeElement.EditActiveText, SystemColors.WindowTextColor); }
        }

        /// <summary>
        /// Gets background color of edit control in inactive state.
        /// </summary>
        public System.Windows.Media.Color EditInactiveBackgroundColor
        {
            get { return GetColor(ThemeObjectID.EditInactiveBackgroundColor, McTheme.ThemeElement.EditInactiveBackground, SystemColors.WindowColor); }
        }

        /// <summary>
        /// Gets text color of edit control in inactive state.
        /// </summary>
        public System.Windows.Media.Color EditInactiveTextColor
        {
            get { return GetColor(ThemeObjectID.EditInactiveTextColor, McTheme.ThemeElement.EditInactiveText, SystemColors.GrayTextColor); }
        }

        /// <summary>
        /// Gets background color of selected item in control.
        /// </summary>
        public System.Windows.Media.Color SelectedItemBackgroundColor
        {
            // Selected-item colours always come from the system, so they ignore the theme and are
            // not cached.
            get { return SystemColors.ActiveCaptionColor; }
        }

        /// <summary>
        /// Gets text color of selected item in control.
        /// </summary>
        public System.Windows.Media.Color SelectedItemTextColor
        {
            get { return SystemColors.ActiveCaptionTextColor; }
        }

        /// <summary>
        /// Получает цвет ячейки с курсором ввода в таблице.
        /// </summary>
        public System.Windows.Media.Color ActiveCellFrameColor
        {
            get { return GetColor(ThemeObjectID.ActiveCellFrameColor, McTheme.ThemeElement.ActiveCellFrame, SystemColors.WindowFrameColor); }
        }


        /// <summary>
        /// Gets background color of menu.
        /// </summary>
        public System.Windows.Media.Color MenuColor
        {
            get { return ControlBackgroundColor; }
        }

        /// <summary>
        /// Gets foreground color of menu.
        /// </summary>
        public System.Windows.Media.Color MenuTextColor
        {
            get { return ControlContrastTextColor; }
        }

        /// <summary>
        /// Gets inactive color of menu.
        /// </summary>
        public System.Windows.Media.Color MenuInactiveTextColor
        {
            get { return ControlInactiveTextColor; }
        }

        /// <summary>
        /// Gets highlighted color of menu.
        /// </summary>
        public System.Windows.Media.Color MenuHighlightColor
        {
            get
            {
                // A dark menu is lightened and a light one darkened by 16. With ifPossible set, a
                // colour with no room left in that direction is shifted the other way instead.
                if (this.ThemeIsDark)
                {
                    return ThemeProvider.MakeColorLighter(this.MenuColor, 16, false, true);
                }
                else
                {
                    return ThemeProvider.MakeColorDarker(this.MenuColor, 16, false, true);
                }
            }
        }

        /// <summary>
        /// Gets highlighted foreground color of menu.
        /// </summary>
        public System.Windows.Media.Color MenuHighlightTextColor
        {
            get { return this.MenuTextColor; }
        }

        /// <summary>
        /// Gets border color of menu.
        /// </summary>
        public System.Windows.Media.Color MenuBorderColor
        {
            get
            {
                if (this.ThemeIsDark)
                {
                    // Same rule as the highlight with a larger step of 64, so the border stands
                    // out more than the hover colour.
                    return ThemeProvider.MakeColorLighter(this.MenuColor, 64, false, true);
                }
                else
                {
                    return ThemeProvider.MakeColorDarker(this.MenuColor, 64, false, true);
                }
            }
        }



        /// <summary>
        /// Gets text brush of active controls like forms etc, but not the edit controls.
        /// </summary>
        public System.Windows.Media.Brush ControlActiveTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.ControlActiveTextBrush, this.ControlActiveTextColor); }
        }

        /// <summary>
        /// Gets text background of active controls like forms etc, but not the edit controls.
        /// </summary>
        public System.Windows.Media.Brush ControlBackgroundBrush
        {
            get { return GetSolidBrush(ThemeObjectID.ControlBackgroundBrush, this.ControlBackgroundColor); }
        }

        /// <summary>
        /// Gets text background of inactive controls like forms etc, but not the edit controls.
        /// </summary>
        public System.Windows.Media.Brush ControlInactiveTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.ControlInactiveTextBrush, this.ControlInactiveTextColor); }
        }

        /// <summary>
        /// Gets text background of controls like static labels, etc, but not the edit boxes.
        /// </summary>
        public System.Windows.Media.Brush ControlTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.ControlTextBrush, this.ControlTextColor); }
        }

        /// <summary>
        /// Gets text background which should be the most constrasting with color of background in form/control in period of active/inactive state, but not in the edit controls.
        /// </summary>
        public System.Windows.Media.Brush ControlContrastTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.ControlContrastTextBrush, this.ControlContrastTextColor); }
        }


        /// <summary>
        /// Gets background brush of edit control in active state.
        /// </summary>
        public System.Windows.Media.Brush EditActiveBackgroundBrush
        {
            get { return GetSolidBrush(ThemeObjectID.EditActiveBackgroundBrush, this.EditActiveBackgroundColor); }
        }

        /// <summary>
        /// Gets text brush of edit control in active state.
        /// </summary>
        public System.Windows.Media.Brush EditActiveTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.EditActiveTextBrush, this.EditActiveTextColor); }
        }

        /// <summary>
        /// Gets background brush of edit control in inactive state.
        /// </summary>
        public System.Windows.Media.Brush EditInactiveBackgroundBrush
        {
            get { return GetSolidBrush(ThemeObjectID.EditInactiveBackgroundBrush, this.EditInactiveBackgroundColor); }
        }

        /// <summary>
        /// Gets text brush of edit control in inactive state.
        /// </summary>
        public System.Windows.Media.Brush EditInactiveTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.EditInactiveTextBrush, this.EditInactiveTextColor); }
        }

        /// <summary>
        /// Gets background brush of selected item in control.
        /// </summary>
        public System.Windows.Media.Brush SelectedItemBackgroundBrush
        {
            get { return GetSolidBrush(ThemeObjectID.SelectedItemBackgroundBrush, this.SelectedItemBackgroundColor); }
        }

        /// <summary>
        /// Gets text brush of selected item in control.
        /// </summary>
        public System.Windows.Media.Brush SelectedItemTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.SelectedItemTextBrush, this.SelectedItemTextColor); }
        }

        /// <summary>
        /// Получает кисть ячейки с курсором ввода в таблице.
        /// </summary>
        public System.Windows.Media.Brush ActiveCellFrameBrush
        {
            get { return GetSolidBrush(ThemeObjectID.ActiveCellFrameBrush, ActiveCellFrameColor); }
        }


        /// <summary>
        /// Gets background brush of menu.
        /// </summary>
        public System.Windows.Media.Brush MenuBrush
        {
            get { return GetSolidBrush(ThemeObjectID.MenuBrush, this.MenuColor); }
        }

        /// <summary>
        /// Gets foreground brush of menu.
        /// </summary>
        public System.Windows.Media.Brush MenuTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.MenuTextBrush, this.MenuTextColor); }
        }

        /// <summary>
        /// Gets inactive brush of menu.
        /// </summary>
        public System.Windows.Media.Brush MenuInactiveTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.MenuInactiveTextBrush, this.MenuInactiveTextColor); }
        }

        /// <summary>
        /// Gets highlighted brush of menu.
        /// </summary>
        public System.Windows.Media.Brush MenuHighlightBrush
        {
            get { return GetSolidBrush(ThemeObjectID.MenuHighlightBrush, this.MenuHighlightColor); }
        }

        /// <summary>
        /// Gets highlighted foreground brush of menu.
        /// </summary>
        public System.Windows.Media.Brush MenuHighlightTextBrush
        {
            get { return GetSolidBrush(ThemeObjectID.MenuHighlightTextBrush, this.MenuHighlightTextColor); }
        }

        /// <summary>
        /// Gets background border brush of menu.
        /// </summary>
        public System.Windows.Media.Brush MenuBorderBrush
        {
            get { return GetSolidBrush(ThemeObjectID.MenuBorderBrush, this.MenuBorderColor); }
        }


        /// <summary>
        /// Changes brightness of color making color more darker.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="delta">Delta of mutation.</param>
        /// <param name="affectAlpha">If true, then alpha color component would be affected</param>
        /// <param name="ifPossible">If true, then method tries to make color lighter if maximum brightness of color is less than delta</param>
        /// <returns>Returns mutated color.</returns>
        public static System.Windows.Media.Color MakeColorDarker(System.Windows.Media.Color color, int delta, bool affectAlpha, bool ifPossible)
        {
            // The brightest channel sets the scale. Each channel drops in proportion to its share
            // of it, so the brightest falls by exactly delta and the channel ratios stay close.
            // For example, (200,100,50) with delta 16 gives (184,92,46).
            Byte maxBrightness = Math.Max(Math.Max(color.R, color.G), color.B);
            if (affectAlpha)
                maxBrightness = Math.Max(maxBrightness, color.A);

            // The fallback call passes ifPossible false, so the two methods never call each other
            // back and forth.
            if (maxBrightness < delta & ifPossible)
                return MakeColorLighter(color, delta, affectAlpha, false);

            int alpha = color.A - (affectAlpha ? (int)Math.Round(((float)color.A / (float)maxBrightness * delta)) : 0);
            int red = color.R - (int)Math.Round(((float)color.R / (float)maxBrightness * delta));
            int green = color.G - (int)Math.Round(((float)color.G / (float)maxBrightness * delta));
            int blue = color.B - (int)Math.Round(((float)color.B / (float)maxBrightness * delta));
            // Rounding can push a channel below zero, so each one is clamped to 0.
            return System.Windows.Media.Color.FromArgb(alpha >= 0 ? (Byte)alpha : (Byte)0,
                                                       red >= 0 ? (Byte)red : (Byte)0,
                                                       green >= 0 ? (Byte)green : (Byte)0,
                                                       blue >= 0 ? (Byte)blue : (Byte)0);
        }

        /// <summary>
        /// Makes inverted color.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="affectAlpha">If true, then alpha color component would be affected</param>
        /// <returns></returns>
        public static System.Windows.Media.Color MakeColorInverted(System.Windows.Media.Color color, bool affectAlpha)
        {
            // Each channel becomes 255 minus itself, so (10,200,255) becomes (245,55,0). Alpha is
            // kept unless affectAlpha is set.
            return System.Windows.Media.Color.FromArgb(affectAlpha ? (Byte)(0xFF - color.A) : color.A,
                                                       (Byte)(0xFF - color.R),
                                                       (Byte)(0xFF - color.G),
                                                       (Byte)(0xFF - color.B));
        }

        /// <summary>
        /// Changes brightness of color making color more lighter.
        /// </summary>
        /// <param name="color">The color.</param>
        /// <param name="delta">Delta of mutation.</param>
        /// <param name="affectAlpha">If true, then alpha color component would be affected</param>
        /// <param name="ifPossible">If true, then method tries to make color darker if minimum brightness of color is more than (255 - delta)</param>
        /// <returns>Returns mutated color.</returns>
        public static System.Windows.Media.Color MakeColorLighter(System.Windows.Media.Color color, int delta, bool affectAlpha, bool ifPossible)
        {
            // The darkest channel sets the scale here. Alpha counts only when affectAlpha is set.
            Byte minBrightness = Math.Min(Math.Min(color.R, color.G), color.B);
            if (affectAlpha)
                minBrightness = Math.Min(minBrightness, color.A);

            // This is the headroom of the darkest channel. Each channel moves toward 255 by its
            // own headroom divided by this, times delta.
            int maxPossibleMutation = 255 - minBrightness;

            if (maxPossibleMutation < delta & ifPossible)
                return MakeColorDarker(color, delta, affectAlpha, false);

            // For example, (40,100,240) with delta 16 has headroom 215, giving (56,112,241). The
            // darkest channel rises by exactly delta.
            int alpha = color.A + (affectAlpha ? (int)Math.Round(((float)(255 - color.A) / (float)maxPossibleMutation * delta)) : 0);
            int red = color.R + (int)Math.Round((float)(255 - color.R) / (float)maxPossibleMutation * delta);
            int green = color.G + (int)Math.Round((float)(255 - color.G) / (float)maxPossibleMutation * delta);
            int blue = color.B + (int)Math.Round((float)(255 - color.B) / (float)maxPossibleMutation * delta);
            return System.Windows.Media.Color.FromArgb(alpha <= 255 ? (Byte)alpha : (Byte)255,
                                                       red <= 255 ? (Byte)red : (Byte)255,
                                                       green <= 255 ? (Byte)green : (Byte)255,
                                                       blue <= 255 ? (Byte)blue : (Byte)255);
        }

        #region private members

        /// <summary>
        /// Brushes are built once per ID and reused until the next theme change, so every caller
        /// shares the same instance.
        /// </summary>
        private System.Windows.Media.Brush GetSolidBrush(ThemeObjectID objectId, System.Windows.Media.Color brushColor)
        {
            int index = (int)objectId;
            object resource = this._resourceCache[index];
            if (resource != null && resource is System.Windows.Media.Brush)
                return (System.Windows.Media.Brush)resource;

            System.Windows.Media.SolidColorBrush newBrush = new System.Windows.Media.SolidColorBrush(brushColor);
            // A frozen brush cannot be modified, so the shared cached instance cannot be changed
            // by one consumer, and it can be used from any thread.
            newBrush.Freeze();
            this._resourceCache[index] = newBrush;
            return newBrush;
        }

        /// <summary>
        /// Returns the cached colour for the ID if there is one. Otherwise it reads the theme
        /// element, or uses defaultColor when the theme is missing or invalid.
        /// </summary>
        private System.Windows.Media.Color GetColor(ThemeObjectID objectId, McTheme.ThemeElement element, System.Windows.Media.Color defaultColor)
        {
            // None has no cache slot, so it always returns the default uncached.
            if (objectId == ThemeObjectID.Undefined)
                return defaultColor;

            int index = (int)objectId;
            object resource = this._resourceCache[index];
            if (resource != null && resource is System.Windows.Media.Color)
                return (System.Windows.Media.Color)resource;

            System.Windows.Media.Color color = defaultColor;
            McTheme theme = GetMcTheme();
            if (theme != null && theme.IsValid)
            {
                System.Drawing.Color dcolor = theme.GetColor(element);
                // The alpha of the theme colour is carried over along with R, G and B.
                color = System.Windows.Media.Color.FromArgb(dcolor.A, dcolor.R, dcolor.G, dcolor.B);
            }

            // The system fallback is cached too. It stays in use until a theme-change event clears
            // the cache, even if a theme becomes available meanwhile.
            this._resourceCache[index] = color;
            return color;
        }

        private McTheme GetMcTheme()
        {
            // A null result is not remembered, so the host is asked again on the next call.
            if (this._theme == null)
                this._theme = McContext.GetTheme();
            return this._theme;
        }

        private void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The order matters. The theme and cache are cleared first, so handlers notified below
        /// read new values rather than stale ones.
        /// </summary>
        private void OnThemeChanged()
        {
            this._theme = null;
            // A fresh array rather than clearing in place. Brushes already handed out keep their
            // old colours, and new requests build new ones.
            this._resourceCache = new object[37];

            McTheme theme = this.GetMcTheme();
            if (theme != null)
            {
                this.ThemeIsDark = theme.IsDark;
                this.ThemeIsAvailable = theme.IsValid;
            }
            else
            {
                this.ThemeIsDark = false;
                this.ThemeIsAvailable = false;
            }

            // Notifies every property whose name matches a ThemeObjectID member, starting after
            // None. Enum names must equal the property names exactly for bindings to refresh.
            for (int i = (int)ThemeObjectID.Undefined + 1; i < 37; i++)
                this.NotifyPropertyChanged(GetPropertyName((ThemeObjectID)i));
        }

        #endregion

        #region Event handlers

        private void GlobalEvents_CustomEvent(object sender, CustomEventEventArgs e)
        {
            if (e.Event == CustomEventEventArgs.CustomEventEnum.ThemeChanged)
                this.OnThemeChanged();
        }
        #endregion

        #region public members

        /// <summary>
        /// Relies on ThemeObjectID member names being identical to the public property names.
        /// </summary>
        internal static string GetPropertyName(ThemeObjectID objectId)
        {
            return Enum.GetName(typeof(ThemeObjectID), objectId);
        }

        /// <summary>
        /// Determines more constrasting color between two colors relative to background color by using the method of color luminance.
        /// </summary>
        /// <param name="backgroundColor">Background color, relative to which it is necessary to determine contrasting color</param>
        /// <param name="color1">First color that is persuaded in being more constrasting</param>
        /// <param name="color2">Second color that is persuaded in being more constrasting</param>
        /// <returns>Returns the color that is considered more constrasting; if both are equal, returns the color2.</returns>
        public static System.Windows.Media.Color GetContrastColor(System.Windows.Media.Color backgroundColor, System.Windows.Media.Color color1, System.Windows.Media.Color color2)
        {
            // Uses sRGB relative luminance, which runs from 0 for black to 1 for white.
            double luminanceBackgroundColor = _CalcLuminance(backgroundColor);
            double luminanceColor1 = _CalcLuminance(color1);
            double luminanceColor2 = _CalcLuminance(color2);

            double ratio1 = _CalcContrastRatio(luminanceColor1, luminanceBackgroundColor);
            double ratio2 = _CalcContrastRatio(luminanceColor2, luminanceBackgroundColor);

            // color1 wins only when its ratio is strictly greater under Util.FGT. Otherwise color2
            // is returned.
            if (Util.FGT(ratio1, ratio2))
                return color1;

            return color2;
        }

        /// <summary>
        /// Private part of GetContrastColor method
        /// </summary>
        public static double _CalcLuminance(System.Windows.Media.Color color)
        {
            // Weighted sum of the linearised channels. The weights add up to 1, so white gives
            // 1.0.
            return (0.2126 * _CalcColorChannel(color.R)) +
                   (0.7152 * _CalcColorChannel(color.G)) +
                   (0.0722 * _CalcColorChannel(color.B));
        }

        /// <summary>
        /// Private part of GetContrastColor method
        /// </summary>
        public static double _CalcColorChannel(byte channelValue)
        {
            // Removes the sRGB gamma. Values up to 0.03928 lie on the linear segment, and larger
            // ones use the power curve. For example, 128 gives about 0.216.
            double colorChannelValue_01 = channelValue / 255.0;
            if (Util.FLE(colorChannelValue_01, 0.03928))
                return colorChannelValue_01 / 12.92;

            return Math.Pow((colorChannelValue_01 + 0.055) / 1.055, 2.4);
        }

        /// <summary>
        /// Private part of GetContrastColor method
        /// </summary>
        public static double _CalcContrastRatio(double colorLuminance_01, double colorLuminance_02)
        {
            // Divides the larger luminance by the smaller after adding 0.05 to each, so argument
            // order does not matter. The result runs from 1 for equal colours to 21 for white
            // against black.
            if (Util.FGT(colorLuminance_01, colorLuminance_02))
                return (colorLuminance_01 + 0.05) / (colorLuminance_02 + 0.05);
            else
                return (colorLuminance_02 + 0.05) / (colorLuminance_01 + 0.05);
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
