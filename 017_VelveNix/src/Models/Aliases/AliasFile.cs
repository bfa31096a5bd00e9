/*
 * Loads an alias configuration file, or starts an empty one when no file name is given. The Alias
 * objects built from its "Aliases" section live in an observable collection. Because each Alias
 * writes to its underlying property, the changed state and Save both delegate to the configuration
 * file.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using VelveNix.Cfg;

namespace VelveNix.Models.Aliases
{
    internal class AliasFile
    {
        private readonly ObservableCollection<Alias> _aliases;
        private readonly ConfigurationFile _file;

        public AliasFile(string? fileName)
        {
            _aliases = new ObservableCollection<Alias>();
            _file = fileName == null ? new ConfigurationFile() : ConfigurationFile.Load(fileName);
            CfgSection aliases = _file.Root["Aliases"];
            if (aliases != null)
            {
                foreach (CfgProperty property in aliases.Properties)
                {
                    // A property named "@" in the section is not shown as an alias.
                    if (property.Name != "@")
                    {
                        var alias = new Alias(property);
                        _aliases.Add(alias);
                    }
                }
            }
        }

        public ObservableCollection<Alias> Aliases => _aliases;

        public bool WasChanged => _file.WasChanged;

        public void Save(string? fileName, bool forceSave)
        {
            _file.Save(fileName, forceSave);
        }

        public void AddAlias(Alias alias)
        {
            CfgSection? section = _file.Root["Aliases"];
            // Without an "Aliases" section the alias is silently not added. The parent link is set
            // before the property joins the section.
            if (section != null)
            {
                alias.Property.ParentSection = section;
                section.Properties.Add(alias.Property);
                Aliases.Add(alias);
            }
        }

        public void RemoveAlias(string name)
        {
            CfgSection? section = _file.Root["Aliases"];
            if (section != null)
            {
                // The property is removed from the section by name. Separately, the first alias in
                // the collection whose name matches while ignoring case is removed.
                section.Properties.Remove(name);

                Alias? test = Aliases.FirstOrDefault(x =>string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));

                if (test != null)
                {
                    Aliases.Remove(test);
                }
            }
        }
    }
}
