/*
 * Wraps a group of same-named config sections as a menu entry carrying a numeric custom id, an
 * icon and a display name, each read from and written to a named property through the base class's
 * Container.
 */
using VelveNix.Cfg;
using System.Collections.Generic;
using System.Globalization;

namespace VelveNix.Models.Menus
{
    internal class CustomMenuItem : MenuItemBase
    {
        private const string CustomIdKey = "CustomId";
        private const string IconKey = "Icon";
        private const string DisplayNameKey = "Name";

        public CustomMenuItem(List<CfgSection> sections) : base(sections)
        {
        }

        /// <summary>
        /// Read from and stored under the "CustomId" property in the sections.
        /// </summary>
        public int CustomId
        {
            // Parses with invariant culture, so "42" yields 42 in any locale; a missing or
            // non-numeric value yields 0 rather than throwing.
            get => int.TryParse(Container.GetString(CustomIdKey), NumberStyles.Integer, CultureInfo.InvariantCulture, out var id) ? id : 0;
            set => Container.SetInt(CustomIdKey, value);
        }

        public string? Icon
        {
            get => Container.GetString(IconKey);
            set => Container.SetString(IconKey, value);
        }

        public string? DisplayName
        {
            get => Container.GetString(DisplayNameKey);
            set => Container.SetString(DisplayNameKey, value);
        }
    }
}
