using System.Windows;
using VelveNix.Models;
using VelveNix.Views.Tools;

namespace VelveNix.Views.Aliases
{
    /// <summary>
    /// Creates a command-line alias for a chosen command.
    /// </summary>
    internal partial class CreateAliasDialog : WindowBase
    {
        private readonly CustomizationFile _file;

        public CreateAliasDialog(CustomizationFile file)
        {
            InitializeComponent();
            _file = file;
        }

        private void Dialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            MinHeight = MaxHeight = ActualHeight;
        }

        private void ShowCommandSelectorButton_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new CommandSelectorDialog(_file);
            // The box is bound to the view model's Intername, so setting it updates the model.
            if (dialog.ShowDialog() == true && !string.IsNullOrEmpty(dialog.SelectedCommandIntername))
                InternameTextBox.Text = dialog.SelectedCommandIntername;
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
