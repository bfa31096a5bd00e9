/*
 * Builds and queries the IFC tree for the window, and pushes visibility, check-box, highlight and
 * BCF viewpoint state back to the model. Folder helpers walk the TviRep hierarchy under
 * ActiveDocRep. Lookup helpers turn a node's integer property values into strings held in
 * ActiveDocRep.GroupingValues, and map handles and global ids to IfcNodeReps. State setters keep
 * IfcNodeRep flags, their TviReps and the change-tracking dictionary in step, moving down to
 * descendants and then up to ancestors. Almost every member reads ActiveDocRep and quietly does
 * nothing, or returns an empty or default result, when it is null.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using IFC;
using DalmeDex.IFC.IfcStructureClasses;
using DalmeDex.IFC.TreeViewClasses;
using Pelvira;
using Pelvira.Runtime;
using Pelvira.BimAccess;
using Pelvira.DatabaseServices;


using System.Collections.Generic;
using System.Collections.ObjectModel;

using System.Linq;

using System.Runtime.InteropServices;
using Pelvira.AplicationServices;

using Pelvira.Runtime.DocumentVariable;

using System.Linq.Expressions;

using DalmeDex.IFC.Schema;

using System.Windows.Controls.Primitives;

using DalmeDex.IFC.ButtonState;

using DalmeDex.IFC.GD;
using System.Xml.Serialization;

using DalmeDex.IFC.Archive;
using Pelvira.EntityServices;
using Pelvira.BimControls;
using mapi;
using System.Windows.Interop;
using System.Windows.Documents;

using WBox = System.Windows.Forms.MessageBox;
using Pelvira.UI;
using System.Drawing.Printing;

using Pelvira.AplicationServices.UI;
using ButtonState = System.Windows.Forms.ButtonState;
using static DalmeDex.IFC.ButtonState.ButtonStateProvider;
using static DalmeDex.IFC.ButtonState.ButtonStateSupport;

namespace DalmeDex.IFC
{
    public partial class IfcWindow : UserControl, IWpfNetBimTreeView, IDisposable
    {
        /// <summary>
        /// Returns the given folder followed by every nested folder, depth first in pre-order. Only
        /// TviRepFolder children are descended into, so folders below a non-folder item are not
        /// reached. A null argument gives an empty list.
        /// </summary>
        List<TviRepFolder> GetAllFolderChildren(TviRepFolder tviRepFolder)
        {
            List<TviRepFolder> folders = new List<TviRepFolder>();
            if(tviRepFolder != null)
            {
                folders.Add(tviRepFolder);
                // Each subfolder's whole subtree is appended before the next sibling is visited,
                // so the list keeps tree order: A, A/B, A/B/C, A/D.
                foreach(TviRep rep in tviRepFolder.TviReps)
                {
                    if(rep is TviRepFolder)
                    {
                        folders.AddRange(GetAllFolderChildren(rep as TviRepFolder));
                    }
                }
            }

            return folders;
        }

        /// <summary>
        /// Collects all folders of the active document by starting a GetAllFolderChildren walk at
        /// each top-level folder. Top-level non-folder items are skipped entirely, along with
        /// anything beneath them.
        /// </summary>
        List<TviRepFolder> GetAllFolders()
        {
            List<TviRepFolder> folders = new List<TviRepFolder>();
            if(ActiveDocRep != null)
            {
                foreach(var tviRep in ActiveDocRep.TviReps)
                {
                    if(tviRep is TviRepFolder)
                    {
                        folders.AddRange(GetAllFolderChildren(tviRep as TviRepFolder));
                    }
                }
            }

            return folders;
        }

        /// <summary>
        /// Climbs the visual tree until it reaches the nearest TreeViewItem ancestor of a templated
        /// control. It returns null if the root is reached first.
        /// </summary>
        private TreeViewItem GetControlTviParent(Control control)
        {

            // The search starts at the parent, so the control itself is never returned even if it
            // is a TreeViewItem.
            DependencyObject parent = System.Windows.Media.VisualTreeHelper.GetParent(control);
            while (parent != null && !(parent is TreeViewItem))
            {
                parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
            }

            return parent as TreeViewItem;
        }

        /// <summary>
        /// Returns at most one index. A grouping node gets its value for the grouping property, or
        /// -1 when it has no such property. A node that IsNonGroupingIfcNodeRep rejects gets an
        /// empty list.
        /// </summary>
        private List<int> GetGroupingIndices(KeyValuePair<int, GroupingElement> groupingKvp, IfcNodeRep ifcNodeRep)
        {
            List<int> groupingIndices = new List<int>();

            bool isNonGroupingIfcNodeRep = IsNonGroupingIfcNodeRep(ifcNodeRep);

            if (ifcNodeRep.PropertiesValues.ContainsKey(groupingKvp.Key))
            {
                if (!isNonGroupingIfcNodeRep)
                {
                    groupingIndices.Add(ifcNodeRep.PropertiesValues[groupingKvp.Key]);
                }
            }
            else
            {
                if (!isNonGroupingIfcNodeRep)
                {
                    // -1 is the placeholder for a node that lacks the grouping property, so these
                    // nodes can still be placed under a group.
                    groupingIndices.Add(-1);
                }
            }

            return groupingIndices;
        }

        /// <summary>
        /// Turns a GroupTemplate into a TviRepGroup by recursion. Nested group templates are added
        /// first and direct nodes after them, so subgroups come before elements in the group's
        /// children. Returns null when CreateTviRepGroup gives none, and a nested template that
        /// yields null is dropped.
        /// </summary>
        private TviRepGroup GetGroupingTreeItem(DocRep docRep, GroupTemplate gTemplate, bool isExpandable)
        {
            TviRepGroup tviRepGroup = CreateTviRepGroup(gTemplate.PropertyIndex, gTemplate.ValueIndex);

            if (tviRepGroup != null)
            {
                foreach (GroupTemplate ngr in gTemplate.NestedGroupTemplates)
                {
                    TviRepGroup trgroup = GetGroupingTreeItem(docRep, ngr, isExpandable);
                    if (trgroup != null)
                    {
                        tviRepGroup.TviReps.Add(trgroup);
                    }
                }

                foreach (IfcNodeRep node in gTemplate.IfcNodeReps)
                {
                    if (node != null)
                    {
                        tviRepGroup.TviReps.Add(CreateTviRep(node));
                    }
                }



                // The group's check box is worked out from every non-null node in the whole
                // template subtree, not only its direct children. The HashSet counts a node found
                // in several nested templates once.
                HashSet<IfcNodeRep> notNullNodesRecursive = GetNotNullIfcNodeReps(gTemplate);
                bool? bls = DetermineCheckBoxStateByNodeChildren(notNullNodesRecursive.ToList());
                tviRepGroup.CheckBoxState = bls;
            }

            return tviRepGroup;
        }

        /// <summary>
        /// Gathers the non-null nodes of a template and of all its nested templates, recursively.
        /// Set semantics remove duplicates, and null entries are skipped at every level.
        /// </summary>
        private HashSet<IfcNodeRep> GetNotNullIfcNodeReps(GroupTemplate groupTemplate)
        {
            HashSet<IfcNodeRep> result = new HashSet<IfcNodeRep>();

            foreach (var child in groupTemplate.IfcNodeReps)
            {
                if (child != null)
                {
                    result.Add(child);
                }
            }

            foreach (var child in groupTemplate.NestedGroupTemplates)
            {
                foreach(var childChild in GetNotNullIfcNodeReps(child))
                {
                    result.Add(childChild);
                }
            }

            return result;
        }

        /// <summary>
        /// Picks which descendants of a node appear as its children in the tree. With no grouping
        /// pattern these are just the direct children. With no active document the result is empty.
        /// </summary>
        private List<IfcNodeRep> GetValidChildrenList(IfcNodeRep ifcNodeRep)
        {
            List<IfcNodeRep> ifcNodeReps = new List<IfcNodeRep>();

            if (ActiveDocRep != null)
            {
                if (ActiveDocRep.GroupingPattern.Any())
                {
                    foreach (IfcNodeRep child in ifcNodeRep.Children)
                    {
                        // A non-grouping child is kept only when its type index is a key of the
                        // grouping pattern. Otherwise it is replaced by its own valid descendants,
                        // which pulls them up a level. Example: with pattern keys {7}, a child of
                        // type 9 holding a type-7 grandchild contributes only that grandchild.
                        if (IsNonGroupingIfcNodeRep(child))
                        {
                            // Valid childs are only those what is used in grouping pattern
                            bool isValidGroupingNode = false;
                            // A child with no property 5 counts as not matching the pattern, so it
                            // is flattened away as well.
                            if (child.PropertiesValues.ContainsKey(5)) // IfcObjectType or 5 index
                            {
                                int childTypeIndex = child.PropertiesValues[5];
                                isValidGroupingNode = ActiveDocRep.GroupingPattern.Exists(x => x.Key == childTypeIndex);
                            }

                            if(isValidGroupingNode)
                            {
                                ifcNodeReps.Add(child);
                            }
                            else
                            {
                                ifcNodeReps.AddRange(GetValidChildrenList(child));
                            }
                        }
                        else
                        {

                            // A grouping child is kept, and its valid descendants are also added
                            // to the same flat list right after it.
                            ifcNodeReps.Add(child);
                            ifcNodeReps.AddRange(GetValidChildrenList(child));
                        }
                    }
                }
                else
                {
                    ifcNodeReps.AddRange(ifcNodeRep.Children);
                }
            }

            return ifcNodeReps;
        }

        public DocRep GetActiveDocRep()
        {
            return ActiveDocRep;
        }

        /// <summary>
        /// Resolves the node's export id in two steps. Its property 11 holds an index into
        /// ActiveDocRep.GroupingValues[11], and the string found there is parsed as an int.
        /// Example: PropertiesValues[11] = 3 and GroupingValues[11][3] = "42" gives 42.
        /// </summary>
        public int GetIfcNodeRepIfcId(IfcNodeRep ifcNodeRep)
        {
            int ifcExportId = -1;

            if (ifcNodeRep != null)
            {
                if (ActiveDocRep != null)
                {
                    int indexIfcExportId = 11; // IfcExportAs
                    // The chain of && stops at the first missing key, so no lookup can throw. Any
                    // miss, or a string that does not parse such as "abc", leaves the result at
                    // -1.
                    if (indexIfcExportId > 0 && ifcNodeRep.PropertiesValues.ContainsKey(indexIfcExportId) && ActiveDocRep.GroupingValues.ContainsKey(indexIfcExportId)
                        && ActiveDocRep.GroupingValues[indexIfcExportId].ContainsKey(ifcNodeRep.PropertiesValues[indexIfcExportId])
                        && Int32.TryParse(ActiveDocRep.GroupingValues[indexIfcExportId][ifcNodeRep.PropertiesValues[indexIfcExportId]], out int ifcId))
                    {
                        ifcExportId = ifcId;
                    }
                }
            }

            return ifcExportId;
        }

        /// <summary>
        /// Uses the same two-step lookup as GetIfcNodeRepIfcId but with property 12, and returns
        /// the string as stored without parsing it. Returns null when the node, the active document
        /// or any key is missing.
        /// </summary>
        public string GetIfcNodeRepGlobalId(IfcNodeRep ifcNodeRep)
        {
            string ifcGlobalId = null;

            if (ifcNodeRep != null)
            {
                if (ActiveDocRep != null)
                {
                    int indexIfcExportId = 12; // IfcGlobalId
                    if (indexIfcExportId > 0 && ifcNodeRep.PropertiesValues.ContainsKey(indexIfcExportId) && ActiveDocRep.GroupingValues.ContainsKey(indexIfcExportId)
                        && ActiveDocRep.GroupingValues[indexIfcExportId].ContainsKey(ifcNodeRep.PropertiesValues[indexIfcExportId]))
                    {
                        ifcGlobalId = ActiveDocRep.GroupingValues[indexIfcExportId][ifcNodeRep.PropertiesValues[indexIfcExportId]];
                    }
                }
            }

            return ifcGlobalId;
        }

        /// <summary>
        /// Maps model object ids to nodes through HandlesWithIfcNodeReps and then keys each node by
        /// its global id. Ids with no mapped node, or whose node has a null or empty global id, are
        /// skipped. When two nodes share a global id, the first in input order is kept.
        /// </summary>
        public Dictionary<string, IfcNodeRep> GetIfcNodeRepGlobalIds(List<McObjectId> mcObjectIds)
        {
            Dictionary<string, IfcNodeRep> ifcGlobalIds = new Dictionary<string, IfcNodeRep>();

            if (mcObjectIds.Count > 0)
            {
                DocRep activeDocRep = GetActiveDocRep();
                if (activeDocRep != null && activeDocRep.HandlesWithIfcNodeReps != null && activeDocRep.HandlesWithIfcNodeReps.Count > 0)
                {
                    foreach (McObjectId mcoIfcNodeRep in mcObjectIds)
                    {
                        if (activeDocRep.HandlesWithIfcNodeReps.ContainsKey(mcoIfcNodeRep.Handle))
                        {
                            IfcNodeRep ifcNodeRep = activeDocRep.HandlesWithIfcNodeReps[mcoIfcNodeRep.Handle];

                            string ifcGlobalId = GetIfcNodeRepGlobalId(ifcNodeRep);
                            // The ContainsKey guard stops Dictionary.Add from throwing on a
                            // repeated global id.
                            if(!String.IsNullOrEmpty(ifcGlobalId) && !ifcGlobalIds.ContainsKey(ifcGlobalId))
                            {
                                ifcGlobalIds.Add(ifcGlobalId, ifcNodeRep);
                            }
                        }
                    }
                }
            }

            return ifcGlobalIds;
        }

        /// <summary>
        /// Looks a node up in the active document's global-id index. Returns null when there is no
        /// document, no index or no entry.
        /// </summary>
        public IfcNodeRep GetIfcNodeRepByGlobalId(string ifcGlobalId)
        {
            IfcNodeRep result = null;
            if (ActiveDocRep != null && ActiveDocRep.GlobalIdsWithIfcNodeReps != null)
            {
                if (ActiveDocRep.GlobalIdsWithIfcNodeReps.ContainsKey(ifcGlobalId))
                {
                    result = ActiveDocRep.GlobalIdsWithIfcNodeReps[ifcGlobalId];
                }
            }

            return result;
        }

        /// <summary>
        /// False maps to Collapsed rather than Hidden, so a hidden control also gives up its layout
        /// space.
        /// </summary>
        private Visibility GetControlVisibilityByBool(bool boolValue)
        {
            Visibility result = Visibility.Collapsed;

            if (boolValue)
                result = Visibility.Visible;

            return result;
        }

        /// <summary>
        /// Returns the folder's name, or an empty string for a null folder or a null name. The
        /// empty result lets callers concatenate it without null checks.
        /// </summary>
        private string GetFolderText(TviRepFolder tviRepFolder)
        {
            string folderText = string.Empty;
            if (tviRepFolder != null)
            {
                if (tviRepFolder.Name != null)
                {
                    string folderName = tviRepFolder.Name;
                    if (!string.IsNullOrEmpty(folderName))
                    {
                        folderText += folderName;
                    }
                }
            }
            return folderText;
        }

        /// <summary>
        /// Builds a backslash-separated path by prefixing parent folder names until a parent that
        /// is not a TviRepFolder is reached. Example: folder "C" under "B" under "A" under the
        /// document gives "A\B\C". A parent with no name adds an empty segment, such as "\C".
        /// </summary>
        private string GetFolderFullPath(TviRepFolder tviRepFolder)

        {
            string fullPath = GetFolderText(tviRepFolder);
            TviRep parentTviRepFolder = tviRepFolder.Parent;
            while (parentTviRepFolder is TviRepFolder)
            {
                fullPath = string.Format(@"{0}\{1}", GetFolderText(parentTviRepFolder as TviRepFolder), fullPath);

                parentTviRepFolder = (parentTviRepFolder as TviRepFolder).Parent;
            }
            return fullPath;
        }

        /// <summary>
        /// Sums the grouping node index counts of all files, which gives the number of progress
        /// steps for building grouping nodes.
        /// </summary>
        public int GetTreeViewProgressReporterStepsCountByGroupingNodeReps(ICollection<IfcFileRep> ifcFileReps)
        {
            int totalReturnValue = 0;
            foreach (var pair in ifcFileReps)
            {
                totalReturnValue += pair.GroupingNodeIndices.Count;
            }

            return totalReturnValue;
        }

        /// <summary>
        /// Sums, for one grouping pattern key, how many node indices each file holds of that type.
        /// Files with no entry for the key add nothing. Example: counts 4 and 6 in two files give
        /// 10.
        /// </summary>
        public int GetTreeViewProgressReporterStepsCountByGroupingPatternKey(ICollection<IfcFileRep> ifcFileReps, int groupingPatternKey)
        {
            int totalReturnValue = 0;
            foreach (var pair in ifcFileReps)
            {
                if (pair.NodeIndicesByType.ContainsKey(groupingPatternKey))
                {
                    totalReturnValue += pair.NodeIndicesByType[groupingPatternKey].Count;
                }
            }

            return totalReturnValue;
        }

        /// <summary>
        /// Counts the run of folders at the start of the collection. This is where a new folder
        /// goes so that folders stay ahead of other items. Example: [folder, folder, node, folder]
        /// gives 2, and an empty collection gives 0.
        /// </summary>
        private int GetFolderInsertIndex(ObservableCollection<TviRep> tviRepCollection)
        {
            int insertIndex = 0;

            foreach(var tviRep in tviRepCollection)
            {
                if (!(tviRep is TviRepFolder))
                    break;
                
                insertIndex++;
            }

            return insertIndex;
        }

        /// <summary>
        /// Wires the window's own Loaded, Unloaded and KeyDown handlers. Application-wide
        /// GlobalEvents handlers are added only when the window is not modal.
        /// </summary>
        private void SetIfcWindowInteraction()
        {
            this.Loaded += IfcWindow_Loaded;
            this.Unloaded += IfcWindow_Unloaded;

            this.KeyDown += IfcWindow_KeyDown;

            // A modal window returns here, so it receives no global document or selection events
            // and does not enable the IFC properties button.
            if (IsModal)
            {
                return;
            }

            GlobalEvents.CommandStart += GlobalEvents_CommandStart;
            GlobalEvents.CommandEnded += GlobalEvents_CommandEnded;
            GlobalEvents.ChangesCompleted += GlobalEvents_ChangesCompleted;
            GlobalEvents.CustomEvent += GlobalEvents_CustomEvent;
            GlobalEvents.PreselectObject += GlobalEvents_PreselectObject;
            GlobalEvents.SelectionChanged += GlobalEvents_SelectionChanged;
            GlobalEvents.ActivateDocument += GlobalEvents_ActivateDocument;
            GlobalEvents.DeactivateDocument += GlobalEvents_DeactivateDocument;
            GlobalEvents.CloseDocument += GlobalEvents_CloseDocument;
            GlobalEvents.SaveDocument += GlobalEvents_SaveDocument;

            ButtonStateProvider.ButtonState.ButtonIfcPropertiesEnabled = true;
        }

        /// <summary>
        /// Applies m_changeStateNodeVisibility to the node behind a tree item. Both its visibility
        /// and check box take this value, and the node is recorded in the change dictionary. Then
        /// all its descendants copy it, and finally each ancestor's check box is recomputed.
        /// </summary>
        private void SetVisibilityState(string ifcFilePath, TviRep tviRep)
        {
            if (tviRep == null || tviRep.IfcNodeRep == null)
            {
                return;
            }

            IfcNodeRep ifcNodeRep = tviRep.IfcNodeRep;

            ifcNodeRep.Visibility = m_changeStateNodeVisibility;
            ifcNodeRep.CheckBoxState = m_changeStateNodeVisibility;
            this.UpdateTviRepCheckBoxState(ifcNodeRep);
            ChangeStateNodeGuidsDictAdd(ifcNodeRep);

            // Descendants are updated before ancestors, so the ancestor recalculation sees the new
            // child states.
            this.SetStateDown(ifcNodeRep);
            this.SetStateUp(tviRep);
        }
        /// <summary>
        /// Copies the node's visibility and check-box state to every node in AllChildren, refreshes
        /// each one's TviRep check box and records each one as changed.
        /// </summary>
        private void SetStateDown(IfcNodeRep nodeRep)
        {
            if (nodeRep != null)
            {
                foreach (var ch in nodeRep.AllChildren)
                {
                    ch.Visibility = nodeRep.Visibility;
                    ch.CheckBoxState = nodeRep.CheckBoxState;
                    this.UpdateTviRepCheckBoxState(ch);

                    this.ChangeStateNodeGuidsDictAdd(ch);
                }
            }
        }

        /// <summary>
        /// Walks from the item's parent up to the root. At each level it recomputes the check-box
        /// state with DetermineCheckBoxState and mirrors the result into the level's IfcNodeRep, if
        /// it has one. Group and folder levels without a node are recomputed but have nothing to
        /// mirror into.
        /// </summary>
        private void SetStateUp(TviRep tviRep)
        {
            if (tviRep != null)
            {
                TviRep tchild = tviRep;
                TviRep tviRepParent = GetTviRepParent(tchild);
                while (tviRepParent != null)

                {
                    this.DetermineCheckBoxState(tviRepParent);

                    if (tviRepParent.IfcNodeRep != null)
                    {
                        tviRepParent.IfcNodeRep.CheckBoxState = tviRepParent.CheckBoxState;
                    }

                    tchild = tviRepParent;
                    tviRepParent = this.GetTviRepParent(tchild);
                }
            }
        }

        /// <summary>
        /// Sets the visibility and check box of one node and records it as changed. Unlike
        /// SetVisibilityState, it does not touch descendants, ancestors or the TviRep check box.
        /// </summary>
        private void SetIfcNodeRepVisibilityStates(IfcNodeRep ifcNodeRep, bool state)
        {
            if (ifcNodeRep != null)
            {
                ifcNodeRep.Visibility = state;
                ifcNodeRep.CheckBoxState = state;
                ChangeStateNodeGuidsDictAdd(ifcNodeRep);
            }
        }

        /// <summary>
        /// Using handler of MCObject sets TreeView IfcNodeRep Preselect value to true or false. If no IfcNodeRep found - nothing happens.
        /// </summary>
        private void SetTviRepPreselectValue(long handler, bool preselectValue)
        {
            // With no active document there is no handle map to search, so the call returns.
            if (ActiveDocRep == null)
                return;

            if(ActiveDocRep.HandlesWithIfcNodeReps.ContainsKey(handler))
            {
                IfcNodeRep ifcNodeRep = ActiveDocRep.HandlesWithIfcNodeReps[handler];

                if(ifcNodeRep != null && ifcNodeRep.TviRep != null)
                {
                    ifcNodeRep.TviRep.IsPreselected = preselectValue;
                }
            }
        }

        /// <summary>
        /// Turns hover highlighting in the model on or off for a tree item's object. Only
        /// TviRepCommon items are handled, and only when the node is not erased and has a positive
        /// handle that resolves to a non-null entity.
        /// </summary>
        private void SetModelHighlightByTviRep(TviRep tviRep, bool highlightState)
        {
            if (ActiveDocRep == null)
                return;

            // When more than 1000 handles are mapped, hover highlighting is skipped altogether.
            if(ActiveDocRep.HandlesWithIfcNodeReps.Count > 1000)
            {
                return;
            }

            if (tviRep is TviRepCommon)
            {
                // Do not change highlight if node is selected in the tree view
                if (!ActiveDocRep.SelectedTviRepsWithIndices.ContainsKey(tviRep.Index))
                {
                    IfcNodeRep ifcNodeRep = tviRep.IfcNodeRep;
                    if (ifcNodeRep != null && !ifcNodeRep.Erased)
                    {
                        long handle = ifcNodeRep.Node.Handle;
                        if (handle > 0)
                        {
                            McObjectId mcObjectId = McObjectId.FromHandle(handle);
                            if (!mcObjectId.IsNull)
                            {
                                // Do not change highlight if object is selected in the model
                                if (!ActiveDocRep.SelectedMcObjectIds.ContainsKey(mcObjectId))
                                {
                                    McObject mcObject = mcObjectId.GetObject();
                                    if (mcObject != null)
                                    {
                                        McDbEntity mcDbEntity = mcObject.Cast<McDbEntity>();
                                        if (mcDbEntity != null)
                                        {
                                            // Highlighting is always cleared first and set again
                                            // only when requested. This leaves the entity in
                                            // exactly the requested state whatever it was before.
                                            mcDbEntity.Highlight(false);
                                            if(highlightState)
                                            {
                                                mcDbEntity.Highlight(highlightState);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes the selected folder the import target, but only when exactly one tree item is
        /// selected and it is a folder. In any other case m_importTargetTviRepFolder keeps its
        /// previous value.
        /// </summary>
        public void ActualizeActiveDocRepImportFolder()
        {
            if (ActiveDocRep != null)
            {
                if(ActiveDocRep.SelectedTviRepsWithIndices.Count == 1)
                {
                    if(ActiveDocRep.SelectedTviRepsWithIndices.Values.First() is TviRepFolder)
                    {
                        m_importTargetTviRepFolder = ActiveDocRep.SelectedTviRepsWithIndices.Values.First() as TviRepFolder;
                    }
                }
            }
        }

        /// <summary>
        /// Adds an IFC file path to the list kept for a virtual catalog path, creating the list on
        /// first use. The list does not prevent the same file path from being added twice.
        /// </summary>
        private void AddVirtualCatalogPathAndIfcFilePathToActiveDocRep(string virtualCatalogPath, string iIfcFilePath)
        {
            if (ActiveDocRep == null)
                return;

            if (ActiveDocRep.VirtualCatalogPathsContainsKey(virtualCatalogPath))
            {
                ActiveDocRep.VirtualCatalogPathsGetValue(virtualCatalogPath).Add(iIfcFilePath);
            }
            else
            {
                ActiveDocRep.VirtualCatalogPathsGet().Add(virtualCatalogPath, new List<string>() { iIfcFilePath });
            }
        }

        #region BCF
        /// <summary>
        /// Applies a BCF viewpoint to the model. It resolves the viewpoint's components to nodes by
        /// global id and chooses a visibility for the listed nodes from the BCF version. Unlisted
        /// nodes get the opposite visibility, except some types ruled by view setup hints. Each
        /// file's nodes are pushed to the model through McBimAccess, and then the selected
        /// components are selected.
        /// </summary>
        public void ApplyBcfSceneToModelObjects(BcfElementClasses.CustomViewpoint viewpoint)
        {
            if (ActiveDocRep == null || treeView == null || viewpoint == null)
                return;

            McBimAccess mcBimAccess = McDynamicBimAccess.GetAccess();
            if (mcBimAccess == null)
                return;

            try
            {
                // processedGuids holds the component GUIDs that matched a node. It is used later
                // to tell listed nodes from unlisted ones in the global-id index.
                HashSet<IfcNodeRep> processedIfcNodes = new HashSet<IfcNodeRep>();
                HashSet<string> processedGuids = new HashSet<string>();

                List<ObservableCollection<BcfElementClasses.CustomComponent>> bcfComponentsList = new List<ObservableCollection<BcfElementClasses.CustomComponent>>();
                bcfComponentsList.Add(viewpoint.Components);
                bcfComponentsList.Add(viewpoint.SelectedComponents);

                HashSet<IfcNodeRep> ifcNodesToSelect = new HashSet<IfcNodeRep>();
                HashSet<long> mcObjectHandlesToSelect = new HashSet<long>();

                // Both Components and SelectedComponents are scanned, so a GUID in either list
                // counts as listed. A GUID that matches no node is ignored.
                foreach (var bcfComponents in bcfComponentsList)
                {
                    foreach (var bcfComponent in bcfComponents)
                    {
                        string bcfGuid = bcfComponent.IfcGuid;
                        IfcNodeRep ifcNodeRep = GetIfcNodeRepByGlobalId(bcfGuid);
                        if (ifcNodeRep != null)
                        {
                            processedIfcNodes.Add(ifcNodeRep);
                            processedGuids.Add(bcfGuid);

                            // Only components flagged as selected, with a positive model handle,
                            // become selection targets.
                            if (Utils.ConvertStringToBool(bcfComponent.Selected))
                            {
                                long mcObjectHandle = ifcNodeRep.Node.Handle;
                                if (mcObjectHandle > 0)
                                {
                                    ifcNodesToSelect.Add(ifcNodeRep);
                                    mcObjectHandlesToSelect.Add(mcObjectHandle);
                                }
                            }
                        }
                    }
                }

                // Version null or "1.0" shows the listed nodes. Version "2.0" takes the Visible
                // flag of the first component, or false when there are no components or the flag
                // does not parse. Any other version uses the inverse of DefaultVisibility, and
                // view setup hints are honoured only in that branch.
                bool visibleState = false; bool processByDefault = false;
                if (viewpoint.BcfVerison == null || viewpoint.BcfVerison == "1.0")
                {
                    visibleState = true;
                }
                else if(viewpoint.BcfVerison == "2.0")
                {
                    if(viewpoint.Components.Count > 0)
                    {
                        BcfElementClasses.CustomComponent customComponent = viewpoint.Components[0];
                        bool tempVisibleState;
                        if(customComponent.Visible != null && bool.TryParse(customComponent.Visible, out tempVisibleState))
                        {
                            visibleState = tempVisibleState;
                        }
                    }
                    else
                    {
                        visibleState = false;
                    }
                }
                else
                {
                    if (viewpoint.DefaultVisibility != null)
                    {
                        visibleState = !viewpoint.DefaultVisibility.Value;
                    }

                    if (viewpoint.ViewSetupHints != null)
                    {
                        processByDefault = true;
                    }
                }



                // Listed nodes are grouped by IFC file path, because SetNodesVisibility is called
                // once per file with a set of node ids. Nodes whose file key is not in IfcFileReps
                // are left untouched.
                Dictionary<string, HashSet<Guid>> dictIfcNodeGuidVisible = new Dictionary<string, HashSet<Guid>>();

                foreach (IfcNodeRep ifcNode in processedIfcNodes)
                {
                    if (ActiveDocRep.IfcFileReps.ContainsKey(ifcNode.IfcFileRepKey))
                    {
                        string ifcFilePath = ActiveDocRep.IfcFileReps[ifcNode.IfcFileRepKey].FilePath;

                        if (dictIfcNodeGuidVisible.ContainsKey(ifcFilePath))
                        {
                            dictIfcNodeGuidVisible[ifcFilePath].Add(ifcNode.Node.Id);
                        }
                        else
                        {
                            dictIfcNodeGuidVisible.Add(ifcFilePath, new HashSet<Guid>() { ifcNode.Node.Id });
                        }

                        ifcNode.Visibility = visibleState;
                    }
                }


                // Every unlisted node goes into the opposite-visibility set. Property 5 values 13,
                // 14 and 15 are the types the existing comments name, and these can be handled by
                // the view setup hints instead.
                Dictionary<string, HashSet<Guid>> dictIfcNodeGuidDefaultHidden = new Dictionary<string, HashSet<Guid>>();
                foreach (KeyValuePair<string, IfcNodeRep> kvp in ActiveDocRep.GlobalIdsWithIfcNodeReps)
                {
                    string ifcGuid = kvp.Key;
                    if (!processedGuids.Contains(ifcGuid))
                    {
                        IfcNodeRep ifcNodeRep = kvp.Value;

                        bool special_IfcSpace = false;
                        bool special_IfcSpaceBoundary = false;
                        bool special_IfcOpeningElement = false;

                        if (ifcNodeRep.PropertiesValues.ContainsKey(5)) // IfcObjectType or 5 index
                        {
                            int childTypeIndex = ifcNodeRep.PropertiesValues[5];
                            if (childTypeIndex == 13)
                            {
                                // IfcSpace
                                special_IfcSpace = true;
                            }
                            else if (childTypeIndex == 14)
                            {
                                // IfcSpaceBoundary
                                special_IfcSpaceBoundary = true;
                            }
                            else if (childTypeIndex == 15)
                            {
                                // IfcOpeningElement
                                special_IfcOpeningElement = true;
                            }
                        }

                        if (ActiveDocRep.IfcFileReps.ContainsKey(ifcNodeRep.IfcFileRepKey))
                        {
                            Guid nodeObjectGuid = ifcNodeRep.Node.Id;
                            string ifcFilePath = ActiveDocRep.IfcFileReps[ifcNodeRep.IfcFileRepKey].FilePath;


                            var dictKvp = dictIfcNodeGuidDefaultHidden;
                            // For a special type, the hint value sets the node's own visibility.
                            // If the hint equals visibleState, the node is moved into the
                            // visible-state set so that the model gets the same value. Example:
                            // visibleState false and SpacesVisible false sends the space with the
                            // listed nodes, which are set to false.
                            if (processByDefault && (special_IfcSpace || special_IfcSpaceBoundary || special_IfcOpeningElement))
                            {
                                if (special_IfcSpace)
                                {
                                    if(viewpoint.ViewSetupHints.SpacesVisible == visibleState)
                                    {
                                        dictKvp = dictIfcNodeGuidVisible;
                                        
                                    }
                                    ifcNodeRep.Visibility = (bool)viewpoint.ViewSetupHints.SpacesVisible;
                                }
                                else if (special_IfcSpaceBoundary)
                                {
                                    if (viewpoint.ViewSetupHints.SpaceBoundariesVisible == visibleState)
                                    {
                                        dictKvp = dictIfcNodeGuidVisible;
                                    }
                                    ifcNodeRep.Visibility = (bool)viewpoint.ViewSetupHints.SpaceBoundariesVisible;
                                }
                                else if (special_IfcOpeningElement)
                                {
                                    if (viewpoint.ViewSetupHints.OpeningsVisible == visibleState)
                                    {
                                        dictKvp = dictIfcNodeGuidVisible;
                                    }
                                    ifcNodeRep.Visibility = (bool)viewpoint.ViewSetupHints.OpeningsVisible;
                                }
                            }
                            else
                            {
                                // An ordinary unlisted node gets the opposite of the listed nodes'
                                // visibility.
                                ifcNodeRep.Visibility = !visibleState;
                            }


                            if (dictKvp.ContainsKey(ifcFilePath))
                            {
                                dictKvp[ifcFilePath].Add(nodeObjectGuid);
                            }
                            else
                            {
                                dictKvp.Add(ifcFilePath, new HashSet<Guid>() { nodeObjectGuid });
                            }
                        }
                    }
                }


                // Selected nodes are added to whichever set is pushed with visibility true. When
                // visibleState is true that is the listed set, which is applied with true. When it
                // is false it is the default set, which is applied with !visibleState, which is
                // also true.
                Dictionary<string, HashSet<Guid>> dictIfcNodeGuidToSelect = null;
                if (visibleState)
                {
                    dictIfcNodeGuidToSelect = dictIfcNodeGuidVisible;
                }
                else
                {
                    dictIfcNodeGuidToSelect = dictIfcNodeGuidDefaultHidden;
                }

                if (dictIfcNodeGuidToSelect != null)
                {
                    foreach (var ifcNode in ifcNodesToSelect)
                    {
                        if (ActiveDocRep.IfcFileReps.ContainsKey(ifcNode.IfcFileRepKey))
                        {
                            string ifcFilePath = ActiveDocRep.IfcFileReps[ifcNode.IfcFileRepKey].FilePath;

                            if (dictIfcNodeGuidToSelect.ContainsKey(ifcFilePath))
                            {
                                dictIfcNodeGuidToSelect[ifcFilePath].Add(ifcNode.Node.Id);
                            }
                            else
                            {
                                dictIfcNodeGuidToSelect.Add(ifcFilePath, new HashSet<Guid>() { ifcNode.Node.Id });
                            }

                            ifcNode.Visibility = true; // show selected object
                        }
                    }
                }



                // The listed set is sent before the default set. A selected node can sit in both
                // when visibleState is false, and its true call is the later one.
                foreach (KeyValuePair<string, HashSet<Guid>> pair in dictIfcNodeGuidVisible)
                {
                    mcBimAccess.SetNodesVisibility(ActiveDocRep.Id, pair.Key, pair.Value, visibleState);
                }

                foreach (KeyValuePair<string, HashSet<Guid>> pair in dictIfcNodeGuidDefaultHidden)
                {
                    mcBimAccess.SetNodesVisibility(ActiveDocRep.Id, pair.Key, pair.Value, !visibleState);
                }

                SelectObjectsByMcBimAccess(mcObjectHandlesToSelect);
            }
            catch (Exception e)
            {
                McContext.DebugOutputMessage(e);
            }

            finally
            {
                // This runs in finally, so the tree view and its selection are marked for refresh
                // even when an exception was caught and logged.
                ActiveDocRep.IsNeedToUpdateTreeView = true;
                ActiveDocRep.IsNeedToUpdateTreeViewSelection = true;
            }
        }
        #endregion
    }
}
