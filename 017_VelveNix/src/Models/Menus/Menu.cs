/*
 * Builds a menu tree from config sections. Each menu registers its Uid with UidTracker, pools the
 * child sections of all its sections and groups them by name, ignoring case. Each group becomes a
 * separator, a nested Menu, a custom item or a plain item. Nesting recurses through this
 * constructor, so the whole subtree is built when the top menu is constructed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VelveNix.Cfg;

namespace VelveNix.Models.Menus
{
    internal class Menu : MenuItemBase
    {
        private readonly ObservableCollection<MenuItemBase> _items;
        private const string InternameKey = "Intername";
        private const string DisplayNameKey = "Name";

        public Menu(List<CfgSection> sections) : base(sections)
        {
            UidTracker.Instance.AddUid(Uid, nameof(Menu));
            _items = new ObservableCollection<MenuItemBase>();
            IsMainMenu = false;
            // Same-named children from different parent sections merge, so "File" and "file"
            // become one item backed by both sections.
            var sectionsDictionary = sections
                .SelectMany(x => x.Children)
                .GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase)
                .ToDictionary(x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);

            foreach (var sectionKeyValue in sectionsDictionary)
            {
                // The order of the tests matters: a "sep" name wins even when the sections have
                // children, and any child section makes a submenu before CustomId is checked.
                if (sectionKeyValue.Key.StartsWith("sep"))
                    this._items.Add(new MenuSeparator(sectionKeyValue.Value));
                else if (sectionKeyValue.Value.Any(x => x.Children.Any()))
                    this._items.Add(new Menu(sectionKeyValue.Value));
                else if (sectionKeyValue.Value.Any(x => x.Properties.ContainsKey("CustomId")))
                    this._items.Add(new CustomMenuItem(sectionKeyValue.Value));
                else
                    this._items.Add(new MenuItem(sectionKeyValue.Value));
            }
        }

        public ObservableCollection<MenuItemBase> Items => _items;
        public string? Intername
        {
            get => Container.GetString(InternameKey);
            set => Container.SetString(InternameKey, value);
        }

        public string? DisplayName
        {
            get => Container.GetString(DisplayNameKey);
            set => Container.SetString(DisplayNameKey, value);
        }
        public bool IsMainMenu { get; set; }
    }
}
