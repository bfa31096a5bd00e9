/*
 * A DialogResult attached property whose change callback copies each new value onto the target
 * Window's own DialogResult.
 */
using System.Windows;

namespace VelveNix.Extensions
{
    static class DialogCloser
    {
        public static readonly DependencyProperty DialogResultProperty =
            DependencyProperty.RegisterAttached(
                "DialogResult",
                typeof(bool?),
                typeof(DialogCloser),
                new PropertyMetadata(DialogResultChanged));

        /// <summary>
        /// Targets that aren't a Window are ignored. Setting DialogResult on a window shown with
        /// ShowDialog closes it with that result.
        /// </summary>
        private static void DialogResultChanged(
            DependencyObject d,
            DependencyPropertyChangedEventArgs e)
        {
            Window window = d as Window;
            if (window != null)
                window.DialogResult = e.NewValue as bool?;
        }

        public static void SetDialogResult(Window target, bool? value)
        {
            target.SetValue(DialogResultProperty, value);
        }
    }
}
