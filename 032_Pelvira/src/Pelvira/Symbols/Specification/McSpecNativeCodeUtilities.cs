/*
 * Caches the native IMcSpecNativeCodeUtilities pointer of an McObject, obtained on the first
 * GetImpObj call through a SpecNativeHandle and forgotten by mcs_reset.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira.DatabaseServices;
using Pelvira.CPrototypes;


namespace Pelvira.Symbols.Specification
{
    public partial class McSpecNativeCodeUtilities : McObject
    {
        // Fields
        [NonSerialized]
        internal unsafe IMcSpecNativeCodeUtilities* m_pClass;

        // Methods
        internal unsafe IMcSpecNativeCodeUtilities* GetImpObj()
        {
            IntPtr ptr;
            SpecNativeHandle handle;
            if (m_pClass == null)
            {
                ptr = (IntPtr)GetIntPtr();
                handle = new SpecNativeHandle((IUnknown*)(void*)ptr);
                // The flag makes sure the handle is disposed once: in the finally only when the
                // copy failed, otherwise just after it.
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
            // Clearing before the base reset means later calls rebuild the pointer rather than
            // return the earlier one.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
