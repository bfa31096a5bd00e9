// Stand-in for the Xceed Extended WPF Toolkit property grid (Xceed.Wpf.Toolkit, not served by NuGet):
// only the attribute, editor and property-item members that 017_VelveNix calls.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Attributes
{
    /// <summary>Row order of a property in the grid.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyOrderAttribute : Attribute
    {
        public PropertyOrderAttribute(int order) { Order = order; }
        public int Order { get; }
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    /// <summary>One row of the grid: the edited object and the value of one of its properties.</summary>
    public class PropertyItem : DependencyObject
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(nameof(Value), typeof(object), typeof(PropertyItem));

        public object Value { get => GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
        public object Instance { get; set; }
        public bool IsReadOnly { get; set; }
    }
}

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    public interface ITypeEditor
    {
        FrameworkElement ResolveEditor(PropertyItem propertyItem);
    }

    /// <summary>A text box bound to the item's Value.</summary>
    public class TextBoxEditor : ITypeEditor
    {
        protected TextBox Editor { get; private set; }
        protected DependencyProperty ValueProperty { get; } = TextBox.TextProperty;

        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            Editor = new TextBox();
            ResolveValueBinding(propertyItem);
            return Editor;
        }

        protected virtual IValueConverter CreateValueConverter() => null;

        protected virtual void ResolveValueBinding(PropertyItem propertyItem)
        {
            BindingOperations.SetBinding(Editor, ValueProperty, new Binding("Value")
            {
                Source = propertyItem,
                Mode = propertyItem.IsReadOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                Converter = CreateValueConverter()
            });
        }
    }
}

namespace Xceed.Wpf.Toolkit.Core.Utilities
{
    public static class VisualTreeHelperEx
    {
        /// <summary>The element itself or its nearest visual ancestor of type T, else null.</summary>
        public static T FindAncestorByType<T>(DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
                element = VisualTreeHelper.GetParent(element);
            return (T)element;
        }
    }
}
