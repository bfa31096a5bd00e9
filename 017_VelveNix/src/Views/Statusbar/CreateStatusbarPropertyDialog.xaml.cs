/*
 * Dialog created without a customization file. OK and Cancel only set DialogResult, which also
 * closes it, and Loaded fixes the height at the value from the first layout.
 */
using System.Windows;
using VelveNix.Models;

namespace VelveNix.Views.Statusbar
{
    /// <summary>
    /// Creates a status-bar element showing a property.
    /// </summary>
    internal partial class CreateStatusbarPropertyDialog : WindowBase
    {

        public CreateStatusbarPropertyDialog()
        {
            InitializeComponent();
        }

        private void Dialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // ActualHeight is read only after layout, so the height the content took becomes both
            // the lower and the upper limit.
            MinHeight = MaxHeight = ActualHeight;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // ShowDialog returns true to the caller once this is set.
            DialogResult = true;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
