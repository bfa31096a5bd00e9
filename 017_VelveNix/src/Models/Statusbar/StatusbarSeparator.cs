/*
 * Status bar separator, built from a "sep" group whose sections have no properties.
 */
using VelveNix.Cfg;
using System.Collections.Generic;

namespace VelveNix.Models.Statusbar
{
    internal class StatusbarSeparator : StatusbarItemBase
    {
        public StatusbarSeparator(List<CfgSection> sections) : base(sections)
        {
        }
    }
}
