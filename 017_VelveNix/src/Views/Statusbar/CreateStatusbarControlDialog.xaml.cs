using System.Windows;
using VelveNix.Models;
using VelveNix.Views.Tools;

namespace VelveNix.Views.Statusbar
{
    /// <summary>
    /// Creates a status-bar element hosting a chosen control.
    /// </summary>
    internal partial class CreateStatusbarControlDialog : WindowBase
    {
        private readonly CustomizationFile _file;

        public CreateStatusbarControlDialog(CustomizationFile file)
        {
            InitializeComponent();
            _file = file;
        }

        private void Dialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            MinHeight = MaxHeight = ActualHeight;
        }

        private void ShowControlSelectorButton_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new ControlSelectorDialog(_file);
            // The box is bound to the view model's Intername, so setting it updates the model.
            if (dialog.ShowDialog() == true && !string.IsNullOrEmpty(dialog.SelectedControlIntername))
                InternameTextBox.Text = dialog.SelectedControlIntername;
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
