/*
 * Edits a toolbar button whose DataContext must be a ToolbarButtonViewModel. The command picker
 * opens a CommandSelectorDialog over the same CustomizationFile and copies the chosen Intername
 * into the view model. Ok and Cancel only set DialogResult, which closes the modal dialog and
 * reports the outcome.
 */
using System.Windows;
using VelveNix.Models;
using VelveNix.ViewModels.Toolbars;
using VelveNix.Views.Tools;

namespace VelveNix.Views.Toolbars;

/// <summary>
///     Interaction logic for CreateToolbarButtonDialog.xaml
/// </summary>
internal partial class CreateToolbarButtonDialog
{
    private readonly CustomizationFile _file;

    public CreateToolbarButtonDialog(CustomizationFile file)
    {
        InitializeComponent();
        _file = file;
    }

    private void CreateToolbarButtonDialog_OnLoaded(object sender, RoutedEventArgs e)
    {
        // Fixes the height to the laid-out height, so only the width can be resized.
        MinHeight = MaxHeight = ActualHeight;
    }

    private void ShowCommandSelectorButton_OnClick(object sender, RoutedEventArgs e)
    {
        var dialog = new CommandSelectorDialog(_file);
        if (dialog.ShowDialog() == true)
        {
            var intername = dialog.SelectedCommandIntername;
            // A confirmed selector that returns no command leaves the view model unchanged.
            if (!string.IsNullOrEmpty(intername))
            {
                var vm = (ToolbarButtonViewModel)DataContext;
                vm.Intername = intername;
                // LocalName fills the display name only when the name is empty, so a typed name is
                // kept.
                if (string.IsNullOrEmpty(vm.DisplayName))
                    vm.DisplayName = dialog.SelectedCommand.LocalName;
            }
        }
    }

    private void ClearButton_OnClick(object sender, RoutedEventArgs e)
    {
        ((ToolbarButtonViewModel)DataContext).Intername = string.Empty;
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
