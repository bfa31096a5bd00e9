/*
 * Dialog opened without a customization file: OK and Cancel only set DialogResult, which closes
 * it. Once loaded, its height stays at its first laid-out value.
 */
using System.Windows;
using VelveNix.Models;

namespace VelveNix.Views.Menus
{
    /// <summary>
    /// Asks for the name of a new submenu.
    /// </summary>
    internal partial class CreateSubmenuDialog : WindowBase
    {

        public CreateSubmenuDialog()
        {
            InitializeComponent();
        }

        private void Dialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Equal MinHeight and MaxHeight leave the height fixed while the width can still
            // change.
            MinHeight = MaxHeight = ActualHeight;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            // False closes the dialog, and ShowDialog returns false.
            DialogResult = false;
        }
    }
}
