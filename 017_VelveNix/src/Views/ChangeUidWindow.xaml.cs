/*
 * Dialog bound to a supplied ChangeUidViewModel; OK sets DialogResult to true, and the caller of
 * ShowDialog then reads the edited values from that view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace VelveNix.Views
{
    /// <summary>
    /// Логика взаимодействия для ChangeUidWindow.xaml
    /// </summary>
    internal partial class ChangeUidWindow : Window
    {
        public ChangeUidWindow(ViewModels.ChangeUidViewModel vm)
        {
            InitializeComponent();
            this.DataContext = vm;
        }

        private void OkButton_OnClick(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
