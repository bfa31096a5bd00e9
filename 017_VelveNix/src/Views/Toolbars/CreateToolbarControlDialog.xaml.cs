/*
 * Edits a toolbar control whose DataContext must be a ToolbarControlViewModel. A
 * ControlSelectorDialog opened over the shared CustomizationFile supplies the Intername. Ok and
 * Cancel set DialogResult, which closes the modal dialog.
 */
using System.Windows;
using VelveNix.Models;
using VelveNix.ViewModels.Toolbars;
using VelveNix.Views.Tools;

namespace VelveNix.Views.Toolbars;

/// <summary>
///     Interaction logic for CreateToolbarControlDialog.xaml
/// </summary>
internal partial class CreateToolbarControlDialog
{
    private readonly CustomizationFile _file;

    public CreateToolbarControlDialog(CustomizationFile file)
    {
        InitializeComponent();
        _file = file;
    }

    private void CreateToolbarControlDialog_OnLoaded(object sender, RoutedEventArgs e)
    {
        // Locks the height to the height measured at load.
        MinHeight = MaxHeight = ActualHeight;
    }

    private void ShowControlSelectorButton_OnClick(object sender, RoutedEventArgs e)
    {
        var dialog = new ControlSelectorDialog(_file);
        if (dialog.ShowDialog() == true)
        {
            var intername = dialog.SelectedControlIntername;
            // An empty selection keeps the current Intername.
            if (!string.IsNullOrEmpty(intername))
            {
                var vm = (ToolbarControlViewModel)DataContext;
                vm.Intername = intername;
            }
        }
    }

    private void ClearButton_OnClick(object sender, RoutedEventArgs e)
    {
        ((ToolbarControlViewModel)DataContext).Intername = string.Empty;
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
