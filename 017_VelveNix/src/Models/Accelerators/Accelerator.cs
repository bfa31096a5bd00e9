/*
 * Presents the same-named accelerator properties gathered from one or more configuration files as
 * one editable entry; name and shortcut are read and written on the last property, while the
 * parent section comes from the first.
 */
using VelveNix.Cfg;

namespace VelveNix.Models.Accelerators
{
    internal class Accelerator : CustomizationElement
    {
        private readonly List<CfgProperty> _properties;

        /// <summary>
        /// An empty list makes every member except RemoveFromParent throw, because Last and First
        /// need an element.
        /// </summary>
        public Accelerator(List<CfgProperty> properties)
        {
            _properties = properties;
        }

        public string Intername
        {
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
            foreach (var prop in _properties)
            {
                prop.ParentSection.Properties.Remove(prop.Name);
                prop.ParentSection = null;
            }
        }

        public CfgSection ParentSection => _properties.First().ParentSection;

        public List<CfgProperty> Properties => _properties;
    }
}
