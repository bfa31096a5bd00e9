/*
 * Filter data classes: a FilterSet holds Filters, and each Filter holds FilterConditions of
 * property name, comparator text and value text. FilterCondition and FilterObjectType raise
 * PropertyChanged through Utils.PropertyChangedNotify only when a value really changes, so bound
 * views refresh. FilterCondition setters also mark the document as changed through Initializer.
 * The ShouldSerialize methods let the XML serializer leave out empty values and empty filter
 * lists.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;


namespace DalmeDex.CheckIM.FilterClasses
{
    public class Filter
    {
        private ObservableCollection<FilterCondition> m_filterConditions = new ObservableCollection<FilterCondition>();

        /// <summary>
        /// No setter, so the collection instance is fixed; callers add and remove items instead of
        /// replacing it.
        /// </summary>
        public ObservableCollection<FilterCondition> FilterConditions => m_filterConditions;
    }


    public class FilterCondition : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;


        private string? m_property;
        private string? m_comparator;
        private string? m_value;


        public string Property
        {
            get => m_property;
            set
            {
                // Assigning the same string again raises no notification and leaves the
                // document-changed flag alone.
                if (m_property != value)
                {
                    m_property = value;
                    Utils.PropertyChangedNotify(this, () => this.Property, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();

                    // Defaults the comparator once a property is chosen: a new condition given
                    // Property "Name" ends with Comparator "=", set through its own setter, so
                    // that change is notified too.
                    if (this.Comparator == null)
                        this.Comparator = "=";
                }
            }
        }

        public string? Comparator
        {
            get => m_comparator;
            set
            {
                if (m_comparator != value)
                {
                    m_comparator = value;
                    Utils.PropertyChangedNotify(this, () => this.Comparator, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();
                }
            }
        }

        public string Value
        {
            get => m_value;
            set
            {
                if (m_value != value)
                {
                    m_value = value;
                    Utils.PropertyChangedNotify(this, () => this.Value, PropertyChanged);
                    Initializer.SetDocumentChangedByCheckIMPanels();

                    // Same default as in Property, so entering a value first also yields "=".
                    if (this.Comparator == null)
                        this.Comparator = "=";
                }
            }
        }

        public bool ShouldSerializeValue()
        {
            // False for null or "", so the serializer omits Value in those cases.
            return !(String.IsNullOrEmpty(this.Value));
        }
    }

    public class FilterObjectType : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;


        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        private string m_typeName = String.Empty;

        public string TypeName
        {
            get => m_typeName;
            set
            {
                if (m_typeName != value)
                {
                    m_typeName = value;
                    // Unlike FilterCondition, a change here does not mark the document as changed.
                    Utils.PropertyChangedNotify(this, () => this.TypeName, PropertyChanged);
                }
            }
        }
    }


    public class FilterSet
    {
        private ObservableCollection<Filter> m_filters = new ObservableCollection<Filter>();

        public ObservableCollection<Filter> Filters => m_filters;

        public bool ShouldSerializeFilters()
        {
            // An empty filter list is left out of the serialized output.
            return this.Filters.Any();
        }
    }
}
