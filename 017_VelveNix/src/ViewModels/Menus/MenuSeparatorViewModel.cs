/*
 * Tree view model for a menu separator that adds no state to the base class, showing a fixed
 * dashed label and the separator hint resource.
 */
using VelveNix.Models.Menus;

namespace VelveNix.ViewModels.Menus
{
    class MenuSeparatorViewModel : MenuItemBaseViewModel
    {
        public MenuSeparatorViewModel(MenuSeparator separator, ViewModels.General.TreeItemViewModel parent) : base(separator, parent) { }
        public override string ItemName
        {
            get
            {
                return "-----";
            }
        }
        public override string Hint
        {
            get
            {
                return Properties.Resources.Hint_Separator;
            }
        }
    }
}
