using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Selects the template used to display a menu's icon.
    /// </summary>
    public class McMenuItemIconTemplateSelector : DataTemplateSelector
    {

        #region DataTemplateSelector Overrides

        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate"/>
        /// based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">The data-bound object.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate"/> or null.
        /// The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var containerAsFrameworkElement = container as FrameworkElement;

            // Only an ImageSource item gets the theme icon template, searched for upward from the
            // container; other icon content, or a missing resource, falls to the base, which
            // returns null.
            if (containerAsFrameworkElement != null && item is ImageSource)
            {
                var template = containerAsFrameworkElement.TryFindResource(McMenuItem.IconTemplateKey) as DataTemplate;

                if (template != null)
                {
                    return template;
                }
            }

            return base.SelectTemplate(item, container);
        }

        #endregion
    }
}
