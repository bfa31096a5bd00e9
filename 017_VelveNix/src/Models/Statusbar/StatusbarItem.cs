/*
 * Status bar entry that Statusbar builds when any of its sections has an Intername property,
 * exposing that name and an LbMenu string, both read and written by key through the Container.
 */
using VelveNix.Cfg;
using System.Collections.Generic;

namespace VelveNix.Models.Statusbar
{
    internal class StatusbarItem : StatusbarItemBase
    {
        private const string InternameKey = "Intername";
        private const string LbMenuKey = "LbMenu";

        public StatusbarItem(List<CfgSection> sections) : base(sections)
        {
        }

        public string? Intername
        {
            get => Container.GetString(InternameKey);
            set => Container.SetString(InternameKey, value);
        }

        public string? LbMenu
        {
            get => Container.GetString(LbMenuKey);
            set => Container.SetString(LbMenuKey, value);
        }
    }
}
