/*
 * Models a filter as an observable list of conditions, each pairing a property name, a comparator
 * string and a value. Every real change to a condition's fields raises PropertyChanged for that
 * field and marks the document as changed through Initializer. Setting Property or Value while no
 * comparator is set defaults it to "=", which goes through the Comparator setter and so notifies
 * and marks the document a second time. The file also declares enums listing comparison kinds and
 * numeric and string comparison modes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using DalmeDex;

#nullable disable
namespace McCheckIM.FilterClasses
{
    /// <summary>
    /// фильтр активных представлений
    /// </summary>
    public class Filter
    {
        /// <summary>
        /// Created once and exposed only through a getter, so bindings to FilterConditions keep the
        /// same instance and callers add or remove conditions rather than replace the list.
        /// </summary>
        private ObservableCollection<FilterCondition> m_filterConditions = new ObservableCollection<FilterCondition>();

        public ObservableCollection<FilterCondition> FilterConditions => m_filterConditions;
    }

    public class FilterCondition : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private string m_property;
        public string Property
        {
            get => m_property;
            set
            {
                // Assigning the same string again raises no notification and leaves the document
                // unmarked.
                if (m_property != value)
                {
                    m_property = value;
                    Utils.PropertyChangedNotify(this, () => Property, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                    // Only a missing comparator is filled in; an explicit one, even an empty
                    // string, is kept.
                    if (Comparator is null)
                    {
                        Comparator = "=";
                    }
                }
            }
        }

        private string m_comparator;
        public string Comparator
        {
            get => m_comparator;
            set
            {
                if (m_comparator != value)
                {
                    m_comparator = value;
                    Utils.PropertyChangedNotify(this, () => Comparator, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        private string m_value;
        public string Value
        {
            get => m_value;
            set
            {
                // Same rule as Property: an unchanged value does nothing, and a change also
                // defaults a null comparator to "=".
                if (m_value != value)
                {
                    m_value = value;
                    Utils.PropertyChangedNotify(this, () => Value, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                    if (Comparator is null)
                    {
                        Comparator = "=";
                    }
                }
            }
        }

        /// <summary>
        /// проверка - следует ли сериализовать параметр "Значение"
        /// </summary>
        /// <returns>да / нет</returns>
        public bool ShouldSerializeValue()
        {
            // Returns false for null or "", so serializers that follow the ShouldSerialize naming
            // pattern leave Value out of the output.
            return !string.IsNullOrEmpty(Value);
        }
    }
}

namespace McCheckIM
{
    public enum Comparator
    {
        Equality,
        Less,
        LessOrEqual,
        Greater,
        GreaterOrEqual,
        List,
        Regex,
        Formula
    }

    public enum NumericCompareMode
    {
        EqualsToLeftLimit, // равно левой границе
        NotEqualsToLeftLimit, // не равно левой границе
        LessStrictly, // меньше строго правой границы
        LessNotStrictly, // меньше или равно правой границы
        GreaterStrictly, // больше строго левой границы
        GreaterNotStrictly, // больше или равно левой границе
        InRangeBothStrictly,
        InRangeBothNotStrictly,
        InRangeLeftStrictlyRightNotStrictly,
        InRangeLeftNotStrictlyRightStrictly,
        InList, // задан список
        NotInList, // заданный список неприемлемых значений
        Formula // задана формула сравнения
    }

    public enum StringCompareMode
    {
        Equals,
        NotEquals,
        InList,
        NotInList,
        Regex
    }
}
