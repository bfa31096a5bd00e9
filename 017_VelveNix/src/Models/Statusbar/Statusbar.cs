/*
 * Keeps the status bar items built from a set of configuration files in step with those files.
 * Refresh must run before Add, because Add indexes into the file list that Refresh stores. Refresh
 * merges the top-level "Statusbar" sections of all files and rebuilds the item list. Add attaches
 * a new section under the chosen file's Statusbar section, creating that section if it is absent.
 * Remove detaches an item's sections from their parents before dropping the item from the list.
 */
using VelveNix.Cfg;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace VelveNix.Models.Statusbar
{
    internal class Statusbar
    {
        private const string StatusbarKey = "Statusbar";

        private readonly ObservableCollection<StatusbarItemBase> _items;

        private List<ConfigurationFile> _files;

        public Statusbar()
        {
            _items = new ObservableCollection<StatusbarItemBase>();
        }

        public ObservableCollection<StatusbarItemBase> Items => _items;

        public void Refresh(List<ConfigurationFile> files)
        {
            _files = files;
            _items.Clear();
            var sections = files
                .SelectMany(x => x.Root.Children)
                .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);

            // If no file has a Statusbar section, the list stays empty after the Clear above.
            if (sections.ContainsKey("Statusbar"))
            {
                var statusbarItems = sections["Statusbar"]
                    .SelectMany(x => x.Children)
                    .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                    .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);
                foreach (var sectionItem in statusbarItems)
                {
                    // A "sep" group becomes a separator only when none of its sections has
                    // properties. Otherwise it falls through and is classified like any other
                    // group: an Intername property makes it a StatusbarItem, and anything else
                    // makes it a StatusbarControl.
                    if (sectionItem.Key.StartsWith("sep"))
                    {
                        if (sectionItem.Value.All(x => x.Properties.Count == 0))
                        {
                            this._items.Add(new StatusbarSeparator(sectionItem.Value));
                            continue;
                        }
                    }

                    if (sectionItem.Value.Any(x => x.Properties.ContainsKey("Intername")))
                        this._items.Add(new StatusbarItem(sectionItem.Value));
                    else
                        this._items.Add(new StatusbarControl(sectionItem.Value));
                }
            }
        }

        public void Add(StatusbarItemBase item, CfgSection section, int fileIndex)
        {
            var file = _files[fileIndex];
            var statusbarSection = file.Root.Children.FirstOrDefault(x => string.Equals(x.Name, StatusbarKey, StringComparison.OrdinalIgnoreCase));
            if (statusbarSection == null)
            {
                statusbarSection = new CfgSection(StatusbarKey) { Parent = file.Root };
                file.Root.Children.Add(statusbarSection);
            }
            statusbarSection.Children.Add(section);
            section.Parent = statusbarSection;
            Items.Add(item);
        }

        public void Remove(StatusbarItemBase item)
        {
            item.RemoveFromParents();
            Items.Remove(item);
        }
    }
}
