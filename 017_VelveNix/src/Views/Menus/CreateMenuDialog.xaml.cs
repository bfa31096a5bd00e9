using System.Windows;
using VelveNix.Models;

namespace VelveNix.Views.Menus
{
    /// <summary>
    /// Asks for the name of a new menu and the file it goes to.
    /// </summary>
    internal partial class CreateMenuDialog : WindowBase
    {

        public CreateMenuDialog()
        {
            InitializeComponent();
        }

        private void Dialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            MinHeight = MaxHeight = ActualHeight;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
