/*
 * Property-grid editor for a comma-separated list of window names, together with the modal dialog
 * that edits the list. ResolveEditor binds Value to the grid item's Value and returns this
 * control. The modify handler splits Value on commas and hands the list to a WindowNameViewModel
 * shown in WindowNameEditorDialog. On OK it takes the view model's ResultString as the new Value.
 * The dialog's buttons only set DialogResult, which closes it and decides what ShowDialog returns.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using VelveNix.ViewModels.Tools;
using VelveNix.Views;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace VelveNix.PropertyGridEditors;

/// <summary>
/// Interaction logic for WindowNameEditor.xaml
/// </summary>
public partial class WindowNameEditor : ITypeEditor
{
    public WindowNameEditor()
    {
        InitializeComponent();
    }

    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(nameof(Value), typeof(string), typeof(WindowNameEditor),
            new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    public string? Value
    {
        get => (string?)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public FrameworkElement ResolveEditor(PropertyItem propertyItem)
    {
        var binding = new Binding("Value")
        {
            Source = propertyItem,
            Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay
        };
        BindingOperations.SetBinding(this, ValueProperty, binding);

        return this;
    }

    private void ModifyButton_OnClick(object sender, RoutedEventArgs e)
    {
        // Example: "Main,,Tool" becomes ["Main", "Tool"], because RemoveEmptyEntries drops the
        // empty piece; spaces around names are kept.
        var viewModel = new WindowNameViewModel(Value.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).ToList());
        var editor = new WindowNameEditorDialog
        {
            DataContext = viewModel
        };

        // The view model is held in a local so its ResultString can be read after the dialog
        // closes; on cancel Value is untouched.
        if (editor.ShowDialog() is true)
        {
            Value = viewModel.ResultString;
        }
    }
}

internal partial class WindowNameEditorDialog : WindowBase
{
    public WindowNameEditorDialog()
    {
        InitializeComponent();
    }

    private void OkButton_OnClick(object sender, RoutedEventArgs e)
    {
        // Setting DialogResult on a window opened with ShowDialog closes it and makes ShowDialog
        // return this value.
        DialogResult = true;
    }

    private void CancelButton_OnClick(object sender, RoutedEventArgs e)
    {
        DialogResult = false;
    }
}
