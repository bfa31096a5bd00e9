/*
 * Abstract base for menu entries in the tree. It keeps the wrapped MenuItemBase, also handed to
 * the base class, so drag-and-drop code can reach the model through GetModel.
 */
using VelveNix.Models.Menus;
using VelveNix.ViewModels.General;

namespace VelveNix.ViewModels.Menus
{
    internal abstract class MenuItemBaseViewModel : SectionElementViewModel
    {
        #region Fields

        private readonly MenuItemBase _item;

        #endregion // Fields
        
        #region Constructors

        protected MenuItemBaseViewModel(MenuItemBase item, TreeItemViewModel parent) : base(item, parent)
        {
            _item = item;
        }

        #endregion // Constructors

        #region Public Methods

        public MenuItemBase GetModel()
        {
            return _item;
        }

        #endregion // Public Methods
    }
}
