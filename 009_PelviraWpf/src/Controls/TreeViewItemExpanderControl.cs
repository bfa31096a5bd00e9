/*
 * A ContentControl that takes its appearance from a default style keyed by its own type. It
 * exposes one double, ExpanderMarginPerLevel, with default 24, and a change to it triggers a
 * redraw.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls
{
    #region class TreeViewItemExpanderControl

    public class TreeViewItemExpanderControl : ContentControl
    {
        #region Расширение ExpanderMarginPerLevel

        public static readonly DependencyProperty ExpanderMarginPerLevelProperty =
            DependencyProperty.Register(
                                        "ExpanderMarginPerLevel", typeof(double), typeof(TreeViewItemExpanderControl),
                                        new FrameworkPropertyMetadata(
                                                                      24.0,
                                                                      FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// Static helpers in the attached-property pattern; they read and write the value on
        /// whatever element is passed.
        /// </summary>
        public static void SetExpanderMarginPerLevel(DependencyObject element, double value)
        {
            element.SetValue(ExpanderMarginPerLevelProperty, value);
        }

        public static double GetExpanderMarginPerLevel(DependencyObject element)
        {
            return (double)element.GetValue(ExpanderMarginPerLevelProperty);
        }

        #endregion

        static TreeViewItemExpanderControl()
        {
            // Without this override the control would reuse ContentControl's style. With it, WPF
            // looks for a style keyed by TreeViewItemExpanderControl, normally in the theme
            // resources.
            DefaultStyleKeyProperty.OverrideMetadata(
                                                     typeof(TreeViewItemExpanderControl),
                                                     new FrameworkPropertyMetadata(typeof(TreeViewItemExpanderControl)));
        }
    }

    #endregion
}
