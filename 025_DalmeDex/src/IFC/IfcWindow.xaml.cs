/*
 * Hosts the IFC model tree panel in one of two modes: a modal child window that the parameterless
 * constructor prepares and Initialize embeds in a host handle through an HwndSource, or a docked
 * panel inside a WinForms wrapper. Platform events keep the tree in step with the drawing. They
 * cover document activate, deactivate, close and save, command start and end, completed changes,
 * preselection and selection. They read and write the active DocRep, which lives in the shared
 * panels data. When the panel's tab is hidden, work is postponed through the DocRep's
 * IsNeedToUpdateTreeView and IsNeedToUpdateTreeViewSelection flags. Command start and end work as
 * a pair. CommandEnded raises m_isCommand, which ChangesCompleted reads and then clears in its
 * finally block.
 */
using Pelvira;
using Pelvira.AplicationServices;
using Pelvira.BimAccess;
using Pelvira.BimControls;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using Pelvira.Runtime;
using DalmeDex.IFC.ISD;
using DalmeDex.IFC.TreeViewClasses;
using Newtonsoft.Json;

namespace DalmeDex.IFC
{
    /// <summary>
    /// Interaction logic for IfcWindow.xaml
    /// </summary>
    public partial class IfcWindow : UserControl, IWpfNetBimTreeView, IDisposable
    {
        /// <summary>
        /// Window source used for the message hook. In modal mode Initialize creates it; otherwise
        /// Loaded takes it from the visual's presentation source. Unloaded sets it back to null.
        /// </summary>
        private HwndSource m_hwndSource;
        /// <summary>
        /// True only for the parameterless constructor. Several buttons do nothing in this mode,
        /// and Initialize, Reload and GetCheckedIfcItems work only in it.
        /// </summary>
        private bool m_isModal;
        private System.Windows.Forms.UserControl m_panelWrapper;
        /// <summary>
        /// Set by CommandEnded when a command finishes with the tab visible or the tree empty. The
        /// next ChangesCompleted reads it and always resets it to false.
        /// </summary>
        private bool m_isCommand;
        private bool m_isSelectionChangedByPanel;
        private bool m_isSelectionChangedByPlatform;
        private TviRep m_newTviRep;
        private TviRep m_oldTviRep;
        private TviRep m_newTviRepStoredForTimer;
        private TviRep m_oldTviRepStoredForTimer;
        private System.Windows.Forms.Timer m_preselect_timer;
        private bool m_isMouseMoveInTvi;
        private bool m_isDeletionEnabled;
        private bool m_isUpdateModelEnabled;

        /// <summary>
        /// Command names are compared with the lowercased name from the event args, so these
        /// constants must be lowercase to ever match.
        /// </summary>
        private const string COMMAND_PPR = "mcppr";
        private const string COMMAND_SET_IFC_PROPERTY_VALUE = "setifcpropertyvalue";
        private const string COMMAND_GRIP_POPUP = "grip_popup";
        private const string COMMAND_ROTATE = "rotate";
        private const string COMMAND_GRIP_STRETCH = "grip_stretch";
        /// <summary>
        /// Set when the preview command starts while the tab is visible.
        /// </summary>
        private bool m_isSelectionChangedActionsRunnedByPprCommand;

        public TviRepFolder m_importTargetTviRepFolder;
        public TviRepFolder m_editingTviRepFolder;

        /// <summary>
        /// Paths of IFC models being updated, shared through a public field.
        /// </summary>
        public HashSet<string> m_updatingIfcModelsPaths;

        private IfcStructureClasses.IfcNodeRep m_propertyGridCurrentIfcNodeRep;
        public McDynamicProperty m_property;
        public Type m_propType;
        public object m_propValue;

        /// <summary>
        /// Guards GlobalEvents_SelectionChanged so that only one dispatched selection pass is
        /// pending at a time.
        /// </summary>
        private bool m_changeSelectionStarted;

        /// <summary>
        /// The deactivate and activate flags are raised by their document events. If both are set
        /// when a dispatched selection pass runs, that pass marks m_isDocumentChangedFlag, and then
        /// it clears both flags.
        /// </summary>
        private bool m_deactivateDocumentFlag;
        private bool m_activateDocumentFlag;
        private bool m_isDocumentChangedFlag;

        /// <summary>
        /// Background thread that checks model files for changes. Closing a document interrupts it.
        /// </summary>
        private Thread m_modelFilesChangeCheckThread;

        private ScrollViewer m_scrollViewer;
        /// <summary>
        /// The scroll viewer is found in the tree template by name when the control loads, and
        /// ScrollViewer_ScrollChanged is attached to it.
        /// </summary>
        private bool m_isBlockScrollChanged;
        private bool m_isScrollViewerStateApplyingInModal;
        private int m_scrollViewerStateApplyingInModalTryCounter;

        public bool IsModal => m_isModal;

        /// <summary>
        /// Stored in Initializer.IfcSharedPanelsData rather than in this instance, so any other
        /// code using that shared object sees and changes the same active document.
        /// </summary>
        public DocRep ActiveDocRep
        {
            get => Initializer.IfcSharedPanelsData.ActiveDocRep;
            set => Initializer.IfcSharedPanelsData.ActiveDocRep = value;
        }
        public DocRep PreviousDocRep => Initializer.IfcSharedPanelsData.PreviousDocRep;

        private readonly int WM_GETDLGCODE = 0x0087;
        private readonly int WM_PAINT = 0x000F;

        /// <summary>
        /// One-shot skip switch. GetCheckedIfcItems clears it after it returns a non-empty set, so
        /// the next CheckIfcItems call changes nothing and only turns it back on.
        /// </summary>
        private bool m_isNeedIfcItemsCheck = true;
        public HashSet<long> m_checkedIfcObjectHandles = new HashSet<long>();

        private bool m_isGroupingTypeChangedByUser = true;

        /// <summary>
        /// Previous and current preselected drawing objects. Each preselect event moves the current
        /// id into the old one before storing the new id.
        /// </summary>
        private McObjectId m_oldPreselectObjectId = new McObjectId(new Guid());
        private McObjectId m_newPreselectObjectId = new McObjectId(new Guid());

        /// <summary>
        /// Keys of selected IFC project entities.
        /// </summary>
        private HashSet<int> m_selectedIfcProjectEntityKeys =
            new HashSet<int>();

        /// <summary>
        /// Last mouse position over a tree item. It starts at (-1, -1), which is outside any real
        /// position.
        /// </summary>
        private Point m_oldPointTvi = new Point(-1, -1);

        /// <summary>
        /// Built from the shared command name, then compared with the lowercased name in the
        /// command start and end handlers.
        /// </summary>
        private string COMMAND_IMPORT_IFC_PLANS = "mc" + CommandNames.ImportIfcPlans;

        /// <summary>
        /// Snapshot of the imported IFC paths taken at command start. CommandEnded compares the
        /// current list against it to find the files the command added.
        /// </summary>
        private HashSet<string> m_importedIfcFilePathsForImportIfcPlansCommand = new HashSet<string>();

        public List<string> m_importedByDropIfcFolderPaths = new List<string>();
        public List<string> m_importedByDropIfcFilePaths = new List<string>();

        // changeState
        public Dictionary<string, HashSet<Guid>> m_changeStateNodeGuidsDict = new Dictionary<string, HashSet<Guid>>();
        public bool m_changeStateNodeVisibility = true;

        private object m_locker = new object();

        #region Construction

        /// <summary>
        /// Modal variant. It has no panel wrapper, so Utils.GetTabVisibility receives a null
        /// wrapper in the event handlers.
        /// </summary>
        public IfcWindow()
        {
            InitializeComponent();
            // Must be set before SetIfcWindowInteraction runs, since that setup may depend on the
            // mode.
            m_isModal = true;
            SetIfcWindowInteraction();

            // #100935
            // изменяем вид рамки в неактивном состоянии после первого рефакторинга инфраструктуры панели
            // в активном состоянии изменяется фон заголовка, значит здесь на это не будем обращать внимание
            borderTreeViewAndImportButton.BorderBrush = (Brush)(ThemeProvider.Theme.SystemActiveBorderBrush);
            // Draws only the left and top edges of the inactive border.
            borderTreeViewAndImportButton.BorderThickness = new Thickness(1, 1, 0, 0);
            borderTreeViewAndImportButton.Margin = new Thickness(0);

            // In modal mode the toolbar is cut down to the grouping combo box and its button.
            // Every other toolbar item is collapsed.
            foreach (FrameworkElement item in toolBar.Items)
            {
                if (item == comboBoxGrouping || item == buttonGrouping)
                {
                    item.Visibility = Visibility.Visible;
                }
                else
                {
                    item.Visibility = Visibility.Collapsed;
                }
            }
        }
/// <summary>
/// Конструктор - диалоговое окно
/// </summary>
/// <param name="panelWrapper">диалоговое окно</param>
        public IfcWindow(System.Windows.Forms.UserControl panelWrapper)
        {
            // Panel variant. m_isModal stays false, and the wrapper is used later to find out
            // whether the panel's tab is visible.
            InitializeComponent();
            m_panelWrapper = panelWrapper;
            SetIfcWindowInteraction();
        }

        #endregion

        /// <summary>
        /// Инициализация панелей IFC ANP IMP
        /// </summary>
        public bool Initialize(System.Windows.Forms.IWin32Window owner, int x, int y, int width, int height)
        {
            bool result = false;
            try
            {
                // Does nothing outside modal mode and returns false. In modal mode it creates a
                // child window at the given position and size under the owner handle, and sets
                // this control as its root visual.
                if (IsModal)
                {
                    var param =
                        new HwndSourceParameters
                        {
                            ParentWindow = owner.Handle,
                            PositionX = x,
                            PositionY = y,
                            Width = width,
                            Height = height,
                            WindowStyle = 1342177280 // WS_CHILD (0x40000000) | WS_VISIBLE (0x10000000)
                        };

                    // A failure here or in the owner handle lands in the catch block, and the
                    // method returns false.
                    m_hwndSource = new HwndSource(param);
                    m_hwndSource.RootVisual = this;
                    result = true;
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            return result;
        }
        /// <summary>
        /// Returns IntPtr.Zero before Initialize has run and again after Unloaded has cleared the
        /// source.
        /// </summary>
        public IntPtr GetHandle()
        {
            if (m_hwndSource != null)
                return m_hwndSource.Handle;

            return IntPtr.Zero;
        }
        /// <summary>
        /// In modal mode it re-runs the activation steps for the platform's active document. It
        /// returns false when there is no active document or the window is not modal.
        /// </summary>
        public bool Reload()
        {
            bool result = false;

            if (IsModal)
            {
                var doc = McDocumentsManager.GetActiveDoc();

                if (doc != null)
                {
                    RunActivateDocumentActions(doc.ID);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Syncs the tree's checkboxes with the handles the host passes in. It returns false only
        /// when there is no active document or tree, or when unchecking fails.
        /// </summary>
        public bool CheckIfcItems(ICollection<long> handles)
        {
            if (ActiveDocRep == null || treeView == null) { return false; }

            if (m_isNeedIfcItemsCheck)
            {
                // The selection is cleared on every call that is not skipped, even when the check
                // state ends up unchanged.
                treeView.ResetSelection();

                if (handles.Any())
                {
                    // All items are unchecked first, so that afterwards exactly the passed handles
                    // are checked. With handles {5, 9}, for example, every item is cleared and
                    // then only 5 and 9 are checked.
                    if (UncheckTreeViewItems())
                    {
                        ChangeCheckBoxStateByNodeHandle(handles, true);
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // With an empty collection, it returns early if nothing is recorded as
                    // checked. Otherwise it unchecks everything.
                    if (!m_checkedIfcObjectHandles.Any()) { return true; }
                    if (!UncheckTreeViewItems()) { return false; }
                }
            }
            else
            {
                // This call is the one skipped after GetCheckedIfcItems. Re-enabling the check
                // here means only a single call is ignored.
                m_isNeedIfcItemsCheck = true;
            }

            return true;
        }
        /// <summary>
        /// Collects the handles of visible IFC nodes across all files of the active document. Only
        /// handles greater than zero count. The result is null outside modal mode, with no active
        /// document, or after an exception.
        /// </summary>
        public ICollection<long> GetCheckedIfcItems()
        {
            HashSet<long> handles = null;

            if (IsModal && ActiveDocRep != null)
            {
                try
                {
                    handles = new HashSet<long>();
                    foreach (var ifcFileRep in ActiveDocRep.IfcFileReps.Values)
                    {
                        foreach (var ifcNodeRep in ifcFileRep.IfcNodeReps)
                        {
                            if (ifcNodeRep.Visibility && ifcNodeRep.Node.Handle > 0)
                            {
                                handles.Add(ifcNodeRep.Node.Handle);
                            }
                        }
                    }

                    // A non-empty result arms the one-shot skip in CheckIfcItems. That way the
                    // check request that follows, which carries these same handles, does not redo
                    // the work.
                    if (handles.Any())
                    {
                        m_isNeedIfcItemsCheck = false;
                    }
                }
                catch (Exception ex)
                {
                    handles = null;
                    McContext.DebugOutputMessage(ex);
                }
            }

            return handles;
        }
        public void SetCallBack(McNetBimTreeViewCallBack pCallBack)
        {
        }
        /// <summary>
        /// Replaces ActiveDocRep with the instance registered in Initializer.DocReps under the same
        /// id. A null id or an unknown id leaves it unchanged.
        /// </summary>
        public void Dispose()
        {
            if (ActiveDocRep != null)
            {
                McObjectId id = this.ActiveDocRep.Id;
                if (!id.IsNull && Initializer.DocReps.ContainsKey(id))
                {
                    this.ActiveDocRep = Initializer.DocReps[id];
                }
            }
        }

        #region EventHandlers

        private void IfcWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Outside modal mode the window source only exists once the control is part of a
            // visual tree, so it is looked up here rather than in the constructor.
            if (IsModal == false && m_hwndSource == null)
            {
                m_hwndSource = PresentationSource.FromVisual(sender as Visual) as HwndSource;
            }

            if (m_hwndSource != null)
            {
                m_hwndSource.AddHook(ChildHwndSourceHook);
            }

            if (treeView != null)
            {
                // The name must match the ScrollViewer name in the tree's control template. If it
                // does not, m_scrollViewer stays null and scroll tracking is not attached.
                object namedScrollViewer = treeView.Template.FindName("_tv_scrollviewer_", treeView);
                if (namedScrollViewer is ScrollViewer)
                {
                    m_scrollViewer = (ScrollViewer)namedScrollViewer;
                }

                if (m_scrollViewer != null)
                {
                    m_scrollViewer.ScrollChanged += ScrollViewer_ScrollChanged;
                }
            }

            // Dispatcher.Invoke on the UI thread with a priority lower than Send queues the empty
            // action and waits. So the call returns only after the work queued ahead of it at
            // Normal or higher priority has run.
            Dispatcher.Invoke(() => { }, DispatcherPriority.Normal);
        }
        /// <summary>
        /// Detaching the hook here matches the AddHook in Loaded, so reloading the control does not
        /// attach a second hook.
        /// </summary>
        private void IfcWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (m_hwndSource != null)
            {
                m_hwndSource.RemoveHook(ChildHwndSourceHook);
            }

            m_hwndSource = null;
        }

        // hook для перехвата навигационных клавиш
        private IntPtr ChildHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // While keyboard focus is inside this control, the message is marked handled and a
            // non-zero dialog code is returned. The host dialog then passes navigation keys to the
            // control instead of using them itself.
            if (msg == WM_GETDLGCODE)
            {
                if (IsKeyboardFocusWithin)
                {
                    handled = true;
                    return new IntPtr(0x008D);
                }
            }
            else if (msg == WM_PAINT)
            {
                // Every paint message re-runs the tab activation steps, so their cost is paid on
                // each repaint.
                RunActivateTabActions();
            }

            return IntPtr.Zero;
        }

        // Активация документа
        private void GlobalEvents_ActivateDocument(object sender, Pelvira.AplicationServices.DocumentEventArgs e)
        {
            try
            {
                // This flag pairs with the deactivate flag and is read by the next dispatched
                // selection pass.
                m_activateDocumentFlag = true;

                this.RunActivateDocumentActions(e.Document.ID);
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        // Деактивация документа
        private void GlobalEvents_DeactivateDocument(object sender, Pelvira.AplicationServices.DocumentEventArgs e)
        {
            try
            {
                // Clearing the shared active document and detaching the tree source prevents
                // anything from touching the old document's items until another document is
                // activated.
                ActiveDocRep = null;

                if (this.treeView != null)
                {
                    this.treeView.ItemsSource = null;
                    this.treeView.IsEnabled = false;
                }

                // Switches the properties panel to its empty content, in the same shared data
                // object.
                Initializer.IfcSharedPanelsData.IfcPropertiesPanelCTD = Initializer.IfcSharedPanelsData.IfcPropertiesPanelEmptyCTD;
                ResetIfcPanelControls();

                m_deactivateDocumentFlag = true;
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        // документ закрыт
        private void GlobalEvents_CloseDocument(object sender, Pelvira.AplicationServices.DocumentEventArgs e)
        {
            try
            {
                McObjectId docId = e.Document.ID;

                #region Завершение работы при закрытии документа

                // Documents never registered in Initializer.DocReps are ignored. Registered ones
                // are removed from both the regular and the modal dictionaries.
                if (!Initializer.DocReps.ContainsKey(docId))
                {
                    return;
                }

                Initializer.DocReps.Remove(docId);
                Initializer.DocRepsModal.Remove(docId);

                InterruptExistingModelFilesChangeCheckThread();

                ResetPropertyGrid();
                if (treeView != null)
                {
                    treeView.ItemsSource = null;
                }
                // The active document is cleared only if it is the one being closed. Closing a
                // background document keeps the current one.
                if (ActiveDocRep != null && ActiveDocRep.Id == docId)
                {
                    ActiveDocRep = null;
                }

                ResetIfcPanelControls();

                #endregion
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        // сохранение документа
        private void GlobalEvents_SaveDocument(object sender, Pelvira.AplicationServices.DocumentEventArgs e)
        {
            try
            {
                // Before saving, the virtual folder layout and the IFC plan model paths are
                // written into the active document so they are stored with it.
                WriteVirtualCatalogPathsMappingToActiveDocument();
                WriteIfcPlansModelsPathsToActiveDocument();
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        // Начало команды
        private void GlobalEvents_CommandStart(object sender, Pelvira.AplicationServices.StringEventArgs e)
        {
            try
            {
                if (e == null || string.IsNullOrWhiteSpace(e.Value))
                {
                    return;
                }

                // Lowercased, so it can be compared with the lowercase command constants.
                string commandName = e.Value.ToLower();

                // Выполняется команда "McImportIfcPlans"
                if (commandName == COMMAND_IMPORT_IFC_PLANS)
                {
                    if (ActiveDocRep != null)
                    {
                        // For the import command, the import folder is brought up to date and the
                        // list of already imported IFC paths is snapshotted. CommandEnded then
                        // diffs against this snapshot.
                        ActualizeActiveDocRepImportFolder();

                        m_importedIfcFilePathsForImportIfcPlansCommand.Clear();

                        McBimAccess access = McDynamicBimAccess.GetAccess();

                        if (access != null)
                        {
                            var importedFilePaths = access.GetImportedIfcPaths(ActiveDocRep.Id);

                            if (importedFilePaths != null)
                            {
                                foreach (var filePath in importedFilePaths)
                                {
                                    m_importedIfcFilePathsForImportIfcPlansCommand.Add(filePath);
                                }
                            }
                        }
                    }
                }

                // Выполняется команда
                // "McPprCommand" (предварительный просмотр)
            else if (commandName == COMMAND_PPR &&
                    Utils.GetTabVisibility((System.Windows.Forms.UserControl)m_panelWrapper))
                {
                    // Recorded only when the panel's tab is visible.
                    m_isSelectionChangedActionsRunnedByPprCommand = true;
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        // Конец команды
        private void GlobalEvents_CommandEnded(object sender, Pelvira.AplicationServices.StringEventArgs e)
        {
            try
            {
                // Ends early when there is no active document or tree. In that case m_isCommand is
                // not set for the following ChangesCompleted.
                if (e == null || ActiveDocRep == null || treeView == null)
                {
                    return;
                }

                bool visibility = Utils.GetTabVisibility(m_panelWrapper);
                string commandName = e.Value.ToLower();

                #region Выполняется команда "McImportIfcPlans"

                if (commandName == COMMAND_IMPORT_IFC_PLANS)
                {
                    McBimAccess access = McDynamicBimAccess.GetAccess();

                    if (access != null)
                    {
                        var importedFilePaths = access.GetImportedIfcPaths(ActiveDocRep.Id);

                        // Imported files are detected only when the path count has grown. For
                        // example, a snapshot of {a, b} and a current list of {a, b, c} adds just
                        // c to IfcPlansPaths.
                        if (importedFilePaths != null && m_importedIfcFilePathsForImportIfcPlansCommand.Count < importedFilePaths.Count)
                        {
                            var newFilePaths = importedFilePaths.Except(m_importedIfcFilePathsForImportIfcPlansCommand).ToList();
                            foreach (var filePath in newFilePaths)
                            {
                                ActiveDocRep.IfcPlansPaths.Add(filePath);
                            }

                            // If the tab is hidden, the tree is marked for a later rebuild instead
                            // of being refreshed now.
                            if (visibility == true)
                            {
                                UpdateActiveDocTreeView();
                            }
                            else
                            {
                                ActiveDocRep.IsNeedToUpdateTreeView = true;
                            }
                        }
                    }

                    m_importedIfcFilePathsForImportIfcPlansCommand.Clear();
                    // The snapshot and the import target folder are cleared whether or not any
                    // files were added, so the next import starts fresh.
                    m_importTargetTviRepFolder = null;
                }
                else if (commandName == COMMAND_SET_IFC_PROPERTY_VALUE || 
                         commandName == COMMAND_GRIP_POPUP || 
                         commandName == COMMAND_ROTATE || 
                         commandName == COMMAND_GRIP_STRETCH)
                {
                    // These commands can change the properties or geometry of selected objects, so
                    // each selected project node reloads its properties.
                    foreach (var ifcProjectNodeRep in ActiveDocRep.SelectedMcObjectIds.Values)
                    {
                        UpdateIfcProjectNodeRepProperties(ifcProjectNodeRep);
                    }
                }

                #endregion

                #region Если в дереве и выделенный объект есть TreeViewItem

                if (treeView.Items.Count != 0)
                {
                    // If the tab is hidden, the selection sync is postponed. Otherwise m_isCommand
                    // tells ChangesCompleted that the changes came from a finished command.
                    if (!visibility)
                    {
                        // #61655
                        ActiveDocRep.IsNeedToUpdateTreeViewSelection = true;
                    }
                    else
                    {
                        m_isCommand = true;
                    }
                }
                else
                {
                    m_isCommand = true;
                }

                #endregion
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        // Реакция на изменения в модели
        private void GlobalEvents_ChangesCompleted(object sender, Pelvira.AplicationServices.ChangesEventsArgs e)
        {
            try
            {
                McBimAccess access = McDynamicBimAccess.GetAccess();

                if (access == null)
                {
                    return;
                }

                // идентификация изменений
                bool visibility = Utils.GetTabVisibility(m_panelWrapper);

                if (ActiveDocRep != null && treeView != null)
                {
                    // проверяем удаление и восстановление объектов IFC

                    var erasedHandles = access.GetCommandErasedObjects();          // Удаленные объекты
                    var restoredHandles = access.GetCommandRestoredObjects();      // Восстановленные объекты

                    // Erased and restored handles are kept in the document's sets whether or not
                    // the tab is visible. Only the grouping counters are updated, and only when
                    // the panel is showing.
                    foreach (var handle in erasedHandles)
                    {
                        ActiveDocRep.ErasedObjectHandles.Add(handle);

                        if (ActiveDocRep.HandlesWithIfcNodeReps.ContainsKey(handle))
                        {
                            var ifcNodeRep = ActiveDocRep.HandlesWithIfcNodeReps[handle];

                            if (ifcNodeRep != null)
                            {
                                ifcNodeRep.Erased = true;

                                if (visibility)
                                {
                                    if (ifcNodeRep.TviRep != null) 
                                    { 
                                        // The last argument is false for an erase and true for a
                                        // restore, so the grouping item's visible count goes down
                                        // or up by one object.
                                        UpdateGroupingTreeItemVisibleItemsCount(ifcNodeRep.TviRep, false);
                                    }
                                }
                            }
                        }
                    }

                    foreach (var handle in restoredHandles)
                    {
                        // Removing a handle that is not in the set does nothing, so restores of
                        // objects the panel never saw as erased are harmless.
                        ActiveDocRep.ErasedObjectHandles.Remove(handle);

                        // Tree item refresh
                        if (ActiveDocRep.HandlesWithIfcNodeReps.ContainsKey(handle))
                        {
                            var ifcNodeRep = ActiveDocRep.HandlesWithIfcNodeReps[handle];

                            if (ifcNodeRep != null)
                            {
                                ifcNodeRep.Erased = false;

                                if (visibility)
                                {
                                    if (ifcNodeRep.TviRep != null) 
                                    { 
                                        UpdateGroupingTreeItemVisibleItemsCount(ifcNodeRep.TviRep, true);
                                    }
                                }
                            }
                        }
                    }

                    var hiddenHandles = access.GetCommandHiddenObjects();      // Отсоединенные объекты    
                    var shownHandles = access.GetCommandShownObjects();        // Присоединенные объекты

                    // Hide and show events change the checkboxes only when the panel is visible
                    // and the change did not come from a finished command. After a command, the
                    // selection is reapplied below instead.
                    foreach (var handle in hiddenHandles)
                    {
                        ActiveDocRep.HiddenObjectHandles.Add(handle);

                        if (visibility && m_isCommand == false && ActiveDocRep.HandlesWithIfcNodeReps.ContainsKey(handle))
                        {
                            var ifcNodeRep = ActiveDocRep.HandlesWithIfcNodeReps[handle];

                            // No null check is made on the mapped node, unlike in the erase and
                            // restore loops.
                            if (ifcNodeRep.TviRep != null)
                            {
                                ChangeCheckBoxStateByTviRep(ifcNodeRep.TviRep, false);
                            }
                        }
                    }

                    foreach (var handle in shownHandles)
                    {
                        ActiveDocRep.HiddenObjectHandles.Remove(handle);

                        if (visibility && m_isCommand == false && ActiveDocRep.HandlesWithIfcNodeReps.ContainsKey(handle))
                        {
                            var ifcNodeRep = ActiveDocRep.HandlesWithIfcNodeReps[handle];

                            if (ifcNodeRep.TviRep != null)
                            {
                                ChangeCheckBoxStateByTviRep(ifcNodeRep.TviRep, true);
                            }
                        }
                    }

                    // After a command, the drawing selection is rebuilt from the tree selection.
                    // Only visible nodes with positive handles are included, so hidden or unmapped
                    // items drop out.
                    if (visibility && m_isCommand == true && ActiveDocRep.SelectedTviRepsWithIndices.Any())
                    {
                        var handles = new HashSet<long>();

                        foreach (var tviReP in ActiveDocRep.SelectedTviRepsWithIndices.Values)
                        {
                            if (tviReP is TviRepCommon && ((TviRepCommon)tviReP).IfcNodeRep != null)
                            {
                                var ifcNodeRep = ((TviRepCommon)tviReP).IfcNodeRep;
                                long handle = ifcNodeRep.Node.Handle;

                                if (handle > 0 && ifcNodeRep.Visibility)
                                {
                                    handles.Add(handle);
                                }
                            }
                        }

                        if (handles.Count != 0)
                        {
                            SelectObjectsByMcBimAccess(handles);
                        }
                    }

                    if (visibility && m_isCommand == false)
                    {
                        var changedNodeIds = access.GetCommandChangedNodes();

                        // Properties are refreshed only when exactly one tree item is selected and
                        // its node is among the nodes the command changed.
                        if (changedNodeIds.Count != 0 && ActiveDocRep.SelectedTviRepsWithIndices.Count == 1)
                        {
                            var firstTviRep = ActiveDocRep.SelectedTviRepsWithIndices.Values.First();

                            if (firstTviRep != null && firstTviRep.IfcNodeRep != null)
                            {
                                var ifcNodeRep = firstTviRep.IfcNodeRep;

                                if (changedNodeIds.ToList().Exists(x => x.Equals(ifcNodeRep.Node.Id)))
                                {
                                    ShowSelectedIfcObjectProperties();
                                }
                            }
                        }
                    }

                    // If the tab is hidden, the tree selection is marked for syncing the next time
                    // the panel is shown.
                    if (!visibility)
                    {
                        ActiveDocRep.IsNeedToUpdateTreeViewSelection = true;
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
            finally
            {
                // Cleared in finally so that a failed pass cannot leave the command mode set for
                // later changes.
                m_isCommand = false;
            }
        }

        // Пользовательское событие
        private void GlobalEvents_CustomEvent(object sender, Pelvira.AplicationServices.CustomEventEventArgs e)
        {
            try
            {
                // При изменении темы Win10
                if (e.Event == Pelvira.AplicationServices.CustomEventEventArgs.CustomEventEnum.UserData &&
                    ThemeProvider.Theme != null)
                {
                    ThemeProvider.Theme.UpdateThemeColors();

                    if (treeView != null)
                    {
                        treeView.UpdateResources();
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        // Предварительный выбор объекта
        private void GlobalEvents_PreselectObject(object sender, Pelvira.AplicationServices.ObjectEventArgs e)
        {
            try
            {
                if (!Utils.GetTabVisibility(m_panelWrapper))
                {
                    return;
                }

                // The prelight highlight moves from the old object to the new one. The new item is
                // highlighted first, then the highlight is removed from the previous one.
                m_oldPreselectObjectId = m_newPreselectObjectId;

                m_newPreselectObjectId = e.ObjectId;

                // Insert "prelight" style to new item
                SetTviRepPreselectValue(m_newPreselectObjectId.Handle, true);

                // Remove "prelight" style from old item
                SetTviRepPreselectValue(m_oldPreselectObjectId.Handle, false);
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        // Изменение выделения на чертеже
        private void GlobalEvents_SelectionChanged(object sender, Pelvira.AplicationServices.SelChangedEventArgs e)
        {
            try
            {
                // если не открыта вкладка Модель (AD)
                if (!Utils.GetTabVisibility(m_panelWrapper))
                {
                    if (ActiveDocRep != null)
                    {
                        ActiveDocRep.IsNeedToUpdateTreeViewSelection = true;
                    }

                    if (Initializer.IfcPropertiesPanelInstance == null || !Utils.GetTabVisibility(Initializer.IfcPropertiesPanelInstance.PanelWrapper))
                    {
                        return;
                    }
                }

                // Защита повторного запуска обработки

                if (m_changeSelectionStarted == false)
                {
                    m_changeSelectionStarted = true;

                    // Send priority runs the pass before any other queued dispatcher work. The
                    // guard and document flags are reset only after RunSelectionChangedActions
                    // returns.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (this.m_deactivateDocumentFlag == true && this.m_activateDocumentFlag == true)
                        {
                            this.m_isDocumentChangedFlag = true;
                        }

                        RunSelectionChangedActions(e);

                        m_changeSelectionStarted = false;
                        m_deactivateDocumentFlag = false;
                        m_activateDocumentFlag = false;
                    }), DispatcherPriority.Send);
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        #endregion

        #region Buttons EventHandlers

        private void ButtonImportIfc_Click(object sender, RoutedEventArgs e)
        {
            if (IsModal)
            {
                return;
            }

            if (ActiveDocRep == null || treeView == null)
            {
                return;
            }

            // The import itself is done by a platform command called by name. It does nothing in
            // modal mode or without an active document and tree.
            McContext.ExecuteCommand("IfcView3D");
        }
        private void ButtonCreateFolder_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveDocRep == null || treeView == null)
            {
                return;
            }

            TviRepFolder parentTviRepFolder = null;
            ObservableCollection<TviRep> selectedTviReps = null;

            // The target is chosen from the selection. One selected folder gets the new folder
            // inside it, and an empty selection places it at the root. Any other selection leaves
            // selectedTviReps null, so nothing is created.
            if (ActiveDocRep.SelectedTviRepsWithIndices.Count == 1 &&
                ActiveDocRep.SelectedTviRepsWithIndices.Values.First() is TviRepFolder)
            {
                // если выделен ровно 1 TviRepFolder в дереве, создадим в нем новую папку

                parentTviRepFolder = (TviRepFolder)ActiveDocRep.SelectedTviRepsWithIndices.Values.First();
                selectedTviReps = parentTviRepFolder.TviReps;
            }
            else if (!ActiveDocRep.SelectedTviRepsWithIndices.Any())
            {
                // если в дереве ничего не выделено, создадим в корне

                selectedTviReps = ActiveDocRep.TviReps;
            }

            if (selectedTviReps != null)
            {
                int i = 0;
                string folderName = DalmeDex.Properties.Resources.IDS_NEW_FOLDER;
                // Numbers are added until the name is unique among siblings. With base name B, if
                // B and "B 1" already exist, the loop ends with "B 2".
                while (!IsFolderNameUnique(folderName, selectedTviReps))
                {
                    i++;
                    folderName = String.Format("{0} {1}", DalmeDex.Properties.Resources.IDS_NEW_FOLDER, i);
                }

                TviRepFolder tviRepFolder = CreateFolderTreeItem(folderName, -1);
                // The position comes from GetFolderInsertIndex rather than being appended at the
                // end.
                selectedTviReps.Insert(GetFolderInsertIndex(selectedTviReps), tviRepFolder);

                // The stored folder mapping is updated from the tree before the view is refreshed,
                // so the new empty folder is saved too.
                UpdateVirtualCatalogPathsByTreeView();
                treeView.RefreshAllItems();

                if (parentTviRepFolder != null && parentTviRepFolder.IsExpanded == false)
                {
                    // Expand the folder in which the new folder is being created
                    parentTviRepFolder.IsExpanded = true;
                }

                SelectInTreeByTviRep(tviRepFolder);

                #region Создание с переходом в режим редактирования имени

                // Editing the name is deferred to Render priority, so the new item's container
                // exists before edit mode starts.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    BeginFolderEdit(tviRepFolder);
                }), DispatcherPriority.Render);

                #endregion
            }
        }
        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (IsModal)
            {
                return;
            }

            // Raised before the delete command runs, so it is already set while the command's
            // effects are processed.
            m_isSelectionChangedByPanel = true;
            McContext.ExecuteCommand("DeleteIfcEntity");
        }
        private void ButtonShowOnDrawing_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveDocRep == null)
            {
                return;
            }

            // Works only with exactly one selected tree item whose node is not erased and has a
            // node object. The drawing is then shown at that node's handle.
            if (ActiveDocRep.SelectedTviRepsWithIndices.Count == 1)
            {
                TviRep tviRep = ActiveDocRep.SelectedTviRepsWithIndices.Values.First();

                if (tviRep != null && tviRep.IfcNodeRep != null)
                {
                    IfcStructureClasses.IfcNodeRep ifcNodeRep = tviRep.IfcNodeRep;

                    if (ifcNodeRep != null && ifcNodeRep.Erased == false)
                    {
                        if (ifcNodeRep.Node != null)
                        {
                            ShowOnDrawing(ifcNodeRep.Node.Handle);
                        }
                    }
                }
            }
        }

        private void ButtonShowHideInModel_Click(object sender, RoutedEventArgs e)
        {
            ShowHideInModel();
        }

        private void ButtonShowHideOnlyThis_Click(object sender, RoutedEventArgs e)
        {
            if (IsModal)
            {
                return;
            }

            // As with delete, the flag is raised before the command runs. The command then applies
            // the show-only-this visibility change.
            m_isSelectionChangedByPanel = true;
            McContext.ExecuteCommand("SetNodesVisibilityShowHideOnlyThis");
        }

        private void ButtonIfcImportSettings_Click(object sender, RoutedEventArgs e)
        {
            Window newImportSettingsDialog = new ImportSettingsDialog();

            // The dialog's position is computed from the mouse twice, once for each coordinate. It
            // is then shown modally, which blocks until it is closed.
            newImportSettingsDialog.Left = this.PointToScreen(Mouse.GetPosition(null)).X;
            newImportSettingsDialog.Top = this.PointToScreen(Mouse.GetPosition(null)).Y;

            newImportSettingsDialog.ShowDialog();
        }
        #endregion
    }
}
