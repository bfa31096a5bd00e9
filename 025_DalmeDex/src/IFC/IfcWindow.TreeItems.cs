/*
 * Builds and maintains the items of the IFC model tree for the active document representation
 * (ActiveDocRep). It creates folder items from backslash-separated virtual catalog paths, creates
 * node items and groups them by the document's grouping pattern, derives three-state checkbox
 * values, pushes checkbox changes made by element handle up to the nearest tree item, and renames
 * folders. Folders must already exist before AddIfcFileToFolderStructure runs, because it only
 * looks folders up and never creates them; CreateEmptyFolderStructure creates them. Folder editing
 * shares m_editingTviRepFolder between BeginFolderEdit and EndFolderEdit, and the checkbox code
 * shares m_checkedIfcObjectHandles and m_changeStateNodeVisibility.
 */
namespace DalmeDex.IFC
{
    using DalmeDex.IFC.GD;
    using DalmeDex.IFC.IfcStructureClasses;
    using DalmeDex.IFC.TreeViewClasses;
    using DalmeDex.Properties;
    using Pelvira;
    using Pelvira.AplicationServices;
    using Pelvira.BimControls;
    using Pelvira.DatabaseServices;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media.Animation;
    using System.Windows.Threading;

    public partial class IfcWindow : UserControl, IWpfNetBimTreeView, IDisposable, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector
    {
        /// <summary>
        /// Restores the vertical scroll offset stored on ActiveDocRep by queuing the scroll on the
        /// dispatcher at Background priority, so it runs after the pending higher-priority layout
        /// work.
        /// </summary>
        private void ApplyActiveDocScrollViewerState()
        {
            if (ActiveDocRep == null || m_scrollViewer == null)
                return;

            // The offset is read now, before queuing, so the queued actions scroll to the value
            // stored at call time even if ActiveDocRep changes it before they run.
            var scrollViewerVerticalOffset = ActiveDocRep.ScrollViewerVerticalOffset;

            // In modal mode, m_isScrollViewerStateApplyingInModal is raised around the scroll. The
            // second action is queued at ContextIdle, which is lower than Background, so it clears
            // the flag only after the first action has run.
            if (IsModal)
            {
                Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        // ActiveDocRep and the scroll viewer are checked again because they may
                        // have been cleared between queuing and running.
                        if (ActiveDocRep != null && m_scrollViewer != null)
                        {
                            // The retry counter is reset and the stored offset is written back
                            // before scrolling, so code that reacts to the scroll while the flag
                            // is up starts from the intended value.
                            m_scrollViewerStateApplyingInModalTryCounter = 0;
                            m_isScrollViewerStateApplyingInModal = true;
                            ActiveDocRep.ScrollViewerVerticalOffset = scrollViewerVerticalOffset;
                            m_scrollViewer.ScrollToVerticalOffset(scrollViewerVerticalOffset);
                        }
                    }),
                    DispatcherPriority.Background);

                Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        m_isScrollViewerStateApplyingInModal = false;
                    }),
                    DispatcherPriority.ContextIdle);
            }
            else
            {
                Dispatcher.BeginInvoke(
                    new Action(() =>
                    {
                        if (m_scrollViewer != null)
                            m_scrollViewer.ScrollToVerticalOffset(scrollViewerVerticalOffset);
                    }), 
                    DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Add IfcFileRepIndex to TviRepFolder and filling folder structure.
        /// </summary>
        private ObservableCollection<TviRep> AddIfcFileToFolderStructure(IfcFileRep ifcFileRep, TviRepFolder tviRepFolder)
        {
            // Returns the collection that should receive the file's tree items. It returns null
            // when folders are hidden or there is no document or tree view; otherwise it returns
            // the children of the matching folder, or the root collection when no folder matches.
            ObservableCollection<TviRep> tviRepReturn = null;

            if (ActiveDocRep != null && treeView != null && ActiveDocRep.IsShowFolders)
            {
                // Fast path: the caller's folder already has exactly the file's virtual path. The
                // file index is recorded on that folder and removed from its ancestors, so only
                // the deepest folder owns it.
                if (tviRepFolder != null && ifcFileRep.VirtualCatalogPath == GetFolderFullPath(tviRepFolder))
                {
                    tviRepReturn = tviRepFolder.TviReps;
                    tviRepFolder.IfcFileRepIndices.Add(ifcFileRep.Index);
                    RemoveIfcFileRepIndexFromParentFolders(tviRepFolder, ifcFileRep.Index);
                }
                else
                {
                    // Slow path: the virtual path is walked from the root one part at a time. An
                    // empty or blank path leaves the root collection as the result.
                    tviRepReturn = ActiveDocRep.TviReps;
                    string virtualCatalogPath = ifcFileRep.VirtualCatalogPath;
                    
                    if (!string.IsNullOrWhiteSpace(virtualCatalogPath))
                    {
                        string[] pathParts = virtualCatalogPath.Split('\\');

                        for (int partIndex = 0; partIndex < pathParts.Length; partIndex++)
                        {
                            // When a part matches no folder, tviRepReturn stays at the current
                            // level, so the next part is searched at that same level.
                            TviRepFolder tpiFolder = null;
                            string pathPart = pathParts[partIndex];

                            if (tviRepReturn != null)
                            {
                                // Only the first folder whose name equals the part is taken.
                                // Non-folder items at that level are skipped.
                                foreach (TviRep tpi in tviRepReturn)
                                {
                                    if (tpi is TviRepFolder)
                                    {
                                        string folderName = ((TviRepFolder)tpi).Name;
                                        if (folderName != null && folderName == pathPart)
                                        {
                                            tpiFolder = (TviRepFolder)tpi;
                                            tviRepReturn = tpi.TviReps;
                                            break;
                                        }
                                    }
                                }
                            }

                            // Example: for "A\\B" with A at the root and B inside A, the result is
                            // B's children and B receives the file index. If B is missing, the
                            // result falls back to the root collection.
                            if (partIndex == pathParts.Length - 1)
                            {
                                if (tpiFolder != null)
                                {
                                    tpiFolder.IfcFileRepIndices.Add(ifcFileRep.Index);
                                    RemoveIfcFileRepIndexFromParentFolders(tpiFolder, ifcFileRep.Index);
                                }
                                else
                                {
                                    tviRepReturn = ActiveDocRep.TviReps;
                                }
                            }
                        }
                    }
                }
            }

            return tviRepReturn;
        }
        
        /// <summary>
        /// Starts inline renaming of a folder. Any edit already in progress is ended without saving
        /// first.
        /// </summary>
        private void BeginFolderEdit(TviRepFolder tviRepFolder)
        {
            if (m_editingTviRepFolder != null)
            {
                EndFolderEdit(false);
                // EndFolderEdit returns early without clearing the editing folder when
                // ActiveDocRep is null, so it is cleared here as well.
                m_editingTviRepFolder = null;
            }

            // The edit text is seeded from the current name, and the folder is stored in
            // m_editingTviRepFolder so EndFolderEdit can later find it.
            if (tviRepFolder != null)
            {
                // Init edit box content.
                tviRepFolder.FolderEditText = tviRepFolder.Name;

                // Set edit box visibility.
                tviRepFolder.FolderEditTextBoxVisibility = true;

                // Set editing flag.
                m_editingTviRepFolder = tviRepFolder;
            }
        }

        /// <summary>
        /// Создание TviRep, который помещается внутрь TreeView
        /// </summary>
        public TviRep CreateTviRep(IfcNodeRep nodeRep)
        {
            // Returns null when there is no active document.
            TviRep tviRep = null;
            if (ActiveDocRep != null)
            {
                tviRep = new TviRepCommon(nodeRep);

                // The condition reduces to: the node has children AND (the grouping pattern is
                // empty OR IsNonGroupingIfcNodeRep is true for the node). With an active pattern,
                // ordinary nodes get no child entry here.
                if (!(nodeRep.Children.Count == 0 || ActiveDocRep.GroupingPattern.Count != 0 && (ActiveDocRep.GroupingPattern.Count == 0 || !IsNonGroupingIfcNodeRep(nodeRep))))
                {
                    // A child entry with a null node rep lets the tree show an expander before the
                    // item's real children are built.
                    tviRep.TviReps.Add(new TviRepCommon(null));
                }
            }

            return tviRep;
        }

        public TviRepGroup CreateTviRepGroup(int propertyIndex, int valueIndex)
        {
            // Returns null when the document or its grouping value tables are missing, so
            // TviRepGroup is only built with all three in place.
            if (ActiveDocRep == null || ActiveDocRep.GroupingValuesIfcCommonTypes == null || ActiveDocRep.GroupingValues == null)
                return null;

            return new TviRepGroup(ActiveDocRep, propertyIndex, valueIndex);
        }

        private TviRepFolder CreateFolderTreeItem(string folderName, int ifcFileRepIndex = -1)
        {
            var treeViewItem = new TviRepFolder();
            treeViewItem.Name = folderName;

            // The default of -1 means the folder owns no file; any index of 0 or above is
            // recorded.
            if (ifcFileRepIndex > -1)
            {
                treeViewItem.IfcFileRepIndices.Add(ifcFileRepIndex);
            }

            return treeViewItem;
        }

        /// <summary>
        /// Создание структуры папок в целом по всем IfcFileReps
        /// </summary>
        private void CreateEmptyFolderStructure(List<string> paths)
        {
            // Creates every folder named along each path, reusing folders that already exist, so
            // paths "A\\B" and "A\\C" give one folder A holding B and C. Nothing happens when
            // folders are hidden.
            if (ActiveDocRep != null && ActiveDocRep.IsShowFolders)
            {
                ObservableCollection<TviRep> tviRepCollection = null;

                foreach (string path in paths)
                {
                    // Every path is walked from the root collection.
                    tviRepCollection = ActiveDocRep.TviReps;

                    if (!string.IsNullOrWhiteSpace(path))
                    {
                        string[] pathParts = path.Split('\\');

                        foreach (string pathPart in pathParts)
                        {
                            // isExist becomes true when the current part names an existing folder
                            // at this level, and the walk then descends into that folder.
                            bool isExist = false;

                            if (tviRepCollection != null)
                            {
                                foreach (TviRep tpi in tviRepCollection)
                                {
                                    if (tpi is TviRepFolder)
                                    {
                                        string folderName = ((TviRepFolder)tpi).Name;
                                        
                                        if (folderName != null && folderName == pathPart)
                                        {
                                            tviRepCollection = tpi.TviReps;
                                            isExist = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            if (!isExist)
                            {
                                TviRepFolder treeViewItem = CreateFolderTreeItem(pathPart);
                                // New folders go in at GetFolderInsertIndex instead of the end.
                                // The walk then continues inside the new folder, so the deeper
                                // parts of the path are created under it.
                                tviRepCollection.Insert(GetFolderInsertIndex(tviRepCollection), treeViewItem);
                                tviRepCollection = treeViewItem.TviReps;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a file's virtual catalog path from two pieces: the path of the import target
        /// folder, and the file's directory relative to the imported folder, prefixed with that
        /// folder's own name.
        /// </summary>
        private string CreateVirtualCatalogPath(string folderPath, string ifcFilePath)
        {
            string startCatalog = string.Empty;
            if (m_importTargetTviRepFolder != null)
            {
                startCatalog = GetFolderFullPath(m_importTargetTviRepFolder);
            }

            // Example: folderPath "C:\\M\\Site", file "C:\\M\\Site\\B1\\x.ifc", and a target
            // folder with path "Root". The directory is "C:\\M\\Site\\B1", which starts with
            // folderPath, so removing folderPath leaves "\\B1", the dynamic part becomes
            // "Site\\B1", and the result is "Root\\Site\\B1".
            string dynamicCatalog = string.Empty;
            if (!string.IsNullOrWhiteSpace(folderPath))
            {
                string[] parts = folderPath.Split('\\');
                int partsCount = parts.Length;
                if (partsCount > 0)
                {
                    string filePath = Path.GetDirectoryName(ifcFilePath);
                    int cutStart = filePath.IndexOf(folderPath);
                    // The relative part is built only when the file's directory begins with
                    // folderPath. Otherwise the dynamic part stays empty and only the target
                    // folder path is returned.
                    if (cutStart == 0)
                    {
                        string folderName = parts[partsCount - 1];
                        string fileDirectory = filePath.Remove(cutStart, folderPath.Length);
                        dynamicCatalog = folderName + fileDirectory;
                    }
                }
            }

            // The backslash joins the two parts only when both are non-blank, so a single part is
            // returned without a stray separator.
            string catalogSeparator = !string.IsNullOrWhiteSpace(startCatalog) && !string.IsNullOrWhiteSpace(dynamicCatalog) ? "\\" : string.Empty;

            return startCatalog + catalogSeparator + dynamicCatalog;
        }

        /// <summary>
        /// Grouping of TviReps according to ActiveDocRep.GroupingPattern pattern.
        /// </summary>
        private void CreateGrouping(List<IfcNodeRep> startChildNodeReps, ObservableCollection<TviRep> tviRepCollection)
        {
            // Works in two phases. First it builds a tree of GroupTemplate objects, one nesting
            // level per pattern entry. Then it adds the ungrouped start nodes as plain items and
            // adds one item per top-level template. startChildNodeReps is modified in place: every
            // node that is placed in a group has its slot set to null.
            if (ActiveDocRep == null || tviRepCollection == null)
                return;

            // Сбор груп в соотвествии с паттерном
            var tmpTemplates = new List<GroupTemplate>();
            // lastGroupTemplates holds the deepest level built so far; the next pattern entry
            // subdivides that level.
            var lastGroupTemplates = new List<GroupTemplate>();

            // Создать шаблоны групп
            for (int patternIndex = 0; patternIndex < ActiveDocRep.GroupingPattern.Count; patternIndex++)
            {
                // Each pattern entry pairs a grouping key with a value. When a property value is
                // set, the templates are given type 5 instead of the key.
                var patterItem = ActiveDocRep.GroupingPattern[patternIndex];

                int groupingTypeId = patterItem.Key;
                if (patterItem.Value.PropertyValue != null)
                {
                    groupingTypeId = 5;
                }

                // The top-level branch runs while no template exists yet. If an earlier entry
                // produced no groups, for example because its key is a non-grouping type, the next
                // entry is also grouped at the top level.
                if (tmpTemplates.Count == 0)
                { // Для верхних узлов
                    var dic = new Dictionary<int, List<IfcNodeRep>>();
                    for (int nodeIndex = 0; nodeIndex < startChildNodeReps.Count; nodeIndex++)
                    {
                        var nodeRep = startChildNodeReps[nodeIndex];
                        // GetGroupingIndices may return several indices, so one node can appear in
                        // several groups.
                        var indices = GetGroupingIndices(patterItem, nodeRep);
                        foreach (int i in indices)
                        {
                            if (!GdGlobals.NonGroupingTypes.ContainsKey(ActiveDocRep.GroupingPattern[patternIndex].Key))
                            {
                                if (!dic.ContainsKey(i))
                                {
                                    dic.Add(i, new List<IfcNodeRep> { nodeRep });
                                }
                                else
                                {
                                    dic[i].Add(nodeRep);
                                }

                                // Nulling the slot keeps the node out of the ungrouped items added
                                // in the second phase.
                                startChildNodeReps[nodeIndex] = null;
                            }
                        }
                    }

                    foreach (var kvp in dic)
                    {
                        var t = new GroupTemplate(groupingTypeId, kvp.Key, kvp.Value);
                        tmpTemplates.Add(t);
                        lastGroupTemplates.Add(t);
                    }
                }
                else
                { // Для вложенных
                    var newList = new List<GroupTemplate>();
                    foreach (var groupTemplate in lastGroupTemplates)
                    {
                        var dic = new Dictionary<int, List<IfcNodeRep>>();
                        for (int i = 0; i < groupTemplate.IfcNodeReps.Count; i++)
                        {
                            var nestedNodeRep = groupTemplate.IfcNodeReps[i];
                            var indices = GetGroupingIndices(patterItem, nestedNodeRep);
                            foreach (int j in indices)
                            {
                                if (!GdGlobals.NonGroupingTypes.ContainsKey(ActiveDocRep.GroupingPattern[patternIndex].Key))
                                {
                                    if (!dic.ContainsKey(j))
                                    {
                                        dic.Add(j, new List<IfcNodeRep> { nestedNodeRep });
                                    }
                                    else
                                    {
                                        dic[j].Add(nestedNodeRep);
                                    }

                                    // The node is removed from the parent template's own list once
                                    // it moves into a nested group.
                                    groupTemplate.IfcNodeReps[i] = null;
                                }
                            }
                        }

                        foreach (var kvp in dic)
                        {
                            var t = new GroupTemplate(groupingTypeId, kvp.Key, kvp.Value);
                            groupTemplate.NestedGroupTemplates.Add(t);
                            newList.Add(t);
                        }
                    }

                    // When this level produced no groups, lastGroupTemplates is kept, so the next
                    // pattern entry subdivides the previous level again.
                    if (newList.Count != 0)
                        lastGroupTemplates = newList;
                }
            }

            // Сбор объектов в группы групп в соотвествии с шаблоном
            bool isGroupingTypeChildren = false;
            // The tree items receive isGroupingTypeChildren, which is taken from the first pattern
            // entry only.
            if (ActiveDocRep.GroupingPattern.Count != 0)
            {
                var patterItem = ActiveDocRep.GroupingPattern[0];
                int groupingType = patterItem.Key;
                isGroupingTypeChildren = GdGlobals.NonGroupingTypes.ContainsKey(groupingType);
            }

            foreach (var k in startChildNodeReps)
            {
                if (k != null)
                {
                    var tviRep = CreateTviRep(k);
                    // When the pattern contains IfcSpace, ungrouped nodes whose property 5 equals
                    // 13 are gathered under a single TviRepGroup(5, 13). That group is kept at
                    // index 0 and is inserted only when the first item is not already that group.
                    if (ActiveDocRep.IsGroupingPatternContainsIfcSpace && k.PropertiesValues != null && k.PropertiesValues.ContainsKey(5) && k.PropertiesValues[5] == 13)
                    {
                        var newTviRep = new TviRepGroup(ActiveDocRep, 5, 13);
                        if (tviRepCollection.Any())
                        {
                            if (!(tviRepCollection.First() is TviRepGroup) || ((TviRepGroup)tviRepCollection.First()).PropertyIndex != 5 || ((TviRepGroup)tviRepCollection.First()).ValueIndex != 13)
                            {
                                tviRepCollection.Insert(0, newTviRep);
                            }
                        }
                        else
                        {
                            tviRepCollection.Add(newTviRep);
                        }

                        // The node is then added under whatever item is first, which is that group
                        // after the insert above.
                        tviRepCollection.First().TviReps.Add(tviRep);
                    }
                    else
                    {
                        tviRepCollection.Add(tviRep);
                    }
                }
            }

            // Top-level templates are appended after the ungrouped items. GetGroupingTreeItem may
            // return null, in which case nothing is added.
            foreach (var k in tmpTemplates)
            {
                var tviRep = GetGroupingTreeItem(ActiveDocRep, k, isGroupingTypeChildren);
                if (tviRep != null)
                {
                    tviRepCollection.Add(tviRep);
                }
            }
        }

        /// <summary>
        /// Меняет CheckBoxState по TviRep
        /// </summary>
        private void ChangeCheckBoxStateByTviRep(TviRep tviRep, bool? checkBoxState)
        {
            // m_changeStateNodeVisibility is true only for a true state, so both false and null
            // (indeterminate) hide. SetVisibilityState then receives the path of the file that
            // owns the node.
            if (treeView == null || tviRep == null || tviRep.IfcNodeRep == null)
                return;
            var nodeRep = tviRep.IfcNodeRep;

            m_changeStateNodeVisibility = false;
            if (checkBoxState == true) m_changeStateNodeVisibility = true;

            SetVisibilityState(GetIfcFileRep(nodeRep).FilePath, tviRep);
        }

        /// <summary>
        /// Применяет CheckBoxState к TviRep 
        /// </summary>
        /// <param name="checkBoxState">Состояние чекбокса IfcNodeRep</param>
        /// <param name="handles">Хэндлы элементов, чекбокс которых нужно проставить или очистить</param>
        private void ChangeCheckBoxStateByNodeHandle(ICollection<long> handles, bool checkBoxState)
        {
            // Applies a checkbox state to nodes found by element handle. Handles of 0 or below,
            // and handles with no node rep, are ignored. Any exception is logged and swallowed, so
            // nodes already updated keep their new state.
            try
            {
                // Ancestors are kept in a set, so one that is reached from many handles is
                // recalculated only once.
                var setTviParents = new HashSet<IfcNodeRep>();

                foreach (var handle in handles)
                {
                    // Ищем пары Handle элемента, IfcNodeRep и TviRep
                    if (handle > 0 && ActiveDocRep != null && ActiveDocRep.IfcFileReps != null && ActiveDocRep.HandlesWithIfcNodeReps != null && ActiveDocRep.HandlesWithIfcNodeReps.ContainsKey(handle))
                    {
                        var ifcNodeRep = ActiveDocRep.HandlesWithIfcNodeReps[handle];
                        if (ifcNodeRep != null && ifcNodeRep.Node.Handle > 0)
                        {
                            ifcNodeRep.Visibility = checkBoxState;
                            ifcNodeRep.CheckBoxState = checkBoxState;

                            var tviRep = ifcNodeRep.TviRep;
                            // A node that has no tree item yet only has its handle recorded. The
                            // walk then goes up through ParentIndex to the nearest ancestor that
                            // has a tree item, and that ancestor is refreshed after the loop.
                            if (tviRep == null)
                            {
                                CheckedIfcObjectHandlesModify(ifcNodeRep, checkBoxState);
                                
                                TreeViewItem child = null;

                                // The loop ends only through break: at parent index 0, at an
                                // out-of-range index, at a missing file rep, or when an ancestor
                                // with a tree item is found. continue moves one level up.
                                while (child == null)
                                {
                                    if (ActiveDocRep.IfcFileReps.ContainsKey(ifcNodeRep.IfcFileRepKey))
                                    {
                                        var ifcFileRep = ActiveDocRep.IfcFileReps[ifcNodeRep.IfcFileRepKey];
                                        if (ifcFileRep != null)
                                        {
                                            int pi = ifcNodeRep.ParentIndex;
                                            
                                            if (pi == 0)
                                                break;

                                            if (ifcFileRep.IfcNodeReps != null && pi > 0 && pi < ifcFileRep.IfcNodeReps.Count)
                                            {
                                                ifcNodeRep = ifcFileRep.IfcNodeReps[pi];
                                                if (ifcNodeRep != null && ifcNodeRep.TviRep != null)
                                                {
                                                    setTviParents.Add(ifcNodeRep);
                                                    break;
                                                }
                                                continue;
                                            }
                                        }
                                    }
                                    break;
                                }
                                continue;
                            }

                            // Nodes that already have a tree item go through the normal checkbox
                            // click handling.
                            RunCheckBoxClickActions(tviRep, checkBoxState);
                        }
                    }
                }

                // For each collected ancestor, its state is recomputed from its children, shown on
                // its item, and then propagated further up.
                foreach (var k in setTviParents)
                {
                    if (k.TviRep != null)
                    {
                        DetermineCheckBoxState(k);
                        UpdateTviRepCheckBoxState(k);
                        SetStateUp(k.TviRep);
                    }
                }
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Collects node GUIDs per source file path. The set ignores a GUID that is added twice for
        /// the same file.
        /// </summary>
        private void ChangeStateNodeGuidsDictAdd(IfcNodeRep ifcNodeRep)
        {
            string dictIndex = GetIfcFileRep(ifcNodeRep).FilePath;
            var nodeGuid = ifcNodeRep.Node.Id;

            if (m_changeStateNodeGuidsDict.ContainsKey(dictIndex))
                m_changeStateNodeGuidsDict[dictIndex].Add(nodeGuid);
            else
                m_changeStateNodeGuidsDict.Add(dictIndex, new HashSet<Guid> { nodeGuid });
        }

        /// <summary>
        /// Adds or removes the node's handle in m_checkedIfcObjectHandles. Nodes with a handle of 0
        /// or below are ignored.
        /// </summary>
        private void CheckedIfcObjectHandlesModify(IfcNodeRep ifcNodeRep, bool isAdding)
        {
            if (ifcNodeRep != null)
            {
                var handle = ifcNodeRep.Node.Handle;
                if (handle > 0)
                {
                    if (isAdding)
                        m_checkedIfcObjectHandles.Add(handle);
                    else
                        m_checkedIfcObjectHandles.Remove(handle);
                }
            }
        }

        /// <summary>
        /// Определение CheckBoxState по его children
        /// </summary>
        public bool? DetermineCheckBoxStateByNodeChildren(List<IfcNodeRep> childNodeReps)
        {
            // Null entries are skipped. The result is the shared Visibility value when all the
            // remaining children agree, and null when they differ or none remain.
            var children = new List<IfcNodeRep>();
            foreach (var k in childNodeReps)
            {
                if (k != null)
                {
                    children.Add(k);
                }
            }


            bool? result = null;
            if (children.Count > 0)
            {
                bool? value = children[0].Visibility;
                foreach (var j in children)
                {
                    if (value != j.Visibility)
                    {
                        return result;
                    }
                }

                result = value;
            }

            return result;
        }

        /// <summary>
        /// Daetermination of the CheckBoxState togle button.
        /// </summary>
        public void DetermineCheckBoxState(IfcNodeRep ifcNodeRep)
        {
            // The state is null when the children's visibilities differ. When they agree and match
            // the node's own visibility, that value is used. A node with handle 0 takes its
            // children's value; any other node that disagrees with its children becomes null.
            if (ifcNodeRep == null)
                return;

            var children = ifcNodeRep.AllChildren;
            bool isChecked = ifcNodeRep.Visibility;

            int len = children.Count;
            if (len > 0)
            {
                bool childrenVisibility = children[0].Visibility;
                if (len > 1)
                {
                    for (int i = 1; i < len; i++)
                    {
                        if (children[i].Visibility != childrenVisibility)
                        {
                            ifcNodeRep.CheckBoxState = null;
                            return;
                        }
                    }
                }

                if (isChecked == childrenVisibility)
                {
                    ifcNodeRep.CheckBoxState = isChecked;
                    return;
                }
                else
                {
                    // Example: a handle-0 node that is hidden while all its children are visible
                    // gets true. A node with a real handle in the same situation gets null.
                    if (ifcNodeRep.Node.Handle == 0)
                    {
                        ifcNodeRep.CheckBoxState = childrenVisibility;
                        return;
                    }
                    else
                    {
                        ifcNodeRep.CheckBoxState = null;
                        return;
                    }
                }
            }

            // Only reached when there are no children; the node's own visibility is then used.
            ifcNodeRep.CheckBoxState = isChecked;
        }

        public void DetermineCheckBoxState(TviRep tviRep)
        {
            if (tviRep == null)
                return;

            // Group items, and plain items whose node has handle 0, take their state from their
            // children. Other items must agree with their own node's visibility.
            bool isRepGroup = tviRep is TviRepGroup || tviRep is TviRepCommon && tviRep.IfcNodeRep != null && tviRep.IfcNodeRep.Node.Handle == 0;

            bool? result = null;

            bool? isCheckedState = null;
            if (isRepGroup)
            {
                isCheckedState = tviRep.CheckBoxState;
            }
            else if (tviRep.IfcNodeRep != null)
            {
                isCheckedState = tviRep.IfcNodeRep.Visibility;
            }

            // Children with mixed states make the item null at once. With no children, the item's
            // own reference state stands in for the children's state.
            bool? checkBoxState = false;
            int len = tviRep.TviReps.Count;
            if (len > 0)
            {
                checkBoxState = tviRep.TviReps[0].CheckBoxState;
                if (len > 1)
                {
                    for (int i = 1; i < len; i++)
                    {
                        if (tviRep.TviReps[i].CheckBoxState != checkBoxState)
                        {
                            tviRep.CheckBoxState = result;
                            return;
                        }
                    }
                }
            }
            else
            {
                checkBoxState = isCheckedState;
            }

            // For groups, the children's common state wins, and an undetermined common state stays
            // null. For other items, the state is set only when the node's visibility equals the
            // children's common state; otherwise it is null.
            if (isRepGroup)
            {
                if (checkBoxState != null)
                    result = checkBoxState;
            }
            else
            {
                if (isCheckedState == checkBoxState)
                {
                    result = isCheckedState;
                }
            }

            tviRep.CheckBoxState = result;
        }

        /// <summary>
        /// Ends inline renaming. The edit box is hidden and the editing folder is cleared whether
        /// or not the name is saved, except when ActiveDocRep is null, in which case the method
        /// returns without touching the editing state.
        /// </summary>
        private void EndFolderEdit(bool isSaving)
        {
            if (ActiveDocRep == null)
                return;

            if (m_editingTviRepFolder != null)
            {
                string oldFolderName = m_editingTviRepFolder.Name;
                string newFolderName = m_editingTviRepFolder.FolderEditText;

                if (isSaving)
                {
                    bool isUnique = false;

                    ObservableCollection<TviRep> tviRepItems = null;
                    // Uniqueness is checked among siblings, meaning the root collection for a
                    // top-level folder and the parent's children otherwise.
                    if (m_editingTviRepFolder.Parent == null)
                    {
                        tviRepItems = ActiveDocRep.TviReps;
                    }
                    else if (m_editingTviRepFolder.Parent != null)
                    {
                        tviRepItems = m_editingTviRepFolder.Parent.TviReps;
                    }

                    if (tviRepItems != null)
                    {
                        if (IsFolderNameUnique(newFolderName, tviRepItems))
                        {
                            isUnique = true;
                        }
                        else if (newFolderName != oldFolderName)
                        {
                            McContext.ShowNotification(global::DalmeDex.Properties.Resources.IDS_ENTERED_NAME_WAS_NOT_SAVED_BECAUSE_IS_NOT_UNIQUE);
                        }
                    }

                    if (isUnique)
                    {
                        m_editingTviRepFolder.Name = newFolderName;
                        // After a rename, each folder returned by GetAllFolderChildren that owns
                        // files writes its new full path into those files' VirtualCatalogPath.
                        // UpdateVirtualCatalogPathsByTreeView then runs once, after the loop.
                        foreach (TviRepFolder tviRep in GetAllFolderChildren(m_editingTviRepFolder))
                        {
                            if (tviRep.IfcFileRepIndices.Any())
                            {
                                // Используем простой метод назначения виртуальных путей так как уникальность пути в дереве гарантирована выше по алгоритму.
                                string virtualCatalogPath = GetFolderFullPath(tviRep);
                                foreach (int indexFileRep in tviRep.IfcFileRepIndices)
                                {
                                    if (ActiveDocRep.IfcFileReps.ContainsKey(indexFileRep))
                                    {
                                        var ifcFileRep = ActiveDocRep.IfcFileReps[indexFileRep];
                                        if (ifcFileRep != null)
                                        {
                                            ifcFileRep.VirtualCatalogPath = virtualCatalogPath;
                                        }
                                    }
                                }
                            }
                        }

                        UpdateVirtualCatalogPathsByTreeView();
                    }
                }

                m_editingTviRepFolder.FolderEditTextBoxVisibility = false;
                m_editingTviRepFolder = null;
            }
        }
    }
}
