/*
 * Common base for every menu entry type, passing the backing section list to SectionElement.
 */
using VelveNix.Cfg;
using System.Collections.Generic;

namespace VelveNix.Models.Menus
{
    internal abstract class MenuItemBase : SectionElement
    {
        protected MenuItemBase(List<CfgSection> sections) : base(sections)
        {
        }
    }
}
