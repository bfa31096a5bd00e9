/*
 * Toolbar item with no members of its own; only its type marks it as a separator.
 */
using System.Collections.Generic;
using VelveNix.Cfg;

namespace VelveNix.Models.Toolbars
{
    internal class ToolbarSeparator : ToolbarItemBase
    {
        public ToolbarSeparator(List<CfgSection> sections) : base(sections)
        {

        }
    }
}
