/*
 * Chooses a context menu item's container style by the item's runtime type: one style for
 * MenuCommandBase items, another for RoutedUICommand items, and the base selector's result for
 * anything else.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
  public class ContextMenuItemContainerStyleSelector : StyleSelector
  {
    private Style _menuCommandStyle;
    private Style _routedUICommandStyle;

    public ContextMenuItemContainerStyleSelector(Style menuCommandStyle, 
      Style routedUICommandStyle)
    {
      _menuCommandStyle = menuCommandStyle;
      _routedUICommandStyle = routedUICommandStyle;
    }

    public override Style SelectStyle(object item, DependencyObject container)
    {
      // MenuCommandBase is tested first, so it wins for any item matching both checks.
      if( item is MenuCommandBase )
      {
        return _menuCommandStyle;     
      }
      else if( item is RoutedUICommand )
      {
        return _routedUICommandStyle;
      }

      return base.SelectStyle(item, container);
    }
  }
}
