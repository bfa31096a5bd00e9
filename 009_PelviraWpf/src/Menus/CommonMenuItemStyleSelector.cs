/*
 * Chooses a menu item container style from the run-time type of the bound item, and looks the
 * style up by resource key from the container up through the resource tree. Symbol view models get
 * the symbol styles, other menu item view models get the base menu style, and UI commands get the
 * command style. Any other item gets no style, and neither does a container that is not a
 * FrameworkElement.
 */
using System.Windows;
using System.Windows.Controls;
using Pelvira.Wpf.Controls;

namespace Pelvira.Wpf.Menus {
    public class CommonMenuItemStyleSelector : StyleSelector {
        private static CommonMenuItemStyleSelector _instance;
        public static CommonMenuItemStyleSelector Instance {
            // Created on first access and reused after that, so one selector can be shared by
            // every menu.
            get { return _instance ?? (_instance = new CommonMenuItemStyleSelector()); }
        }

        public override Style SelectStyle(object item, DependencyObject container) {
            FrameworkElement fe = container as FrameworkElement;
            if (fe == null)
                return null;

            Style style = null;
            if (item is MenuItemViewModel) {
                // The most derived symbol type is tested first because it also passes the next
                // check: it derives from the submenu type, which derives from the symbol item
                // type.
                if (item is McMenuService.SymbolsMenuItemViewModel) {
                    style = FindStyle(fe, McMenuService.SymbolsMenuItemStyleKey);
                }
                else if (item is McMenuService.SymbolsSubmenuItemViewModel || item is McMenuService.SymbolMenuItemViewModel) {
                    style = FindStyle(fe, McMenuService.SymbolMenuItemStyleKey);
                }
                else {
                    style = FindStyle(fe, McMenuService.MenuItemBaseStyleKey);
                }
            }
            else if (item is ViewModels.Commands.UICommand) {
                style = FindStyle(fe, McMenuService.UICommandBaseStyleKey);
            }
            return style;
        }

        private Style FindStyle(FrameworkElement fe, object resourceKey) {
            if (fe == null)
                return null;
            return fe.TryFindResource(resourceKey) as Style;
        }
    }
}
