/*
 * Code-behind for a history tree panel. It relays platform command start and end to save and
 * restore the tree selection, and scrolls items into view through the virtualized containers. It
 * builds context menus from the tree view model's commands and routes rename, edit, cancel and
 * status routed commands to singleton command objects. It shows hover previews through transient
 * graphics, and it reorders items by drag and drop. Drag and drop works in three steps: mouse down
 * captures the mouse, mouse move starts DoDragDrop, and DragOver picks the drop target. The field
 * _treeViewItemToDragDrop first holds the dragged container and then the drop target, and
 * idGraphics links MouseEnter to MouseLeave.
 */
using Pelvira.Animation3D;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Graphics;
using Pelvira.Wpf.Controls;
using Pelvira.Wpf.Extensions;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Shapes;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    /// <summary>
    /// Interaction logic for PanelControl.xaml
    /// </summary>
    public partial class PanelControl : UserControl
    {
        /// <summary>
        /// InitializeComponent must run first, because InitializeDebugContent adds children to
        /// LeftToolPanel and PanelGrid, and those elements only exist after the XAML has been
        /// loaded.
        /// </summary>
        public PanelControl()
        {
            InitializeComponent();

            InitializeDebugContent();
        }

        #region Properties
        /// <summary>
        /// Set just before a tree context menu is opened. OnIsKeyboardFocusWithinChanged consumes
        /// it once, so the focus change caused by the popup does not switch off the selection
        /// highlight while the menu is open.
        /// </summary>
        bool TreeItemContextMenuIsOpening { get; set; }
        /// <summary>
        /// While true, clicks on an empty part of the tree do not clear the selection.
        /// LockClearSelection sets it, and its timer resets it about 100 ms later.
        /// </summary>
        bool ClearSelectionLocked { get; set; }
        /// <summary>
        /// The pending one-shot timer that ends the selection lock; null when no lock is pending.
        /// </summary>
        System.Windows.Threading.DispatcherTimer LockClearSelectionTimer { get; set; }
        /// <summary>
        /// Created on the first hover preview and reused for every later one.
        /// </summary>
        McTransientGraphics TransientGraphics { get; set; }
        /// <summary>
        /// Handle returned by TransientGraphics.Show for the preview currently on screen. Zero
        /// means nothing is shown, which is the value ItemContent_MouseLeave checks and restores.
        /// </summary>
        int idGraphics { get; set; }
        #endregion Properties

        #region EventsAndCommands
        #region IPlatformCommandEvents members

        /// <summary>
        /// Compares command names case-insensitively. When an in-place reference or block edit
        /// starts, it stores the tree's current selection in the view model so OnPlatformCommandEnd
        /// can select it again. It does nothing when the tree's DataContext is not a TreeViewModel.
        /// </summary>
        public void OnPlatformCommandStart(string commandName)
        {
            if ((0 == String.Compare(commandName, "3DREFEDIT", true)) ||
                (0 == String.Compare(commandName, "-3DBEDIT", true)))
            {
                var viewModel = GetTreeViewModel();
                if (viewModel != null)
                {
                    viewModel.SelectedItemBackup = HistoryTreeView.SelectedItem as TreeItemViewModel;
                }
            }
        }

        /// <summary>
        /// When the matching close command ends, it restores the item saved by
        /// OnPlatformCommandStart. Returns early if there is no tree view model or no saved item.
        /// </summary>
        public void OnPlatformCommandEnd(string commandName)
        {
            if ((0 == String.Compare(commandName, "3DREFCLOSE", true)) ||
                (0 == String.Compare(commandName, "3DBCLOSE", true)))
            {
                var viewModel = GetTreeViewModel();
                if (viewModel == null)
                {
                    return;
                }
                var item = viewModel.SelectedItemBackup;
                if (item == null)
                {
                    return;
                }

                // BringTreeItemIntoView realizes the containers along the path to the item.
                // Selection and focus are applied only when a container actually comes back, so an
                // item that cannot be realized is left untouched.
                Action<TreeItemViewModel> action = (TreeItemViewModel item) =>
                {
                    var treeItem = this.BringTreeItemIntoView(item);
                    if (treeItem != null)
                    {
                        item.IsSelected = true;
                        treeItem.Focus();
                        Keyboard.Focus(treeItem);
                    }
                };
                // While an external editor is still active, the saved item is kept so a later
                // close can use it. The restore is queued at Render priority so the tree has
                // rebuilt its containers before it scrolls. The backup is cleared right after
                // queuing, and the lambda already holds its own reference to the item.
                if (!McNativeGate.IsExternalEditorActive())
                {
                    this.Dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.Render, item);
                    viewModel.SelectedItemBackup = null;
                }
            }
        }

        #endregion IPlatformCommandEvents members

        /// <summary>
        /// Asks the active history tree to expand down to the object and gets back the items that
        /// were expanded. Scrolling and blinking are queued at Normal priority so the expansion can
        /// create containers first. DataContext must be a PanelViewModel, because the direct cast
        /// throws for any other type. Nothing happens when there is no active tree.
        /// </summary>
        public void TrackHistoryItem(McObjectId itemId)
        {
            var viewModel = ((PanelViewModel)this.DataContext).ActiveHistoryTree;
            if (viewModel == null)
            {
                return;
            }
            var itemsToExpand = viewModel.ExpandToObject(itemId);
            Action<IEnumerable<TreeItemViewModel>> action = (items) =>
            {
                foreach (var item in items)
                {
                    var treeItem = this.BringTreeItemIntoView(item);
                    if (treeItem != null)
                    {
                        treeItem.Blink();
                    }
                }
            };
            this.Dispatcher.BeginInvoke(action, System.Windows.Threading.DispatcherPriority.Normal, itemsToExpand);
        }

        /// <summary>
        /// Refreshes the active history tree. It has the same PanelViewModel precondition as
        /// TrackHistoryItem and does nothing when no tree is active.
        /// </summary>
        public void Update()
        {
            var viewModel = ((PanelViewModel)this.DataContext).ActiveHistoryTree;
            if (viewModel == null)
            {
                return;
            }
            viewModel.Update();
        }

        /// <summary>
        /// Recursive. item.Parent is the view model whose Items contain the item. If that parent
        /// has a parent itself, its container is realized first by recursion; otherwise the
        /// container is the HistoryTreeView. The item's index in the parent's Items then drives
        /// BringIndexIntoViewPublic on the container's VirtualizingPanel, which generates the
        /// container, and ContainerFromIndex returns it. For an item three levels deep, the
        /// recursion climbs to the top level and then scrolls each level from the top down. Returns
        /// null if any level fails.
        /// </summary>
        McTreeViewItem BringTreeItemIntoView(TreeItemViewModel item)
        {
            if (item == null)
            {
                return null;
            }
            var itemsControl = item.Parent;
            if (itemsControl == null)
            {
                return null;
            }
            ItemsControl containerTreeItem = null;
            if (itemsControl.Parent != null)
            {
                // this is not a root item of the tree
                containerTreeItem = this.BringTreeItemIntoView(itemsControl);
            }
            else
            {
                // tree is root item
                containerTreeItem = this.HistoryTreeView;
            }
            if (containerTreeItem == null)
            {
                return null;
            }
            // The index comes from the view model collection. It is used as a container index, so
            // the code relies on the container generator listing the same items in the same order.
            var indexOfItem = itemsControl.Items.IndexOf(item);
            var itemsPresenter = containerTreeItem.FindVisualChild<VirtualizingPanel>();
            if (itemsPresenter == null)
            {
                return null;
            }
            itemsPresenter.BringIndexIntoViewPublic(indexOfItem);
            return containerTreeItem.ItemContainerGenerator.ContainerFromIndex(indexOfItem) as McTreeViewItem;
        }

        #region ContextMenu
        /// <summary>
        /// Builds a new McContextMenu on each call from TreeViewModel.ContextCommands. A null entry
        /// becomes a Separator. MenuCommandBase entries get MenuCommandStyleKey and RoutedUICommand
        /// entries get RoutedUICommandStyleKey; any other command gets no style. If a style key is
        /// not found, the style is null. An empty command list opens no menu.
        /// </summary>
        private void CallContextMenu(System.Windows.Controls.Primitives.PlacementMode placement, UIElement placementTarget, Point offset)
        {
            var treeViewModel = this.GetTreeViewModel();
            if (treeViewModel == null)
            {
                return;
            }
            var treeContextCommands = treeViewModel.ContextCommands;
            if (treeContextCommands.Count > 0)
            {
                var menuCommandStyle = this.HistoryTreeView.TryFindResource("MenuCommandStyleKey") as System.Windows.Style;
                var uicommandStyle = this.HistoryTreeView.TryFindResource("RoutedUICommandStyleKey") as System.Windows.Style;
                var popup =
                    new McContextMenu
                    {
                        Placement = placement,
                        PlacementTarget = placementTarget,
                        HorizontalOffset = offset.X,
                        VerticalOffset = offset.Y,
                        DataContext = this.HistoryTreeView.DataContext
                    };
                var popupItems = popup.Items;
                foreach (var commandItem in treeContextCommands)
                {
                    if (commandItem != null)
                    {
                        var menuItem = new McMenuItem() { DataContext = commandItem };
                        if (commandItem is MenuCommandBase)
                        {
                            menuItem.Style = menuCommandStyle;
                        }
                        else if (commandItem is System.Windows.Input.RoutedUICommand)
                        {
                            menuItem.Style = uicommandStyle;
                        }
                        popupItems.Add(menuItem);
                    }
                    else
                    {
                        popupItems.Add(new System.Windows.Controls.Separator());
                    }
                }
                // The flag is set before IsOpen, so the focus change that opening causes is
                // ignored by OnIsKeyboardFocusWithinChanged. ContextMenu_Closed turns the
                // highlight off later if focus did not come back.
                popup.Closed += ContextMenu_Closed;
                TreeItemContextMenuIsOpening = true;
                popup.IsOpen = true;
            }
        }
        #endregion ContextMenu

        /// <summary>
        /// Returns null when the tree's DataContext is not a TreeViewModel. Several handlers below
        /// cast directly instead, and those require a TreeViewModel.
        /// </summary>
        private TreeViewModel GetTreeViewModel()
        {
            return this.HistoryTreeView.DataContext as TreeViewModel;
        }

        /// <summary>
        /// Restarts the lock every time it is called: any pending timer is stopped and a new 100 ms
        /// timer is created. The DispatcherTimer constructor that takes a callback starts the timer
        /// at once, so repeated calls extend the lock. When the timer fires, the callback stops it,
        /// drops it and unlocks.
        /// </summary>
        void LockClearSelection()
        {
            this.ClearSelectionLocked = true;
            this.LockClearSelectionTimer?.Stop();
            this.LockClearSelectionTimer =
                new System.Windows.Threading.DispatcherTimer(
                    new TimeSpan(0, 0, 0, 0, 100),
                    System.Windows.Threading.DispatcherPriority.Input,
                    (s, e) =>
                    {
                        this.LockClearSelectionTimer.Stop();
                        this.LockClearSelectionTimer = null;
                        this.ClearSelectionLocked = false;
                    },
                    this.Dispatcher);
        }

        #region System.Windows.Controls.Control
        /// <summary>
        /// Highlights the selected objects when keyboard focus enters the panel and removes the
        /// highlight when it leaves. The first change after a context menu opens is skipped and the
        /// flag is reset, so the highlight stays while the menu has focus.
        /// </summary>
        protected override void OnIsKeyboardFocusWithinChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnIsKeyboardFocusWithinChanged(e);
            if (this.TreeItemContextMenuIsOpening)
            {
                this.TreeItemContextMenuIsOpening = false;
                return;
            }
            var value = (bool)e.NewValue;
            var treeViewModel = this.GetTreeViewModel();
            if (treeViewModel != null)
            {
                treeViewModel.HighlightSelectedObjects(value);
            }
        }
        #endregion System.Windows.Controls.Control


        #region HistoryTreeView events handlers
        /// <summary>
        /// Runs when a tree context menu closes. If focus did not return to the tree, it removes
        /// the highlight, because the focus-change handler skipped that change.
        /// </summary>
        private void ContextMenu_Closed(object sender, RoutedEventArgs e)
        {
            if (!this.HistoryTreeView.IsKeyboardFocusWithin)
            {
                var treeViewModel = this.GetTreeViewModel();
                if (treeViewModel != null)
                {
                    treeViewModel.HighlightSelectedObjects(false);
                }
            }
        }

        /// <summary>
        /// Opens the menu stored under FilterMenuKey, anchored to the button. A null IsChecked
        /// counts as false. FilterMenu_Closed unchecks the button again, so the toggle state
        /// follows the menu's visibility.
        /// </summary>
        private void FilterButton_Checked(object sender, RoutedEventArgs e)
        {
            var button = sender as System.Windows.Controls.Primitives.ToggleButton;
            if (button == null)
            {
                return;
            }
            var filterMenu = button.TryFindResource("FilterMenuKey") as McContextMenu;
            if (filterMenu == null)
            {
                return;
            }
            filterMenu.PlacementTarget = button;
            filterMenu.IsOpen = button.IsChecked.HasValue ? button.IsChecked.Value : false;
        }

        /// <summary>
        /// Finds the toggle button through the menu's PlacementTarget, which FilterButton_Checked
        /// set, and unchecks it.
        /// </summary>
        private void FilterMenu_Closed(object sender, RoutedEventArgs e)
        {
            var filterMenu = sender as McContextMenu;
            if ( filterMenu == null)
            {
                return;
            }
            var button = filterMenu.PlacementTarget as System.Windows.Controls.Primitives.ToggleButton;
            if (button == null)
            {
                return;
            }
            button.IsChecked = false;
        }

        /// <summary>
        /// Hides any hover preview first, so the preview does not stay on screen. For object items,
        /// UseForInput is queued with BeginInvoke so it runs after the click has been processed.
        /// </summary>
        private void ItemContent_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.ItemContent_MouseLeave(sender, e);
            var element = sender as FrameworkElement;
            if (element == null)
            {
                return;
            }
            var objItem = element.DataContext as ObjectTreeItemViewModel;
            if (objItem != null)
            {
                this.Dispatcher.BeginInvoke(new Action(objItem.UseForInput));
            }
        }

        /// <summary>
        /// Moves IsHighlighted from the view model of the old container to the view model of the
        /// new one. Either value can be null when the pointer enters or leaves the item area.
        /// </summary>
        private void HistoryTreeView_HighlightedItemContainerChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var oldTreeviewItem = (McTreeViewItem)e.OldValue;
            if (oldTreeviewItem != null)
            {
                var oldTreeItemViewModel = oldTreeviewItem.GetItem() as TreeItemViewModel;
                if (oldTreeItemViewModel != null)
                {
                    oldTreeItemViewModel.IsHighlighted = false;
                }
            }
            var newTreeviewItem = (McTreeViewItem)e.NewValue;
            if (newTreeviewItem != null)
            {
                var newTreeItemViewModel = newTreeviewItem.GetItem() as TreeItemViewModel;
                if (newTreeItemViewModel != null)
                {
                    newTreeItemViewModel.IsHighlighted = true;
                }
            }
        }

        /// <summary>
        /// The Apps key opens the context menu for the focused tree item. The menu is placed
        /// relative to its header at half the header's height on both axes; for a header 20 high,
        /// that is the point (10, 10).
        /// </summary>
        private void HistoryTreeView_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Apps)
            {
                return;
            }

            var treeViewItem = Keyboard.FocusedElement as McTreeViewItem;
            if (treeViewItem == null)
            {
                return;
            }
            var contentPresenter = treeViewItem.GetHeaderElement();
            if (contentPresenter == null)
            {
                return;
            }
            Point offset = new Point();
            offset.X = offset.Y = contentPresenter.ActualHeight / 2.0;
            this.CallContextMenu(System.Windows.Controls.Primitives.PlacementMode.RelativePoint, contentPresenter, offset);
        }

        /// <summary>
        /// Right-click opens the menu at the mouse only when the pointer is over an item container;
        /// a right-click on empty space does nothing.
        /// </summary>
        private void HistoryTreeView_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.HistoryTreeView.HighlightedItemContainer != null)
            {
                this.CallContextMenu(System.Windows.Controls.Primitives.PlacementMode.MousePoint, HistoryTreeView, new Point());
            }
        }

        /// <summary>
        /// A click on an unfocused tree only takes keyboard focus and keeps the selection. After
        /// that, the click is ignored during the rename lock. Otherwise, if the point lies inside
        /// the viewport and the hit test finds no element there, the click landed on empty space
        /// and the selection is cleared.
        /// </summary>
        private void HistoryTreeView_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!this.HistoryTreeView.IsKeyboardFocusWithin)
            {
                Keyboard.Focus(this.HistoryTreeView);
                return;
            }
            if (this.ClearSelectionLocked)
            {
                return;
            }
            var treeViewModel = this.GetTreeViewModel();
            if (treeViewModel == null)
            {
                return;
            }
            var panelGrid = this.HistoryTreeView.GetViewportElement();
            if (panelGrid != null)
            {
                var position = e.GetPosition(panelGrid);
                Rect clientRectangle = new Rect(0.0, 0.0, panelGrid.ActualWidth, panelGrid.ActualHeight);
                if (clientRectangle.Contains(position) && panelGrid.InputHitTest(position) == null)
                {
                    // empty area in TreeView was clicked
                    treeViewModel.SelectedItems.Clear();
                }
            }
        }

        /// <summary>
        /// Whether rename is allowed depends on the whole tree view model, not on the clicked item.
        /// The direct cast requires the DataContext to be a TreeViewModel.
        /// </summary>
        private void RenameRoutedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var treeViewModel = (TreeViewModel)this.HistoryTreeView.DataContext;
            e.CanExecute = RenameCommand.Instance.CanExecute(treeViewModel);
            e.Handled = true;
        }

        /// <summary>
        /// The command can come from a child element, so the handler walks up the visual tree to
        /// the owning McTreeViewItem. BeginEdit opens the in-place editor, which raises
        /// TreeViewItemNameEditor_Opening, where the final decision is made.
        /// </summary>
        private void RenameRoutedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var treeViewItem = e.OriginalSource as McTreeViewItem;
            if (treeViewItem == null)
            {
                var elem = e.OriginalSource as DependencyObject;
                if (elem != null)
                {
                    treeViewItem = elem.FindVisualParent<McTreeViewItem>();
                }
            }
            if (treeViewItem != null)
            {
                treeViewItem.BeginEdit();
            }
        }

        /// <summary>
        /// Reacts only to a left double-click on the item content. For a document item it looks for
        /// an OpenInEditorCommand, then an EditInPlaceCommand, then an EditCommand in its
        /// ContextCommands, and runs the first one found if it can execute. Other items use the
        /// EditCommand singleton. The event is marked handled even when no command ran.
        /// </summary>
        private void TreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton != MouseButton.Left)
            {
                return;
            }
            var treeViewItem = sender as McTreeViewItem;
            if (treeViewItem == null || !treeViewItem.IsMouseOverContent)
            {
                return;
            }
            var treeItemViewModel = treeViewItem.DataContext as TreeItemViewModel;
            if (treeItemViewModel is DocumentTreeItemViewModel)
            {
                DocumentTreeItemViewModel documentTreeItemViewModel =
                    (DocumentTreeItemViewModel)treeItemViewModel;
                var contextCommands = documentTreeItemViewModel.ContextCommands;
                ICommand command = contextCommands.Find(c => c is OpenInEditorCommand);
                if (command == null)
                {
                    command = contextCommands.Find(c => c is EditInPlaceCommand);
                }
                if (command == null)
                {
                    command = contextCommands.Find(c => c is EditCommand);
                }
                if (command != null && command.CanExecute(documentTreeItemViewModel))
                {
                    command.Execute(documentTreeItemViewModel);
                }
            }
            else if (treeItemViewModel != null)
            {
                var editCommand = EditCommand.Instance;
                if (editCommand.CanExecute(treeItemViewModel))
                {
                    editCommand.Execute(treeItemViewModel);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Refuses by default. Opening is allowed only if rename is allowed on the tree model, the
        /// tree has keyboard focus, and rename is allowed on this item's DataContext. The accepted
        /// item is stored in RenameCommand.ItemToRename, which TreeViewItemNameEditor_Closing
        /// reads, so Closing depends on this step.
        /// </summary>
        private void TreeViewItemNameEditor_Opening(object sender, InPlaceEditorOpeningEventArgs e)
        {
            e.CanOpen = false;
            var treeViewModel = (TreeViewModel)this.HistoryTreeView.DataContext;
            if (!RenameCommand.Instance.CanExecute(treeViewModel))
            {
                return;
            }
            if (this.HistoryTreeView.IsKeyboardFocusWithin)
            {
                var editor = sender as McTreeViewItemEditor;
                if (editor == null)
                {
                    return;
                }
                var treeViewItem = editor.ItemContainer;
                if (treeViewItem == null)
                {
                    return;
                }
                e.CanOpen = RenameCommand.Instance.CanExecute(treeViewItem.DataContext);
                if (e.CanOpen)
                {
                    RenameCommand.Instance.ItemToRename = treeViewItem.DataContext as TreeItemViewModel;
                }
            }
        }

        /// <summary>
        /// Selects the whole name so that typing replaces it. The sender must be an
        /// McTreeViewItemEditor.
        /// </summary>
        private void TreeViewItemNameEditor_Opened(object sender, EventArgs e)
        {
            var editor = sender as McTreeViewItemEditor;
            TextBox textBox = editor.ActualContent as TextBox;
            if (textBox != null)
            {
                textBox.SelectAll();
            }
        }

        /// <summary>
        /// Starts the selection lock first, so that a click which closes the editor does not also
        /// clear the selection in the PreviewMouseLeftButtonDown handler. Changes are committed
        /// only when the editor asks for it and the text differs from the current name.
        /// </summary>
        private void TreeViewItemNameEditor_Closing(object sender, InPlaceEditorClosingEventArgs e)
        {
            this.LockClearSelection();
            var editor = (McTreeViewItemEditor)sender;
            if (editor.NeedCommitChanges)
            {
                TextBox textBox = editor.ActualContent as TextBox;
                if (((TreeItemViewModel)(editor.ItemContainer.GetItem())).Name == textBox.Text)
                {
                    // имя не изменилось
                    return;
                }
                if (textBox != null)
                {
                    var treeView = this.HistoryTreeView;
                    var renameCommand = RenameCommand.Instance;
                    if (renameCommand.CanExecute(treeView.DataContext as TreeViewModel))
                    {
                        // ItemToRename is copied to a local before Execute, and the queued lambda
                        // uses that copy. At Background priority the lambda finds the container
                        // that now shows that item, because the containers can change after the
                        // rename, then focuses and selects it.
                        var itemToRename = renameCommand.ItemToRename;
                        renameCommand.NewName = textBox.Text;
                        renameCommand.Execute(treeView.DataContext as TreeViewModel);
                        this.Dispatcher.BeginInvoke(
                            new Action(() =>
                            {
                                var item = treeView.FindVisualChild<McTreeViewItem>(c => c.GetItem() == itemToRename);
                                if (item != null)
                                {
                                    Keyboard.Focus(item);
                                    var treeViewItem = item.GetItem() as TreeItemViewModel;
                                    if (treeViewItem != null)
                                    {
                                        treeViewItem.IsSelected = true;
                                    }
                                }
                            }),
                            System.Windows.Threading.DispatcherPriority.Background
                        );
                    }
                }
            }
        }
        #endregion HistoryTreeView events handlers

        #region Edit RoutedCommand
        /// <summary>
        /// For a tree item, editing is enabled only for constraint and property items. For the
        /// ConstraintValueEditor text box it is always enabled. Any other source is left unhandled,
        /// so the command keeps routing.
        /// </summary>
        private void EditRoutedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            object elem = e.OriginalSource;
            if (elem is McTreeViewItem)
            {
                object viewModel = ((McTreeViewItem)elem).DataContext;
                e.CanExecute = viewModel is ConstraintTreeItemViewModel || viewModel is PropertyTreeItemViewModel;
                e.Handled = true;
            }
            else if (elem is TextBox && ((TextBox)elem).Name == "ConstraintValueEditor")
            {
                e.CanExecute = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// For a constraint item, focus moves to its ConstraintValueEditor. For a property item, a
        /// CheckBox editor is toggled in place if enabled, and the event is handled without moving
        /// focus; any other editor gets focus. Negating a null IsChecked gives null.
        /// </summary>
        private void EditRoutedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            object elem = e.OriginalSource;
            if (elem is McTreeViewItem)
            {
                McTreeViewItem mcTreeViewItem = (McTreeViewItem)elem;
                object viewModel = mcTreeViewItem.DataContext;
                IInputElement focusedControl = null;
                if (viewModel is ConstraintTreeItemViewModel)
                {
                    focusedControl = mcTreeViewItem.FindVisualChild<TextBox>(tb => tb.Name == "ConstraintValueEditor");
                }
                else if (viewModel is PropertyTreeItemViewModel)
                {
                    focusedControl = mcTreeViewItem.FindVisualChild<FrameworkElement>(fe => fe.Name == "PropertyEditor");
                    if (focusedControl is CheckBox)
                    {
                        CheckBox checkBox = (CheckBox)focusedControl;
                        if (checkBox.IsEnabled)
                        {
                            checkBox.IsChecked = !checkBox.IsChecked;
                        }
                        e.Handled = true;
                    }
                }
                if (focusedControl != null && !e.Handled)
                {
                    Keyboard.Focus(focusedControl);
                    e.Handled = true;
                }
            }
            else if (elem is TextBox)// reached if constraint editor had lost focus, when F2 was pressed
            {
                TextBox textBox = (TextBox)elem;
                if (textBox.Name != "ConstraintValueEditor")
                {
                    return;
                }
                ConstraintTreeItemViewModel viewModel = null;
                BindingExpression dataBindingExpr = textBox.GetBindingExpression(TextBox.TextProperty);
                if (dataBindingExpr != null)
                {
                    viewModel = dataBindingExpr.DataItem as ConstraintTreeItemViewModel;
                }
                else
                {
                    viewModel = textBox.DataContext as ConstraintTreeItemViewModel;
                }
                if (viewModel != null)
                {
                    string editedValue = textBox.Text;
                    if (viewModel.ConstraintValueExpression != editedValue)
                    {
                        var treeViewModel = (TreeViewModel)this.HistoryTreeView.DataContext;
                        var command = SetConstraintValueCommand.Instance;
                        command.ItemToSetValue = viewModel;
                        command.NewValueExpression = editedValue;
                        if (command.CanExecute(treeViewModel))
                        {
                            command.Execute(treeViewModel);
                        }
                        else
                        {
                            // If the command cannot run, its target is cleared so the singleton
                            // does not keep the item; NewValueExpression is left as set.
                            command.ItemToSetValue = null;
                        }
                    }
                }
                e.Handled = true;
            }
        }
        #endregion Edit RoutedCommand

        #region CancelEdit RoutedCommand
        /// <summary>
        /// Enabled only when the source is the editor named for its item type:
        /// ConstraintValueEditor for constraint items, PropertyEditor for property items.
        /// </summary>
        private void CancelEditRoutedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            FrameworkElement editor = e.OriginalSource as FrameworkElement;
            if (editor != null)
            {
                bool canBeCanceled = false;
                object viewModel = editor.DataContext;
                if (viewModel is ConstraintTreeItemViewModel)
                {
                    canBeCanceled = editor.Name == "ConstraintValueEditor";
                }
                else if (viewModel is PropertyTreeItemViewModel)
                {
                    canBeCanceled = editor.Name == "PropertyEditor";
                }
                if (canBeCanceled)
                {
                    e.CanExecute = true;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Moves keyboard focus from the editor back to its tree item and commits nothing here. The
        /// event is handled even if no tree item is found.
        /// </summary>
        private void CancelEditRoutedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            FrameworkElement editor = e.OriginalSource as FrameworkElement;
            if (editor != null)
            {
                McTreeViewItem treeViewItem = editor.FindVisualParent<McTreeViewItem>();
                if (treeViewItem != null)
                {
                    Keyboard.Focus(treeViewItem);
                }
                e.Handled = true;
            }
        }
        #endregion CancelEdit RoutedCommand

        #region ConstraintValueEditor events handlers
        /// <summary>
        /// While a constraint value is being edited, the tooltips for partially visible items are
        /// turned off; ConstraintValueEditor_LostKeyboardFocus turns them back on.
        /// </summary>
        private void ConstraintValueEditor_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.HistoryTreeView.TooltipPartiallyVisibleItems = false;
        }

        private void ConstraintValueEditor_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            this.HistoryTreeView.TooltipPartiallyVisibleItems = true;
        }
        #endregion ConstraintValueEditor events handlers

        #region ShowStatusInfo RoutedCommand
        /// <summary>
        /// Enabled as soon as one selected object item has status info. The event is always marked
        /// handled, so the routing stops here even when the command is disabled.
        /// </summary>
        private void ShowStatusInfoRoutedCommand_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = false;
            var treeViewModel = (TreeViewModel)this.HistoryTreeView.DataContext;
            foreach (TreeItemViewModel selectedItem in treeViewModel.SelectedItems)
            {
                if (selectedItem is ObjectTreeItemViewModel &&
                    ((ObjectTreeItemViewModel)selectedItem).HasStatusInfo)
                {
                    e.CanExecute = true;
                    break;
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Checks again through the command itself. It then passes the ObjectId of every selected
        /// object item, including items without status info. The event is marked handled only if at
        /// least one id was collected.
        /// </summary>
        private void ShowStatusInfoRoutedCommand_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (!e.Command.CanExecute(e.Parameter))
            {
                return;
            }
            var treeViewModel = (TreeViewModel)this.HistoryTreeView.DataContext;
            List<McObjectId> objects = new List<McObjectId>();
            foreach (IItemViewModel viewModel in treeViewModel.SelectedItems)
            {
                var treeItemViewModel = viewModel as TreeItemViewModel;
                var objItem = treeItemViewModel as ObjectTreeItemViewModel;
                if (objItem != null)
                {
                    objects.Add(objItem.ObjectId);
                }
            }
            if (objects.Count > 0)
            {
                StatusInfoService.ShowStatusInfo(objects);
                e.Handled = true;
            }
        }
        #endregion ShowStatusInfo RoutedCommand

        #region History properties slider
        /// <summary>
        /// Commits the thumb's VerticalValue to the property item when the drag finishes normally.
        /// A cancelled drag commits nothing and stays unhandled.
        /// </summary>
        private void SlideThumb_DragCompleted(object sender, McSlideThumbDragEventArgs e)
        {
            McSlideThumb thumb = sender as McSlideThumb;
            if (thumb == null)
            {
                return;
            }
            if (!e.Canceled)
            {
                PropertyTreeItemViewModel viewModel = thumb.DataContext as PropertyTreeItemViewModel;
                if (viewModel != null)
                {
                    viewModel.CommitValue(thumb.VerticalValue);
                }
                e.Handled = true;
            }
        }
        #endregion History properties slider

        #region Property edit control
        /// <summary>
        /// On Enter, the text is parsed as seconds and committed only if parsing succeeds. Either
        /// way, focus returns to the tree item and the key is handled, so invalid text is simply
        /// dropped.
        /// </summary>
        private void PropertyEditor_TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }
            if (e.Key == Key.Enter)
            {
                double value = 0.0;
                if (PeldeNorManager.ConvertStringToSeconds(textBox.Text, out value).IsSuccess())
                {
                    PropertyTreeItemViewModel viewModel = textBox.DataContext as PropertyTreeItemViewModel;
                    if (viewModel != null)
                    {
                        viewModel.CommitValue(value);
                    }
                }
                McTreeViewItem treeViewItem = textBox.FindVisualParent<McTreeViewItem>();
                if (treeViewItem != null)
                {
                    Keyboard.Focus(treeViewItem);
                }
                e.Handled = true;
            }
        }

        /// <summary>
        /// Commits the nullable IsChecked value directly to the property item.
        /// </summary>
        private void PropertyEditor_CheckBox_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            if (checkBox == null)
            {
                return;
            }
            PropertyTreeItemViewModel viewModel = checkBox.DataContext as PropertyTreeItemViewModel;
            if (viewModel != null)
            {
                viewModel.CommitValue(checkBox.IsChecked);
            }
            e.Handled = true;
        }

        #endregion Property edit control

        #region DragDrop support
        /// <summary>
        /// Height of the bands at the top and bottom of the tree that scroll it during a drag.
        /// HistoryTreeView_MouseMove shrinks it to a third of the panel's height when the panel is
        /// small: a 45-high panel gets 15, so the bottom band starts at 30.
        /// </summary>
        const double MaxDragScrollRegion = 20.0;
        /// <summary>
        /// Computed in HistoryTreeView_MouseMove before DoDragDrop and read by
        /// HistoryTreeView_DragOver.
        /// </summary>
        double _topDragScrollRegion;
        double _bottomScrollRegion;

        /// <summary>
        /// Position of the left-button press relative to the tree. HistoryTreeView_MouseMove
        /// compares the movement with the system drag distances.
        /// </summary>
        Point _leftMouseButtonPressedPosition { get; set; }
        /// <summary>
        /// Has two roles. After a mouse down it holds the container to drag. During a drag,
        /// HistoryTreeView_DragOver resets it on each event and sets it to the valid drop target.
        /// After DoDragDrop returns it holds the last target, and HistoryTreeView_LostMouseCapture
        /// clears it.
        /// </summary>
        private McTreeViewItem _treeViewItemToDragDrop { get; set; }

        /// <summary>
        /// Returns the object itself if it is a tree item container, or else its nearest
        /// McTreeViewItem ancestor. Returns null for anything that is not a DependencyObject.
        /// </summary>
        McTreeViewItem GetTreeViewItemByObject(object obj)
        {
            if (obj is DependencyObject)
            {
                McTreeViewItem treeViewItem = obj as McTreeViewItem;
                if (treeViewItem == null)
                {
                    treeViewItem = ((DependencyObject)obj).FindVisualParent<McTreeViewItem>();
                }
                return treeViewItem;
            }
            return null;
        }

        /// <summary>
        /// Always clears and hides the canvas first, so calling it with null erases the marker.
        /// Given a container, it draws a 2-pixel line in the tree's foreground along the
        /// container's bottom edge and across its full width, marking "drop after this item".
        /// </summary>
        void DrawDragLine(McTreeViewItem treeViewItem)
        {
            this.HistoryTreeViewDragCanvas.Children.Clear();
            this.HistoryTreeViewDragCanvas.Visibility = System.Windows.Visibility.Hidden;
            if (treeViewItem == null)
            {
                return;
            }
            Point beginPoint = treeViewItem.GetLocationInVisual(HistoryTreeViewDragCanvas);
            beginPoint.Y += treeViewItem.ActualHeight;
            Line line = new Line()
            {
                X1 = beginPoint.X,
                Y1 = beginPoint.Y,
                X2 = beginPoint.X + treeViewItem.ActualWidth,
                Y2 = beginPoint.Y,
                Stroke = this.HistoryTreeView.Foreground,
                StrokeThickness = 2.0
            };
            this.HistoryTreeViewDragCanvas.Children.Add(line);
            this.HistoryTreeViewDragCanvas.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Resets the effect to None, erases the line and clears the target on every event, so a
        /// target survives only if this event finds one. DragLeave stops there. Events other than
        /// DragEnter scroll by 3 units when the pointer is inside a scroll band. Drags without a
        /// "HistoryTreeItem" payload end with no effect.
        /// </summary>
        private void HistoryTreeView_DragOver(object sender, DragEventArgs e)
        {
            e.Effects = DragDropEffects.None;
            e.Handled = true;
            DrawDragLine(null);
            _treeViewItemToDragDrop = null;
            if (e.RoutedEvent == DragLeaveEvent)
            {
                return;
            }
            if (e.RoutedEvent != DragEnterEvent)
            {
                var pos = e.GetPosition(this.HistoryTreeView).Y;
                if (pos < this._topDragScrollRegion)
                {
                    var scroll = this.HistoryTreeView.GetScrollHost();
                    if (scroll != null)
                    {
                        scroll.ScrollToVerticalOffset(scroll.ContentVerticalOffset - 3.0);
                    }
                }
                else if (pos > this._bottomScrollRegion)
                {
                    var scroll = this.HistoryTreeView.GetScrollHost();
                    if (scroll != null)
                    {
                        scroll.ScrollToVerticalOffset(scroll.ContentVerticalOffset + 3.0);
                    }
                }
            }
            var dragTreeViewItem = e.Data.GetData("HistoryTreeItem") as McTreeViewItem;
            if (dragTreeViewItem == null)
            {
                return;
            }

            // The sibling list belongs to the dragged container's nearest McTreeViewItem ancestor,
            // or to the tree itself for a top-level item.
            ItemsControl parentItemsControl = dragTreeViewItem.FindVisualParent<McTreeViewItem>();
            if (parentItemsControl == null)
            {
                parentItemsControl = this.HistoryTreeView;
            }

            double posY = e.GetPosition(this.HistoryTreeView).Y;

            // The loop collects the realized, visible sibling containers with their top Y in the
            // tree. indexOffset becomes the list index of the dragged container.
            // dropTargetContainerIndex becomes the last container whose top is at or above the
            // cursor, or 0 when the cursor is above all of them. For tops 0, 20, 40, 60 and a
            // cursor at 45, the target index is 2. Virtualized siblings are not counted.
            int indexOffset = -1;
            int dropTargetContainerIndex = 0;

            ItemContainerGenerator itemContainerGenerator = parentItemsControl.ItemContainerGenerator;
            var containers = new List<(double Location, McTreeViewItem TreeViewItem)>();

            foreach (var item in itemContainerGenerator.Items)
            {
                var treeViewItem = itemContainerGenerator.ContainerFromItem(item) as McTreeViewItem;
                if (treeViewItem == null || treeViewItem.Visibility != System.Windows.Visibility.Visible)
                {
                    continue;
                }

                containers.Add((treeViewItem.GetLocationInVisual(HistoryTreeView).Y, treeViewItem));

                if (indexOffset < 0 && treeViewItem == dragTreeViewItem)
                {
                    indexOffset = containers.Count - 1;
                }
                if (posY >= containers.Last().Location)
                {
                    dropTargetContainerIndex = containers.Count - 1;
                }

            }

            // The dragged container was not found among the realized siblings, so there is no
            // drop.
            if (indexOffset < 0)
            {
                return;
            }

            if (indexOffset == dropTargetContainerIndex)
            {
                // Don't allow move on the same position
                return;
            }

            var targetViewModel = dragTreeViewItem.DataContext as TreeItemViewModel;
            if (targetViewModel == null)
            {
                return;
            }
            // Putting a history item after the sibling directly above it would leave the order as
            // it is. Dragged at index 3 with the cursor on index 2, the drop is refused.
            if (targetViewModel is HistoryItemTreeItemViewModel && indexOffset - 1 == dropTargetContainerIndex)
            {
                return;
            }

            var parentItem = targetViewModel.Parent;
            if (parentItem == null)
            {
                return;
            }

            // Starts at the container under the cursor and steps toward the dragged item without
            // reaching it; it steps up when dragging down and down when dragging up. It accepts
            // the first sibling with the same parent that the matching command's CanExecute
            // accepts. Dragged at 1 with the cursor on 4, it checks 4, then 3, then 2.
            McTreeViewItem containerUnderCursor = null;

            int dir = indexOffset < dropTargetContainerIndex ? -1 : 1;
            for (int idx = dropTargetContainerIndex; idx != indexOffset; idx += dir)
            {
                var treeViewItem = containers[idx].TreeViewItem;
                if (treeViewItem.Visibility == System.Windows.Visibility.Visible)
                {
                    var viewModel = treeViewItem.DataContext as TreeItemViewModel;
                    if (viewModel != null)
                    {
                        TreeItemViewModel parentTreeItemViewModel = viewModel.Parent;
                        if (parentTreeItemViewModel != null && parentItem == parentTreeItemViewModel)
                        {
                            // Inside a part, the end-of-part marker can only follow object items
                            // other than the part's LastPartItemID and must pass
                            // SetEndOfPartCommand. Other history items must pass
                            // SetOrderAfterCommand.
                            if (parentItem is PartTreeItemViewModel)
                            {
                                if (targetViewModel is EndOfPartTreeItemViewModel)
                                {
                                    if ( !(viewModel is ObjectTreeItemViewModel) )
                                    {
                                        continue;
                                    }
                                    if (((ObjectTreeItemViewModel)viewModel).ObjectId == ((PartTreeItemViewModel)parentTreeItemViewModel).LastPartItemID)
                                    {
                                        // can't set after last part item
                                        continue;
                                    }
                                    if (SetEndOfPartCommand.Instance.CanExecute(viewModel))
                                    {
                                        containerUnderCursor = treeViewItem;
                                        break;
                                    }
                                }
                                else if (targetViewModel is HistoryItemTreeItemViewModel)
                                {
                                    if (SetOrderAfterCommand.Instance.CanExecute(viewModel))
                                    {
                                        containerUnderCursor = treeViewItem;
                                        break;
                                    }
                                }
                            }
                            else if (parentItem is TreeViewModel)
                            {
                                // At the top level a folder is passed to
                                // SetAssemblyOrderAfterCommand as null; any other item is passed
                                // as is.
                                var itemToSet = viewModel is FolderTreeItemViewModel ? null : viewModel;
                                if (SetAssemblyOrderAfterCommand.Instance.CanExecute(itemToSet))
                                {
                                    containerUnderCursor = treeViewItem;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            if (dragTreeViewItem == containerUnderCursor)
            {
                return;
            }

            // A target was found. The drag shows Move, the line marks the target, and the field
            // keeps it so HistoryTreeView_MouseMove can run the command after the drop.
            if (containerUnderCursor != null)
            {
                e.Effects = DragDropEffects.Move;
                DrawDragLine(containerUnderCursor);
                _treeViewItemToDragDrop = containerUnderCursor;
            }
        }

        /// <summary>
        /// Walks the document item and the documents nested in it breadth-first. Two queues are
        /// filled in step, so each document is paired with its combined matrix. The starting matrix
        /// is the block reference's Tfm; a nested block reference combines its own Tfm with its
        /// parent's matrix, and any other nested document takes the parent's matrix. Returns null
        /// if the input is not a document item, is not a block reference, is flagged IS_NESTED, or
        /// yields no geometry.
        /// </summary>
        private List<EntityGeometry> getArrGeomsForBlockRef(VirtualObjectTreeItemViewModel treeViewItemModelBlockRef)
        {
            if (treeViewItemModelBlockRef == null) return null;
            if (treeViewItemModelBlockRef as DocumentTreeItemViewModel == null) return null;
            List<EntityGeometry> arrGeoms = new List<EntityGeometry>();
            McObjectId blockRefId = (treeViewItemModelBlockRef as DocumentTreeItemViewModel).ObjectId;

            var blockRefEnt = blockRefId.GetObjectOfType<McBlockRef>();
            if (blockRefEnt == null) return null;

            if ((blockRefEnt.DbEntity.StatusFlags & McDbObjectStatusFlag.IS_NESTED) != 0) return null;

            var DocsToGet = new Queue<DocumentTreeItemViewModel>();
            var MatricesMult = new Queue<Matrix3d>();
            DocsToGet.Enqueue((DocumentTreeItemViewModel)treeViewItemModelBlockRef);
            MatricesMult.Enqueue(blockRefEnt.Tfm);

            while (DocsToGet.Count > 0)
            {
                // The queues are always filled in pairs; this stops the walk if they ever fall out
                // of step.
                if (MatricesMult.Count == 0)
                {
                    break;
                }
                var docViewModel = DocsToGet.Dequeue();
                var blockRefMat = MatricesMult.Dequeue();
                List<EntityGeometry> arrGeomBlockRef = new List<EntityGeometry>();
                // Children are loaded before the loop so that lazily filled items are present.
                // Part items contribute their solid's part preview, and other object items
                // contribute their history item preview.
                docViewModel.LoadChildren();
                foreach (TreeItemViewModel item in docViewModel.Items)
                {
                    if (item is DocumentTreeItemViewModel)
                    {
                        var doc = item as DocumentTreeItemViewModel;
                        DocsToGet.Enqueue(doc);
                        if (doc.ObjectIsBlockReference)
                        {
                            blockRefId = doc.ObjectId;
                            blockRefEnt = blockRefId.GetObjectOfType<McBlockRef>();
                            MatricesMult.Enqueue(blockRefEnt.Tfm.PreMultiplyBy(blockRefMat));
                        }
                        else
                        {
                            MatricesMult.Enqueue(blockRefMat);

                        }
                    }
                    else
                    {
                        var objectViewModel = item as ObjectTreeItemViewModel;
                        if (objectViewModel != null)
                        {
                            var objId = objectViewModel.ObjectId;
                            if (item is PartTreeItemViewModel)
                            {
                                var solidItem = objId.GetObjectOfType<Mc3dSolid>();
                                if (solidItem != null)
                                {
                                    var geoms = solidItem.GetPartPreviewGraphics();
                                    if (geoms != null)
                                    {
                                        arrGeomBlockRef.AddRange(geoms);
                                    }
                                }
                            }
                            else
                            {
                                var historyItem = objId.GetObjectOfType<HistoryItem>();
                                if (historyItem != null)
                                {
                                    var geoms = historyItem.GetPreviewGraphics();
                                    if (geoms != null)
                                    {
                                        arrGeomBlockRef.AddRange(geoms);
                                    }
                                }
                            }
                        }
                    }
                }

                // A document with no direct geometry is skipped, but the child documents it queued
                // are still visited.
                if (arrGeomBlockRef.Count == 0)
                {
                    continue;
                }



                foreach (var item in arrGeomBlockRef)
                {
                    // Each document's geometry is transformed by that document's own matrix before
                    // it is added to the combined list.
                    item.TransformBy(blockRefMat);
                }

                arrGeoms.AddRange(arrGeomBlockRef);
            }

            if (arrGeoms.Count != 0)
            {
                return arrGeoms;
            }
            return null;
        }

        /// <summary>
        /// Shows a preview of the item under the pointer, but only when no command mode is active.
        /// Non-object items and the sweep path, document and constraint items get type-specific
        /// geometry. Other object items use their history item's preview. If the result is empty,
        /// array features fall back to their source geometry. The geometry is then moved by the
        /// enclosing block references, tinted and shown.
        /// </summary>
        private void ItemContent_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (McObjectManager.CurrentCommandMode != McObjectManager.CommandMode.None)
            {
                return;
            }
            McTreeViewItem treeViewItem = GetTreeViewItemByObject(e.OriginalSource);
            if (treeViewItem == null)
            {
                return;
            }
            TreeItemViewModel viewModel = treeViewItem.DataContext as TreeItemViewModel;
            if (viewModel == null)
            {
                return;
            }

            List<EntityGeometry> geometries = null;
            if (!(viewModel is ObjectTreeItemViewModel)
                || viewModel is SweepPathTreeItemViewModel || viewModel is DocumentTreeItemViewModel || viewModel is ConstraintTreeItemViewModel)
            {
                if (viewModel.IsSelected && this.HistoryTreeView.IsKeyboardFocusWithin)
                {
                    // don't show preview graphics for selected items. These graphics is visible anyway.
                    return;
                }
                geometries = new List<EntityGeometry>();
                // A sweep path previews the geometry of each path parameter; parameters with no
                // geometry are skipped.
                if (viewModel is SweepPathTreeItemViewModel sweepPathViewModel)
                {
                    var sweepFeature = sweepPathViewModel.GetSweepFeature();
                    if (sweepFeature == null)
                    {
                        return;
                    }
                    var path = sweepFeature.GetPath();
                    if (path == null || path.Count == 0)
                    {
                        return;
                    }
                    foreach (var geomParam in path)
                    {
                        var geom = geomParam.GetGeometry();
                        if ((geom) != null)
                        {
                            geometries.Add(geom);
                        }
                    }
                }
                else if (viewModel is LoftGuideRailTreeItemViewModel guideRail)
                {
                    LoftFeature loftFeature = guideRail.GetLoftFeature();
                    if (loftFeature == null)
                    {
                        return;
                    }
                    // A loft guide rail previews the geometry of the parameters for its
                    // GuideRailIndex; null parameters give no geometry.
                    var guideRailParams = loftFeature.GetGuideRailsParams(guideRail.GuideRailIndex);
                    if (guideRailParams != null)
                    {
                        foreach (var geomParam in guideRailParams)
                        {
                            var geom = geomParam.GetGeometry();
                            if ((geom) != null)
                            {
                                geometries.Add(geom);
                            }
                        }
                    }
                }
                else if (viewModel is LoftPathTreeItemViewModel loftPathViewModel)
                {
                    LoftFeature loftFeature = loftPathViewModel.GetLoftFeature();
                    if (loftFeature == null)
                    {
                        return;
                    }
                    var pathParam = loftFeature.Path;
                    if (pathParam == null)
                    {
                        return;
                    }
                    var geom = pathParam.GetGeometry();
                    if ((geom) != null)
                    {
                        geometries.Add(geom);
                    }
                }
                else if (viewModel is LoftSectionTreeItemViewModel sectionItem)
                {
                    LoftFeature loftFeature = sectionItem.GetLoftFeature();
                    if (loftFeature == null)
                    {
                        return;
                    }
                    int profileIndex = sectionItem.SectionIndex;
                    // SectionIndex -2 maps to section 0, and every other value is shifted up by
                    // one: 0 becomes 1 and 3 becomes 4.
                    if (profileIndex == -2)
                    {
                        profileIndex = 0;
                    }
                    else
                    {
                        profileIndex++;
                    }
                    var profile = loftFeature.GetSection(profileIndex);
                    if (profile == null)
                    {
                        return;
                    }
                    // Only planar-region profiles give a preview, using the internal curves and
                    // the external curve of each contour. Other profile types leave the list
                    // empty, which leads to the fallback below.
                    if (profile.ProfileGeomType == SketchProfile.GeomType.PlanarRegion)
                    {
                        var contoursArr = profile.GetContours(false);
                        if (contoursArr != null)
                        {
                            for (int i = 0; i < contoursArr.Count; i++)
                            {
                                foreach (var curve in contoursArr[i].Internal)
                                {
                                    geometries.Add(new EntityGeometry(curve));
                                }
                                var curve2 = contoursArr[i].External;
                                if (curve2 != null)
                                {
                                    geometries.Add(new EntityGeometry(curve2));
                                }
                            }
                        }
                    }
                }
                else if (viewModel is OccurrenceTreeItemViewModel occurrenceItem)
                {
                    // An occurrence previews every resolved object of its array, moved by the
                    // transform of its (Index1, Index2) cell. History items use their own preview.
                    // Block references take the geometry of the document items in the occurrence's
                    // ArraySourceFolderTreeItemViewModel.
                    var array = occurrenceItem.GetArrayFeature();
                    if (array == null)
                    {
                        return;
                    }
                    var index = occurrenceItem.Index;
                    Matrix3d transform = array.GetItemTransform(index.Index1, index.Index2);
                    List<McObjectId> resolvedList = array.GetObjectList(ArrayFeatureGetObjectListMode.ResolveProxyCreators);
                    if (resolvedList == null)
                    {
                        return;
                    }
                    foreach (var objId in resolvedList)
                    {
                        List<EntityGeometry> geoms = new List<EntityGeometry>();
                        var item = objId.GetObjectOfType<HistoryItem>();
                        if (item == null)
                        {
                            var mcBlockRef = objId.GetObjectOfType<McBlockRef>();
                            if (mcBlockRef == null)
                            {
                                continue;
                            }

                            var itemsItemsSourceViewModel = occurrenceItem.ItemsSource.Items;

                            ArraySourceFolderTreeItemViewModel arrSourceFolderItem = null;
                            foreach (var treeItem in itemsItemsSourceViewModel)
                            {
                                arrSourceFolderItem = treeItem as ArraySourceFolderTreeItemViewModel;
                                if (arrSourceFolderItem != null)
                                    break;
                            }

                            if (arrSourceFolderItem == null)
                            {
                                continue;
                            }

                            var itemsOfSolutionFolderType =
                                arrSourceFolderItem.Items;

                            DocumentTreeItemViewModel docTreeItem = null;
                            List<EntityGeometry> arrGeomBlockRef = null;
                            foreach (var temp in itemsOfSolutionFolderType)
                            {
                                docTreeItem = temp as DocumentTreeItemViewModel;
                                if (docTreeItem == null)
                                {
                                    continue;
                                }
                                arrGeomBlockRef = this.getArrGeomsForBlockRef(docTreeItem);
                                if (arrGeomBlockRef == null || arrGeomBlockRef.Count == 0)
                                {
                                    continue;
                                }


                                geoms.AddRange(arrGeomBlockRef);

                            }
                        }
                        else
                        {
                            geoms = item.GetPreviewGraphics();
                        }

                        if (geoms == null || geoms.Count == 0)
                        {
                            continue;
                        }
                        foreach (var geom in geoms)
                        {
                            geom.TransformBy(transform);
                        }
                        geometries.AddRange(geoms);
                    }
                }
                else if (viewModel is DocumentTreeItemViewModel)
                {
                    // Only documents that are block references are previewed, using the combined
                    // geometry from getArrGeomsForBlockRef.
                    if (!((DocumentTreeItemViewModel)viewModel).ObjectIsBlockReference)
                    {
                        return;
                    }

                    geometries = this.getArrGeomsForBlockRef((DocumentTreeItemViewModel)viewModel);
                    if (geometries == null || geometries.Count == 0) return;
                }
                else if (viewModel is ConstraintTreeItemViewModel)
                {
                    var constraint = ((ConstraintTreeItemViewModel)viewModel).GetObjectOfType<Mc3dConstraint>();
                    if (constraint == null)
                    {
                        return;
                    }
                    geometries = constraint.GetPreviewGraphics();
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Plain object items are not previewed while their entity is being edited, while a
                // planar or 3D sketch is in edit mode, or when the entity is flagged IS_NESTED.
                // Parts use the part preview of the solid.
                var itemId = ((ObjectTreeItemViewModel)viewModel).ObjectId;
                var historyItem = itemId.GetObjectOfType<HistoryItem>();
                if (historyItem == null)
                {
                    return;
                }
                if (historyItem.DbEntity.IsInEdit)
                {
                    // item is in edit external document
                    return;
                }
                if (viewModel is PlanarSketchTreeItemViewModel && ((PlanarSketchTreeItemViewModel)viewModel).SketchIsInEditMode)
                {
                    // planar sketch is in edit mode
                    return;
                }
                if (viewModel is Sketch3dTreeItemViewModel && ((Sketch3dTreeItemViewModel)viewModel).SketchIsInEditMode)
                {
                    // 3d sketch is in edit mode
                    return;
                }
                if ((historyItem.DbEntity.StatusFlags & McDbObjectStatusFlag.IS_NESTED) != 0)
                {
                    // item is a part in external document
                    return;
                }
                if (viewModel is PartTreeItemViewModel)
                {
                    var solid = historyItem.DbEntity.Cast<Mc3dSolid>();
                    if (solid != null)
                    {
                        geometries = solid.GetPartPreviewGraphics();
                    }
                }
                else
                {
                    geometries = historyItem.GetPreviewGraphics();
                }
            }
            // The fallback applies only to an ArrayFeatureTreeItemViewModel with children. It
            // collects the block geometry of the document items in its source folder and repeats
            // it for each of the Size1 × Size2 array cells. A 2 × 3 array with 5 geometries gives
            // 30.
            if (geometries == null || geometries.Count == 0)
            {
                // try to get geometries from item's children
                var itemsSource = viewModel.ItemsSource;
                if (itemsSource == null || !itemsSource.HasItems)
                {
                    return;
                }

                ArrayFeatureTreeItemViewModel occurrenceFolder = null;

                occurrenceFolder = viewModel as ArrayFeatureTreeItemViewModel;
                if (occurrenceFolder == null)
                {
                    return;
                }

                occurrenceFolder.LoadChildren();
                var itemsInOccurrenceFolder = occurrenceFolder.Items;
                if (itemsInOccurrenceFolder == null || itemsInOccurrenceFolder.IsEmpty)
                {
                    return;
                }

                ArraySourceFolderTreeItemViewModel arrSourceTreeItem = null;
                foreach (var item in itemsInOccurrenceFolder)
                {
                    arrSourceTreeItem = item as ArraySourceFolderTreeItemViewModel;
                    if (arrSourceTreeItem != null) break;
                }
                if (arrSourceTreeItem == null)
                {
                    return;
                }

                var itemsOfSolutionFolderType = arrSourceTreeItem.Items;

                DocumentTreeItemViewModel docTreeItem = null;

                var items = itemsOfSolutionFolderType;

                List<EntityGeometry> arrBlocksGeoms = new List<EntityGeometry>();

                foreach (var temp in items)
                {
                    List<EntityGeometry> arrGeomBlockRef = null;
                    docTreeItem = temp as DocumentTreeItemViewModel;
                    if (docTreeItem != null)
                    {
                        arrGeomBlockRef = getArrGeomsForBlockRef(docTreeItem);
                        if (arrGeomBlockRef != null && arrGeomBlockRef.Count != 0)
                        {
                            arrBlocksGeoms.AddRange(arrGeomBlockRef);
                        }
                    }
                }

                if (arrBlocksGeoms.Count == 0)
                {
                    return;
                }

                geometries = new List<EntityGeometry>();
                {
                    McObjectId objId = occurrenceFolder.ObjectId;
                    var item = objId.GetObjectOfType<ArrayFeature>();
                    if (item == null)
                    {
                        return;
                    }
                    var size1 = item.Size1;
                    var size2 = item.Size2;
                    for (int i = 0; i < size1; i++)
                    {
                        for (int j = 0; j < size2; j++)
                        {
                            Matrix3d transform = item.GetItemTransform(i, j);


                            // Each cell gets clones, because TransformBy changes the geometry it
                            // is called on; without clones, every cell would move the same objects
                            // again.
                            var arrBlocksGeomsClone = new List<EntityGeometry>();

                            foreach (var geom in arrBlocksGeoms)
                            {
                                arrBlocksGeomsClone.Add((EntityGeometry)geom.Clone());
                            }

                            foreach (var geom in arrBlocksGeomsClone)
                            {
                                geom.TransformBy(transform);
                            }

                            geometries.AddRange(arrBlocksGeomsClone);
                        }
                    }
                }

                if (geometries == null || geometries.Count == 0)
                {
                    return;
                }
            }

            // Walks up the parent items and combines the Tfm of every enclosing block-reference
            // document, so the preview appears where the nesting places it. Under a document, a
            // public constraints folder continues from Owner.Parent instead of Parent.
            Matrix3d? docMatrix = null;
            TreeItemViewModel parentViewModel = viewModel.Parent;
            while (parentViewModel != null)
            {
                if (parentViewModel is ConstraintsFolderTreeItemViewModel)
                {
                    if (parentViewModel.Parent is DocumentTreeItemViewModel && ((ConstraintsFolderTreeItemViewModel)parentViewModel).IsPublic)
                    {
                        parentViewModel = parentViewModel.Owner.Parent;
                    }
                    else
                    {
                        parentViewModel = parentViewModel.Parent;
                    }
                }
                else if (parentViewModel is DocumentTreeItemViewModel)
                {
                    McObjectId objId = (parentViewModel as DocumentTreeItemViewModel).ObjectId;
                    McBlockRef blockRefParent = objId.GetObjectOfType<McBlockRef>();
                    if (blockRefParent != null)
                    {
                        Matrix3d curBlockRefMatrix = blockRefParent.Tfm;
                        if (docMatrix == null)
                        {
                            docMatrix = curBlockRefMatrix;
                        }
                        else
                        {
                            docMatrix = docMatrix?.PreMultiplyBy(curBlockRefMatrix);
                        }
                    }
                    parentViewModel = parentViewModel.Parent;
                }
                else
                {
                    parentViewModel = parentViewModel.Parent;
                }
            }
            if (docMatrix != null)
            {
                foreach (var geom in geometries)
                {
                    geom.TransformBy((Matrix3d)docMatrix);
                }
            }

            // Reads an integer parameter and splits its three low bytes into red (bits 0–7), green
            // (8–15) and blue (16–23). Each is lightened by 128 and capped at 255: 0x204080 gives
            // (255, 192, 160). Every geometry gets this color and weight 50.
            int[] arrPreviewGraphColor = new int[3];
            int colorParam = McParamManager.GetInt32Param(4);

            arrPreviewGraphColor[0] = (colorParam & 0x000000FF);
            arrPreviewGraphColor[1] = (colorParam & 0x0000FF00) >> 8;
            arrPreviewGraphColor[2] = (colorParam & 0x00FF0000) >> 16;

            arrPreviewGraphColor[0] = Math.Min(255, arrPreviewGraphColor[0] + 128);
            arrPreviewGraphColor[1] = Math.Min(255, arrPreviewGraphColor[1] + 128);
            arrPreviewGraphColor[2] = Math.Min(255, arrPreviewGraphColor[2] + 128);

            var color = System.Drawing.Color.FromArgb(arrPreviewGraphColor[0],
                        arrPreviewGraphColor[1],
                        arrPreviewGraphColor[2]);
            foreach (var geom in geometries)
            {
                geom.Color = color;
                geom.Weight = 50;
            }
            // The transient graphics object is created once and reused; the id returned by Show is
            // kept for ItemContent_MouseLeave.
            if (TransientGraphics == null)
            {
                TransientGraphics = new McTransientGraphics();
            }
            idGraphics = TransientGraphics.Show(geometries);
        }

        /// <summary>
        /// Hides the current preview and resets the id to 0, so a second call does nothing.
        /// </summary>
        private void ItemContent_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (idGraphics != 0)
            {
                TransientGraphics.Hide(idGraphics);
                idGraphics = 0;
            }
        }

        /// <summary>
        /// A drag starts only while the left button is down and the tree holds the capture taken at
        /// mouse down, and only after the pointer has moved beyond the system drag distance. The
        /// source is copied to a local before ReleaseMouseCapture, because
        /// HistoryTreeView_LostMouseCapture clears the field if it runs.
        /// </summary>
        private void HistoryTreeView_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && this.HistoryTreeView.IsMouseCaptured)
            {
                var offset = e.GetPosition(this.HistoryTreeView) - _leftMouseButtonPressedPosition;
                if (Math.Abs(offset.X) > System.Windows.SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(offset.Y) > System.Windows.SystemParameters.MinimumVerticalDragDistance)
                {
                    var treeViewItem = this._treeViewItemToDragDrop;
                    this.HistoryTreeView.ReleaseMouseCapture();
                    if (treeViewItem == null)
                    {
                        return;
                    }
                    var viewModel = treeViewItem.DataContext as TreeItemViewModel;
                    var parentItem = viewModel?.Parent;
                    if (parentItem == null)
                    {
                        return;
                    }
                    // ItemToSet is assigned on the order command singleton before the drag starts,
                    // so it is in place when HistoryTreeView_DragOver calls CanExecute.
                    if (parentItem is PartTreeItemViewModel)
                    {
                        SetOrderAfterCommand.Instance.ItemToSet = viewModel as HistoryItemTreeItemViewModel;
                    }
                    else if (parentItem is TreeViewModel)
                    {
                        SetAssemblyOrderAfterCommand.Instance.ItemToSet = viewModel as ObjectTreeItemViewModel;
                    }
                    else
                    {
                        return;
                    }
                    double scrollRegion = MaxDragScrollRegion;
                    double panelHeight = this.HistoryTreeView.ActualHeight;
                    if (panelHeight < scrollRegion * 3)
                    {
                        scrollRegion = panelHeight / 3;
                    }
                    this._topDragScrollRegion = scrollRegion;
                    this._bottomScrollRegion = panelHeight - scrollRegion;
                    var dataObject = new DataObject("HistoryTreeItem", treeViewItem);
                    // DoDragDrop returns only when the drag ends. On Move, the command for the
                    // dragged item runs against the last target HistoryTreeView_DragOver stored.
                    // At the top level a folder target becomes null, as in DragOver. The target
                    // and the line are cleared afterwards in every case.
                    var result = DragDrop.DoDragDrop(this.HistoryTreeView, dataObject, DragDropEffects.Move);
                    if (result == DragDropEffects.Move)
                    {
                        if (parentItem is PartTreeItemViewModel)
                        {
                            if (viewModel is EndOfPartTreeItemViewModel)
                            {
                                var target = this._treeViewItemToDragDrop?.DataContext as TreeItemViewModel;
                                if (SetEndOfPartCommand.Instance.CanExecute(target))
                                {
                                    SetEndOfPartCommand.Instance.Execute(target);
                                }
                            }
                            else if (viewModel is HistoryItemTreeItemViewModel)
                            {
                                var target = this._treeViewItemToDragDrop?.DataContext as TreeItemViewModel;
                                if (SetOrderAfterCommand.Instance.CanExecute(target))
                                {
                                    SetOrderAfterCommand.Instance.Execute(target);
                                }
                            }
                        }
                        else if (parentItem is TreeViewModel)
                        {
                            if (viewModel is DocumentTreeItemViewModel || viewModel is HistoryItemTreeItemViewModel)
                            {
                                var target = this._treeViewItemToDragDrop?.DataContext as TreeItemViewModel;
                                if (target is FolderTreeItemViewModel)
                                {
                                    target = null;
                                }
                                if (SetAssemblyOrderAfterCommand.Instance.CanExecute(target))
                                {
                                    SetAssemblyOrderAfterCommand.Instance.Execute(target);
                                }
                            }
                        }
                    }
                    this._treeViewItemToDragDrop = null;
                    DrawDragLine(null);
                }
            }
        }

        /// <summary>
        /// Records the press position for the drag threshold. Only content clicks on items owned by
        /// the TreeViewModel can start a drag: end-of-part markers, history items not beyond the
        /// end of the part, and top-level document or history items. If CaptureMouse fails, no
        /// source is stored.
        /// </summary>
        private void HistoryTreeView_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            _leftMouseButtonPressedPosition = e.GetPosition(this.HistoryTreeView);
            var treeViewItem = GetTreeViewItemByObject(e.OriginalSource);
            if (treeViewItem != null)
            {
                if (treeViewItem.IsMouseOverContent)
                {
                    var viewModel = treeViewItem.DataContext as TreeItemViewModel;

                    if (viewModel == null)
                    {
                        return;
                    }

                    if (viewModel.Owner is TreeViewModel)
                    {
                        bool canMove = false;
                        var parentItem = viewModel.Parent;
                        if (parentItem is PartTreeItemViewModel)
                        {
                            if (viewModel is EndOfPartTreeItemViewModel)
                            {
                                canMove = true;
                            }
                            else if (viewModel is HistoryItemTreeItemViewModel)
                            {
                                canMove = !((HistoryItemTreeItemViewModel)viewModel).IsBeyondEndOfPart;
                            }
                        }
                        else if (parentItem is TreeViewModel)
                        {
                            canMove =
                                viewModel is DocumentTreeItemViewModel || viewModel is HistoryItemTreeItemViewModel;
                        }
                        if (canMove &&
                            this.HistoryTreeView.CaptureMouse())
                        {
                            this._treeViewItemToDragDrop = treeViewItem;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Releases the capture if the button goes up before a drag starts, which ends the pending
        /// drag.
        /// </summary>
        private void HistoryTreeView_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.HistoryTreeView.IsMouseCaptured)
            {
                this.HistoryTreeView.ReleaseMouseCapture();
            }
        }

        /// <summary>
        /// Any loss of capture cancels the pending drag source, including the release in
        /// HistoryTreeView_MouseMove just before DoDragDrop.
        /// </summary>
        private void HistoryTreeView_LostMouseCapture(object sender, MouseEventArgs e)
        {
            _treeViewItemToDragDrop = null;
        }
        #endregion DragDrop support
        #endregion EventsAndCommands

        #region PropertyGrid
        /// <summary>
        /// The debug row definitions, splitter and property grid are created only when debug mode
        /// is allowed; otherwise they stay null.
        /// </summary>
        RowDefinition DebugGridSplitterRowDefinition;
        RowDefinition DebugContentRowDefinition;
        GridSplitter DebugGridSplitter;
        Pelvira.Wpf.Controls.PropertyGrid.PropertyGrid DebugPropertyGrid;

        /// <summary>
        /// Reads the DebugHTree option once per process and caches the answer in s_iDbgModeAllowed:
        /// 0 means not read yet, 1 means allowed, -1 means not. A value above zero allows debug
        /// mode; the default of 0 does not.
        /// </summary>
        public static bool IsDebugModeAllowed
        {
            get
            {
                if (s_iDbgModeAllowed == 0)
                {
                    const int iDefaultValue = 0;
                    s_iDbgModeAllowed = (McContext.GetIntOption("DebugHTree", iDefaultValue, "Nano3d") > 0)
                        ? 1
                        : -1;
                }
                return (s_iDbgModeAllowed > 0);
            }
        }
        static int s_iDbgModeAllowed = 0;

        /// <summary>
        /// Adds a separator and a toggle to the tool panel. The toggle is bound to
        /// ToggleDebugModeCommand and IsInDebugMode, and both Checked and Unchecked go to one
        /// handler. It then appends a 4-pixel splitter row and a star-sized row holding a read-only
        /// property grid. The grid's DataContext is bound to ActiveHistoryTree and its borders copy
        /// those of HistoryTreeView. The initial toggle state decides whether to show or hide these
        /// elements.
        /// </summary>
        void InitializeDebugContent()
        {
            if (!PanelControl.IsDebugModeAllowed)
            {
                return;
            }

            LeftToolPanel.Children.Add(new Separator());
            var checkButton = new System.Windows.Controls.Primitives.ToggleButton();
            checkButton.SetBinding(Button.CommandProperty, "ToggleDebugModeCommand");
            checkButton.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, "IsInDebugMode");
            checkButton.Checked += DebugModeToggleButton_Checked;
            checkButton.Unchecked += DebugModeToggleButton_Checked;
            LeftToolPanel.Children.Add(checkButton);

            // Taken before the two rows are added, so the splitter gets the first new row and the
            // grid the one after it.
            int rowIndex = PanelGrid.RowDefinitions.Count;

            this.DebugGridSplitterRowDefinition = new RowDefinition();
            this.DebugGridSplitterRowDefinition.Height = new GridLength(4.0, GridUnitType.Pixel);
            PanelGrid.RowDefinitions.Add(this.DebugGridSplitterRowDefinition);
            this.DebugContentRowDefinition = new RowDefinition();
            this.DebugContentRowDefinition.Height = new GridLength(1.0, GridUnitType.Star);
            PanelGrid.RowDefinitions.Add(this.DebugContentRowDefinition);

            this.DebugGridSplitter = new GridSplitter();
            this.DebugGridSplitter.HorizontalAlignment = HorizontalAlignment.Stretch;
            this.DebugGridSplitter.VerticalAlignment = VerticalAlignment.Stretch;
            DebugGridSplitter.SetValue(Grid.RowProperty, rowIndex);
            this.DebugGridSplitter.SetBinding(
                GridSplitter.BackgroundProperty,
                new Binding("Background") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(UserControl), 1) });
            PanelGrid.Children.Add(this.DebugGridSplitter);

            this.DebugPropertyGrid = new Pelvira.Wpf.Controls.PropertyGrid.PropertyGrid();
            this.DebugPropertyGrid.CachePropertiesBySelectedObjectType = false;
            this.DebugPropertyGrid.IsEnabled = false;
            this.DebugPropertyGrid.IsReadOnly = true;
            this.DebugPropertyGrid.IsSortingEnabled = true;
            this.DebugPropertyGrid.ShowDescriptionByTooltip = true;
            DebugPropertyGrid.SetValue(Grid.RowProperty, rowIndex + 1);
            this.DebugPropertyGrid.SetBinding(DataContextProperty, "ActiveHistoryTree");
            this.DebugPropertyGrid.SetBinding(BorderBrushProperty,
                new Binding("BorderBrush") { ElementName = "HistoryTreeView" });
            this.DebugPropertyGrid.SetBinding(BorderThicknessProperty,
                new Binding("BorderThickness") { ElementName = "HistoryTreeView" });
            this.DebugPropertyGrid.DataContextChanged += this.DebugPropertyGrid_DataContextChanged;
            PanelGrid.Children.Add(this.DebugPropertyGrid);
            if (checkButton.IsChecked.HasValue)
            {
                if (checkButton.IsChecked.Value)
                {
                    this.ShowDebugElements();
                    return;
                }
            }
            this.HideDebugElements();
        }

        /// <summary>
        /// Adds the two debug rows to the grid again and makes the splitter and the property grid
        /// visible.
        /// </summary>
        void ShowDebugElements()
        {
            PanelGrid.RowDefinitions.Add(this.DebugGridSplitterRowDefinition);
            PanelGrid.RowDefinitions.Add(this.DebugContentRowDefinition);
            this.DebugGridSplitter.Visibility = System.Windows.Visibility.Visible;
            this.DebugPropertyGrid.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Collapses both elements and removes their rows, so the hidden debug area takes no space
        /// in PanelGrid.
        /// </summary>
        void HideDebugElements()
        {
            this.DebugPropertyGrid.Visibility = System.Windows.Visibility.Collapsed;
            this.DebugGridSplitter.Visibility = System.Windows.Visibility.Collapsed;
            PanelGrid.RowDefinitions.Remove(this.DebugContentRowDefinition);
            PanelGrid.RowDefinitions.Remove(this.DebugGridSplitterRowDefinition);
        }

        /// <summary>
        /// Handles both Checked and Unchecked: true shows the debug area and false hides it. A null
        /// state changes nothing.
        /// </summary>
        private void DebugModeToggleButton_Checked(object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.Primitives.ToggleButton button =
                sender as System.Windows.Controls.Primitives.ToggleButton;
            if (button != null)
            {
                if (button.IsChecked.HasValue)
                {
                    if (button.IsChecked.Value)
                    {
                        ShowDebugElements();
                        return;
                    }
                    else
                    {
                        HideDebugElements();
                    }
                }
            }
        }

        /// <summary>
        /// Binds SelectedObject to the item through TreeItemToDebugWrapperConverter. The grid is
        /// disabled when the item is null.
        /// </summary>
        private void BindItemToPropertyGrid(object item)
        {
            Binding dataBinding = new Binding();
            dataBinding.Source = item;
            dataBinding.Converter = new TreeItemToDebugWrapperConverter();
            this.DebugPropertyGrid.SetBinding(
                Pelvira.Wpf.Controls.PropertyGrid.PropertyGrid.SelectedObjectProperty,
                dataBinding);
            this.DebugPropertyGrid.IsEnabled = (item != null);
        }

        /// <summary>
        /// Moves the CollectionChanged subscription from the old tree model's SelectedItems to the
        /// new one and clears the grid for the old model. If the new model already has a selection,
        /// its first selected item is shown at once.
        /// </summary>
        private void DebugPropertyGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            TreeViewModel model = e.OldValue as TreeViewModel;

            if (model != null && model.SelectedItems != null)
            {
                BindItemToPropertyGrid(null);
                model.SelectedItems.CollectionChanged -= TreeSelectedItems_CollectionChanged;
            }

            model = e.NewValue as TreeViewModel;
            if (model != null && model.SelectedItems != null)
            {
                model.SelectedItems.CollectionChanged += TreeSelectedItems_CollectionChanged;
                if (model.SelectedItems.Count > 0)
                {
                    BindItemToPropertyGrid(model.SelectedItems[0]);
                }
            }
        }

        /// <summary>
        /// Shows only the first selected item. If the sender is not an ItemsCollection, or the
        /// selection is empty, the grid is cleared and disabled.
        /// </summary>
        private void TreeSelectedItems_CollectionChanged(
            object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ItemsCollection iitems = sender as ItemsCollection;
            this.BindItemToPropertyGrid((iitems != null && iitems.Count > 0) ? iitems[0] : null);
        }

        #endregion PropertyGrid
    }
}
