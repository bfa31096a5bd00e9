/*
 * Provides the RowExpander control placed in TreeDataGrid cells, plus two converters for it. One
 * maps a nesting level to a left margin; the other maps a boolean to Visible or Hidden. The
 * control has no code beyond pointing WPF at a default style keyed by its own type.
 */
namespace Pelvira.Wpf.Controls.TreeDataGrid
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;

    #region Class LevelToIndentConverter for RowExpander

    internal class LevelToIndentConverter : IValueConverter
    {
        /// <summary>
        /// Indent per level in device-independent units; level 3 gives a left margin of 3 × 19 =
        /// 57.
        /// </summary>
        private const double IndentSize = 19.0;

        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int; any other type makes the unboxing cast throw.
            return new Thickness((int)value * IndentSize, 0, 0, 0);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    #endregion

    #region Class CanExpanderConverter for RowExpander

    internal class CanExpandConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Hidden keeps the layout space that Collapsed would release, so text in rows that
            // cannot expand stays aligned.
            return ((bool)value) ? Visibility.Visible : Visibility.Hidden;
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }

    #endregion

    #region class RowExpander

    /// <summary>
    /// Expander control for <see cref="TreeDataGrid"/>.
    /// </summary>
    public class RowExpander : Control
    {
        static RowExpander()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RowExpander), new FrameworkPropertyMetadata(typeof(RowExpander)));
        }
    }

    #endregion
}
