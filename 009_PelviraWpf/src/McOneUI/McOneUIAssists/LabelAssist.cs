/*
 * Registers an inheritable attached Brush property for labels in a disabled state, plus the
 * Get/Set pair that XAML's attached syntax looks up by name. With Inherits, a value set on a
 * container reaches every descendant that has no value of its own, and the default brush is parsed
 * once when the class is first used.
 */
using System.Windows;
using System.Windows.Media;

namespace Pelvira.Wpf.McOneUI.McOneUIAssists
{
    /// <summary>
    /// Label的附加属性。
    /// </summary>
    public static class LabelAssist
    {
        /// <summary>
        /// 禁用时的前景色。
        /// </summary>
        public static readonly DependencyProperty DisabledForegroundBrushProperty
            = DependencyProperty.RegisterAttached("DisabledForegroundBrush", typeof(Brush), typeof(LabelAssist),
                new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7a7a7a")), FrameworkPropertyMetadataOptions.Inherits));

        /// <summary>
        /// 设置 <see cref="DisabledForegroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待设置的元素。</param>
        /// <param name="value">要设置的值。</param>
        public static void SetDisabledForegroundBrush(DependencyObject element, Brush value)
        {
            // A local value set here overrides both the default and any value inherited from
            // ancestors.
            element.SetValue(DisabledForegroundBrushProperty, value);
        }

        /// <summary>
        /// 获取 <see cref="DisabledForegroundBrushProperty"/> 属性。
        /// </summary>
        /// <param name="element">待获取的元素。</param>
        public static Brush GetDisabledForegroundBrush(DependencyObject element)
        {
            // Returns the default brush when neither this element nor an ancestor has a value.
            return (Brush)element.GetValue(DisabledForegroundBrushProperty);
        }
    }
}
