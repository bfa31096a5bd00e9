/*
 * Plain menu entry that Menu builds for groups with no child sections and no CustomId property,
 * with an internal name and a display name stored as section properties.
 */
using VelveNix.Cfg;
using System.Collections.Generic;

namespace VelveNix.Models.Menus
{
    internal class MenuItem : MenuItemBase
    {
        private const string InternameKey = "Intername";
        private const string DisplayNameKey = "Name";

        public MenuItem(List<CfgSection> sections) : base(sections)
        {
        }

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
    }
}
