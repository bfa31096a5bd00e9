/*
 * Property grid text editor that replaces the default value binding with its own, so edits flow
 * back on every keystroke.
 */
using System.Windows.Data;
using VelveNix.Models;
using VelveNix.Properties;
using Xceed.Wpf.Toolkit.PropertyGrid;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace VelveNix.Views
{
    internal class CustomTextBox : TextBoxEditor
    {
        protected override void ResolveValueBinding(PropertyItem propertyItem)
        {
            // PropertyChanged pushes each change immediately. A read-only property gets a one-way
            // binding, so typing never writes back.
            var valueBinding = new Binding("Value")
            {
                Source = propertyItem,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                Converter = CreateValueConverter()
            };
            BindingOperations.SetBinding(Editor, ValueProperty, valueBinding);
        }
    }
}
