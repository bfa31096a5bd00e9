/*
 * Handles the IFC panel's user-interface events: toolbar buttons, the grouping combo box, keyboard
 * keys, scrolling, drag-and-drop of IFC files, tree selection, the context menu, hover, expand and
 * collapse. Most handlers return early when there is no active document representation
 * (ActiveDocRep) or no tree view, then work through fields shared across the partial class. A tree
 * selection change recomputes the enable flags in ButtonStateProvider, and the context-menu
 * handler later reads those same flags to decide which items to show. Flags such as
 * m_isSelectionChangedByPlatform and m_isGroupingTypeChangedByUser let one handler tell a later
 * one whether a change came from code or from the user. Hover tracking shares m_oldTviRep and
 * m_isMouseMoveInTvi between the item, tree and dock-panel mouse-move handlers.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Input;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.AplicationServices; using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.BimControls;
using Pelvira.BimAccess;
using DalmeDex.IFC.TreeViewClasses;
using DalmeDex.IFC.IfcStructureClasses;
using DalmeDex.IFC.IfcPropertiesClasses;
using DalmeDex.IFC.ButtonState;
using DalmeDex.UI.Converters;

namespace DalmeDex.IFC
{
    using SelectionChangedEventArgs = System.Windows.Controls.SelectionChangedEventArgs;
    /// <summary>
    /// Interaction logic for IfcWindow.xaml
    /// </summary>
    public partial class IfcWindow : System.Windows.Controls.UserControl, IWpfNetBimTreeView, IDisposable
    {
        /// <summary>
        /// Show grouping dialog. Grouping changing buttons event slot.
        /// </summary>

        private void ButtonGrouping_Click(object sender, RoutedEventArgs e)
        {
            // The grouping dialog works on the active document, so with no document the click does
            // nothing.
            if (ActiveDocRep == null)
            {
                return;
            }
            // The dialog is given this window, the document and the grouping combo box, so it can
            // act on the same combo box this panel listens to.
            var GroupingDialog = new GD.GroupingDialog(this, ActiveDocRep, comboBoxGrouping);
            // The mouse position is converted to screen coordinates so the dialog's top-left
            // corner opens at the cursor.
            GroupingDialog.Left = PointToScreen(Mouse.GetPosition(null)).X;
            GroupingDialog.Top = PointToScreen(Mouse.GetPosition(null)).Y;
            // ShowDialog blocks this handler until the dialog is closed.
            GroupingDialog.ShowDialog();
        }

        /// <summary>
        /// Import ifc model parameters from file. ButtonIMImport event slot.
        /// </summary>
        private void ButtonIMImport_Click(object sender, RoutedEventArgs e)
        {
            // The "as" cast yields null when the access object is not an McBimAccess; in that
            // case, or with no active document, the import is skipped without a message.
            McBimAccess access = McDynamicBimAccess.GetAccess() as McBimAccess;
            if (access == null)
            {
                return;
            }
            if (ActiveDocRep == null)
            {
                return;
            }
            // The key is captured before the import so the same document is reactivated
            // afterwards.
            McObjectId activeDocumentKey = ActiveDocRep.Id;
            // Only a successful import reruns the document activation actions, so the panel shows
            // the imported parameters; a failed or cancelled import leaves the panel as it was.
            if (access.ImportModelParameters(activeDocumentKey))
            {
                RunActivateDocumentActions(activeDocumentKey);
            }
        }

        /// <summary>
        /// Export ifc model parameters to file. ButtonIMExport event slot.
        /// </summary>
        private void ButtonIMExport_Click(object sender, RoutedEventArgs e)
        {
            McBimAccess access = McDynamicBimAccess.GetAccess() as McBimAccess;
            if (access == null)
            {
                return;
            }
            if (ActiveDocRep == null)
            {
                return;
            }
            // Export needs at least one IFC file imported into the document; with zero imported
            // paths there is nothing to export and the click is ignored.
            if (access.GetImportedIfcPaths(ActiveDocRep.Id).Count == 0)
            {
                return;
            }
            access.ExportModelParameters(ActiveDocRep.Id);
        }

        /// <summary>
        /// Update model with alteration synchronization. ButtonUpdateModel event slot.
        /// </summary>
        private void ButtonUpdateModel_Click(object sender, RoutedEventArgs e)
        {
            // The work is done by a platform command started by name; this handler checks neither
            // the selection nor the document.
            McContext.ExecuteCommand("UpdateSelectedChangedIfcModels");
        }

        /// <summary>
        /// Show ifc properties if possible. ButtonIfcProperties event slot.
        /// </summary>
        private void ButtonIfcProperties_Click(object sender, RoutedEventArgs e)
        {
            // The properties panel tab is activated only when the tab manager, the panel instance
            // and a wrapper implementing IMgdBaseDialog all exist; if any is missing the click
            // does nothing.
            McTabManager tabManager = McContext.GetTabManager();
            if (tabManager != null)
            {
                if (Initializer.IfcPropertiesPanelInstance != null)
                {
                    if (Initializer.IfcPropertiesPanelInstance.PanelWrapper is IMgdBaseDialog)
                    {
                        tabManager.Activate((IMgdBaseDialog)Initializer.IfcPropertiesPanelInstance.PanelWrapper);
                    }
                }
            }
        }

        /// <summary>
        /// Help. ButtonHelp event slot.
        /// </summary>
        private void ButtonHelp_Click(object sender, RoutedEventArgs e)
        {
            // Opens help at a fixed topic key.
            McContext.CallHelp("BIM_HELP_IFC");
        }

        /// <summary>
        /// Checking/unchecking check boxes event slot.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // The wait cursor stays in place while the checkbox actions run and is switched back
            // to the default at the end of the handler.
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            // IsChecked is a nullable bool, so comparing with true turns both false and the
            // indeterminate null state into false.
            var isChecked = ((System.Windows.Controls.CheckBox)sender).IsChecked == true;
            RunCheckBoxClickActions((System.Windows.Controls.CheckBox)sender, isChecked);
            {
                // After a click, focus sits on the checkbox; these steps give it back to the tree
                // so keyboard navigation continues there.
                if (treeView != null)
                {
                    if (!treeView.Focus())
                    {
                        // If Focus fails straight away, a retry is queued at Loaded priority,
                        // which the dispatcher runs after pending layout and render work, when the
                        // tree can usually accept focus.
                        this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded,
                        new System.Action(
                           delegate()
                           {
                               treeView.Focus();
                           }
                        ));
                    }
                }
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Loading grouping combo box event slot.
        /// </summary>
        private void ComboBoxGrouping_Loaded(object sender, RoutedEventArgs e)
        {
            // Widens the combo box so its longest string item fits, then restyles the highlight
            // brushes; each step has its own try so a failure in one is logged without stopping
            // the other.
            if (sender is System.Windows.Controls.ComboBox)
            {
                var comboBox = (System.Windows.Controls.ComboBox)sender;
                try
                {
                    // PART_EditableTextBox is the named text box part of the ComboBox template, so
                    // the width is only adjusted when the applied template contains that part.
                    var textBox = comboBox.Template.FindName("PART_EditableTextBox", comboBox) as System.Windows.Controls.TextBox;
                    if (textBox != null)
                    {
                        double maxTextWidth = 0;
                        foreach (var item in comboBox.Items)
                        {
                            if (item != null)
                            {
                                // Only items whose content is a string are measured; any other
                                // item content is skipped.
                                if (((System.Windows.Controls.ComboBoxItem)item).Content is string tempString)
                                {
                                    // FormattedText measures the string with the combo box's own
                                    // font settings and the current DPI, so the width matches the
                                    // text as it is drawn.
                                    var formattedText = new FormattedText(((System.Windows.Controls.ComboBoxItem)item).Content.ToString(),
                                                                          System.Globalization.CultureInfo.CurrentCulture,
                                                                          System.Windows.FlowDirection.LeftToRight,
                                                                          new Typeface(comboBox.FontFamily,
                                                                                       comboBox.FontStyle,
                                                                                       comboBox.FontWeight,
                                                                                       comboBox.FontStretch),
                                                                          comboBox.FontSize,
                                                                          ThemeProvider.Theme.SystemWindowTextBrush,
                                                                          new NumberSubstitution(),
                                                                          TextFormattingMode.Display,
                                                                          VisualTreeHelper.GetDpi(this).PixelsPerDip);
                                    double width = formattedText.Width;
                                    if (width > maxTextWidth)
                                    {
                                        maxTextWidth = width;
                                    }
                                }
                            }
                        }
                        // 18 device-independent units are added to the widest text for padding and
                        // the drop-down arrow; for example, a widest text of 120 gives 138.
                        double maxItemWidth = maxTextWidth + 18;
                        // The combo box only ever grows here; when it is already wider than the
                        // widest item, its width is kept.
                        if (maxItemWidth > comboBox.Width)
                        {
                            comboBox.Width = maxItemWidth;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure while measuring is only written to the debug output; the brush
                    // changes below still run.
                    McContext.DebugOutputMessage(ex);
                }
                try
                {
                    // Each key is removed before it is added again because ResourceDictionary.Add
                    // throws when the key already exists; a transparent highlight and the normal
                    // text brush make highlighted items look like unhighlighted ones.
                    comboBox.Resources.Remove(SystemColors.HighlightBrushKey);
                    comboBox.Resources.Add(SystemColors.HighlightBrushKey, System.Windows.Media.Brushes.Transparent);
                    comboBox.Resources.Remove(SystemColors.HighlightTextBrushKey);
                    comboBox.Resources.Add(SystemColors.HighlightTextBrushKey, ThemeProvider.Theme.SystemWindowTextBrush);
                }
                catch (Exception ex)
                {
                    McContext.DebugOutputMessage(ex);
                }
            }
        }

        /// <summary>
        /// Changing grouping combo box event slot.
        /// </summary>
        private void ComboBoxGrouping_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Without a document or a tree there is nothing to regroup, so the change is ignored.
            if (ActiveDocRep == null)
            {
                return;
            }
            if (treeView == null)
            {
                return;
            }
            // When the flag is false, this change is treated as set by code: the event is consumed
            // and the flag set back to true, so only the following change triggers regrouping.
            if (!m_isGroupingTypeChangedByUser)
            {
                m_isGroupingTypeChangedByUser = true;
                return;
            }
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                // The remembered expanded item is cleared so TreeViewItem_Expanded does not skip
                // the first expansion in the rebuilt tree, since it returns early when the same
                // item is expanded again.
                ActiveDocRep.LastExpandedTreeViewItem = null;
                UpdateGroupingPattern();
                // On one particular host platform, the rebuild below raises a selection change;
                // the flag makes TreeView_SelectedItemsChanged consume it without pushing the
                // selection back into the model. On other platforms the flag is set to false.
                m_isSelectionChangedByPlatform = McContext.PlatformID == Pelvira.PlatformID.Gstarcad;
                // The tree is reset, rebuilt from scratch with the new grouping, and only then are
                // the collapsed ancestors of visible objects recomputed, so that last step works
                // on the rebuilt items.
                treeView.Reset();
                ShowIfcInTreeView(null);
                UpdateNearVisibleNotExpandedTviParents();
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            finally
            {
                // The finally block resets the cursor even when the rebuild throws and the
                // exception is only logged.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Drop down closed.
        /// </summary>
        private void ComboBoxGrouping_DropDownClosed(object sender, EventArgs e)
        {
            // Returns focus to the tree once the drop-down list closes.
            if (treeView != null)
            {
                treeView.Focus();
            }
        }

        /// <summary>
        /// DockPanelTreeView mouse move event slot.
        /// </summary>
        private void DockPanelTreeView_MouseMove(object sender, MouseEventArgs e)
        {
            // MouseMove bubbles from a tree item up to the dock panel, so TreeViewItem_MouseMove
            // has already set m_isMouseMoveInTvi when the pointer is over an item. If it is still
            // false, the pointer is over empty space and the last hovered item's model highlight
            // is removed.
            if (!m_isMouseMoveInTvi)
            {
                if (m_oldTviRep != null)
                {
                    SetModelHighlightByTviRep(m_oldTviRep, false);
                    m_oldTviRep = null;
                }
            }
            // The flag is cleared after each move so the next event starts from "not over an
            // item".
            m_isMouseMoveInTvi = false;
        }

        /// <summary>
        /// Ifc files folder drop event slot.
        /// </summary>
        private void Folder_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Marked handled first so ancestor drop handlers such as TreeView_Drop do not process
            // the same drop again; drops on items that are not folders are therefore ignored
            // completely.
            e.Handled = true;
            if (sender is TreeViewItem && ((TreeViewItem)sender).DataContext is TviRepFolder)
            {
                // The target folder is stored in a field for ImportIfcByDrop, which imports the
                // dropped files into that folder.
                m_importTargetTviRepFolder = (TviRepFolder)((TreeViewItem)sender).DataContext;
                ImportIfcByDrop(e);
            }
        }

        /// <summary>
        /// Processing of key events. ProcessCmdKey equivalent. IfcWindow key down event slot.
        /// </summary>
        private void IfcWindow_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Enter, Delete and F2 act only when the panel is not modal; Escape always resets the
            // tree selection, but cancels a folder rename only when not modal.
            switch (e.Key)
            {
                case Key.Enter:
                    if (!IsModal)
                    {
                        // Enter commits a folder rename in progress; Escape below cancels it.
                        EndFolderEdit(true);
                    }
                    break;

                case Key.Escape:
                    if (!IsModal)
                    {
                        EndFolderEdit(false);
                    }
                    if (treeView != null)
                    {
                        // Flags the selection change caused by the reset as coming from the panel
                        // itself.
                        m_isSelectionChangedByPanel = true;
                        treeView.ResetSelection();
                    }
                    break;

                case Key.Delete:
                    if (!IsModal)
                    {
                        // m_isDeletionEnabled is recomputed on every tree selection change, so
                        // Delete follows the same rules as the delete button.
                        if (m_isDeletionEnabled)
                        {
                            m_isSelectionChangedByPanel = true;
                            McContext.ExecuteCommand("DeleteIfcEntity");
                        }
                    }
                    break;

                case Key.F2:
                    if (!IsModal)
                    {
                        // Rename starts only when exactly one item is selected and that item is a
                        // folder.
                        if (ActiveDocRep != null && ActiveDocRep.SelectedTviRepsWithIndices.Count == 1 &&
                            ActiveDocRep.SelectedTviRepsWithIndices.Values.First() is TviRepFolder)
                        {
                            var tviRepFolder = (TviRepFolder)ActiveDocRep.SelectedTviRepsWithIndices.Values.First();
                            BeginFolderEdit(tviRepFolder);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// ScrollViewer scroll changed event slot.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, System.Windows.Controls.ScrollChangedEventArgs e)
        {
            if (ActiveDocRep != null)
            {
                // While saved state is applied in the modal case, the stored offset is applied
                // again on each scroll change, up to 10 times, because the layout may not yet
                // allow that offset; the counter stops the repeats, since scrolling here raises
                // this event again.
                if (m_isScrollViewerStateApplyingInModal)
                {
                    if (m_scrollViewer != null && m_scrollViewerStateApplyingInModalTryCounter < 10)
                    {
                        m_scrollViewerStateApplyingInModalTryCounter++;
                        m_scrollViewer.ScrollToVerticalOffset(ActiveDocRep.ScrollViewerVerticalOffset);
                        m_scrollViewer.UpdateLayout();
                    }
                }
                else if (!m_isBlockScrollChanged)
                {
                    // Otherwise the user's current offset is stored in the document so it can be
                    // restored later; m_isBlockScrollChanged stops this recording while it is set.
                    ActiveDocRep.ScrollViewerVerticalOffset = e.VerticalOffset;
                }
            }
        }

        /// <summary>
        /// Selection text(in text box) change. TextBox_IsVisibleChanged event slot.
        /// </summary>
        private void TextBox_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is System.Windows.Controls.TextBox)
            {
                // NewValue arrives as a boxed bool; only the change to visible selects all the
                // text and focuses the box, so typing replaces the old name.
                if (e.NewValue is bool && (bool)e.NewValue)
                {
                    var textBox = (System.Windows.Controls.TextBox)sender;
                    textBox.SelectionStart = 0;
                    if (textBox.Text != null)
                    {
                        textBox.SelectionLength = textBox.Text.Length;
                    }
                    textBox.Focus();
                }
            }
        }

        /// <summary>
        /// Treeview selection event.
        /// </summary>
        private void TreeView_SelectedItemsChanged(HandledEventArgs e)
        {
            // The shared event args carry a Handled flag, so only the first handler to see a
            // change does the work; the flag is set before any early return.
            if (e.Handled)
            {
                return;
            }
            e.Handled = true;
            if (IsModal)
            {
                return;
            }
            if (ActiveDocRep == null)
            {
                return;
            }
            if (treeView == null)
            {
                return;
            }
            // A change made by the platform is not sent back to the model: the flag is consumed
            // and Handled is reset to false.
            if (m_isSelectionChangedByPlatform)
            {
                m_isSelectionChangedByPlatform = false;
                e.Handled = false;
            }
            else
            {
                // A change made by the user is mirrored into the model's selection and the IFC
                // project entities are highlighted.
                SelectInModelByTreeViewSelection();
                HighlightIfcProjectEntities();
            }
            // Properties are refreshed for both kinds of change.
            ShowSelectedIfcObjectProperties();

            // update button states
            bool isDrawingUpdatingEnabled = false;
            bool isModelUpdatingEnabled = false;
            m_isDeletionEnabled = false;
            m_isUpdateModelEnabled = false;
            // With zero selected items every flag below stays false, so all the actions are
            // disabled.
            int selectionCount = ActiveDocRep.SelectedTviRepsWithIndices.Count;
            if (selectionCount == 1) // single selection
            {
                var tviRep = ActiveDocRep.SelectedTviRepsWithIndices.Values.First();
                // Show on drawing needs a common item whose IFC node has a positive handle.
                if (tviRep is TviRepCommon && tviRep.IfcNodeRep != null && tviRep.IfcNodeRep.Node != null && tviRep.IfcNodeRep.Node.Handle > 0)
                {
                    isDrawingUpdatingEnabled = true;
                }
                // Project nodes and folders can be deleted; any other single item can instead be
                // shown or hidden in the model.
                if (tviRep.IsProjectNode || (tviRep is TviRepFolder))
                {
                    m_isDeletionEnabled = true;
                }
                else
                {
                    isModelUpdatingEnabled = true;
                }
                // Update model is offered only for a project node whose IFC file has changed.
                if (tviRep.IsProjectNode && tviRep.IfcNodeRep != null)
                {
                    var ifcFileRep = GetIfcFileRep(tviRep.IfcNodeRep);
                    if (ifcFileRep != null)
                    {
                        if (ifcFileRep.IsFileChanged)
                        {
                            m_isUpdateModelEnabled = true;
                        }
                    }
                }
            }
            else if (selectionCount > 1) // multi selection
            {
                // With several items, every flag starts true and each item can clear some of them;
                // show on drawing stays false. For example, two project nodes, one with a changed
                // file and one without, leave delete on and both show/hide and update off.
                isModelUpdatingEnabled = true;
                m_isDeletionEnabled = true;
                m_isUpdateModelEnabled = true;
                foreach (var tviRep in ActiveDocRep.SelectedTviRepsWithIndices.Values)
                {
                    // Any project node or folder in the selection disables show/hide in the model;
                    // any other item disables deletion.
                    if (tviRep.IsProjectNode || (tviRep is TviRepFolder))
                    {
                        isModelUpdatingEnabled = false;
                    }
                    else
                    {
                        m_isDeletionEnabled = false;
                    }
                    // Any item that is not a project node disables update; a project node that is
                    // a common item with an IFC node rep disables it too when its file is missing
                    // or unchanged.
                    if (!tviRep.IsProjectNode)
                    {
                        m_isUpdateModelEnabled = false;
                    }
                    else
                    {
                        if (tviRep is TviRepCommon && tviRep.IfcNodeRep != null)
                        {
                            var ifcFileRep = GetIfcFileRep(tviRep.IfcNodeRep);
                            if (ifcFileRep == null || !ifcFileRep.IsFileChanged)
                            {
                                m_isUpdateModelEnabled = false;
                            }
                        }
                    }
                }
            }
            // The flags are published to the shared button state that the toolbar uses and that
            // TreeView_ContextMenuOpening reads.
            ButtonState.ButtonStateProvider.ButtonState.ButtonShowOnDrawingEnabled = isDrawingUpdatingEnabled;
            ButtonState.ButtonStateProvider.ButtonState.ButtonShowHideInModelEnabled = isModelUpdatingEnabled;
            ButtonState.ButtonStateProvider.ButtonState.ButtonShowHideOnlyThisEnabled = isModelUpdatingEnabled;
            ButtonState.ButtonStateProvider.ButtonState.ButtonDeleteEnabled = m_isDeletionEnabled;
            ButtonState.ButtonStateProvider.ButtonState.ButtonUpdateModelEnabled = m_isUpdateModelEnabled;
            // Any selection change commits a folder rename in progress.
            EndFolderEdit(true);
        }

        private void TreeView_Drop(object sender, DragEventArgs e)
        {
            // Drops anywhere else on the tree go straight to the import; folder items handle their
            // own drops in Folder_Drop.
            ImportIfcByDrop(e);
            e.Handled = true;
        }

        /// <summary>
        /// Loading tree context menu event slot.
        /// </summary>
        private void TreeView_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Two cases: a right-click on empty tree space (RightButtonClickResult is null) uses
            // the tree's menu, and a right-click on an item uses that item's menu. Setting Handled
            // cancels the opening.
            if (ActiveDocRep == null)
            {
                return;
            }
            if (treeView == null)
            {
                return;
            }
            System.Windows.Controls.ItemCollection contextMenuItems = null;
            if (treeView.RightButtonClickResult == null)
            {
                // On empty space a menu appears only when folders are shown, since creating a
                // folder is the only action there.
                if (!ActiveDocRep.IsShowFolders)
                {
                    e.Handled = true;
                    return;
                }
                if (treeView.ContextMenu != null)
                {
                    contextMenuItems = treeView.ContextMenu.Items;
                }
            }
            else
            {
                // On an item, the menu is suppressed when none of the five actions is enabled for
                // the current selection.
                if (!ButtonState.ButtonStateProvider.ButtonState.ButtonShowOnDrawingEnabled &&
                    !ButtonState.ButtonStateProvider.ButtonState.ButtonShowHideInModelEnabled &&
                    !ButtonState.ButtonStateProvider.ButtonState.ButtonShowHideOnlyThisEnabled &&
                    !ButtonState.ButtonStateProvider.ButtonState.ButtonUpdateModelEnabled &&
                    !ButtonState.ButtonStateProvider.ButtonState.ButtonDeleteEnabled)
                {
                    e.Handled = true;
                    return;
                }
                if (treeView.RightButtonClickResult.ContextMenu != null)
                {
                    contextMenuItems = treeView.RightButtonClickResult.ContextMenu.Items;
                }
            }
            // With no menu to fill, the opening is cancelled.
            if (contextMenuItems == null)
            {
                e.Handled = true;
                return;
            }
            if (treeView.RightButtonClickResult == null)
            {
                foreach (System.Windows.Controls.Control innerControl in contextMenuItems)
                {
                    if (innerControl is System.Windows.Controls.MenuItem)
                    {
                        var innerMenuItem = (System.Windows.Controls.MenuItem)innerControl;
                        if (innerMenuItem.Header is string)
                        {
                            var headerName = (String)innerMenuItem.Header;
                            // On empty space only Create Folder is shown, matched by its localized
                            // header text; every other menu item and any non-menu control such as
                            // a separator is collapsed.
                            innerMenuItem.Visibility = ActiveDocRep.IsShowFolders && headerName == Properties.Resources.IDS_CREATE_FOLDER ?
                                Visibility.Visible : Visibility.Collapsed;
                        }
                    }
                    else
                    {
                        innerControl.Visibility = Visibility.Collapsed;
                    }
                }
            }
            else
            {
                // Each item on an item's menu is shown according to its enable flag. The separator
                // between the first group (show on drawing, show/hide, only this) and the second
                // (create folder, update, delete) is shown only when both groups have a visible
                // item.
                TreeViewItem sourceTviNode = treeView.RightButtonClickResult;
                // Trying to recognize common upper separator visibility or collapsed
                bool isSeparatorFirstVisible = false;
                bool isSeparatorSecondVisible = false;
                foreach (System.Windows.Controls.Control innerControl in contextMenuItems)
                {
                    if (innerControl is System.Windows.Controls.MenuItem)
                    {
                        var innerMenuItem = (System.Windows.Controls.MenuItem)innerControl;
                        if (innerMenuItem.Header is string)
                        {
                            var headerName = (String)innerMenuItem.Header;
                            if (headerName == Properties.Resources.IDS_SHOW_ON_DRAWING)
                            {
                                var isControlVisible = ButtonState.ButtonStateProvider.ButtonState.ButtonShowOnDrawingEnabled;
                                innerMenuItem.Visibility = GetControlVisibilityByBool(isControlVisible);
                                if (isControlVisible)
                                {
                                    isSeparatorFirstVisible = true;
                                }
                            }
                            else if (headerName == Properties.Resources.IDS_SHOW_HIDE_IN_MODEL)
                            {
                                var isControlVisible = ButtonState.ButtonStateProvider.ButtonState.ButtonShowHideInModelEnabled;
                                innerMenuItem.Visibility = GetControlVisibilityByBool(isControlVisible);
                                if (isControlVisible)
                                {
                                    isSeparatorFirstVisible = true;
                                }
                            }
                            else if (headerName == Properties.Resources.IDS_SHOW_HIDE_ONLY_THIS)
                            {
                                var isControlVisible = ButtonState.ButtonStateProvider.ButtonState.ButtonShowHideOnlyThisEnabled;
                                innerMenuItem.Visibility = GetControlVisibilityByBool(isControlVisible);
                                if (isControlVisible)
                                {
                                    isSeparatorFirstVisible = true;
                                }
                            }
                            else if (headerName == Properties.Resources.IDS_CREATE_FOLDER)
                            {
                                // Create Folder on an item needs folders shown, at most one
                                // selected item, and a right-clicked folder whose text does not
                                // end in ".ifc" in any letter case, so a folder named "Model.IFC"
                                // gets no Create Folder entry.
                                var isControlVisible = ActiveDocRep.IsShowFolders && ActiveDocRep.SelectedTviRepsWithIndices.Count <= 1 && sourceTviNode != null &&
                                                       sourceTviNode.DataContext is TviRepFolder && !GetFolderText((TviRepFolder)sourceTviNode.DataContext).ToLower().EndsWith(".ifc");
                                innerMenuItem.Visibility = GetControlVisibilityByBool(isControlVisible);
                                if (isControlVisible)
                                {
                                    isSeparatorSecondVisible = true;
                                }
                            }
                            else if (headerName == Properties.Resources.IDS_UPDATE_MODEL)
                            {
                                var isControlVisible = ButtonState.ButtonStateProvider.ButtonState.ButtonUpdateModelEnabled;
                                innerMenuItem.Visibility = GetControlVisibilityByBool(isControlVisible);
                                if (isControlVisible)
                                {
                                    isSeparatorSecondVisible = true;
                                }
                            }
                            else if (headerName == Properties.Resources.IDS_DELETE)
                            {
                                var isControlVisible = ButtonState.ButtonStateProvider.ButtonState.ButtonDeleteEnabled;
                                innerMenuItem.Visibility = GetControlVisibilityByBool(isControlVisible);
                                if (isControlVisible)
                                {
                                    isSeparatorSecondVisible = true;
                                }
                            }
                        }
                    }
                }
                // Only the first separator in the menu is updated; the loop stops after it.
                foreach (System.Windows.Controls.Control innerControl in treeView.RightButtonClickResult.ContextMenu.Items)
                {
                    if (innerControl is System.Windows.Controls.Separator)
                    {
                        innerControl.Visibility = GetControlVisibilityByBool(isSeparatorFirstVisible && isSeparatorSecondVisible);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Move mouse over item event slot
        /// </summary>
        private void TreeViewItem_MouseMove(object sender, MouseEventArgs e)
        {
            // Tells DockPanelTreeView_MouseMove, which receives this event later as it bubbles,
            // that the pointer is over an item.
            m_isMouseMoveInTvi = true;
            var pointCurrent = e.GetPosition(this);
            // Events whose position has not changed are ignored, so a stationary pointer does not
            // restart preselection.
            if (!pointCurrent.Equals(m_oldPointTvi))
            {
                m_oldPointTvi = pointCurrent;
                if (sender is TreeViewItem && ((TreeViewItem)sender).DataContext is TviRep)
                {
                    m_newTviRep = (TviRep)((TreeViewItem)sender).DataContext;
                    // Only moving onto a different item stops any pending preselect timer,
                    // preselects the new item with an argument of 0, and remembers it as the last
                    // hovered item.
                    if (!m_newTviRep.Equals(m_oldTviRep))
                    {
                        if (m_preselect_timer != null)
                        {
                            m_preselect_timer.Enabled = false;
                        }
                        PreselectObjectInModel(0);
                        m_oldTviRep = m_newTviRep;
                    }
                }
            }
        }

        /// <summary>
        /// Move mouse over tree treeView event slot
        /// </summary>
        private void TreeViewMultiselect_MouseMove(object sender, MouseEventArgs e)
        {
            // On tree space outside any item, a pending preselection is cancelled by disabling the
            // timer.
            if (!m_isMouseMoveInTvi)
            {
                if (m_preselect_timer != null)
                {
                    m_preselect_timer.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Mouse leave tree treeView event slot
        /// </summary>
        private void TreeViewMultiselect_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving the tree removes the model highlight of the last hovered item.
            if (m_oldTviRep != null)
            {
                SetModelHighlightByTviRep(m_oldTviRep, false);
            }
        }

        /// <summary>
        /// Node expanding event.
        /// </summary>
        private void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            // Expanded bubbles up through parent items; marking it handled and requiring sender to
            // equal the source item means only the expanded item's own handler does the work.
            e.Handled = true;
            if (ActiveDocRep == null)
            {
                return;
            }
            if (treeView == null)
            {
                return;
            }
            if (!(e.Source is TreeViewItem))
            {
                return;
            }
            var tviNode = (TreeViewItem)e.Source;
            if (sender != tviNode)
            {
                return;
            }
            if (!(tviNode.DataContext is TviRep))
            {
                return;
            }
            var tviRep = (TviRep)tviNode.DataContext;
            {
                if (tviNode.ItemContainerGenerator != null)
                {
                    // The item's container generator is kept on the rep so later code can reach
                    // the item's child containers.
                    tviRep.ItemContainerGenerator = tviNode.ItemContainerGenerator;
                }
            }
            // The expanded state is copied into the rep, which GetNearVisibleNotExpandedTviParent
            // reads to find collapsed ancestors.
            tviRep.IsExpanded = tviNode.IsExpanded;
            // A second Expanded event for the same item is ignored once the state has been copied.
            if (ActiveDocRep.LastExpandedTreeViewItem != null && ActiveDocRep.LastExpandedTreeViewItem.Equals(tviNode))
            {
                return;
            }
            ActiveDocRep.LastExpandedTreeViewItem = tviNode;
            // When the item needs no processing, only the collapsed-ancestor data and the tree
            // selection by McObjectId are refreshed.
            if (!IsNeedToProcess(tviRep))
            {
                UpdateNearVisibleNotExpandedTviParents();
                SelectInTreeByMcObjectId();
                return;
            }
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
            if (treeView != null)
            {
                treeView.Focus();
            }
            // Children are built for the expanded item, the tree is refreshed, and then collapsed
            // ancestors and the selection are updated so objects under the new children are taken
            // into account.
            ProcessTviRepChildren(tviRep);
            treeView.RefreshAllItems();
            UpdateNearVisibleNotExpandedTviParents();
            SelectInTreeByMcObjectId();
            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Node collapsing event.
        /// </summary>
        private void TreeViewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            // The same bubbling guards as in TreeViewItem_Expanded apply; the expanded state is
            // copied even when there is no active document.
            e.Handled = true;
            if (!(e.Source is TreeViewItem))
            {
                return;
            }
            var tviNode = (TreeViewItem)e.Source;
            if (sender != tviNode)
            {
                return;
            }
            if (!(tviNode.DataContext is TviRep))
            {
                return;
            }
            var tviRep = (TviRep)tviNode.DataContext;
            tviRep.IsExpanded = tviNode.IsExpanded;
            if (ActiveDocRep == null)
            {
                return;
            }
            // Clearing the remembered item lets a later expansion of this same item run fully
            // instead of being skipped.
            ActiveDocRep.LastExpandedTreeViewItem = null;
            UpdateNearVisibleNotExpandedTviParents();
        }

        /// <summary>
        /// Request bring into view event stop.
        /// </summary>
        private void TreeViewItem_RequestBringIntoView(object sender, System.Windows.RequestBringIntoViewEventArgs e)
        {
            // Handling this request stops the tree from scrolling an item into view automatically
            // when it is selected or focused.
            e.Handled = true;
        }

        /// <summary>
        /// Loading tool bar event slot.
        /// </summary>
        private void ToolBar_Loaded(object sender, RoutedEventArgs e)
        {
            // Hides the overflow grid and removes the main border's margin; both are looked up by
            // name in the toolbar template, and any part that is not found is skipped.
            var toolbar = sender as System.Windows.Controls.ToolBar;
            var overflowGrid = toolbar.Template.FindName("OverflowGrid", toolbar) as System.Windows.Controls.Grid;
            if (overflowGrid != null)
            {
                overflowGrid.Visibility = System.Windows.Visibility.Collapsed;
            }
            var mainPanelBorder = toolbar.Template.FindName("MainPanelBorder", toolbar) as System.Windows.Controls.Border;
            if (mainPanelBorder != null)
            {
                mainPanelBorder.Margin = new Thickness();
            }
        }

        /// <summary>
        /// Get ifc file representation by ifc node representation.
        /// </summary>
        /// <param name="ifcNodeRep">Ifc node representation.</param>
        /// <returns>Ifc file representation. May be null.</returns>
        private IfcFileRep GetIfcFileRep(IfcNodeRep ifcNodeRep)
        {
            // Returns null when there is no active document or the node's file key is not among
            // the document's IFC file reps.
            IfcFileRep result = null;
            if (ActiveDocRep != null && ActiveDocRep.IfcFileReps.ContainsKey(ifcNodeRep.IfcFileRepKey))
            {
                result = ActiveDocRep.IfcFileReps[ifcNodeRep.IfcFileRepKey];
            }
            return result;
        }

        /// <summary>
        /// Get tree view item rep parent.
        /// </summary>
        /// <param name="tviRep">Tree view item for which need to find a parent</param>
        /// <returns>>Parent tree view item. If it does not exist, then returns null.</returns>
        private TviRep GetTviRepParent(TviRep tviRep)
        {
            // A root item has no parent, so null is returned.
            return tviRep.Parent;
        }

        /// <summary>
        /// Get list of all tree view item parents 
        /// </summary>
        /// <param name="tviRep">Tree view item, for which need to find parents</param>
        /// <returns>list of all tree view item parents</returns>
        public List<TviRep> GetAllTviRepParents(TviRep tviRep)
        {
            // Collects ancestors from the nearest parent up to the root, without the item itself;
            // for item C under B under A the result is [B, A].
            var result = new List<TviRep>();
            var tviRepCurParent = GetTviRepParent(tviRep);
            {
                for (; tviRepCurParent != null; tviRepCurParent = GetTviRepParent(tviRepCurParent))
                {
                    result.Add(tviRepCurParent);
                }
            }
            return result;
        }

        /// <summary>
        /// Get near visible node McObjectId visible and not expanded TVIRep parent  
        /// </summary>
        /// <param name="mcObjectId">McObjectId</param>
        /// <returns>nearest McObjectId visible and not expanded TVIRep parent for the parameter node</returns>
        private TviRep GetNearVisibleNotExpandedTviParent(McObjectId mcObjectId)
        {
            // Finds the collapsed tree item that hides a model object's item. The object is looked
            // up by handle; its ancestors are reversed to run root-first, and the first collapsed
            // one is the outermost collapsed ancestor, the nearest visible one. With A expanded, B
            // and C collapsed and the object's item under C, [C, B, A] becomes [A, B, C] and B is
            // returned.
            TviRep visNotExpTviRepParent = null;
            if (ActiveDocRep != null && ActiveDocRep.HandlesWithIfcNodeReps.ContainsKey(mcObjectId.Handle))
            {
                var ifcNodeReps = ActiveDocRep.HandlesWithIfcNodeReps[mcObjectId.Handle];
                if (ifcNodeReps != null && ifcNodeReps.TviRep != null)
                {
                    List<TviRep> tviRepParents = GetAllTviRepParents(ifcNodeReps.TviRep);
                    tviRepParents.Reverse();
                    foreach (var tviRep in tviRepParents)
                    {
                        if (!tviRep.IsExpanded)
                        {
                            visNotExpTviRepParent = tviRep;
                            break;
                        }
                    }
                }
                // When the object has no tree item or all its ancestors are expanded, the IFC node
                // chain is climbed by ParentIndex within the file's node list, and each ancestor
                // node whose tree item has children is checked root-first, including that item
                // itself.
                if (visNotExpTviRepParent == null)
                {
                    int ifcFileIndex = ifcNodeReps.IfcFileRepKey;
                    if (ActiveDocRep.IfcFileReps.ContainsKey(ifcFileIndex))
                    {
                        IfcFileRep ifcRep = ActiveDocRep.IfcFileReps[ifcFileIndex];
                        // The climb continues while ParentIndex is not negative and does not stop
                        // at a match, so a result from a higher ancestor replaces one found lower
                        // down.
                        while (ifcNodeReps.ParentIndex >= 0)
                        {
                            int parentIndex = ifcNodeReps.ParentIndex;
                            if (parentIndex < ifcRep.IfcNodeReps.Count)
                            {
                                ifcNodeReps = ifcRep.IfcNodeReps[parentIndex];
                                if (ifcNodeReps != null && ifcNodeReps.TviRep != null)
                                {
                                    var tviRep = ifcNodeReps.TviRep;
                                    if (tviRep.TviReps.Count != 0)
                                    {
                                        List<TviRep> tviRepParents = GetAllTviRepParents(tviRep);
                                        tviRepParents.Reverse();
                                        tviRepParents.Add(tviRep);
                                        foreach (var tviRepParent in tviRepParents)
                                        {
                                            if (!tviRepParent.IsExpanded)
                                            {
                                                visNotExpTviRepParent = tviRepParent;
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }
            }
            return visNotExpTviRepParent;
        }

        /// <summary>
        /// Get list of all TVIRep children for node   
        /// </summary>
        /// <param name="tviRep">tviRep</param>
        /// <returns>list of all TVIRep children for node</returns>        
        private List<TviRep> GetAllTviRepChildren(TviRep tviRep)
        {
            // Returns descendants depth-first in pre-order, each child followed by its own
            // descendants: for A with children B (which holds C) and D the result is [B, C, D]; a
            // null rep gives an empty list.
            var result = new List<TviRep>();
            if (tviRep != null)
            {
                foreach (var childTviRep in tviRep.TviReps)
                {
                    result.Add(childTviRep);
                    result.AddRange(GetAllTviRepChildren(childTviRep));
                }
            }
            return result;
        }
    }
}
