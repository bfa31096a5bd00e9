/*
 * Wraps a roughness symbol: the constructor passes its IMcEntityRoughness pointer to McCdEntity,
 * and GetImpObj derives and caches a typed pointer through an EntityRoughnessHandle until
 * mcs_reset clears it.
 */
using Pelvira.CPrototypes;
using Pelvira.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace Pelvira.Symbols
{
    public partial class McRoughness : McCdEntity
    {
        // Fields
        [NonSerialized]
        internal unsafe IMcEntityRoughness* m_pClass;

        internal McGeomParam geoPar;

        // Constructors
        internal unsafe McRoughness(IMcEntityRoughness* p) : base((IMcCdEntity*) p)
        {
        }

        // Methods
        internal unsafe IMcEntityRoughness* GetImpObj()
        {
            IntPtr ptr;
            EntityRoughnessHandle handle;
            // Runs on the first call and after each reset; the constructor's pointer is not stored
            // in m_pClass, so this path rebuilds it from GetIntPtr.
            if (m_pClass == null)
            {
                ptr = (IntPtr)GetIntPtr();
                handle = new EntityRoughnessHandle((IUnknown*)(void*)ptr);
                // Disposal happens once: in the finally only if the copy threw, otherwise right
                // after it.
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
