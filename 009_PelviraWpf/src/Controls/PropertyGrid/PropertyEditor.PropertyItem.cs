using System.Windows;
using Pelvira.Wpf.Controls.PropertyGrid.Editors;
using Pelvira.Runtime;
using System.Windows.Controls;
using Pelvira.Units;
using Pelvira.Wpf.Controls.Common;
using Pelvira.Wpf.Controls.PropertyGrid.PropertyGridUtilities;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Wpf.Controls.PropertyGrid
{
    public interface ISupportRenaming
    {
        bool CanBeRenamed { get; }
        bool SetDisplayName(object component, string displayName);
    }

    public interface IDifferentValuesPropertyDescriptor
    {
        /// <summary>
        /// Reports whether the selected objects hold different values for this property.
        /// </summary>
        bool IsValuesDifferent();
    }

    /// <summary>
    /// A row of the PropertyGrid: one property descriptor of the selected object. Name, display name,
    /// category, description and read-only flag come from the descriptor; an edit is written through it.
    /// </summary>
    public class PropertyItem : PropertyItemViewModel
    {
        private readonly PropertyDescriptor _descriptor;
        private readonly object _instance;

        public PropertyItem(PropertyDescriptor descriptor, object instance, bool isReadOnly)
        {
            _descriptor = descriptor;
            _instance = instance;
            Name = descriptor.Name;
            DisplayName = descriptor.DisplayName;
            Category = descriptor.Category;
            Description = descriptor.Description;
            IsReadOnly = isReadOnly || descriptor.IsReadOnly;
            ValueType = descriptor.PropertyType;
            base.Value = descriptor.GetValue(instance);
        }

        public string Description { get; }

        /// <summary>The value set here is written to the object through the descriptor, then read back from it.</summary>
        public override object Value
        {
            get { return base.Value; }
            set
            {
                _descriptor.SetValue(_instance, value);
                base.Value = _descriptor.GetValue(_instance);
                NotifyPropertyChanged(nameof(ValueText));
            }
        }

        /// <summary>The value as the descriptor's converter writes it; text typed here is read by the same converter.</summary>
        public string ValueText
        {
            get { return _descriptor.Converter.ConvertToString(Value); }
            set { Value = _descriptor.Converter.ConvertFromString(value); }
        }

        /// <summary>
        /// The rows of the object's browsable descriptors, in their order, or by category and display name
        /// when sorting is on; every row is read-only when isReadOnly is set.
        /// </summary>
        public static List<PropertyItem> CreateItems(object instance, PropertyDescriptorCollection properties, bool isReadOnly, bool isSortingEnabled)
        {
            var items = new List<PropertyItem>();
            if (instance == null || properties == null)
                return items;
            foreach (PropertyDescriptor descriptor in properties)
                if (descriptor.IsBrowsable)
                    items.Add(new PropertyItem(descriptor, instance, isReadOnly));
            return isSortingEnabled ? items.OrderBy(i => i.Category).ThenBy(i => i.DisplayName).ToList() : items;
        }
    }
}
