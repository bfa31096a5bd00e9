/*
 * Dialog whose OK and Cancel buttons set DialogResult to true or false, which ends ShowDialog with
 * that value.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelveNix.Views
{
    /// <summary>
    ///     Логика взаимодействия для SelectFileNameDialog.xaml
    /// </summary>
    public partial class SelectFileNameDialog : Window
    {
        public SelectFileNameDialog()
        {
            InitializeComponent();
        }

        private void SelectFileNameDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Fixes minimum and maximum height to the height laid out on load, so resizing can
            // change only the width.
            MinHeight = MaxHeight = ActualHeight;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }

        private void CancelButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
