/*
 * Status bar entry type whose id, class name, window name, width and fixed-width flag are held in
 * memory only, not in its sections.
 */
using VelveNix.Cfg;
using System.Collections.Generic;

namespace VelveNix.Models.Statusbar
{
    internal class StatusbarProperty : StatusbarItemBase
    {
        private readonly string _className;

        public StatusbarProperty(List<CfgSection> sections) : base(sections)
        {
        }

        public int Id { get; set; }

        public string ClassName => _className;

        public string WindowName { get; set; }

        public int Width { get; set; }

        public bool FixedWidth { get; set; }
    }
}
