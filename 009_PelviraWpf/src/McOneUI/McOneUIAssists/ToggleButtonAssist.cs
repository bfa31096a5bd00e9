/*
 * Registers inheritable attached properties that a toggle button style can read for its visual
 * states: background and border brushes for mouse-over, focused and checked, brushes for disabled,
 * a disabled opacity and a corner radius. Every property uses FrameworkPropertyMetadata with
 * Inherits, so a value set on any ancestor reaches each toggle button beneath it that has no local
 * value. The brush defaults are SolidColorBrush instances parsed once from hex strings. The
 * mouse-over, focused and checked backgrounds share one string, and the mouse-over and focused
 * borders share another, so those states look alike until a value is set.
 */
using System.Windows;
using System.Windows.Media;

namespace Pelvira.Wpf.McOneUI.McOneUIAssists
{
    /// <summary>
    /// ToggleButton的附加属性。
    /// </summary>
    public static class ToggleButtonAssist
    {
        #region Normal状态样式

        /// <summary>
        /// 鼠标悬停时的背景色。
        /// </summary>
        public static readonly DependencyProperty MouseOverBackgroundBrushProperty
            = DependencyProperty.RegisterAttached("MouseOverBackgroundBrush", typeof(Brush), typeof(ToggleButtonAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dadada")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="MouseOverBackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetMouseOverBackgroundBrush(DependencyObject element, Brush value)
        {
            // Stores a local value that outranks any inherited value for this button and becomes
            // the inherited value for its descendants.
            element.SetValue(MouseOverBackgroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="MouseOverBackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetMouseOverBackgroundBrush(DependencyObject element)
        {
            // Resolution order is the local value, then an ancestor's value, then the default
            // brush created at type initialization.
            return (Brush)element.GetValue(MouseOverBackgroundBrushProperty);
        }

        /// <summary>
        /// 鼠标悬停时的边线色。
        /// </summary>
        public static readonly DependencyProperty MouseOverBorderBrushProperty
            = DependencyProperty.RegisterAttached("MouseOverBorderBrush", typeof(Brush), typeof(ToggleButtonAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="MouseOverBorderBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetMouseOverBorderBrush(DependencyObject element, Brush value)
        {
            // The hover border and hover background are separate properties, so setting one leaves
            // the other at its own default or inherited value.
            element.SetValue(MouseOverBorderBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="MouseOverBorderBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetMouseOverBorderBrush(DependencyObject element)
        {
            // Returns the one default brush instance shared by all elements that have no set or
            // inherited value.
            return (Brush)element.GetValue(MouseOverBorderBrushProperty);
        }

        /// <summary>
        /// Focused状态时背色
        /// </summary>
        public static readonly DependencyProperty FocusedBackgroundBrushProperty
            = DependencyProperty.RegisterAttached("FocusedBackgroundBrush", typeof(Brush), typeof(ToggleButtonAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dadada")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="FocusedBackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetFocusedBackgroundBrush(DependencyObject element, Brush value)
        {
            // Because its default is shared with the hover and checked backgrounds, setting this
            // is what makes the focused state look distinct.
            element.SetValue(FocusedBackgroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="FocusedBackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetFocusedBackgroundBrush(DependencyObject element)
        {
            // A null stored through the setter is returned as null rather than the default.
            return (Brush)element.GetValue(FocusedBackgroundBrushProperty);
        }

        /// <summary>
        /// Focused状态时边框色
        /// </summary>
        public static readonly DependencyProperty FocusedBorderBrushProperty
            = DependencyProperty.RegisterAttached("FocusedBorderBrush", typeof(Brush), typeof(ToggleButtonAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="FocusedBorderBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetFocusedBorderBrush(DependencyObject element, Brush value)
        {
            // Independent of CheckedBorderBrush, whose default comes from a different hex string.
            element.SetValue(FocusedBorderBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="FocusedBorderBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetFocusedBorderBrush(DependencyObject element)
        {
            // Reads through the Brush cast; the registered type ensures any stored value is a
            // Brush or null.
            return (Brush)element.GetValue(FocusedBorderBrushProperty);
        }

        /// <summary>
        /// Checked状态时背色
        /// </summary>
        public static readonly DependencyProperty CheckedBackgroundBrushProperty
            = DependencyProperty.RegisterAttached("CheckedBackgroundBrush", typeof(Brush), typeof(ToggleButtonAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dadada")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="CheckedBackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetCheckedBackgroundBrush(DependencyObject element, Brush value)
        {
            // Sets only the checked background; the checked border stays on its own value.
            element.SetValue(CheckedBackgroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="CheckedBackgroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetCheckedBackgroundBrush(DependencyObject element)
        {
            // Falls back to an ancestor's value before the default, as with every inherited
            // property here.
            return (Brush)element.GetValue(CheckedBackgroundBrushProperty);
        }

        /// <summary>
        /// Checked状态时边线色。
        /// </summary>
        public static readonly DependencyProperty CheckedBorderBrushProperty
            = DependencyProperty.RegisterAttached("CheckedBorderBrush", typeof(Brush), typeof(ToggleButtonAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0078d7")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="CheckedBorderBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetCheckedBorderBrush(DependencyObject element, Brush value)
        {
            // Its default uses the same hex string as the focused border in TextBoxAssist, though
            // the two are separate properties.
            element.SetValue(CheckedBorderBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="CheckedBorderBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetCheckedBorderBrush(DependencyObject element)
        {
            // Returns the default when nothing on this element or its ancestors has set the
            // property.
            return (Brush)element.GetValue(CheckedBorderBrushProperty);
        }

        /// <summary>
        /// 禁用状态时背景色。
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundBrushProperty
            = DependencyProperty.RegisterAttached("DisabledBackgroundBrush", typeof(Brush), typeof(ToggleButtonAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#cccccc")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="DisabledBackgroundBrushProperty"/> 属性。
        /// </summary>
        public static void SetDisabledBackgroundBrush(DependencyObject element, Brush value)
        {
            // The default matches the disabled background string in TextBoxAssist, but setting one
            // does not change the other.
            element.SetValue(DisabledBackgroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="DisabledBackgroundBrushProperty"/> 属性。
        /// </summary>
        public static Brush GetDisabledBackgroundBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(DisabledBackgroundBrushProperty);
        }

        /// <summary>
        /// 禁用状态时前景色。
        /// </summary>
        public static readonly DependencyProperty DisabledForegroundBrushProperty
            = DependencyProperty.RegisterAttached("DisabledForegroundBrush", typeof(Brush), typeof(ToggleButtonAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7a7a7a")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="DisabledForegroundBrushProperty"/> 属性。
        /// </summary>
        public static void SetDisabledForegroundBrush(DependencyObject element, Brush value)
        {
            // Separate from the same-named properties on the label, text block and text box
            // assists, since each is registered with its own owner type.
            element.SetValue(DisabledForegroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="DisabledForegroundBrushProperty"/> 属性。
        /// </summary>
        public static Brush GetDisabledForegroundBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(DisabledForegroundBrushProperty);
        }

        /// <summary>
        /// 禁用时的透明度。
        /// </summary>
        public static readonly DependencyProperty DisabledOpacityProperty
            = DependencyProperty.RegisterAttached("DisabledOpacity", typeof(double), typeof(ToggleButtonAssist),
                new FrameworkPropertyMetadata(1.0d, FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="DisabledOpacityProperty"/> 属性。
        /// </summary>
        public static void SetDisabledOpacity(DependencyObject element, double value)
        {
            // The default 1.0 is the top of WPF's 0-to-1 opacity range. A template that binds
            // Opacity to this value leaves a disabled button fully opaque until a smaller value,
            // such as 0.5, is set.
            element.SetValue(DisabledOpacityProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="DisabledOpacityProperty"/> 属性。
        /// </summary>
        public static double GetDisabledOpacity(DependencyObject element)
        {
            // The unboxing cast to double matches the registered type; an ancestor's value is
            // returned when none is set locally.
            return (double)element.GetValue(DisabledOpacityProperty);
        }

        /// <summary>
        /// 按钮四角的圆滑度。
        /// </summary>
        public static readonly DependencyProperty CornerRadiusProperty
            = DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(ToggleButtonAssist),
                new FrameworkPropertyMetadata(new CornerRadius(1.0), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="CornerRadiusProperty"/> 属性。
        /// </summary>
        public static void SetCornerRadius(DependencyObject element, CornerRadius value)
        {
            // CornerRadius is a struct, so the value is boxed when stored. The default new
            // CornerRadius(1.0) gives all four corners a radius of 1.
            element.SetValue(CornerRadiusProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="CornerRadiusProperty"/> 属性。
        /// </summary>
        public static CornerRadius GetCornerRadius(DependencyObject element)
        {
            // Because the property inherits, a container can round every toggle button beneath it
            // with a single setting.
            return (CornerRadius)element.GetValue(CornerRadiusProperty);
        }

        #endregion Normal
    }
}
