/*
 * Supplies three shared, lazily created sets of WPF brushes for data binding. One set follows the
 * current platform theme and is rebuilt whenever a theme-change event arrives; the other two hold
 * a fixed light palette and a fixed dark palette. The platform set reads its background and text
 * brushes from ThemeProvider.Current and derives every other brush in UpdateBrushes. It does this
 * with CalculateBrush, which blends the background toward the text colour, or toward the
 * selected-item colour, by a fixed ratio. The fixed palettes fill in only the background, the text
 * and the three background shades, so their other brushes stay null. IsItLightTheme comes from
 * comparing how strongly white and black each contrast with the platform background.
 */
namespace Pelvira.Wpf.McOneUI {
    using Pelvira.AplicationServices;
    using Pelvira.Wpf.Media;
    using Pelvira.Wpf.ViewModels;
    using System;
    using System.Windows.Media;

    /// <summary>
    /// Each brush property has a private setter and raises change notification through
    /// ViewModelBase only when the new value differs from the stored one. Because every rebuild
    /// creates new brush objects, each rebuild notifies every binding that receives a new brush.
    /// </summary>
    public class McOneUIThemeViewModel : ViewModelBase {

        /// <summary>
        /// Chooses which palette the private constructor builds. Callers cannot pick a theme
        /// directly; they go through the three static instance properties.
        /// </summary>
        enum eTheme {
            ePlatform,
            eLight,
            eDark
        };

        #region Fields

        /// <summary>
        /// Holds one cached instance per theme. Each is created on the first read of its static
        /// property and is then returned on every later read.
        /// </summary>
        private static McOneUIThemeViewModel m_PlatformThemeInstance;
        private static McOneUIThemeViewModel m_LightThemeInstance;
        private static McOneUIThemeViewModel m_DarkThemeInstance;

        /// <summary>
        /// Starts as true, so an instance reports a light theme before any palette is applied.
        /// Because the setter fires only on a change, the light palette's assignment of true raises
        /// no notification.
        /// </summary>
        private bool m_bIsItLightTheme = true;

        /// <summary>
        /// In the platform and fixed palettes, the 96, 92 and 88 shades are the background moved
        /// 4%, 8% and 12% toward the text colour. With white over black text they come out as 245,
        /// 235 and 225 on each channel.
        /// </summary>
        private SolidColorBrush m_Background_Brush;
        private SolidColorBrush m_Background_96_Brush;
        private SolidColorBrush m_Background_92_Brush;
        private SolidColorBrush m_Background_88_Brush;

        /// <summary>
        /// Only Background_Brush and Text_Brush are read from the theme or set as fixed colours;
        /// the four text variants are blends of the two.
        /// </summary>
        private SolidColorBrush m_Text_Brush;
        private SolidColorBrush m_Text_Disabled_Brush;
        private SolidColorBrush m_Text_ReadOnly_Brush;
        private SolidColorBrush m_Text_Disabled_Light_Brush;
        private SolidColorBrush m_Text_ReadOnly_Light_Brush;

        private SolidColorBrush m_ControlBackground_ReadOnly_Brush;
        private SolidColorBrush m_ControlBackground_Disabled_Brush;

        private SolidColorBrush m_ClickControlBackground_Brush;
        private SolidColorBrush m_ClickControlBackground_MouseOver_Brush;
        private SolidColorBrush m_ClickControlBackground_Pressed_Brush;

        private SolidColorBrush m_ControlBorder_Brush;
        private SolidColorBrush m_ControlBorder_UnfocusedMouseOver_Brush;
        private SolidColorBrush m_ControlBorder_Focused_Brush;
        private SolidColorBrush m_ControlBorder_Disabled_Brush;

        private SolidColorBrush m_ItemBackground_UnselectedMouseOver_Brush;
        private SolidColorBrush m_ItemBackground_Selected_Brush;
        private SolidColorBrush m_ItemBackground_SelectedMouseOver_Brush;

        private SolidColorBrush m_PopupBackground_Brush;
        private SolidColorBrush m_PopupBorder_Brush;

        /// <summary>
        /// These are typed as Brush rather than SolidColorBrush, but UpdateBrushes assigns them
        /// only CalculateBrush results or Text_Brush itself.
        /// </summary>
        private Brush m_ScrollBarTrackBackground_Brush;
        private Brush m_ScrollBarFill_Brush;
        private Brush m_ScrollBarMouseOverFill_Brush;
        private Brush m_ScrollBarArrow_Brush;
        private Brush m_ScrollBarArrowMouseOver_Brush;

        private SolidColorBrush m_Separator_Brush;
        private SolidColorBrush m_Separator_Dark_Brush;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Only the platform instance subscribes to theme-change events; the dark instance uses the
        /// fixed dark palette, the light instance and any other value the fixed light palette.
        /// </summary>
        private McOneUIThemeViewModel(eTheme theme) {
            // Only the platform branch depends on ThemeProvider; the light and dark branches build
            // constant palettes once, and those palettes never change afterwards.
            switch (theme) {
            case eTheme.ePlatform: {
                // Subscribes before the first build, so any later PlatformThemeChanged event
                // reaches GlobalEvents_CustomEvent and rebuilds this instance's brushes in place.
                Pelvira.AplicationServices.GlobalEvents.CustomEvent += this.GlobalEvents_CustomEvent;

                // If ThemeProvider.Current is null at this point, UpdateBrushes falls back to the
                // light default palette.
                this.UpdateBrushes(ThemeProvider.Current);
                break;
            }

            case eTheme.eDark: {
                this.SetDefaultDarkTheme();
                break;
            }

            case eTheme.eLight:
            default: {
                this.SetDefaultLightTheme();
                break;
            }
            }
        }

        #endregion Constructors

        #region Properties

        public static McOneUIThemeViewModel PlatformThemeInstance {
            get {
                // Creation is lazy, so the platform instance subscribes to theme events only once
                // something first asks for it.
                if (m_PlatformThemeInstance == null) {
                    m_PlatformThemeInstance = new McOneUIThemeViewModel(eTheme.ePlatform);
                }

                return m_PlatformThemeInstance;
            }
        }

        public static McOneUIThemeViewModel LightThemeInstance {
            get {
                if (m_LightThemeInstance == null) {
                    m_LightThemeInstance = new McOneUIThemeViewModel(eTheme.eLight);
                }

                return m_LightThemeInstance;
            }
        }

        public static McOneUIThemeViewModel DarkThemeInstance {
            get {
                if (m_DarkThemeInstance == null) {
                    m_DarkThemeInstance = new McOneUIThemeViewModel(eTheme.eDark);
                }

                return m_DarkThemeInstance;
            }
        }

        /// <summary>
        /// Bindings can use this to switch assets for light or dark themes. The platform instance
        /// recomputes it on each rebuild; the light and dark instances set it once in their
        /// constructors.
        /// </summary>
        public bool IsItLightTheme {
            get { return this.m_bIsItLightTheme; }
            private set {
                if (value != this.m_bIsItLightTheme) {
                    this.m_bIsItLightTheme = value;
                    NotifyPropertyChanged(() => this.IsItLightTheme);
                }
            }
        }

        public SolidColorBrush Background_Brush {
            get { return this.m_Background_Brush; }
            private set {
                if (value != this.m_Background_Brush) {
                    this.m_Background_Brush = value;
                    NotifyPropertyChanged(() => this.Background_Brush);
                }
            }
        }

        public SolidColorBrush Background_96_Brush {
            get { return this.m_Background_96_Brush; }
            private set {
                if (value != this.m_Background_96_Brush) {
                    this.m_Background_96_Brush = value;
                    NotifyPropertyChanged(() => this.Background_96_Brush);
                }
            }
        }

        public SolidColorBrush Background_92_Brush {
            get { return this.m_Background_92_Brush; }
            private set {
                if (value != this.m_Background_92_Brush) {
                    this.m_Background_92_Brush = value;
                    NotifyPropertyChanged(() => this.Background_92_Brush);
                }
            }
        }

        public SolidColorBrush Background_88_Brush {
            get { return this.m_Background_88_Brush; }
            private set {
                if (value != this.m_Background_88_Brush) {
                    this.m_Background_88_Brush = value;
                    NotifyPropertyChanged(() => this.Background_88_Brush);
                }
            }
        }

        public SolidColorBrush Text_Brush {
            get { return this.m_Text_Brush; }
            private set {
                if (value != this.m_Text_Brush) {
                    this.m_Text_Brush = value;
                    NotifyPropertyChanged(() => this.Text_Brush);
                }
            }
        }

        public SolidColorBrush Text_Disabled_Brush {
            get { return this.m_Text_Disabled_Brush; }
            private set {
                if (value != this.m_Text_Disabled_Brush) {
                    this.m_Text_Disabled_Brush = value;
                    NotifyPropertyChanged(() => this.Text_Disabled_Brush);
                }
            }
        }

        public SolidColorBrush Text_ReadOnly_Brush {
            get { return this.m_Text_ReadOnly_Brush; }
            private set {
                if (value != this.m_Text_ReadOnly_Brush) {
                    this.m_Text_ReadOnly_Brush = value;
                    NotifyPropertyChanged(() => this.Text_ReadOnly_Brush);
                }
            }
        }

        public SolidColorBrush Text_Disabled_Light_Brush {
            get { return this.m_Text_Disabled_Light_Brush; }
            private set {
                if (value != this.m_Text_Disabled_Light_Brush) {
                    this.m_Text_Disabled_Light_Brush = value;
                    NotifyPropertyChanged(() => this.Text_Disabled_Light_Brush);
                }
            }
        }

        public SolidColorBrush Text_ReadOnly_Light_Brush {
            get { return this.m_Text_ReadOnly_Light_Brush; }
            private set {
                if (value != this.m_Text_ReadOnly_Light_Brush) {
                    this.m_Text_ReadOnly_Light_Brush = value;
                    NotifyPropertyChanged(() => this.Text_ReadOnly_Light_Brush);
                }
            }
        }

        public SolidColorBrush ControlBackground_ReadOnly_Brush {
            get { return this.m_ControlBackground_ReadOnly_Brush; }
            private set {
                if (value != this.m_ControlBackground_ReadOnly_Brush) {
                    this.m_ControlBackground_ReadOnly_Brush = value;
                    NotifyPropertyChanged(() => this.ControlBackground_ReadOnly_Brush);
                }
            }
        }

        public SolidColorBrush ControlBackground_Disabled_Brush {
            get { return this.m_ControlBackground_Disabled_Brush; }
            private set {
                if (value != this.m_ControlBackground_Disabled_Brush) {
                    this.m_ControlBackground_Disabled_Brush = value;
                    NotifyPropertyChanged(() => this.ControlBackground_Disabled_Brush);
                }
            }
        }

        public SolidColorBrush ClickControlBackground_Brush {
            get { return this.m_ClickControlBackground_Brush; }
            private set {
                if (value != this.m_ClickControlBackground_Brush) {
                    this.m_ClickControlBackground_Brush = value;
                    NotifyPropertyChanged(() => this.ClickControlBackground_Brush);
                }
            }
        }

        public SolidColorBrush ClickControlBackground_MouseOver_Brush {
            get { return this.m_ClickControlBackground_MouseOver_Brush; }
            private set {
                if (value != this.m_ClickControlBackground_MouseOver_Brush) {
                    this.m_ClickControlBackground_MouseOver_Brush = value;
                    NotifyPropertyChanged(() => this.ClickControlBackground_MouseOver_Brush);
                }
            }
        }

        public SolidColorBrush ClickControlBackground_Pressed_Brush {
            get { return this.m_ClickControlBackground_Pressed_Brush; }
            private set {
                if (value != this.m_ClickControlBackground_Pressed_Brush) {
                    this.m_ClickControlBackground_Pressed_Brush = value;
                    NotifyPropertyChanged(() => this.ClickControlBackground_Pressed_Brush);
                }
            }
        }

        public SolidColorBrush ControlBorder_Brush {
            get { return this.m_ControlBorder_Brush; }
            private set {
                if (value != this.m_ControlBorder_Brush) {
                    this.m_ControlBorder_Brush = value;
                    NotifyPropertyChanged(() => this.ControlBorder_Brush);
                }
            }
        }

        public SolidColorBrush ControlBorder_UnfocusedMouseOver_Brush {
            get { return this.m_ControlBorder_UnfocusedMouseOver_Brush; }
            private set {
                if (value != this.m_ControlBorder_UnfocusedMouseOver_Brush) {
                    this.m_ControlBorder_UnfocusedMouseOver_Brush = value;
                    NotifyPropertyChanged(() => this.ControlBorder_UnfocusedMouseOver_Brush);
                }
            }
        }

        public SolidColorBrush ControlBorder_Focused_Brush {
            get { return this.m_ControlBorder_Focused_Brush; }
            private set {
                if (value != this.m_ControlBorder_Focused_Brush) {
                    this.m_ControlBorder_Focused_Brush = value;
                    NotifyPropertyChanged(() => this.ControlBorder_Focused_Brush);
                }
            }
        }

        public SolidColorBrush ControlBorder_Disabled_Brush {
            get { return this.m_ControlBorder_Disabled_Brush; }
            private set {
                if (value != this.m_ControlBorder_Disabled_Brush) {
                    this.m_ControlBorder_Disabled_Brush = value;
                    NotifyPropertyChanged(() => this.ControlBorder_Disabled_Brush);
                }
            }
        }

        public SolidColorBrush ItemBackground_UnselectedMouseOver_Brush {
            get { return this.m_ItemBackground_UnselectedMouseOver_Brush; }
            private set {
                if (value != this.m_ItemBackground_UnselectedMouseOver_Brush) {
                    this.m_ItemBackground_UnselectedMouseOver_Brush = value;
                    NotifyPropertyChanged(() => this.ItemBackground_UnselectedMouseOver_Brush);
                }
            }
        }

        public SolidColorBrush ItemBackground_Selected_Brush {
            get { return this.m_ItemBackground_Selected_Brush; }
            private set {
                if (value != this.m_ItemBackground_Selected_Brush) {
                    this.m_ItemBackground_Selected_Brush = value;
                    NotifyPropertyChanged(() => this.ItemBackground_Selected_Brush);
                }
            }
        }

        public SolidColorBrush ItemBackground_SelectedMouseOver_Brush {
            get { return this.m_ItemBackground_SelectedMouseOver_Brush; }
            private set {
                if (value != this.m_ItemBackground_SelectedMouseOver_Brush) {
                    this.m_ItemBackground_SelectedMouseOver_Brush = value;
                    NotifyPropertyChanged(() => this.ItemBackground_SelectedMouseOver_Brush);
                }
            }
        }

        public SolidColorBrush PopupBackground_Brush {
            get { return this.m_PopupBackground_Brush; }
            private set {
                if (value != this.m_PopupBackground_Brush) {
                    this.m_PopupBackground_Brush = value;
                    NotifyPropertyChanged(() => this.PopupBackground_Brush);
                }
            }
        }

        public SolidColorBrush PopupBorder_Brush {
            get { return this.m_PopupBorder_Brush; }
            private set {
                if (value != this.m_PopupBorder_Brush) {
                    this.m_PopupBorder_Brush = value;
                    NotifyPropertyChanged(() => this.PopupBorder_Brush);
                }
            }
        }

        public Brush ScrollBarTrackBackground_Brush {
            get { return this.m_ScrollBarTrackBackground_Brush; }
            private set {
                if (value != this.m_ScrollBarTrackBackground_Brush) {
                    this.m_ScrollBarTrackBackground_Brush = value;
                    NotifyPropertyChanged(() => this.ScrollBarTrackBackground_Brush);
                }
            }
        }

        public Brush ScrollBarFill_Brush {
            get { return this.m_ScrollBarFill_Brush; }
            private set {
                if (value != this.m_ScrollBarFill_Brush) {
                    this.m_ScrollBarFill_Brush = value;
                    this.NotifyPropertyChanged(() => this.ScrollBarFill_Brush);
                }
            }
        }

        public Brush ScrollBarMouseOverFill_Brush {
            get { return this.m_ScrollBarMouseOverFill_Brush; }
            private set {
                if (value != this.m_ScrollBarMouseOverFill_Brush) {
                    this.m_ScrollBarMouseOverFill_Brush = value;
                    this.NotifyPropertyChanged(() => this.ScrollBarMouseOverFill_Brush);
                }
            }
        }

        public Brush ScrollBarArrow_Brush {
            get { return this.m_ScrollBarArrow_Brush; }
            private set {
                if (value != this.m_ScrollBarArrow_Brush) {
                    this.m_ScrollBarArrow_Brush = value;
                    this.NotifyPropertyChanged(() => this.ScrollBarArrow_Brush);
                }
            }
        }

        public Brush ScrollBarArrowMouseOver_Brush {
            get { return this.m_ScrollBarArrowMouseOver_Brush; }
            private set {
                if (value != this.m_ScrollBarArrowMouseOver_Brush) {
                    this.m_ScrollBarArrowMouseOver_Brush = value;
                    this.NotifyPropertyChanged(() => this.ScrollBarArrowMouseOver_Brush);
                }
            }
        }

        public SolidColorBrush Separator_Brush {
            get { return this.m_Separator_Brush; }
            private set {
                if (value != this.m_Separator_Brush) {
                    this.m_Separator_Brush = value;
                    this.NotifyPropertyChanged(() => this.Separator_Brush);
                }
            }
        }

        public SolidColorBrush Separator_Dark_Brush {
            get { return this.m_Separator_Dark_Brush; }
            private set {
                if (value != this.m_Separator_Dark_Brush) {
                    this.m_Separator_Dark_Brush = value;
                    this.NotifyPropertyChanged(() => this.Separator_Dark_Brush);
                }
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Ignores every custom event except PlatformThemeChanged, and then reads
        /// ThemeProvider.Current again rather than anything carried in the event arguments.
        /// </summary>
        private void GlobalEvents_CustomEvent(object sender, CustomEventEventArgs e) {
            if (CustomEventEventArgs.CustomEventEnum.PlatformThemeChanged == e.Event) {
                this.UpdateBrushes(ThemeProvider.Current);
            }
        }

        /// <summary>
        /// With a theme present, this updates IsItLightTheme and the two base brushes. It
        /// recomputes the derived brushes only if both base brushes are solid colours; otherwise
        /// the derived brushes keep whatever values they had from the previous build. A null theme
        /// resets to the light default instead.
        /// </summary>
        private void UpdateBrushes(ThemeProvider currTheme) {
            if (null == currTheme) {
                this.SetDefaultLightTheme();
                return;
            }

            // Calc_IsItLightTheme reads ThemeProvider.Current for the background colour rather
            // than the currTheme argument. The two agree here only because every caller passes
            // ThemeProvider.Current.
            this.IsItLightTheme = this.Calc_IsItLightTheme(currTheme);

            // The as casts yield null for gradient or other non-solid brushes. That null then
            // skips the whole derived block below.
            this.Background_Brush = currTheme.ControlBackgroundBrush as SolidColorBrush;
            this.Text_Brush = currTheme.ControlContrastTextBrush as SolidColorBrush;

            // The order matters: every blend below reads Background_Brush and Text_Brush, which
            // must already hold this rebuild's values.
            if ((null != this.Background_Brush) && (null != this.Text_Brush)) {
                // Higher ratios sit closer to the text colour. For example, white background,
                // black text and 0.55 give 255 − 140.25 = 114.75 per channel, which rounds up to
                // 115.
                this.Text_Disabled_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.55);
                this.Text_ReadOnly_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.65);
                this.Text_Disabled_Light_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.35);
                this.Text_ReadOnly_Light_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.40);

                this.Background_96_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.04);
                this.Background_92_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.08);
                this.Background_88_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.12);

                this.ControlBorder_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.4);
                // The focused border uses the theme's selected-item brush directly, without
                // blending. It is null if that brush is not a SolidColorBrush.
                this.ControlBorder_Focused_Brush = currTheme.SelectedItemBackgroundBrush as SolidColorBrush;
                this.ControlBorder_UnfocusedMouseOver_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.6);
                this.ControlBorder_Disabled_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.24);

                // The disabled and read-only control backgrounds use the same 0.24 ratio, so they
                // produce equal colours but separate brush objects.
                this.ControlBackground_Disabled_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.24);
                this.ControlBackground_ReadOnly_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.24);

                this.ClickControlBackground_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.16);
                this.ClickControlBackground_Pressed_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.20);
                this.ClickControlBackground_MouseOver_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.20);

                // Blends the background 65% toward the selected-item colour. If that brush is not
                // solid, CalculateBrush returns Background_Brush itself.
                this.ItemBackground_Selected_Brush = CalculateBrush(this.Background_Brush, currTheme.SelectedItemBackgroundBrush as SolidColorBrush, 0.65);
                this.ItemBackground_SelectedMouseOver_Brush = CalculateBrush(this.Text_Brush, this.ItemBackground_Selected_Brush, 0.85);
                this.ItemBackground_UnselectedMouseOver_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.25);

                this.PopupBackground_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.16);
                this.PopupBorder_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.40);

                this.ScrollBarTrackBackground_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.16);

                this.ScrollBarFill_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.24);
                this.ScrollBarMouseOverFill_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.40);

                this.ScrollBarArrow_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.80);
                // On mouse-over the arrow uses the exact text brush; the normal arrow stops 80% of
                // the way from background to text.
                this.ScrollBarArrowMouseOver_Brush = this.Text_Brush;

                this.Separator_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.20);
                this.Separator_Dark_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.30);
            }
        }

        /// <summary>
        /// Linear blend per channel, source + ratio × (target − source), rounded up and clamped to
        /// 0–255. A null source gives null, and a null target returns the source. The two Util
        /// checks at the ends of the range return one of the input brushes unchanged rather than a
        /// new frozen brush.
        /// </summary>
        private SolidColorBrush CalculateBrush(SolidColorBrush sourceBrush, SolidColorBrush targetBrush, double ratio) {
            if (null == sourceBrush) {
                return null;
            }

            if (null == targetBrush) {
                return sourceBrush;
            }

            if (Util.FLE(ratio, 0.0)) {
                return sourceBrush;
            }

            if (Util.FGE(ratio, 1.0)) {
                return targetBrush;
            }

            // Only red, green and blue are blended; the alpha of both inputs is ignored. Example
            // with ratio 0.25, source R 200 and target R 40: dRed = −160, so 200 − 40 = 160.
            Color sourceColor = sourceBrush.Color;
            Color targetColor = targetBrush.Color;

            double dRed = targetColor.R - sourceColor.R;
            // Math.Ceiling rounds each result up, so 244.8 becomes 245. The clamp keeps the cast
            // to byte inside its range.
            byte red = (byte)Math.Max(0.0, Math.Min(Math.Ceiling(sourceColor.R + (ratio * dRed)), 255.0));

            double dGreen = targetColor.G - sourceColor.G;
            byte green = (byte)Math.Max(0.0, Math.Min(Math.Ceiling(sourceColor.G + (ratio * dGreen)), 255.0));

            double dBlue = targetColor.B - sourceColor.B;
            byte blue = (byte)Math.Max(0.0, Math.Min(Math.Ceiling(sourceColor.B + (ratio * dBlue)), 255.0));

            // Color.FromRgb produces a fully opaque colour. Freezing makes the brush unmodifiable,
            // which lets it be shared across bindings and threads.
            SolidColorBrush retVal = new SolidColorBrush(Color.FromRgb(red, green, blue));
            if (retVal.CanFreeze) {
                retVal.Freeze();
            }

            return retVal;
        }

        /// <summary>
        /// Sets only IsItLightTheme, the two base brushes and the three background shades. Brushes
        /// from an earlier platform build are left as they were, and any exception while building
        /// is swallowed.
        /// </summary>
        private void SetDefaultLightTheme() {
            try {
                this.IsItLightTheme = true;

                // New brush objects are created on each call, so the setters always see a
                // different value and notify.
                this.Background_Brush = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffffff"));
                this.Text_Brush = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));

                if ((null != this.Background_Brush) && (null != this.Text_Brush)) {
                    this.Background_96_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.04);
                    this.Background_92_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.08);
                    this.Background_88_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.12);
                }
            } catch {
            }
        }

        /// <summary>
        /// The light default turned round: black background and white text, with the same three
        /// background shades.
        /// </summary>
        private void SetDefaultDarkTheme() {
            try {
                this.IsItLightTheme = false;

                this.Background_Brush = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000"));
                this.Text_Brush = new SolidColorBrush((Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffffff"));

                if ((null != this.Background_Brush) && (null != this.Text_Brush)) {
                    this.Background_96_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.04);
                    this.Background_92_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.08);
                    this.Background_88_Brush = CalculateBrush(this.Background_Brush, this.Text_Brush, 0.12);
                }
            } catch {
            }
        }

        /// <summary>
        /// Reports a light theme when black contrasts with the background at least as strongly as
        /// white does. A null theme is treated as light.
        /// </summary>
        private bool Calc_IsItLightTheme(ThemeProvider currTheme) {
            if (null == currTheme) {
                return true;
            }

            try {
                // Both reference colours come from ConvertFromString, so any failure there lands
                // in the catch below and yields true.
                Color whiteColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#ffffff");
                Color blackColor = (Color)System.Windows.Media.ColorConverter.ConvertFromString("#000000");
                Color backColor = Pelvira.Wpf.Media.ThemeProvider.Current.ControlBackgroundColor;

                // Luminance and contrast ratio are computed by ThemeProvider's own helpers; this
                // method only compares the two ratios they return.
                double whiteColorLuminance = ThemeProvider._CalcLuminance(whiteColor);
                double blackColorLuminance = ThemeProvider._CalcLuminance(blackColor);
                double backColorLuminance = ThemeProvider._CalcLuminance(backColor);

                double whiteBackColorRatio = ThemeProvider._CalcContrastRatio(whiteColorLuminance, backColorLuminance);
                double blackBackColorRatio = ThemeProvider._CalcContrastRatio(blackColorLuminance, backColorLuminance);

                // A dark background gives white the higher contrast, so the result is false. When
                // the two contrasts are equal the result is true.
                if (Util.FLT(blackBackColorRatio, whiteBackColorRatio)) {
                    return false;
                }

                return true;
            } catch {

            }

            // Reached only after an exception, and defaults the theme to light.
            return true;
        }
        #endregion Methods
    }
}
