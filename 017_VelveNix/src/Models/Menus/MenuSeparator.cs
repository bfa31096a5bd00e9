/*
 * Menu separator that keeps its sections but exposes no properties of its own.
 */
using VelveNix.Cfg;
using System.Collections.Generic;

namespace VelveNix.Models.Menus
{
    internal class MenuSeparator : MenuItemBase
    {
        public MenuSeparator(List<CfgSection> sections) : base(sections)
        {
        }
    }
}
