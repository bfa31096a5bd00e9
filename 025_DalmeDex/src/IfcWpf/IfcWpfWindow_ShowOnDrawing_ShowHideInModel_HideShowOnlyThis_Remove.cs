/*
 * Carries out the commands that act on the current tree selection: zooming the view to an object,
 * toggling visibility, isolating the selection, and removing nodes, folders or whole IFC files.
 * Model-side work goes through the McBimAccess returned by McDynamicBimAccess.GetAccess. m_aDocRep
 * holds the tree items, the IfcFileReps dictionary and the handle and global id maps, which must
 * be kept in step when a file is removed. RemoveSelectedNodes splits the selection into whole
 * files, folders and single objects. The helpers at the end reset panel controls, rebuild virtual
 * catalog paths and mark the collapsed visible parents of selected objects.
 */
using Pelvira;
using Pelvira.BimAccess;
using Pelvira.Geometry;
using Pelvira.BimControls.Ifc;
using Pelvira.DatabaseServices;
using DalmeDex.Events;
using Pelvira.AplicationServices;
using System.Collections.Generic;
using System;
using System.Linq;

namespace DalmeDex.IfcWpf
{
    public partial class IfcWpfWindow
    {
        #region ShowOnDrawing_SelectedIfcObject

        /// <summary>
        /// Brings the object with this handle into view. A handle of zero or below, an id that does
        /// not resolve, or an object with no bound changes nothing.
        /// </summary>
        public void ShowOnDrawing(long handle)
        {
            McBimAccess mcBimAccess = McDynamicBimAccess.GetAccess();
            if (mcBimAccess == null) { return; }
            if (m_aDocRep == null) { return; }

            // The view comes from the document with m_aDocRep's id, not from whichever document is
            // active.
            McDocument mcAplDocument = McDocument.GetDocument(m_aDocRep.Id);
            if (mcAplDocument == null) { return; }

            NativeView aplDocActiveView = mcAplDocument.ActiveView;
            if (aplDocActiveView == null) { return; }

            if (handle > 0)
            {
                McObjectId mcObjectId = McObjectId.FromHandle(handle);
                if (!mcObjectId.IsNull)
                {
                    #region настроенный ifc объект - свойство видимости у IfcNodeRep
                    // The bound reported by BIM access is tried first, and the entity's own
                    // BoundingBox is the fallback when that returns null.
                    BoundBlock bound = mcBimAccess.GetIfcObjectBound(m_aDocRep.Id, handle);
                    if (bound == null)
                    {
                        McObject mcObject = mcObjectId.GetObject();
                        if (mcObject != null)
                        {
                            McDbEntity mcDbEntity = mcObject.Cast<McDbEntity>();
                            if (mcDbEntity != null)
                            {
                                if (mcDbEntity.BoundingBox != null)
                                {
                                    bound = mcDbEntity.BoundingBox;
                                }
                            }
                        }
                    }

                    if (bound != null)
                    {
                        aplDocActiveView.MakeBoundVisible(bound);
                    }
                    #endregion настроенный ifc объект - свойство видимости у IfcNodeRep
                }
            }
        }
        #endregion ShowOnDrawing_SelectedIfcObject

        #region ShowHideInModel_SelectedTviRepsWithIndices

        /// <summary>
        /// IsAllSelectedItemsStatesTrue gives a tri-state value, and null leaves everything as it
        /// is. Otherwise the new state is its opposite, so all-on selected items are switched off.
        /// </summary>
        private void ShowHideInModel()
        {
            if (m_aDocRep == null) { return; }
            if (!m_aDocRep.SelectedTviRepsWithIndices.Any()) { return; }

            bool? areAllSelectedItemsStatesTrue = IsAllSelectedItemsStatesTrue();
            if (!areAllSelectedItemsStatesTrue.HasValue) { return; }
            foreach (TviRep tviRep in m_aDocRep.SelectedTviRepsWithIndices.Values)
            {
                // The call is made for the first enumerated selected item, and the return then
                // ends the method.
                RunCheckBoxClickActions(tviRep, !areAllSelectedItemsStatesTrue.Value); return;
            }
        }

        #endregion ShowHideInModel_SelectedTviRepsWithIndices

        #region ShowHideOnlyThis

        /// <summary>
        /// Toggles isolation. Normally visibility is true: every non-project common item is
        /// switched off, then the selection and its descendants are switched on. When the selection
        /// is already all on and nothing else is visible, visibility becomes false and the roles
        /// swap, so everything else is switched on and the selection off.
        /// </summary>
        public void ShowHideOnlyThis()
        {
            if (m_aDocRep == null) { return; }
            if (!m_aDocRep.SelectedTviRepsWithIndices.Any()) { return; }

            McBimAccess mcBimAccess = McDynamicBimAccess.GetAccess();
            if (mcBimAccess == null) { return; }

            bool? areAllSelectedItemsStatesTrue = IsAllSelectedItemsStatesTrue();
            if (!areAllSelectedItemsStatesTrue.HasValue) { return; }

            #region определяю TviRep, которые должны остаться видимыми

            // Holds the indices of selected non-project items plus all their descendants. Project
            // nodes are left out, so a file's root never joins the isolation set.
            HashSet<int> selectedTviRepsWithIndices = new HashSet<int>();
            foreach (TviRep tviRep in m_aDocRep.SelectedTviRepsWithIndices.Values)
            {
                if (tviRep.IsProjectNode == false)
                {
                    selectedTviRepsWithIndices.Add(tviRep.Index);

                    foreach (TviRep childTviRep in GetAllTviRepChildren(tviRep))
                    {
                        selectedTviRepsWithIndices.Add(childTviRep.Index);
                    }
                }
            }
            #endregion

            // allVisible starts true and is cleared when any item outside the selection is visible.
            bool allVisible = true;

            //все TviReps со всеми дочерними
            HashSet<int> tviRepsWithIndices = new HashSet<int>();
            foreach (int tviIndex in m_aDocRep.TviRepsWithIndices.Keys)
            {
                TviRep tviRep = m_aDocRep.TviRepsWithIndices[tviIndex];
                if (tviRep.IsProjectNode == false)
                {
                    tviRepsWithIndices.Add(tviIndex);
                    // Only TviRepCommon items with a node count, and the check stops running once
                    // allVisible is false.
                    if (allVisible && !selectedTviRepsWithIndices.Contains(tviIndex) && tviRep is TviRepCommon && tviRep.IfcNodeRep != null && tviRep.IfcNodeRep.Visibility)
                    {
                        allVisible = false;
                    }
                }
            }
            bool visibility = true; //все визимы
            // Example: item A is selected and on, and item B is unselected and hidden. allVisible
            // stays true and the selection is all on, so visibility becomes false, and the loops
            // below show B and hide A.
            if ((bool)areAllSelectedItemsStatesTrue && allVisible)
            {
                visibility = !visibility; //все выделенные 
            }

            // Order matters: every non-project item is first set to !visibility, then the selected
            // set is overwritten with visibility, so the selection ends with its own state.
            foreach (int tviRepIndex in tviRepsWithIndices)
            {
                if (m_aDocRep.TviRepsWithIndices.ContainsKey(tviRepIndex))
                {
                    TviRep tviRep = m_aDocRep.TviRepsWithIndices[tviRepIndex];
                    if (tviRep is TviRepCommon)
                    {
                        ChangeCheckBoxStateByTviRep(tviRep, !visibility);
                    }
                }
            }
            foreach (int tviRepIndex in selectedTviRepsWithIndices)
            {
                if (m_aDocRep.TviRepsWithIndices.ContainsKey(tviRepIndex))
                {
                    TviRep tviRep = m_aDocRep.TviRepsWithIndices[tviRepIndex];
                    if (tviRep is TviRepCommon)
                    {
                        ChangeCheckBoxStateByTviRep(tviRep, visibility);
                    }
                }
            }

            #region change visibility in IfcEntitiesNodes;   key - ifcFileRepKey; visibility

            // Nodes are grouped per file key by whether Visibility equals the target. Since
            // Visibility is a bool, nodes in visibleGuids are sent visibility and the rest are
            // sent !visibility. Each node therefore receives its current Visibility value, in at
            // most two calls per file.
            Dictionary<int, HashSet<Guid>> invisibleGuids = new Dictionary<int, HashSet<Guid>>();    
            Dictionary<int, HashSet<Guid>> visibleGuids = new Dictionary<int, HashSet<Guid>>();

            foreach (var ifcFileRepPair in m_aDocRep.IfcFileReps)
            {
                int ifcFileRepKey = ifcFileRepPair.Key;
                IfcFileRep ifcFileRep = ifcFileRepPair.Value;

                foreach (IfcNodeRep ifcNodeRep in ifcFileRep.IfcNodeReps)
                {
                    // Project nodes are skipped here as well, matching how the tree loops above
                    // exclude them.
                    if (IsProjectIfcNodeRep(ifcNodeRep))
                    {
                        continue; //тот же ifcProject
                    }

                    if (ifcNodeRep.Visibility == visibility)
                    {
                        if (visibleGuids.ContainsKey(ifcFileRepKey))
                        {
                            visibleGuids[ifcFileRepKey].Add(ifcNodeRep.Node.Id);
                        }
                        else
                        {
                            visibleGuids.Add(ifcFileRepKey, new HashSet<Guid>() { ifcNodeRep.Node.Id });
                        }
                    }
                    else
                    {
                        if (invisibleGuids.ContainsKey(ifcFileRepKey))
                        {
                            invisibleGuids[ifcFileRepKey].Add(ifcNodeRep.Node.Id);
                        }
                        else
                        {
                            invisibleGuids.Add(ifcFileRepKey, new HashSet<Guid>() { ifcNodeRep.Node.Id });
                        }
                    }
                }
            }
            foreach (KeyValuePair<int, HashSet<Guid>> invisibleGuidsBykey in invisibleGuids)
            {
                // The keys come from IfcFileReps itself, so the indexer lookup finds them.
                mcBimAccess.SetNodesVisibility(m_aDocRep.Id, m_aDocRep.IfcFileReps[invisibleGuidsBykey.Key].FilePath, invisibleGuidsBykey.Value.ToArray(), !visibility);
            }
            foreach (KeyValuePair<int, HashSet<Guid>> visibleGuidsBykey in visibleGuids)
            {
                mcBimAccess.SetNodesVisibility(m_aDocRep.Id, m_aDocRep.IfcFileReps[visibleGuidsBykey.Key].FilePath, visibleGuidsBykey.Value.ToArray(), visibility);
            }
            #endregion change visibility in IfcEntitiesNodes; key - ifcFileRepKey; visibility
        }

        #endregion ShowHideOnlyThis

        #region RemoveSelectedNodes

        /// <summary>
        /// Removes the file stored under the key from local state. When isNeedToRemoveByBimAccess
        /// is true, the file is first removed from the model. If RemoveIFC reports failure, the
        /// local maps stay untouched. With false, only the local state is removed.
        /// </summary>
        private void RemoveIfcFileFromActiveDocumentByKey(int ifcFileRepKey, bool isNeedToRemoveByBimAccess)
        {
            if (m_aDocRep == null) { return; }

            McBimAccess mcBimAccess = McDynamicBimAccess.GetAccess();
            if (mcBimAccess == null) { return; }

            if (m_aDocRep.IfcFileReps.ContainsKey(ifcFileRepKey))
            {
                IfcFileRep ifcFileRep = m_aDocRep.IfcFileReps[ifcFileRepKey];
                bool ifcModelRemoved = true;
                if (isNeedToRemoveByBimAccess)
                {
                    ifcModelRemoved = mcBimAccess.RemoveIFC(ifcFileRep.FilePath);
                    if (ifcModelRemoved)
                    {
                        UpdateActiveDocHashScript();
                    }
                }
                if (ifcModelRemoved)
                {
                    // Removes each node's handle and global id entries, so later lookups cannot
                    // return nodes of the removed file.
                    foreach (IfcNodeRep ifcNodeRep in ifcFileRep.IfcNodeReps)
                    {
                        long nodeRepMCoObjectIdHandle = ifcNodeRep.Node.Handle;
                        if (m_aDocRep.HandlesWithIfcNodeReps.ContainsKey(nodeRepMCoObjectIdHandle))
                        {
                            m_aDocRep.HandlesWithIfcNodeReps.Remove(nodeRepMCoObjectIdHandle);
                        }
                        string globalId = GetIfcNodeRepGlobalId(ifcNodeRep);
                        if (!string.IsNullOrEmpty(globalId))
                        {
                            if (m_aDocRep.GlobalIdsWithIfcNodeReps.ContainsKey(globalId))
                            {
                                m_aDocRep.GlobalIdsWithIfcNodeReps.Remove(globalId);
                            }
                        }
                    }
                    // IsNeedUpdateModalDocRep is set only when the file rep was actually removed,
                    // and it becomes true when the path is not a plan path. The Contains check
                    // must run before the path is removed from IfcPlansPaths, or it would always
                    // be false and the flag always true.
                    if (m_aDocRep.IfcFileReps.Remove(ifcFileRepKey))
                    {
                        m_aDocRep.IsNeedUpdateModalDocRep = !m_aDocRep.IfcPlansPaths.Contains(ifcFileRep.FilePath);
                    }
                    m_aDocRep.IfcPlansPaths.Remove(ifcFileRep.FilePath);
                }

            }
        }

        /// <summary>
        /// Sorts the selection into three groups. Project nodes have their whole file removed, and
        /// folders lose every file below them. Other items have their node and all descendants
        /// erased from the model by handle. Nodes without a positive handle are not erased; visible
        /// ones are collected so their grouping counters can be lowered.
        /// </summary>
        public void RemoveSelectedNodes()
        {
            if (m_aDocRep == null) { return; }
            if (!m_aDocRep.SelectedTviRepsWithIndices.Any()) { return; }
            if (treeView == null) { return; }

            McBimAccess mcBimAccess = McDynamicBimAccess.GetAccess();
            if (mcBimAccess == null) { return; }

            List<TviRepFolder> tviRepFolders = new List<TviRepFolder>();
            List<TviRep> tviReps = new List<TviRep>();
            List<TviRep> invisibleTviReps = new List<TviRep>();
            List<long> handles = new List<long>();
            foreach (TviRep tviRep in m_aDocRep.SelectedTviRepsWithIndices.Values)
            {
                // A project node stands for a whole file, so it goes to the file-removal list
                // instead of having its objects erased one by one.
                if (tviRep.IsProjectNode)
                {
                    tviReps.Add(tviRep);
                }
                else
                {
                    if (tviRep is TviRepFolder)
                    {
                        tviRepFolders.Add(tviRep as TviRepFolder);
                    }
                    else
                    {
                        if (tviRep.IfcNodeRep != null)
                        {
                            IfcNodeRep rootNodeRep = tviRep.IfcNodeRep;

                            // The node's own handle is queued for erasing when positive, and the
                            // same rule is applied to every node in AllChildren.
                            if (rootNodeRep.Node.Handle > 0)
                            {
                                handles.Add(rootNodeRep.Node.Handle);
                            }
                            else
                            {
                                // A node with no model object is not erased. If its tree item is
                                // currently visible, it is queued so
                                // UpdateGroupingTreeItemVisibleItemsCount can be called for it
                                // with state false.
                                if (rootNodeRep.TviRep != null)
                                {
                                    if (rootNodeRep.TviRep.Visibility)
                                    {
                                        invisibleTviReps.Add(rootNodeRep.TviRep as TviRep);
                                    }
                                }
                            }
                            foreach (IfcNodeRep childNodeRep in rootNodeRep.AllChildren)
                            {
                                if (childNodeRep.Node.Handle > 0)
                                {
                                    handles.Add(childNodeRep.Node.Handle);
                                }
                                else
                                {
                                    if (childNodeRep.TviRep != null)
                                    {
                                        if (childNodeRep.TviRep.Visibility)
                                        {
                                            invisibleTviReps.Add(childNodeRep.TviRep as TviRep);
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            foreach (TviRepFolder tviRepFolder in tviRepFolders)
            {
                RemoveIfcFilesByTviRepFolder(tviRepFolder);
            }

            #region TviRep.IsProjectNode but !TviRep.IsRootTviRep (вложена в другую TviRep)
            // The file is removed from the model and from local state, then the item is detached
            // from the root collection or from its folder parent. A parent of any other kind keeps
            // the item.
            foreach (TviRep tviRep in tviReps)
            {
                if (tviRep.IfcNodeRep != null)
                {
                    int ifcFileRepKey = tviRep.IfcNodeRep.IfcFileRepKey;

                    RemoveIfcFileFromActiveDocumentByKey(ifcFileRepKey, true);
                    TviRep parentTviRep = GetTviRepParent(tviRep);

                    if (parentTviRep == null)
                    {
                        m_aDocRep.TviReps.Remove(tviRep);
                    }
                    else if (parentTviRep is TviRepFolder)
                    {
                        parentTviRep.TviReps.Remove(tviRep);
                    }

                }
            }
            #endregion TviRep.IsProjectNode but !TviRep.IsRootTviRep (вложена в другую TviRep)

            foreach (TviRep tviRep in invisibleTviReps)
            {
                UpdateGroupingTreeItemVisibleItemsCount(tviRep, state: false);
            }
            if (handles.Count != 0)
            {
                // The handles are passed to EraseObjects in descending order, so 12, 30 and 7 are
                // sent as 30, 12, 7.
                handles = handles.OrderByDescending(x => x).ToList();
                mcBimAccess.EraseObjects(m_aDocRep.Id, handles);
            }
            // Catalog paths are rebuilt from the tree only when folders are shown.
            if (m_aDocRep.IsShowFolders)
            {
                UpdateVirtualCatalogPathsByTreeView();
            }
            UpdateButtonImportIfcBottomVisibility(); //после удаления
            // The export button stays enabled only while the document still reports imported IFC
            // paths.
            IfcButtonStateProvider.ButtonState.ButtonIMExportEnabled = (mcBimAccess.GetImportedIfcPaths(m_aDocRep.Id).Count() != 0) ? true : false;

            // The grid is reset because the node it showed may have just been removed.
            ResetPropertyGrid();

            // When no file reps remain, the file-change check thread is interrupted.
            if (!m_aDocRep.IfcFileReps.Any()) //все удалили - билдер может оставаться
            {
                InterruptExistingModelFilesChangeCheckThread();
            }
        }

        /// <summary>
        /// Removes every file index listed on the folders returned by GetAllFolderChildren, then
        /// detaches the folder from its parent or from the root collection and refreshes the tree.
        /// It returns early when nothing is selected.
        /// </summary>
        private void RemoveIfcFilesByTviRepFolder(TviRepFolder tviRepFolder) //for section with 'Folders'
        {
            if (m_aDocRep == null) { return; }
            if (!m_aDocRep.SelectedTviRepsWithIndices.Any()) { return; }

            McBimAccess mcBimAccess = McDynamicBimAccess.GetAccess();
            if (mcBimAccess == null) { return; }

            foreach (TviRepFolder allFolderChild in GetAllFolderChildren(tviRepFolder))
            {
                foreach (int ifcRepIndex in allFolderChild.IfcFileRepIndices)
                {
                    RemoveIfcFileFromActiveDocumentByKey(ifcRepIndex, true);
                }
            }
            TviRep parentTviRep = GetTviRepParent(tviRepFolder);
            if (parentTviRep == null)
            {
                m_aDocRep.TviReps.Remove(tviRepFolder);
            }
            else
            {
                parentTviRep.TviReps.Remove(tviRepFolder);
            }

            treeView.RefreshAllItems();
            UpdateButtonImportIfcBottomVisibility();
            IfcButtonStateProvider.ButtonState.ButtonIMExportEnabled = (mcBimAccess.GetImportedIfcPaths(m_aDocRep.Id).Count() != 0) ? true : false;
        }

        /// <summary>
        /// Removes the index from IfcFileRepIndices of every folder among GetAllTviRepParents, so
        /// no ancestor keeps listing the file. Parents that are not folders are skipped.
        /// </summary>
        private void RemoveIfcFileRepIndexFromParentFolders(TviRepFolder tviRepFolder, int ifcFileRepIndex)
        {
            foreach (TviRep tviRepParent in GetAllTviRepParents(tviRepFolder))
            {
                if (tviRepParent is TviRepFolder)
                {
                    (tviRepParent as TviRepFolder).IfcFileRepIndices.Remove(ifcFileRepIndex);
                }
            }
        }

        /// <summary>
        /// Disables every panel button, moves the grouping combo box to its first entry when it has
        /// any and disables it, and collapses the import grid.
        /// </summary>
        private void ResetIfcPanelControls()
        {
            IfcButtonStateProvider.ButtonState.ButtonImportIfcEnabled = false;
            IfcButtonStateProvider.ButtonState.ButtonShowOnDrawingEnabled = false;
            IfcButtonStateProvider.ButtonState.ButtonShowHideInModelEnabled = false;
            IfcButtonStateProvider.ButtonState.ButtonShowHideOnlyThisEnabled = false;
            IfcButtonStateProvider.ButtonState.ButtonGroupingEnabled = false;
            IfcButtonStateProvider.ButtonState.ButtonIMExportEnabled = false;
            IfcButtonStateProvider.ButtonState.ButtonIMImportEnabled = false;
            IfcButtonStateProvider.ButtonState.ButtonIfcImportSettingsEnabled = false;

            if (comboBoxGrouping != null)
            {
                if (comboBoxGrouping.Items.Count > 0)
                {
                    comboBoxGrouping.SelectedIndex = 0;
                }
                comboBoxGrouping.IsEnabled = false;
            }
            if (gridImportIfc != null)
            {
                gridImportIfc.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The marks are cleared before the selection check, so an empty selection leaves no stale
        /// marks. Each selected object then marks the tree item returned by
        /// GetNearVisibleNotExpandedTviParent, when there is one.
        /// </summary>
        public void UpdateNearVisibleNotExpandedTviParents()
        {
            if (m_aDocRep == null) { return; }

            ResetNearVisibleNotExpandedTviRepParents();

            if (!m_aDocRep.SelectedMcObjectIds.Any()) {  return; }

            foreach (McObjectId mcObjectId in m_aDocRep.SelectedMcObjectIds.Keys)
            {
                TviRep tviRepToExpand = GetNearVisibleNotExpandedTviParent(mcObjectId);
                if (tviRepToExpand != null)
                {
                    m_aDocRep.NearVisibleNotExpandedParents.Add(tviRepToExpand);
                    tviRepToExpand.IsNearVisibleNotExpandedTviParent = true;
                }
            }
        }

        /// <summary>
        /// Rebuilds the catalog map from scratch. First, every folder for which
        /// GetAllFolderChildren returns exactly one entry is registered with an empty file list.
        /// Then each file with a non-null VirtualCatalogPath is appended under that path, and the
        /// entry is created when missing. Example: two files under "A/B" end up as one key "A/B"
        /// holding both file paths.
        /// </summary>
        private void UpdateVirtualCatalogPathsByTreeView()
        {
            if (m_aDocRep == null) { return; }

            m_aDocRep.VirtualCatalogPathsClear();
            
            foreach (TviRepFolder tviRepFolder in GetAllFolders())
            {
                if (GetAllFolderChildren(tviRepFolder).Count == 1)
                {
                    m_aDocRep.VirtualCatalogPathsAdd(GetFolderFullPath(tviRepFolder), new List<string>());
                }
            }
            foreach (IfcFileRep ifcFileRep in m_aDocRep.IfcFileReps.Values)
            {
                if (ifcFileRep.VirtualCatalogPath != null)
                {
                    string ifcFileRepPath = ifcFileRep.FilePath;
                    string vCatalogPath = ifcFileRep.VirtualCatalogPath;

                    if (m_aDocRep.VirtualCatalogPathsContainsKey(vCatalogPath))
                    {
                        m_aDocRep.VirtualCatalogPathsGetValue(vCatalogPath).Add(ifcFileRepPath);
                    }
                    else
                    {
                        m_aDocRep.VirtualCatalogPathsAdd(vCatalogPath, new List<string>() { ifcFileRepPath });
                    }
                }
            }

        }

        /// <summary>
        /// The flag is cleared on every marked item before the list is emptied, so no item keeps
        /// the flag after leaving the list.
        /// </summary>
        public void ResetNearVisibleNotExpandedTviRepParents()
        {
            if (m_aDocRep == null) { return; }

            foreach (TviRep tviRep in m_aDocRep.NearVisibleNotExpandedParents)
            {
                tviRep.IsNearVisibleNotExpandedTviParent = false;
            }
            m_aDocRep.NearVisibleNotExpandedParents.Clear();
        }

        #endregion RemoveSelectedNodes

    }
}
