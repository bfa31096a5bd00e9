/*
 * Adds attached properties and behaviours to WPF TreeView and TreeViewItem: up/down arrow
 * navigation over the realized item containers, a read-only "mouse directly over this item" flag,
 * selection on left or right mouse press, bring-into-view that scrolls only vertically to an
 * item's header, and brush and height values for templates to bind to. Each boolean behaviour is
 * switched on by setting its attached property, whose change callback adds or removes one event
 * handler. The hover flag is the exception: its handlers are class-wide and its state is one
 * static field shared by every TreeViewItem. Keyboard navigation works only on generated
 * containers, so items without a container cannot be reached or selected.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Pelvira.Wpf.Extensions;

using AplicationServices = Pelvira.AplicationServices;

namespace Pelvira.Wpf.McOneUI.McOneUIAssists
{
    public static class TreeViewAssist
    {
        #region ItemHeaderMinHeight Property

        /// <summary>
        /// Name of the Border part that a TreeViewItem template must contain. The vertical-only
        /// bring-into-view handler looks it up with Template.FindName and measures the header with
        /// it.
        /// </summary>
        public static string TreeViewItem_HeaderBorderName => "HeaderBorder";

        /// <summary>
        /// Minimum header height for templates to bind to; the default is 24 device-independent
        /// units. AffectsRender makes a change trigger a re-render of the element that carries it.
        /// </summary>
        public static readonly DependencyProperty ItemHeaderMinHeightProperty
            = DependencyProperty.RegisterAttached("ItemHeaderMinHeight",
                                                typeof(Double),
                                                typeof(TreeViewAssist),
                                                new FrameworkPropertyMetadata(24d, FrameworkPropertyMetadataOptions.AffectsRender));

        public static void SetItemHeaderMinHeight(DependencyObject element, Double value)
        {
            element.SetValue(ItemHeaderMinHeightProperty, value);
        }

        public static Double GetItemHeaderMinHeight(DependencyObject element)
        {
            return (Double)element.GetValue(ItemHeaderMinHeightProperty);
        }
        #endregion

        #region SelectTreeViewItemByKeybordBehaviour
        /// <summary>
        /// Turns on arrow-key selection for a TreeView. The value only matters on a TreeView; the
        /// change callback ignores any other element.
        /// </summary>
        public static readonly DependencyProperty SelectTreeViewItemByKeybordBehaviourProperty
            = DependencyProperty.RegisterAttached("SelectTreeViewItemByKeybordBehaviour",
                                                   typeof(bool),
                                                   typeof(TreeViewAssist),
                                                   new PropertyMetadata(false, new PropertyChangedCallback(SelectTreeViewItemByKeybordBehaviourChanged)));

        public static void SetSelectTreeViewItemByKeybordBehaviour(DependencyObject element, bool value)
        {
            element.SetValue(SelectTreeViewItemByKeybordBehaviourProperty, value);
        }
        public static bool GetSelectTreeViewItemByKeybordBehaviour(DependencyObject element)
        {
            return (bool)element.GetValue(SelectTreeViewItemByKeybordBehaviourProperty);
        }
        /// <summary>
        /// Subscribes the shared static PreviewKeyDown handler on true and unsubscribes it on false
        /// or on a non-bool value. A static method group has no instance state, so unsubscribing
        /// removes the subscription added earlier.
        /// </summary>
        private static void SelectTreeViewItemByKeybordBehaviourChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeView = d as TreeView;
            if (treeView == null)
                return;

            // A cleared value or a non-bool NewValue counts as false, so the handler is detached.
            bool bSelectTreeViewItemByKeybordBehaviour = false;
            if (e.NewValue is bool)
                bSelectTreeViewItemByKeybordBehaviour = (bool)e.NewValue;
            
            if (bSelectTreeViewItemByKeybordBehaviour)
            {
                treeView.PreviewKeyDown += TreeView_OnPreviewKeyDown;
            }
            else
            {
                treeView.PreviewKeyDown -= TreeView_OnPreviewKeyDown;
            }
        }

        /// <summary>
        /// Runs in the tunnelling preview phase, before the TreeView's own key handling. It moves
        /// selection one visible row up or down through the containers that Navigate_TreeViewItem
        /// walks. It never sets e.Handled, so other handlers still see the key.
        /// </summary>
        private static void TreeView_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only Up and Down are handled; every other key passes through untouched.
            if (Key.Down != e.Key && Key.Up != e.Key)
                return;

            var treeView = sender as TreeView;
            if (treeView == null)
                return;

            if (treeView.Items == null)
                return;
         
            if (treeView.Items.Count == 0)
                return;

            if (treeView.ItemContainerGenerator == null)
                return;

            // With nothing selected, either arrow selects the first top-level container. If that
            // container has not been generated yet, ContainerFromIndex gives null and nothing
            // happens.
            if (treeView.SelectedItem == null)
            {
                var tvItem = treeView.ItemContainerGenerator.ContainerFromIndex(0) as TreeViewItem;
                if (tvItem == null)
                    return;
                tvItem.IsSelected = true;
                tvItem.BringIntoView();
            }
            else
            {
                // SelectedItem is a data item rather than a container, so the container has to be
                // found by searching every realized level. An item inside a collapsed or
                // unrealized branch yields null and stops the move.
                var oldTVitem = ContainerFromItemRecursive(treeView.ItemContainerGenerator, treeView.SelectedItem);
                if (oldTVitem == null)
                    return;

                // Up means move to the previous visible row; Down means move to the next one.
                bool bPrev = (Key.Up == e.Key) ? true : false;

                var newTVitem = Navigate_TreeViewItem(oldTVitem, bPrev);
                if (newTVitem == null)
                    return;

                // If the target is already selected, nothing changes. This also covers the case
                // where navigation came back to the current item.
                if (newTVitem.IsSelected)
                    return;

                if (oldTVitem != null)
                {
                    if (oldTVitem.IsSelected)
                        oldTVitem.IsSelected = false;
                }
                // The old item is deselected before the new one is selected. BringIntoView then
                // raises RequestBringIntoView, which ItemOnlyVerticalBringIntoView can intercept.
                newTVitem.IsSelected = true;
                newTVitem.BringIntoView();
            }
        }
        #endregion

        /// <summary>
        /// Returns the container shown one row above (bPrev true) or below the given one, treating
        /// expanded items as open, or null when there is none. Any exception inside is swallowed
        /// and produces null. Example with top-level A and B, where A is expanded with children A1
        /// and A2: Down from A gives A1, Down from A2 gives B, Up from B gives A2, and Up from A1
        /// gives A.
        /// </summary>
        private static TreeViewItem Navigate_TreeViewItem(TreeViewItem currentItem, bool bPrev)
        {
            try
            {
                if (currentItem == null)
                    return null;

                var parentTreeView = currentItem.FindVisualParent<TreeView>();
                if (parentTreeView == null)
                    return null;

                if (parentTreeView.ItemContainerGenerator == null)
                    return null;

                // Потомок - взяли его
                if (currentItem.Items != null && currentItem.Items.Count > 0 && currentItem.IsExpanded == true && bPrev == false)
                {
                    // Moving down from an expanded item with children goes to its first child.
                    // That child's container must already exist, otherwise the result is null.
                    var childGenerator = currentItem.ItemContainerGenerator;
                    if (childGenerator == null)
                        return null;
                    var item = childGenerator.ContainerFromIndex(0) as TreeViewItem;
                    if (item == null)
                        return null;

                    return item;
                }

                // Потомка нет - по соседу
                // парент
                var parentItem = currentItem.FindVisualParent<TreeViewItem>();
                // A nested item finds its siblings through the enclosing TreeViewItem's generator.
                // A top-level item has no such parent and takes the else branch, which uses the
                // TreeView's own generator.
                if (parentItem != null)
                {
                    if (parentItem.Items == null)
                        return null;
                    var Count = parentItem.Items.Count;
                    if (Count <= 0)
                        return null;

                    var siblingGenerator = parentItem.ItemContainerGenerator;
                    if (siblingGenerator == null)
                        return null;

                    // IndexFromContainer gives the item's position among its parent's items, or a
                    // negative value when the container does not belong to that generator.
                    var itemIndex = siblingGenerator.IndexFromContainer(currentItem);
                    // не найден 
                    if (itemIndex < 0)
                        return null;

                    // Up from a first child lands on its parent, which is the row shown directly
                    // above it.
                    if (itemIndex == 0 && bPrev == true)
                        return parentItem;// вверх -> выходим на родителя

                    if (itemIndex == Count - 1 && bPrev == false)
                    {
                        // последний - по вертикали уходим на тот же уровень
                        do
                        {
                            // Going down from a last child climbs one level per pass. The loop
                            // continues while the ancestor it reached is also the last of its
                            // siblings, so that the move goes to the next sibling of the nearest
                            // ancestor that has one.
                            currentItem = parentItem;
                            parentItem = currentItem.FindVisualParent<TreeViewItem>();
                            if (parentItem == null)
                            {
                                // At top level the TreeView's generator and item count are used
                                // instead. If the climbed-to item is the last top-level item,
                                // there is no row below and the result is null.
                                siblingGenerator = parentTreeView.ItemContainerGenerator;
                                if (siblingGenerator == null)
                                    return null;

                                Count = parentTreeView.Items.Count;
                                itemIndex = siblingGenerator.IndexFromContainer(currentItem);
                                if ((itemIndex >= 0) && (itemIndex != parentTreeView.Items.Count - 1))
                                    break;

                                return null;
                            }
                            else
                            {
                                if (parentItem == null || parentItem.Items == null)
                                    return null;

                                // Moves one level up: refresh Count, generator and index for the
                                // ancestor, so the loop condition tests whether it is last among
                                // its own siblings.
                                Count = parentItem.Items.Count;
                                if (Count < 0)
                                    return null;

                                siblingGenerator = parentItem.ItemContainerGenerator;
                                if (siblingGenerator == null)
                                    return null;

                                itemIndex = siblingGenerator.IndexFromContainer(currentItem);
                                if (itemIndex < 0)
                                    return null;
                            }
                        } while (itemIndex == Count - 1); // если вдруг еще последний - поднимаемся выше

                        // After the climb, itemIndex points to an ancestor that is not last, so +1
                        // selects its next sibling in siblingGenerator. In the class example, A2's
                        // climb stops at A (index 0 of 2), and index 1 gives B.
                        int newIndex1 = itemIndex + 1;

                        if (newIndex1 < 0 || newIndex1 >= Count)
                            return null;

                        var tvi1 = siblingGenerator.ContainerFromIndex(newIndex1) as TreeViewItem;
                        if (tvi1 == null)
                            return null;

                        return tvi1;
                    }

                    // в нижний, верхний
                    int newIndex = itemIndex;
                    // Ordinary case for a nested item: step to the adjacent sibling. The bounds
                    // check returns null if the step would leave the sibling list.
                    if (bPrev)
                        newIndex--;
                    else newIndex++;

                    if (newIndex < 0 || newIndex >= Count)
                        return null;

                    var nextItem = siblingGenerator.ContainerFromIndex(newIndex) as TreeViewItem;
                    // проваливаемся в развернутые папки
                    if (bPrev)
                    {
                        // Moving up onto an expanded sibling must land on the lowest visible row
                        // inside it. The loop therefore keeps taking the last child while that
                        // child is itself expanded and has children. It stops at a null container,
                        // which makes the result null.
                        while (nextItem != null && nextItem.IsExpanded && nextItem.Items != null && nextItem.Items.Count > 0)
                        {
                            var childGenerator = nextItem.ItemContainerGenerator;
                            if (childGenerator == null)
                                break;

                            var Count1 = nextItem.Items.Count;
                            if (Count1 == 0)
                                break;

                            nextItem = childGenerator.ContainerFromIndex(Count1 - 1) as TreeViewItem;
                        }
                    }

                    if (nextItem == null)
                        return null;
                    else
                        return nextItem;
                }
                else
                {
                    try
                    {
                        // Top-level item: the same stepping is done against the TreeView's
                        // generator. A first item going up, or a last item going down, has no
                        // neighbour and gives null.
                        var itemIndex = parentTreeView.ItemContainerGenerator.IndexFromContainer(currentItem);
                        if (itemIndex < 0 || itemIndex > parentTreeView.Items.Count)
                            return null;

                        if (bPrev && itemIndex == 0)
                            return null;

                        if (!bPrev && itemIndex == parentTreeView.Items.Count - 1)
                            return null;

                        int newIndex = itemIndex;
                        if (bPrev)
                            newIndex--;
                        else newIndex++;

                        if (newIndex < 0 || newIndex > parentTreeView.Items.Count - 1) return null;

                        // Up from a top-level item onto an expanded neighbour descends to its
                        // deepest last visible descendant, in the same way as the nested case
                        // above.
                        var item = parentTreeView.ItemContainerGenerator.ContainerFromIndex(newIndex) as TreeViewItem;
                        if (item != null)
                        {
                            // проваливаемся в развернутые папки
                            if (bPrev)
                            {
                                while (item != null && item.IsExpanded && item.Items != null && item.Items.Count > 0)
                                {
                                    var childGenerator = item.ItemContainerGenerator;
                                    if (childGenerator == null)
                                        break;

                                    var Count1 = item.Items.Count;
                                    if (Count1 == 0)
                                        break;

                                    item = childGenerator.ContainerFromIndex(Count1 - 1) as TreeViewItem;
                                }
                            }
                            return item;
                        }
                    }
                    catch { }
                }
            }
            catch { }
            // Reached on a swallowed exception or when the top-level container lookup gave null.
            return null;
        }

        #region IsMouseDirectlyOverItemBehaviour
        /// <summary>
        /// Enables the read-only IsMouseDirectlyOverItem flag. Unlike TreeViewItem.IsMouseOver,
        /// which is also true for ancestors of the hovered item, the flag is meant for the single
        /// innermost item under the pointer.
        /// </summary>
        public static readonly DependencyProperty IsMouseDirectlyOverItemBehaviourProperty
            = DependencyProperty.RegisterAttached("IsMouseDirectlyOverItemBehaviour",
                                                   typeof(bool),
                                                   typeof(TreeViewAssist),
                                                   new PropertyMetadata(false, new PropertyChangedCallback(IsMouseDirectlyOverItemBehaviourChanged)));

        public static void SetIsMouseDirectlyOverItemBehaviour(DependencyObject element, bool value)
        {
            element.SetValue(IsMouseDirectlyOverItemBehaviourProperty, value);
        }
        public static bool GetIsMouseDirectlyOverItemBehaviour(DependencyObject element)
        {
            return (bool)element.GetValue(IsMouseDirectlyOverItemBehaviourProperty);
        }

        /// <summary>
        /// Registers class handlers for every TreeViewItem in the application, not only the items
        /// of this TreeView. The registration runs on each value change of a TreeView and does not
        /// depend on the new value.
        /// </summary>
        private static void IsMouseDirectlyOverItemBehaviourChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is TreeView treeView))
                return;
            
            // handledEventsToo is true, so enter and leave transitions are seen even when another
            // handler has already marked them handled.
            EventManager.RegisterClassHandler(typeof(TreeViewItem), 
                                              UIElement.MouseEnterEvent,
                                              new MouseEventHandler(OnMouseTransition), true);
            EventManager.RegisterClassHandler(typeof(TreeViewItem),
                                              UIElement.MouseLeaveEvent,
                                              new MouseEventHandler(OnMouseTransition), true);
            // The class handler for the custom routed event is registered without
            // handledEventsToo. Once the innermost item marks it handled, outer TreeViewItems do
            // not receive it.
            EventManager.RegisterClassHandler(typeof(TreeViewItem), 
                                              UpdateOverItemEvent, 
                                              new RoutedEventHandler(OnUpdateOverItem));
        }

        /// <summary>
        /// Read-only attached flag whose value comes only from the coerce callback.
        /// InvalidateProperty on an item makes the property system re-run the callback, which
        /// compares that item with _currentItem.
        /// </summary>
        private static readonly
        DependencyPropertyKey IsMouseDirectlyOverItemKey
        = DependencyProperty.RegisterAttachedReadOnly("IsMouseDirectlyOverItem",
                                                        typeof(bool),
                                                        typeof(TreeViewAssist),
                                                        new FrameworkPropertyMetadata((PropertyChangedCallback)null, new CoerceValueCallback(CalculateIsMouseDirectlyOverItem)));

        public static readonly DependencyProperty IsMouseDirectlyOverItemProperty
            = IsMouseDirectlyOverItemKey.DependencyProperty;

        public static bool GetIsMouseDirectlyOverItem(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsMouseDirectlyOverItemProperty);
        }

        /// <summary>
        /// Gives true only for the item stored in _currentItem and false for every other element,
        /// whatever the base value.
        /// </summary>
        private static object CalculateIsMouseDirectlyOverItem(DependencyObject item, object value)
        {
            if (item == _currentItem)
                return true;
            else return false;
        }

        // UpdateOverItemEvent
        private static TreeViewItem _currentItem = null;

        /// <summary>
        /// Bubbling event raised from the element directly under the mouse. The first TreeViewItem
        /// on its route becomes _currentItem.
        /// </summary>
        static readonly RoutedEvent UpdateOverItemEvent = EventManager.RegisterRoutedEvent("UpdateOverItem",
                                                                                            RoutingStrategy.Bubble,
                                                                                            typeof(RoutedEventHandler),
                                                                                            typeof(TreeViewAssist));

        // UpdateOverItemEvent handler
        static void OnUpdateOverItem(object sender, RoutedEventArgs args)
        {
            // Stores the innermost hovered item, then invalidates its flag so coercion now returns
            // true for it.
            _currentItem = sender as TreeViewItem;
            _currentItem.InvalidateProperty(IsMouseDirectlyOverItemProperty);
            // Marking the event handled stops outer TreeViewItems on the bubble route from
            // claiming it.
            args.Handled = true;
        }

        // параметры MouseEnter и MouseLeave в качестве входных шлюзов
        static void OnMouseTransition(Object sender, MouseEventArgs args)
        {
            // Clearing the old item and re-resolving the new one must happen as one step. The
            // dependency property object serves as the lock for that sequence.
            lock (IsMouseDirectlyOverItemProperty)
            {
                if (_currentItem != null)
                {
                    TreeViewItem itemOld = _currentItem;
                    _currentItem = null;
                    itemOld.InvalidateProperty(IsMouseDirectlyOverItemProperty);
                }

                // After any enter or leave, the old item is cleared and its flag invalidated back
                // to false. The current item is then worked out again from Mouse.DirectlyOver, so
                // moving from a parent into a child transfers the flag to the child.
                IInputElement mouse = Mouse.DirectlyOver;
                if (mouse != null)
                {
                    // If the element under the mouse is not inside a TreeViewItem, no handler
                    // catches the event and _currentItem stays null.
                    mouse.RaiseEvent(new RoutedEventArgs(UpdateOverItemEvent));
                }
            }
        }
        #endregion

        /// <summary>
        /// Selects the TreeViewItem under the pointer on a left or right button press, so a right
        /// click also moves the selection before the press reaches the item.
        /// </summary>
        public static readonly DependencyProperty SelectItemOnPreviewMouseDownProperty
            = DependencyProperty.RegisterAttached("SelectItemOnPreviewMouseDown",
                                                   typeof(bool),
                                                   typeof(TreeViewAssist),
                                                   new PropertyMetadata(false, new PropertyChangedCallback(SelectItemOnPreviewMouseDownChanged)));

        public static void SetSelectItemOnPreviewMouseDown(DependencyObject element, bool value)
        {
            element.SetValue(SelectItemOnPreviewMouseDownProperty, value);
        }

        public static bool GetSelectItemOnPreviewMouseDown(DependencyObject element)
        {
            return (bool)element.GetValue(SelectItemOnPreviewMouseDownProperty);
        }

        /// <summary>
        /// Attaches the same handler to both preview button events on true and detaches both on
        /// false.
        /// </summary>
        private static void SelectItemOnPreviewMouseDownChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeView = d as TreeView;
            if (treeView == null)
                return;

            bool bSelectTreeViewItemByOnPreviewMouseDown = false;
            if (e.NewValue is bool)
                bSelectTreeViewItemByOnPreviewMouseDown = (bool)e.NewValue;

            if (bSelectTreeViewItemByOnPreviewMouseDown)
            {
                treeView.PreviewMouseLeftButtonDown += TreeView_PreviewMouseButtonDown;
                treeView.PreviewMouseRightButtonDown += TreeView_PreviewMouseButtonDown;
            }
            else
            {
                treeView.PreviewMouseLeftButtonDown -= TreeView_PreviewMouseButtonDown;
                treeView.PreviewMouseRightButtonDown -= TreeView_PreviewMouseButtonDown;
            }
        }
        /// <summary>
        /// Runs in the preview phase, so selection changes before child elements such as a context
        /// menu owner handle the press.
        /// </summary>
        private static void TreeView_PreviewMouseButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is TreeView treeView))
                return;

            var sourceAsDependencyObject = e.OriginalSource as DependencyObject;
            if (sourceAsDependencyObject == null)
                return;

            TreeViewItem treeViewItem = null;
            // The press usually starts on an element inside the item's template, so the enclosing
            // TreeViewItem is looked up through FindVisualParent unless the source is the item
            // itself.
            if (e.OriginalSource != null)
            {
                if (e.OriginalSource is TreeViewItem relayTreeViewItem)
                {
                    treeViewItem = relayTreeViewItem;
                }
                if (treeViewItem == null)
                    treeViewItem = sourceAsDependencyObject.FindVisualParent<TreeViewItem>();
            }
            if (treeViewItem != null)
            {
                // Only unselected items are set, which avoids raising a selection change when the
                // selection already matches.
                if (!treeViewItem.IsSelected)
                    treeViewItem.IsSelected = true;
            }
        }

        /// <summary>
        /// Depth-first search for the container of a data item. It first asks this generator
        /// directly, then recurses into the generator of each child container that exists. Branches
        /// whose containers have not been generated are skipped, so their items give null.
        /// </summary>
        private static TreeViewItem ContainerFromItemRecursive(this System.Windows.Controls.ItemContainerGenerator root, object item)
        {
            var treeViewItem = root.ContainerFromItem(item) as TreeViewItem;
            if (treeViewItem != null)
                return treeViewItem;

            // root.Items lists the data items of this level; each one is turned back into its
            // container to reach the next generator.
            foreach (var subItem in root.Items)
            {
                treeViewItem = root.ContainerFromItem(subItem) as TreeViewItem;
                if (treeViewItem != null)
                {
                    var resultTreeViewItem = ContainerFromItemRecursive(treeViewItem.ItemContainerGenerator, item);
                    if (resultTreeViewItem != null)
                        return resultTreeViewItem;
                }
            }
            return null;
        }

        #region ItemOnlyVerticalBringIntoView
        /// <summary>
        /// Attached to a TreeViewItem, this replaces the default bring-into-view with a purely
        /// vertical scroll. The scroll brings only the item's header on screen, not its expanded
        /// children, and leaves the horizontal offset unchanged.
        /// </summary>
        public static readonly DependencyProperty ItemOnlyVerticalBringIntoViewProperty
            = DependencyProperty.RegisterAttached("ItemOnlyVerticalBringIntoView",
                                                   typeof(bool),
                                                   typeof(TreeViewAssist),
                                                   new PropertyMetadata(false, new PropertyChangedCallback(ItemOnlyVerticalBringIntoViewChanged)));

        public static void SetItemOnlyVerticalBringIntoView(DependencyObject element, bool value)
        {
            element.SetValue(ItemOnlyVerticalBringIntoViewProperty, value);
        }
        public static bool GetItemOnlyVerticalBringIntoView(DependencyObject element)
        {
            return (bool)element.GetValue(ItemOnlyVerticalBringIntoViewProperty);
        }
        /// <summary>
        /// Adds or removes the RequestBringIntoView handler on the item. Any element other than a
        /// TreeViewItem is ignored.
        /// </summary>
        private static void ItemOnlyVerticalBringIntoViewChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var treeViewItem = d as TreeViewItem;
            if (treeViewItem == null)
                return;

            bool bItemOnlyVerticalBringIntoView = false;
            if (e.NewValue is bool)
                bItemOnlyVerticalBringIntoView = (bool)e.NewValue;
            
            if (bItemOnlyVerticalBringIntoView)
            {
                treeViewItem.RequestBringIntoView += TreeViewItem_OnlyVerticalBringIntoView;
            }
            else
            {
                treeViewItem.RequestBringIntoView -= TreeViewItem_OnlyVerticalBringIntoView;
            }
        }
        /// <summary>
        /// RequestBringIntoView bubbles, so every ancestor item with this behaviour also receives a
        /// nested item's request. Each request is therefore handled only by the item that owns its
        /// source.
        /// </summary>
        private static void TreeViewItem_OnlyVerticalBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {

            var sourceAsDependencyObject = e.OriginalSource as DependencyObject;
            if (sourceAsDependencyObject == null)
                return;

            TreeViewItem parentTreeViewItem = sourceAsDependencyObject.FindVisualParent<TreeViewItem>();
            if (parentTreeViewItem == null)
                return;

            // The source's nearest enclosing TreeViewItem must be the item that received the
            // event. Otherwise an outer item would scroll to its own header instead of the
            // requested one.
            if (sender != parentTreeViewItem)
                return;

            if (parentTreeViewItem.Template == null)
                return;

            // The header part must be a Border named by TreeViewItem_HeaderBorderName. Without it
            // the request is logged and left unhandled, so the default scrolling still runs.
            var headerBorder = parentTreeViewItem.Template.FindName(McOneUIAssists.TreeViewAssist.TreeViewItem_HeaderBorderName, parentTreeViewItem) as Border;

            if (headerBorder == null)
            {
                StringBuilder sb = new StringBuilder("Error! TreeViewItem_OnlyVerticalBringIntoView handler: can't find \"");
                sb.Append(McOneUIAssists.TreeViewAssist.TreeViewItem_HeaderBorderName);
                sb.Append("\" in TreeViewItem");
                AplicationServices.McContext.DebugOutputMessage(sb.ToString());
                return;
            }

            // The nearest ScrollViewer and its content define the coordinate space in which header
            // positions are compared with scroll offsets.
            var parentScrollViewer = parentTreeViewItem.FindVisualParent<ScrollViewer>();
            if (parentScrollViewer == null)
                return;
            var scrollViewerContent = parentScrollViewer.Content as UIElement;
            if (scrollViewerContent == null)
                return;

            // Offsets are compared in pixels. With CanContentScroll true the ScrollViewer counts
            // offsets in logical items, so the request is logged and left to default handling.
            if (parentScrollViewer.CanContentScroll)
            {
                AplicationServices.McContext.DebugOutputMessage("Error! TreeViewItem_OnlyVerticalBringIntoView handler: TreeViewItem's parent ScrollViewer property \"CanContentScroll\" is not \"False\"");
                return;
            }
            // отменяем действия других х-з
            e.Handled = true;

            // Header top and bottom are expressed in the content's coordinates, which line up with
            // VerticalOffset under pixel scrolling.
            Point terminalpoint = headerBorder.TranslatePoint(new Point(0, 0), scrollViewerContent);
            Point headerEndPoint = terminalpoint;
            headerEndPoint.Y += headerBorder.ActualHeight;

            // The first branch scrolls so the header's top is at the viewport's top edge. The
            // second puts the header's bottom at the viewport's bottom edge: a header at Y 500
            // with height 24 and a viewport height of 300 gives offset 524 - 300 = 224. If neither
            // Util check passes, the offset is left unchanged.
            if (Util.FLT(terminalpoint.Y, parentScrollViewer.VerticalOffset))
            {
                parentScrollViewer.ScrollToVerticalOffset(terminalpoint.Y);
            }
            else if (Util.FGT(headerEndPoint.Y, parentScrollViewer.VerticalOffset + parentScrollViewer.ViewportHeight))
            {
                parentScrollViewer.ScrollToVerticalOffset(headerEndPoint.Y - parentScrollViewer.ViewportHeight);
            }
        }
        #endregion

        #region SelectedItemBackground Property

        /// <summary>
        /// Background brush for selected items, for templates to bind to. The default is a
        /// SolidColorBrush built from a hex colour string.
        /// </summary>
        public static readonly DependencyProperty SelectedItemBackgroundProperty =
            DependencyProperty.RegisterAttached("SelectedItemBackground", typeof(Brush), typeof(TreeViewAssist), new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#a6d8ff")), FrameworkPropertyMetadataOptions.AffectsRender));

        public static void SetSelectedItemBackground(DependencyObject element, Brush value)
        {
            element.SetValue(SelectedItemBackgroundProperty, value);
        }

        public static Brush GetSelectedItemBackground(DependencyObject element)
        {
            return (Brush)element.GetValue(SelectedItemBackgroundProperty);
        }

        #endregion

        #region SelectedItemForeground Property

        /// <summary>
        /// Foreground brush for selected items; the default is Brushes.Black.
        /// </summary>
        public static readonly DependencyProperty SelectedItemForegroundProperty =
            DependencyProperty.RegisterAttached("SelectedItemForeground", typeof(Brush), typeof(TreeViewAssist), new FrameworkPropertyMetadata(Brushes.Black, FrameworkPropertyMetadataOptions.AffectsRender));

        public static void SetSelectedItemForeground(DependencyObject element, Brush value)
        {
            element.SetValue(SelectedItemForegroundProperty, value);
        }

        public static Brush GetSelectedItemForeground(DependencyObject element)
        {
            return (Brush)element.GetValue(SelectedItemForegroundProperty);
        }

        #endregion
        #region DisabledBackgroundBrush Property

        /// <summary>
        /// Background brush for disabled items; the default is a SolidColorBrush parsed from a hex
        /// string. The foreground property below follows the same pattern.
        /// </summary>
        public static readonly DependencyProperty DisabledBackgroundBrushProperty =
            DependencyProperty.RegisterAttached("DisabledBackgroundBrush", typeof(Brush), typeof(TreeViewAssist), new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#cccccc")), FrameworkPropertyMetadataOptions.AffectsRender));

        public static void SetDisabledBackgroundBrush(DependencyObject element, Brush value)
        {
            element.SetValue(DisabledBackgroundBrushProperty, value);
        }

        public static Brush GetDisabledBackgroundBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(DisabledBackgroundBrushProperty);
        }
        #endregion

        #region DisabledForegroundBrush Property

        public static readonly DependencyProperty DisabledForegroundBrushProperty =
            DependencyProperty.RegisterAttached("DisabledForegroundBrush", typeof(Brush), typeof(TreeViewAssist), new FrameworkPropertyMetadata(new SolidColorBrush((Color)ColorConverter.ConvertFromString("#7a7a7a")), FrameworkPropertyMetadataOptions.AffectsRender));

        public static void SetDisabledForegroundBrush(DependencyObject element, Brush value)
        {
            element.SetValue(DisabledForegroundBrushProperty, value);
        }

        public static Brush GetDisabledForegroundBrush(DependencyObject element)
        {
            return (Brush)element.GetValue(DisabledForegroundBrushProperty);
        }



        #endregion
    }
}
