/*
 * Base for tools: Intername and LocalName are read and written through the inherited Container on
 * each access, while Category is a plain in-memory string that starts null.
 */
using System.Collections.Generic;
using VelveNix.Cfg;

namespace VelveNix.Models.Tools
{
    internal class ToolBase : SectionElement
    {
        private const string InternameKey = "Intername";
        private const string LocalNameKey = "LocalName";

        public ToolBase(List<CfgSection> sections) : base(sections)
        {
        }

        public string Category { get; set; }


        public string Intername
        {
            get { return Container.GetString(InternameKey); }
            set { Container.SetString(InternameKey, value); }
        }

        public string LocalName
        {
            get { return Container.GetString(LocalNameKey); }
            set { Container.SetString(LocalNameKey, value); }
        }
    }
}
