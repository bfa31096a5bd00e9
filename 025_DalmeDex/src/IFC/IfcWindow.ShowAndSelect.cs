/*
 * Keeps the IFC tree view, the drawing and the property panel in step for the active document
 * representation (ActiveDocRep). Selection moves both ways: the drawing's selected object ids are
 * mirrored onto tree items, and the selected tree items are turned into drawing handles and passed
 * to the BIM access `SelectObjects` call. The m_isSelectionChangedByPlatform and
 * m_isSelectionChangedByPanel flags mark which side started a change. Visibility commands first
 * set tree check boxes, then call `SetNodesVisibility` once per IFC file and state.
 * `UpdateActiveDocTreeView` rebuilds the tree from the imported IFC paths, restores expanded items
 * by index and then reselects in the model, while a background thread polls model files every two
 * minutes under m_locker.
 */
namespace DalmeDex.IFC
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Interop;

    using DalmeDex.IFC.Hashing;
    using DalmeDex.IFC.IfcActionClasses;
    using DalmeDex.IFC.IfcStructureClasses;
    using DalmeDex.IFC.PropertyGridClasses.PropertyDescriptorClasses;
    using DalmeDex.IFC.TreeViewClasses;

    using Pelvira;
    using Pelvira.AplicationServices; using Pelvira.ApplicationServices;
    using Pelvira.BimAccess;
    using Pelvira.BimControls;
    using Pelvira.DatabaseServices;
    using Pelvira.Geometry;
    using Pelvira.Runtime;
    using Pelvira.UI.PropertyGrid;

    using Newtonsoft.Json;

    using AppSettings = DalmeDex.IFC.AppSettingsClasses.AppSettings;

    /// <summary>
    /// Логика взаимодействия для IfcWindow.xaml
    /// </summary>
    public partial class IfcWindow : UserControl, System.IDisposable, IWpfNetBimTreeView
    {
        #region Методы

        /// <summary>
        /// Ассоциирование данных объекта Мультикада с панелью свойств Pelvira. Должно быть вызвано до создания панели.
        /// </summary>
        private void ShowSelectedIfcObjectProperties()
        {
            // Nothing is shown in modal mode or without an active document, and the shared
            // properties panel must already exist.
            if (IsModal || this.ActiveDocRep == null)
                return;

            if (Initializer.IfcPropertiesPanelInstance == null)
                return;

            int ifcMcObjectIdCount = this.ActiveDocRep.SelectedMcObjectIds.Count;
            int ifcTviRepCount = this.ActiveDocRep.SelectedTviRepsWithIndices.Count;
            // The grid shows a single object only. It is reset when nothing is selected on either
            // side, or when more than one drawing object or more than one tree item is selected.
            // For example, 2 drawing ids and 0 tree items means a reset.
            if ((ifcMcObjectIdCount == 0 && ifcTviRepCount == 0) || ifcMcObjectIdCount > 1 || ifcTviRepCount > 1)
            {
                ResetPropertyGrid();
                return;
            }
            // When both sides hold exactly one entry, they must name the same drawing object. A
            // tree node with handle 0 has no drawing object, and a handle different from the
            // selected drawing object's handle would show mismatched data, so both cases reset the
            // grid.
            if (ifcMcObjectIdCount == 1 && ifcTviRepCount == 1)
            {
                TviRep tviRep = this.ActiveDocRep.SelectedTviRepsWithIndices.Values.First();
                if (tviRep != null && tviRep.IfcNodeRep != null)
                {
                    long tviRepHandle = tviRep.IfcNodeRep.Node.Handle;
                    if (tviRepHandle == 0)
                    {
                        ResetPropertyGrid();
                        return;
                    }
                    if (tviRepHandle != this.ActiveDocRep.SelectedMcObjectIds.First().Key.Handle)
                    {
                        ResetPropertyGrid();
                        return;
                    }
                }
            }

            IfcNodeRep ifcNodeRep = null;

            // The drawing selection has priority: its handle is looked up in
            // HandlesWithIfcNodeReps. The tree item is used only when no drawing object is
            // selected.
            if (ifcMcObjectIdCount > 0)
            {
                if (ifcMcObjectIdCount == 1)
                {
                    McObjectId mcObjectId = this.ActiveDocRep.SelectedMcObjectIds.First().Key;
                    long handle = mcObjectId.Handle;
                    if (this.ActiveDocRep.HandlesWithIfcNodeReps.ContainsKey(handle))
                    {
                        ifcNodeRep = this.ActiveDocRep.HandlesWithIfcNodeReps[handle];
                    }
                }
            }
            else
            {
                if (ifcTviRepCount == 1)
                {
                    TviRep tviRep = this.ActiveDocRep.SelectedTviRepsWithIndices.Values.First();
                    // Only TviRepCommon items supply a node here. A selected item of any other
                    // kind leaves ifcNodeRep null and ends in a reset.
                    if (tviRep is TviRepCommon && ((TviRepCommon)tviRep).IfcNodeRep != null)
                    {
                        ifcNodeRep = ((TviRepCommon)tviRep).IfcNodeRep;
                    }
                }
            }

            if (ifcNodeRep != null)
            {
                // If the node already on display is the very same instance (compared by
                // reference), the method returns without rebinding the panel.
                if (this.m_propertyGridCurrentIfcNodeRep != null)
                {
                    if (ReferenceEquals(ifcNodeRep, this.m_propertyGridCurrentIfcNodeRep))
                    {
                        return;
                    }
                }
                // The node is remembered before its descriptor is handed to the shared panel data,
                // so that the next call can detect the same node. A node without a descriptor
                // clears the grid instead.
                if (ifcNodeRep.CustomTypeDescriptor != null)
                {
                    this.m_propertyGridCurrentIfcNodeRep = ifcNodeRep;
                    Initializer.IfcSharedPanelsData.IfcPropertiesPanelCTD = ifcNodeRep.CustomTypeDescriptor;
                    return;
                }
                else
                {
                    ResetPropertyGrid();
                    return;
                }
            }

            // Reached when the selected handle has no mapped node or the tree item carries none.
            ResetPropertyGrid();
            return;
        }

        /// <summary>
        /// Показать элемент Pelvira на чертеже.
        /// </summary>
        /// <param name="handle">Хэндл элемента Pelvira.</param>
        public void ShowOnDrawing(long handle)
        {
            // Each missing prerequisite (BIM access, document representation, document, active
            // view) ends the call silently, and handles of zero or below are ignored.
            McBimAccess bim = McDynamicBimAccess.GetAccess();
            if (bim == null)
                return;

            if (this.ActiveDocRep == null)
                return;

            McDocument doc = McDocument.GetDocument(this.ActiveDocRep.Id);
            if (doc == null)
                return;

            NativeView view = doc.ActiveView;
            if (view == null)
                return;

            if (handle > 0)
            {
                McObjectId id = McObjectId.FromHandle(handle);

                if (!id.IsNull)
                {
                    // Получаем границы ifc-объекта.
                    BoundBlock bindBoundBlock = bim.GetIfcObjectBound(this.ActiveDocRep.Id, handle);
                    // Если границы не получены, берем габариты объекта чертежа.
                    if (bindBoundBlock == null)
                    {
                        McObject mcObject = id.GetObject();
                        if (mcObject != null)
                        {
                            McDbEntity mcEnt = mcObject.Cast<McDbEntity>();

                            if (mcEnt != null)
                            {
                                if (mcEnt.BoundingBox != null)
                                    bindBoundBlock = mcEnt.BoundingBox;
                            }
                        }
                    }

                    if (bindBoundBlock != null)
                    {
                        view.MakeBoundVisible(bindBoundBlock);
                    }
                }
            }
        }

        /// <summary>
        /// Показать или скрыть выбранные объекты в дереве TreeView курировать показом в чертеже.
        /// </summary>
        private void ShowHideInModel()
        {
            if (this.ActiveDocRep == null)
                return;

            if (!this.ActiveDocRep.SelectedTviRepsWithIndices.Any())
                return;

            // A null answer from IsAllSelectedItemsStatesTrue stops the command with no change.
            bool? isAllSelectedItemsStatesTrue = IsAllSelectedItemsStatesTrue();

            if (isAllSelectedItemsStatesTrue == null)
                return;

            foreach (KeyValuePair<int, TviRep> item in this.ActiveDocRep.SelectedTviRepsWithIndices)
            {
                // The new state is the inverse of the combined one: if every selected item is
                // checked, false is passed, otherwise true. The loop breaks after the first
                // dictionary entry, so RunCheckBoxClickActions receives only that item.
                RunCheckBoxClickActions(item.Value, !(bool)isAllSelectedItemsStatesTrue);
                break;
            }
        }

        /// <summary>
        /// Оставить показанными только выделенные, остальные скрыть.
        /// </summary>
        public void ShowHideOnlyThis()
        {
            if (this.ActiveDocRep == null)
                return;

            if (!this.ActiveDocRep.SelectedTviRepsWithIndices.Any())
                return;

            McBimAccess bim = McDynamicBimAccess.GetAccess();
            if (bim == null)
                return;

            // A null combined state stops the command before any check box or visibility changes.
            bool? isAllSelectedItemsStatesTrue = IsAllSelectedItemsStatesTrue();
            if (isAllSelectedItemsStatesTrue == null)
            {
                return;
            }

            // Список индексов элементов, курируемых панелью анализа, включая дочерние узлы выбранных элементов.
            var selectedIndexes = new HashSet<int>();
            // Project nodes are skipped. Each other selected item adds its own index and the
            // indexes of all its descendants, so hiding "the rest" never hides a child of a
            // selected item.
            foreach (var value in this.ActiveDocRep.SelectedTviRepsWithIndices.Values)
            {
                if (!value.IsProjectNode)
                {
                    selectedIndexes.Add(value.Index);
                    foreach (TviRep childTviRep in GetAllTviRepChildren(value))
                    {
                        selectedIndexes.Add(childTviRep.Index);
                    }
                }
            }

            // This flag starts true and the loop lowers it when any item outside the selection is
            // visible.
            bool isVisibilityFalse = true;
            HashSet<int> allIndexes = new HashSet<int>();
            // Collects every non-project index. It also clears the flag as soon as a TviRepCommon
            // outside the selection has a node whose Visibility is true; once cleared, the flag is
            // no longer tested.
            foreach (var kvp in this.ActiveDocRep.TviRepsWithIndices)
            {
                var value = kvp.Value;
                if (!value.IsProjectNode)
                {
                    allIndexes.Add(kvp.Key);
                    if (isVisibilityFalse && !selectedIndexes.Contains(kvp.Key) && value is TviRepCommon && value.IfcNodeRep != null && value.IfcNodeRep.Visibility)
                    {
                        isVisibilityFalse = false;
                    }
                }
            }

            bool isVisibilityTrue = true;
            // The result is inverted only when every selected item is already checked and nothing
            // outside the selection is visible. Then isVisibilityTrue becomes false: selected
            // items are unchecked and all others checked. Otherwise the selection is checked and
            // the rest unchecked.
            if (isAllSelectedItemsStatesTrue == true && isVisibilityFalse)
            {
                isVisibilityTrue = !isVisibilityTrue;
            }

            // All non-project items are set to the opposite state first. The selected ones are
            // then overwritten in the next loop. This order matters because every selected index
            // is also in allIndexes.
            foreach (int index in allIndexes)
            {
                if (this.ActiveDocRep.TviRepsWithIndices.ContainsKey(index))
                {
                    TviRep tviRep = this.ActiveDocRep.TviRepsWithIndices[index];
                    if (tviRep is TviRepCommon)
                    {
                        ChangeCheckBoxStateByTviRep(tviRep, !isVisibilityTrue);
                    }
                }
            }

            foreach (int index in selectedIndexes)
            {
                if (this.ActiveDocRep.TviRepsWithIndices.ContainsKey(index))
                {
                    TviRep tviRep = this.ActiveDocRep.TviRepsWithIndices[index];
                    if (tviRep is TviRepCommon)
                    {
                        ChangeCheckBoxStateByTviRep(tviRep, isVisibilityTrue);
                    }
                }
            }

            // Занесем все ифц-объекты, которые надо скрыть, а затем все те, которые нужно показать в словари.
            Dictionary<int, HashSet<Guid>> allDict = new Dictionary<int, HashSet<Guid>>();
            Dictionary<int, HashSet<Guid>> selectedDict = new Dictionary<int, HashSet<Guid>>();

            // Each non-project node of each file is grouped under its file id by its current
            // Visibility. Nodes equal to isVisibilityTrue go to selectedDict and all others to
            // allDict. HashSet drops repeated node ids.
            foreach (KeyValuePair<int, IfcFileRep> kvp in this.ActiveDocRep.IfcFileReps)
            {
                int ifcFileRepId = kvp.Key;
                foreach (IfcNodeRep ifcNodeRep in kvp.Value.IfcNodeReps)
                {
                    if (!IsProjectIfcNodeRep(ifcNodeRep))
                    {
                        if (ifcNodeRep.Visibility == isVisibilityTrue)
                        {
                            if (selectedDict.ContainsKey(ifcFileRepId))
                            {
                                selectedDict[ifcFileRepId].Add(ifcNodeRep.Node.Id);
                            }
                            else
                            {
                                selectedDict.Add(ifcFileRepId, new HashSet<Guid>() { ifcNodeRep.Node.Id });
                            }
                        }
                        else
                        {
                            if (allDict.ContainsKey(ifcFileRepId))
                            {
                                allDict[ifcFileRepId].Add(ifcNodeRep.Node.Id);
                            }
                            else
                            {
                                allDict.Add(ifcFileRepId, new HashSet<Guid>() { ifcNodeRep.Node.Id });
                            }
                        }
                    }
                }
            }

            // One SetNodesVisibility call is made per file with all its ids. The opposite state is
            // applied first and the target state second, mirroring the check-box order above.
            foreach (var kvp in allDict)
            {
                bim.SetNodesVisibility(this.ActiveDocRep.Id,
                    this.ActiveDocRep.IfcFileReps[kvp.Key].FilePath, kvp.Value.ToArray(), !isVisibilityTrue);
            }

            foreach (var kvp in selectedDict)
            {
                bim.SetNodesVisibility(this.ActiveDocRep.Id,
                    this.ActiveDocRep.IfcFileReps[kvp.Key].FilePath, kvp.Value.ToArray(), isVisibilityTrue);
            }
        }

        /// <summary>
        /// Делает содержимое дерева согласным с выделением объектов в чертеже.
        /// </summary>
        public void SelectInTreeByMcObjectId()
        {
            // Skipped for a modal document or before the tree exists.
            if (this.ActiveDocRep == null || this.ActiveDocRep.IsModal || this.treeView == null)
            {
                return;
            }

            HashSet<int> sharedPanelActiveDocInstanceSelectedTviRepsWithIndicesToRemove = new HashSet<int>();
            // First pass: a tree item is deselected when its drawing object is no longer selected
            // in the drawing. Only TviRepCommon items with a positive handle are checked; others
            // keep their selection.
            foreach (KeyValuePair<int, TviRep> kvp in this.ActiveDocRep.SelectedTviRepsWithIndices)
            {
                int item = kvp.Key;
                TviRep tviRep = kvp.Value;
                if (tviRep is TviRepCommon && tviRep.IfcNodeRep != null && tviRep.IfcNodeRep.Node.Handle > 0)
                {
                    McObjectId selectedTviMcObjectId = McObjectId.FromHandle(tviRep.IfcNodeRep.Node.Handle);
                    if (!selectedTviMcObjectId.IsNull)
                    {
                        if (!this.ActiveDocRep.SelectedMcObjectIds.ContainsKey(selectedTviMcObjectId))
                        {
                            sharedPanelActiveDocInstanceSelectedTviRepsWithIndicesToRemove.Add(item);
                            tviRep.IsSelected = false;
                        }
                    }
                }
            }
            // Removal happens after the enumeration because the dictionary cannot be changed while
            // it is being enumerated.
            foreach (var item in sharedPanelActiveDocInstanceSelectedTviRepsWithIndicesToRemove)
                this.ActiveDocRep.SelectedTviRepsWithIndices.Remove(item);

            // Second pass: each selected drawing object that maps to a node with a tree item adds
            // that item to SelectedTviRepsWithIndices, if its index is absent, and marks it
            // selected.
            if (this.ActiveDocRep.SelectedMcObjectIds.Any())
            {
                foreach (var mcObjectId in this.ActiveDocRep.SelectedMcObjectIds.Keys)
                {
                    if (this.ActiveDocRep.McObjectIdWithIfcNodeReps.ContainsKey(mcObjectId))
                    {
                        var ifcNodeRep = this.ActiveDocRep.McObjectIdWithIfcNodeReps[mcObjectId];
                        if (ifcNodeRep != null && ifcNodeRep.TviRep != null)
                        {
                            var tviRep = ifcNodeRep.TviRep;
                            if (tviRep != null)
                            {
                                // The platform flag is raised before IsSelected changes and
                                // lowered at the end, so selection changes made here are marked as
                                // coming from the drawing.
                                this.m_isSelectionChangedByPlatform = true;
                                if (!this.ActiveDocRep.SelectedTviRepsWithIndices.ContainsKey(tviRep.Index))
                                {
                                    this.ActiveDocRep.SelectedTviRepsWithIndices.Add(tviRep.Index, tviRep);
                                }
                                // Control-key emulation is switched on before each item is
                                // selected. It is switched off once after the loop, together with
                                // the flag, even when nothing was selected.
                                this.treeView.EmulateControlKeyPress(true);
                                tviRep.IsSelected = true;
                            }
                        }
                    }
                }
            }
            this.treeView.EmulateControlKeyPress(false);
            this.m_isSelectionChangedByPlatform = false;
        }

        /// <summary>
        /// Выделяет в дереве переданный элемент <see cref="TviRep"/>.
        /// </summary>
        /// <param name="tviRep">Объект <see cref="TviRep"/>.</param>
        private void SelectInTreeByTviRep(TviRep tviRep)
        {
            if (this.ActiveDocRep == null || this.treeView == null || tviRep == null)
                return;

            // Unlike the drawing-driven sync, this adds one item without deselecting others and
            // without control-key emulation. The flag brackets only this change.
            this.m_isSelectionChangedByPlatform = true;
            if (!this.ActiveDocRep.SelectedTviRepsWithIndices.ContainsKey(tviRep.Index))
            {
                this.ActiveDocRep.SelectedTviRepsWithIndices.Add(tviRep.Index, tviRep);
            }
            tviRep.IsSelected = true;
            this.m_isSelectionChangedByPlatform = false;
        }

        /// <summary>
        /// Выделяет в чертеже объекты согласно выделенным объектам в <see cref="DocRep.SelectedMcObjectIds"/>.
        /// </summary>
        private void SelectInModelByMcObjectId()
        {
            if (this.ActiveDocRep == null)
            {
                return;
            }

            // The BIM access is fetched only as an availability check; SelectObjectsByMcBimAccess
            // fetches its own.
            var sharedPanelBim = McDynamicBimAccess.GetAccess();
            if (sharedPanelBim == null)
            {
                return;
            }

            var selectedObjectHandles = new List<long>();
            // Handles come straight from the drawing selection ids, with no filtering at this
            // point.
            foreach (var mcObjectId in this.ActiveDocRep.SelectedMcObjectIds.Keys)
            {
                selectedObjectHandles.Add(mcObjectId.Handle);
            }

            SelectObjectsByMcBimAccess(selectedObjectHandles);
        }

        private void SelectInModelByTreeViewSelection()
        {
            if (this.ActiveDocRep == null || this.treeView == null)
            {
                return;
            }

            var sharedPanelBim = McDynamicBimAccess.GetAccess();
            if (sharedPanelBim == null)
            {
                return;
            }

            var selectedObjectHandles = new List<long>();
            // Only TviRepCommon items whose node is not erased and has a positive handle
            // contribute a handle.
            foreach (var selectedItem in this.ActiveDocRep.SelectedTviRepsWithIndices.Values)
            {
                if (selectedItem is TviRepCommon)
                {
                    TviRepCommon selectedTviRepCommon = (TviRepCommon)selectedItem;
                    if (selectedTviRepCommon.IfcNodeRep != null)
                    {
                        IfcNodeRep ifcObject = selectedTviRepCommon.IfcNodeRep;
                        if (!ifcObject.Erased)
                        {
                            long handle = ifcObject.Node.Handle;
                            if (handle > 0)
                            {
                                selectedObjectHandles.Add(handle);
                            }
                        }
                    }
                }
            }

            var mcSelection = McObjectManager.SelectionSet.CurrentSelection;
            // When the drawing has an empty selection and there is nothing to select, the call is
            // skipped. A null CurrentSelection does not skip it.
            if (mcSelection != null && !mcSelection.Any() && !selectedObjectHandles.Any())
            {
                return;
            }

            // The panel flag is set before the drawing selection is changed and is not reset in
            // this method.
            this.m_isSelectionChangedByPanel = true;
            SelectObjectsByMcBimAccess(selectedObjectHandles);
        }

        /// <summary>
        /// Выделить в чертеже объекты.
        /// </summary>
        /// <param name="objectIdsWithPrefixes">Список с префиксами 'G' и 'H' идентификаторов объектов.</param>
        public void SelectInModelByIdsWithPrefixes(List<string> objectIdsWithPrefixes)
        {
            if (this.ActiveDocRep == null || this.treeView == null)
            {
                return;
            }

            var sharedPanelBim = McDynamicBimAccess.GetAccess();
            if (sharedPanelBim == null)
            {
                return;
            }

            var selectedObjectHandles = new List<long>();
            foreach (string stringWithPrefix in objectIdsWithPrefixes)
            {
                long handle = 0;
                // The first character is the prefix. For "G", the rest is looked up in
                // GlobalIdsWithIfcNodeReps and the node's handle is used if the node is not
                // erased. For "H", the rest is parsed as a handle, so "H255" gives 255. Entries
                // shorter than two characters, other prefixes, and failed parses leave the handle
                // at 0, and such entries are skipped.
                if (!string.IsNullOrWhiteSpace(stringWithPrefix) && stringWithPrefix.Length > 1)
                {
                    string prefix = stringWithPrefix.Substring(0, 1);
                    string cleanString = stringWithPrefix.Substring(1);
                    if (prefix == "G")
                    {
                        if (this.ActiveDocRep.GlobalIdsWithIfcNodeReps.ContainsKey(cleanString))
                        {
                            IfcNodeRep ifcObject = this.ActiveDocRep.GlobalIdsWithIfcNodeReps[cleanString];
                            if (ifcObject != null && !ifcObject.Erased)
                            {
                                handle = ifcObject.Node.Handle;
                            }
                        }
                    }
                    else if (prefix == "H")
                    {
                        long.TryParse(cleanString, out handle);
                    }
                }
                if (handle > 0)
                {
                    selectedObjectHandles.Add(handle);
                }
            }

            SelectObjectsByMcBimAccess(selectedObjectHandles);
            // The active view is refreshed after the selection changes, if a document and view
            // exist.
            if (McDocumentsManager.ActiveDoc != null && McDocumentsManager.ActiveDoc.ActiveView != null)
                McDocumentsManager.ActiveDoc.ActiveView.Update();
        }

        /// <summary>
        /// Выделить в чертеже существующие объекты по переданному списку хэндлов.
        /// </summary>
        /// <param name="selectedObjectHandles">Хэндлы объектов.</param>
        private void SelectObjectsByMcBimAccess(ICollection<long> selectedObjectHandles)
        {
            McBimAccess bim = McDynamicBimAccess.GetAccess();
            if (bim == null)
            {
                return;
            }

            // Handles whose id resolves to no object are dropped, and HashSet removes duplicates.
            // An empty set is still passed to SelectObjects.
            var existingHandles = new HashSet<long>();
            foreach (var handle in selectedObjectHandles)
            {
                var id = McObjectId.FromHandle(handle);
                if (id.GetObject() != null)
                {
                    existingHandles.Add(handle);
                }
            }

            bim.SelectObjects(this.ActiveDocRep.Id, existingHandles, true);
        }

        /// <summary>
        /// Запускает рабочий поток, отслеживающий изменения в файлах моделей и обновляющий дерево, если таковые будут обнаружены.
        /// </summary>
        private void StartNewModelFilesChangeCheckThread()
        {
            // Any earlier watcher is interrupted first. Interrupt takes effect when that thread
            // blocks in Sleep, where its ThreadInterruptedException handler ends it.
            if (this.m_modelFilesChangeCheckThread != null)
            {
                try
                {
                    this.m_modelFilesChangeCheckThread.Interrupt();
                }
                catch (Exception ex)
                {
                    Pelvira.AplicationServices.McContext.DebugOutputMessage(ex);
                }
            }

            this.m_modelFilesChangeCheckThread = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        // Each cycle waits 120000 ms (two minutes) before checking, so the first
                        // check happens only after the first wait.
                        Thread.Sleep(120000);
                        bool isIfcTabVisible = false;
                        if (this.m_panelWrapper == null)
                        {
                            this.m_modelFilesChangeCheckThread = null;
                            return;
                        }
                        // The tab's visibility is read on the UI thread through the panel
                        // wrapper's Invoke. A hidden tab ends the loop and the thread.
                        this.m_panelWrapper.Invoke(new Action(() =>
                        {
                            isIfcTabVisible = Utils.GetTabVisibility(this.m_panelWrapper);
                        }));
                        if (!isIfcTabVisible)
                        {
                            break;
                        }
                        // The update runs under m_locker. The thread stops when there is no
                        // document or no IFC file, and when the update throws, after logging the
                        // exception.
                        lock (this.m_locker)
                        {
                            if (this.ActiveDocRep == null || !this.ActiveDocRep.IfcFileReps.Any())
                            {
                                this.m_modelFilesChangeCheckThread = null;
                                return;
                            }
                            try
                            {
                                UpdateActiveDocIfcModelsModifyState();
                            }
                            catch (Exception ex)
                            {
                                Pelvira.AplicationServices.McContext.DebugOutputMessage(ex);
                                this.m_modelFilesChangeCheckThread = null;
                                return;
                            }
                        }
                    }
                    // The loop break, the in-loop returns and an interrupt all clear the field, so
                    // a later start sees no previous watcher to interrupt.
                    this.m_modelFilesChangeCheckThread = null;
                }
                catch (ThreadInterruptedException)
                {
                    this.m_modelFilesChangeCheckThread = null;
                }
                catch (Exception ex)
                {
                    Pelvira.AplicationServices.McContext.DebugOutputMessage(ex);
                }
            });
            this.m_modelFilesChangeCheckThread.Start();
        }

        /// <summary>
        /// Находит ближайших видимых нераскрытых родителей для выделенных в чертеже объектов
        /// и запоминает их в коллекции <see cref="DocRep.NearVisibleNotExpandedParents"/>.
        /// </summary>
        public void UpdateNearVisibleNotExpandedTviParents()
        {
            if (this.ActiveDocRep == null)
                return;

            // Previous markers are cleared first, so they do not remain even when the drawing
            // selection is now empty.
            ResetNearVisibleNotExpandedTviRepParents();

            if (!this.ActiveDocRep.SelectedMcObjectIds.Any())
                return;
            foreach (McObjectId draftMcObject in this.ActiveDocRep.SelectedMcObjectIds.Keys)
            {
                // Each selected drawing object may yield one nearest visible, collapsed tree
                // parent. A found parent is stored in the collection and flagged; null results are
                // skipped.
                TviRep nearVisibleTviRep = GetNearVisibleNotExpandedTviParent(draftMcObject);
                if (nearVisibleTviRep != null)
                {
                    this.ActiveDocRep.NearVisibleNotExpandedParents.Add(nearVisibleTviRep);
                    nearVisibleTviRep.IsNearVisibleNotExpandedTviParent = true;
                }
            }
        }

        /// <summary>
        /// Обновляет переменные VirtualCatalogPaths на изменение состояния флага ShowFoldersInBIM и структуры TreeView.
        /// </summary>
        private void UpdateVirtualCatalogPathsByTreeView()
        {
            if (this.ActiveDocRep == null)
                return;

            // With folders shown, the map is rebuilt. It is cleared, then each folder for which
            // GetAllFolderChildren returns exactly one entry is added under its full path with an
            // empty file list. Without folders, VirtualCatalogPathsClearPaths is called instead.
            if (this.ActiveDocRep.IsShowFolders)
            {
                this.ActiveDocRep.VirtualCatalogPathsClear();
                foreach (TviRepFolder folderTviRep in GetAllFolders())
                {
                    if (GetAllFolderChildren(folderTviRep).Count == 1)
                        this.ActiveDocRep.VirtualCatalogPathsAdd(GetFolderFullPath(folderTviRep), new List<string>());
                }
            }
            else
            {
                this.ActiveDocRep.VirtualCatalogPathsClearPaths();
            }

            // Every file that has a catalog path is then appended to the list under that path, and
            // the key is created when absent.
            foreach (IfcFileRep ifcFileRep in this.ActiveDocRep.IfcFileReps.Values)
            {
                if (ifcFileRep.VirtualCatalogPath != null)
                {
                    string path = ifcFileRep.FilePath;
                    string virtualCatalogPath = ifcFileRep.VirtualCatalogPath;
                    if (this.ActiveDocRep.VirtualCatalogPathsContainsKey(virtualCatalogPath))
                    {
                        this.ActiveDocRep.VirtualCatalogPathsGetValue(virtualCatalogPath).Add(path);
                    }
                    else
                    {
                        this.ActiveDocRep.VirtualCatalogPathsAdd(virtualCatalogPath, new List<string>() { path });
                    }
                }
            }
        }

        /// <summary>
        /// Для каждой DocRep.IfcFileReps обновляет свойство IfcFileRep.VirtualCatalogPath в соответствии с переменной VirtualCatalogPaths.
        /// </summary>
        private void UpdateIfcFileRepsVirtualCatalogPaths()
        {
            try
            {
                if (this.ActiveDocRep == null)
                    return;

                // Builds a lookup from file path to file representation; for duplicate paths the
                // first representation wins.
                var filePathsWithIfcFileReps = new Dictionary<string, IfcFileRep>();
                foreach (IfcFileRep ifcFileRep in this.ActiveDocRep.IfcFileReps.Values)
                {
                    var filePath = ifcFileRep.FilePath;
                    if (!filePathsWithIfcFileReps.ContainsKey(filePath))
                    {
                        filePathsWithIfcFileReps.Add(filePath, ifcFileRep);
                    }
                }

                // Each file listed under a catalog path receives that path. If a file appears
                // under several paths, the last one enumerated wins. Files not listed keep their
                // current value, and errors are only logged.
                foreach (var kvp in this.ActiveDocRep.VirtualCatalogPathsGet())
                {
                    var catalogPath = kvp.Key;
                    foreach (var filePath in kvp.Value)
                    {
                        if (filePathsWithIfcFileReps.ContainsKey(filePath))
                        {
                            filePathsWithIfcFileReps[filePath].VirtualCatalogPath = catalogPath;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Pelvira.AplicationServices.McContext.DebugOutputMessage(ex);
            }
        }

        /// <summary>
        /// Обновляет состояние <see cref="DocRep"/> доступных для анализа ifc-файлов по соответствующим ифц-файлам Pelvira,
        /// которые импортированы в текущий документ.
        /// </summary>
        public void UpdateActiveDocTreeView()
        {
            if (this.ActiveDocRep == null || this.treeView == null)
                return;

            McBimAccess bim = McDynamicBimAccess.GetAccess();
            if (bim == null)
                return;

            // The import target folder is expanded before the expanded items are recorded, so it
            // is restored as expanded after the rebuild.
            if (this.m_importTargetTviRepFolder != null)
                this.m_importTargetTviRepFolder.IsExpanded = true;

            // Expanded state is recorded by index and reapplied after the rebuild. Only indexes
            // still present in TviRepsWithIndices are expanded again.
            List<int> expandedTviIndexes = new List<int>();

            foreach (var kvp in this.ActiveDocRep.TviRepsWithIndices)
            {
                if (kvp.Value.IsExpanded)
                    expandedTviIndexes.Add(kvp.Key);
            }

            // The tree is reset only when the active representation is the same one as before,
            // meaning a refresh of the same document.
            if (ReferenceEquals(this.ActiveDocRep, this.PreviousDocRep))
            {
                this.treeView.Reset();
            }

            // Берем пути из реального чертежа и каждый из них сравниваем с путями в объекте около чертежа. Если их
            // там нет, то создаем объекты и компоненты для их отображения.
            var importedIfcPaths = bim.GetImportedIfcPaths(this.ActiveDocRep.Id);
            foreach (var path in importedIfcPaths)
            {
                // A path already known only has its check boxes recomputed.
                if (this.ActiveDocRep.IfcFileReps.Values.ToList().Exists(x => x.FilePath == path))
                {
                    // Когда в документе имеется импортированный ранее ifc-файл.
                    var ifcFile = this.ActiveDocRep.IfcFileReps.FirstOrDefault(x => x.Value.FilePath == path);
                    foreach (var ifcObject in ifcFile.Value.IfcNodeReps)
                    {
                        DetermineCheckBoxState(ifcObject);
                    }
                }
                else
                {
                    // Когда в документ добавили новый ifc файл
                    string virtualCatalogPath = null;
                    // For a new path, plan files first get a virtual catalog path created and
                    // registered. The IfcFileRep is then constructed from the nodes read from BIM,
                    // together with this window and the document representation.
                    if (this.ActiveDocRep.IfcPlansPaths.Contains(path))
                    {
                        virtualCatalogPath = CreateVirtualCatalogPath(null, path);
                        AddVirtualCatalogPathAndIfcFilePathToActiveDocRep(virtualCatalogPath, path);
                    }
                    var nodes = bim.GetIfcNodes(this.ActiveDocRep.Id, path);
                    var ifcFileRep = new IfcFileRep(bim, this, this.ActiveDocRep, path, nodes, virtualCatalogPath);
                }
            }

            // After the tree is shown, check boxes are recomputed for every file, including the
            // newly added ones.
            ShowIfcInTreeView(null);

            // Обновить состояние чек-боксов для всех объектов из ifc-файлов.
            foreach (var ifcFileRep in this.ActiveDocRep.IfcFileReps.Values)
            {
                foreach (var ifcObject in ifcFileRep.IfcNodeReps)
                {
                    DetermineCheckBoxState(ifcObject);
                }
            }

            foreach (var index in expandedTviIndexes)
            {
                if (this.ActiveDocRep.TviRepsWithIndices.ContainsKey(index))
                    this.ActiveDocRep.TviRepsWithIndices[index].IsExpanded = true;
            }

            // Выделить в чертеже объекты из списка выделенных объектов документа.
            SelectInModelByMcObjectId();
        }

        /// <summary>
        /// Обновляет состояние <see cref="DocRep.HashScript"/> ифц-объектов, используемых в чертеже.
        /// </summary>
        private void UpdateActiveDocHashScript()
        {
            try
            {
                McBimAccess bim = McDynamicBimAccess.GetAccess();
                if (bim == null)
                    return;
                // The active representation is read once, so the whole script is built for a
                // single document.
                var currentDocRep = this.ActiveDocRep;
                if (currentDocRep == null)
                    return;

                List<string> importedIfcPaths = bim.GetImportedIfcPaths(currentDocRep.Id);
                
                HashItemRoot hashItemRoot = new HashItemRoot();
                hashItemRoot.HashItems = new List<HashItem>();
                foreach (string item in importedIfcPaths)
                {
                    // Plan files in IfcPlansPaths are excluded. Each other imported path gets one
                    // entry holding its path and the hash reported by BIM access.
                    if (!currentDocRep.IfcPlansPaths.Contains(item))
                    {
                        HashItem hashItem = new HashItem();
                        hashItem.FilePath = item;
                        hashItem.FileHash = bim.GetImportedIfcHash(currentDocRep.Id, item);
                        hashItemRoot.HashItems.Add(hashItem);
                    }
                }

                // The list is stored as indented JSON in HashScript. If any step throws, the error
                // is logged and HashScript keeps its previous value.
                string json = JsonConvert.SerializeObject(hashItemRoot, Formatting.Indented);
                currentDocRep.HashScript = json;
            }
            catch (Exception ex)
            {
                Pelvira.AplicationServices.McContext.DebugOutputMessage(ex);
            }
        }

        #endregion
    }
}
