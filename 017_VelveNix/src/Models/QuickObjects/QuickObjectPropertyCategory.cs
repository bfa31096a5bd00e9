/*
 * Named group of quick-object properties, kept in an observable collection so bound views see
 * additions; QuickObject fills one category named "Properties".
 */
using System.Collections.ObjectModel;

namespace VelveNix.Models.QuickObjects
{
    internal class QuickObjectPropertyCategory : CustomizationElement
    {
        private readonly ObservableCollection<QuickObjectProperty> _properties;

        public QuickObjectPropertyCategory()
        {
            _properties = new ObservableCollection<QuickObjectProperty>();
        }

        public string? Name { get; set; }

        public ObservableCollection<QuickObjectProperty> Properties => _properties;
    }
}
