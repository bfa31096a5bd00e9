/*
 * Common base for toolbar items, giving each a DisplayName stored in the inherited Container under
 * the key "Name", the same key Toolbar uses for its own display name.
 */
using System.Collections.Generic;
using VelveNix.Cfg;

namespace VelveNix.Models.Toolbars
{
    internal abstract class ToolbarItemBase : SectionElement
    {
        private const string DisplayNameKey = "Name";

        protected ToolbarItemBase(List<CfgSection> sections) : base(sections)
        {         
        }

        public string DisplayName
        {
            get { return Container.GetString(DisplayNameKey); }
            set { Container.SetString(DisplayNameKey, value); }
        }
    }
}
