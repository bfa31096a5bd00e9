/*
 * Contract for building a PropertyItem's editor element, returning a DependencyProperty through
 * TargetProperty.
 */
using System.Windows;

namespace Pelvira.Wpf.Controls.PropertyGrid.Editors
{
    public interface ITypeEditor
    {
        FrameworkElement ResolveEditor(PropertyItem propertyItem, EditorUpdatingParams updatingParams, out DependencyProperty TargetProperty);
    }
}
