/*
 * Presents a group of same-named config properties as one checkbox. The name comes from the first
 * property, the state is read from and written to the last one, and only the value "1" counts as
 * checked.
 */
using System.Collections.Generic;
using System.Linq;
using VelveNix.Cfg;

namespace VelveNix.Models.QuickObjects
{
    internal class QuickObjectProperty
    {
        private readonly List<CfgProperty> _properties;

        public QuickObjectProperty(List<CfgProperty> properties)
        {
            _properties = properties;
        }

        public string? Name => _properties.First().Name;

        public bool IsChecked
        {
            get => _properties.Last().Value == "1";
            set => _properties.Last().Value = value ? "1" : "0";
        }
    }
}
