/*
 * Property-grid editor for a command's icon name, picked from the command's bitmap DLL.
 * ResolveEditor binds Value to the grid item's Value and returns this control. The browse handler
 * reads the edited CommandViewModel from the PropertyItem in DataContext, resolves its BitmapDll
 * through IconHelper and opens SelectIconDialog on that file. The chosen icon name is written to
 * Value, which flows back through the binding.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using VelveNix.Helpers;
using VelveNix.ViewModels.Tools;
using VelveNix.Views.Tools;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace VelveNix.PropertyGridEditors;

/// <summary>
/// Interaction logic for IconEditor.xaml
/// </summary>
public partial class IconEditor : ITypeEditor
{
    public IconEditor()
    {
        InitializeComponent();
    }

    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(nameof(Value), typeof(string), typeof(IconEditor),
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

    private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
    {
        // Both casts require DataContext to be the PropertyItem of a CommandViewModel; any other
        // object throws InvalidCastException.
        var command = (CommandViewModel)((PropertyItem)DataContext).Instance;
        var dllPath = IconHelper.GetDllPath(command.BitmapDll);
        // When the DLL file can't be found, both the icon value and the command's BitmapDll are
        // cleared and no dialog opens.
        if (!File.Exists(dllPath))
        {
            MessageBox.Show(Properties.Resources.Message_IconDllNotExists);
            Value = string.Empty;
            command.BitmapDll = string.Empty;
            return;
        }
        // The dialog receives the current icon name along with the DLL path.
        var selectIcon = new SelectIconDialog(dllPath, command.Icon);
        if (selectIcon.ShowDialog() is true)
        {
            // Only an OK result changes Value; cancelling keeps the old icon.
            Value = selectIcon.IconName;
        }
    }

    private void ClearButton_OnClick(object sender, RoutedEventArgs e)
    {
        // Clearing empties only the icon value, and the command's BitmapDll stays as it is.
        Value = string.Empty;
    }
}
