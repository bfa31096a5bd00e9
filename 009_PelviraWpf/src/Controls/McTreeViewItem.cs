using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.ComponentModel;
using System.Windows.Input;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels;

namespace Pelvira.Wpf.Controls
{
    /// <summary>
    /// Represents a selectable item in a McTreeView.
    /// </summary>
    [StyleTypedProperty(Property = "ItemContainerStyle", StyleTargetType = typeof(McTreeViewItem))]
    [TemplatePart(Name = McTreeViewItem.ExpanderPartName, Type = typeof(McTreeViewItemExpander))]
    [TemplatePart(Name = McTreeViewItem.HeaderPartName, Type = typeof(ContentPresenter))]
    [TemplatePart(Name = McTreeViewItem.ItemsHostPartName, Type = typeof(ItemsPresenter))]
    public class McTreeViewItem : TreeViewItem
    {
         /// <summary>
         /// Template part names this item looks up by GetTemplateChild; a control template must use
         /// these exact names or the matching getters return null and the header-dependent features
         /// (tooltip, bring-into-view, hover tracking fallback) do nothing.
         /// </summary>
         private const string ExpanderPartName = "PART_Expander";
         private const string HeaderPartName = "PART_Header";
         private const string ItemsHostPartName = "PART_ItemsHost";

         /// <summary>
         /// The system double-click interval in milliseconds, used as the delay before a single
         /// click starts an edit, so a second click inside that window can cancel it.
         /// </summary>
         [System.Runtime.InteropServices.DllImport("user32.dll", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
         static extern Int32 GetDoubleClickTime();

         #region Dependency Property Registrations

         public static readonly DependencyProperty FocusBorderStrokeProperty = DependencyProperty.Register("FocusBorderStroke", 
             typeof(Brush), typeof(McTreeViewItem));

         public static readonly DependencyProperty HighlightedBackgroundProperty = DependencyProperty.Register("HighlightedBackground", 
             typeof(Brush), typeof(McTreeViewItem));

         public static readonly DependencyProperty HighlightedForegroundProperty = DependencyProperty.Register("HighlightedForeground", 
             typeof(Brush), typeof(McTreeViewItem));

         public static readonly DependencyProperty SelectedBackgroundProperty = DependencyProperty.Register("SelectedBackground", 
             typeof(Brush), typeof(McTreeViewItem));

         public static readonly DependencyProperty SelectedForegroundProperty = DependencyProperty.Register("SelectedForeground", 
             typeof(Brush), typeof(McTreeViewItem));

         public static readonly DependencyProperty InactiveSelectedBackgroundProperty = DependencyProperty.Register("InactiveSelectedBackground",
             typeof(Brush), typeof(McTreeViewItem));

         public static readonly DependencyProperty InactiveSelectedForegroundProperty = DependencyProperty.Register("InactiveSelectedForeground",
             typeof(Brush), typeof(McTreeViewItem));

         /// <summary>
         /// Read-only: only this class sets it, from the mouse-move and mouse-leave class handlers,
         /// through this key.
         /// </summary>
         protected static readonly DependencyPropertyKey IsMouseOverContentPropertyKey = DependencyProperty.RegisterReadOnly("IsMouseOverContent", 
             typeof(bool), typeof(McTreeViewItem), 
             new FrameworkPropertyMetadata(new PropertyChangedCallback(IsMouseOverContentPropertyChanged)));

         public static readonly DependencyProperty IsMouseOverContentProperty = IsMouseOverContentPropertyKey.DependencyProperty;

         public static readonly DependencyProperty IsMultiSelectedProperty = DependencyProperty.Register("IsMultiSelected", 
             typeof(bool), typeof(McTreeViewItem), 
             new FrameworkPropertyMetadata(false, new PropertyChangedCallback(OnIsMultiSelectedPropertyChanged)));

         public static readonly DependencyProperty ExpanderIsVirtualizedProperty = DependencyProperty.Register("ExpanderIsVirtualized",
             typeof(bool), typeof(McTreeViewItem), new FrameworkPropertyMetadata(false));
             
         public static readonly DependencyProperty EditorProperty = DependencyProperty.Register("Editor", 
             typeof(McTreeViewItemEditor), typeof(McTreeViewItem));

         public static readonly DependencyProperty IsEditableProperty = DependencyProperty.Register("IsEditable",
             typeof(bool), typeof(McTreeViewItem),
             new FrameworkPropertyMetadata(true, new PropertyChangedCallback(OnIsEditablePropertyChanged)));

         /// <summary>
         /// Shares the editor's IsEditing property; the static constructor overrides its metadata
         /// on this type so a change also closes the header tooltip.
         /// </summary>
         public static readonly DependencyProperty IsEditingProperty = McTreeViewItemEditor.IsEditingProperty.AddOwner(typeof(McTreeViewItem));

         #endregion

         #region Routed Event Declarations
         //Routed events can be either bubbling, tunneling, or direct.
         //A bubbling event invokes handlers on the source of the event, and any handlers on parent nodes that are listening for that event.
         //A tunneling event invokes handlers on the root node of the event route, and any handlers on child nodes that are listening for that event.
         //A direct event invokes only handlers on the source of the event (including class handlers on all nodes in the route).
         //Direct events behave similar to Windows Forms events.
         public static readonly RoutedEvent StartBlinkingEvent =
            EventManager.RegisterRoutedEvent("StartBlinking", RoutingStrategy.Direct, typeof(RoutedEventHandler), typeof(McTreeViewItem));
         #endregion

         static McTreeViewItem()
         {
             // The override is made on the read-only key, so the callback fires whenever the
             // editor sets IsEditing on this item.
             McTreeViewItemEditor.IsEditingPropertyKey.OverrideMetadata(typeof(McTreeViewItem),
                 new FrameworkPropertyMetadata(new PropertyChangedCallback(IsEditingPropertyChanged)));

             FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(McTreeViewItem), 
                 new FrameworkPropertyMetadata(typeof(McTreeViewItem)));

             //EventManager.RegisterClassHandler causes a registered RoutedEvent
             //to invoke a handler that is attached at the class level.
             //The third parameter is the handler delegate for the routed events, e.g. RoutedEventHandler.
             //The fourth parameter is a Boolean: Whether or not to receive RoutedEvents that
             //were already handled. In Windows Presentation Foundation (WPF), 
             //the usual event handler does not receive events already handled by another handler on its route. 
             //By setting handledEventsToo to true, a class handler added 
             //through class handling will be invoked even on routed events that 
             //were handled earlier if the event actually goes to the class listener. 
             EventManager.RegisterClassHandler(typeof(McTreeViewItem), 
                 UIElement.PreviewMouseMoveEvent, new MouseEventHandler(OnPreviewMouseMoveClassHandler), true);

             // The same handler serves MouseLeave so IsMouseOverContent drops to false when the
             // pointer leaves the item, not only when it moves within it.
             EventManager.RegisterClassHandler(typeof(McTreeViewItem), 
                 UIElement.MouseLeaveEvent, new MouseEventHandler(OnPreviewMouseMoveClassHandler), true);

             // handledEventsToo is true so the custom scrolling runs even after an inner element
             // has already handled the request.
             EventManager.RegisterClassHandler(typeof(McTreeViewItem), 
                 FrameworkElement.RequestBringIntoViewEvent, new RequestBringIntoViewEventHandler(OnRequestBringIntoView), true);
         }

         public McTreeViewItem()
         {
             Unloaded += new RoutedEventHandler(OnUnloaded);
         }

         #region Private Properties

         private bool EditingLocked { get; set; }
         private DispatcherTimer EditingLockTimer { get; set; }
         private ToolTip HeaderToolTip { get; set; }
         private Boolean IsCandidateForEdit { get; set; }
         private DispatcherTimer EditTimer { get; set; }

         private static bool CtrlKeyIsBeingPressed 
         { 
             get 
             { 
                 return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl); 
             } 
         }
         private static bool ShiftKeyIsBeingPressed 
         { 
             get 
             { 
                 return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift); 
             }
         }

         #endregion

         #region Public Properties

         /// <summary>
         /// False while disabled. For a virtualized expander, children may not be generated yet, so
         /// the answer comes from the view model's CanHaveItems rather than HasItems; a bound item
         /// that is not an ITreeItemViewModel yields false.
         /// </summary>
         public bool CanExpand
         {
             get
             {
                 if (IsEnabled == false)
                     return false;

                 // if this item is virtual, then use the type of underlying item to determine whether
                 // we will be able to find items when the user tries to expand
                 if (ExpanderIsVirtualized)
                 {
                     var treeItem = GetItem() as ITreeItemViewModel;
                     return (treeItem != null && treeItem.CanHaveItems);
                 }

                 return this.HasItems;
             }
         }

         public bool CanFocus
         {
             get
             {
                 // Non-short-circuit & on bools; all three must hold for the item to take focus.
                 return Focusable & IsVisible & IsEnabled;
             }
         }

         /// <summary>
         /// False when the item is not hosted in a McTreeView, which disables F2 and click-to-edit
         /// for such items.
         /// </summary>
         public bool DefaultEditBehaviorEnabled
         {
             get
             {
                 McTreeView tv = GetTreeView();
                 if (tv == null)
                     return false;

                 return tv.DefaultEditBehaviorEnabled;
             }
         }

         public Brush FocusBorderStroke
         {
             get { return (Brush)GetValue(FocusBorderStrokeProperty); }
             set { SetValue(FocusBorderStrokeProperty, value); }
         }

         /// <summary>
         /// Gets or sets the brush used for the background of the TreeViewItem when it is highlighted.
         /// </summary>
         public Brush HighlightedBackground
         {
             get { return (Brush)GetValue(HighlightedBackgroundProperty); }
             set { SetValue(HighlightedBackgroundProperty, value); }
         }

         /// <summary>
         /// Gets or sets the brush used for the foreground of the TreeViewItem when it is highlighted.
         /// </summary>
         public Brush HighlightedForeground
         {
             get { return (Brush)GetValue(HighlightedForegroundProperty); }
             set { SetValue(HighlightedForegroundProperty, value); }
         }

         /// <summary>
         /// Gets or sets the brush used for the background of the TreeViewItem when it is selected.
         /// </summary>
         public Brush SelectedBackground
         {
             get { return (Brush)GetValue(SelectedBackgroundProperty); }
             set { SetValue(SelectedBackgroundProperty, value); }
         }

         /// <summary>
         /// Gets or sets the brush used for the foreground of the TreeViewItem when it is selected.
         /// </summary>
         public Brush SelectedForeground
         {
             get { return (Brush)GetValue(SelectedForegroundProperty); }
             set { SetValue(SelectedForegroundProperty, value); }
         }

         public Brush InactiveSelectedBackground
         {
             get { return (Brush)GetValue(InactiveSelectedBackgroundProperty); }
             set { SetValue(InactiveSelectedBackgroundProperty, value); }
         }

         public Brush InactiveSelectedForeground
         {
             get { return (Brush)GetValue(InactiveSelectedForegroundProperty); }
             set { SetValue(InactiveSelectedForegroundProperty, value); }
         }

         /// <summary>
         /// Keeps the tree view's single highlighted container in step with this item: entering
         /// sets it to this item, leaving clears it to null regardless of which item is currently
         /// stored.
         /// </summary>
         private static void IsMouseOverContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
         {
             McTreeViewItem tvi = (McTreeViewItem)d;
             McTreeView tv = tvi.GetTreeView();
             if (tv != null)
             {
                 tv.SetValue(McTreeView.HighlightedItemContainerPropertyKey, ((bool)e.NewValue) ? tvi : null);
             }
         }

         /// <summary>
         /// Gets a value indicating whether the pointing device is currently over the content area (header and expander) of the 
         /// TreeViewItem instance.
         /// </summary>
         public bool IsMouseOverContent
         {
             get { return (bool)GetValue(IsMouseOverContentProperty); }
         }

         private static void OnIsMultiSelectedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
         {
         }

         public bool IsMultiSelected
         {
             get { return (bool)GetValue(IsMultiSelectedProperty); }
             set { SetValue(IsMultiSelectedProperty, value); }
         }

         /// <summary>
         ///  Gets or sets whether the expander is responsible to perform the required virtualization procedures,
         ///  for example, look for more items to fill the item's container.
         /// </summary>
         public bool ExpanderIsVirtualized
         {
             get { return (bool)GetValue(ExpanderIsVirtualizedProperty); }
             set { SetValue(ExpanderIsVirtualizedProperty, value); }
         }

         public McTreeViewItemEditor Editor
         {
             get { return (McTreeViewItemEditor)GetValue(EditorProperty); }
             set { SetValue(EditorProperty, value); }
         }

         /// <summary>
         /// Turning IsEditable off while editing ends the edit, but only if the tree view's active
         /// editor belongs to this item, so another item's edit is never ended.
         /// </summary>
         private static void OnIsEditablePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
         {
             McTreeViewItem mctreeViewItem = (McTreeViewItem)d;
             Boolean newValue = (Boolean)e.NewValue;

             if (mctreeViewItem.IsEditing)
                 if (!newValue)
                 {
                     McTreeView tv = mctreeViewItem.GetTreeView();
                     if (tv != null)
                         if (tv.ActiveItemEditor != null)
                             if (tv.ActiveItemEditor.ItemContainer == mctreeViewItem)
                                 tv.EndEdit();
                 }
         }

         public bool IsEditable
         {
             get { return (bool)GetValue(IsEditableProperty); }
             set { SetValue(IsEditableProperty, value); }
         }

         /// <summary>
         /// An open header tooltip would cover the editor, so it is closed and dropped as soon as
         /// editing starts.
         /// </summary>
         private static void IsEditingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
         {
             McTreeViewItem mcTreeViewItem = (McTreeViewItem)d;

             if (mcTreeViewItem.IsEditing)

                 if (mcTreeViewItem.HeaderToolTip != null)
                 {
                     mcTreeViewItem.HeaderToolTip.IsOpen = false;
                     mcTreeViewItem.HeaderToolTip = null;
                 }
         }

         /// <summary>
         /// Gets a value indicating whether the TreeViewItem 
         /// instance is currently being edited.
         /// </summary>
         public bool IsEditing { get { return (bool)GetValue(IsEditingProperty); } }

         #endregion

         #region Public Events

         // Provide CLR accessors for the StartBlinking event.
         public event RoutedEventHandler StartBlinking
         {
             add { AddHandler(McTreeViewItem.StartBlinkingEvent, value); }
             remove { RemoveHandler(McTreeViewItem.StartBlinkingEvent, value); }
         }

         #endregion

         #region Public Methods

         public void Blink()
         {
             RaiseEvent(new RoutedEventArgs(McTreeViewItem.StartBlinkingEvent, this));
         }

         /// <summary>
         /// Hover is measured on the template's "Bd" element, falling back to the header presenter;
         /// with neither present, IsMouseOverContent is always false.
         /// </summary>
         private static void OnPreviewMouseMoveClassHandler(object sender, MouseEventArgs e)
         { 
             McTreeViewItem mctreeViewItem = (McTreeViewItem)sender;

             var partBd = mctreeViewItem.GetTemplateChild("Bd") as FrameworkElement;

             if (partBd == null)
                 partBd = mctreeViewItem.GetHeaderElement();

             Boolean isMouseOver = partBd != null && partBd.IsMouseOver;

             mctreeViewItem.SetValue(McTreeViewItem.IsMouseOverContentPropertyKey, isMouseOver);
         }

         /// <summary>
         /// Replaces the default bring-into-view only when the tree view's AutoBringItemsIntoView
         /// is false; otherwise the request passes through unchanged.
         /// </summary>
         private static void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
         {
             // ensure the handler is attached to the instance invoking 
             // the event and not one of its ancestors in the route instance
             if (e.OriginalSource == sender)
             {
                 // since the treev view items auto-generated by itemscontrol, the source will be treeviewitem
                 // which means, this request will be captured by itemscontrol and take itemscontrol as the root
                 // of this treeview may be the default behavior.
                 var mcTreeViewItem = sender as McTreeViewItem;
                 McTreeView parentTreeView = mcTreeViewItem == null ? null : mcTreeViewItem.GetTreeView();

                 // surpass the default behavior to start with treeview instead of itemscontrol
                 if ((parentTreeView != null) && parentTreeView.AutoBringItemsIntoView == false)
                 {
                     // the part of treeviewitem that needs to be displayed
                     ContentPresenter headerElement = mcTreeViewItem.GetHeaderElement();

                     // if UI reference is missing, break the handling
                     if (headerElement == null)
                         return;

                     // Without a viewport element the request is left unhandled and the default
                     // behaviour applies.
                     FrameworkElement scrollViewer = parentTreeView.GetViewportElement();
                     if (scrollViewer == null) return;

                     // get the host panel for translation of the rect to bring into view
                     GeneralTransform desiredItemTransform = headerElement.TransformToVisual(scrollViewer);
                     if (desiredItemTransform != null)
                     {
                         // get the desired item rect
                         Rect desiredRect = new Rect(new Point(), headerElement.RenderSize);
                         // apply the area capture transform to get the area rect
                         desiredRect = desiredItemTransform.TransformBounds(desiredRect);

                         // desiredRect.X has negative value means part of the lefthand side is out of view
                         // need to negate the X point
                         if (desiredRect.Left < 0)
                         {
                             // The rect is in the header's own coordinates. A negative Left means
                             // the header starts left of the viewport; X = -Left then points at
                             // the header content that sits at the viewport's left edge, so
                             // scrolling keeps the current horizontal position. For example, Left
                             // = -40 gives X = 40.
                             desiredRect.X = -desiredRect.X;
                         }
                         else
                         {
                             // When the left edge is already visible, X = 0 targets the header's
                             // own left edge, so horizontal scrolling does not move past its
                             // start.
                             desiredRect.X = 0;
                         }

                         desiredRect.Y = 0;
                         // Zero width and zero Y limit the request to bringing the header's top
                         // into view without asking for its full width, which avoids horizontal
                         // jumps for wide headers.
                         desiredRect.Width = 0;

                         // invoke the reaction to bring into view
                         headerElement.BringIntoView(desiredRect);

                         // Marked handled so the parent items controls do not scroll again using
                         // their own default rules.
                         e.Handled = true;
                     }
                 }
             }
         } // End of OnRequestBringIntoView
     
         /// <summary>
         /// The method that will be called by the extentive viewport of this treeview to ensure the selected item is viewable.
         /// This way of handling makes the request come to this instance only, the requesting event is not routed,
         /// which would cause confusion since itemscontroll itself is also a TreeViewItem instance.
         /// </summary>
         public void BringIntoView()
         {
             // Requests only this item's own bounds; the request still raises
             // RequestBringIntoView, and OnRequestBringIntoView may replace it with its
             // header-based rect.
             base.BringIntoView(new Rect(0, 0, this.ActualWidth, this.ActualHeight));
         }

         public bool BeginEdit() 
         {
             McTreeView tv = GetTreeView();

             if (tv == null)
                 return false;

             return tv.BeginEdit(this);
         }

         public void CommitEdit()
         {
             McTreeView tv = GetTreeView();

             if (tv != null)
                 tv.CommitEdit();
         }

         public void EndEdit()
         {
             McTreeView tv = GetTreeView();

             if (tv != null)
                 tv.EndEdit();
         }

         /// <summary>
         /// First focusable direct child of an expanded item. mustLevelUp always returns false, so
         /// the search never climbs past this item's level, and null is returned when no child can
         /// focus or the item is collapsed.
         /// </summary>
         public McTreeViewItem GetChildThatCanFocus()
         {
             if (!IsExpanded)
                 return null;

             McTreeViewItem firstChildItem = GetNextSibling(
                (itemContainer) =>
                {
                    return (itemContainer.CanFocus);
                },
                null, (itemsControl)=>
                { 
                    return false; 
                });

             return firstChildItem;
         }

         public McTreeViewItemExpander GetExpander()
         {
             return GetTemplateChild(ExpanderPartName) as McTreeViewItemExpander;
         }

         /// <summary>
         /// Gets the content presenter that displays the header of the item.
         /// </summary>
         /// <returns> The content presenter that displays the header of the item, or null if the presenter could not be found.
         /// The default value is null.</returns>
         public ContentPresenter GetHeaderElement()
         {
             return GetTemplateChild(HeaderPartName) as ContentPresenter;
         }

         public object GetItem()
         {
             ItemsControl parentItemsControl = GetParentItemsControl();

             if (parentItemsControl == null)
                 return null;

             // A container that is its own item is not known to its generator as an item, so
             // ItemFromContainer returns UnsetValue; then the container itself is returned as the
             // item.
             object item = parentItemsControl.ItemContainerGenerator.ItemFromContainer(this);

             if (item == DependencyProperty.UnsetValue)
                 if (ItemsControlFromItemContainer(this) == this)  // this == ItemsControlFromItemContainer(this).
                     if (this.IsItemItsOwnContainerOverride(this))
                         item = this;

             return item;
         }

         public Panel GetItemsHost()
         {
             // Throws NullReferenceException if the template has no PART_ItemsHost presenter.
             return (GetTemplateChild(ItemsHostPartName) as ItemsPresenter).FindVisualChild<Panel>();
         }

         /// <summary>
         /// Document-order walk to the next item after this one for which finish holds. Expanded
         /// items are entered (depth first) unless mustLevelDown refuses; at the end of a level the
         /// walk climbs to the parent's next sibling. mustLevelUp is consulted only when climbing
         /// above the level where the search started. Ungenerated containers are skipped. A null
         /// finish returns null.
         /// </summary>
         public McTreeViewItem GetNextSibling(Predicate<McTreeViewItem> finish, Predicate<ItemsControl> mustLevelDown = null, Predicate<ItemsControl> mustLevelUp = null)
         {
             if (finish == null)
                 return null;

             McTreeViewItem mcTreeViewItem = null;

             ItemsControl itemsControl = null;
             Int32 startIndex = 0;

             // expanded item may own items
             if (IsExpanded && (mustLevelDown == null || mustLevelDown(this)))
             {
                 // Start at this item's first child, index 0.
                 itemsControl = this;
             }
             else
             {
                 itemsControl = GetParentItemsControl();
                 if (itemsControl != null)
                     startIndex = itemsControl.ItemContainerGenerator.IndexFromContainer(this) + 1;
             }

             // Counts levels entered below the starting level; climbing back up through them does
             // not consult mustLevelUp.
             Int32 findings = 0;
             while (itemsControl != null)
             {
                 Boolean isLevelDown = false;

                 ItemContainerGenerator generator = itemsControl.ItemContainerGenerator;
                 Int32 itemsCount = itemsControl.Items.Count;
                 for (int i = startIndex; i < itemsCount; i++)
                 {
                     mcTreeViewItem = generator.ContainerFromIndex(i) as McTreeViewItem;

                     if (mcTreeViewItem != null)
                     {
                         if (finish(mcTreeViewItem))
                             return mcTreeViewItem;

                         if (mcTreeViewItem.IsExpanded)
                         {
                             if (mustLevelDown == null || mustLevelDown(mcTreeViewItem))
                             {
                                 itemsControl = mcTreeViewItem;
                                 startIndex = 0;

                                 isLevelDown = true;

                                 break;
                             }
                         }
                     }
                 }

                 if (isLevelDown)
                     findings++;

                 else
                 {
                     ItemsControl oldItemsControl = itemsControl;
                     itemsControl = ItemsControl.ItemsControlFromItemContainer(itemsControl);
                     if (itemsControl != null)
                     {
                         if (findings > 0)
                             findings--;

                         else if (mustLevelUp != null && !mustLevelUp(itemsControl))
                             break;

                         // Resume right after the container just left; the += 1 below advances
                         // past it.
                         startIndex = itemsControl.ItemContainerGenerator.IndexFromContainer(oldItemsControl);
                     }
                     startIndex += 1;
                 }
             }

             return null;
         }

         public McTreeViewItem GetNextFocusableSibling()
         {
             McTreeViewItem mcTreeViewItem = GetNextSibling((itemContainer) =>
             {
                 return itemContainer.CanFocus;
             }, null, null);

             return mcTreeViewItem;
         }

         /// <summary>
         /// Mirror of GetNextSibling in reverse document order: an expanded previous sibling is
         /// entered at its last child, so the deepest last descendant is tested before its
         /// ancestors, and each parent container is tested after its children.
         /// </summary>
         public McTreeViewItem GetPreviousSibling(Predicate<McTreeViewItem> finish, Predicate<ItemsControl> mustLevelDown = null, Predicate<ItemsControl> mustLevelUp = null)
         {
             if (finish == null)
                 return null;

             McTreeViewItem mcTreeViewItem = null;

             ItemsControl itemsControl = null;
             Int32 startIndex = 0;

             itemsControl = GetParentItemsControl();
             if (itemsControl != null)
                 startIndex = itemsControl.ItemContainerGenerator.IndexFromContainer(this) - 1;

             while (itemsControl != null)
             {
                 for (; startIndex >= 0; startIndex--)
                 {
                     mcTreeViewItem = itemsControl.ItemContainerGenerator.ContainerFromIndex(startIndex) as McTreeViewItem;

                     if (mcTreeViewItem != null)
                     {
                         if (mcTreeViewItem.IsExpanded)
                         {
                             if (mustLevelDown == null || mustLevelDown(mcTreeViewItem))
                             {
                                 itemsControl = mcTreeViewItem;
                                 // Set to Count rather than Count - 1 because the continue runs
                                 // the loop decrement first.
                                 startIndex = itemsControl.Items.Count;

                                 continue;
                             }
                         }

                         if (finish(mcTreeViewItem))
                             return mcTreeViewItem;
                     }
                 }

                 if (itemsControl is McTreeViewItem)
                 {
                     mcTreeViewItem = (McTreeViewItem)itemsControl;

                     if (finish(mcTreeViewItem))
                         return mcTreeViewItem;
                 }

                 ItemsControl oldItemsControl = itemsControl;
                 itemsControl = ItemsControl.ItemsControlFromItemContainer(itemsControl);
                 if (itemsControl != null)
                 {
                     // When mustLevelUp refuses, startIndex keeps -1 from the finished loop and
                     // drops to -2, so the parent level is skipped and the walk climbs again.
                     if (mustLevelUp == null || mustLevelUp(itemsControl))
                         startIndex = itemsControl.ItemContainerGenerator.IndexFromContainer(oldItemsControl);
                 }
                 startIndex -= 1;
             }

             return null;
         }

         public McTreeViewItem GetPreviousFocusableSibling()
         {
             McTreeViewItem mcTreeViewItem = GetPreviousSibling((itemContainer) =>
             {
                 return itemContainer.CanFocus;
             }, null, null);

             return mcTreeViewItem;
         }

         public ItemsControl GetParentItemsControl()
         {
             return ItemsControl.ItemsControlFromItemContainer(this);
         }

         public McTreeViewItem GetParentItem()
         {
             return GetParentItemsControl() as McTreeViewItem;
         }

         /// <summary>
         /// Returns the McTreeView that owns this item, or null if the item is not hosted in a McTreeView.
         /// </summary>
         public McTreeView GetTreeView()
         {
             ItemsControl itemsControl = GetParentItemsControl();

             while (itemsControl != null)
             {
                 McTreeView treeView = itemsControl as McTreeView;
                 if (treeView != null)
                     return treeView;

                 itemsControl = ItemsControl.ItemsControlFromItemContainer(itemsControl);
             }

             return null;
         }

         protected override DependencyObject GetContainerForItemOverride()
         {
             return new McTreeViewItem();
         }

         protected override bool IsItemItsOwnContainerOverride(object item)
         {
             return (item is McTreeViewItem);
         }

         protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
         {
             base.OnIsKeyboardFocusWithinChanged(e);

             if (IsKeyboardFocusWithin) 
             {
                 // Lock editing for 100 ms, so it doesn't get accidentally triggered 
                 // when the user does selection with mouse...
                 EditingLocked = true;
                 // Editing stays locked for 100 ms after focus arrives, so the click that gave
                 // focus cannot also count as a second click on a focused item.
                 EditingLockTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, 100), DispatcherPriority.Normal, (sender, args) => 
                 {
                     ((DispatcherTimer)sender).Stop();
                     EditingLockTimer = null;
                     EditingLocked = false;
                 }, Dispatcher);

                 EditingLockTimer.Start();
             }
             else 
             {
                 // Losing focus cancels a pending delayed edit.
                 if (EditTimer != null)
                 {
                     EditTimer.Stop();
                     EditTimer = null;
                 }
             }
         }

         protected override void OnKeyDown(KeyEventArgs e)
         {
             // F2 key
             if (e.Key == Key.F2)
             {
                 // starts editing
                 if (DefaultEditBehaviorEnabled && IsEditable && !IsEditing)
                     e.Handled = BeginEdit();
             }
         }

         protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
         {
             // Raise the event as the base method would, without its default expanding behavior.
             base.RaiseEvent(e);

             if (e.ChangedButton == MouseButton.Left)
                 if (!McTreeViewItem.CtrlKeyIsBeingPressed)
                 {
                     // A double click cancels the delayed edit started by the first click, so
                     // double-clicking toggles expansion instead of renaming.
                     if (EditTimer != null)
                     {
                         EditTimer.Stop();
                         EditTimer = null;
                     }

                     if (!e.Handled)
                         if (this.IsMouseOverContent)
                         {
                             // Toggles only when no listener handled the raised event and the
                             // pointer is over the item's content.
                             IsExpanded = !IsExpanded;
                             e.Handled = true;
                         }
                 }
         }

         protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
         {
             // Reset on every press so a candidate flag never survives from an earlier click.
             IsCandidateForEdit = false;

             if (IsMouseOverContent)
             {
                 if (DefaultEditBehaviorEnabled && !EditingLocked)
                     if (this.IsKeyboardFocused)
                             // A click on an already focused item makes it a candidate for editing.
                             if (IsEditable)
                                 if (!IsEditing)
                                 {
                                     IsCandidateForEdit = true;
                                 }

                 // Focus is taken after the check, so only a click on an item that was already
                 // focused before this press can start an edit.
                 Focus();
             }
         }

         protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
         {
             if (!IsCandidateForEdit)
                 return;

             // Ctrl or Shift clicks are left for selection and never start an edit.
             if (!CtrlKeyIsBeingPressed)
             {
                 if (!ShiftKeyIsBeingPressed)
                 {
                     if (DefaultEditBehaviorEnabled)
                         if (IsMouseOverContent)
                         {

                             // Workaround for allowing triple clicks
                             // http://stackoverflow.com/questions/4831854/stopping-wpf-treeview-rename-in-place/4888754#4888754
                             EditTimer = new DispatcherTimer(new TimeSpan(0, 0, 0, 0, GetDoubleClickTime()), DispatcherPriority.Normal, EditTimer_Tick, Dispatcher);

                             IsCandidateForEdit = false;
                             e.Handled = true;
                         }
                 }
             }
         }
     
         protected override void OnPreviewMouseMove(MouseEventArgs e)
         {
             base.OnPreviewMouseMove(e);

             if (this.IsEditing == true)
                 return;

             if (this.IsMouseOverContent == false)
             {
                 // MouseLeave event may not be raised
                 if (HeaderToolTip != null)
                 {
                     HeaderToolTip.IsOpen = false;
                     HeaderToolTip = null;
                 }
                 return;
             }

             // Item's expected tooltip mode based on TreeView's one
             // If TooltipPartiallyVisibleItems flag is disabled, we don't want to show tooltips 
             // If enabled, but the item is fully visible, we don't want to show tooltips, since they are not needed
             McTreeView tv = GetTreeView();
             if (tv == null || !tv.TooltipPartiallyVisibleItems)
                 return;

             // Don't show tooltip if the item is fully visible
             ContentPresenter headerElement = GetHeaderElement();
             if (headerElement == null)
                 return;

             // get the viewport that either belongs to scrollviewer (preferred) or treeview as host
             FrameworkElement scrollViewer = tv.GetViewportElement();
             if (scrollViewer == null)
                 scrollViewer = tv;
             // The header rect in viewport coordinates; any side outside the viewport means the
             // label is partly hidden and a tooltip is shown.
             Rect itemRect = new Rect(0, 0, headerElement.ActualWidth, headerElement.ActualHeight);
             itemRect = headerElement.TransformToAncestor(scrollViewer).TransformBounds(itemRect);

             if ((itemRect.Left < 0)
                     || (itemRect.Top < 0)
                     || (itemRect.Right > scrollViewer.ActualWidth)
                     || (itemRect.Bottom > scrollViewer.ActualHeight))
             {
                 // Setup the HeaderToolTip
                 Point location = headerElement.PointToScreen(new Point(0, 0));

                 // create a new tooltip or use the existing one, if it's not null
                 if (HeaderToolTip != null)
                 {
                     // An existing tooltip only has its offsets reset; it is not reopened here.
                     HeaderToolTip.HorizontalOffset = -(HeaderToolTip.BorderThickness.Left + HeaderToolTip.Padding.Left);
                     HeaderToolTip.VerticalOffset = -(HeaderToolTip.BorderThickness.Top + HeaderToolTip.Padding.Top);
                 }
                 else
                 {
                     // Copy the Header content into the new Tooltip. 
                     // For small snippet of UI, this is not expansive.
                     // we keep all styling related data unchanged.
                     ContentPresenter contentPresenter = new ContentPresenter();
                     contentPresenter.DataContext = DataContext;
                     contentPresenter.Content = Header;
                     contentPresenter.ContentStringFormat = HeaderStringFormat;
                     contentPresenter.ContentTemplate = HeaderTemplate;
                     contentPresenter.ContentTemplateSelector = HeaderTemplateSelector;

                     // Use a Tooltip, because it disappears automatically when node is not under cursor.
                     // Use a new Tooltip in place of the headerElement, so they don't interact with each other.
                     // Specify the displaying position of tooltip.
                     HeaderToolTip = new ToolTip()
                     {
                         Content = contentPresenter,
                         Placement = System.Windows.Controls.Primitives.PlacementMode.Relative,
                         PlacementTarget = headerElement,
                         Padding = new Thickness(2),
                         SnapsToDevicePixels = this.SnapsToDevicePixels
                     };

                     // Negative offsets by border plus padding place the tooltip's text over the
                     // header's text, so the full label appears in place.
                     HeaderToolTip.HorizontalOffset = -(HeaderToolTip.BorderThickness.Left + HeaderToolTip.Padding.Left);
                     HeaderToolTip.VerticalOffset = -(HeaderToolTip.BorderThickness.Top + HeaderToolTip.Padding.Top);

                     // Handlers for Closed and the tree view's setting change are attached only
                     // once the tooltip actually opens, and removed again on close.
                     HeaderToolTip.Opened += new RoutedEventHandler(HeaderToolTip_Opened);
                     
                     HeaderToolTip.IsOpen = true;
                 }
             }
         }

         private void HeaderToolTip_Opened(object sender, RoutedEventArgs e)
         {
             ToolTip toolTip = sender as ToolTip;
             if (toolTip != null)
             {
                 // The tooltip subscribes to the tree view while open, so turning
                 // TooltipPartiallyVisibleItems off closes it.
                 toolTip.Opened -= new RoutedEventHandler(HeaderToolTip_Opened);
                 toolTip.Closed += new RoutedEventHandler(HeaderToolTip_Closed);

                 McTreeView tv = GetTreeView();
                 if (tv != null)
                     tv.TooltipPartiallyVisibleItemsChanged += new DependencyPropertyChangedEventHandler(TreeView_TooltipPartiallyVisibleItemsChanged);
             }
         }

         private void HeaderToolTip_Closed(object sender, RoutedEventArgs e)
         {
             ToolTip toolTip = sender as ToolTip;
             if (toolTip != null)
             {
                 toolTip.Closed -= new RoutedEventHandler(HeaderToolTip_Closed);

                 McTreeView tv = GetTreeView();
                 if (tv != null)
                     tv.TooltipPartiallyVisibleItemsChanged -= new DependencyPropertyChangedEventHandler(TreeView_TooltipPartiallyVisibleItemsChanged);
             }

             // Clearing the reference lets the next mouse move create a new tooltip.
             HeaderToolTip = null;
         }

         private void TreeView_TooltipPartiallyVisibleItemsChanged(object sender, DependencyPropertyChangedEventArgs e)
         {
             if (HeaderToolTip != null)
                 HeaderToolTip.IsOpen = false;
         }

         protected override void OnMouseLeave(MouseEventArgs e)
         {
             base.OnMouseLeave(e);

             if (HeaderToolTip != null)
                 HeaderToolTip.IsOpen = false;
         }

         #endregion

         #region Private Methods
         
         /// <summary>
         /// An open tooltip would stay on screen after the item leaves the tree, so it is closed on
         /// unload.
         /// </summary>
         private void OnUnloaded(object sender, RoutedEventArgs e)
         {
             if (HeaderToolTip != null)
             {
                 HeaderToolTip.IsOpen = false;
                 HeaderToolTip = null;
             }
         }

         private void EditTimer_Tick(object sender, EventArgs e)
         {
             var dispatcherTimer = sender as DispatcherTimer;
             if (dispatcherTimer != null)
             {
                 dispatcherTimer.Stop();
                 // Nulls only the local; EditTimer still refers to the stopped timer until focus
                 // loss or a double click clears it.
                 dispatcherTimer = null;
             }

             // Returns false without editing if the item is no longer in a McTreeView.
             BeginEdit();
         }

         #endregion
    }
}
