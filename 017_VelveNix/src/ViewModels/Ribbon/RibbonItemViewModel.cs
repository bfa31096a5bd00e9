using VelveNix.Models.Ribbon;
using VelveNix.ViewModels.General;

namespace VelveNix.ViewModels.Ribbon
{
    /// <summary>
    /// Represents an element that can be part of a ribbon panel.
    /// </summary>
    internal abstract class RibbonItemViewModel : _TreeItemViewModel
    {
        #region Constructor

        /// <summary>
        /// Creates a new instance of <see cref="RibbonItemViewModel"/> with the specified <see cref="RibbonItem"/>
        /// and a reference to the parent.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="parent"></param>
        protected RibbonItemViewModel(RibbonItem item, _TreeItemViewModel parent) : base(item, parent)
        {
        }

        #endregion
    }
}
