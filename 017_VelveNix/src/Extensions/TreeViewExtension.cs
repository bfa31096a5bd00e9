/*
 * Adds two WPF attached properties. SelectItemOnRightClick, set on a TreeView, subscribes a
 * preview right-button handler that focuses the item under the pointer.
 * IsBroughtIntoViewWhenExpanded, set on a TreeViewItem, subscribes to Expanded so that expanding
 * scrolls the item and its content into view. Setting either property to true subscribes a shared
 * static handler and false unsubscribes it, so no per-control state is kept.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;


namespace VelveNix.Extensions
{
  internal static class TreeViewExtension
  {
    public static readonly DependencyProperty SelectItemOnRightClickProperty =
      DependencyProperty.RegisterAttached("SelectItemOnRightClick", typeof(bool), typeof(TreeViewExtension),
        new UIPropertyMetadata(false, OnSelectItemOnRightClickChanged));


    public static readonly DependencyProperty IsBroughtIntoViewWhenExpandedProperty =
      DependencyProperty.RegisterAttached("IsBroughtIntoViewWhenExpanded", typeof(bool), typeof(TreeViewExtension),
        new UIPropertyMetadata(false,
          OnIsBroughtIntoViewWhenExpandedChanged));


    public static bool GetSelectItemOnRightClick(DependencyObject d)
    {
      return (bool)d.GetValue(SelectItemOnRightClickProperty);
    }

    public static void SetSelectItemOnRightClick(DependencyObject d, bool value)
    {
      d.SetValue(SelectItemOnRightClickProperty, value);
    }

    private static void OnSelectItemOnRightClickChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      bool newValue = (bool)e.NewValue;

      // Only a TreeView is hooked; on other elements the value is stored but has no effect.
      if (d is TreeView treeView)
      {
        if (newValue)
        {
          treeView.PreviewMouseRightButtonDown += OnPreviewMouseRightButtonDown;
        }
        else
        {
          treeView.PreviewMouseRightButtonDown -= OnPreviewMouseRightButtonDown;
        }
      }
    }

    private static void OnPreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
      // This retrieves the TreeViewItem that was the OriginalSource
      // of the MouseRightButtonDownEvent.
      TreeViewItem treeViewItem =
        VisualUpwardSearch(e.OriginalSource as DependencyObject);

      // Focusing a TreeViewItem selects it, and marking the event handled keeps other handlers of
      // this right-click from running. A click outside any item is left untouched.
      if (treeViewItem != null)
      {
        treeViewItem.Focus();
        e.Handled = true;
      }
    }

    /// <summary>
    /// Climbs visual parents from the clicked element to the nearest TreeViewItem, returning null
    /// when none lies above it.
    /// </summary>
    public static TreeViewItem VisualUpwardSearch(DependencyObject source)
    {
      while (source != null && source is not TreeViewItem)
        source = VisualTreeHelper.GetParent(source);

      return source as TreeViewItem;
    }

    public static bool GetIsBroughtIntoViewWhenExpanded(TreeViewItem treeViewItem)
    {
      return (bool)treeViewItem.GetValue(IsBroughtIntoViewWhenExpandedProperty);
    }

    public static void SetIsBroughtIntoViewWhenExpanded(TreeViewItem treeViewItem, bool value)
    {
      treeViewItem.SetValue(IsBroughtIntoViewWhenExpandedProperty, value);
    }

    private static void OnIsBroughtIntoViewWhenExpandedChanged(
      DependencyObject depObj, DependencyPropertyChangedEventArgs e)
    {
      if (depObj is not TreeViewItem item)
        return;

      if (e.NewValue is not bool)
        return;

      if ((bool)e.NewValue)
        item.Expanded += OnTreeViewItemExpanded;
      else
        item.Expanded -= OnTreeViewItemExpanded;
    }

    private static void OnTreeViewItemExpanded(object sender, RoutedEventArgs e)
    {
      // Expanded is a routed event, so OriginalSource is the item that actually expanded, which
      // may be nested below the item the handler is on.
      var treeViewItem = (TreeViewItem)e.OriginalSource;

      // Visual children are brought into view from last to first, then the item itself, so the
      // final scroll request targets the expanded item.
      for (int i = VisualTreeHelper.GetChildrenCount(treeViewItem) - 1; i >= 0; i--)
      {
        var childContainer =
          (FrameworkElement)VisualTreeHelper.GetChild(treeViewItem, i);
        childContainer.BringIntoView();
      }

      treeViewItem.BringIntoView();
    }
  }
}
