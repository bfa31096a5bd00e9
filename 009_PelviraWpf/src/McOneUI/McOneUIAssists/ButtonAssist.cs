/*
 * Declares attached properties that a Button style or template can read to pick its border,
 * background, foreground, opacity and corner radius for the mouse-over, focused and disabled
 * states. Each property pairs a static registration field with a Set and a Get accessor that wrap
 * SetValue and GetValue on the target element, so XAML can write ButtonAssist.Name on any
 * DependencyObject. All are registered with FrameworkPropertyMetadataOptions.Inherits, so a value
 * set on a container flows down to every descendant that has no value of its own. No change
 * callbacks are attached, so the values only take effect where a template binds to them.
 */
namespace Pelvira.Wpf.McOneUI.McOneUIAssists
{
    using System.Windows;
    using System.Windows.Media;

    /// <summary>
    /// 为 Button 元素增加附加依赖属性
    /// </summary>
    public static class ButtonAssist
    {

        #region Unfocused_MouseOver_BorderBrush
        /// <summary>
        /// The registered name must match the Set/Get accessor suffix for XAML to resolve the
        /// attached property. The default brush is built once from the hex string when the type is
        /// initialized, and it is the value seen by every element that has nothing set on itself or
        /// up its tree.
        /// </summary>
        public static readonly System.Windows.DependencyProperty Unfocused_MouseOver_BorderBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("Unfocused_MouseOver_BorderBrush", typeof(Brush), typeof(ButtonAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#666666")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// SetValue checks the value against the registered Brush type, so WPF rejects a non-Brush
        /// passed from code instead of storing it.
        /// </summary>
        public static void SetUnfocused_MouseOver_BorderBrush(DependencyObject element, Brush value) =>
            element.SetValue(Unfocused_MouseOver_BorderBrushProperty, value);

        public static Brush GetUnfocused_MouseOver_BorderBrush(DependencyObject element) =>
            (Brush)element.GetValue(Unfocused_MouseOver_BorderBrushProperty); 
        #endregion

        #region Focused_BorderBrush
        /// <summary>
        /// Brush for the focused state, used unless the element or an ancestor supplies another; it
        /// uses the same inheriting metadata as the rest.
        /// </summary>
        public static readonly System.Windows.DependencyProperty Focused_BorderBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("Focused_BorderBrush", typeof(Brush), typeof(ButtonAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#0078d7")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetFocused_BorderBrush(DependencyObject element, Brush value) =>
            element.SetValue(Focused_BorderBrushProperty, value);

        public static Brush GetFocused_BorderBrush(DependencyObject element) =>
            (Brush)element.GetValue(Focused_BorderBrushProperty);
        #endregion

        #region MouseOverBackgroundBrush
        /// <summary>
        /// Background for the pointer-over state; this class only stores it, and a template has to
        /// read it for it to show.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MouseOverBackgroundBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("MouseOverBackgroundBrush", typeof(Brush), typeof(ButtonAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#dadada")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetMouseOverBackgroundBrush(DependencyObject element, Brush value) =>
            element.SetValue(MouseOverBackgroundBrushProperty, value);

        public static Brush GetMouseOverBackgroundBrush(DependencyObject element) =>
            (Brush)element.GetValue(MouseOverBackgroundBrushProperty);
        #endregion

        #region DisabledBackgroundBrush
        /// <summary>
        /// Together with DisabledForegroundBrush and Disabled_BorderBrush, this gives the disabled
        /// state its own set of colors.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DisabledBackgroundBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("DisabledBackgroundBrush", typeof(Brush), typeof(ButtonAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#cccccc")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetDisabledBackgroundBrush(DependencyObject element, Brush value) =>
            element.SetValue(DisabledBackgroundBrushProperty, value);

        public static Brush GetDisabledBackgroundBrush(DependencyObject element) =>
            (Brush)element.GetValue(DisabledBackgroundBrushProperty);
        #endregion

        #region DisabledForegroundBrush
        public static readonly System.Windows.DependencyProperty DisabledForegroundBrushProperty =
            System.Windows.DependencyProperty.RegisterAttached("DisabledForegroundBrush", typeof(Brush), typeof(ButtonAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7a7a7a")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetDisabledForegroundBrush(DependencyObject element, Brush value) =>
            element.SetValue(DisabledForegroundBrushProperty, value);

        public static Brush GetDisabledForegroundBrush(DependencyObject element) =>
            (Brush)element.GetValue(DisabledForegroundBrushProperty);
        #endregion

        #region Disabled_BorderBrush
        /// <summary>
        /// The field name has a doubled h, while the registered name is "Disabled_BorderBrush".
        /// XAML resolves the property by the registered name through SetDisabled_BorderBrush and
        /// GetDisabled_BorderBrush, but code must refer to the field as it is spelled here.
        /// </summary>
        public static readonly System.Windows.DependencyProperty Disabled_BorderBrushhProperty =
            System.Windows.DependencyProperty.RegisterAttached("Disabled_BorderBrush", typeof(Brush), typeof(ButtonAssist), new System.Windows.FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#a9a9a9")), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetDisabled_BorderBrush(DependencyObject element, Brush value) =>
            element.SetValue(Disabled_BorderBrushhProperty, value);

        public static Brush GetDisabled_BorderBrush(DependencyObject element) =>
            (Brush)element.GetValue(Disabled_BorderBrushhProperty);
        #endregion

        #region DisabledOpacity
        /// <summary>
        /// Registered as a double with default 1d, so an element left unset keeps full opacity when
        /// disabled. No coercion or validation callback is supplied, so any double is stored as
        /// given.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DisabledOpacityProperty =
            System.Windows.DependencyProperty.RegisterAttached("DisabledOpacity", typeof(double), typeof(ButtonAssist), new System.Windows.FrameworkPropertyMetadata(1d, FrameworkPropertyMetadataOptions.Inherits));

        public static void SetDisabledOpacity(DependencyObject element, double value) =>
            element.SetValue(DisabledOpacityProperty, value);

        public static double GetDisabledOpacity(DependencyObject element) =>
            (double)element.GetValue(DisabledOpacityProperty);
        #endregion

        #region CornerRadius
        /// <summary>
        /// new CornerRadius(1d) gives a uniform radius of 1 on all four corners. Like the brushes,
        /// it is inherited by descendants that set no radius of their own.
        /// </summary>
        public static readonly System.Windows.DependencyProperty CornerRadiusProperty =
            System.Windows.DependencyProperty.RegisterAttached("CornerRadius", typeof(CornerRadius), typeof(ButtonAssist), new System.Windows.FrameworkPropertyMetadata(new CornerRadius(1d), FrameworkPropertyMetadataOptions.Inherits));

        public static void SetCornerRadius(DependencyObject element, CornerRadius value) =>
            element.SetValue(CornerRadiusProperty, value);

        public static CornerRadius GetCornerRadius(DependencyObject element) =>
            (CornerRadius)element.GetValue(CornerRadiusProperty);
        #endregion

    }
}
