/*
 * Keeps a private pointer to a native tree-control part given at construction. Disposing only
 * nulls that pointer, with no release call, and then suppresses finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace Pelvira.Symbols.Specification
{
    public partial class MFC_SpecDialogWrapper : IDisposable
    {
        unsafe McSpecObjectsTreeControl_NativePart* m_pNativePart;
        internal unsafe MFC_SpecDialogWrapper(McSpecObjectsTreeControl_NativePart* pNativePart)
        {
            m_pNativePart = pNativePart;
        }
        /// <summary>
        /// Whichever branch runs, m_pNativePart ends up null, so any later use of the pointer sees
        /// null.
        /// </summary>
        protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.I1)] bool A_0)
        {
            if (A_0)
            {
                m_pNativePart = null;
            }
            else
            {
                m_pNativePart = null;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
