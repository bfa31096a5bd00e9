/*
 * Dialog that takes no customization file and has no selector button. OK and Cancel only set
 * DialogResult, and the height is fixed after the first layout.
 */
using System.Windows;
using VelveNix.Models;

namespace VelveNix.Views.Menus
{
    /// <summary>
    /// Creates a menu item filled by the application at run time.
    /// </summary>
    internal partial class CreateCustomMenuItemDialog : WindowBase
    {

        public CreateCustomMenuItemDialog()
        {
            InitializeComponent();
        }

        private void Dialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Loaded comes after the first layout pass, so ActualHeight holds the height the
            // content needed.
            MinHeight = MaxHeight = ActualHeight;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            // True closes the dialog and makes ShowDialog return true to the caller.
            DialogResult = true;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
