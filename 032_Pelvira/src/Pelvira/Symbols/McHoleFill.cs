/*
 * Gives a hole-fill symbol its CenterMarkName choices and a cached IMcEntityHoleFill pointer, read
 * once through a HoleFillHandle and cleared by mcs_reset.
 */
using Pelvira.CPrototypes;
using Pelvira.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace Pelvira.Symbols
{
    public partial class McHoleFill : McEntity
    {
        // Types
        public enum CenterMarkName
        {
            /// <summary>
            /// Implicit values 0 to 3 in this order; reordering the members changes the number each
            /// name stands for.
            /// </summary>
            None,
            Dot,
            DotBlank,
            Cross
        }

        // Fields
        [NonSerialized]
        internal unsafe IMcEntityHoleFill* m_pClass;

        // Methods
        internal unsafe IMcEntityHoleFill* GetImpObj()
        {
            IntPtr ptr;
            HoleFillHandle handle;
            if (m_pClass == null)
            {
                ptr = (IntPtr)GetIntPtr();
                handle = new HoleFillHandle((IUnknown*)(void*)ptr);
                // The handle is disposed once either way, in the finally when the copy threw and
                // after it otherwise; m_pClass keeps the pointer read before that.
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
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
