/*
 * Hosts a WPF history panel, PanelControl bound to a PanelViewModel, as a native child window
 * inside a tab of the platform's main window. Register creates the single instance, stores it both
 * in Instance and in the shared History3dView slot, adds the tab, and only then subscribes to
 * platform-wide GlobalEvents. Unregister reverses this. Most event handlers first check whether
 * the panel window is visible. When it is, the handler forwards the event to the view model. When
 * it is not, the handler marks the active history tree as needing an update and skips the work.
 * Instance stays null until Register succeeds in creating the panel.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using Pelvira.ApplicationServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.DataServices;
using Pelvira.Geometry;
using Pelvira.Runtime;
using Pelvira.Wpf.ViewModels;
using Pelvira.Wpf.ViewModels.Commands;
using HwndSource = System.Windows.Interop.HwndSource;

namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    
    public sealed class PanelInteropControl : History3dView, IMgdBaseDialog, IDisposable
    {
        private static PanelInteropControl _instance = null;
        public static PanelInteropControl Instance => _instance;

        /// <summary>
        /// This is the system name given to the tab when it is added in Register.
        /// </summary>
        private const string TabSysName = "3DHistoryNet";

        /// <summary>
        /// This is the Win32 WS_CHILD | WS_TABSTOP style, which makes the panel a child window that
        /// can take part in tab navigation.
        /// </summary>
        private const int WS_CHILD_TABSTOP = 0x40010000;
        private const int WM_PAINT = 0x000F;
        private const int WM_GETDLGCODE = 0x0087;
        /// <summary>
        /// This is the Win32 DLGC_WANTARROWS | DLGC_WANTCHARS combination, returned for
        /// WM_GETDLGCODE in HwndHook.
        /// </summary>
        private const int DLGC_WANTARROWS_CHARS = 0x0081;

        /// <summary>
        /// Groups appended, changed and erased object ids as three separate lists. The getters
        /// return the lists themselves, so callers fill and read them in place.
        /// </summary>
        public class DocumentChanges
        {
            public List<McObjectId> AppendedObjectIds => _appendedObjectIds;
            public List<McObjectId> ChangedObjectIds => _changedObjectIds;
            public List<McObjectId> ErasedObjectIds => _erasedObjectIds;

            private List<McObjectId> _appendedObjectIds = new List<McObjectId>();
            private List<McObjectId> _changedObjectIds = new List<McObjectId>();
            private List<McObjectId> _erasedObjectIds = new List<McObjectId>();
        } 

        /// <summary>
        /// Starts are counted minus ends across all instances, and the value is passed to the view
        /// model as a running count. For example, an outer start gives 1, a nested start gives 2,
        /// the nested end gives 1 and the outer end gives 0.
        /// </summary>
        private static int CommandCounter { get; set; }
        /// <summary>
        /// This flag is set from the result of tabManager.Add, and it guards Register against
        /// running twice and Unregister against running without a tab.
        /// </summary>
        private static bool TabIsRegistered { get; set; }

        /// <summary>
        /// This holds the last visibility seen by VerifyVisibile, so the view model is only told
        /// when visibility changes.
        /// </summary>
        private bool _visible;
        private HwndSource HwndSource { get; set; }
        private PanelControl PanelControl { get; set; }
        private PanelViewModel PanelViewModel { get; set; }

        /// <summary>
        /// Private because the only instance is made in Register. It creates the view model and the
        /// control first, so the control can be the RootVisual of the HwndSource. The HwndSource is
        /// parented to the main window's handle and routes native messages through HwndHook. Manual
        /// sizing leaves the window size to the hosting tab rather than to the WPF content.
        /// </summary>
        private PanelInteropControl()
        {
            PanelViewModel = new PanelViewModel();
            PanelControl = new PanelControl() { DataContext = PanelViewModel };

            var parameters = new HwndSourceParameters()
            {
                WindowName = "Mc3dHistoryControl",
                WindowStyle = WS_CHILD_TABSTOP,
                HwndSourceHook = HwndHook,
                ParentWindow = McContext.MainWindow().Handle
            };
            HwndSource = new HwndSource(parameters)
            {
                RootVisual = PanelControl,
                SizeToContent = SizeToContent.Manual
            };
            // Fills the area not covered by the WPF content with the system control color.
            HwndSource.CompositionTarget.BackgroundColor = System.Windows.SystemColors.ControlColor;
        }

        /// <summary>
        /// Registered under the same command name as the tab when 3D is disabled. It only sends the
        /// point (0, 0, 1) through McContext.SendObject.
        /// </summary>
        public static void mockCommand_ShowTab3dHistoryNet()
        {
            McContext.SendObject(new Point3d(0.0, 0.0, 1.0));                
        }

        public static void Register(bool b3dEnabled)
        {
            // Unless bit 0x4000 of PlatformID is set, nothing is registered at all.
            if (((int)McContext.PlatformID & 0x4000) == 0)
                return;

            // With 3D disabled, only the substitute command is registered, and it is registered
            // again on each such call because this branch comes before the TabIsRegistered check.
            if (!b3dEnabled)
            {
                McContext.RegisterCommand("showtab3DHistoryNet", mockCommand_ShowTab3dHistoryNet, CommandFlags.Session);
                return;
            }

            if (TabIsRegistered)
                return;

            McTabManager tabManager = McContext.GetTabManager();
            if (tabManager == null)
                return;

            // Images must be ready before the panel is created, because the commands and the tab
            // built below use the image library.
            Images.Initialize();

            McContext.RegisterCommand("hist3dservice", History3dService.Command, CommandFlags.Session);
            McContext.RegisterCommand("hist3dupdate", PanelViewModel.History3dUpdateCommand, CommandFlags.Session);

            _instance = new PanelInteropControl();
            // The instance is published in both places before the tab is added, so the tab already
            // sees a live view.
            _history3dView = _instance;

            TabIsRegistered =
                tabManager.Add(_instance, Resources.TabName, TabSysName, Resources.TabIcon, Color.Magenta);
            // Events are only subscribed when the tab was added. If the add fails, the instance
            // exists but receives no platform events, and TabIsRegistered stays false, so the next
            // Register call builds a new instance.
            if (TabIsRegistered)
            {
                _instance.SubscribeToGlobalEvents();
            }
        }

        public static void Unregister()
        {
            if (!TabIsRegistered)
                return;

            // Handlers are detached before the tab is removed, so no event reaches a panel that is
            // being taken down.
            _instance.UnsubscribeFromGlobalEvents();
            
            McTabManager tabManager = McContext.GetTabManager();
            // Returning here skips Images.Uninitialize and leaves TabIsRegistered set, even though
            // the handlers are already detached.
            if (tabManager == null)
                return;
            
            if (tabManager.Remove(_instance))
            {
                _instance = null;
                _history3dView = null;
                TabIsRegistered = false;
            }
            
            // This runs whether or not Remove succeeded. If it did not succeed, the statics still
            // point to the existing instance.
            Images.Uninitialize();
        }


        /// <summary>
        /// Each subscription here has a matching -= in UnsubscribeFromGlobalEvents, which goes in
        /// reverse order. Any handler added here must also be removed there, or the static
        /// GlobalEvents keeps the instance alive. Undo and Redo share one handler.
        /// </summary>
        private void SubscribeToGlobalEvents()
        {
            GlobalEvents.ActivateDocument += GlobalEvents_ActivateDocument;
            GlobalEvents.DeactivateDocument += GlobalEvents_DeactivateDocument;
            GlobalEvents.ActivateSheet += GlobalEvents_ActivateSheet;
            GlobalEvents.BlockOpCompleted += GlobalEvents_BlockOperationCompleted;
            GlobalEvents.ChangesCompleted += GlobalEvents_ChangesCompleted;
            GlobalEvents.CloseDocument += GlobalEvents_CloseDocument;
            GlobalEvents.CommandEnded += GlobalEvents_CommandEnded;
            GlobalEvents.CommandStart += GlobalEvents_CommandStart;
            GlobalEvents.PreselectObject += GlobalEvents_PreselectObject;
            GlobalEvents.SelectionChanged += GlobalEvents_SelectionChanged;
            GlobalEvents.Undo += GlobalEvents_UndoRedo;
            GlobalEvents.Redo += GlobalEvents_UndoRedo;
            GlobalEvents.IsolationStateChanged += GlobalEvents_OnIsolationStateChaged;
            GlobalEvents.CustomEvent += GlobalEvents_CustomEvent;
        }

        private void UnsubscribeFromGlobalEvents()
        {
            GlobalEvents.CustomEvent -= GlobalEvents_CustomEvent;
            GlobalEvents.IsolationStateChanged -= GlobalEvents_OnIsolationStateChaged;
            GlobalEvents.Redo -= GlobalEvents_UndoRedo;
            GlobalEvents.Undo -= GlobalEvents_UndoRedo;
            GlobalEvents.SelectionChanged -= GlobalEvents_SelectionChanged;
            GlobalEvents.PreselectObject -= GlobalEvents_PreselectObject;
            GlobalEvents.CommandStart -= GlobalEvents_CommandStart;
            GlobalEvents.CommandEnded -= GlobalEvents_CommandEnded;
            GlobalEvents.CloseDocument -= GlobalEvents_CloseDocument;
            GlobalEvents.ChangesCompleted -= GlobalEvents_ChangesCompleted;
            GlobalEvents.BlockOpCompleted -= GlobalEvents_BlockOperationCompleted;
            GlobalEvents.ActivateSheet -= GlobalEvents_ActivateSheet;
            GlobalEvents.DeactivateDocument -= GlobalEvents_DeactivateDocument;
            GlobalEvents.ActivateDocument -= GlobalEvents_ActivateDocument;
        }

        /// <summary>
        /// Asks Win32 whether the host window is visible. The answer covers both a hidden tab and a
        /// hidden parent. It returns the current visibility and pushes it to
        /// PanelViewModel.IsVisible only when it differs from the cached value.
        /// </summary>
        private bool VerifyVisibile()
        {
            bool isVisible = IsWindowVisible(HwndSource.Handle);
            if (_visible != isVisible)
            {
                _visible = isVisible;
                PanelViewModel.IsVisible = isVisible;
            }
            return _visible;
        }

        /// <summary>
        /// Returns true when the panel should handle a change at once. When the panel is hidden, it
        /// marks the active tree, if there is one, with NeedUpdate instead, so the missed change is
        /// not lost.
        /// </summary>
        private bool VerifyNeedUpdateNow()
        {
            bool isVisible = VerifyVisibile();
            if (!isVisible)
            {
                TreeViewModel? tree = PanelViewModel.ActiveHistoryTree;
                if (tree != null)
                {
                    tree.NeedUpdate = true;
                }
            }
            return isVisible;
        }

        /// <summary>
        /// Sees native messages before WPF does. Every other message returns zero without setting
        /// handled, so normal processing continues.
        /// </summary>
        private IntPtr HwndHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {
                case WM_PAINT:
                    // A repaint is used as a cheap moment to pick up visibility changes, such as
                    // the tab being shown, that raise no event here.
                    VerifyVisibile();
                    break;

                case WM_GETDLGCODE:
                    // Claiming arrow keys and characters stops the host's dialog navigation from
                    // taking them, so they reach the WPF tree view and text boxes.
                    handled = true;
                    return new IntPtr(DLGC_WANTARROWS_CHARS);

            }

            return IntPtr.Zero;
        }

        private void GlobalEvents_ActivateDocument(object sender, DocumentEventArgs e)
        {
            // Autosave activations are ignored so that saving does not rebuild the history for the
            // document.
            if (e.IsAutosave)
                return;
            // Every handler catches and logs exceptions, so a failure in the view model never
            // propagates back into the platform's event dispatch.
            try
            {
                PanelViewModel.OnActivateDocument(e.Document);
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        private void GlobalEvents_DeactivateDocument(object sender, DocumentEventArgs e)
        {
            if (e.IsAutosave)
                return;
            try
            {
                PanelViewModel.OnDeactivateDocument(e.Document);
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// A sheet change is handled like a document activation, passing the document to
        /// OnActivateDocument.
        /// </summary>
        private void GlobalEvents_ActivateSheet(object sender, DocumentEventArgs e)
        {
            if (e.IsAutosave)
                return;
            try
            {
                PanelViewModel.OnActivateDocument(e.Document);
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        private void GlobalEvents_BlockOperationCompleted(object sender, EventArgs e)
        {
            if (!VerifyNeedUpdateNow())
                return;
            try
            {
                PanelViewModel.OnBlockOperationCompleted();
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Splits the change set into three disjoint sets, with erasure taking priority. Erased ids
        /// are passed on unfiltered. Appended ids are kept only if they have a top-level host
        /// document and were not also erased. Changed ids also drop anything appended or erased.
        /// For example, an id reported as appended and changed is sent only as appended, and an id
        /// reported as appended and erased is sent only as erased.
        /// </summary>
        private void GlobalEvents_ChangesCompleted(object sender, ChangesEventsArgs e)
        {
            if (!VerifyNeedUpdateNow())
                return;
            try
            {
                // Удаленные объекты
                HashSet<McObjectId> erasedObjectIds = new HashSet<McObjectId>(e.getErased());
                HashSet<McObjectId> erasedForHistoryObjectIds = new HashSet<McObjectId>();
                foreach (McObjectId id in erasedObjectIds)
                    erasedForHistoryObjectIds.Add(id);

                // Новые объекты
                List<McObjectId> appendedObjectIds = new List<McObjectId>(e.getAppended());
                HashSet<McObjectId> appendedForHistoryObjectIds = new HashSet<McObjectId>();
                foreach (McObjectId id in appendedObjectIds)
                {
                    if (!id.IdHostTopDoc.IsNull && !erasedObjectIds.Contains(id))
                        appendedForHistoryObjectIds.Add(id);
                }

                // Измененные объекты
                McObjectId[] objectIds = e.getChanged();
                HashSet<McObjectId> changedForHistoryObjectIds = new HashSet<McObjectId>();
                foreach (McObjectId id in objectIds)
                {
                    // This checks the unfiltered appended list, so an id that was appended but
                    // dropped for a null host is still excluded from the changed set.
                    if (!id.IdHostTopDoc.IsNull && !appendedObjectIds.Contains(id) && !erasedObjectIds.Contains(id))
                        changedForHistoryObjectIds.Add(id);
                }

                PanelViewModel.OnChangesComplete(appendedForHistoryObjectIds, changedForHistoryObjectIds, erasedForHistoryObjectIds);
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Closing is forwarded without an autosave or visibility check, so the view model can drop
        /// the document's state even while the panel is hidden.
        /// </summary>
        private void GlobalEvents_CloseDocument(object sender, DocumentEventArgs e)
        {
            try
            {
                PanelViewModel.OnCloseDocument(e.Document);
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        private void GlobalEvents_CommandEnded(object sender, StringEventArgs e)
        {
            try
            {
                // The counter is decremented before the call, so the view model receives the count
                // that remains after this command ends.
                PanelViewModel.OnCommandEnd(e.Value, --CommandCounter);
                PanelControl.OnPlatformCommandEnd(e.Value);
                // The command bookkeeping above runs even when the panel is hidden. Only the
                // view-model refresh waits for visibility.
                if (VerifyNeedUpdateNow())
                {
                    PanelViewModel.OnCommandEndForUpdate();
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        private void GlobalEvents_CommandStart(object sender, StringEventArgs e)
        {
            try
            {
                // The counter is incremented first, so the outermost command start reports 1.
                PanelViewModel.OnCommandStart(e.Value, ++CommandCounter);
                PanelControl.OnPlatformCommandStart(e.Value);
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        private void GlobalEvents_PreselectObject(object sender, ObjectEventArgs e)
        {
            if (!VerifyNeedUpdateNow())
                return;
            try
            {
                PanelViewModel.OnPreselectObject(e.ObjectId);
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Uses TreeItemViewModel.SelectionSource, which is shared across the handlers here, to
        /// keep document and tree selection from echoing each other. A change that started in the
        /// tree is dropped. When no source is set, this handler claims the Document source for the
        /// duration of the call and releases it in finally. When Document is already set, the
        /// handler runs without taking ownership and leaves the value as it is.
        /// </summary>
        private void GlobalEvents_SelectionChanged(object sender, SelChangedEventArgs e)
        {
            if (!VerifyNeedUpdateNow())
                return;
            bool isFirstSelection = false;
            try
            {
                if (TreeItemViewModel.SelectionSource == SelectionSource.None)
                {
                    TreeItemViewModel.SelectionSource = SelectionSource.Document;
                    isFirstSelection = true;
                }
                else if (TreeItemViewModel.SelectionSource == SelectionSource.Tree)
                {
                    // The finally block still runs, but isFirstSelection is false, so the Tree
                    // source set elsewhere is left untouched.
                    return;
                }
                PanelViewModel.OnSelectionChanged(e.GetSelection());
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            finally
            {
                if (isFirstSelection)
                {
                    TreeItemViewModel.SelectionSource = SelectionSource.None;
                }
            }
        }

        /// <summary>
        /// Refreshes the rebuild command's enabled state before the visibility check, so the
        /// command stays correct while the panel is hidden. The cast assumes that
        /// RebuildModelCommand is a DelegateCommand.
        /// </summary>
        private void GlobalEvents_UndoRedo(object sender, EventArgs e)
        {
            if (PanelViewModel != null)
            {
                ((DelegateCommand)PanelViewModel.RebuildModelCommand).RaiseCanExecuteChanged();
            }

            if (!VerifyNeedUpdateNow())
                return;
            try
            {
                PanelViewModel.OnUndoRedo();
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// An isolation change on a history item or a block reference is reported to the view model
        /// as a change of that one object, with empty appended and erased sets. This runs without
        /// the visibility check the other change handlers use.
        /// </summary>
        private void GlobalEvents_OnIsolationStateChaged(object sender, IsolationStateChangedEventArgs e)
        {
            if (e.ObjectID.IdentifiesObjectOfType<HistoryItem>() ||
                e.ObjectID.IdentifiesObjectOfType<McBlockRef>())
            {
                McObjectId[] objectIds = new McObjectId[] { };
                PanelViewModel.OnChangesComplete(objectIds, new[] { e.ObjectID }, objectIds);
            }
        }

        private void GlobalEvents_CustomEvent(object sender, CustomEventEventArgs e)
        {
            if (e.Event == CustomEventEventArgs.CustomEventEnum.ThemeChanged)
            {
                // Images are reloaded before the view model is notified of the theme change.
                Images.OnThemeChanged();
                PanelViewModel.OnThemeChanged();
            }
        }

        /// <summary>
        /// Makes sure the panel can be seen before tracking an item. If the window is hidden, the
        /// tab manager is asked to activate this tab, and then the control tracks the item.
        /// </summary>
        protected override void TrackHistoryItemOverride(McObjectId itemId)
        {
            if (!VerifyVisibile())
            {
                McTabManager tabManager = McContext.GetTabManager();
                tabManager?.Activate(this);
            }
            PanelControl.TrackHistoryItem(itemId);
        }

        /// <summary>
        /// When the panel is hidden, it is not refreshed and no stale flag is set, unlike the
        /// handlers that go through VerifyNeedUpdateNow.
        /// </summary>
        protected override void UpdateOverride()
        {
            if (!VerifyVisibile())
                return;
            PanelControl.Update();
        }

        /// <summary>
        /// A null objectId refreshes the children of the whole active tree. Otherwise, the tree is
        /// walked for the ObjectTreeItemViewModel with that id, and only that item's children are
        /// refreshed. If no item has the id, nothing changes.
        /// </summary>
        protected override void UpdateTreeItemOverride(McObjectId objectId)
        {
            if (!VerifyNeedUpdateNow())
                return;
            try
            {
                TreeViewModel? tree = PanelViewModel.ActiveHistoryTree;
                if (objectId.IsNull)
                {
                    tree.UpdateChildren();
                }
                else
                {
                    ObjectTreeItemViewModel? itemToUpdate = null;
                    tree.Enumerate(0, item =>
                    {
                        // The callback records the first item with a matching ObjectId and returns
                        // true for it, and false for every other item.
                        if (item is ObjectTreeItemViewModel objectItem && objectItem.ObjectId == objectId)
                        {
                            itemToUpdate = objectItem;
                            return true;
                        }
                        return false;
                    }, _ => true);
                    if(itemToUpdate != null)
                    {
                        itemToUpdate.UpdateChildren();
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Maps the tree selection to complex ids. Object items map to themselves. Virtual object
        /// items map to their nearest ObjectTreeItemViewModel ancestor. Any other item, or a
        /// virtual item with no such ancestor, is skipped. Several selected virtual items under one
        /// object each add that object's id. If there is no active tree, the result is an empty
        /// list.
        /// </summary>
        protected override List<McObjectComplexId> GetSelectedItemsOverride()
        {
            var ids = new List<McObjectComplexId>();
            TreeViewModel? tree = PanelViewModel.ActiveHistoryTree;
            if (tree == null)
                return ids;
            foreach (TreeItemViewModel o in tree.SelectedItems)
            {
                ObjectTreeItemViewModel? item;
                if (o is ObjectTreeItemViewModel viewModel)
                {
                    item = viewModel;
                }
                else
                {
                    item = null;
                    if (o is VirtualObjectTreeItemViewModel)
                    {
                        TreeItemViewModel? parent = o.Parent;
                        while (parent != null)
                        {
                            if (parent is ObjectTreeItemViewModel treeItemViewModel)
                            {
                                item = treeItemViewModel;
                                break;
                            }
                            parent = parent.Parent;
                        }
                    }

                }
                if (item != null)
                {
                    McObjectComplexId id = item.GetObjectComplexId();
                    ids.Add(id);
                }
            }
            return ids;
        }

        /// <summary>
        /// Win32 IsWindowVisible is true only when the window and all of its parents have the
        /// visible style, which is why VerifyVisibile relies on it.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool IsWindowVisible(IntPtr hWnd);

        
        #region IMgdBaseDialog
        /// <summary>
        /// The platform gets the HwndSource window, which was created in the constructor and is the
        /// native child that contains the WPF content.
        /// </summary>
        public IntPtr GetHandle()
        {
            return HwndSource.Handle;
        }

        public bool OnEvent(int eventType, object param1, object param2)
        {
            // Returns false for every event type, so no event is reported as handled here.
            return false;
        }

        #endregion

        #region IDisposable
        public void Dispose()
        {
        }
        #endregion
    }
}
