/*
 * Toolbar item for a hosted control: Intername, ClassName and WindowName go through the inherited
 * Container by key. Width and FixedWidth are plain auto-properties, so they are not written to the
 * Container.
 */
using System.Collections.Generic;
using VelveNix.Cfg;

namespace VelveNix.Models.Toolbars
{
    internal class ToolbarControl : ToolbarItemBase
    {
        private const string InternameKey = "Intername";
        private const string ClassNameKey = "ClassName";
        private const string WindowNameKey = "WindowName";

        public ToolbarControl(List<CfgSection> sections) : base(sections)
        {
        }

        public string Intername
        {
            get { return Container.GetString(InternameKey); }
            set { Container.SetString(InternameKey, value); }
        }

        public string ClassName
        {
            get { return Container.GetString(ClassNameKey); }
            set { Container.SetString(ClassNameKey, value); }
        }

        public string WindowName
        {
            get { return Container.GetString(WindowNameKey); }
            set { Container.SetString(WindowNameKey, value); }
        }

        /// <summary>
        /// These start at 0 and false, and neither is read from the sections passed to the
        /// constructor.
        /// </summary>
        public int Width { get; set; }
        public bool FixedWidth { get; set; }
    }
}
