/*
 * Toolbar item that adds only an Intername, read and written through the inherited Container under
 * the key "Intername".
 */
using System.Collections.Generic;
using VelveNix.Cfg;

namespace VelveNix.Models.Toolbars
{
    internal class ToolbarButton : ToolbarItemBase
    {
        private const string InternameKey = "Intername";

        public ToolbarButton(List<CfgSection> sections) : base(sections)
        {
        }

        public string Intername
        {
            get { return Container.GetString(InternameKey); }
            set { Container.SetString(InternameKey, value); }
        }
    }
}
