/*
 * Lets the user edit a ribbon dialog box launcher held in a RibbonDialogBoxLauncherViewModel,
 * which must be the DataContext for the casts to succeed. A CommandSelectorDialog opened over the
 * shared CustomizationFile supplies the intername stored in CommandId. Clearing empties it, and OK
 * or Cancel set DialogResult for the caller.
 */
using System.Windows;
using VelveNix.Models;
using VelveNix.ViewModels.Ribbon;
using VelveNix.Views.Tools;

namespace VelveNix.Views.Ribbon
{
    /// <summary>
    ///     This dialog makes it possible for the user to create a dialog box launcher
    /// </summary>
    internal partial class CreateRibbonDialogBoxLauncher : WindowBase
    {
        private readonly CustomizationFile _file;

        public CreateRibbonDialogBoxLauncher(CustomizationFile file)
        {
            InitializeComponent();
            _file = file;
        }

        private void CreateRibbonDialogBoxLauncherDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Once laid out, the height is fixed to ActualHeight and only the width stays
            // resizable.
            MinHeight = MaxHeight = ActualHeight;
        }

        private void ShowCommandSelectorButton_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new CommandSelectorDialog(_file);
            var result = dialog.ShowDialog();
            // A null or false result from the selector leaves the view model unchanged.
            if (result is not null)
                if ((bool) result)
                {
                    var interName = dialog.SelectedCommandIntername;
                    if (!string.IsNullOrEmpty(interName))
                    {
                        var vm = (RibbonDialogBoxLauncherViewModel) DataContext;
                        // Unlike the command button dialog, no caption is filled in here, and only
                        // the id and its resolved flag change.
                        vm.CommandId = interName;
                        vm.Resolved = 1;
                    }
                }
        }

        private void ClearButton_OnClick(object sender, RoutedEventArgs e)
        {
            var vm = (RibbonDialogBoxLauncherViewModel) DataContext;
            vm.CommandId = string.Empty;
            // Resolved goes to -1 for the cleared state and to 1 after a selection.
            vm.Resolved = -1;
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
