/*
 * Drives the property grid from the current selection and checks whether an IFC file already
 * appears in a tree collection. ShowSelectedIfcObjectProperties reads both selection dictionaries
 * of m_aDocRep and resolves at most one IfcNodeRep, then shows its CustomTypeDescriptor. Otherwise
 * ResetPropertyGrid falls back to m_emptyCustomTypeDescriptor. m_propertyGridCurrentIfcNodeRep
 * remembers the node on display, and the two methods use it to skip reassigning the grid.
 */
using Pelvira;
using Pelvira.BimAccess;
using Pelvira.BimControls.Mcmp;
using Pelvira.DatabaseServices;
using System.Collections.Generic;
using System;
using System.Linq;

namespace DalmeDex.IfcWpf
{
    public partial class IfcWpfWindow
    {
        /// <summary>
        /// Checks the collection itself first, then the item list of every folder that
        /// GetAllFolderChildren returns for each top-level folder. It stops at the first hit and
        /// returns false for an empty collection.
        /// </summary>
        private bool IsIfcFileRepAlreadyShowInTviRepCollection(
            System.Collections.ObjectModel.ObservableCollection<TviRep> tviRepCollection, IfcFileRep ifcFileRep)
        {
            bool isAlreadyShowed = false;
            if (IsTviRepCollectionContainsIfcFileRepNode(tviRepCollection, ifcFileRep))
            {
                isAlreadyShowed = true;
            }
            else
            {
                List<TviRepFolder> tviRepFolders = new List<TviRepFolder>();
                foreach (TviRep tviRep in tviRepCollection)
                {
                    if (tviRep is TviRepFolder)
                    {
                        tviRepFolders.AddRange(GetAllFolderChildren(tviRep as TviRepFolder));
                    }
                }
                foreach (TviRepFolder tviRepFolder in tviRepFolders)
                {
                    if (IsTviRepCollectionContainsIfcFileRepNode(tviRepFolder.TviReps, ifcFileRep))
                    {
                        isAlreadyShowed = true;
                        break;
                    }
                }
            }
            return isAlreadyShowed;
        }

        #region SelectedIfcObjectProperties

        /// <summary>
        /// Does nothing while the window is modal.
        /// </summary>
        private void ShowSelectedIfcObjectProperties()
        {
            if (IsModal) { return; }
            if (m_aDocRep == null) { return; }

            #region determine number of items selected

            int mCObjectIdsCount = m_aDocRep.SelectedMcObjectIds.Count();
            int tviRepsCount = m_aDocRep.SelectedTviRepsWithIndices.Count;

            // The grid shows a single object, so it is reset when nothing is selected or when
            // either side holds more than one item.
            if ((mCObjectIdsCount == 0 && tviRepsCount == 0) ||
                (mCObjectIdsCount > 1 || tviRepsCount > 1))
            {
                ResetPropertyGrid();
                return;
            }

            // With one model object and one tree item selected, both must refer to the same
            // handle. Example: model handle 57 with tree handle 57 passes, while tree handle 58 or
            // 0 resets the grid.
            if (mCObjectIdsCount == 1 && tviRepsCount == 1)
            {
                TviRep tviRep = m_aDocRep.SelectedTviRepsWithIndices.Values.First();
                if ((tviRep != null) && (tviRep.IfcNodeRep != null))
                {
                    long tviRepNodeHandle = tviRep.IfcNodeRep.Node.Handle;
                    if (tviRepNodeHandle == 0)
                    {
                        ResetPropertyGrid();
                        return;
                    }
                    if (tviRepNodeHandle != m_aDocRep.SelectedMcObjectIds.First().Key.Handle)
                    {
                        ResetPropertyGrid();
                        return;
                    }
                }
            }
            #endregion

            IfcNodeRep selectedIfcNodeRep = null;
            // The model selection wins. A selected model object is resolved through
            // HandlesWithIfcNodeReps, and the tree item is used only when the model selection is
            // empty.
            if (mCObjectIdsCount > 0)
            {
                if (mCObjectIdsCount == 1)
                {
                    McObjectId mcObjectId = m_aDocRep.SelectedMcObjectIds.First().Key;
                    long handle = mcObjectId.Handle;
                    if (m_aDocRep.HandlesWithIfcNodeReps.ContainsKey(handle))
                    {
                        selectedIfcNodeRep = m_aDocRep.HandlesWithIfcNodeReps[handle];
                    }
                }
            }
            else if (tviRepsCount == 1)
            {
                TviRep selectedTviRep = m_aDocRep.SelectedTviRepsWithIndices.Values.First();
                if (selectedTviRep is TviRepCommon)
                {
                    if ((selectedTviRep as TviRepCommon).IfcNodeRep != null)
                    {
                        selectedIfcNodeRep = (selectedTviRep as TviRepCommon).IfcNodeRep;
                    }
                }
            }
            
            if (selectedIfcNodeRep != null)
            {
                // When the same node is already on display, the method returns without touching
                // the grid.
                if ((m_propertyGridCurrentIfcNodeRep != null) && (selectedIfcNodeRep == m_propertyGridCurrentIfcNodeRep))
                {
                    return;
                }
                if (selectedIfcNodeRep.CustomTypeDescriptor != null)
                {
                    propertyGrid.SelectedObject = selectedIfcNodeRep.CustomTypeDescriptor;
                    m_propertyGridCurrentIfcNodeRep = selectedIfcNodeRep;
                }
                else
                {
                    ResetPropertyGrid();
                    return;
                }
            }
            else
            {
                ResetPropertyGrid();
                return;
            }
        }

        /// <summary>
        /// Clearing m_propertyGridCurrentIfcNodeRep makes the next show reassign the grid even for
        /// the same node. The grid itself is reassigned only when it is not already showing the
        /// empty descriptor.
        /// </summary>
        private void ResetPropertyGrid()
        {
            m_propertyGridCurrentIfcNodeRep = null;
            if ((propertyGrid != null) && (propertyGrid.SelectedObject != m_emptyCustomTypeDescriptor))
            {
                propertyGrid.SelectedObject = m_emptyCustomTypeDescriptor;
            }
        }

        #endregion SelectedIfcObjectProperties
    }
}
