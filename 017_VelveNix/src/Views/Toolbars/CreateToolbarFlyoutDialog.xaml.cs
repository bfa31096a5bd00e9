/*
 * Defines a toolbar flyout with two command slots, MainIntername and AdditionalIntername, on the
 * CreateToolbarFlyoutViewModel in its DataContext. Each slot has its own pick button, which opens
 * a fresh CommandSelectorDialog over the shared CustomizationFile, and its own clear button. The
 * two pick handlers differ only in the property they write. Ok and Cancel set DialogResult.
 */
using System.Windows;
using VelveNix.Models;
using VelveNix.ViewModels.Toolbars;
using VelveNix.Views.Tools;

namespace VelveNix.Views.Toolbars;

/// <summary>
/// Interaction logic for CreateToolbarFlyoutDialog.xaml
/// </summary>
internal partial class CreateToolbarFlyoutDialog
{
    private readonly CustomizationFile _file;

    public CreateToolbarFlyoutDialog(CustomizationFile file)
    {
        InitializeComponent();
        _file = file;
    }

    private void CreateToolbarFlyoutDialog_OnLoaded(object sender, RoutedEventArgs e)
    {
        // Fixes the height at its loaded value, leaving only the width resizable.
        MinHeight = MaxHeight = ActualHeight;
    }

    private void ShowCommandSelectorButton1_OnClick(object sender, RoutedEventArgs e)
    {
        var dialog = new CommandSelectorDialog(_file);
        if (dialog.ShowDialog() == true)
        {
            var intername = dialog.SelectedCommandIntername;
            // An empty or cancelled pick leaves MainIntername as it was.
            if (!string.IsNullOrEmpty(intername))
            {
                var vm = (CreateToolbarFlyoutViewModel) DataContext;
                vm.MainIntername = intername;
            }
        }
    }

    private void ClearButton1_OnClick(object sender, RoutedEventArgs e)
    {
        ((CreateToolbarFlyoutViewModel) DataContext).MainIntername = string.Empty;
    }

    private void ShowCommandSelectorButton2_OnClick(object sender, RoutedEventArgs e)
    {
        var dialog = new CommandSelectorDialog(_file);
        if (dialog.ShowDialog() == true)
        {
            var intername = dialog.SelectedCommandIntername;
            // The same empty-pick rule applies here, for AdditionalIntername.
            if (!string.IsNullOrEmpty(intername))
            {
                var vm = (CreateToolbarFlyoutViewModel) DataContext;
                vm.AdditionalIntername = intername;
            }
        }
    }

    private void ClearButton2_OnClick(object sender, RoutedEventArgs e)
    {
        ((CreateToolbarFlyoutViewModel) DataContext).AdditionalIntername = string.Empty;
    }

    private void OkButton_OnClick(object sender, RoutedEventArgs e)
    {
        // Setting DialogResult closes the modal dialog and makes ShowDialog return true.
        DialogResult = true;
    }

    private void CancelButton_OnClick(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }
}
