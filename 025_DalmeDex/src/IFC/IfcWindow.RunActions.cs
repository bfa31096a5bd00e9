/*
 * Keeps the IFC panel in step with the active drawing document: it chooses and binds a document
 * representation (DocRep), applies deferred tree refreshes when the tab becomes visible, reacts to
 * selection changes and checkbox toggles, reads per-document binary storage, and fills the tree
 * view with items for the loaded IFC files. All members share ActiveDocRep together with the
 * DocReps and DocRepsModal maps on Initializer. Most methods return early while ActiveDocRep is
 * null, so RunActivateDocumentActions has to bind a rep before the others do any work. Several
 * boolean fields act as one-shot flags: the code that honours a flag also clears it. Button
 * availability goes through ButtonStateProvider.ButtonState: ResetIfcPanelControls clears it, and
 * activation turns part of it back on.
 */
using System.Collections.Generic;
using DalmeDex.IFC.ButtonState;
using DalmeDex.IFC.TreeViewClasses;
using Pelvira;
using Pelvira.AcadInterop;
using Pelvira.AplicationServices;
using Pelvira.BimAccess;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Settings;
using Pelvira.Symbols;
using Pelvira.Types;
using DalmeDex.IFC.IfcStructureClasses;
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Environment = System.Environment;
using Size = System.Drawing.Size;
using System.Windows.Documents;
using DalmeDex.IFC.GD;
using Exception = System.Exception;

namespace DalmeDex.IFC
{
    public partial class IfcWindow : UserControl, Pelvira.BimControls.IWpfNetBimTreeView
    {
        /// <summary>
        /// Сбрасывает состояние кнопок для IFC-панели
        /// </summary>
        private void ResetIfcPanelControls()
        {
            // Every flag is cleared here, but RunActivateDocumentActions turns back on only
            // import, IM import, IM export, grouping and import settings. The three show/hide
            // buttons stay off after that.
            ButtonStateProvider.ButtonState.ButtonImportIfcEnabled = false;
            ButtonStateProvider.ButtonState.ButtonShowOnDrawingEnabled = false;
            ButtonStateProvider.ButtonState.ButtonShowHideInModelEnabled = false;
            ButtonStateProvider.ButtonState.ButtonShowHideOnlyThisEnabled = false;
            ButtonStateProvider.ButtonState.ButtonGroupingEnabled = false;
            ButtonStateProvider.ButtonState.ButtonIMExportEnabled = false;
            ButtonStateProvider.ButtonState.ButtonIMImportEnabled = false;
            ButtonStateProvider.ButtonState.ButtonIfcImportSettingsEnabled = false;


            // Index 0 matches GroupingMode 0, which activation treats as the default "no grouping"
            // mode. The reset therefore leaves the combo box on the same value a fresh document
            // gets.
            if (comboBoxGrouping != null)
            {
                // The index is reset only when the list has at least one entry, so there is an
                // item to select.
                if (comboBoxGrouping.Items.Count > 0)
                {
                    comboBoxGrouping.SelectedIndex = 0;
                }
                
                comboBoxGrouping.IsEnabled = false;
            }
        }

        /// <summary>
        /// Сбросить объекты, помеченные как близкие видимые, но не раскрытые (IsNearVisibleNotExpandedTviParent)
        /// </summary>
        public void ResetNearVisibleNotExpandedTviRepParents()
        {
            // With no bound document there is no list of marked parents to clear.
            if (ActiveDocRep == null)
            {
                return;
            }

            // The flags have to be cleared before the list is emptied. Once Clear runs, the marked
            // items can no longer be reached and would keep IsNearVisibleNotExpandedTviParent set.
            foreach (TviRep x in ActiveDocRep.NearVisibleNotExpandedParents)
            {
                x.IsNearVisibleNotExpandedTviParent = false;
            }

            ActiveDocRep.NearVisibleNotExpandedParents.Clear();
        }

        /// <summary>
        /// Works in two phases. In modal mode it first makes sure DocRepsModal holds a DocRep built
        /// from the regular one. It then picks the rep from the map that fits the mode, binds it to
        /// the tree, re-hooks the tree events, restores grouping and enables buttons. Finalization
        /// is queued on the dispatcher. Exceptions are logged and not rethrown.
        /// </summary>
        public void RunActivateDocumentActions(McObjectId documentId)
        {
            try
            {
                // Without BIM access the method returns before the reset below, so ActiveDocRep
                // keeps whatever it held before.
                McBimAccess access = McDynamicBimAccess.GetAccess();

                if (access == null)
                {
                    return;
                }

                // Modal mode only builds a modal entry when a regular rep exists for the id. The
                // modal window then works on its own DocRep instead of the one the docked panel
                // uses.
                if (IsModal && Initializer.DocReps.ContainsKey(documentId))
                {
                    ActiveDocRep = Initializer.DocReps[documentId];

                    if (ActiveDocRep != null)
                    {
                        // For an activated rep, the modal entry is rebuilt when
                        // IsNeedUpdateModalDocRep is set, and otherwise added only if missing.
                        // Remove runs before Add because Dictionary.Add throws on a duplicate key,
                        // while Remove on a missing key just returns false.
                        if (ActiveDocRep.IsActivated)
                        {
                            if (ActiveDocRep.IsNeedUpdateModalDocRep)
                            {
                                Initializer.DocRepsModal.Remove(documentId);
                                Initializer.DocRepsModal.Add(documentId, new DocRep(ActiveDocRep));
                            }
                            else if (!Initializer.DocRepsModal.ContainsKey(documentId))
                            {
                                Initializer.DocRepsModal.Add(documentId, new DocRep(ActiveDocRep));
                            }
                        }
                        else
                        {
                            // A rep that was never activated is finalized first, with the modal
                            // flag, and the modal DocRep is built afterwards, so it is made from
                            // the finalized state. An existing modal entry is left untouched.
                            FinalizeDocumentActivation(isFinalizedByModal: true);
                            DocRep clone = new DocRep(ActiveDocRep);

                            if (!Initializer.DocRepsModal.ContainsKey(documentId))
                            {
                                Initializer.DocRepsModal.Add(documentId, clone);
                            }
                        }
                    }
                }

                // Cleared so that, if the map for the current mode has no entry, ActiveDocRep
                // stays null and the null check below ends activation.
                ActiveDocRep = null;

                // Modal mode only reads DocRepsModal and never creates an entry there. A document
                // without a modal entry ends with ActiveDocRep null.
                if (IsModal)
                {
                    if (Initializer.DocRepsModal.ContainsKey(documentId))
                    {
                        ActiveDocRep = Initializer.DocRepsModal[documentId];
                    }
                }
                else
                {
                    // Non-modal mode creates a DocRep for a document id seen for the first time,
                    // so every document gets a rep on first activation.
                    if (!Initializer.DocReps.ContainsKey(documentId))
                    {
                        Initializer.DocReps.Add(documentId, new DocRep(documentId));
                    }

                    if (Initializer.DocReps.ContainsKey(documentId))
                    {
                        ActiveDocRep = Initializer.DocReps[documentId];
                    }
                }

                // Without a rep or a tree control there is nothing to bind, so handlers, grouping
                // and buttons are left as they are.
                if (ActiveDocRep == null || treeView == null)
                {
                    return;
                }

                // Передаётся объект активного документа на активацию,
                // т.к. код выполняется параллельно. Во избежание любых
                // проблем сразу же ActiveDocRep передаётся.
                // Внимание: выполняется предварительное создание папок
                treeView.SetActiveDocRep(ActiveDocRep);

                // Handlers are detached before being attached on every activation, so repeated
                // activations of the same tree keep a single subscription each.
                treeView.SelectedItemsChanged -= TreeView_SelectedItemsChanged;
                treeView.Drop -= TreeView_Drop;
                treeView.ContextMenuOpening -= TreeView_ContextMenuOpening;
                treeView.SelectedItemsChanged += TreeView_SelectedItemsChanged;
                treeView.Drop += TreeView_Drop;
                treeView.ContextMenuOpening += TreeView_ContextMenuOpening;

                // This flag stays set until the queued callback at the end of the method clears
                // it. It covers the tree rebinding and grouping changes made in between.
                m_isBlockScrollChanged = true;

                if (treeView.ContextMenu != null)
                {
                    treeView.ContextMenu.UpdateLayout();
                }

                // Установка группировки по умолчанию (Не группировать)
                if (ActiveDocRep.GroupingMode < 0)
                {
                    // A negative GroupingMode means no mode was stored yet, and it becomes 0. If
                    // the combo box already shows index 0, assigning the same index raises no
                    // selection change, so the pattern is rebuilt directly.
                    ActiveDocRep.GroupingMode = 0;

                    if (comboBoxGrouping.SelectedIndex != ActiveDocRep.GroupingMode)
                    {
                        comboBoxGrouping.SelectedIndex = ActiveDocRep.GroupingMode;
                    }
                    else
                    {
                        UpdateGroupingPattern();
                    }
                }

                // Активация текущей группировки
                if (comboBoxGrouping.SelectedIndex != ActiveDocRep.GroupingMode)
                {
                    // Marks the following index change as programmatic, not made by the user. For
                    // example, a stored mode 2 while the combo box shows 0 switches the box to 2
                    // with this flag false.
                    m_isGroupingTypeChangedByUser = false;
                    comboBoxGrouping.SelectedIndex = ActiveDocRep.GroupingMode;
                }

                ButtonStateProvider.ButtonState.ButtonImportIfcEnabled = true;
                ButtonStateProvider.ButtonState.ButtonIMImportEnabled = true;
                // IM export is enabled only when BIM access reports at least one imported IFC path
                // for this document id. A document with no imported files keeps the button
                // disabled.
                ButtonStateProvider.ButtonState.ButtonIMExportEnabled = access
                    .GetImportedIfcPaths(ActiveDocRep.Id).Any();

                comboBoxGrouping.IsEnabled = true;
                ButtonStateProvider.ButtonState.ButtonGroupingEnabled = true;
                ButtonStateProvider.ButtonState.ButtonIfcImportSettingsEnabled = true;

                // BeginInvoke returns at once, but Send is the highest dispatcher priority, so the
                // callback runs before other queued UI work. Finalization runs only when this tab
                // is visible, the window is modal, or any of the properties, BCF or check-IM
                // panels is visible. The scroll-block flag is cleared in every case.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (Utils.GetTabVisibility(this.m_panelWrapper) || IsModal ||
                        (Initializer.IfcPropertiesPanelInstance != null && Initializer.IfcPropertiesPanelInstance.PanelWrapper != null &&
                         Utils.GetTabVisibility(Initializer.IfcPropertiesPanelInstance.PanelWrapper)) ||
                        (Initializer.BcfPanelInstance != null && Initializer.BcfPanelInstance.PanelWrapper != null &&
                         Utils.GetTabVisibility(Initializer.BcfPanelInstance.PanelWrapper)) ||
                        (Initializer.CheckIMPanelInstance != null && Initializer.CheckIMPanelInstance.PanelWrapper != null &&
                            Utils.GetTabVisibility(Initializer.CheckIMPanelInstance.PanelWrapper)))
                    {
                        FinalizeDocumentActivation(isFinalizedByModal: false);
                    }

                    m_isBlockScrollChanged = false;
                }), System.Windows.Threading.DispatcherPriority.Send);
            }
            catch (System.Exception e)
            {
                // Errors are only written to debug output, so a failed activation leaves the panel
                // in whatever state it had reached.
                McContext.DebugOutputMessage(e);
            }
        }

        /// <summary>
        /// Выполняет действия для активации панели
        /// </summary>
        private void RunActivateTabActions()
        {
            // Handles work that was deferred while the tab was hidden. Each pending flag is
            // cleared just before its update runs, so the work is done once for each time it is
            // requested.
            try
            {
                if (ActiveDocRep == null)
                {
                    return;
                }

                // While this tab is hidden the method returns at once, so the pending flags stay
                // set until the tab is shown.
                if (!Utils.GetTabVisibility(m_panelWrapper))
                {
                    return;
                }

                // Если документ не показан
                if (ActiveDocRep.IsShowed == false)
                {
                    // Rebinds through full activation. After this call ActiveDocRep refers to the
                    // rep chosen by RunActivateDocumentActions, and the checks below use that rep.
                    RunActivateDocumentActions(ActiveDocRep.Id);
                }

                // Если в документе изменялись объекты IFC
                if (ActiveDocRep.IsNeedToUpdateTreeView)
                {
                    ActiveDocRep.IsNeedToUpdateTreeView = false;
                    UpdateActiveDocTreeView();
                }

                // Если выделение объектов BIM изменилось
                if (ActiveDocRep.IsNeedToUpdateTreeViewSelection)
                {
                    ActiveDocRep.IsNeedToUpdateTreeViewSelection = false;
                    UpdateTreeViewSelection();
                }

                // Таймер для отслеживания файлов ifc, загруженных в BIM
                if (m_modelFilesChangeCheckThread == null && ActiveDocRep.IfcFileReps.Any())
                {
                    // The file-watch thread starts only when none is running and the document has
                    // at least one IFC file rep. A document without IFC files never starts it.
                    StartNewModelFilesChangeCheckThread();
                }
            }
            catch (Exception e)
            {
                McContext.DebugOutputMessage(e);
            }
        }

        /// <summary>
        /// Reacts to a selection change in the drawing. The one-shot flags are each cleared when
        /// they cause an early return, so each one suppresses exactly one call. The flag for the
        /// PPR command is checked before the null checks, so it is used up even when no document is
        /// bound.
        /// </summary>
        private void RunSelectionChangedActions(SelChangedEventArgs e)
        {
            try
            {
                if (m_isSelectionChangedActionsRunnedByPprCommand)
                {
                    m_isSelectionChangedActionsRunnedByPprCommand = false;
                    return;
                }

                // An empty tree has nothing to synchronize with the drawing selection.
                if (ActiveDocRep == null || !ActiveDocRep.TviReps.Any() || treeView == null)
                {
                    return;
                }

                // Runs before the document-change and panel flags are checked, so the tree
                // selection is refreshed even for calls those flags cut short.
                UpdateTreeViewSelection();

                // Сброс состояния выделения TviRep при закрытии модели IFC
                if (!ActiveDocRep.SelectedMcObjectIds.Any())
                {
                    // With nothing selected in the drawing, the selected tree items are scanned.
                    // The first one whose node handle is positive and maps to a non-null object id
                    // triggers a single reset, and the loop then stops. Items with handle 0 or
                    // without an IfcNodeRep are skipped. This reset happens even when a flag below
                    // returns early.
                    foreach (TviRep t in ActiveDocRep.SelectedTviRepsWithIndices.Values)
                    {
                        if (t.IfcNodeRep != null)
                        {
                            long handle = t.IfcNodeRep.Node.Handle;

                            if (handle > 0)
                            {
                                McObjectId id = McObjectId.FromHandle(handle);

                                if (!id.IsNull)
                                {
                                    ResetNearVisibleNotExpandedTviRepParents();
                                    treeView.ResetSelection();
                                    break;
                                }
                            }
                        }
                    }
                }

                // Если это смена документа, то выходим, т.к. выделение будет обрабатываться в ActivateDocument
                if (m_isDocumentChangedFlag)
                {
                    // Both flags are cleared because a document switch makes the pending panel
                    // suppression meaningless. Activation handles the selection instead.
                    m_isDocumentChangedFlag = false;
                    m_isSelectionChangedByPanel = false;
                    return;
                }

                // Если изменения выделения были по причине выделения объектов на панелях окна,
                // то выходим из обработчика, т.к. он уже выполнен в методе TreeView_SelectedItemsChanged()
                if (m_isSelectionChangedByPanel)
                {
                    m_isSelectionChangedByPanel = false;
                    return;
                }

                // Выделение объектов BIM сменилось в основной БД (далее - БД)
                if (ActiveDocRep.SelectedMcObjectIds.Any())
                {
                    // With objects selected in the drawing, the marked parents are recomputed. An
                    // empty selection clears them and the tree selection instead.
                    UpdateNearVisibleNotExpandedTviParents();
                }
                else
                {
                    ResetNearVisibleNotExpandedTviRepParents();
                    treeView.ResetSelection();
                }
            }
            catch (Exception exception)
            {
                McContext.DebugOutputMessage(exception);
            }
        }

        /// <summary>
        /// Для нового BimAccess
        /// Выполняет действия для CheckBox'а
        /// </summary>
        /// <param name="tviRep">Переключенный TviRep</param>
        /// <param name="isChecked">Ставится ли галочка (или снимается)</param>
        private void RunCheckBoxClickActions(TviRep tviRep, bool isChecked)
        {
            if (ActiveDocRep == null || treeView == null || tviRep == null)
            {
                return;
            }

            m_changeStateNodeGuidsDict.Clear();
            m_changeStateNodeVisibility = isChecked;

            List<TviRep> tviReps = new List<TviRep>();

            // A click on an item that belongs to the current selection toggles every selected
            // item. For example, with three items selected, clicking one of them changes all
            // three, while clicking an unselected item changes only that item.
            if (ActiveDocRep.SelectedTviRepsWithIndices.ContainsKey(tviRep.Index))
            {
                tviReps.AddRange(ActiveDocRep.SelectedTviRepsWithIndices.Values);
            }
            else
            {
                tviReps.Add(tviRep);
            }

            foreach (TviRep t in tviReps)
            {
                if (t.IfcNodeRep != null)
                {
                    SetIfcNodeRepVisibilityStates(t.IfcNodeRep, isChecked);
                }

                t.CheckBoxState = isChecked;
                List<TviRep> children = GetAllTviRepChildren(t);

                // Для папок дочернии элементы - ИД файлов. 
                // Внутри этих узлов есть дочернии - объекты IFC.

                // Для папок
                if (children.Any() && !children.First().IsAuxiliary)
                {
                    foreach (TviRep child in children)
                    {
                        if (child.IfcNodeRep != null)
                        {
                            IfcNodeRep ifcCurrentNodeRep = child.IfcNodeRep;

                            ifcCurrentNodeRep.Visibility = isChecked;

                            foreach (IfcNodeRep ifcNodeRep in ifcCurrentNodeRep.AllChildren)
                            {
                                SetIfcNodeRepVisibilityStates(ifcNodeRep, isChecked);
                            }

                            // The node's own checkbox state is recomputed only after all its
                            // descendants have been updated, so it reflects their new visibility
                            // before the node's GUIDs are recorded.
                            DetermineCheckBoxState(ifcCurrentNodeRep);
                            ChangeStateNodeGuidsDictAdd(ifcCurrentNodeRep);
                        }

                        child.CheckBoxState = isChecked;
                    }
                }
                // Для файлов модели IFC
                else
                {
                    if (t.IfcNodeRep != null)
                    {
                        foreach (IfcNodeRep x in t.IfcNodeRep.AllChildren)
                        {
                            SetIfcNodeRepVisibilityStates(x, isChecked);
                        }
                    }
                }

                // Ancestors are updated after the item and its children, so parent states are
                // derived from the new child states.
                SetStateUp(t);
            }

            // When no GUIDs were recorded, no visibility change is applied to the model.
            if (m_changeStateNodeGuidsDict.Any())
            {
                // The modal window applies the change directly for each recorded GUID that
                // GuidsWithIfcNodeReps knows, and unknown GUIDs are skipped. Outside modal mode,
                // the named command is run after the dictionary has been filled.
                if (IsModal)
                {
                    foreach (KeyValuePair<string, HashSet<Guid>> row in m_changeStateNodeGuidsDict)
                    {
                        foreach (Guid guid in row.Value)
                        {
                            if (ActiveDocRep.GuidsWithIfcNodeReps.ContainsKey(guid))
                            {
                                IfcNodeRep ifcNodeRep = ActiveDocRep.GuidsWithIfcNodeReps[guid];
                                CheckedIfcObjectHandlesModify(ifcNodeRep, isChecked);
                            }
                        }
                    }
                }
                else
                {
                    McContext.ExecuteCommand("SetNodesVisibility");
                }
            }
        }

        /// <summary>
        /// Выполняет действия для CheckBox'а
        /// </summary>
        /// <param name="checkBox">Контрол CheckBox</param>
        /// <param name="isChecked">Ставится ли галочка (или снимается)</param>
        private void RunCheckBoxClickActions(System.Windows.Controls.CheckBox checkBox, bool isChecked)
        {
            if (checkBox == null)
            {
                return;
            }

            TreeViewItem controlTreeViewItem = GetControlTviParent(checkBox);

            if (controlTreeViewItem != null)
            {
                if (controlTreeViewItem.DataContext is TviRep)
                {
                    RunCheckBoxClickActions((TviRep) controlTreeViewItem.DataContext, isChecked);
                }
            }
        }

        /// <summary>
        /// Преобразует полученные путь в стиле "A/B/C/D/E" в "DocumentProperties" в список "CustomDocumentProperties"
        /// </summary>
        /// <param name="mcDocument">Документ, из которого надо считать пути</param>
        /// <param name="virtualCatalogPaths">Информация с файла</param>
        /// <returns>Получилось ли считать?</returns>
        public bool ReadVirtualCatalogPathsFromDocument(McDocument mcDocument, out Dictionary<string, List<string>> virtualCatalogPaths)
        {
            virtualCatalogPaths = new Dictionary<string, List<string>>();

            try
            {
                if (mcDocument == null)
                {
                    return false;
                }

                byte[] rawBynaryData = mcDocument.ReadBynaryData("IfcFilePathsToVirtualCatalogPathsMappingStorage");
                if (rawBynaryData == null)
                {
                    return false;
                }

                McStream mcStream = McStream.FromRawData(rawBynaryData);
                if (mcStream == null)
                {
                    return false;
                }

                short blockTableVersion = 0;
                short blockTableRecVersion = 0;

                if (!mcStream.ReadVersionBlockStart(out blockTableVersion, out blockTableRecVersion))
                {
                    return false;
                }

                int count;

                // A count of 0 gives an empty dictionary, and the result is then true if the
                // closing block reads correctly.
                if (!mcStream.GetInt(out count))
                {
                    return false;
                }

                for (int i = 0; i < count; i++)
                {
                    // Полный путь до файла
                    string fileFullPath = null;
                    if (!mcStream.GetString(ref fileFullPath))
                    {
                        return false;
                    }

                    // A null path stops the whole read with false; the remaining entries are not
                    // skipped over.
                    if (fileFullPath == null)
                    {
                        return false;
                    }

                    // Его виртуальные пути
                    if (!mcStream.GetStringArr(out string[] virtualCatalogPath))
                    {
                        return false;
                    }

                    if (virtualCatalogPath == null)
                    {
                        return false;
                    }

                    if (virtualCatalogPaths != null && fileFullPath != null && virtualCatalogPath != null &&
                        !virtualCatalogPaths.ContainsKey(fileFullPath))
                    {
                        virtualCatalogPaths.Add(fileFullPath, virtualCatalogPath.ToList());
                    }
                }

                // The closing block must read correctly. Otherwise the result is false even though
                // all pairs are already in the dictionary.
                if (!mcStream.ReadVersionBlockEnd())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                McContext.DebugOutputMessage(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Возвращает список путей планов, которые загружены в активном документе
        /// </summary>
        /// <returns>Удалось ли внести изменения</returns>
        private bool ReadIfcPlansModelsPathsFromActiveDocument()
        {
            try
            {
                if (ActiveDocRep == null)
                {
                    return false;
                }

                McDocument mcDocument = McDocumentsManager.GetDocument(ActiveDocRep.Id);

                if (mcDocument == null)
                {
                    return false;
                }

                byte[] rawBynaryData = mcDocument.ReadBynaryData("IfcPlansPathsStorage");

                if (rawBynaryData == null)
                {
                    return false;
                }

                McStream mcStream = McStream.FromRawData(rawBynaryData);

                if (mcStream == null)
                {
                    return false;
                }

                short blockTableVersion = 0;
                short blockTableRecVersion = 0;

                if (!mcStream.ReadVersionBlockStart(out blockTableVersion, out blockTableRecVersion))
                {
                    return false;
                }

                if (!mcStream.GetStringArr(out string[] ifcPlansPaths))
                {
                    return false;
                }

                if (ifcPlansPaths == null)
                {
                    return false;
                }

                // A rep without a plans list gives false, and the stored paths are discarded.
                if (ActiveDocRep.IfcPlansPaths == null)
                {
                    return false;
                }

                // The list is replaced before the closing block is checked. A false result at that
                // check still leaves the newly read paths in place.
                ActiveDocRep.IfcPlansPaths.Clear();

                foreach (string plansPath in ifcPlansPaths)
                {
                    ActiveDocRep.IfcPlansPaths.Add(plansPath);
                }

                if (!mcStream.ReadVersionBlockEnd())
                {
                    return false;
                }
            }
            catch (Exception e)
            {
                McContext.DebugOutputMessage(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills the tree for the bound document. If the first grouping entry is a non-grouping
        /// type, that node type is listed per file. Any other first entry pools the grouping nodes,
        /// per folder or at the root. With an empty pattern, each file's first node becomes a root
        /// item. At the end the tree is refreshed and the document is marked as shown.
        /// </summary>
        public void ShowIfcInTreeView(TviRepFolder tviRepFolder = null)
        {
            if (ActiveDocRep == null || this.treeView == null)
            {
                return;
            }

            if (ActiveDocRep.IsShowFolders)
            {
                // Folder items are created first from the keys of the virtual catalog paths, so
                // AddIfcFileToFolderStructure can find a place for each file.
                CreateEmptyFolderStructure(ActiveDocRep.VirtualCatalogPathsGet().Keys.ToList());
            }

            List<KeyValuePair<int, GroupingElement>> groupingPattern = ActiveDocRep.GroupingPattern;
            // This checks every pattern entry, not only the first one that decides the display
            // mode.
            ActiveDocRep.IsGroupingPatternContainsIfcSpace =
                groupingPattern.Exists(x => x.Key == (int) GdGlobals.RegularGroupingTypes.IfcSpace);

            // Весь ключа с типом группы
            if (groupingPattern.Any())
            {
                KeyValuePair<int, GroupingElement> first = groupingPattern.First();
                int primaryGroupNodeType = first.Key;

                // For a non-grouping type, the first entry's key is also used as the node type
                // whose indices are listed from each file.
                if (GdGlobals.NonGroupingTypes.ContainsKey(primaryGroupNodeType))
                {
                    // БЕЗ ГРУППИРОВКИ

                    // Получается список документов, распределяется объекты по типам и каждый узел
                    // выставляется в treeView чуть чуть разными способами в зависимости от режима:
                    // группируется или нет + показ папок или выключен он
                    foreach (IfcFileRep ifcFileRep in ActiveDocRep.IfcFileReps.Values.ToList())
                    {
                        ObservableCollection<TviRep> tviReps = ActiveDocRep.IsShowFolders
                            ? AddIfcFileToFolderStructure(ifcFileRep, tviRepFolder)
                            : ActiveDocRep.TviReps;

                        if (tviReps == null)
                        {
                            continue;
                        }

                        // The check runs against the root collection ActiveDocRep.TviReps, even
                        // when items are added to a folder's collection.
                        if (IsIfcFileRepAlreadyShowInTviRepCollection(ActiveDocRep.TviReps, ifcFileRep))
                        {
                            continue;
                        }

                        if (ifcFileRep.NodeIndicesByType.ContainsKey(primaryGroupNodeType))
                        {
                            foreach (int index in ifcFileRep.NodeIndicesByType[primaryGroupNodeType])
                            {
                                // Cоздаёт TviRep по номеру узла и присоединяет к нему все дочерние объекты
                                TviRep tviRep = CreateTviRep(ifcFileRep.IfcNodeReps[index]);

                                // Only storey items get their child items built. For example, with
                                // IfcBuildingStorey as the primary type each storey is expanded,
                                // while other primary types are added without this step.
                                if (primaryGroupNodeType == (int) GdGlobals.RegularGroupingTypes.IfcBuildingStorey)
                                {
                                    ProcessTviRepChildren(tviRep);
                                }

                                tviReps.Add(tviRep);
                            }
                        }
                    }
                }
                else
                {
                    if (ActiveDocRep.IsShowFolders)
                    {
                        // ГРУППИРОВКА С ПАПКАМИ

                        Dictionary<string, List<IfcFileRep>> parentFolders =
                            new Dictionary<string, List<IfcFileRep>>();

                        // Sorts the files into buckets by folder path. A file with a blank virtual
                        // path takes the path of tviRepFolder when one is passed, and an empty
                        // string otherwise. That value is written back to the file rep, so later
                        // calls see it.
                        foreach (IfcFileRep ifcFileRep in ActiveDocRep.IfcFileReps.Values)
                        {
                            // Файл лежит в папке
                            string folderFullPath = string.Empty;

                            if (!string.IsNullOrWhiteSpace(ifcFileRep.VirtualCatalogPath))
                            {
                                folderFullPath = ifcFileRep.VirtualCatalogPath;
                            }
                            // Файл лежит в папке, но он добавлен без InsertModelInBim
                            else if (tviRepFolder != null)
                            {
                                folderFullPath = GetFolderFullPath(tviRepFolder);
                            }

                            ifcFileRep.VirtualCatalogPath = folderFullPath;

                            // Группируются ИД в зависимости от того, в какой папке они лежат
                            if (parentFolders.ContainsKey(folderFullPath))
                            {
                                parentFolders[folderFullPath].Add(ifcFileRep);
                            }
                            else
                            {
                                parentFolders.Add(folderFullPath, new List<IfcFileRep>() {ifcFileRep});
                            }
                        }

                        // Содержит ключ - путь к папке + значения - список объектов в этой папке
                        foreach (var parentFolder in parentFolders)
                        {
                            string folderFullPath = parentFolder.Key;
                            List<IfcFileRep> ifcFileReps = parentFolder.Value;

                            // Находим или папку или документ за которым нужно расположить объекты из нашей папки
                            TviRepFolder tviRepFolderForCurrentFolderPath = null;
                            ObservableCollection<TviRep> tviRepsLocation = null;

                            // Если обрабатывается папка
                            if (tviRepFolder != null && folderFullPath == GetFolderFullPath(tviRepFolder))
                            {
                                // Если это корневая папка, то она уже добавлена
                                tviRepFolderForCurrentFolderPath = tviRepFolder;
                                tviRepsLocation = tviRepFolderForCurrentFolderPath.TviReps;
                            }
                            else if (String.IsNullOrWhiteSpace(folderFullPath))
                            {
                                tviRepsLocation = ActiveDocRep.TviReps;
                            }
                            else
                            {
                                List<TviRepFolder> o = GetAllFolders();

                                foreach (IfcFileRep ifcFileRep in ifcFileReps)
                                {
                                    tviRepFolderForCurrentFolderPath = o.Find(x => x.IfcFileRepIndices.Contains(ifcFileRep.Index));
                                    
                                    if (tviRepFolderForCurrentFolderPath != null)
                                    {
                                        break;
                                    }
                                }

                                if (tviRepFolderForCurrentFolderPath != null)
                                {
                                    tviRepsLocation = tviRepFolderForCurrentFolderPath.TviReps;
                                }
                            }

                            if (tviRepsLocation != null)
                            {
                                // Удаляем из этой коллекции все объекты, которые сгруппированы
                                List<TviRep> tviRepRemoveNodesDeleted = new List<TviRep>();
                                // Non-folder items are collected into a separate list and removed
                                // afterwards. Removing from an ObservableCollection while
                                // enumerating it throws InvalidOperationException. Folders stay so
                                // the nested structure survives, and earlier grouped items are
                                // dropped before regrouping.
                                foreach (TviRep t in tviRepsLocation)
                                {
                                    if (!(t is TviRepFolder))
                                    {
                                        tviRepRemoveNodesDeleted.Add(t);
                                    }
                                }

                                foreach (TviRep t in tviRepRemoveNodesDeleted)
                                {
                                    tviRepsLocation.Remove(t);
                                }
                            }

                            List<IfcNodeRep> ifcNodeReps = new List<IfcNodeRep>();

                            foreach (IfcFileRep ifcFileRep in ifcFileReps)
                            {
                                // Grouping nodes from every file in the bucket are pooled, so
                                // CreateGrouping builds one set of groups per folder instead of
                                // one per file.
                                List<IfcNodeRep> ifcGroupingNodeReps = new List<IfcNodeRep>();

                                foreach (int index in ifcFileRep.GroupingNodeIndices)
                                {
                                    ifcGroupingNodeReps.Add(ifcFileRep.IfcNodeReps[index]);
                                }

                                ifcNodeReps.AddRange(ifcGroupingNodeReps);

                                // tviRepsLocation - это то, куда мы добавляем TviRep, которые не
                                // сгруппировались, если таких нет, то мы об этом не знаем
                                ObservableCollection<TviRep> te =
                                    AddIfcFileToFolderStructure(ifcFileRep, tviRepFolderForCurrentFolderPath);

                                // If no target collection was found, the first non-null collection
                                // returned for a file in this bucket is used instead. The
                                // collection may still be null when CreateGrouping runs.
                                if (tviRepsLocation == null)
                                {
                                    tviRepsLocation = te;
                                }
                            }

                            CreateGrouping(ifcNodeReps, tviRepsLocation);
                        }
                    }
                    else
                    {
                        // ГРУППИРОВКА БЕЗ ПАПОК

                        treeView.Reset();

                        // Тут храним все объекты однотипные из файлов, которые сейчас обрабатываем, чтобы сгруппировать
                        List<IfcNodeRep> ifcNodeReps = new List<IfcNodeRep>();

                        // The tree has been reset just before this, and the grouping nodes of all
                        // files are pooled into one list and grouped directly at the root.
                        foreach (IfcFileRep ifcFileRep in ActiveDocRep.IfcFileReps.Values)
                        {
                            foreach (int index in ifcFileRep.GroupingNodeIndices)
                            {
                                ifcNodeReps.Add(ifcFileRep.IfcNodeReps[index]);
                            }
                        }

                        CreateGrouping(ifcNodeReps, ActiveDocRep.TviReps);
                    }
                }
            }
            else
            {
                // With an empty grouping pattern, each file with nodes contributes its first node
                // as a single root item, with its children built.
                foreach (IfcFileRep ifcFileRep in ActiveDocRep.IfcFileReps.Values)
                {
                    if (!ifcFileRep.IfcNodeReps.Any() || !ifcFileRep.IfcNodeReps.Any())
                    {
                        continue;
                    }

                    ObservableCollection<TviRep> tviReps = ActiveDocRep.IsShowFolders
                        ? AddIfcFileToFolderStructure(ifcFileRep, tviRepFolder)
                        : ActiveDocRep.TviReps;

                    if (tviReps == null)
                    {
                        continue;
                    }

                    // Files whose node already appears in the root collection are skipped, so
                    // repeated calls do not add a second root item for the same file.
                    if (IsTviRepCollectionContainsIfcFileRepNode(ActiveDocRep.TviReps, ifcFileRep))
                    {
                        continue;
                    }

                    TviRep tviRep = CreateTviRep(ifcFileRep.IfcNodeReps.First());
                    ProcessTviRepChildren(tviRep);
                    tviReps.Add(tviRep);
                }
            }

            // The tree is refreshed once, after all collections have changed. IsShowed then stops
            // RunActivateTabActions from re-running activation for this document.
            treeView.RefreshAllItems();
            ActiveDocRep.IsShowed = true;

            // The document id is recorded only when the check-IM panel and its collection both
            // exist. Otherwise the null-conditional calls skip the step.
            Initializer.CheckIMPanelInstance?.DocWithAppendedObjectIds?.Add(ActiveDocRep.Id);
        }
    }
}
