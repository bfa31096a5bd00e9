/*
 * Describes one property row: its name and value type, category, browsability, read-only state,
 * allowed values, precision and measurement units.
 */
using System;
using System.Collections;
using System.Reflection;
using Pelvira.Units;

namespace Pelvira.Wpf.ViewModels {
    public interface IPropertyItemViewModel : IListItemViewModel, IItemViewModel {
        string Name { get; }
        string DisplayName { get; }
        object Value { get; set; }
        Type ValueType { get; }

        string Category { get; }

        bool IsBrowsable { get; }
        bool IsReadOnly { get; }

        IEnumerable StandardValues { get; }

        int Precision { get; }

        Pelvira.Units.Name Units { get; }
        MeasureCategory UnitsCategory { get; }

        bool InitFrom(object source);
        /// <summary>
        /// Takes a reflected property together with the object that owns it, and returns a success
        /// flag.
        /// </summary>
        bool InitFrom(PropertyInfo propertyInfo, object propertyOwner);
    }
}
