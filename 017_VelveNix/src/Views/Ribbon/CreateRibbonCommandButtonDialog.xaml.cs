/*
 * Lets the user edit a ribbon command button held in a RibbonCommandButtonViewModel, which must be
 * the DataContext because every handler casts to it. The selector button opens a
 * CommandSelectorDialog over the same CustomizationFile and copies the chosen intername into the
 * view model. Clearing removes that link. OK and Cancel only set DialogResult, and the edits are
 * left on the view model.
 */
using System.Windows;
using VelveNix.Models;
using VelveNix.ViewModels.Ribbon;
using VelveNix.Views.Tools;

namespace VelveNix.Views.Ribbon
{
    /// <summary>
    /// This dialog makes it possible for the user to create a command button
    /// </summary>
    internal partial class CreateRibbonCommandButtonDialog : WindowBase
    {
        private readonly CustomizationFile _file;

        public CreateRibbonCommandButtonDialog(CustomizationFile file)
        {
            InitializeComponent();
            _file = file;
        }

        private void CreateRibbonButtonDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs after layout, so ActualHeight is real and the window can then only change
            // width.
            MinHeight = MaxHeight = ActualHeight;
        }

        private void ShowCommandSelectorButton_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new CommandSelectorDialog(_file);
            var result = dialog.ShowDialog();
            // ShowDialog returns a nullable bool, and only a confirmed (true) result applies the
            // selection.
            if (result is not null)
                if ((bool) result)
                {
                    var interName = dialog.SelectedCommandIntername;
                    if (!string.IsNullOrEmpty(interName))
                    {
                        var vm = (RibbonCommandButtonViewModel) DataContext;
                        vm.MenuMacroId = interName;
                        // Resolved is 1 after a command is picked and -1 after clearing.
                        vm.Resolved = 1;
                        // A caption the user already typed is kept, and LocalName fills it only
                        // when blank.
                        if (string.IsNullOrEmpty(vm.Text))
                            vm.Text = dialog.SelectedCommand.LocalName;
                    }
                }
        }

        private void ClearButton_OnClick(object sender, RoutedEventArgs e)
        {
            var vm = (RibbonCommandButtonViewModel) DataContext;
            // Text is left as it is, so clearing removes only the command link.
            vm.MenuMacroId = string.Empty;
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
