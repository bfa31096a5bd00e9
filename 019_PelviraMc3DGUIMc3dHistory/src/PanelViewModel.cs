/*
 * Drives a panel that shows one 3D history tree per drawing sheet and keeps those trees in step
 * with host events. Trees live in a dictionary keyed by sheet id: OnActivateDocument creates or
 * reuses one and makes it active, OnDeactivateDocument and OnCloseDocument drop it. Object changes
 * reported by the host are collected into three id sets and applied later on the dispatcher by
 * PerformChanges, in the order erase, append, change. Toolbar and filter commands are built lazily
 * on first access and act on the active tree or push their checked state into every tree.
 * History3dUpdateCommand is a host command that marks the current sheet's history objects as
 * modified and updates them in one batch.
 */
namespace Pelvira.Mc3D.GUI.Mc3dHistory
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Threading;
    using Pelvira.Wpf.ViewModels;
    using Pelvira.Wpf.ViewModels.Commands;
    using Pelvira.Wpf.Media;
    using Pelvira.ApplicationServices;
    using Pelvira.DatabaseServices;
    using Pelvira.DatabaseServices.StandardObjects;
    using Pelvira.Runtime;

    /// <summary>
    /// Panel view model. ActiveHistoryTree may be null, so each handler that uses it checks for
    /// null first. Every command property builds its command once and then returns that same
    /// instance.
    /// </summary>
    public class PanelViewModel : ViewModelBase
    {
        public const string NativeCommandPrefix = "$nativecmd:";
        /// <summary>
        /// These four command names are compared case-insensitively in OnCommandStart and
        /// OnCommandEnd. Starting a block or reference edit backs up the active tree, and closing
        /// one restores it.
        /// </summary>
        public const string BlockEditCommandName = "-3DBEDIT";
        public const string BlockCloseCommandName = "3DBCLOSE";
        public const string RefEditCommandName = "3DREFEDIT";
        public const string RefCloseCommandName = "3DREFCLOSE";

        /// <summary>
        /// Help topic id passed to CallHelpCommand.
        /// </summary>
        private const string HelpId = @"MCS_HELP_3DHISTORY_TREE";

        /// <summary>
        /// Null until a document is activated, and again after that document is deactivated.
        /// </summary>
        private TreeViewModel _activeHistoryTree = null;
        /// <summary>
        /// Key is a sheet id: a layout document's own id, otherwise the active sheet of the
        /// activated document. Entries are added only in OnActivateDocument and removed only in
        /// OnCloseDocument.
        /// </summary>
        private readonly Dictionary<McObjectId, TreeViewModel> _hitoryTrees = new Dictionary<McObjectId, TreeViewModel>();
        private bool _visible = false;
        /// <summary>
        /// Mirrors the host's command counter being above zero, so it stays true through nested
        /// commands.
        /// </summary>
        private bool _inCommand = false;
        private CallHelpCommand _callHelpCommand;
        private UICommand _collapsePartsCommand;
        private UICommand _expandPartsCommand;
        private UICommand _expandPartsWithErrorsCommand;
        private MenuCommand _filterCommand;
        private MenuCommand _showAssembliesCommand;
        private MenuCommand _showPartsCommand;
        private MenuCommand _showStandardProductsCommand;
        private MenuCommand _showSketchesFolderCommand;
        private MenuCommand _showWorkingGeometryFolderCommand;
        private MenuCommand _hideWorkObjectsCommand;
        private UICommand _rebuildModelCommand;
        private UICommand _findCommand;
        private UICommand _updateModelCommand;
        public const string History3dUpdateCommandName = "hist3dupdate";
        private UICommand _updateTreeCommand;
        /// <summary>
        /// Copied into every existing tree whenever it changes, and into each new tree when it is
        /// created.
        /// </summary>
        private bool _inDebugMode = false;
        private UICommand _toggleDebugModeCommand;

        /// <summary>
        /// Конструктор панели
        /// </summary>
        public PanelViewModel()
        {
            // The sets exist from construction, so OnChangesComplete can add to them at once.
            // HashSet drops an id reported twice before PerformChanges runs.
            AppendedObjectIds = new HashSet<McObjectId>();
            ChangedObjectIds = new HashSet<McObjectId>();
            ErasedObjectIds = new HashSet<McObjectId>();
        }

        /// <summary>
        /// Has no backing field: each get and set goes through the host parameter store. Outside
        /// the pro edition, or with no active sheet, the getter returns false and the setter does
        /// nothing.
        /// </summary>
        public static bool SketchesFolderIsVisible
        {
            get
            {
                bool res = false;
                if (InternalTools.IsProVersion)
                {
                    if (McDocumentsManager.GetActiveSheet() == null) { return false; }
                    res = McParamManager.GetBoolParam(22657);
                }
                return res;
            }
            set
            {
                if (InternalTools.IsProVersion)
                {
                    if (McDocumentsManager.GetActiveSheet() == null) { return; }
                    // A refused write only logs a warning. Nothing is cached, so the next read
                    // returns whatever the store holds.
                    bool setRes = McParamManager.SetParam(value, 22657);
                    if (!setRes)
                        McContext.DebugOutputMessage("Can not write parameter 22609", McContext.DebugMessageTypeEnum.Warning);
                }
            }
        }

        /// <summary>
        /// Works like SketchesFolderIsVisible but reads and writes a separate host parameter.
        /// </summary>
        public static bool WorkingGeometryFolderIsVisible
        {
            get
            {
                bool res = false;
                if (InternalTools.IsProVersion)
                {
                    if (McDocumentsManager.GetActiveSheet() == null) { return false; }
                    res = McParamManager.GetBoolParam(22658);
                }
                return res;
            }
            set
            {
                if (InternalTools.IsProVersion)
                {
                    if (McDocumentsManager.GetActiveSheet() == null) { return; }
                    bool setRes = McParamManager.SetParam(value, 22658);
                    if (!setRes)
                        McContext.DebugOutputMessage("Can not write parameter 22612", McContext.DebugMessageTypeEnum.Warning);
                }
            }
        }

        public TreeViewModel ActiveHistoryTree
        {
            get { return _activeHistoryTree; }
            set
            {
                // Notifies only when the reference actually changes. It then asks the shared
                // properties command to re-query whether it can run.
                if (this._activeHistoryTree != value)
                {
                    this._activeHistoryTree = value;
                    this.NotifyPropertyChanged("ActiveHistoryTree");
                    ShowPropertiesCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private Dictionary<McObjectId, TreeViewModel> HistoryTrees
        {
            get { return this._hitoryTrees; }
        }

        /// <summary>
        /// Видимость панели
        /// </summary>
        public bool IsVisible
        {
            get { return _visible; }
            set
            {
                // Only showing the panel triggers UpdateIfNeeded, so the active tree can catch up
                // on work it skipped while hidden. Hiding the panel only raises the notification.
                if (_visible != value)
                {
                    _visible = value;
                    NotifyPropertyChanged("IsVisible");
                    if (_visible)
                    {
                        ActiveHistoryTree?.UpdateIfNeeded();
                    }
                }
            }
        }

        /// <summary>
        /// Ids gathered by OnChangesComplete and not yet applied. PerformChanges empties each set
        /// once it has processed it.
        /// </summary>
        private HashSet<McObjectId> AppendedObjectIds { get; set; }

        private HashSet<McObjectId> ChangedObjectIds { get; set; }

        private HashSet<McObjectId> ErasedObjectIds { get; set; }

        public bool InCommand
        {
            get { return _inCommand; }
            set
            {
                // Rebuild, update and properties availability all depend on this flag. All three
                // are re-queried here, so toolbar buttons are disabled for as long as a host
                // command runs.
                if (_inCommand != value)
                {
                    _inCommand = value;
                    this.NotifyPropertyChanged("InCommand");
                    this.RebuildModelCommand.RaiseCanExecuteChanged();
                    this.UpdateModelCommand.RaiseCanExecuteChanged();
                    this.ShowPropertiesCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// The ?? pattern creates the command on first read and stores it, so bindings and handlers
        /// always see the same instance.
        /// </summary>
        public CallHelpCommand CallHelpCommand => this._callHelpCommand ?? (this._callHelpCommand = new CallHelpCommand(HelpId) { ImageLibrary = Images.ImageLib, LibraryImageId = ImageIndex.TB_Help });

        /// <summary>
        /// A command called to collapse all parts in the tree.
        /// </summary>
        public UICommand CollapsePartsCommand => this._collapsePartsCommand ?? (this._collapsePartsCommand = new UICommand(this.CollapseParts, null) { DisplayName = Resources.CollapsePartsCommandName, Description = Resources.CollapsePartsCommandName, ImageLibrary = Images.ImageLib, LibraryImageId = ImageIndex.TB_CollapseParts });

        private void CollapseParts(DelegateCommand command, object parameter)
        {
            // Does nothing when no sheet is active. The expand commands below work the same way.
            if (ActiveHistoryTree != null)
            { ActiveHistoryTree.CollapseParts(); }
        }

        /// <summary>
        /// A command called to expand all parts in the tree.
        /// </summary>
        public UICommand ExpandPartsCommand => this._expandPartsCommand ?? (this._expandPartsCommand = new UICommand(this.ExpandParts, null) { DisplayName = Resources.ExpandPartsCommandName, Description = Resources.ExpandPartsCommandName, ImageLibrary = Images.ImageLib, LibraryImageId = ImageIndex.TB_ExpandParts });

        private void ExpandParts(DelegateCommand command, object parameter)
        {
            if (ActiveHistoryTree != null)
            { ActiveHistoryTree.ExpandParts(); }
        }

        /// <summary>
        /// A command called to expand all parts with errors in the tree.
        /// </summary>
        public UICommand ExpandPartsWithErrorsCommand => this._expandPartsWithErrorsCommand ?? (this._expandPartsWithErrorsCommand = new UICommand(this.ExpandPartsWithErrors, null) { DisplayName = Resources.ExpandPartsWithErrorsCommandName, Description = Resources.ExpandPartsWithErrorsCommandName, ImageLibrary = Images.ImageLib, LibraryImageId = ImageIndex.TB_ExpandPartsWithErrors });

        /// <summary>
        /// A callback method called to expand all parts with errors in the tree.
        /// </summary>
        private void ExpandPartsWithErrors(DelegateCommand command, object parameter)
        {
            if (ActiveHistoryTree != null)
            { ActiveHistoryTree.ExpandPartsWithErrorsOnly(); }
        }

        public MenuCommand FilterCommand
        {
            get
            {
                // Built once, so the edition check runs only on first access. In the pro edition
                // the menu gets five show toggles followed by the hide-work-objects toggle. Other
                // editions get only the hide toggle.
                if (this._filterCommand == null)
                {
                    this._filterCommand = new MenuCommand
                    {
                        DisplayName = Resources.FilterCommandName,
                        Description = Resources.FilterCommandName,
                        ImageLibrary = Images.ImageLib,
                        LibraryImageId = ImageIndex.TB_Filter,
                    };
                    if (InternalTools.IsProVersion)
                    {
                        this._filterCommand.Subcommands.Add(ShowAssembliesCommand);
                        this._filterCommand.Subcommands.Add(ShowPartsCommand);
                        this._filterCommand.Subcommands.Add(ShowStandardProductsCommand);
                        this._filterCommand.Subcommands.Add(ShowSketchesFolderCommand);
                        this._filterCommand.Subcommands.Add(ShowWorkingGeometryFolderCommand);
                    }
                    this._filterCommand.Subcommands.Add(HideWorkObjectsCommand);
                }
                return this._filterCommand;
            }
        }

        /// <summary>
        /// Starts checked. Its IsChecked value is the setting itself: the handler copies it into
        /// every tree, and OnActivateDocument copies it into each new tree.
        /// </summary>
        public MenuCommand ShowAssembliesCommand => this._showAssembliesCommand ?? (this._showAssembliesCommand = new MenuCommand(this.ShowAssemblies, null)
        {
            Header = Resources.ShowAssembliesCommandName,
            IsCheckable = true,
            IsChecked = true
        });

        private void ShowAssemblies(DelegateCommand command, object parameter)
        {
            if (!InternalTools.IsProVersion) { return; };
            // Applied to every stored tree, not only the active one, so switching sheets shows the
            // same filter.
            foreach (TreeViewModel treeViewModel in HistoryTrees.Values)
            {
                treeViewModel.AssembliesAreVisible = ShowAssembliesCommand.IsChecked;
            }
        }

        public MenuCommand ShowPartsCommand => this._showPartsCommand ?? (this._showPartsCommand = new MenuCommand(this.ShowParts, null)
        {
            Header = Resources.ShowPartsCommandName,
            IsCheckable = true,
            IsChecked = true
        });

        private void ShowParts(DelegateCommand command, object parameter)
        {
            if (!InternalTools.IsProVersion) { return; };
            foreach (TreeViewModel treeViewModel in HistoryTrees.Values)
            {
                treeViewModel.PartsAreVisible = ShowPartsCommand.IsChecked;
            }
        }
        /// <summary>
        /// Same pattern as the assemblies and parts toggles, applied to standard products.
        /// </summary>
        public MenuCommand ShowStandardProductsCommand => this._showStandardProductsCommand ?? (this._showStandardProductsCommand = new MenuCommand(this.ShowStandardProducts, null)
        {
            Header = Resources.ShowStandardProductsCommandName,
            IsCheckable = true,
            IsChecked = true
        });

        private void ShowStandardProducts(DelegateCommand command, object parameter)
        {
            if (!InternalTools.IsProVersion) { return; };
            foreach (TreeViewModel treeViewModel in HistoryTrees.Values)
            {
                treeViewModel.StandardProductsAreVisible = ShowStandardProductsCommand.IsChecked;
            }
        }

        /// <summary>
        /// The initial check state is read from the stored parameter only once, when the command is
        /// first built. With no active sheet at that moment it starts unchecked.
        /// </summary>
        public MenuCommand ShowSketchesFolderCommand => this._showSketchesFolderCommand ?? (this._showSketchesFolderCommand = new MenuCommand(this.ShowSketchesFolder, null)
        {
            Header = Resources.ShowSketchesFolderCommandName,
            IsCheckable = true,
            IsChecked = SketchesFolderIsVisible
        });

        private void ShowSketchesFolder(DelegateCommand command, object parameter)
        {
            if (!InternalTools.IsProVersion) { return; };
            // Writes the parameter first and then reads it back. Trees therefore receive the
            // stored value, which can differ from the check mark if the write was refused.
            SketchesFolderIsVisible = ShowSketchesFolderCommand.IsChecked;
            bool ShowSketchesFolder = SketchesFolderIsVisible;
            foreach (TreeViewModel treeViewModel in HistoryTrees.Values)
            {
                treeViewModel.ShowSketchesFolder = ShowSketchesFolder;
            }
        }

        public MenuCommand ShowWorkingGeometryFolderCommand => this._showWorkingGeometryFolderCommand ?? (this._showWorkingGeometryFolderCommand = new MenuCommand(this.ShowWorkingGeometryFolder, null)
        {
            Header = Resources.ShowWorkingGeometryFolderCommandName,
            IsCheckable = true,
            IsChecked = WorkingGeometryFolderIsVisible
        });

        private void ShowWorkingGeometryFolder(DelegateCommand command, object parameter)
        {
            if (!InternalTools.IsProVersion) { return; };
            // Same write-then-read-back sequence as the sketches folder, for the working geometry
            // parameter.
            WorkingGeometryFolderIsVisible = ShowWorkingGeometryFolderCommand.IsChecked;
            bool ShowWorkingGeometryFolder = WorkingGeometryFolderIsVisible;
            foreach (TreeViewModel treeViewModel in HistoryTrees.Values)
            {
                treeViewModel.ShowWorkingGeometryFolder = ShowWorkingGeometryFolder;
            }
        }

        /// <summary>
        /// Starts unchecked and has no edition check. The meaning is inverted: checked sets
        /// WorkObjectsAreVisible to false on every tree.
        /// </summary>
        public MenuCommand HideWorkObjectsCommand => this._hideWorkObjectsCommand ?? (this._hideWorkObjectsCommand = new MenuCommand(this.HideWorkObjects, null)
        {
            Header = Resources.HideWorkObjectsCommandName,
            IsCheckable = true
        });

        private void HideWorkObjects(DelegateCommand command, object parameter)
        {
            foreach (TreeViewModel treeViewModel in HistoryTrees.Values)
            {
                treeViewModel.WorkObjectsAreVisible = !HideWorkObjectsCommand.IsChecked;
            }
        }

        public UICommand RebuildModelCommand => this._rebuildModelCommand ?? (this._rebuildModelCommand = new UICommand(this.RebuildModel, this.CanRebuildModel) { DisplayName = Resources.RebuildModelCommandName, Description = Resources.RebuildModelCommandName, ImageLibrary = Images.ImageLib, LibraryImageId = ImageIndex.TB_Rebuild });

        /// <summary>
        /// Disabled while a host command runs, and also while a sketch is open for editing (the
        /// active edit sketch id is not null).
        /// </summary>
        private bool CanRebuildModel(DelegateCommand command, object parameter)
        {
            if (InCommand) { return false; }
            if (Service.GetActiveEditSketchID().IsNull)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        private void RebuildModel(DelegateCommand command, object parameter)
        {
            // Starts the host's rebuild command by name. The tree picks up the results through the
            // usual change notifications.
            McContext.ExecuteCommand("3drebuild");
        }

        public UICommand FindCommand => this._findCommand ?? (this._findCommand = new UICommand(this.Find, null) { DisplayName = Resources.FindCommandName, Description = Resources.FindCommandName, ImageLibrary = Images.ImageLib, LibraryImageId = ImageIndex.TB_Find });

        /// <summary>
        /// Pro edition only. The search text arrives as the command parameter, and an empty text
        /// does nothing. The current selection is cleared first. A top-level item is selected only
        /// if it is a document item and some match below it allows its parent to be selected.
        /// </summary>
        private void Find(DelegateCommand command, object parameter)
        {
            if (!InternalTools.IsProVersion) { return; };
            var textToFind = parameter as string;
            if (string.IsNullOrEmpty(textToFind)) { return; }
            var tree = this.ActiveHistoryTree;
            if (tree == null) { return; }
            tree.SelectedItems.Clear();
            foreach (TreeItemViewModel item in tree.Items)
            {
                bool shouldExpand, couldSelect;
                this.FindRecursive(item, textToFind, out shouldExpand, out couldSelect);
                if (couldSelect && item is DocumentTreeItemViewModel)
                { item.IsSelected = true; }
            }
        }

        /// <summary>
        /// Loads children before recursing, so collapsed branches that were never loaded are
        /// searched too. An object item matches when its name contains the text, ignoring case. A
        /// match selects the item and reports that its parent should expand. Constraint matches do
        /// not let the parent be selected. Example with "hole": document &gt; part "Body" &gt;
        /// feature "Hole1". Hole1 is selected, Body is expanded, and the document is expanded and
        /// then selected by Find. If only a constraint "HoleDist" matched, the ancestors would
        /// expand but the document would not be selected.
        /// </summary>
        private void FindRecursive(TreeItemViewModel item, string textToFind, out bool bShouldExpandParent, out bool bCouldSelectParent)
        {
            bShouldExpandParent = false;
            bCouldSelectParent = false;

            if (item.CanHaveItems)
            { item.LoadChildren(); }

            if (item is ObjectTreeItemViewModel)
            {
                var itemName = item.Name;
                if (!string.IsNullOrEmpty(itemName) && itemName.IndexOf(textToFind, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    item.IsSelected = true;
                    bShouldExpandParent = true;
                    if (!(item is ConstraintTreeItemViewModel))
                    { bCouldSelectParent = true; }
                }
            }

            if (item.HasItems)
            {
                var expandItem = false;
                var selectItem = false;
                foreach (TreeItemViewModel childItem in item.Items)
                {
                    bool childExpand, childSelect;
                    FindRecursive(childItem, textToFind, out childExpand, out childSelect);
                    // The flags are ORed over all children, so a single matching descendant is
                    // enough to expand this item and pass the result upward.
                    expandItem |= childExpand;
                    selectItem |= childSelect;
                }

                if (expandItem) { item.IsExpanded = true; }

                bShouldExpandParent |= expandItem;
                bCouldSelectParent |= selectItem;
            }
        }

        /// <summary>
        /// Returns a shared singleton rather than a per-panel command, so every panel sees the same
        /// availability.
        /// </summary>
        public UICommand ShowPropertiesCommand => Mc3dHistory.ShowPropertiesCommand.Instance;

        public UICommand UpdateModelCommand => this._updateModelCommand ?? (this._updateModelCommand = new UICommand(this.UpdateModel, this.CanUpdateModel) { DisplayName = Resources.UpdateModelCommandName, Description = Resources.UpdateModelCommandName, ImageLibrary = Images.ImageLib, LibraryImageId = ImageIndex.TB_Update });

        private bool CanUpdateModel(DelegateCommand command, object parameter)
        {
            return !InCommand;
        }

        private void UpdateModel(DelegateCommand command, object parameter)
        {
            // InCommand is checked again here, in case the command is invoked without going
            // through CanUpdateModel.
            if (!InCommand)
            {
                McContext.ExecuteCommand(History3dUpdateCommandName, true);
            }
        }

        /// <summary>
        /// Host command registered under History3dUpdateCommandName. It selects HistoryItem objects
        /// on the current sheet, including children and invisible ones. Items whose status is
        /// IsInAssembly are skipped, and an item with no host solid is queued on its own. For an
        /// item with a host solid, that part's full contents are queued, once per host. Example:
        /// two items on solid A (with five content ids) plus one item with no host queues 5 + 1 = 6
        /// ids.
        /// </summary>
        [CommandMethod(History3dUpdateCommandName)]
        public static void History3dUpdateCommand()
        {
            ObjectFilter filter = new ObjectFilter() { IncludeChildren = true, IncludeInvisible = true };
            filter.SetCurrentSheet();
            filter.AddType(HistoryItem.TypeID);
            var historyItemIds = McObjectManager.SelectObjects(filter);
            var processedHosts = new List<McObjectId>();
            var idsToUpdate = new List<McObjectId>();
            foreach (var historyItemId in historyItemIds)
            {
                var item = historyItemId.GetObjectOfType<HistoryItem>();
                if (item == null || item.Status == HistoryItemStatus.IsInAssembly)
                    continue;

                var hostId = item.HostSolidID;
                if (hostId.IsNull)
                {
                    idsToUpdate.Add(item.ID);
                    continue;
                }
                // processedHosts keeps a second item on the same solid from adding that part's
                // contents again.
                if (processedHosts.Contains(hostId))
                    continue;

                var partItem = hostId.GetObjectOfType<Mc3dSolid>();
                if (partItem != null)
                {
                    var ids = partItem.GetPartContents(true);
                    idsToUpdate.AddRange(ids);
                    processedHosts.Add(hostId);
                }
            }

            // Every queued entity is marked modified with TryModify(0) before the single
            // UpdateObjects call. Ids that no longer resolve to an entity are skipped here but
            // still count toward the total.
            foreach (var id in idsToUpdate)
            {
                var entity = id.GetObjectOfType<McEntity>();
                if (entity != null)
                    entity.TryModify(0);
            }

            int count = idsToUpdate.Count;
            // With nothing queued, UpdateObjects is not called, but the notification still reports
            // 0.
            if (count > 0)
                McObjectManager.UpdateObjects(idsToUpdate);

            McContext.ShowNotification(string.Format(Resources.Message_NObjectsUpdated, count));
        }

        public UICommand UpdateTreeCommand => this._updateTreeCommand ?? (this._updateTreeCommand = new UICommand(this.UpdateTree, null) { DisplayName = Resources.UpdateTreeCommandName, Description = Resources.UpdateTreeCommandName, ImageLibrary = Images.ImageLib, LibraryImageId = ImageIndex.TB_RegenTree });

        private void UpdateTree(DelegateCommand command, object parameter)
        {
            // Forces a full update of the active tree only. Other sheets' trees are left
            // unchanged.
            if (ActiveHistoryTree != null)
            { ActiveHistoryTree.Update(); }
        }

        public void OnActivateDocument(McDocument document)
        {
            // A layout document is its own sheet; any other document maps to its active sheet. A
            // null document, sheet or id makes the call return without changing the active tree.
            if (document == null || document.ID.IsNull) { return; }
            McDocument sheetDoc = document.IsLayout ? document : document.ActiveDocSheet;
            if (sheetDoc == null) { return; }
            McObjectId sheetId = sheetDoc.ID;
            if (sheetId.IsNull) { return; }

            if (HistoryTrees.ContainsKey(sheetId))
            {
                TreeViewModel tree = HistoryTrees[sheetId];
                ActiveHistoryTree = tree;

                // A reused tree is updated only while the panel is visible. Otherwise it waits for
                // IsVisible to become true.
                if (tree != null && IsVisible)
                {
                    tree.UpdateIfNeeded();
                }
            }
            else
            {
                // A new tree takes the current toggle states and debug flag so it matches the
                // existing trees. Only a newly created document gets an immediate update, with its
                // GCS folder expanded.
                TreeViewModel tree = new TreeViewModel(sheetId, IsVisible);
                tree.AssembliesAreVisible = ShowAssembliesCommand.IsChecked;
                tree.PartsAreVisible = ShowPartsCommand.IsChecked;
                tree.StandardProductsAreVisible = ShowStandardProductsCommand.IsChecked;
                tree.WorkObjectsAreVisible = !HideWorkObjectsCommand.IsChecked;
                tree.IsInDebugMode = this.IsInDebugMode;
                HistoryTrees.Add(sheetId, tree);
                ActiveHistoryTree = tree;
                if (document.IsNew)
                {
                    tree.UpdateIfNeeded();
                    tree.GcsFolder.IsExpanded = true;
                }
            }
        }

        public void OnCloseDocument(McDocument document)
        {
            if (document == null) { return; }
            // Trees are keyed by sheet id: the closing document's own tree and the trees of its
            // sheets are removed.
            var sheetIds = new List<McObjectId>();
            // Keys are collected first and removed afterwards, because removing entries while
            // enumerating a Dictionary throws InvalidOperationException.
            foreach (KeyValuePair<McObjectId, TreeViewModel> pair in HistoryTrees)
            {
                McDocument topDoc = pair.Value?.GetDocument()?.TopDoc;
                if (pair.Key == document.ID || (topDoc != null && topDoc.ID == document.ID))
                {
                    sheetIds.Add(pair.Key);
                }
            }
            foreach (McObjectId sheetId in sheetIds)
            {
                HistoryTrees.Remove(sheetId);
            }
        }

        public void OnDeactivateDocument(McDocument document)
        {
            // The active tree is cleared only when its top document is the one being deactivated.
            // The tree stays in the dictionary and is reused on reactivation.
            if (document != null && ActiveHistoryTree != null)
            {
                var panelDoc = ActiveHistoryTree.GetDocument();
                if (panelDoc != null)
                {
                    McDocument topDoc = panelDoc.TopDoc;
                    if (topDoc != null && topDoc.ID == document.ID)
                    {
                        ActiveHistoryTree = null;
                    }
                }
            }
        }

        public void OnBlockOperationCompleted()
        {
            if (ActiveHistoryTree != null)
            {
                // BeginInvoke defers the update until the current host callback returns. The
                // delegate is bound to the tree that is active now, so that tree is the one
                // updated even if the active tree changes first.
                Dispatcher.CurrentDispatcher.BeginInvoke(
                    new Action(ActiveHistoryTree.Update),
                    System.Array.Empty<object>());
            }
        }

        /// <summary>
        /// Ids accumulate across calls, and each call queues one PerformChanges. The first queued
        /// run applies and clears the sets. Runs queued after it find empty sets and only prepare
        /// and complete each tree.
        /// </summary>
        public void OnChangesComplete(IEnumerable<McObjectId> appendedObjectIds, IEnumerable<McObjectId> changedObjectIds, IEnumerable<McObjectId> erasedObjectIds)
        {
            foreach (var id in appendedObjectIds)
            {
                AppendedObjectIds.Add(id);
            }

            foreach (var id in changedObjectIds)
            {
                ChangedObjectIds.Add(id);
            }

            foreach (var id in erasedObjectIds)
            {
                this.ErasedObjectIds.Add(id);
            }

            Dispatcher.CurrentDispatcher.BeginInvoke(
                new Action(PerformChanges),
                System.Array.Empty<object>());
        }

        public void OnCommandStart(string commandName, int commandCounter)
        {
            // A counter above zero means at least one command, possibly nested, is still running.
            InCommand = commandCounter > 0;

            if (string.Compare(commandName, RefEditCommandName, true) == 0
                || string.Compare(commandName, BlockEditCommandName, true) == 0)
            {
                // The backup is taken before the edit session changes the model, so
                // RestoreFromBackup can return the tree to its pre-edit state.
                ActiveHistoryTree?.Backup();
            }
        }

        public void OnCommandEnd(string commandName, int commandCounter)
        {
            InCommand = commandCounter > 0;

            if (string.Compare(commandName, RefCloseCommandName, true) == 0
                || string.Compare(commandName, BlockCloseCommandName, true) == 0)
            {
                // While an external editor is still active, the restore is skipped and the tree
                // keeps its current content.
                if (!McNativeGate.IsExternalEditorActive())
                {
                    ActiveHistoryTree?.RestoreFromBackup();
                }
            }
        }

        public void OnCommandEndForUpdate()
        {
            if (ActiveHistoryTree != null)
            {
                // Deferred in the same way as OnBlockOperationCompleted, running the tree's
                // end-of-command update.
                Dispatcher.CurrentDispatcher.BeginInvoke(
                    new Action(ActiveHistoryTree.UpdateOnCommandEnd),
                    System.Array.Empty<object>());
            }
        }

        public void OnPreselectObject(McObjectId objectId)
        {
            // Preselection is forwarded to the active tree only. Other sheets ignore it.
            if (ActiveHistoryTree != null)
            { ActiveHistoryTree.OnPreselectObject(objectId); }
        }

        public void OnSelectionChanged(McObjectId[] objectIds)
        {
            // A null or empty selection goes only to the active tree, passed through unchanged.
            if (objectIds == null || objectIds.Length == 0)
            {
                if (ActiveHistoryTree != null)
                {
                    ActiveHistoryTree.OnSelectionChanged(objectIds);
                }
                return;
            }
            // Groups ids by their host sheet. Example: a1 and a2 on sheet S1 and b1 on S2 give
            // S1's tree [a1, a2] and S2's tree [b1]. Sheets without a tree are ignored, and trees
            // with no ids in the group are not called.
            var trajectories = new Dictionary<McObjectId, List<McObjectId>>();
            foreach (var id in objectIds)
            {
                // Parse ids by docs
                List<McObjectId> sheetObjectIds = null;
                if (!trajectories.TryGetValue(id.IdHostDoc, out sheetObjectIds))
                    trajectories.Add(id.IdHostDoc, sheetObjectIds = new List<McObjectId>());
                sheetObjectIds.Add(id);
            }

            foreach (var sheetId in trajectories.Keys)
            {
                TreeViewModel tree = null;
                if (HistoryTrees.TryGetValue(sheetId, out tree))
                {
                    tree.OnSelectionChanged(trajectories[sheetId].ToArray());
                }
            }
        }

        public void OnUndoRedo()
        {
            if (ActiveHistoryTree != null)
            {
                // After undo or redo the active tree is rebuilt in full, deferred through the
                // dispatcher.
                Dispatcher.CurrentDispatcher.BeginInvoke(
                    new Action(ActiveHistoryTree.Update),
                    System.Array.Empty<object>());
            }
        }
        
        public void OnThemeChanged()
        {
            // Every stored tree reloads its images, inactive ones included, so switching sheets
            // later shows the new theme.
            foreach (TreeViewModel treeViewModel in HistoryTrees.Values)
            {
                treeViewModel.UpdateImagesRecursively();
            }
        }

        private Type GetObjectType(McObjectId objectId)
        {
            return objectId.QueryObjectType();
        }

        private void PerformChanges()
        {
            // Each tree is prepared before any change is applied and completed after all of them,
            // so trees can defer work for the whole batch.
            foreach (var treeVM in HistoryTrees.Values)
            {
                treeVM.PrepareForChangesProcessing();
            }

            if (this.ErasedObjectIds.Count > 0)
            {
                // Erasures are passed to every tree, while appends and changes below go only to
                // the tree of the id's host sheet.
                foreach (var treeVM in HistoryTrees.Values)
                {
                    foreach (var id in this.ErasedObjectIds)
                        treeVM.OnObjectErased(id);
                }
                ErasedObjectIds.Clear();
            }

            var mode = false;

            if (AppendedObjectIds.Count > 0)
            {
                foreach (var id in AppendedObjectIds)
                {
                    if (mode)
                    {
                        var type = GetObjectType(id);
                    }

                    TreeViewModel treeViewModel = null;
                    // An id whose host sheet has no tree is dropped, because the set is cleared
                    // afterwards anyway.
                    if (HistoryTrees.TryGetValue(id.IdHostDoc, out treeViewModel))
                        treeViewModel.OnObjectAppended(id);
                }
                AppendedObjectIds.Clear();
            }

            if (ChangedObjectIds.Count > 0)
            {
                foreach (var id in ChangedObjectIds)
                {
                    if (mode)
                    {
                        var type = GetObjectType(id);
                    }

                    TreeViewModel treeViewModel = null;
                    if (HistoryTrees.TryGetValue(id.IdHostDoc, out treeViewModel))
                        treeViewModel.OnObjectChanged(id);
                }
                ChangedObjectIds.Clear();
            }

            foreach (var treeVM in HistoryTrees.Values)
            {
                treeVM.CompleteDeferredOperations();
            }
        }

        public bool IsInDebugMode
        {
            get { return this._inDebugMode; }
            set
            {
                // Changing the flag notifies bindings and pushes the new value into each stored
                // tree.
                if (this._inDebugMode != value)
                {
                    this._inDebugMode = value;
                    this.NotifyPropertyChanged("IsInDebugMode");
                    foreach (var history in HistoryTrees.Values)
                        history.IsInDebugMode = IsInDebugMode;
                }
            }
        }

        public UICommand ToggleDebugModeCommand => this._toggleDebugModeCommand ?? (this._toggleDebugModeCommand = new UICommand() { DisplayName = Resources.ToggleDebugModeCommandName, Description = Resources.ToggleDebugModeCommandName, ImageLibrary = Images.ImageLib, LibraryImageId = ImageIndex.TB_Spy });
    }
}
