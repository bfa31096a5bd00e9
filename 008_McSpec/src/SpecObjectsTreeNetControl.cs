/*
 * Hosts a tree of specification objects. CreateControl builds a SpecObjectsTreeControl_ViewModel
 * and a WinForms wrapper around it, which a caller places through GetHandle and Resize. The dialog
 * wrapper is held only through a weak reference set by Set_MFC_SpecDialogWrapper, and tree
 * selection changes are forwarded to it as an object id. The On_AssemblyUnitRecord_ methods keep
 * the tree in step with created, edited and deleted records. Each one finds the node of the owning
 * object and the child object for the record id.
 */
using Pelvira;
using Pelvira.Symbols.Specification;
using System;
using System.Windows.Forms;
using McSpec.ViewModels;

namespace McSpec
{
    public class SpecObjectsTreeNetControl : ISpecObjectsTreeNetControl_NetPart, IDisposable
    {
        SpecObjectsTree_WinFormWrapper m_WinFormCtrl = null;
        SpecObjectsTreeControl_ViewModel m_ViewModel = null;
        /// <summary>
        /// A WeakReference does not keep the dialog wrapper alive, so GetSpecDialogWrapper returns
        /// null once the wrapper is collected or the reference is reset.
        /// </summary>
        WeakReference m_SpecDlgMFC_WeakRef = new WeakReference(null);
        bool m_bDisposed = false;

        #region IDisposable implementation

        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method does not get called.
        // It gives your base class the opportunity to finalize.
        // Do not provide destructors in types derived from this class.
        ~SpecObjectsTreeNetControl()
        {
            // Do not re-create Dispose clean-up code here. Calling Dispose(false) is optimal in terms of readability and maintainability.
            Dispose(false);
        }

        /// <summary>
        /// Implement IDisposable InterfaceDef. Do not make this method virtual. A derived class should not or can not override this method.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first do nothing. On the finalizer path only the flag is set; the
            // wrapper control is disposed only through Dispose().
            if (m_bDisposed) return;


            // If disposing equals true, dispose all managed and unmanaged resources.
            if (disposing)
            {
                // Dispose managed resources.
                if (m_WinFormCtrl != null)
                {
                    m_WinFormCtrl.Dispose();
                    m_WinFormCtrl = null;
                }
            }

            m_bDisposed = true;
        }
        #endregion

        /// <summary>
        /// Returns IntPtr.Zero when no control exists, as before CreateControl or after
        /// DestroyControl or Dispose.
        /// </summary>
        public nint GetHandle()
        {
            if (m_WinFormCtrl != null)
                return m_WinFormCtrl.Handle;
            return IntPtr.Zero;
        }

        public void CreateControl()
        {
            // Tearing down first lets CreateControl be called again without leaving the handler
            // attached to the previous view model.
            DestroyControl();

            // create specobjects tree vm
            m_ViewModel = new SpecObjectsTreeControl_ViewModel();
            m_ViewModel.SelectedItemChanged += OnSelectedItemChanged;

            // create control
            m_WinFormCtrl = new SpecObjectsTree_WinFormWrapper(m_ViewModel);
            if (m_WinFormCtrl != null)
                m_WinFormCtrl.Show();
        }

        public void DestroyControl()
        {
            if (m_ViewModel != null)
            {
                m_ViewModel.SelectedItemChanged -= OnSelectedItemChanged;
            }
            if (m_WinFormCtrl != null)
            {
                m_WinFormCtrl.Dispose();
            }
            m_WinFormCtrl = null;
            // After the reset, Set_MFC_SpecDialogWrapper has to be called again before selection
            // changes can reach a dialog wrapper.
            m_SpecDlgMFC_WeakRef = new WeakReference(null);
        }

        /// <summary>
        /// Returns Abort when there is no control. Otherwise it moves and sizes the control,
        /// invalidates it together with its children, and returns OK.
        /// </summary>
        public DialogResult Resize(int x, int y, int width, int height)
        {
            if (m_WinFormCtrl != null)
            {
                m_WinFormCtrl.Left = x;
                m_WinFormCtrl.Top = y;
                m_WinFormCtrl.Width = width;
                m_WinFormCtrl.Height = height;
                m_WinFormCtrl.Invalidate(true);

                return DialogResult.OK;
            }

            return DialogResult.Abort;
        }

        public void Set_MFC_SpecDialogWrapper(MFC_SpecDialogWrapper mfcSpecDialogWrapper)
        {
            if (m_SpecDlgMFC_WeakRef == null)
                m_SpecDlgMFC_WeakRef = new WeakReference(null);
            m_SpecDlgMFC_WeakRef.Target = mfcSpecDialogWrapper;
        }
        MFC_SpecDialogWrapper GetSpecDialogWrapper()
        {
            if (m_SpecDlgMFC_WeakRef != null)
                return m_SpecDlgMFC_WeakRef.Target as MFC_SpecDialogWrapper;
            return null;
        }

        public void SelectSpecObject(McObjectId specObjID)
        {
            if (m_ViewModel != null)
            {
                m_ViewModel.Select_SpecObject(specObjID);
            }
        }

        /// <summary>
        /// Appends a node for the child object that McSpecHelper.FindChildSpecObj finds for the new
        /// record. If the parent node or the child object is not found, the tree is left unchanged.
        /// </summary>
        public void On_AssemblyUnitRecord_Created(McObjectId specObjID, int auRecID)
        {
            if (m_ViewModel == null)
                return;

            MFC_SpecObjectNode_ViewModel vmSpecObjNode = m_ViewModel.FindSpecObjNodeVM(specObjID);
            if (vmSpecObjNode == null)
                return;

            McSpecificationObject childSpecObj = McSpecHelper.FindChildSpecObj(specObjID, auRecID);
            if (childSpecObj == null)
                return;

            vmSpecObjNode.Children.Add(new MFC_SpecObjectNode_ViewModel(vmSpecObjNode, childSpecObj.ID));
        }

        public void On_AssemblyUnitRecord_Edited(McObjectId specObjID, int auRecID, int iFieldID)
        {
            if (m_ViewModel == null)
                return;

            // Only Name, Label and SortOrder edits affect the tree; any other field id is ignored.
            if ((int)SpecStandartFields.Name == iFieldID ||
                (int)SpecStandartFields.Label == iFieldID ||
                (int)SpecStandartFields.SortOrder == iFieldID)
            {
                MFC_SpecObjectNode_ViewModel vmSpecObjNode = m_ViewModel.FindSpecObjNodeVM(specObjID);
                if (vmSpecObjNode == null)
                    return;

                McSpecificationObject childSpecObj = McSpecHelper.FindChildSpecObj(specObjID, auRecID);
                if (childSpecObj == null)
                    return;

                // Name and Label edits refresh the child object from its parent specification,
                // then update that child node's name. A SortOrder edit makes every child node of
                // the parent update its sort order.
                if ((int)SpecStandartFields.Name == iFieldID || (int)SpecStandartFields.Label == iFieldID)
                {
                    childSpecObj.UpdateDataFromParentSpec();
                    MFC_SpecObjectNode_ViewModel vmChildSpecObjNode = vmSpecObjNode.FindSpecObjNodeVM(childSpecObj.ID);
                    if (vmChildSpecObjNode != null)
                        vmChildSpecObjNode.UpdateName();
                }
                else if ((int)SpecStandartFields.SortOrder == iFieldID)
                {
                    if (vmSpecObjNode.Children != null)
                    {
                        foreach (MFC_SpecObjectNode_ViewModel vmChildSpecObjNode in vmSpecObjNode.Children)
                        {
                            if (vmChildSpecObjNode != null)
                            {
                                vmChildSpecObjNode.Update_SortOrder();
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes the node of the deleted record's child object. Nothing is removed if the parent
        /// node, its children, the child object or the child node cannot be found.
        /// </summary>
        public void On_AssemblyUnitRecord_Deleted(McObjectId specObjID, int auRecID)
        {
            if (m_ViewModel == null)
                return;

            MFC_SpecObjectNode_ViewModel vmSpecObjNode = m_ViewModel.FindSpecObjNodeVM(specObjID);
            if (vmSpecObjNode == null)
                return;

            if (vmSpecObjNode.Children == null)
                return;

            McSpecificationObject childSpecObj = McSpecHelper.FindChildSpecObj(specObjID, auRecID);
            if (childSpecObj == null)
                return;

            MFC_SpecObjectNode_ViewModel vmChildSpecObjNode = vmSpecObjNode.FindSpecObjNodeVM(childSpecObj.ID);
            if (vmChildSpecObjNode != null)
                vmSpecObjNode.Children.Remove(vmChildSpecObjNode);
        }

        /// <summary>
        /// Sends McObjectId.Null when the selection is cleared. Nothing is sent if no wrapper was
        /// set or it has been collected.
        /// </summary>
        void OnSelectedItemChanged(object sender, MFC_SpecObjectNode_ViewModel newVal)
        {
            MFC_SpecDialogWrapper specDlgWrapper = GetSpecDialogWrapper();
            if (null == specDlgWrapper)
                return;

            McObjectId sosid = McObjectId.Null;
            if (newVal != null)
            {
                sosid = newVal.SpecObjID;
            }
            specDlgWrapper.SelectSpecObject(sosid);
        }
    }
}
