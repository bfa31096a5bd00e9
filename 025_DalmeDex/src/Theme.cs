/*
 * Derives a palette of WPF brushes for the UI from the theme returned by McContext.GetTheme and
 * exposes it through one shared Theme instance. Most brushes are read from the theme's palette or
 * computed from one another by darkening, lightening or blending. They live in static fields whose
 * initializers must run in the order written, each reading only fields above it. UpdateThemeColors
 * re-reads the theme and reassigns every computed brush through its setter in the same dependency
 * order, raising PropertyChanged for each brush whose instance changes. When no theme is available
 * at type initialization, every computed brush is black.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Media;
using Pelvira.AplicationServices;
using Pelvira.ApplicationServices;

namespace DalmeDex
{
    /// <summary>
    /// Класс, предоставляющий темы для определения внешнего вида UI.
    /// </summary>
    public static class ThemeProvider
    {
        /// <summary>
        /// Тема.
        /// </summary>
        public static Theme Theme
        {
            // Returns the one Theme created at type initialization, so every caller binds to the
            // same instance and receives its change notifications.
            get { return m_theme; }
        }

        // Переменные.
        private static Theme m_theme = new Theme();
    }

    /// <summary>
    /// Класс, описывающий тему для определения внешнего вида UI.
    /// </summary>
    public class Theme : INotifyPropertyChanged
    {
        /// <summary>
        /// Raised only by the brush setters on this instance; because the brushes are static
        /// fields, a second Theme instance would share the values without getting these events.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // Поля
        private static SolidColorBrush m_defaultColor = System.Windows.Media.Brushes.Black;
        /// <summary>
        /// Read once at type initialization and replaced on each UpdateThemeColors; it has to
        /// precede the brush fields because every Get method tests it first, and IsDark reads it as
        /// well.
        /// </summary>
        private static McTheme m_mcTheme = McContext.GetTheme();
        /// <summary>
        /// Weight of the foreground color when blending for inactive elements: 0.5 gives an even
        /// mix of foreground and background.
        /// </summary>
        const double m_INACTIVE_ELEMENT_OPACITY = 0.5;

        /// <summary>
        /// System colors are captured once at type initialization; UpdateThemeColors does not
        /// refresh them.
        /// </summary>
        private static SolidColorBrush m_systemControlBrush = System.Windows.SystemColors.ControlBrush;
        private static SolidColorBrush m_systemActiveBorderBrush = System.Windows.SystemColors.ActiveBorderBrush;
        private static SolidColorBrush m_systemWindowTextBrush = System.Windows.SystemColors.WindowTextBrush;
        private static SolidColorBrush m_systemWindowInactiveTextBrush = System.Windows.SystemColors.GrayTextBrush;
        private static SolidColorBrush m_systemHighlightTextBrush = System.Windows.SystemColors.HighlightTextBrush;
        private static SolidColorBrush m_systemInactiveSelectionHighlightTextBrush = System.Windows.SystemColors.InactiveSelectionHighlightTextBrush;
        private static SolidColorBrush m_systemHighlightBrush = System.Windows.SystemColors.HighlightBrush;
        private static SolidColorBrush m_systemInactiveSelectionHighlightBrush = System.Windows.SystemColors.InactiveSelectionHighlightBrush;

        /// <summary>
        /// Static initializers run in textual order, and several Get methods read fields above
        /// them: grid lines from background, mouse-over and selection from grid lines, mouse-over
        /// border from mouse-over, inactive selection from selection, inverted text from text.
        /// Moving a line above the one it reads would hand its Get method a null field, and the
        /// type initializer would fail.
        /// </summary>
        private static SolidColorBrush m_backgroundBrush = GetBackgroundBrush();
        private static SolidColorBrush m_borderBrush = GetBorderBrush();
        private static SolidColorBrush m_borderBrushWithOpacityForInactiveElement = GetBorderBrushWithOpacityForInactiveElement();
        private static SolidColorBrush m_gridLinesBrush = GetGridLinesBrush();
        private static SolidColorBrush m_mouseOverBrush = GetMouseOverBrush();
        private static SolidColorBrush m_mouseOverBorderBrush = GetMouseOverBorderBrush();
        private static SolidColorBrush m_selectionBrush = GetSelectionBrush();
        private static SolidColorBrush m_inactiveSelectionBrush = GetInactiveSelectionBrush();
        private static SolidColorBrush m_selectionBrushWithOpacityForInactiveElement = GetSelectionBrushWithOpacityForInactiveElement();
        private static SolidColorBrush m_textBrush = GetTextBrush();
        private static SolidColorBrush m_textBrushWithOpacityForInactiveElement = GetTextBrushWithOpacityForInactiveElement();
        private static SolidColorBrush m_textBrushInverted = GetTextBrushInverted();
        private static SolidColorBrush m_inactiveTextBrush = GetInactiveTextBrush();

        // Свойства.
        public SolidColorBrush SystemControlBrush
        {
            // The system brushes have getters only, so no change notification is ever raised for
            // them.
            get { return m_systemControlBrush; }
        }

        public SolidColorBrush SystemActiveBorderBrush
        {
            get { return m_systemActiveBorderBrush; }
        }

        public SolidColorBrush SystemWindowTextBrush
        {
            get { return m_systemWindowTextBrush; }
        }

        public SolidColorBrush SystemWindowInactiveTextBrush
        {
            get { return m_systemWindowInactiveTextBrush; }
        }

        public SolidColorBrush SystemHighlightTextBrush
        {
            get { return m_systemHighlightTextBrush; }
        }

        public SolidColorBrush SystemInactiveSelectionHighlightTextBrush
        {
            get { return m_systemInactiveSelectionHighlightTextBrush; }
        }

        public SolidColorBrush SystemHighlightBrush
        {
            get { return m_systemHighlightBrush; }
        }

        public SolidColorBrush SystemInactiveSelectionHighlightBrush
        {
            get { return m_systemInactiveSelectionHighlightBrush; }
        }

        /// <summary>
        /// Фоновый цвет.
        /// </summary>
        public SolidColorBrush BackgroundBrush
        {
            get { return m_backgroundBrush; }

            set
            {
                // The comparison is by reference, and the Get methods build a new brush on each
                // call, so a recomputation raises PropertyChanged even when the color is the same.
                if(m_backgroundBrush != value)
                {
                    m_backgroundBrush = value;
                    // The lambda serves only to take the property name, here BackgroundBrush, for
                    // the event argument, so renaming the property keeps the event name in step.
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => BackgroundBrush, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Цвет границ.
        /// </summary>
        public SolidColorBrush BorderBrush
        {
            get { return m_borderBrush; }
            
            set
            { 
                if (m_borderBrush != value)
                {
                    m_borderBrush = value;
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => BorderBrush, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Цвет границ при неактивном состоянии элемента.
        /// </summary>
        public SolidColorBrush BorderBrushWithOpacityForInactiveElement
        {
            get { return m_borderBrushWithOpacityForInactiveElement; }

            set
            {
                if (m_borderBrushWithOpacityForInactiveElement != value)
                {
                    m_borderBrushWithOpacityForInactiveElement = value;
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => BorderBrushWithOpacityForInactiveElement, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Цвет линий сетки.
        /// </summary>
        public SolidColorBrush GridLinesBrush
        {
            get { return m_gridLinesBrush; }

            set
            {
                if (m_gridLinesBrush != value)
                {
                    m_gridLinesBrush = value;
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => GridLinesBrush, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Цвет при наведении.
        /// </summary>
        public SolidColorBrush MouseOverBrush
        {
            get { return m_mouseOverBrush; }

            set
            {
                if (m_mouseOverBrush != value)
                {
                    m_mouseOverBrush = value;
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => MouseOverBrush, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Цвет границ при наведении.
        /// </summary>
        public SolidColorBrush MouseOverBorderBrush
        {
            get { return m_mouseOverBorderBrush; }

            set
            {
                if (m_mouseOverBorderBrush != value)
                {
                    m_mouseOverBorderBrush = value;
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => MouseOverBorderBrush, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Цвет выделенной области.
        /// </summary>
        public SolidColorBrush SelectionBrush
        {
            get { return m_selectionBrush; }

            set
            {
                if (m_selectionBrush != value)
                {
                    m_selectionBrush = value;
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => SelectionBrush, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Цвет выделенной не в фокусе области.
        /// </summary>
        public SolidColorBrush InactiveSelectionBrush
        {
            get { return m_inactiveSelectionBrush; }

            set
            {
                if (m_inactiveSelectionBrush != value)
                {
                    m_inactiveSelectionBrush = value;
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => InactiveSelectionBrush, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Цвет выделенной при неактивном состоянии элемента области.
        /// </summary>
        public SolidColorBrush SelectionBrushWithOpacityForInactiveElement
        {
            get { return m_selectionBrushWithOpacityForInactiveElement; }

            set
            {
                if (m_selectionBrushWithOpacityForInactiveElement != value)
                {
                    m_selectionBrushWithOpacityForInactiveElement = value;
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => SelectionBrushWithOpacityForInactiveElement, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Цвет текста.
        /// </summary>
        public SolidColorBrush TextBrush
        {
            get { return m_textBrush; }

            set
            {
                if (m_textBrush != value)
                {
                    m_textBrush = value;
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => TextBrush, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Цвет текста при неактивном состоянии элемента.
        /// </summary>
        public SolidColorBrush TextBrushWithOpacityForInactiveElement
        {
            get { return m_textBrushWithOpacityForInactiveElement; }

            set
            {
                if (m_textBrushWithOpacityForInactiveElement != value)
                {
                    m_textBrushWithOpacityForInactiveElement = value;
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => TextBrushWithOpacityForInactiveElement, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Цвет инвертированного текста.
        /// </summary>
        public SolidColorBrush TextBrushInverted
        {
            get { return m_textBrushInverted; }

            set
            {
                if (m_textBrushInverted != value)
                {
                    m_textBrushInverted = value;
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => TextBrushInverted, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Цвет текста в неактивном состоянии.
        /// </summary>
        public SolidColorBrush InactiveTextBrush
        {
            get{return m_inactiveTextBrush;}

            set
            {
                if(m_inactiveTextBrush != value)
                {
                    m_inactiveTextBrush = value;
                    Utils.PropertyChangedNotify<SolidColorBrush>(this, () => InactiveTextBrush, PropertyChanged);
                }
            }
        }

        /// <summary>
        /// Является ли тема тёмной.
        /// </summary>
        public bool? IsDark()
        {
            // Null means no host theme is known, not that the theme is light, so callers must
            // handle all three values.
            bool? isDark = null;

            if (m_mcTheme != null)
                isDark = m_mcTheme.IsDark;

            return isDark;
        }

        /// <summary>
        /// Обновить цвета темы.
        /// </summary>
        public void UpdateThemeColors()
        {
            // The new theme is stored before any brush is rebuilt, because every Get method reads
            // m_mcTheme.
            m_mcTheme = McContext.GetTheme();

            // With no theme the method returns early and leaves all brushes as they were, while
            // m_mcTheme is now null, so IsDark returns null even though the colors still come from
            // the earlier theme.
            if (m_mcTheme == null)
                return;

            // The assignments keep the dependency order of the static fields. Grid lines read the
            // new background field, mouse-over and selection read the new grid lines, mouse-over
            // border the new mouse-over, inactive selection the new selection, and inverted text
            // the new text. Swapping two of these would derive a brush from a stale color.
            BackgroundBrush = GetBackgroundBrush();
            BorderBrush = GetBorderBrush();
            BorderBrushWithOpacityForInactiveElement = GetBorderBrushWithOpacityForInactiveElement();    
            GridLinesBrush = GetGridLinesBrush();
            InactiveTextBrush = GetInactiveTextBrush();
            MouseOverBrush = GetMouseOverBrush();
            MouseOverBorderBrush = GetMouseOverBorderBrush();
            SelectionBrush = GetSelectionBrush();
            InactiveSelectionBrush = GetInactiveSelectionBrush();
            // GetSelectionBrushWithOpacityForInactiveElement calls GetBackgroundBrush and
            // GetInactiveSelectionBrush afresh; the latter reads the selection field, so this line
            // must follow SelectionBrush.
            SelectionBrushWithOpacityForInactiveElement = GetSelectionBrushWithOpacityForInactiveElement();
            TextBrush = GetTextBrush();
            // Rebuilds the inactive selection blend and the text color through their Get methods
            // and blends them, rather than reading the fields set just above.
            TextBrushWithOpacityForInactiveElement = GetTextBrushWithOpacityForInactiveElement();
            TextBrushInverted = GetTextBrushInverted();
        }

        // Методы
        /// <summary>
        /// Получить фоновый цвет.
        /// </summary>
        private static SolidColorBrush GetBackgroundBrush()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            // The brush is frozen so it is immutable and can be shared by all bindings and across
            // threads; the other computed brushes are frozen the same way.
            SolidColorBrush solidColorBrush = new SolidColorBrush(ConvertColorTypeDrawingToMedia(m_mcTheme.GetColor(McTheme.ThemeElement.PALETTE_BACKGROUND)));
            solidColorBrush.Freeze();

            return solidColorBrush;
        }

        /// <summary>
        /// Получить цвет границ.
        /// </summary>
        private static SolidColorBrush GetBorderBrush()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            // With a theme present the border comes from the system active-border color rather
            // than the palette; the theme only decides between this and black.
            return System.Windows.SystemColors.ActiveBorderBrush;
        }

        /// <summary>
        /// Получить цвет границ при неактивном состоянии элемента.
        /// </summary>
        private static SolidColorBrush GetBorderBrushWithOpacityForInactiveElement()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            SolidColorBrush solidColorBrushBackground = GetBackgroundBrush();
            SolidColorBrush solidColorBrushBorder = GetBorderBrush();
            // Blends the border over the background at half weight; for example, a channel with
            // border 100 and background 240 gives 0.5 × 100 + 0.5 × 240 = 170.
            SolidColorBrush solidColorBrushInactive = ChangeSolidColorBrushOpacity(solidColorBrushBackground, solidColorBrushBorder, m_INACTIVE_ELEMENT_OPACITY);
            solidColorBrushInactive.Freeze();
            return solidColorBrushInactive;
        }

        /// <summary>
        /// Получить цвет линий сетки.
        /// </summary>
        private static SolidColorBrush GetGridLinesBrush()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            // Grid lines are the background darkened by 7 %, or by 17 % on a dark theme; for
            // example, a light background channel of 240 becomes 240 × 0.93 = 223.2, truncated to
            // 223.
            float increaseBrightness = -0.07f;
            if (m_mcTheme.IsDark)
                increaseBrightness = -0.17f;

            // Reads the m_backgroundBrush field rather than calling GetBackgroundBrush, so the
            // background must already be assigned, which the field order and UpdateThemeColors
            // both ensure.
            SolidColorBrush solidColorBrush = new SolidColorBrush(ConvertColorTypeDrawingToMedia(ChangeColorBrightness(ConvertColorTypeMediaToDrawing(m_backgroundBrush.Color), increaseBrightness)));
            solidColorBrush.Freeze();
            return solidColorBrush;
        }

        /// <summary>
        /// Получить цвет текста.
        /// </summary>
        private static SolidColorBrush GetTextBrush()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            McTheme.ThemeElement themeElement = McTheme.ThemeElement.PALETTE_TEXT;

            SolidColorBrush solidColorBrushBackground = GetBackgroundBrush();
            SolidColorBrush solidColorBrushText = new SolidColorBrush(ConvertColorTypeDrawingToMedia(m_mcTheme.GetColor(themeElement)));

            // The palette text color is kept only when it falls on the other side of the darkness
            // test from the background. For example, background (30,30,30) and text (20,20,20) are
            // both dark, so the window-text entry is used instead, and that second color is not
            // tested.
            bool isDarkBackground = IsSolidColorBrushDark(solidColorBrushBackground);
            bool isDarkText = IsSolidColorBrushDark(solidColorBrushText);

            if (isDarkBackground == isDarkText)
            {
                themeElement = McTheme.ThemeElement.PALETTE_WINDOW_TEXT;
            }

            SolidColorBrush solidColorBrush = new SolidColorBrush(ConvertColorTypeDrawingToMedia(m_mcTheme.GetColor(themeElement)));

            solidColorBrush.Freeze();
            return solidColorBrush;
        }

        /// <summary>
        /// Получить цвет текста при неактивном состоянии элемента.
        /// </summary>
        private static SolidColorBrush GetTextBrushWithOpacityForInactiveElement()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            SolidColorBrush solidColorBrushSelection = GetSelectionBrushWithOpacityForInactiveElement();
            SolidColorBrush solidColorBrushText = GetTextBrush();

            // Text goes at half weight over the inactive-selection blend, which is itself half
            // inactive selection over background. The final color is therefore about one half
            // text, one quarter inactive selection and one quarter background.
            SolidColorBrush solidColorBrushTextOpacity = ChangeSolidColorBrushOpacity(solidColorBrushSelection, solidColorBrushText, m_INACTIVE_ELEMENT_OPACITY);
            solidColorBrushTextOpacity.Freeze();
            return solidColorBrushTextOpacity;
        }

        /// <summary>
        /// Получить цвет инвертированного текста.
        /// </summary>
        private static SolidColorBrush GetTextBrushInverted()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            // Inverts the current m_textBrush, so TextBrush must be set first; for example, text
            // (30,60,90) becomes (225,195,165), with alpha kept.
            SolidColorBrush solidColorBrush = new SolidColorBrush(ConvertColorTypeDrawingToMedia(InvertColor(ConvertColorTypeMediaToDrawing(m_textBrush.Color))));
            solidColorBrush.Freeze();
            return solidColorBrush;
        }

        /// <summary>
        /// Получить цвет текста в неактивном состоянии.
        /// </summary>
        private static SolidColorBrush GetInactiveTextBrush()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            // Unlike most computed brushes, this one is taken unchanged from the palette's
            // disabled-text entry.
            SolidColorBrush solidColorBrush = new SolidColorBrush(ConvertColorTypeDrawingToMedia(m_mcTheme.GetColor(McTheme.ThemeElement.PALETTE_DISABLED_TEXT)));
            solidColorBrush.Freeze();
            return solidColorBrush;
        }

        /// <summary>
        /// Получить цвет при наведении.
        /// </summary>
        private static SolidColorBrush GetMouseOverBrush()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            // Mouse-over starts from the grid lines, darkened by 25 % on a light theme or
            // lightened by 20 % on a dark one; for example, a dark grid channel of 50 becomes 50 +
            // (255 − 50) × 0.2 = 91.
            float increaseBrightness = -0.25f;
            if (m_mcTheme.IsDark)
                increaseBrightness = 0.2f;
            
            SolidColorBrush solidColorBrushMouseOverBrush = new SolidColorBrush(ConvertColorTypeDrawingToMedia(ChangeColorBrightness(ConvertColorTypeMediaToDrawing(m_gridLinesBrush.Color), increaseBrightness)));
            solidColorBrushMouseOverBrush.Freeze();
            return solidColorBrushMouseOverBrush;
        }

        /// <summary>
        /// Получить цвет границ при наведении.
        /// </summary>
        private static SolidColorBrush GetMouseOverBorderBrush()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            // The border moves a further 25 % in the same direction from the mouse-over color; for
            // example, a light-theme mouse-over channel of 160 becomes 160 × 0.75 = 120.
            float increaseBrightness = -0.25f;
            if (m_mcTheme.IsDark)
                increaseBrightness = 0.25f; 

            SolidColorBrush solidColorBrushMouseOverBorder = new SolidColorBrush(ConvertColorTypeDrawingToMedia(ChangeColorBrightness(ConvertColorTypeMediaToDrawing(m_mouseOverBrush.Color), increaseBrightness)));
            solidColorBrushMouseOverBorder.Freeze();
            return solidColorBrushMouseOverBorder;
        }

        /// <summary>
        /// Получить цвет выделенной области.
        /// </summary>
        private static SolidColorBrush GetSelectionBrush()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            // Selection darkens the grid lines by 15 %, or 30 % on a dark theme, so it is darker
            // than the grid either way; for example, 223 becomes 223 × 0.85 = 189.55, truncated to
            // 189.
            float increaseBrightness = -0.15f;
            if (m_mcTheme.IsDark)
                increaseBrightness = -0.3f; 

            SolidColorBrush solidColorBrushSelection = new SolidColorBrush(ConvertColorTypeDrawingToMedia(ChangeColorBrightness(ConvertColorTypeMediaToDrawing(m_gridLinesBrush.Color), increaseBrightness)));
            solidColorBrushSelection.Freeze();
            return solidColorBrushSelection;
        }

        /// <summary>
        /// Получить цвет выделенной не в фокусе области.
        /// </summary>
        private static SolidColorBrush GetInactiveSelectionBrush()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            // A positive correction lightens toward white whatever the theme; for example, a
            // selection channel of 189 becomes 189 + 66 × 0.3 = 208.8, truncated to 208.
            float increaseBrightness = 0.3f;

            SolidColorBrush solidColorBrushSelection = new SolidColorBrush(ConvertColorTypeDrawingToMedia(ChangeColorBrightness(ConvertColorTypeMediaToDrawing(m_selectionBrush.Color), increaseBrightness)));
            solidColorBrushSelection.Freeze();
            return solidColorBrushSelection;
        }

        /// <summary>
        /// Получить цвет выделенной при неактивном состоянии элемента области.
        /// </summary>
        private static SolidColorBrush GetSelectionBrushWithOpacityForInactiveElement()
        {
            if (m_mcTheme == null)
                return m_defaultColor;

            SolidColorBrush solidColorBrushBackground = GetBackgroundBrush();
            // GetInactiveSelectionBrush is called afresh and reads the m_selectionBrush field, so
            // the current selection must already be stored.
            SolidColorBrush solidColorBrushSelection = GetInactiveSelectionBrush();
            SolidColorBrush solidColorBrushInactive = ChangeSolidColorBrushOpacity(solidColorBrushBackground, solidColorBrushSelection, m_INACTIVE_ELEMENT_OPACITY);
            solidColorBrushInactive.Freeze();
            return solidColorBrushInactive;
        }

        /// <summary>
        /// Определить, является ли SolidColorBrush тёмным.
        /// Визуально и по встроенному алгоритму цвет с intensity восприятия > 127(по трём RGB компонентам) - светлый, иначе тёмный.
        /// </summary>
        private static bool IsSolidColorBrushDark(SolidColorBrush solidColorBrush)
        {
            // Darkness requires all three channels at or below 127, and alpha is ignored:
            // (127,127,127) counts as dark, while (128,0,0) counts as light because one channel
            // exceeds the limit.
            int halfIntensity = 127;
            if(solidColorBrush.Color.R <= halfIntensity &&
                solidColorBrush.Color.G <= halfIntensity &&
                solidColorBrush.Color.B <= halfIntensity)
                return true;

            return false;
        }

        /// <summary>
        /// Конвертировать System.Drawing.Color в System.Windows.Media.Color.
        /// </summary>
        private static System.Windows.Media.Color ConvertColorTypeDrawingToMedia(System.Drawing.Color color)
        {
            // Alpha and channels are copied one to one, so a named System.Drawing color arrives
            // here as its plain ARGB value.
            System.Windows.Media.Color mediaColor = System.Windows.Media.Color.FromArgb(
                color.A,
                color.R,
                color.G,
                color.B);

            return mediaColor;
        }

        /// <summary>
        /// Конвертировать System.Windows.Media.Color в System.Drawing.Color.
        /// </summary>
        private static System.Drawing.Color ConvertColorTypeMediaToDrawing(System.Windows.Media.Color color)
        {
            System.Drawing.Color drawingColor = System.Drawing.Color.FromArgb(
                color.A,
                color.R,
                color.G,
                color.B);

            return drawingColor;
        }

        /// <summary>
        /// Инвертировать цвет.
        /// </summary>
        private static System.Drawing.Color InvertColor(System.Drawing.Color color)
        {
            // 255 is the byte maximum, so each channel is mirrored within 0–255 while alpha is
            // left as is.
            int magicNumber = 255;

            System.Drawing.Color drawingColor = System.Drawing.Color.FromArgb(
                color.A,
                magicNumber - color.R,
                magicNumber - color.G,
                magicNumber - color.B);

            return drawingColor;
        }

        /// <summary>
        /// Изменить яркость цвета.
        /// </summary>
        /// <param name="color">Цвет.</param>
        /// <param name="correction">Корректировочное значение.</param>
        public static System.Drawing.Color ChangeColorBrightness(System.Drawing.Color color, float correction)
        {
            // correction is a fraction in −1..1. A negative value scales each channel toward 0 by
            // (1 + correction), and a positive one moves it toward 255 by that share of the
            // remaining gap; alpha is untouched.
            float red = (float)color.R;
            float green = (float)color.G;
            float blue = (float)color.B;

            // For example, correction −0.25 on a channel of 200 gives 200 × 0.75 = 150, while
            // correction 0.25 on 200 gives 200 + 55 × 0.25 = 213.75.
            if (correction < 0)
            {
                correction = 1 + correction;
                red *= correction;
                green *= correction;
                blue *= correction;
            }
            else
            {
                red = (255 - red) * correction + red;
                green = (255 - green) * correction + green;
                blue = (255 - blue) * correction + blue;
            }

            // The casts truncate toward zero; a correction outside −1..1 would push a channel
            // below 0 or above 255, and FromArgb throws ArgumentException for such values.
            return System.Drawing.Color.FromArgb(color.A, (int)red, (int)green, (int)blue);
        }

        /// <summary>
        /// Изменить непрозрачность SolidColorBrush.
        /// </summary>
        public static SolidColorBrush ChangeSolidColorBrushOpacity(SolidColorBrush backSolidColorBrush, SolidColorBrush frontSolidColorBrush, double opacity)
        {
            // With a null input the shared black brush is returned instead of a new one.
            SolidColorBrush resultBrush= m_defaultColor;
            if(backSolidColorBrush != null && frontSolidColorBrush != null)
            {
                // Each channel is opacity × front + (1 − opacity) × back, and the result is fully
                // opaque whatever the inputs' alpha. Convert.ToByte rounds to nearest with ties to
                // even, so 0.5 × 0 + 0.5 × 255 = 127.5 becomes 128, and a mix outside 0–255 throws
                // OverflowException. The brush is returned unfrozen.
                resultBrush = new SolidColorBrush()
                {
                    Color = new System.Windows.Media.Color()
                    {
                        A = 255,
                        R = Convert.ToByte(opacity * frontSolidColorBrush.Color.R + (1d - opacity) * backSolidColorBrush.Color.R),
                        G = Convert.ToByte(opacity * frontSolidColorBrush.Color.G + (1d - opacity) * backSolidColorBrush.Color.G),
                        B = Convert.ToByte(opacity * frontSolidColorBrush.Color.B + (1d - opacity) * backSolidColorBrush.Color.B)
                    }
                };
            }

            return resultBrush;
        }
    }
}
