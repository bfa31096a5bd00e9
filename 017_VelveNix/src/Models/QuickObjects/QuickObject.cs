/*
 * Builds an editable checkbox list for one object from its config sections. Every property of
 * every section is grouped by name, ignoring case, and each group becomes one QuickObjectProperty
 * inside a single category named "Properties".
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VelveNix.Cfg;

namespace VelveNix.Models.QuickObjects
{
    internal class QuickObject : SectionElement
    {
        private readonly ObservableCollection<QuickObjectPropertyCategory> _categories;

        public QuickObject(List<CfgSection> sections) : base(sections)
        {
            _categories = new ObservableCollection<QuickObjectPropertyCategory>();

            // A property named "Visible" in two sections yields one entry backed by both
            // CfgProperty objects.
            var propertiesByName = sections
                .SelectMany(x => x.Properties)
                .GroupBy(y => y.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(g => g.Key, g => g.ToList(), StringComparer.OrdinalIgnoreCase);

            var category = new QuickObjectPropertyCategory {Name = "Properties"};
            foreach (var keyValue in propertiesByName)
            {
                var item = new QuickObjectProperty(keyValue.Value);
                category.Properties.Add(item);
            }

            _categories.Add(category);
        }

        public string? Name => Container.GetName();
        
        public string? ClassName { get; set; }

        public ObservableCollection<QuickObjectPropertyCategory> Categories => _categories;
    }
}
