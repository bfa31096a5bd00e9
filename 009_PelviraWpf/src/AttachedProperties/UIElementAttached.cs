/*
 * Lets markup assign a complete InputBindingCollection to any UIElement through an attached
 * property. Setting it replaces everything in the element's own InputBindings with the assigned
 * bindings, and reading it returns the assigned collection, or the element's own InputBindings
 * when nothing has been assigned.
 */
using System.Windows;
using System.Windows.Input;

namespace Pelvira.Wpf.AttachedProperties
{
    public static class UIElementAttached
    {
        /// <summary>
        /// There is no default collection; an element that never sets the property exposes its own InputBindings.
        /// </summary>
        public static readonly DependencyProperty InputBindingsProperty = DependencyProperty.RegisterAttached(
            "InputBindings",
            typeof(InputBindingCollection),
            typeof(UIElementAttached),
            new FrameworkPropertyMetadata(null, InputBindingsPropertyChanged, CoerceInputBindingsProperty));

        [System.Windows.AttachedPropertyBrowsableForType(typeof(UIElement))]
        public static InputBindingCollection GetInputBindings(UIElement element)
        {
            // A null element yields a new empty collection rather than an exception.
            return element != null ? ((InputBindingCollection)element.GetValue(InputBindingsProperty) ?? element.InputBindings) : new InputBindingCollection();
        }

        public static void SetInputBindings(UIElement element, InputBindingCollection inputBindings)
        {
            if (element != null)
            {
                element.SetValue(InputBindingsProperty, inputBindings);
            }
        }

        private static object CoerceInputBindingsProperty(DependencyObject d, object baseValue)
        {
            // Any value that is not a collection, null included, becomes a new empty collection,
            // so the change handler always receives a non-null collection.
            return baseValue is InputBindingCollection ? baseValue : new InputBindingCollection();
        }

        private static void InputBindingsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var uiElement = d as UIElement;
            if (uiElement == null)
            {
                return;
            }

            // Clearing first makes the assignment a replacement: bindings added earlier in any way
            // are dropped, and assigning null leaves the element with none.
            uiElement.InputBindings.Clear();
            uiElement.InputBindings.AddRange((InputBindingCollection) e.NewValue);
        }
    }
}
