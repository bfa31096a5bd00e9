/*
 * Declares ItemExpanderMarginPerLevel, an attached double with default 24 that any element can
 * carry, plus the usual static Get and Set accessors for XAML and code. AffectsRender makes a
 * change redraw the element holding the value.
 */
namespace Pelvira.Wpf.Controls
{
    using System.Windows;

    #region Расширение ExpanderMarginPerLevel

    public static class TreeViewItemExpanderAssist
    {
        public static readonly DependencyProperty ItemExpanderMarginPerLevelProperty =
            DependencyProperty.RegisterAttached(
                "ItemExpanderMarginPerLevel", typeof(double), typeof(TreeViewItemExpanderAssist),
                new FrameworkPropertyMetadata(
                    24.0,
                    FrameworkPropertyMetadataOptions.AffectsRender));

        public static void SetItemExpanderMarginPerLevel(DependencyObject element, double value)
        {
            element.SetValue(ItemExpanderMarginPerLevelProperty, value);
        }

        public static double GetItemExpanderMarginPerLevel(DependencyObject element)
        {
            return (double)element.GetValue(ItemExpanderMarginPerLevelProperty);
        }
    }

    #endregion
}
