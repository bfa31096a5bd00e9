/*
 * Property-grid editor for a string that is either a full path to an .ico/.bmp file or a DLL
 * reference. ResolveEditor binds Value to the grid item's Value and returns this control as the
 * editor. The browse handler opens a file dialog in a folder derived from the current value. It
 * then stores the full path, or only the file name when IconHelper resolves that DLL name to the
 * very file chosen. The clear handler empties Value, which flows back through the binding.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using VelveNix.Helpers;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace VelveNix.PropertyGridEditors;

/// <summary>
/// Interaction logic for BitmapDllEditor.xaml
/// </summary>
public partial class BitmapDllEditor : ITypeEditor
{
    public BitmapDllEditor()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Registered as two-way by default, so assignments made in the click handlers reach the bound
    /// property item without extra code.
    /// </summary>
    public static readonly DependencyProperty ValueProperty =
        DependencyProperty.Register(nameof(Value), typeof(string), typeof(BitmapDllEditor),
            new FrameworkPropertyMetadata(default(string), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    public string? Value
    {
        get => (string?)GetValue(ValueProperty);
        set => SetValue(ValueProperty, value);
    }

    public FrameworkElement ResolveEditor(PropertyItem propertyItem)
    {
        // Binds to the PropertyItem's own Value; a read-only item gets OneWay, so edits never
        // write back to it.
        var binding = new Binding("Value")
        {
            Source = propertyItem,
            Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay
        };
        BindingOperations.SetBinding(this, ValueProperty, binding);

        // The same instance serves as the editor control, and calling this again replaces the
        // previous binding on ValueProperty.
        return this;
    }

    private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
    {
        var dlg = new OpenFileDialog
        {
            Filter = "All files (*.dll,*.ico,*.bmp)|*.dll;*.ico;*.bmp|DLL Files (*.dll)|*.dll|Icon files (*.ico)|*.ico|BMP files (*.bmp)|*.bmp",
            RestoreDirectory = true
        };
        // Picks the start folder: an empty value gives the bin directory from IconHelper, and an
        // existing file path gives its folder; any other value is treated as a DLL name resolved
        // by IconHelper, falling back to the bin directory when it can't be resolved.
        if (string.IsNullOrEmpty(Value))
        {
            dlg.InitialDirectory = IconHelper.GetPathForBinDirectory();
        }
        else if (File.Exists(Value))
        {
            dlg.InitialDirectory = Path.GetDirectoryName(Value);
        }
        else
        {
            var dllPath = IconHelper.GetDllPath(Value);
            dlg.InitialDirectory = !string.IsNullOrEmpty(dllPath) ? Path.GetDirectoryName(IconHelper.GetDllPath(Value)) : IconHelper.GetPathForBinDirectory();
        }

        // ShowDialog returns bool?, so "is true" treats both false and null as no selection.
        if (dlg.ShowDialog() is true)
        {
            var filename = dlg.FileName;
            var filenameExtension = Path.GetExtension(filename).ToLower();
            // A file without an extension is ignored and Value stays unchanged.
            if (string.IsNullOrEmpty(filenameExtension))
            {
                return;
            }

            // Icon and bitmap files are kept as full paths, and every other extension goes through
            // DLL name resolution. The ToLower above lets ".ICO" match too.
            if (filenameExtension is ".ico" or ".bmp")
            {
                Value = filename;
            }
            else
            {
                var filenameWithoutDirectory = Path.GetFileName(filename);
                // Example: choosing C:\x\shell32.dll looks up "shell32.dll", and if IconHelper
                // finds no path for that name, the full path is stored.
                var dllPath = IconHelper.GetDllPath(filenameWithoutDirectory);
                if (string.IsNullOrEmpty(dllPath))
                {
                    Value = filename;
                }
                else
                {
                    // When the name resolves to the file just chosen (both paths normalized), the
                    // short name is stored. When it resolves to a different file with the same
                    // name, Value is left unchanged and a name-collision warning is shown.
                    if (IconHelper.NormalizePath(dllPath) == IconHelper.NormalizePath(filename))
                    {
                        Value = filenameWithoutDirectory;
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.Message_DllNameCollision, Properties.Resources.MessageBox_Warning);
                    }
                }
            }
        }
    }

    private void ClearButton_OnClick(object sender, RoutedEventArgs e)
    {
        Value = string.Empty;
    }
}
