/*
 * Status bar entry that Statusbar builds for section groups without an Intername property. Class
 * name, window name and intername are stored as section properties, while Id lives only in this
 * object.
 */
using VelveNix.Cfg;
using System.Collections.Generic;

namespace VelveNix.Models.Statusbar
{
    internal class StatusbarControl : StatusbarItemBase
    {
        private const string ClassNameKey = "ClassName";
        private const string WindowNameKey = "WindowName";
        private const string InternameKey = "Intername";

        public StatusbarControl(List<CfgSection> sections) : base(sections)
        {
        }

        public int Id { get; set; }

        public string? ClassName
        {
            get => Container.GetString(ClassNameKey);
            set => Container.SetString(ClassNameKey, value);
        }

        public string? WindowName
        {
            get => Container.GetString(WindowNameKey);
            set => Container.SetString(WindowNameKey, value);
        }

        /// <summary>
        /// Setting a value here makes the next Statusbar.Refresh build these sections as a
        /// StatusbarItem instead.
        /// </summary>
        public string? Intername
        {
            get => Container.GetString(InternameKey);
            set => Container.SetString(InternameKey, value);
        }
    }
}
