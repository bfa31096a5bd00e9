/*
 * Declares inheritable attached brush properties that a CheckBox template can read for its
 * mouse-over, focused and disabled border and foreground colors. Each one is a registration field
 * plus a Set/Get pair over SetValue/GetValue, with a default brush parsed from a hex string when
 * the type is initialized. A value set on a container applies to every CheckBox beneath it that
 * has no value of its own.
 */
namespace Pelvira.Wpf.McOneUI.McOneUIAssists
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// 为 CheckBox 元素增加附加依赖属性
    /// </summary>
    public static class CheckBoxAssist
    {

        #region Unfocused_MouseOver_BorderBrush
        /// <summary>
        /// This is registered with CheckBoxAssist as its owner, so it is a separate property from
        /// ButtonAssist's property of the same name, and setting one does not affect the other.
        /// </summary>
        public static readonly System.Windows.DependencyProperty Unfocused_MouseOver_BorderBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("Unfocused_MouseOver_BorderBrush", typeof(Brush), typeof(CheckBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetUnfocused_MouseOver_BorderBrush(DependencyObject element, Brush value) =>
            element.SetValue(Unfocused_MouseOver_BorderBrushProperty, value);

        public static Brush GetUnfocused_MouseOver_BorderBrush(DependencyObject element) =>
            (Brush)element.GetValue(Unfocused_MouseOver_BorderBrushProperty); 
        #endregion

        #region Focused_BorderBrush
        public static readonly System.Windows.DependencyProperty Focused_BorderBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("Focused_BorderBrush", typeof(Brush), typeof(CheckBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0078d7")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetFocused_BorderBrush(DependencyObject element, Brush value) =>
            element.SetValue(Focused_BorderBrushProperty, value);

        public static Brush GetFocused_BorderBrush(DependencyObject element) =>
            (Brush)element.GetValue(Focused_BorderBrushProperty);
        #endregion

        #region DisabledBorderBrush
        /// <summary>
        /// The name here is DisabledBorderBrush, without the underscore used by ButtonAssist's
        /// Disabled_BorderBrush, so shared XAML must use each class's own name.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DisabledBorderBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("DisabledBorderBrush", typeof(Brush), typeof(CheckBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#cccccc")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetDisabledBorderBrush(DependencyObject element, Brush value) =>
            element.SetValue(DisabledBorderBrushProperty, value);

        public static Brush GetDisabledBorderBrush(DependencyObject element) =>
            (Brush)element.GetValue(DisabledBorderBrushProperty);
        #endregion

        #region DisabledForegroundBrush
        /// <summary>
        /// Foreground for the disabled state. Nothing in this class watches IsEnabled, so a
        /// template trigger has to bind to this value.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DisabledForegroundBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("DisabledForegroundBrush", typeof(Brush), typeof(CheckBoxAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7a7a7a")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetDisabledForegroundBrush(DependencyObject element, Brush value) =>
            element.SetValue(DisabledForegroundBrushProperty, value);

        public static Brush GetDisabledForegroundBrush(DependencyObject element) =>
            (Brush)element.GetValue(DisabledForegroundBrushProperty);
        #endregion

    }
}
