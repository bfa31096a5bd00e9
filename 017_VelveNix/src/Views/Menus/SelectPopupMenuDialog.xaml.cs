using System.Windows;
using VelveNix.Models;
using VelveNix.ViewModels.Menus;

namespace VelveNix.Views.Menus
{
    /// <summary>
    /// Picks one of the file's popup menus.
    /// </summary>
    internal partial class SelectPopupMenuDialog : WindowBase
    {
        private readonly CustomizationFile _file;

        public SelectPopupMenuDialog(CustomizationFile file)
        {
            InitializeComponent();
            _file = file;
            DataContext = new PopupMenuSelectorViewModel(file);
        }

        private void Dialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            MinHeight = MaxHeight = ActualHeight;
        }

        /// <summary>
        /// Uid of the chosen menu, or null when none is selected.
        /// </summary>
        public string SelectedMenuUid => (MenuListBox.SelectedItem as MenuViewModel)?.Uid;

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
