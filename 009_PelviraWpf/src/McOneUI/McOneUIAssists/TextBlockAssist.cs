/*
 * Registers an inheritable attached Brush property for text blocks in a disabled state. It is
 * separate from the same-named properties on the other assist classes because its owner type
 * differs, and XAML's attached syntax resolves it through the Get/Set pair.
 */
using System.Windows;
using System.Windows.Media;

namespace Pelvira.Wpf.McOneUI.McOneUIAssists
{
    /// <summary>
    /// TextBlock的附加属性。
    /// </summary>
    public static class TextBlockAssist
    {
        /// <summary>
        /// 禁用时的前景色。
        /// </summary>
        public static readonly DependencyProperty DisabledForegroundBrushProperty
            = DependencyProperty.RegisterAttached("DisabledForegroundBrush", typeof(Brush), typeof(TextBlockAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7a7a7a")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="DisabledForegroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetDisabledForegroundBrush(DependencyObject element, Brush value)
        {
            // A local value here overrides both the inherited value and the default.
            element.SetValue(DisabledForegroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="DisabledForegroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        public static Brush GetDisabledForegroundBrush(DependencyObject element)
        {
            // Yields the default brush when no element up the tree has set one.
            return (Brush)element.GetValue(DisabledForegroundBrushProperty);
        }
    }
}
