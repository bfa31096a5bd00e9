/*
 * Dialog opened with no customization file: it only turns OK and Cancel into DialogResult, and
 * once loaded it pins its height to the laid-out value.
 */
using System.Windows;
using VelveNix.Models;

namespace VelveNix.Views.Accelerators
{
    /// <summary>
    /// Creates a shortcut key for the command it was opened from.
    /// </summary>
    internal partial class CreateAcceleratorForCommandDialog : WindowBase
    {

        public CreateAcceleratorForCommandDialog()
        {
            InitializeComponent();
        }

        private void Dialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // ActualHeight is known when Loaded fires, so setting both limits to it stops dragging
            // from changing the height.
            MinHeight = MaxHeight = ActualHeight;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog, which then returns this
            // value.
            DialogResult = true;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
