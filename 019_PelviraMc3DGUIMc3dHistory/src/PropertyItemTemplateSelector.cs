/*
 * Chooses the editor template for a property row in the tree. It maps the item's
 * PropertyValueControl to a resource key and looks that key up from the container upward.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    public class PropertyItemTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is PropertyTreeItemViewModel property && container is FrameworkElement element)
            {
                object resource = null;
                switch (property.PropertyValueControl)
                {
                    case PropertyControlType.TextBox:
                        resource = element.TryFindResource("TextBox");
                        break;

                    case PropertyControlType.TextBoxSlide:
                        resource = element.TryFindResource("TextBoxSlide");
                        break;

                    case PropertyControlType.CheckBox:
                        resource = element.TryFindResource("CheckBox");
                        break;
                }
                // An unmatched control type, or a key that is not found, gives null, so the row
                // gets no editor template. The base selector is used only when the item or the
                // container has the wrong type.
                return resource as DataTemplate;
            }

            return base.SelectTemplate(item, container);
        }
    }
}
