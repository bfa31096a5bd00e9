/*
 * Asks for a new toolbar's details. After load its height is fixed to the rendered height, and Ok
 * and Cancel set DialogResult, which closes it and reports the outcome to the ShowDialog caller.
 */
using System.Windows;

namespace VelveNix.Views.Toolbars;

/// <summary>
///     Interaction logic for CreateToolbarDialog.xaml
/// </summary>
internal partial class CreateToolbarDialog
{
    public CreateToolbarDialog()
    {
        InitializeComponent();
    }

    private void CreateToolbarDialog_OnLoaded(object sender, RoutedEventArgs e)
    {
        MinHeight = MaxHeight = ActualHeight;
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
