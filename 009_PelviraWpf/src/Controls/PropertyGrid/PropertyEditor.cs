/*
 * Rebuilds the rows whenever SelectedObject changes. UpdateProperties reads the object's property
 * descriptors, from a per-type cache when CachePropertiesBySelectedObjectType is set, and has
 * PropertyItem.CreateItems turn them into rows. It then wraps the rows in a ListCollectionView
 * grouped by Category and publishes it through the read-only Properties property. IsReadOnly and
 * IsSortingEnabled are plain properties read only during that rebuild, so changing them takes
 * effect at the next selection change.
 */
using Pelvira;
using Pelvira.Runtime;
using Pelvira.Wpf.Controls.Common;
using Pelvira.Wpf.Controls.DocumentManager;
using Pelvira.Wpf.Controls.General;
using Pelvira.Wpf.Controls.PropertyGrid.Editors;
using Pelvira.Wpf.Controls.PropertyGrid.PropertyGridUtilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;

namespace Pelvira.Wpf.Controls.PropertyGrid
{
    /// <summary>
    /// Lists the properties of SelectedObject, one PropertyItem a property descriptor, grouped by category;
    /// its look is the style in Controls/PropertyGrid/PropertyGrid.xaml.
    /// </summary>
    public class PropertyGrid : Control
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            nameof(SelectedObject), typeof(object), typeof(PropertyGrid), new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).UpdateProperties()));

        /// <summary>
        /// Kept private so only this class can set Properties; PropertiesProperty below exposes the
        /// identifier for binding.
        /// </summary>
        private static readonly DependencyPropertyKey PropertiesPropertyKey = DependencyProperty.RegisterReadOnly(
            nameof(Properties), typeof(ICollectionView), typeof(PropertyGrid), new PropertyMetadata(null));

        public static readonly DependencyProperty PropertiesProperty = PropertiesPropertyKey.DependencyProperty;

        private readonly Dictionary<Type, PropertyDescriptorCollection> _propertiesByType = new Dictionary<Type, PropertyDescriptorCollection>();

        static PropertyGrid()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(PropertyGrid), new FrameworkPropertyMetadata(typeof(PropertyGrid)));
        }

        /// <summary>The object whose properties are listed.</summary>
        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        /// <summary>The rows of SelectedObject, grouped by their category.</summary>
        public ICollectionView Properties
        {
            get { return (ICollectionView)GetValue(PropertiesProperty); }
        }

        /// <summary>The descriptors are read once for each type of selected object instead of from each object.</summary>
        public bool CachePropertiesBySelectedObjectType { get; set; }
        public bool IsReadOnly { get; set; }
        public bool IsSortingEnabled { get; set; }
        public bool ShowDescriptionByTooltip { get; set; }

        private void UpdateProperties()
        {
            object selectedObject = SelectedObject;
            PropertyDescriptorCollection properties = null;
            // Descriptors are fetched when there is an object and caching is off or its type is
            // not cached yet; with caching, the descriptors of the first object of a type serve
            // later objects of that type. A null object leaves properties null, giving an empty
            // view.
            if (selectedObject != null && !(CachePropertiesBySelectedObjectType && _propertiesByType.TryGetValue(selectedObject.GetType(), out properties)))
            {
                properties = TypeDescriptor.GetProperties(selectedObject);
                if (CachePropertiesBySelectedObjectType)
                    _propertiesByType[selectedObject.GetType()] = properties;
            }
            var view = new ListCollectionView(PropertyItem.CreateItems(selectedObject, properties, IsReadOnly, IsSortingEnabled));
            // Without sorting, groups follow the order in which each category first appears among
            // the rows.
            view.GroupDescriptions.Add(new PropertyGroupDescription(nameof(PropertyItem.Category)));
            // Each change replaces the whole view, so anything bound to Properties gets a new
            // view.
            SetValue(PropertiesPropertyKey, view);
        }
    }
}
