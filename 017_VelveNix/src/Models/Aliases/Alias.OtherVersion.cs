/*
 * Presents one configuration property as an alias. The property name is the alias name and the
 * property value is the intername, and setters write through to the property.
 */
using VelveNix.Cfg;

namespace VelveNix.Models.Aliases
{
    internal class Alias
    {
        private readonly CfgProperty _property;

        public Alias(CfgProperty property)
        {
            _property = property;
        }

        public string Intername
        {
            get => _property.Value;
            set => _property.Value = value;
        }

        public string Name
        {
            get => _property.Name;
            set => _property.Name = value;
        }

        public CfgProperty Property => _property;
    }
}
