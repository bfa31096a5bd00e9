/*
 * Wraps a list of configuration properties as one keyboard accelerator. Edits go straight to those
 * properties.
 */
using System.Collections.Generic;
using System.Linq;
using VelveNix.Cfg;
using VelveNix.Helpers;

namespace VelveNix.Models.Accelerators
{
    internal class Accelerator : CustomizationElement
    {
        private readonly List<CfgProperty> _properties;

        public Accelerator(List<CfgProperty> properties)
        {
            _properties = properties;
        }

        public string Intername
        {
            // The last property supplies both values: its name is the intername and its value is
            // the shortcut. Last and First throw on an empty list.
            get => _properties.Last().Name;
            set => _properties.Last().Name = value;
        }

        public string Shortcut
        {
            get => _properties.Last().Value;
            set => _properties.Last().Value = value;
        }

        public void RemoveFromParent()
        {
            foreach (var property in _properties)
            {
                // Each property is removed from its section by name before its back-reference to
                // that section is cleared.
                property.ParentSection.Properties.Remove(property.Name);
                property.ParentSection = null;
            }
        }

        public CfgSection ParentSection => _properties.First().ParentSection;
        public List<CfgProperty> Properties => _properties;
    }
}
