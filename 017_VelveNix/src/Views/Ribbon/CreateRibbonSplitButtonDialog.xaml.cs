/*
 * Lets the user edit a ribbon split button held in a RibbonSplitButtonViewModel. The command
 * chosen through CommandSelectorDialog is written to FirstButtonMacroId and also to the first
 * RibbonCommandButtonViewModel in Children, so the split button and its leading child stay in
 * step. Clearing resets both, and OK or Cancel only set DialogResult.
 */
using System.Linq;
using System.Windows;
using VelveNix.Models;
using VelveNix.ViewModels.Ribbon;
using VelveNix.Views.Tools;

namespace VelveNix.Views.Ribbon
{
    /// <summary>
    /// This dialog makes it possible for the user to create a split button
    /// </summary>
    internal partial class CreateRibbonSplitButtonDialog : WindowBase
    {
        private readonly CustomizationFile _file;

        public CreateRibbonSplitButtonDialog(CustomizationFile file)
        {
            InitializeComponent();
            _file = file;
        }

        private void CreateRibbonDropDownDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Pins the height to the laid-out ActualHeight so the window resizes only
            // horizontally.
            MinHeight = MaxHeight = ActualHeight;
        }

        private void ShowCommandSelectorButton_OnClick(object sender, RoutedEventArgs e)
        {
            var dialog = new CommandSelectorDialog(_file);
            var result = dialog.ShowDialog();
            // Only a true result from the modal selector applies a command.
            if (result is not null)
                if ((bool) result)
                {
                    var interName = dialog.SelectedCommandIntername;
                    if (!string.IsNullOrEmpty(interName))
                    {
                        var vm = (RibbonSplitButtonViewModel) DataContext;
                        vm.FirstButtonMacroId = interName;
                        // First() throws when Children holds no RibbonCommandButtonViewModel, so
                        // that child must exist before the user picks a command.
                        vm.Children.OfType<RibbonCommandButtonViewModel>().First().Text = interName;
                        vm.Children.OfType<RibbonCommandButtonViewModel>().First().Resolved = 1;
                        // The split button's own caption takes LocalName only when it is empty.
                        if (string.IsNullOrEmpty(vm.Text))
                            vm.Text = dialog.SelectedCommand.LocalName;
                    }
                }
        }

        private void ClearButton_OnClick(object sender, RoutedEventArgs e)
        {
            var vm = (RibbonSplitButtonViewModel) DataContext;
            vm.FirstButtonMacroId = string.Empty;
            // Resets the same first child that a selection filled, and marks it -1.
            vm.Children.OfType<RibbonCommandButtonViewModel>().First().Text = string.Empty;
            vm.Children.OfType<RibbonCommandButtonViewModel>().First().Resolved = -1;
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
