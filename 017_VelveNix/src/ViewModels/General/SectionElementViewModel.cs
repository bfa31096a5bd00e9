/*
 * Wraps a section element as a tree node whose UID and container files appear in an Xceed property
 * grid, with the UID ordered first. With no element the UID reads empty, and the files are joined
 * one per line.
 */
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using VelveNix.Models;

namespace VelveNix.ViewModels.General
{
    internal class SectionElementViewModel : TreeItemViewModel
    {
        private readonly SectionElement _element;

        public SectionElementViewModel(SectionElement element, TreeItemViewModel parent) : base(parent)
        {
            _element = element;

        }

        /// <summary>
        /// UID
        /// </summary>
        [PropertyOrder(0)]
        public string Uid => _element != null ? _element.Uid : string.Empty;

        /// <summary>
        /// Файлы
        /// </summary>
        [PropertyOrder(50)]
        public string ContainerFiles => string.Join("\n", _element.ContainerFiles);


    }
}
