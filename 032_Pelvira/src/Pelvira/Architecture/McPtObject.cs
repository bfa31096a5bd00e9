/*
 * Caches an object's native IMcPTObject pointer, built on the first GetImpObj call from GetIntPtr
 * through a PtObjectHandle and dropped by mcs_reset.
 */
using Pelvira.CPrototypes;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace Pelvira.Architecture
{
    public class McPtObject : McCdEntity
    {
        // Fields
        [NonSerialized]
        internal unsafe IMcPTObject* m_pClass;

        // Methods
        internal unsafe IMcPTObject* GetImpObj()
        {
            IntPtr ptr;
            PtObjectHandle handle;
            if (m_pClass == null)
            {
                ptr = (IntPtr)GetIntPtr();
                handle = new PtObjectHandle((IUnknown*)(void*)ptr);
                // Disposes the handle exactly once: in the finally only if copying Pointer threw,
                // otherwise right after it.
                bool pointerTaken = false;
                try
                {
                    m_pClass = handle.Pointer;
                    pointerTaken = true;
                }
                finally
                {
                    if (!pointerTaken)
                    {
                        handle.Dispose();
                    }
                }
                handle.Dispose();
            }
            return m_pClass;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
        {
            // Cleared before the base reset, so after a reset GetImpObj fetches a new pointer
            // instead of returning the earlier one.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
