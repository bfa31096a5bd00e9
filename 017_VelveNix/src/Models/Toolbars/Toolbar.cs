/*
 * Builds a toolbar from one or more config sections, registering its Uid and turning the sections'
 * child sections into typed items. Children with the same name in different sections are merged
 * case-insensitively, so one item can draw on several sections. Name, Intername and ShowTextLabels
 * are read and written through the inherited Container, while ToolbarPosition and IsTopLevel live
 * only in memory.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VelveNix.Cfg;

namespace VelveNix.Models.Toolbars
{
    internal class Toolbar : SectionElement
    {
        private readonly ObservableCollection<ToolbarItemBase> _items;

        public enum Position
        {
            Float = 0,
            Left = 1,
            Top = 2,
            Right = 3,
            Bottom = 4
        }

        private const string InternameKey = "Intername";
        private const string DisplayNameKey = "Name";
        private const string ShowTextLabelsKey = "ShowTextLabels";

        public Toolbar(List<CfgSection> sections) : base(sections)
        {
            // Uid comes from the base class, whose constructor has already run at this point.
            UidTracker.Instance.AddUid(Uid, nameof(Toolbar));

            _items = new ObservableCollection<ToolbarItemBase>();

            // Example: a child "Sep1" in one section and "SEP1" in another fall into one group and
            // yield one separator built from both sections.
            var childSections = sections.SelectMany(x => x.Children).GroupBy(x => x.Name, StringComparer.OrdinalIgnoreCase).ToDictionary(
                x => x.Key, x => x.ToList(), StringComparer.OrdinalIgnoreCase);

            foreach (var section in childSections)
            {
                // Any name beginning with "sep" in any case becomes a separator, whatever
                // properties its sections hold.
                if (section.Key.StartsWith("sep", StringComparison.OrdinalIgnoreCase))
                {
                    _items.Add(new ToolbarSeparator(section.Value));
                }
                else
                {
                    // ClassName is checked before intername, so a group with both becomes a
                    // control, and a group with neither adds no item.
                    if (section.Value.Any(x => x.Properties.ContainsKey("ClassName")))
                    {
                        _items.Add(new ToolbarControl(section.Value));
                    }
                    else if (section.Value.Any(x => x.Properties.ContainsKey("intername")))
                    {
                        _items.Add(new ToolbarButton(section.Value));
                    }
                }
            }
        }

        public ObservableCollection<ToolbarItemBase> Items
        {
            get { return _items; }
        }

        public string Intername
        {
            get { return Container.GetString(InternameKey); }
            set { Container.SetString(InternameKey, value); }
        }

        public string DisplayName
        {
            get { return Container.GetString(DisplayNameKey); }
            set { Container.SetString(DisplayNameKey, value); }
        }

        public Models.CFG.Toolbars.ToolbarPosition ToolbarPosition { get; set; }


        public bool ShowTextLabels
        {
            // Only a stored 1 reads as true; 0, 2 or any other value reads as false, and the
            // setter writes only 1 or 0.
            get { return Container.GetInt(ShowTextLabelsKey) == 1; }
            set { Container.SetInt(ShowTextLabelsKey, value ? 1 : 0); }
        }

        public bool IsTopLevel { get; set; }
    }
}
