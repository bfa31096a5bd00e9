using System;
using Pelvira.AplicationServices;
using Pelvira.Geometry;

namespace Pelvira.Ifc.IfcViewer.Tools
{
    /// <summary>
    /// Represents dynamic properties of <see cref="IMcIfcEntity"/> entities, wrapping extracted *IFC attributes.
    /// </summary>
    public class IfcDynamicProperty : McDynamicProperty
    {
        protected readonly string _ifcPropertyName;
        private readonly string _systemName;
        private readonly string _propertySetName;
        private object _value;

        /// <summary>
        /// -1 marks a property from a uniquely named property set.
        /// </summary>
        public IfcDynamicProperty(string name, string category, object value)
            : this(name, category, -1, value)
        {}

        private bool _isBrowsable = true;

        public IfcDynamicProperty(string name, string category, int categoryIndex, object value)
        {
            IfcCategory = category;
            IfcCategoryIndex = categoryIndex;
            // Category carries the index suffix, e.g. ("Pset_A", 1) gives "Pset_A2".
            _propertySetName = IfcPropertyTools.CreateIfcPropertySetName(category, categoryIndex);
            // A null name is stored as empty, so Name, DisplayName and ToString never see null
            // from it.
            _ifcPropertyName = name ?? string.Empty;
            _systemName = IfcPropertyTools.CreateProjectNameForAnIfcProperty(_propertySetName, _ifcPropertyName);
            // Name is the sanitised form with no dots or underscores, while Category and ToString
            // keep them. For example, category "Pset_A", index 0 and name "Height" give Name
            // "IfcPsetA1Height".
            _systemName = IfcPropertyTools.GetSafeName(_systemName);
            // A null value is stored as "", so PropertyType reports string for it.
            _value = value ?? string.Empty;
        }

        public string IfcCategory
        {
            get; private set;
        }

        public int IfcCategoryIndex
        {
            get; private set;
        }

        /// <summary>
        /// Name of this IFC property.
        /// </summary>
        public string IfcPropertyName
        {
            get { return _ifcPropertyName; }
        }

        public override string Name
        {
            get { return _systemName; }
        }

        public override string DisplayName
        {
            // The prefix is added to DisplayNameWithoutPrefix, so overrides of that property, such
            // as localisation, are reflected here.
            get { return @"Ifc" + DisplayNameWithoutPrefix; }
        }

        public override Type PropertyType
        {
            get
            {
                if (_value != null)
                {
                    return _value.GetType();
                }

                // Reached only after SetValue(null), because the constructor never stores null.
                return typeof (string);
            }
        }

        public override string Category
        {
            get { return _propertySetName; }
        }

        public override bool IsReadOnly
        {
            get { return true; }
        }

        /// <summary>
        /// This flag may be set to false for objects that should be obscured from the users.
        /// Property dialogs will not display such objects.
        /// </summary>
        public override bool IsBrowsable
        {
            get { return _isBrowsable; }
        }

        /// <summary>
        /// Display name of the property without the "Ifc" prefix.
        /// </summary>
        public virtual string DisplayNameWithoutPrefix
        {
            get { return _ifcPropertyName; }
        }

        internal object GetSerializedValue()
        {
            return _value;
        }

        public override object GetValue()
        {
            return _value;
        }

        /// <summary>
        /// Any value, including null, is accepted and success is always reported.
        /// </summary>
        public override bool SetValue(object value)
        {
            _value = value;
            return true;
        }

        public void SetIsBrowsable(bool isBrowsable)
        {
            _isBrowsable = isBrowsable;
        }

        public override string ToString()
        {
            // Uses the unsanitised category with its index suffix, e.g. "Pset_A1.Height".
            return string.Format("{0}.{1}", Category, _ifcPropertyName);
        }
    }

    /// <summary>
    /// Differs from <see cref="IfcDynamicProperty"/> by its possibility to localize certain properties' <see cref="DisplayName"/>.
    /// </summary>
    internal class LocalizableIfcDynamicProperty : IfcDynamicProperty
    {
        public LocalizableIfcDynamicProperty(string name, string category, int categoryIndex, object value)
            : base(name, category, categoryIndex, value)
        { }

        public override string DisplayNameWithoutPrefix
        {
            get
            {
                // The raw property name is the resource key, looked up in the plug-in's culture.
                // GetString returns null for a missing key, and the raw name is shown instead.
                var localizedDisplayName = IfcViewerResources.ResourceManager.GetString(base.DisplayNameWithoutPrefix,
                                                                                        McContext.GetCulture());
                return localizedDisplayName ?? base.DisplayNameWithoutPrefix;
            }
        }
    }

    /// <summary>
    /// Class that describes an IFC property - a property directly stored in *IFC file.
    /// </summary>
    public class IfcProperty
    {
        public IfcProperty(string name, string category, object value)
            : this(name, category, -1, value)
        {}

        public IfcProperty(string name, string category, int categoryIndex, object value)
        {
            Name = name;
            Category = category;
            Value = value;
            CategoryIndex = categoryIndex;
        }

        /// <summary>
        /// Name of the IFC property.
        /// </summary>
        public string Name
        {
            get; private set;
        }

        /// <summary>
        /// Category (set) of the IFC property.
        /// </summary>
        public string Category
        {
            get; private set;
        }

        /// <summary>
        /// Category (set) index of the IFC property.
        /// </summary>
        public int CategoryIndex { get; private set; }

        /// <summary>
        /// IFC property value.
        /// </summary>
        public object Value
        {
            get; set;
        }

        /// <summary>
        /// True if the property is part of IFC property category with unique name. Otherwise false (which indicates existance of "SetPrefix + PropertyIndex").
        /// </summary>
        public bool IsFromUniquelyNamedPropertySet
        {
            // -1 is the marker passed by the shorter constructor.
            get { return CategoryIndex == -1; }
        }

        public override string ToString()
        {
            // The index is printed as stored. For example, category "Pset", index 0, name "H" and
            // value 5 give "Pset0.H = 5".
            return string.Format("{0}{1}.{2} = {3}",
                                 Category,
                                 IsFromUniquelyNamedPropertySet ? string.Empty : CategoryIndex.ToString(),
                                 Name,
                                 Value);
        }
    }
}
