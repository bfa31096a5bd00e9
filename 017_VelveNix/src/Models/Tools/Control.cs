/*
 * Tool for a hosted control that stores ClassName and WindowName in the inherited Container. Width
 * and FixedWidth are in-memory auto-properties that start at 0 and false.
 */
using System.Collections.Generic;
using VelveNix.Cfg;

namespace VelveNix.Models.Tools
{
    internal class Control : ToolBase
    {
        private const string ClassNameKey = "ClassName";
        private const string WindowNameKey = "WindowName";

        public Control(List<CfgSection> sections) : base(sections)
        {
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
        /// Neither value is read from or written to the Container.
        /// </summary>
        public int Width { get; set; }
        public bool FixedWidth { get; set; }
    }
}
