/*
 * Shared base for status bar entries. Display name and description are stored as section
 * properties through the Container, while Style, RSide and Icon are plain in-memory values.
 */
using VelveNix.Cfg;
using System.Collections.Generic;

namespace VelveNix.Models.Statusbar
{
    internal abstract class StatusbarItemBase : SectionElement
    {
        protected StatusbarItemBase(List<CfgSection> sections) : base(sections)
        {
        }

        public int Style { get; set; }
        public bool RSide { get; set; }
        private const string DisplayNameKey = "DispName";

        public string? DisplayName
        {
            get => Container.GetString(DisplayNameKey);
            set => Container.SetString(DisplayNameKey, value);
        }

        private const string DescriptionKey = "Description";

        public string? Description
        {
            get => Container.GetString(DescriptionKey);
            set => Container.SetString(DescriptionKey, value);
        }
        public bool Icon { get; set; }

        /// <summary>
        /// The values are not consecutive: ResizeableButton is 8, so converting an int Style must
        /// not assume a dense 0–3 range.
        /// </summary>
        public enum StatusbarItemStyle
        {
            TextField = 0,
            Borderless = 1,
            StandardButton = 2,
            ResizeableButton = 8,
        }
    }
}
