using VelveNix.Models.Ribbon;
using VelveNix.Properties;
using VelveNix.ViewModels.General;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;

namespace VelveNix.ViewModels.Ribbon
{
    /// <summary>
    /// Represents a panel break in the content of a ribbon.
    /// </summary>
    internal class RibbonPanelBreakViewModel : RibbonItemViewModel
    {
        #region Private fields

        /// <summary>
        /// A panel break has no editable properties; only the read-only Id is shown.
        /// </summary>
        private readonly RibbonPanelBreak _panelBreak;

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new instance of <see cref="RibbonPanelBreakViewModel"/> with the specified <see cref="RibbonPanelBreak"/>
        /// and a reference to the parent.
        /// </summary>
        /// <param name="panelBreak"></param>
        /// <param name="parent"></param>
        public RibbonPanelBreakViewModel(RibbonPanelBreak panelBreak, _TreeItemViewModel parent) : base(panelBreak, parent)
        {
            // Its position inside the panel source is handled by
            // RibbonPanelSourceViewModel.AdjustPanelBreakPosition.
            _panelBreak = panelBreak;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        public override string ItemName => Resources.TreeItem_RibbonPanelBreak;

        /// <summary>
        /// Gets the hint of the item.
        /// </summary>
        public override string Hint => Resources.Hint_RibbonPanelBreak;

        /// <summary>
        /// Gets the Id of the RibbonPanelBreak.
        /// </summary>
        [PropertyOrder(0)]
        [ReadOnly(true)]
        public string Id => _panelBreak.Id;

        #endregion
    }
}
