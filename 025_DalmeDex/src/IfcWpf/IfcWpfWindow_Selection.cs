/*
 * Keeps the IFC tree selection, the selected model objects held in m_aDocRep and the model's own
 * selection in step, in both directions. Tree updates run with m_isSelectionChangedByPlatform
 * raised, and pushing tree picks to the model raises m_isSelectionChangedByPanel first. The shared
 * state is m_aDocRep: its SelectedMcObjectIds and SelectedTviRepsWithIndices dictionaries, plus
 * maps from object ids, global ids and handles to IfcNodeRep. A handle of zero or below is treated
 * as having no model object. HighlightIfcProjectEntities moves the highlight to the project
 * entities of the files that the tree selection touches.
 */
using Pelvira;
using Pelvira.BimAccess;
using Pelvira.BimControls.Mcmp;
using Pelvira.DatabaseServices;
using Pelvira.AplicationServices;
using System.Collections.Generic;
using System;
using System.Linq;

namespace DalmeDex.IfcWpf
{
    public partial class IfcWpfWindow
    {
        #region Select In Tree (if in ModalScope - in Control ModalDoc)

        /// <summary>
        /// Does nothing for a modal document. It works in two passes: first it drops tree items
        /// that are no longer backed by a selected model object, then it selects the tree item of
        /// every selected object that has one.
        /// </summary>
        public void SelectInTreeByMcObjectId()
        {
            if (m_aDocRep == null) { return; }
            if (m_aDocRep.IsModal) { return; }
            if (treeView == null) { return; }

            #region в дереве свойств кол-во выделенных элем-ов с isSelected = true - д.б. не больше чем в м-к
            // Keys are collected here and removed after the loop, because removing from a
            // Dictionary while enumerating it throws InvalidOperationException.
            HashSet<int> unselectTviRepsWithIndices = new HashSet<int>();
            foreach (KeyValuePair<int, TviRep> item in m_aDocRep.SelectedTviRepsWithIndices)
            {
                int tviRepWithIndexKey = item.Key;
                TviRep tviRep = item.Value;

                // Only TviRepCommon items whose node has a positive handle are checked, so items
                // without a model object keep their selection.
                if (tviRep is TviRepCommon && tviRep.IfcNodeRep != null && tviRep.IfcNodeRep.Node.Handle > 0)
                {
                    McObjectId mcObjectId = McObjectId.FromHandle(tviRep.IfcNodeRep.Node.Handle);
                    if (!mcObjectId.IsNull)
                    {
                        // Example: the tree has selected items for handles 10 and 11 while only 10
                        // is selected in the model, so the item for 11 is deselected and its index
                        // is queued for removal.
                        if (!m_aDocRep.SelectedMcObjectIds.ContainsKey(mcObjectId))
                        {
                            unselectTviRepsWithIndices.Add(tviRepWithIndexKey);
                            tviRep.IsSelected = false;
                        }
                    }
                }
            }
            foreach (int value in unselectTviRepsWithIndices)
            {
                m_aDocRep.SelectedTviRepsWithIndices.Remove(value);
            }
            #endregion

            if (m_aDocRep.SelectedMcObjectIds.Any())
            {
                foreach (McObjectId mcObjectId in m_aDocRep.SelectedMcObjectIds.Keys)
                {
                    if (m_aDocRep.McObjectIdWithIfcNodeReps.ContainsKey(mcObjectId))
                    {
                        IfcNodeRep ifcNodeRep = m_aDocRep.McObjectIdWithIfcNodeReps[mcObjectId];
                        if (ifcNodeRep != null)
                        {
                            if (ifcNodeRep.TviRep != null)
                            {
                                TviRep tviRep = ifcNodeRep.TviRep as TviRep;
                                if (tviRep != null)
                                {
                                    // The flag is raised only once a matching tree item is found,
                                    // and it is cleared after the loop on every path.
                                    m_isSelectionChangedByPlatform = true;
                                    // The ContainsKey guard is needed because Dictionary.Add
                                    // throws on a duplicate key.
                                    if (!m_aDocRep.SelectedTviRepsWithIndices.ContainsKey(tviRep.Index))
                                    {
                                        m_aDocRep.SelectedTviRepsWithIndices.Add(tviRep.Index, tviRep);
                                    }
                                    // Control-key emulation is switched on before each IsSelected
                                    // assignment and switched off once after the loop, even when
                                    // nothing was selected.
                                    treeView.EmulateControlKeyPress(true);
                                    tviRep.IsSelected = true;
                                }
                            }
                        }
                    }
                }
            }
            treeView.EmulateControlKeyPress(false);
            m_isSelectionChangedByPlatform = false;
        }

        /// <summary>
        /// Adds one item to the selection dictionary and selects it, with the platform flag raised
        /// only around this change. Unlike SelectInTreeByMcObjectId, it also runs for modal
        /// documents and deselects nothing.
        /// </summary>
        private void SelectInTreeByTviRep(TviRep tviRep)
        {
            if (m_aDocRep == null) { return; }
            if (treeView == null) { return; }
            if (tviRep == null) { return; }

            m_isSelectionChangedByPlatform = true;
            if (!m_aDocRep.SelectedTviRepsWithIndices.ContainsKey(tviRep.Index))
            {
                m_aDocRep.SelectedTviRepsWithIndices.Add(tviRep.Index, tviRep);
            }
            tviRep.IsSelected = true;
            m_isSelectionChangedByPlatform = false;
        }

        #endregion Select In Tree (if in ModalScope - in Control ModalDoc)

        #region Select/Highilght In Model

        /// <summary>
        /// Sends the handle of every key in SelectedMcObjectIds to the model selection. An empty
        /// dictionary sends an empty list.
        /// </summary>
        private void SelectInModelByMcObjectId()
        {
            if (m_aDocRep == null) { return; }

            McBimAccess mcBimAccess = McDynamicBimAccess.GetAccess();
            if (mcBimAccess == null) { return; }
            
            List<long> handles = new List<long>();
            foreach (McObjectId mcObjectId in m_aDocRep.SelectedMcObjectIds.Keys)
            {
                handles.Add(mcObjectId.Handle);
            }

            mcBimAccess.SelectObjects(m_aDocRep.Id, handles, true);
        }

        /// <summary>
        /// Collects the handles of selected TviRepCommon items whose node is not erased and has a
        /// positive handle, then hands them to the model selection.
        /// </summary>
        private void SelectInModelByTreeViewSelection()
        {
            if (m_aDocRep == null) { return; }
            if (treeView == null) { return; }

            McBimAccess mcBimAccess = McDynamicBimAccess.GetAccess();
            if (mcBimAccess == null) { return; }

            List<long> handles = new List<long>();
            foreach (TviRep tviRep in m_aDocRep.SelectedTviRepsWithIndices.Values)
            {
                if (tviRep is TviRepCommon)
                {
                    TviRepCommon tviRepCommon = tviRep as TviRepCommon;
                    if (tviRepCommon.IfcNodeRep != null)
                    {
                        IfcNodeRep ifcNodeRep = tviRepCommon.IfcNodeRep;
                        if (!ifcNodeRep.Erased)
                        {
                            long nodeRepMCoObjectIdHandle = ifcNodeRep.Node.Handle;
                            if (nodeRepMCoObjectIdHandle > 0)
                            {
                                handles.Add(nodeRepMCoObjectIdHandle);
                            }
                        }
                    }
                }
            }

            // When the model has nothing selected and the tree yields no handles, there is nothing
            // to change, so the method returns before the panel flag is set. A null selection does
            // not count as empty and goes on.
            List<McObjectId> modelSelection = McObjectManager.SelectionSet.CurrentSelection;
            if (modelSelection != null)
            {
                if (!modelSelection.Any() && !handles.Any())
                {
                    return; //исключаю включение m_isSelectionChangedByPanel если выделенных в м-ли ничего нет и в дереве ничего нет
                }
            }
            // The flag is set before the call and is not cleared in this method.
            m_isSelectionChangedByPanel = true;
            mcBimAccess.SelectObjects(m_aDocRep.Id, handles, true);
        }

        /// <summary>
        /// Each entry is a one-letter prefix and a value: "G" followed by a global id looked up in
        /// GlobalIdsWithIfcNodeReps, or "H" followed by a decimal handle. The resolved handles are
        /// selected in the model, and then the active document's view is refreshed.
        /// </summary>
        public void SelectInModelByIdsWithPrefixes(List<string> objectIdsWithPrefixes)
        {
            if (m_aDocRep == null) { return; }
            if (treeView == null) { return; }

            McBimAccess mcBimAccess = McDynamicBimAccess.GetAccess();
             if (mcBimAccess == null) { return; }


            List<long> handles = new List<long>();
            foreach (string objectIdWithPrefix in objectIdsWithPrefixes)
            {
                // The handle stays 0 for blank, one-character, unknown-prefix, unmatched or erased
                // entries, and the handle > 0 check drops them.
                long handle = 0;

                if (!string.IsNullOrWhiteSpace(objectIdWithPrefix))
                {
                    if(objectIdWithPrefix.Length > 1)
                    {
                        char prefix = objectIdWithPrefix.First();
                        string handlePart = objectIdWithPrefix.Substring(1);

                        if (prefix == 'G')
                        {
                            if (m_aDocRep.GlobalIdsWithIfcNodeReps.ContainsKey(handlePart))
                            {
                                IfcNodeRep ifcNodeRep = m_aDocRep.GlobalIdsWithIfcNodeReps[handlePart];
                                if (ifcNodeRep != null)
                                {
                                    if (!ifcNodeRep.Erased)
                                    {
                                        handle = ifcNodeRep.Node.Handle;
                                    }
                                }
                            }
                        }
                        else if (prefix == 'H')
                        {
                            // Example: "H42" gives 42. "Habc" fails TryParse, which leaves 0, and
                            // "H-5" gives -5; both are skipped.
                            long.TryParse(handlePart, out handle);
                        }
                    }
                }
                if(handle > 0)
                {
                    handles.Add(handle);
                }
            }
            mcBimAccess.SelectObjects(m_aDocRep.Id, handles, true);

            // Redraws the view of McDocumentsManager.ActiveDoc, which is looked up here rather
            // than from m_aDocRep.
            McDocument curDoc = McDocumentsManager.ActiveDoc;
            if (curDoc != null)
            {
                if (curDoc.ActiveView != null) 
                {
                    curDoc.ActiveView.Update();
                }
            }
        }
        #endregion Select/Highilght In Model

        #region HighlightIfcProjectEntities

        /// <summary>
        /// Un-highlights the project entities of the files recorded on the last call, clears that
        /// record, then records and highlights the project entities of the files that the selected
        /// TviRepCommon items belong to. An empty tree selection leaves nothing highlighted.
        /// </summary>
        private void HighlightIfcProjectEntities()
        {
            if (m_aDocRep == null) { return; }
            if (treeView == null) { return; }

            foreach (int ifcFileRepKey in m_selectedIfcProjectEntityKeys)
            {
                if (m_aDocRep.IfcFileReps.ContainsKey(ifcFileRepKey))
                {
                    IfcFileRep ifcFileRep = m_aDocRep.IfcFileReps[ifcFileRepKey];
                    McDbEntity ifcProjectMcDbEntity = ifcFileRep.IfcProjectMcDbEntity;
                    if (ifcProjectMcDbEntity != null)
                    {
                        ifcProjectMcDbEntity.Highlight(false);
                    }
                }
            }
            // Because the keys are cleared here and refilled below, they always hold what this
            // call highlighted, and that is exactly what the next call un-highlights.
            m_selectedIfcProjectEntityKeys.Clear();

            if (m_aDocRep.SelectedTviRepsWithIndices.Any())
            {
                foreach (TviRep tviRep in m_aDocRep.SelectedTviRepsWithIndices.Values)
                {
                    if ((tviRep is TviRepCommon) && (tviRep as TviRepCommon).IfcNodeRep != null)
                    {
                        IfcNodeRep ifcNodeRep = (tviRep as TviRepCommon).IfcNodeRep;
                        if (ifcNodeRep != null)
                        {
                            m_selectedIfcProjectEntityKeys.Add(ifcNodeRep.IfcFileRepKey);
                        }
                    }
                }

                foreach(int ifcFileRepKey in m_selectedIfcProjectEntityKeys)
                {
                    if (m_aDocRep.IfcFileReps.ContainsKey(ifcFileRepKey))
                    {
                        IfcFileRep ifcFileRep = m_aDocRep.IfcFileReps[ifcFileRepKey];
                        McDbEntity ifcProjectMcDbEntity = ifcFileRep.IfcProjectMcDbEntity;
                        if (ifcProjectMcDbEntity != null)
                        {
                            ifcProjectMcDbEntity.Highlight(true);
                        }
                    }
                }
            }
        }
        #endregion HighlightIfcProjectEntities
    }
}
