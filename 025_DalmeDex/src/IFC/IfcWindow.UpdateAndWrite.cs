/*
 * Keeps the IFC tree panel in step with the BIM document. It compares stored file hashes to flag
 * changed IFC models and enable the update button, then reloads changed models back into their old
 * tree positions. It also mirrors the drawing selection into the tree and carries visibility
 * changes up through grouping nodes. Other members rebuild the grouping pattern from the combo
 * box, reconcile grouping value tables when a project node's properties change, and serialize
 * virtual catalog mappings and IfcPlans paths into document binary storage. All of them read and
 * mutate the shared ActiveDocRep, and a reload always runs between interrupting and restarting the
 * file-change check thread.
 */
namespace DalmeDex.IFC
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.ComponentModel.Design.Serialization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Forms.VisualStyles;
    using System.Windows.Threading;
    using DalmeDex.IFC.GD;
    using DalmeDex.IFC.Hashing;
    using DalmeDex.IFC.IfcStructureClasses;
    using DalmeDex.IFC.TreeViewClasses;
    using Pelvira;
    using Pelvira.AplicationServices;
    using Pelvira.BimAccess;
    using Pelvira.DatabaseServices;
    using Pelvira.Geometry;
    using Newtonsoft.Json;
    using Pelvira.BimControls;
    using DalmeDex.IFC.VirtualCatalog;

    /// <summary>
    /// Interaction logic for IfcWindow.xaml
    /// </summary>
    public partial class IfcWindow : UserControl, IWpfNetBimTreeView
    {
        /// <summary>
        /// Updates the states of ifc models in document
        /// </summary>
        private void UpdateActiveDocIfcModelsModifyState()
        {
            // The flag starts false but is written to the button state only at the end of the try
            // block, so each early return below leaves the button's previous state untouched.
            bool isButtonUpdateModelEnabled = false;

            try
            {
                McBimAccess access = McDynamicBimAccess.GetAccess();
                if (access == null)
                    return;

                if (ActiveDocRep == null)
                    return;

                if (string.IsNullOrWhiteSpace(ActiveDocRep.HashScript))
                    return;

                // CheckIfcHashs receives the document's stored hash script and returns JSON; each
                // parsed hash item carries a file path, whether its check ran (CheckDone) and
                // whether it passed (CheckResult).
                var hashRoot = JsonConvert.DeserializeObject<HashItemRoot>(access.CheckIfcHashs(ActiveDocRep.HashScript));
                HashSet<string> changedFiles = new HashSet<string>();

                foreach (var hash in hashRoot.HashItems)
                {
                    if (ActiveDocRep == null)
                        return;

                    // A file counts as changed only when its check ran and failed and it is not
                    // one of the IfcPlans paths; a file whose check did not run is treated as
                    // unchanged.
                    if (!ActiveDocRep.IfcPlansPaths.Contains(hash.FilePath) && (hash.CheckDone && !hash.CheckResult))
                    {
                        changedFiles.Add(hash.FilePath);
                    }
                }

                if (ActiveDocRep == null)
                    return;

                // Every loaded file's IsFileChanged is overwritten, so a file flagged earlier that
                // now passes its check is reset to false.
                foreach (IfcFileRep ifcFileRep in ActiveDocRep.IfcFileReps.Values)
                {
                    ifcFileRep.IsFileChanged = changedFiles.Contains(ifcFileRep.FilePath);
                }

                if (ActiveDocRep == null || ActiveDocRep.SelectedTviRepsWithIndices == null || treeView == null)    
                    return;

                isButtonUpdateModelEnabled = true;
                Dictionary<int, TviRep> selectedTviReps = ActiveDocRep.SelectedTviRepsWithIndices;

                // The button stays off when nothing is selected or when more nodes are selected
                // than there are changed files; e.g. three selected roots with two changed files
                // can never all be changed, so the per-node check is skipped.
                if (selectedTviReps.Count == 0 || selectedTviReps.Count > changedFiles.Count)
                {
                    isButtonUpdateModelEnabled = false;
                }
                else if (ActiveDocRep != null && treeView != null && treeView.Dispatcher != null)
                {
                    // Invoke runs the check synchronously on the tree view's UI thread, so the
                    // flag it clears is final before it is written below; the return statements
                    // inside leave only the lambda.
                    treeView.Dispatcher.Invoke(
                        new Action(() =>
                        {
                            if (ActiveDocRep != null && ActiveDocRep.SelectedTviRepsWithIndices != null && treeView != null && treeView.Dispatcher != null)
                            {
                                foreach (TviRep selectedTviRep in ActiveDocRep.SelectedTviRepsWithIndices.Values)
                                {
                                    // A selected node that is not a file's project root disables
                                    // the button, and so does a root whose file is known but
                                    // unchanged; a root with no resolvable file leaves the flag as
                                    // it is.
                                    if (!selectedTviRep.IsProjectNode)
                                    {
                                        isButtonUpdateModelEnabled = false;
                                        return;
                                    }

                                    IfcFileRep ifcFileRep = null;
                                    if (selectedTviRep.IfcNodeRep != null)
                                    {
                                        ifcFileRep = GetIfcFileRep(selectedTviRep.IfcNodeRep);
                                    }

                                    if (ifcFileRep != null && !ifcFileRep.IsFileChanged)
                                    {
                                        isButtonUpdateModelEnabled = false;
                                        return;
                                    }
                                }
                            }
                        })
                    );
                }

                ButtonState.ButtonStateProvider.ButtonState.ButtonUpdateModelEnabled = isButtonUpdateModelEnabled;
            }
            catch (Exception ex)
            {
                // Any exception, for example from parsing the hash result, is only logged and
                // leaves the button state as it was.
                McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Обновление файлов
        /// </summary>
        /// <param name="rootTviReps">Список узлов файлов для обновления</param>
        /// <param name="isCheckFileChanged">Учитывать</param>
        private void UpdateIfcModels(ICollection<TviRep> rootTviReps, bool isCheckFileChanged = true)
        {
            try
            {
                if (rootTviReps == null || !rootTviReps.Any())
                    return;

                McBimAccess access = McDynamicBimAccess.GetAccess();
                if (access == null)
                    return;

                if (ActiveDocRep == null)
                    return;

                // The background file-change check is paused for the whole reload; the finally
                // block restarts it on every exit path, including the early returns and
                // exceptions.
                InterruptExistingModelFilesChangeCheckThread();

                // Both maps are keyed by file path: the first remembers the sibling collection and
                // position of each root so the reloaded tree goes back to the same place, the
                // second keeps the file's virtual catalog path, which is still needed after the
                // file is removed.
                Dictionary<string, KeyValuePair<ObservableCollection<TviRep>, int>> indicesDic = new Dictionary<string, KeyValuePair<ObservableCollection<TviRep>, int>>();
                Dictionary<string, string> virtualCatalogPathsDic = new Dictionary<string, string>();

                foreach (var rootTviRep in rootTviReps)
                {
                    // Any root that fails a check here (not a project node, no file, unchanged
                    // while changes are required, no sibling collection) ends the whole method,
                    // and the finally block still restarts the check thread.
                    if (!rootTviRep.IsProjectNode)
                        return;

                    IfcFileRep ifcFileRep = null;
                    if (rootTviRep.IfcNodeRep != null)
                    {
                        ifcFileRep = GetIfcFileRep(rootTviRep.IfcNodeRep);
                    }

                    if (ifcFileRep == null)
                        return;

                    if (isCheckFileChanged && !ifcFileRep.IsFileChanged)
                        return;

                    ObservableCollection<TviRep> tviReps = null;
                    // A root without a parent sits at the top level, in the document's own TviReps
                    // collection.
                    if (rootTviRep.Parent == null)
                    {
                        tviReps = ActiveDocRep.TviReps;
                    }
                    else if (rootTviRep.Parent != null)
                    {
                        tviReps = rootTviRep.Parent.TviReps;
                    }

                    if (tviReps == null)
                        return;

                    // Dictionary.Add throws on a second root of the same file; the exception goes
                    // to the catch block and ends the reload.
                    indicesDic.Add(
                        ifcFileRep.FilePath,
                        new KeyValuePair<ObservableCollection<TviRep>, int>(tviReps, tviReps.IndexOf(rootTviRep)));

                    virtualCatalogPathsDic.Add(
                        ifcFileRep.FilePath,
                        ifcFileRep.VirtualCatalogPath);

                    // The file is removed from the document by its IfcFileRep index before any
                    // import; the saved path, position and catalog path are all the second loop
                    // works from.
                    RemoveIfcFileFromActiveDocumentByKey(ifcFileRep.Index, true);
                }

                foreach (var kvp in indicesDic)
                {
                    string ifcFilePath = kvp.Key;
                    ObservableCollection<TviRep> tviReps = kvp.Value.Key;
                    int insertIndex = kvp.Value.Value;
                    string virtualCatalogPath = virtualCatalogPathsDic[ifcFilePath];

                    // ImportIFC loads the file again; if one import fails the method returns,
                    // skipping the tree refresh and the hash script update for all files.
                    if (access.ImportIFC(ifcFilePath, false))
                    {
                        // обновление ветки TreeView
                        List<McNetIfcNode> ifcNodes = access.GetIfcNodes(ActiveDocRep.Id, ifcFilePath);
                        // A new IfcFileRep is built from the freshly read nodes and the remembered
                        // virtual catalog path; its first node rep becomes the new tree root.
                        IfcFileRep ifcFileRep = new IfcFileRep(access, this, ActiveDocRep, ifcFilePath, ifcNodes, virtualCatalogPath);

                        // Replacing the item at the saved index keeps the file in the same spot
                        // among its siblings; e.g. a file that was third of five is still third.
                        tviReps.RemoveAt(insertIndex);
                        tviReps.Insert(insertIndex, CreateTviRep(ifcFileRep.IfcNodeReps.First())); 
                        ProcessTviRepChildren(tviReps[insertIndex]);
                    }
                    else
                    {
                        return;
                    }
                }
                
                // The tree is refreshed, its selection reset and the hash script updated only
                // after every file in the batch was imported.
                treeView.RefreshAllItems();
                treeView.ResetSelection();

                UpdateActiveDocHashScript();
                return;
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
                return;
            }
            finally
            {
                StartNewModelFilesChangeCheckThread();
            }
        }

        /// <summary>
        /// Looks up the tree root of each listed file and reloads them with the change check off,
        /// so they are reloaded whether or not they are flagged as changed; paths with no loaded
        /// file, files without node reps and roots without a tree item are skipped.
        /// </summary>
        private void UpdateIfcModels(HashSet<string> ifcFilePaths)
        {
            if (ifcFilePaths == null || !ifcFilePaths.Any())
                return;

            if (ActiveDocRep == null || ActiveDocRep.IfcFileReps == null)
                return;

            List<TviRep> rootNodes = new List<TviRep>();

            foreach (IfcFileRep ifcFileRep in ActiveDocRep.IfcFileReps.Values)
            {
                string ifcFilePath = ifcFileRep.FilePath;

                if (ifcFilePaths.Contains(ifcFilePath) && ifcFileRep.IfcNodeReps.Any())
                {
                    var firstIfcNodeRep = ifcFileRep.IfcNodeReps.First().TviRep;
                    if (firstIfcNodeRep != null)
                    {
                        rootNodes.Add(firstIfcNodeRep);
                    }
                }
            }

            UpdateIfcModels(rootNodes, false);
        }

        public void UpdateIfcModels()
        {
            // The pending path set is consumed once: after the reload the field is set to null, so
            // a second call does nothing until new paths are stored.
            if (m_updatingIfcModelsPaths != null && m_updatingIfcModelsPaths.Any())
            {
                UpdateIfcModels(m_updatingIfcModelsPaths);
                m_updatingIfcModelsPaths = null;
            }
        }

        /// <summary>
        /// Обновление файлов ifc в соответствии с выделенным элементами древа
        /// </summary> 
        public void UpdateSelectedChangedIfcModels()
        {
            if (ActiveDocRep != null && ActiveDocRep.SelectedTviRepsWithIndices != null)
            {
                // Passes the current selection with the change check on, so the reload stops at
                // the first selected node that is not the root of a changed file.
                UpdateIfcModels(ActiveDocRep.SelectedTviRepsWithIndices.Values, true);
            }
        }

        /// <summary>
        /// Обновление выделения в дереве при выборе отрисованных ifc элементов
        /// </summary> 
        private void UpdateTreeViewSelection()
        {
            // Mirrors the drawing selection into the tree: selected objects that map to IFC nodes
            // through McObjectIdWithIfcNodeReps are collected, and if they differ from the stored
            // selection the stored one is replaced and the tree, node visibility and property view
            // are refreshed.
            if (ActiveDocRep == null || !ActiveDocRep.TviReps.Any() || treeView == null)
                return;

            // выделенные ifc элементы
            Dictionary<McObjectId, IfcNodeRep> selectedIfcNodes = new Dictionary<McObjectId, IfcNodeRep>();

            // id выделенных объектов
            var currentSelection = McObjectManager.SelectionSet.CurrentSelection;
            if (currentSelection != null)
            {
                foreach (McObjectId objId in currentSelection)
                {
                    if (ActiveDocRep.McObjectIdWithIfcNodeReps.ContainsKey(objId))
                    {
                        selectedIfcNodes.Add(objId, ActiveDocRep.McObjectIdWithIfcNodeReps[objId]);
                    }
                }
            }

            // выход если в коллекции или не осталось выбранных объектов или выделенные объекты не ifc
            if (!selectedIfcNodes.Any() && currentSelection != null && currentSelection.Any() && !ActiveDocRep.SelectedMcObjectIds.Any())
                return;

            // Past the early exit the drawing selection holds IFC objects, is empty, or an IFC
            // selection was stored before; with an empty or non-IFC selection the stored IFC
            // selection is cleared below.
            var currentMcObjectIdWithIfcNodeReps = ActiveDocRep.SelectedMcObjectIds;

            // выход если коллеции ifc элементов совпадают
            if (selectedIfcNodes != null 
                && currentMcObjectIdWithIfcNodeReps != null 
                && !selectedIfcNodes.SequenceEqual(currentMcObjectIdWithIfcNodeReps))
            {
                // SequenceEqual compares the pairs in enumeration order, so the same objects
                // picked in another order also count as a change; the stored selection is then
                // replaced wholesale by the new one.
                ActiveDocRep.SelectedMcObjectIds.Clear();
                foreach (var item in selectedIfcNodes)
                {
                    ActiveDocRep.SelectedMcObjectIds.Add(item.Key, item.Value);
                }

                // выбор ifc узлов в дереве
                SelectInTreeByMcObjectId();

                // обновление видимости узлов
                UpdateNearVisibleNotExpandedTviParents();

                // отображение свойств выделенных ifc элементов
                ShowSelectedIfcObjectProperties();
            }
        }

        /// <summary>
        /// Обновление видимых элементов в группировке
        /// </summary>
        /// <param name="tviRep">Удаляемый/добавляемый узел</param>
        /// <param name="visibility">Видимость добавленного/удаленного узла.</param>
        public void UpdateGroupingTreeItemVisibleItemsCount(TviRep tviRep, bool visibility)
        {
            // Walks from the changed node up through its ancestors: each level is updated for the
            // child that changed, and the walk stops as soon as an ancestor's own Visibility comes
            // out unchanged, so levels above it are left alone.
            if (tviRep == null)
                return;

            // родительский группирующий узел
            TviRep curTviRep = tviRep.Parent;

            while (curTviRep != null)
            {
                bool tviRepVisibility = curTviRep.Visibility;

                // Within this loop a grouping node's Visibility can change only through
                // ChangeChildTviRepVisibility, which updates its visible-children bookkeeping for
                // the changed child.
                if (curTviRep is TviRepGroup curGroupingTviRep)
                {
                    // обновление видимых узлов в группирующем узле
                    curGroupingTviRep.ChangeChildTviRepVisibility(tviRep, visibility);
                }
                else
                {
                    // Under a non-grouping parent the changed child's Visibility is set directly.
                    tviRep.Visibility = visibility;

                    // проверка является ли узел IfcLinksFolders корневым
                    if (curTviRep.IfcNodeRep != null)
                    {
                        var curIfcNodeRep = curTviRep.IfcNodeRep;
                        bool isIfcNodeVisibility = curTviRep.IsVisibleItemsExist();

                        // A non-project node whose Node.Handle is 0 takes its own visibility from
                        // whether any child is visible, so it hides when its last child hides;
                        // other IFC parents stay visible and only show or hide their expand arrow.
                        if (!curIfcNodeRep.IsProjectNode && curIfcNodeRep.Node.Handle == 0)
                        {
                            // обновление видимости ifcHubRep
                            curTviRep.Visibility = isIfcNodeVisibility;
                        }
                        else
                        {
                            // обновление видимости кнопки-стрелки
                            // получение родительского контейнера
                            ItemContainerGenerator parentItemContainerGenerator = null;
                            // A top-level item's container comes from the tree view's generator,
                            // any other from its parent's; ContainerFromItem returns null for
                            // items whose containers were never generated, and then the arrow is
                            // left as it is.
                            if (curTviRep.Parent == null)
                            {
                                parentItemContainerGenerator = treeView.ItemContainerGenerator;
                            }
                            else if (curTviRep.Parent.ItemContainerGenerator != null)
                            {
                                parentItemContainerGenerator = curTviRep.Parent.ItemContainerGenerator;
                            }

                            if (parentItemContainerGenerator != null)
                            {
                                var tviRepContainer = (TreeViewItem)parentItemContainerGenerator.ContainerFromItem(curTviRep);
                                if (tviRepContainer != null)
                                {
                                    // The "Expander" part of the item's template is looked up by
                                    // name and collapsed when no child is visible.
                                    var expanderButton = (ToggleButton)tviRepContainer.Template.FindName("Expander", tviRepContainer);
                                    if (expanderButton != null)
                                    {
                                        expanderButton.Visibility = isIfcNodeVisibility ? Visibility.Visible : Visibility.Collapsed;
                                    }
                                }
                            }
                        }
                    }
                }

                // The loop stops once this ancestor's visibility did not change; otherwise the
                // ancestor becomes the changed child for the next level up, carrying its new
                // visibility.
                if (curTviRep.Visibility == tviRepVisibility)
                    break;

                visibility = curTviRep.Visibility;
                tviRep = curTviRep;
                curTviRep = curTviRep.Parent;
            }
        }

        /// <summary>
        /// Updates the grouping pattern based user selection in CombobBox grouping
        /// </summary>
        private void UpdateGroupingPattern()
        {
            // Rebuilds GroupingPattern from the grouping combo box: the selected index is stored
            // as GroupingMode and picks a list of property ids, index 5 takes the keys of the user
            // pattern, and any other index, including -1 when nothing is selected, falls back to
            // the seven-id list.
            if (ActiveDocRep == null)
                return;

            List<int> propertyIdNames = new List<int>();
            ActiveDocRep.GroupingMode = comboBoxGrouping.SelectedIndex;
            int modeId = ActiveDocRep.GroupingMode;
            switch (modeId)
            {
                case 1:
                    propertyIdNames.AddRange(new List<int>() { 5, 8, 6 });
                    break;
                case 2:
                    propertyIdNames.AddRange(new List<int>() { 4, 5, 6 });
                    break;
                case 3:
                    propertyIdNames.AddRange(new List<int>() { 4, 13, 5, 6 });
                    break;
                case 4:
                    propertyIdNames.AddRange(new List<int>() { 7, 5, 6 });
                    break;
                case 5:

                    foreach (var grouping in ActiveDocRep.UserGroupingPattern)
                    {
                        propertyIdNames.Add(grouping.Key);
                    }
                    break;
                default:
                    propertyIdNames.AddRange(new List<int>() { 1, 2, 3, 4, 13, 5, 6 });
                    break;
            }

            // GroupingPattern is cleared and refilled in the chosen order; each id is resolved
            // from the regular grouping types first and only otherwise from the user pattern.
            ActiveDocRep.GroupingPattern.Clear();
            foreach (var index in propertyIdNames)
            {
                if (GdGlobals.RegularGroupingTypesDictionary.ContainsKey(index))
                {
                    ActiveDocRep.GroupingPattern.Add(new KeyValuePair<int, GroupingElement>(
                        index, 
                        GdGlobals.RegularGroupingTypesDictionary[index]));
                }
                else
                {
                    // Find returns a default pair with Key 0 and Value null when no user element
                    // matches, so the test drops ids that resolve nowhere; a user id must be
                    // positive to be accepted.
                    var groupingElement = ActiveDocRep.UserGroupingPattern.Find(x => x.Key == index);
                    if (groupingElement.Key > 0 && groupingElement.Value != null)
                    {
                        ActiveDocRep.GroupingPattern.Add(new KeyValuePair<int, GroupingElement>(
                            groupingElement.Key,
                            groupingElement.Value));
                    }
                }
            }
        }

        /// <summary>
        /// Uncheks treeview items 
        /// </summary>
        /// <returns></returns>
        private bool UncheckTreeViewItems()
        {
            // Returns false only when the handle set is null; an empty set counts as success with
            // nothing to uncheck.
            if (m_checkedIfcObjectHandles == null)
                return false;

            if (m_checkedIfcObjectHandles.Any())
            {
                // The handles are copied first, so ChangeCheckBoxStateByNodeHandle works on a
                // snapshot rather than on the field itself.
                var ifcObjectHandles = new HashSet<long>(m_checkedIfcObjectHandles);
                ChangeCheckBoxStateByNodeHandle(ifcObjectHandles, false);
            }
            return true;
        }

        private void UpdateTviRepCheckBoxState(IfcNodeRep ifcNodeRep)
        {
            // Forwards to the TviRep overload, which copies the node's CheckBoxState onto its tree
            // item; a node without a tree item is ignored.
            if (ifcNodeRep != null && ifcNodeRep.TviRep != null)
            {
                UpdateTviRepCheckBoxState(ifcNodeRep.TviRep);
            }
        }

        private void UpdateTviRepCheckBoxState(TviRep tviRep)
        {
            // The IFC node holds the state; the tree item only mirrors it, and nothing changes
            // when the item has no node.
            if (tviRep != null && tviRep.IfcNodeRep != null)
            {
                tviRep.CheckBoxState = tviRep.IfcNodeRep.CheckBoxState;
            }
        }

        /// <summary>
        /// Обновление свойств Ifc элемента из таблицы свойств по выделенному Ifc объекту
        /// </summary>
        /// <param name="ifcNodeRep">Выделенный Ifc объект</param>
        private void UpdateIfcProjectNodeRepProperties(IfcNodeRep ifcNodeRep)
        {
            // Reloads a project node's properties from the BIM access and rebuilds its property
            // descriptor; for each editable property that is also a grouping property, the
            // grouping tables are reconciled with its new value.
            if (ifcNodeRep == null)
                return;

            if (!ifcNodeRep.IsProjectNode)
                return;

            // IfcFileRepKey selects the node's file; without a known file or file path there is
            // nothing to query and nothing is changed.
            int key = ifcNodeRep.IfcFileRepKey;
            if (!ActiveDocRep.IfcFileReps.ContainsKey(key))
                return;

            string IFCFilePath = ActiveDocRep.IfcFileReps[key].FilePath;
            if (IFCFilePath is null)
                return;

            McBimAccess access = McDynamicBimAccess.GetAccess();
            if (access == null)
                return;

            var ifcProperties = access.GetNodeProperties(ActiveDocRep.Id, IFCFilePath, ifcNodeRep.Node.Id);
            List<CustomPropertyDescriptor> reorderingIfcProperties = new List<CustomPropertyDescriptor>();

            foreach (var prop in ifcProperties)
            {
                // Every property goes into the new descriptor list in the order returned, but only
                // editable ones can move the node between groups.
                reorderingIfcProperties.Add(new CustomPropertyDescriptor(prop));

                if (!prop.IsReadOnly)
                {
                    // Grouping properties are matched by "Category.Name", e.g. category A with
                    // name B gives "A.B".
                    string curFullIfcPropertyName = $"{prop.Category}.{prop.Name}";

                    if (ActiveDocRep.IfcPropertyNamesIndices.ContainsKey(curFullIfcPropertyName))
                    {
                        int groupingPropertyIndex = ActiveDocRep.IfcPropertyNamesIndices[curFullIfcPropertyName];

                        if (ifcNodeRep.PropertiesValues.ContainsKey(groupingPropertyIndex))
                        {
                            // Three tables work together below: GroupingValues maps a value index
                            // to its text, GroupingValuesOccurrences counts how many nodes use
                            // each index, and the node's PropertiesValues holds the index it uses;
                            // each branch keeps the counts equal to those uses.
                            int oldValueIndex = ifcNodeRep.PropertiesValues[groupingPropertyIndex];

                            if (ActiveDocRep.GroupingValues.ContainsKey(groupingPropertyIndex))
                            {
                                DictionaryWithMaxKey curGroupingValuesDictionary = ActiveDocRep.GroupingValues[groupingPropertyIndex];
                                if (curGroupingValuesDictionary.ContainsKey(oldValueIndex))
                                {
                                    string oldGroupingValue = curGroupingValuesDictionary[oldValueIndex];
                                    string newGroupingValue = Utils.ConvertToString(prop.GetValue());

                                    // Work is needed only when the text changed; both sides are
                                    // compared in the string form produced by
                                    // Utils.ConvertToString.
                                    if (oldGroupingValue != newGroupingValue)
                                    {
                                        if (ActiveDocRep.GroupingValuesOccurrences.ContainsKey(groupingPropertyIndex))
                                        {
                                            // A reverse map from text to index is built; when two
                                            // indices hold the same text, the first one met is
                                            // kept.
                                            Dictionary<string, int> curReversGroupingValuesDictionary = new Dictionary<string, int>();
                                            foreach (var groupingValueIndex in curGroupingValuesDictionary)
                                            {
                                                int curIndex = groupingValueIndex.Key;
                                                string curValue = groupingValueIndex.Value;

                                                if (!curReversGroupingValuesDictionary.ContainsKey(curValue))
                                                {
                                                    curReversGroupingValuesDictionary.Add(curValue, curIndex);
                                                }
                                            }

                                            Dictionary<int, int> curGroupingValuesOccurrencesDictionary = ActiveDocRep.GroupingValuesOccurrences[groupingPropertyIndex];
                                            if (curGroupingValuesOccurrencesDictionary.ContainsKey(oldValueIndex) &&
                                                ActiveDocRep.PropertyNamesValuesUnion.ContainsKey(curFullIfcPropertyName))
                                            {
                                                bool isPropertyNamesValuesNeedAdding = false;
                                                bool isPropertyNamesValuesNeedSubtracting = false;

                                                // The union set holds the filter items for this
                                                // property's values and is kept in step with the
                                                // texts still in use.
                                                HashSet<CheckIM.FilteringCollectionItem> curPropertyNamesValuesUnion = ActiveDocRep.PropertyNamesValuesUnion[curFullIfcPropertyName];

                                                // When the new text already has an index the node
                                                // moves to it: that count rises, the old count falls
                                                // and at zero the old index and text are dropped,
                                                // e.g. counts {0:1, 1:4} become {1:5} when the only
                                                // node on index 0 takes the text of index 1.
                                                if (curReversGroupingValuesDictionary.ContainsKey(newGroupingValue))
                                                {
                                                    //a new value already exists 
                                                    int newValueIndex = curReversGroupingValuesDictionary[newGroupingValue];

                                                    // If the found index has no occurrence entry, the
                                                    // node keeps its old index and no filter item
                                                    // changes.
                                                    if (curGroupingValuesOccurrencesDictionary.ContainsKey(newValueIndex))
                                                    {
                                                        // mark that the new value is used
                                                        curGroupingValuesOccurrencesDictionary[newValueIndex]++;

                                                        // update the group of the current node
                                                        ifcNodeRep.PropertiesValues[groupingPropertyIndex] = newValueIndex;

                                                        // removes the old value occurrence
                                                        curGroupingValuesOccurrencesDictionary[oldValueIndex]--;
                                                        if (curGroupingValuesOccurrencesDictionary[oldValueIndex] == 0)
                                                        {
                                                            curGroupingValuesOccurrencesDictionary.Remove(oldValueIndex);
                                                            curGroupingValuesDictionary.Remove(oldValueIndex);
                                                            isPropertyNamesValuesNeedSubtracting = true;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    //a new value is not exists
                                                    if (curGroupingValuesOccurrencesDictionary[oldValueIndex] == 1)
                                                    {
                                                        //an old value index is only used by the current node and allows to change the value
                                                        curGroupingValuesDictionary[oldValueIndex] = newGroupingValue;
                                                        // Renaming the index in place keeps the node's
                                                        // PropertiesValues as is; the old text leaves the
                                                        // filter union and the new text enters it.
                                                        isPropertyNamesValuesNeedSubtracting = true;
                                                        isPropertyNamesValuesNeedAdding = true;
                                                    }
                                                    else if (curGroupingValuesOccurrencesDictionary[oldValueIndex] > 1)
                                                    {
                                                        //an old value index is used by many nodes and allows to remove
                                                        curGroupingValuesOccurrencesDictionary[oldValueIndex]--;

                                                        //create the new value index since the occurence of the new value can not exist
                                                        int newValueIndex = curGroupingValuesDictionary.GetMaxKey() + 1;

                                                        //add a new value to the current group
                                                        curGroupingValuesDictionary.TryAddOverrided(newValueIndex, newGroupingValue);

                                                        //update the group of the current node
                                                        ifcNodeRep.PropertiesValues[groupingPropertyIndex] = newValueIndex;

                                                        //create value occurence in the grouping values occurrences dictionary
                                                        if (!curGroupingValuesOccurrencesDictionary.ContainsKey(newValueIndex))
                                                        {
                                                            // The new index is one past the current largest,
                                                            // e.g. with indices 0 and 1 used and index 0 shared
                                                            // by three nodes, the node gets index 2 with count 1
                                                            // and index 0 drops to 2; an existing entry under
                                                            // the new index is incremented instead of replaced.
                                                            curGroupingValuesOccurrencesDictionary.Add(newValueIndex, 1);
                                                        }
                                                        else
                                                        {
                                                            curGroupingValuesOccurrencesDictionary[newValueIndex]++;
                                                        }
                                                        isPropertyNamesValuesNeedAdding = true;
                                                    }
                                                }

                                                // The old text leaves the union only when no node
                                                // uses it any more or it was renamed; the new text
                                                // is added only when it got an index of its own,
                                                // since a reused text is already present.
                                                if (isPropertyNamesValuesNeedSubtracting)
                                                {
                                                    CheckIM.FilteringCollectionItem filterCollectionItem = new CheckIM.FilteringCollectionItem(
                                                        CheckIM.ObjectClass.Ifc,
                                                        oldGroupingValue,
                                                        ImageStore.CheckIM_IFC);
                                                    curPropertyNamesValuesUnion.Remove(filterCollectionItem);
                                                }
                                                if (isPropertyNamesValuesNeedAdding)
                                                {
                                                    CheckIM.FilteringCollectionItem filterCollectionItem = new CheckIM.FilteringCollectionItem(
                                                        CheckIM.ObjectClass.Ifc,
                                                        newGroupingValue,
                                                        ImageStore.CheckIM_IFC);
                                                    curPropertyNamesValuesUnion.Add(filterCollectionItem);
                                                }

                                                // When the CheckIM panel exists, the active
                                                // document's id is added to its
                                                // DocWithAppendedObjectIds collection after each
                                                // reconciled change.
                                                if (Initializer.CheckIMPanelInstance != null &&
                                                    Initializer.CheckIMPanelInstance.DocWithAppendedObjectIds != null)
                                                {
                                                    Initializer.CheckIMPanelInstance.DocWithAppendedObjectIds.Add(ActiveDocRep.Id);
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

            //обновление свойств элемента
            ifcNodeRep.CustomTypeDescriptor = new CustomTypeDescriptor(reorderingIfcProperties);
            // The descriptor is replaced whether or not any grouping value changed; the property
            // grid is then reset and the selection's properties shown again.
            ResetPropertyGrid();

            ShowSelectedIfcObjectProperties();
        }

        /// <summary>
        /// Writes virtual catalog paths mapping to active document
        /// </summary>
        private void WriteVirtualCatalogPathsMappingToActiveDocument()
        {
            // Serializes the mapping returned by VirtualCatalogPathsGet into the active document;
            // the success result of the write is not used here.
            if (ActiveDocRep == null)
                return;

            var mcDocument = McDocument.GetDocument(ActiveDocRep.Id);
            if (mcDocument == null)
                return;

            WriteVirtualCatalogPathsToDocument(mcDocument, ActiveDocRep.VirtualCatalogPathsGet());
        }

        public bool WriteVirtualCatalogPathsToDocument(McDocument mcDocument, Dictionary<string, List<string>> virtualCatalogPaths)
        {
            try
            {
                // Returns false on any failed step or exception, and true only after the document
                // write succeeds.
                if (mcDocument == null)
                    return false;

                // rawData stays null when no mapping is given, and that null is still passed to
                // WriteBynaryData under the same storage name.
                byte[] rawData = null;

                if (virtualCatalogPaths != null)
                {
                    // Layout after the 1.0 version header: entry count, then for each entry its
                    // key string and its string array, closed by the version block end; e.g.
                    // {"a.ifc": ["X","Y"]} gives 1, "a.ifc", ["X","Y"], and a reader must take the
                    // fields in this order.
                    McStream stream = new McStream();
                    if (!stream.PutVersion(1, 0))
                        return false;

                    // Количество записей
                    if (!stream.PutInt(virtualCatalogPaths.Count))
                        return false;

                    foreach (var pair in virtualCatalogPaths)
                    {
                        // Имя ключа
                        string key = pair.Key;
                        // Each key is followed directly by its values; a null value list under any
                        // key stops with false before anything reaches the document.
                        if (!stream.PutString(key))
                            return false;

                        // Массив строк значения
                        if (pair.Value == null)
                            return false;

                        string[] values = pair.Value.ToArray();
                        if (!stream.PutStringArr(values))
                            return false;
                    }

                    if (!stream.WriteVersionBlockEnd())
                        return false;

                    if (!stream.GetRawData(out rawData))
                        return false;
                }

                if (!mcDocument.WriteBynaryData("IfcFilePathsToVirtualCatalogPathsMappingStorage", rawData))
                    return false;
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Writes IfcPlans models paths to active document
        /// </summary>
        /// <returns>
        /// Success result
        /// </returns>
        private bool WriteIfcPlansModelsPathsToActiveDocument()
        {
            // Stores the IfcPlans paths as one string array after a 1.0 version header under
            // IfcPlansPathsStorage; a null path list still writes null raw data, and any failed
            // stream step or exception returns false without writing.
            try
            {
                if (ActiveDocRep == null)
                    return false;

                var mcDocument = McDocumentsManager.GetDocument(ActiveDocRep.Id);
                if (mcDocument == null)
                    return false;

                byte[] rawData = null;

                if (ActiveDocRep.IfcPlansPaths != null)
                {
                    McStream stream = new McStream();

                    if (!stream.PutVersion(1, 0))
                        return false;

                    string[] ifcPlansModelsPaths = ActiveDocRep.IfcPlansPaths.ToArray();
                    if (!stream.PutStringArr(ifcPlansModelsPaths))
                        return false;

                    if (!stream.WriteVersionBlockEnd())
                        return false;

                    if (!stream.GetRawData(out rawData))
                        return false;
                }

                if (!mcDocument.WriteBynaryData("IfcPlansPathsStorage", rawData))
                    return false;
            }
            catch (Exception ex)
            {
                McContext.DebugOutputMessage(ex);
                return false;
            }

            return true;
        }
    }
}
