/*
 * Builds and maintains the IFC tree panel for the active drawing document: restoring imported IFC
 * models when a document is activated, importing new IFC files (including by drag and drop),
 * removing files, folders or objects, and keeping model highlighting and checkbox states in sync
 * with the tree selection. Shared state lives mostly in ActiveDocRep (file reps keyed by index,
 * handle and global-id lookups, the virtual catalog and the tree items) plus a few member fields
 * for highlight keys, preselect timers and dropped paths. Operations that change the set of
 * imported files interrupt the model-file change-check thread first and restart it afterwards only
 * while at least one file rep remains. Most methods return early when the BIM access object or
 * ActiveDocRep is null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Shapes;
using System.Windows.Forms.Integration;

using System.Runtime.CompilerServices;

using Pelvira;
using Pelvira.BimControls;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.GraphService;
using Pelvira.GraphService.Elements;
using Pelvira.GraphService.Util;
using Pelvira.GraphService.Visual;
using Pelvira.AplicationServices;
using Pelvira.BimAccess;
using Pelvira.Compatibility;

using System.Windows.Forms;

using DalmeDex.IFC.TreeViewClasses;
using DalmeDex.IFC.PropertySheetClasses;
using DalmeDex.IFC.IfcStructureClasses;
using DalmeDex.IFC.Buffers;
using DalmeDex.IFC.ButtonState;
using DalmeDex.IFC.GD;
using DalmeDex.Properties;

using Window = System.Windows.Window;
using Keys = System.Windows.Forms.Keys;
using MessageBox = System.Windows.MessageBox;
using Application = System.Windows.Application;
using Path = System.IO.Path;
using UserControl = System.Windows.Controls.UserControl;

using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;


namespace DalmeDex.IFC
{
    /// <summary>
    /// Interaction logic for IfcWindow.xaml
    /// </summary>
    public partial class IfcWindow : UserControl, IWpfNetBimTreeView, IDisposable
    {
        /// <summary>
        /// Completes activation of ActiveDocRep. On first activation it rebuilds the file reps from
        /// the document's imported IFC paths and its stored virtual catalog. It then syncs tree
        /// contents or the model selection, refreshes the hash script, restarts the change-check
        /// thread when the panel tab is visible, restores scrolling and properties, and finally
        /// marks the document as activated. With isFinalizedByModal set, the tree is not rebuilt
        /// here.
        /// </summary>
        private void FinalizeDocumentActivation(bool isFinalizedByModal)
        {
            var access = McDynamicBimAccess.GetAccess();
            if (access == null)
                return;
            if (ActiveDocRep == null)
                return;

            // File reps of a modal document attach to this control; all others attach to the
            // shared panel instance.
            var ifcWindow = ActiveDocRep.IsModal ? this : Initializer.IfcPanelInstance;

            if (!IsModal)
            {
                // The plans/models paths are read only when this control is not the modal one.
                ReadIfcPlansModelsPathsFromActiveDocument();
            }

            // File reps are rebuilt only when none exist yet, so a repeated activation does not
            // duplicate them.
            if (!ActiveDocRep.IfcFileReps.Any())
            {
                var document = McDocument.GetDocument(ActiveDocRep.Id);
                
                if (document != null)
                {
                    var importedIfcPaths = access.GetImportedIfcPaths(ActiveDocRep.Id);
                    
                    // The imported paths go into a set so that the membership tests below are
                    // constant-time lookups.
                    var importedIfcPathsSet = new HashSet<string>();
                    foreach (var importedIfcPath in importedIfcPaths)
                    {
                        importedIfcPathsSet.Add(importedIfcPath);
                    }

                    var distinctVirtualCatalogIfcPaths = new HashSet<string>();
                    Dictionary<string, List<string>> virtualCatalogPaths;
                    
                    // Everything below runs only if the catalog could be read. Example: imported
                    // {a,b,c} and catalog {"F":[a,x]} gives a rep for a, none for x (x stays in
                    // the catalog), and reps for b and c, which are then filed under the
                    // empty-string key, giving {"F":[a,x], "":[b,c]}.
                    if (ReadVirtualCatalogPathsFromDocument(document, out virtualCatalogPaths) && virtualCatalogPaths != null)
                    {                        
                        foreach (var virtualCatalogPathKeyValuePair in virtualCatalogPaths)
                        {
                            foreach (var ifcPathFromVirtualCatalog in virtualCatalogPathKeyValuePair.Value)
                            {
                                distinctVirtualCatalogIfcPaths.Add(ifcPathFromVirtualCatalog);
                                if (importedIfcPathsSet.Contains(ifcPathFromVirtualCatalog))
                                {
                                    // A non-modal document creates a rep for every imported
                                    // catalog path. A modal one skips paths that are already
                                    // listed in IfcPlansPaths.
                                    if (!ActiveDocRep.IsModal || !ActiveDocRep.IfcPlansPaths.Contains(ifcPathFromVirtualCatalog))
                                    {
                                        var ifcNodes = access.GetIfcNodes(ActiveDocRep.Id, ifcPathFromVirtualCatalog);
                                        var ifcRep = new IfcFileRep(access, ifcWindow, ActiveDocRep, ifcPathFromVirtualCatalog, ifcNodes);
                                    }
                                }
                            }
                        }

                        // Imported paths that no catalog entry mentions still get reps, so no
                        // imported model is left out of the tree.
                        var diffrentPaths = importedIfcPathsSet.Except(distinctVirtualCatalogIfcPaths);
                        foreach (var diffrentPath in diffrentPaths)
                        {
                            var ifcNodes = access.GetIfcNodes(ActiveDocRep.Id, diffrentPath);
                            var ifcRep = new IfcFileRep(access, ifcWindow, ActiveDocRep, diffrentPath, ifcNodes);

                            var virtualCatalogPath = string.Empty;
                            // This key is created lazily, only when at least one uncatalogued path
                            // exists.
                            if (!virtualCatalogPaths.ContainsKey(virtualCatalogPath))
                            {
                                virtualCatalogPaths.Add(virtualCatalogPath, new List<string>());
                            }
                            virtualCatalogPaths[virtualCatalogPath].Add(diffrentPath);
                        }
                        // The augmented catalog is stored back on the document before the file
                        // reps are updated from it.
                        ActiveDocRep.VirtualCatalogPathsSet(virtualCatalogPaths);
                        UpdateIfcFileRepsVirtualCatalogPaths();
                    }
                }

                if (!isFinalizedByModal)
                {
                    ShowIfcInTreeView(null);
                }
            }

            if (ActiveDocRep.IsModal)
            {
                // A modal tree is filled only when it is still empty, even if file reps already
                // existed.
                if (this.treeView.Items.Count == 0)
                {
                    ShowIfcInTreeView(null);
                }

                foreach (var handlesWithIfcNodeReps in ActiveDocRep.HandlesWithIfcNodeReps)
                {
                    var handle = handlesWithIfcNodeReps.Key;
                    // Only positive handles with a visible node rep are recorded as checked; zero
                    // or negative handles are ignored.
                    if (handle > 0)
                    {
                        var ifcNodeRep = handlesWithIfcNodeReps.Value;
                        if (ifcNodeRep != null && ifcNodeRep.Visibility)
                        {
                            m_checkedIfcObjectHandles.Add(handle);
                        }
                    }
                }
            }
            else
            {
                if (!isFinalizedByModal && ActiveDocRep.IsNeedToUpdateTreeViewSelection)
                {
                    // The selection sync is deferred to the dispatcher at Send priority.
                    // ActiveDocRep is checked again inside because it may have changed or been
                    // cleared before the delegate runs.
                    base.Dispatcher.BeginInvoke(new Action(delegate
                    {
                        if (ActiveDocRep == null)
                            return;

                        // The flag is cleared first, so the sync runs once per request.
                        ActiveDocRep.IsNeedToUpdateTreeViewSelection = false;

                        var selectionSet = McObjectManager.SelectionSet.CurrentSelection;
                        if (selectionSet != null)
                        {
                            // SelectedMcObjectIds is rebuilt from scratch to match the model's
                            // current selection. Only ids that map to an IFC node rep are kept,
                            // and duplicates are skipped.
                            ActiveDocRep.SelectedMcObjectIds.Clear();
                            foreach (var id in selectionSet)
                            {
                                if (!ActiveDocRep.SelectedMcObjectIds.ContainsKey(id) && ActiveDocRep.McObjectIdWithIfcNodeReps.ContainsKey(id))
                                {
                                    ActiveDocRep.SelectedMcObjectIds.Add(id, ActiveDocRep.McObjectIdWithIfcNodeReps[id]);
                                }
                            }
                        }
                        UpdateActiveDocTreeView();

                    }), System.Windows.Threading.DispatcherPriority.Send, null);
                }
            }

            // A hash script is generated only when the document has none yet.
            if (string.IsNullOrWhiteSpace(ActiveDocRep.HashScript))
            {
                UpdateActiveDocHashScript();
            }

            // The change-check thread is started only when the panel tab is visible and the
            // document has at least one IFC file.
            if (m_panelWrapper != null && Utils.GetTabVisibility(m_panelWrapper))
            {
                if (ActiveDocRep.IfcFileReps.Any())
                {
                    StartNewModelFilesChangeCheckThread();
                }
            }

            ApplyActiveDocScrollViewerState();

            ShowSelectedIfcObjectProperties();

            ActiveDocRep.IsActivated = true;
        }

        /// <summary>
        /// Moves model highlighting of IFC project entities to follow the tree selection. It first
        /// un-highlights every entity recorded in m_selectedIfcProjectEntityKeys and clears that
        /// record. It then collects the file keys of the selected common tree items and highlights
        /// each of those files' project entity. With nothing selected, it only un-highlights.
        /// </summary>
        private void HighlightIfcProjectEntities()
        {
            if (ActiveDocRep == null)
                return;
            if (treeView == null)
                return;

            foreach (var i in m_selectedIfcProjectEntityKeys)
            {
                if (ActiveDocRep.IfcFileReps.ContainsKey(i))
                {
                    var mcDbEntity = ActiveDocRep.IfcFileReps[i].IfcProjectMcDbEntity;
                    if (mcDbEntity != null)
                    {
                        mcDbEntity.Highlight(false);
                    }
                }
            }
            // Clearing here means a later run never un-highlights the same entities twice.
            m_selectedIfcProjectEntityKeys.Clear();

            if (ActiveDocRep.SelectedTviRepsWithIndices.Any())
            {
                foreach (var tviRep in ActiveDocRep.SelectedTviRepsWithIndices.Values)
                {
                    // Folders and other non-common items have no node rep and contribute no key.
                    if (tviRep is TviRepCommon)
                    {
                        if (((TviRepCommon)tviRep).IfcNodeRep != null)
                        {
                            var ifcNodeRep = ((TviRepCommon)tviRep).IfcNodeRep;
                            if (ifcNodeRep != null)
                            {
                                m_selectedIfcProjectEntityKeys.Add(ifcNodeRep.IfcFileRepKey);
                            }
                        }
                    }
                }

                // Keys whose file rep has since been removed are skipped.
                foreach (var j in m_selectedIfcProjectEntityKeys)
                {
                    if (ActiveDocRep.IfcFileReps.ContainsKey(j))
                    {
                        var mcDbEntity = ActiveDocRep.IfcFileReps[j].IfcProjectMcDbEntity;
                        if (mcDbEntity != null)
                        {
                            mcDbEntity.Highlight(true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Folds the checkbox states of the selected items into one value. It returns true only if
        /// at least one item is selected and every state is true. Any indeterminate (null) state,
        /// any mix of true and false, an all-false selection or an empty selection yields false.
        /// Null is returned only when there is no active document. Example: [true, true] gives
        /// true; [true, false] breaks at the second item and gives false.
        /// </summary>
        private bool? IsAllSelectedItemsStatesTrue()
        {
            if (ActiveDocRep == null)
                return null;

            var isSomeStateTrue = false;
            var isSomeStateNetFalse = false;

            foreach (var item in ActiveDocRep.SelectedTviRepsWithIndices.Values)
            {
                var checkBoxState = item.CheckBoxState;
                if (!checkBoxState.HasValue)
                {
                    // An indeterminate item settles the result as false straight away.
                    isSomeStateTrue = false;
                    isSomeStateNetFalse = true;
                    break;
                }
                else if (checkBoxState.Value)
                {
                    // A true state after a false one means the states are mixed, so the result is
                    // false.
                    if (isSomeStateNetFalse)
                    {
                        isSomeStateTrue = false;
                        isSomeStateNetFalse = false;
                        break;
                    }
                    else
                    {
                        isSomeStateTrue = true;
                        continue;
                    }
                }
                else if (checkBoxState == false)
                {
                    // A false state after a true one is likewise a mix.
                    if (isSomeStateTrue)
                    {
                        isSomeStateTrue = false;
                        isSomeStateNetFalse = false;
                        break;
                    }
                    else
                    {
                        isSomeStateNetFalse = true;
                        continue;
                    }
                }
            }
            return isSomeStateTrue;
        }

        /// <summary>
        /// Classifies a node by the value of its IfcType property: the node counts as non-grouping
        /// when GdGlobals.NonGroupingTypes has that value as a key. A node without that property,
        /// or a call with no active document, gives false. ifcNodeRep must be non-null once
        /// ActiveDocRep is set.
        /// </summary>
        public bool IsNonGroupingIfcNodeRep(IfcNodeRep ifcNodeRep)
        {
            var isNonGrouping = false;

            if (ActiveDocRep != null && ifcNodeRep.PropertiesValues.ContainsKey((int)GdGlobals.RegularGroupingTypes.IfcType))
            {
                var type = ifcNodeRep.PropertiesValues[(int)GdGlobals.RegularGroupingTypes.IfcType];
                if (GdGlobals.NonGroupingTypes.ContainsKey(type))
                {
                    isNonGrouping = true;
                }
            }

            return isNonGrouping;
        }

        /// <summary>
        /// The node at index 0 is treated as the project node; any other index gives false.
        /// </summary>
        private bool IsProjectIfcNodeRep(IfcNodeRep ifcNodeRep)
        {
            var res = false;
            if (ifcNodeRep.NodeIndex == 0)
                res = true;
            return res;
        }

        /// <summary>
        /// Returns true when no TviRepFolder in the collection has the given name. An empty
        /// collection gives true, and a null collection gives false. The loop breaks on the first
        /// folder whose name matches. Otherwise reaching the last item sets true. Example: [folder
        /// "A", a non-folder item] checked for "B" passes item 0 and sets true at item 1.
        /// </summary>
        private bool IsFolderNameUnique(string treeVieItemFolderName, System.Collections.ObjectModel.ObservableCollection<TviRep> tviRepCollection)
        {
            var res = false;
            if (tviRepCollection != null)
            {
                if (tviRepCollection.Count == 0)
                {
                    res = true;
                }
                else
                {
                    for (int i = 0; i < tviRepCollection.Count; i++)
                    {
                        var item = tviRepCollection[i];
                        if (item is TviRepFolder && ((TviRepFolder)item).Name == treeVieItemFolderName)
                        {
                            break;
                        }
                        else if (i == tviRepCollection.Count - 1)
                        {
                            res = true;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Scans each top-level item and all its descendants, as returned by GetAllTviRepChildren,
        /// for a node whose IfcFileRepKey equals the file rep's Index. It stops at the first match,
        /// and a null collection gives false.
        /// </summary>
        private bool IsTviRepCollectionContainsIfcFileRepNode(System.Collections.ObjectModel.ObservableCollection<TviRep> tviRepCollection, IfcFileRep ifcFileRep)
        {
            var res = false;
            if (tviRepCollection != null)
            {
                foreach (var item in tviRepCollection)
                {
                    // Once a match is found, the remaining top-level items are skipped.
                    if (res)
                    {
                        break;
                    }
                    foreach (var tviRep in GetAllTviRepChildren(item))
                    {
                        if (tviRep.IfcNodeRep != null && tviRep.IfcNodeRep.IfcFileRepKey == ifcFileRep.Index)
                        {
                            res = true;
                            break;
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// A tree item needs its children built when its first child is flagged IsAuxiliary. Null
        /// items and items without children are skipped.
        /// </summary>
        private bool IsNeedToProcess(TviRep tviRep)
        {
            return tviRep != null && tviRep.TviReps.Any() && tviRep.TviReps.First().IsAuxiliary;
        }

        /// <summary>
        /// Checks whether a file is already shown, first in the collection itself, then in the
        /// contents of every folder reached through its top-level folders.
        /// </summary>
        private bool IsIfcFileRepAlreadyShowInTviRepCollection(System.Collections.ObjectModel.ObservableCollection<TviRep> tviRepCollection, IfcFileRep ifcFileRep)
        {
            bool result = false;

            if (IsTviRepCollectionContainsIfcFileRepNode(tviRepCollection, ifcFileRep))
            {
                result = true;
            }
            else
            {
                var subfolders = new List<TviRepFolder>();
                foreach (var item in tviRepCollection)
                {
                    if (item is TviRepFolder)
                    {
                        // GetAllFolderChildren is called only for top-level folders; the results
                        // are then searched one by one.
                        subfolders.AddRange(GetAllFolderChildren((TviRepFolder)item));
                    }
                }

                foreach (var folder in subfolders)
                {
                    if (IsTviRepCollectionContainsIfcFileRepNode(folder.TviReps, ifcFileRep))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Imports the given IFC files into the active document and adds them to the tree. The
        /// optional folderPath is passed on to CreateVirtualCatalogPath for each new file. Paths
        /// that were already imported are skipped with a notification. For every newly imported
        /// file, BCF files that sit in the same directory are collected and handed to the BCF panel
        /// at the end. A null or empty path collection does nothing.
        /// </summary>
        public void ImportIfc(ICollection<string> ifcFilePaths, string folderPath = null)
        {
            if (ifcFilePaths == null || !ifcFilePaths.Any())
                return;

            var access = McDynamicBimAccess.GetAccess();
            if (access == null)
                return;

            if (ActiveDocRep == null)
                return;

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

            // The change-check thread is stopped before the set of model files changes; it is
            // restarted below if files remain.
            InterruptExistingModelFilesChangeCheckThread();

            // This snapshot of the paths imported before the call is used to find which paths this
            // import added.
            var prevImportedPathpn = access.GetImportedIfcPaths(ActiveDocRep.Id);
            var ifcDirectoryPathsWithBcfFilePaths = new List<string>();

            foreach (var ifcFilePath in ifcFilePaths)
            {
                if (!prevImportedPathpn.Contains(ifcFilePath))
                {
                    // The directory is scanned for BCF files only when ImportIFC reports success.
                    if (access.ImportIFC(ifcFilePath, false))
                    {
                        var ifcDirectoryPath = Path.GetDirectoryName(ifcFilePath);
                        if (!string.IsNullOrEmpty(ifcDirectoryPath))
                        {
                            var currentDirectoryFilePaths = Directory.GetFiles(ifcDirectoryPath);
                            foreach (var currentDirectoryFilePath in currentDirectoryFilePaths)
                            {
                                var extension = Path.GetExtension(currentDirectoryFilePath);
                                if (!string.IsNullOrEmpty(extension))
                                {
                                    // The extension is lowercased, so ".BCF" and ".bcfzip" in any
                                    // case both match.
                                    extension = extension.ToLower();
                                    if (extension == ".bcf" || extension == ".bcfzip")
                                    {
                                        // A BCF file shared by several IFC files from one
                                        // directory is queued only once.
                                        if (!ifcDirectoryPathsWithBcfFilePaths.Contains(currentDirectoryFilePath))
                                        {
                                            ifcDirectoryPathsWithBcfFilePaths.Add(currentDirectoryFilePath);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    McContext.ShowNotification(string.Format("{0} ({1})", DalmeDex.Properties.Resources.IDS_IFC_FILE_ALREADY_IMPORTED, ifcFilePath));
                }
            }

            var aftetImportedPaths = access.GetImportedIfcPaths(ActiveDocRep.Id);
            // Growth in the imported-path count is how the method detects that at least one import
            // succeeded.
            if (aftetImportedPaths.Count > prevImportedPathpn.Count)
            {
                ButtonStateProvider.ButtonState.ButtonIMExportEnabled = true;

                var importError = false;
                foreach (var ifcFilePath in aftetImportedPaths)
                {
                    // Only paths absent from the earlier snapshot get new file reps and catalog
                    // entries.
                    if (!prevImportedPathpn.Contains(ifcFilePath))
                    {
                        var virtualCatalogPath = CreateVirtualCatalogPath(folderPath, ifcFilePath);

                        var ifcNodes = access.GetIfcNodes(ActiveDocRep.Id, ifcFilePath);
                        var ifcRep = new IfcFileRep(access, this, ActiveDocRep, ifcFilePath, ifcNodes, virtualCatalogPath);

                        AddVirtualCatalogPathAndIfcFilePathToActiveDocRep(virtualCatalogPath, ifcFilePath);
                        importError = true;
                    }
                }

                // Set whenever at least one new file rep was created above; the hash, the tree and
                // the target folder are refreshed only then.
                if (importError)
                {
                    UpdateActiveDocHashScript();

                    ShowIfcInTreeView(m_importTargetTviRepFolder);

                    // After a rebuild, the import target folder is expanded so the new files are
                    // visible.
                    if (m_importTargetTviRepFolder != null)
                    {
                        if (!m_importTargetTviRepFolder.IsExpanded)
                        {
                            m_importTargetTviRepFolder.IsExpanded = true;
                        }
                    }
                }
            }
            else
            {
                ButtonStateProvider.ButtonState.ButtonIMExportEnabled = false;
            }

            if (ActiveDocRep.IfcFileReps.Any())
            {
                StartNewModelFilesChangeCheckThread();
            }

            if (Initializer.BcfPanelInstance != null)
            {
                foreach (var ifcDirectoryPathsWithBcfFilePath in ifcDirectoryPathsWithBcfFilePaths)
                {
                    Initializer.BcfPanelInstance.BcfPanApi_ImportBcf(ifcDirectoryPathsWithBcfFilePath);
                }
            }

            System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
        }
        /// <summary>
        /// Handles files dropped onto the tree. Directories are queued in
        /// m_importedByDropIfcFolderPaths and ".ifc" files, matched case-insensitively, in
        /// m_importedByDropIfcFilePaths. Other files are ignored. The actual import is left to the
        /// "IfcView3D" command, run later through the dispatcher when anything was queued. Drops
        /// are ignored in the modal control.
        /// </summary>
        private void ImportIfcByDrop(System.Windows.DragEventArgs e)
        {
            if (treeView == null)
                return;
            if (IsModal)
                return;

            try
            {
                treeView.ResetSelection();
                if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
                {
                    var droppedFilePaths = e.Data.GetData(System.Windows.DataFormats.FileDrop) as string[];
                    foreach (string droppedFilePath in droppedFilePaths)
                    {
                        // Each path has its own try block, so one unreadable path is logged
                        // without stopping the rest.
                        try
                        {
                            FileAttributes fileAttributes = File.GetAttributes(droppedFilePath);
                            if (fileAttributes.HasFlag(FileAttributes.Directory))
                            {
                                m_importedByDropIfcFolderPaths.Add(droppedFilePath);
                            }
                            else
                            {
                                if (Path.GetExtension(droppedFilePath).ToLower() == ".ifc")
                                {
                                    m_importedByDropIfcFilePaths.Add(droppedFilePath);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            McContext.DebugOutputMessage(ex);
                        }
                    }
                }

                // The command is posted to the dispatcher rather than executed inside the
                // drag-event handler.
                Dispatcher.BeginInvoke(new Action(delegate
                {
                    if (m_importedByDropIfcFolderPaths.Any() || m_importedByDropIfcFilePaths.Any())
                    {
                        McContext.ExecuteCommand("IfcView3D");
                    }
                }));
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Interrupts the change-check thread if one is running and drops the reference, so the
        /// next start creates a fresh thread. Failures from Interrupt are only logged.
        /// </summary>
        private void InterruptExistingModelFilesChangeCheckThread()
        {
            if (m_modelFilesChangeCheckThread != null)
            {
                try
                {
                    m_modelFilesChangeCheckThread.Interrupt();
                }
                catch (Exception ex)
                {
                    McContext.DebugOutputMessage(ex);
                }

                m_modelFilesChangeCheckThread = null;
            }
        }

        /// <summary>
        /// Moves the model highlight from m_oldTviRep to m_newTviRep. With a delay of zero or less,
        /// the move happens at once. Otherwise the pair is stored and applied by a one-shot Windows
        /// Forms timer, so the Tick runs on the UI thread. Each call replaces any pending timer, so
        /// only the last pair is applied. Example: hovering A then B then C within 300 ms with a
        /// 300 ms delay highlights only C, 300 ms after the last call. Does nothing in the modal
        /// control.
        /// </summary>
        private void PreselectObjectInModel(int preselectDelay)
        {
            if (IsModal)
                return;

            if (preselectDelay <= 0)
            {
                SetModelHighlightByTviRep(m_newTviRep, true);
                SetModelHighlightByTviRep(m_oldTviRep, false);
                return;
            }

            // The old item held by the previous pending timer is un-highlighted now, because that
            // timer is about to be discarded before it fires.
            SetModelHighlightByTviRep(m_oldTviRepStoredForTimer, false);
            m_newTviRepStoredForTimer = m_newTviRep;
            m_oldTviRepStoredForTimer = m_oldTviRep;
            if (m_preselect_timer != null)
            {
                m_preselect_timer.Stop();
                m_preselect_timer.Dispose();
            }
            m_preselect_timer = new System.Windows.Forms.Timer();
            m_preselect_timer.Interval = preselectDelay;
            m_preselect_timer.Tick += delegate (object source, EventArgs e)
            {
                // The timer is stopped first so that it fires only once.
                m_preselect_timer.Stop();
                SetModelHighlightByTviRep(m_newTviRepStoredForTimer, true);
                SetModelHighlightByTviRep(m_oldTviRepStoredForTimer, false);
            };
            m_preselect_timer.Start();
        }

        /// <summary>
        /// Builds an item's children on demand: when IsNeedToProcess holds, the placeholder
        /// children are cleared and replaced with groupings built from the node's valid children.
        /// Checkbox states are then recomputed for the item and every ancestor, even when nothing
        /// was rebuilt.
        /// </summary>
        private void ProcessTviRepChildren(TviRep tviRep)
        {
            if (ActiveDocRep == null)
                return;
            
            if (IsNeedToProcess(tviRep))
            {
                // The placeholder children must be removed before CreateGrouping fills the same
                // collection.
                tviRep.TviReps.Clear();

                var ifcNodeRep = tviRep.IfcNodeRep;
                
                UpdateTviRepCheckBoxState(ifcNodeRep);

                var childrenList = GetValidChildrenList(ifcNodeRep);
                
                CreateGrouping(childrenList, tviRep.TviReps);
            }

            // The item comes first, followed by its ancestors as GetAllTviRepParents returns them.
            var tviReps = new List<TviRep> { tviRep };
            tviReps.AddRange(GetAllTviRepParents(tviRep));

            foreach (var tviRepItem in tviReps)
            {
                DetermineCheckBoxState(tviRepItem);
            }
        }

        /// <summary>
        /// Clears the node shown in the property grid and switches the shared properties panel to
        /// its empty content.
        /// </summary>
        private void ResetPropertyGrid()
        {
            m_propertyGridCurrentIfcNodeRep = null;
            Initializer.IfcSharedPanelsData.IfcPropertiesPanelCTD = Initializer.IfcSharedPanelsData.IfcPropertiesPanelEmptyCTD;
        }
        /// <summary>
        /// Removes one IFC file rep from the active document's lookups. When
        /// isNeedToRemoveByBimAccess is true, the file is first removed through BIM access, and if
        /// that fails nothing local changes. Otherwise the file is treated as already removed. An
        /// unknown key does nothing.
        /// </summary>
        private void RemoveIfcFileFromActiveDocumentByKey(int ifcFileRepKey, bool isNeedToRemoveByBimAccess)
        {
            if (ActiveDocRep == null)
                return;

            var access = McDynamicBimAccess.GetAccess();
            if (access == null)
                return;

            if (ActiveDocRep.IfcFileReps.ContainsKey(ifcFileRepKey))
            {
                var ifcFilesRep = ActiveDocRep.IfcFileReps[ifcFileRepKey];
                var isRemoved = true;

                if (isNeedToRemoveByBimAccess)
                {
                    isRemoved = access.RemoveIFC(ifcFilesRep.FilePath);
                    if (isRemoved)
                    {
                        // The hash script is regenerated only after a successful BIM-access
                        // removal.
                        UpdateActiveDocHashScript();
                    }
                }

                if (isRemoved)
                {
                    // Every node of the file is dropped from the handle and global-id maps, so
                    // later lookups cannot find its nodes. Nodes without a global id are skipped
                    // for the second map.
                    foreach (var ifcNodeRep in ifcFilesRep.IfcNodeReps)
                    {
                        var handle = ifcNodeRep.Node.Handle;
                        if (ActiveDocRep.HandlesWithIfcNodeReps.ContainsKey(handle))
                        {
                            ActiveDocRep.HandlesWithIfcNodeReps.Remove(handle);
                        }
                        var globalId = GetIfcNodeRepGlobalId(ifcNodeRep);

                        if (!string.IsNullOrEmpty(globalId) && ActiveDocRep.GlobalIdsWithIfcNodeReps.ContainsKey(globalId))
                        {
                            ActiveDocRep.GlobalIdsWithIfcNodeReps.Remove(globalId);
                        }
                    }
                    if (ActiveDocRep.IfcFileReps.Remove(ifcFileRepKey))
                    {
                        // This must be read before the path is removed from IfcPlansPaths on the
                        // next line. It flags a modal-rep update only when the removed file was
                        // not a plans path.
                        ActiveDocRep.IsNeedUpdateModalDocRep = !ActiveDocRep.IfcPlansPaths.Contains(ifcFilesRep.FilePath);
                    }
                    ActiveDocRep.IfcPlansPaths.Remove(ifcFilesRep.FilePath);
                }
            }
        }
        /// <summary>
        /// Deletes everything that is selected in the tree. The selection is sorted first into
        /// project nodes, folders and other nodes. Folders are then removed with all their files,
        /// and project nodes remove their whole file and their tree item. Other nodes are erased
        /// from the model by handle; handle-less visible items only get their grouping counts
        /// updated. Finally the catalog, the export button and the property grid are refreshed, and
        /// the change-check thread is stopped if no file is left.
        /// </summary>
        public void RemoveSelectedNodes()
        {
            if (ActiveDocRep == null)
                return;
            if (!ActiveDocRep.SelectedTviRepsWithIndices.Any() || treeView == null)
                return;

            var access = McDynamicBimAccess.GetAccess();
            if (access == null)
                return;

            var tviRepFolders = new List<TviRepFolder>();
            var projectTreeRepItems = new List<TviRep>();
            var rootTreeRepItems = new List<TviRep>();
            var handles = new List<long>();

            foreach (var item in ActiveDocRep.SelectedTviRepsWithIndices.Values)
            {
                // Project nodes and folders are handled as whole units, so their descendants are
                // not collected separately.
                if (item.IsProjectNode)
                {
                    projectTreeRepItems.Add(item);
                    continue;
                }
                if (item is TviRepFolder)
                {
                    tviRepFolders.Add((TviRepFolder)item);
                    continue;
                }
                if (item.IfcNodeRep != null)
                {
                    var ifcNodeRep = item.IfcNodeRep;
                    // A node with a positive handle is a model object to erase. A handle-less node
                    // that is visible in the tree is a grouping item whose count must change.
                    if (ifcNodeRep.Node.Handle > 0)
                    {
                        handles.Add(ifcNodeRep.Node.Handle);
                    }
                    else if (ifcNodeRep.TviRep != null && ifcNodeRep.TviRep.Visibility)
                    {
                        rootTreeRepItems.Add(ifcNodeRep.TviRep);
                    }
                    // Descendants are collected with the same rule, so erasing a parent also
                    // erases its children.
                    foreach (var childIfcNodeRep in ifcNodeRep.AllChildren)
                    {
                        if (childIfcNodeRep.Node.Handle > 0)
                        {
                            handles.Add(childIfcNodeRep.Node.Handle);
                        }
                        else if (childIfcNodeRep.TviRep != null && childIfcNodeRep.TviRep.Visibility)
                        {
                            rootTreeRepItems.Add(childIfcNodeRep.TviRep);
                        }
                    }
                }
            }

            foreach (var item in tviRepFolders)
            {
                RemoveIfcFilesByTviRepFolder(item);
            }

            foreach (var item in projectTreeRepItems)
            {
                if (item.IfcNodeRep != null)
                {
                    var ifcFileRepKey = item.IfcNodeRep.IfcFileRepKey;
                    RemoveIfcFileFromActiveDocumentByKey(ifcFileRepKey, true);

                    var parentTviRep = GetTviRepParent(item);
                    // A project item with no parent sits at the root of the document's tree. Under
                    // a non-folder parent it is not detached.
                    if (parentTviRep == null)
                    {
                        ActiveDocRep.TviReps.Remove(item);
                    }
                    else
                    {
                        if (parentTviRep is TviRepFolder)
                        {
                            parentTviRep.TviReps.Remove(item);
                        }
                    }
                }
            }

            foreach (var item in rootTreeRepItems)
            {
                UpdateGroupingTreeItemVisibleItemsCount(item, false);
            }

            if (handles.Any())
            {
                // The handles are passed to EraseObjects in descending order. Duplicates from
                // overlapping selections are not removed.
                handles = handles
                   .OrderByDescending(x => x)
                   .ToList();

                access.EraseObjects(ActiveDocRep.Id, handles);
            }

            // The catalog is rebuilt from the tree after all removals, so it matches what remains.
            UpdateVirtualCatalogPathsByTreeView();
            ButtonStateProvider.ButtonState.ButtonIMExportEnabled = access.GetImportedIfcPaths(ActiveDocRep.Id).Count() != 0;
            ResetPropertyGrid();

            if (!ActiveDocRep.IfcFileReps.Any())
            {
                InterruptExistingModelFilesChangeCheckThread();
            }
        }
        /// <summary>
        /// Removes every IFC file indexed by the folder's descendant folders, as
        /// GetAllFolderChildren returns them, then detaches the folder from its parent or from the
        /// root, refreshes the tree and updates the export button. It does nothing when nothing is
        /// selected.
        /// </summary>
        private void RemoveIfcFilesByTviRepFolder(TviRepFolder tviRepFolder)
        {
            if (ActiveDocRep == null || !ActiveDocRep.SelectedTviRepsWithIndices.Any())
                return;

            var access = McDynamicBimAccess.GetAccess();
            if (access == null)
                return;

            foreach (var folder in GetAllFolderChildren(tviRepFolder))
            {
                foreach (var ifcFileRepIndex in folder.IfcFileRepIndices)
                {
                    RemoveIfcFileFromActiveDocumentByKey(ifcFileRepIndex, true);
                }
            }

            var parentTviRep = GetTviRepParent(tviRepFolder);
            if (parentTviRep == null)
            {
                ActiveDocRep.TviReps.Remove(tviRepFolder);
            }
            else
            {
                parentTviRep.TviReps.Remove(tviRepFolder);
            }

            treeView.RefreshAllItems();
            ButtonStateProvider.ButtonState.ButtonIMExportEnabled = access.GetImportedIfcPaths(ActiveDocRep.Id).Any();
        }

        /// <summary>
        /// Removes a file index from the index list of every folder ancestor of the given folder;
        /// ancestors that are not folders are skipped.
        /// </summary>
        private void RemoveIfcFileRepIndexFromParentFolders(TviRepFolder tviRepFolder, int ifcFileRepIndex)
        {
            foreach (var parent in GetAllTviRepParents(tviRepFolder))
            {
                if (parent is TviRepFolder)
                {
                    ((TviRepFolder)parent).IfcFileRepIndices.Remove(ifcFileRepIndex);
                }
            }
        }
    }
}
