/*
 * Presents the Aliases section of one configuration file as an observable list, each entry mapping
 * an alias name (the property name) to an intername (the property value). AliasFile keeps that
 * list and the section in step when aliases are added or removed, and saving goes through the
 * underlying file.
 */
using System.Collections.ObjectModel;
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

    internal class AliasFile
    {
        private readonly ObservableCollection<Alias> _aliases;
        private readonly ConfigurationFile _file;

        public AliasFile(string fileName)
        {
            _aliases = new ObservableCollection<Alias>();
            // A null file name starts from a new ConfigurationFile instead of loading one from
            // disk.
            _file = fileName == null ? new ConfigurationFile() : ConfigurationFile.Load(fileName);

            var aliasesSection = _file.Root["Aliases"];
            if (aliasesSection == null)
            {
                return;
            }
            foreach (var prop in aliasesSection.Properties)
            {
                // Entries named "@" stay in the section but are left out of the list.
                if (prop.Name == "@")
                {
                    continue;
                }
                var command = new Alias(prop);
                _aliases.Add(command);
            }
        }


        public ObservableCollection<Alias> Aliases => _aliases;

        public bool WasChanged => _file.WasChanged;

        public void Save(string fileName, bool forceSave)
        {
            _file.Save(fileName, forceSave);
        }

        public void AddAlias(Alias alias)
        {
            var aliasSection = _file.Root["Aliases"];
            // Without an Aliases section the alias is neither stored nor listed.
            if (aliasSection != null)
            {
                alias.Property.ParentSection = aliasSection;
                aliasSection.Properties.Add(alias.Property);
                Aliases.Add(alias);
            }
        }

        public void RemoveAlias(string name)
        {
            var aliasSection = _file.Root["Aliases"];
            if (aliasSection != null)
            {
                aliasSection.Properties.Remove(name);
                // The list entry is matched case-insensitively and only the first match is
                // removed; with no Aliases section nothing changes at all.
                var alias = Aliases.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
                if (alias != null)
                {
                    Aliases.Remove(alias);
                }
            }
        }
    }
}
