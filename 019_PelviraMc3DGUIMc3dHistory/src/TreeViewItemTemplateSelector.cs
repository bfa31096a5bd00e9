/*
 * Picks a tree item's template by resource key, where each key is the item's view-model type.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class TreeViewItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (container is FrameworkElement element)
            {
                object resource = null;

                // The checks run in order and the first match wins, so a more specific type must
                // come before a type it derives from. Any other item uses the TreeItemViewModel
                // template.
                if (item is ConstraintTreeItemViewModel)
                {
                    resource = element.TryFindResource(typeof(ConstraintTreeItemViewModel));
                }
                else if (item is VirtualObjectTreeItemViewModel)
                {
                    resource = element.TryFindResource(typeof(VirtualObjectTreeItemViewModel));
                }
                else if (item is PropertyTreeItemViewModel)
                {
                    resource = element.TryFindResource(typeof(PropertyTreeItemViewModel));
                }
                else
                {
                    resource = element.TryFindResource(typeof(TreeItemViewModel));
                }

                // If the keyed resource is missing or is not a DataTemplate, the result is null.
                // The base selector is used only when the container is not a FrameworkElement.
                return resource as DataTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
