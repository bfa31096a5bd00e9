/*
 * Internal, get-only view of a property container's configuration: a helper, the container style,
 * editor and property definition collections, filter settings and three boolean switches for
 * categorizing, sorting and auto-generating properties.
 */
using System.Windows;
using Pelvira.Wpf.Controls.PropertyGrid.Editors;
using Pelvira.Runtime;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls.PropertyGrid
{
    internal interface IPropertyContainer
    {
        ContainerHelperBase ContainerHelper { get; }
        Style PropertyContainerStyle { get; }
        EditorDefinitionCollection EditorDefinitions { get; }
        PropertyDefinitionCollection PropertyDefinitions { get; }
        bool IsCategorized { get; }
        bool IsSortingEnabled { get; }
        bool AutoGenerateProperties { get; }
        FilterInfo FilterInfo { get; }
    }
}
