/*
 * Wraps an older roughness symbol: its constructor hands the native pointer to McCdEntity as
 * IMcCdEntity, while GetImpObj separately builds an IMcEntitySurf pointer from GetIntPtr through
 * an EntitySurfHandle and caches it until mcs_reset.
 */
using Pelvira.CPrototypes;
using Pelvira.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace Pelvira.Symbols
{
    public partial class McOldRoughness : McCdEntity
    {
        // Types
        public enum EDirectionType
        {
            /// <summary>
            /// Seven members with implicit values 0 to 6, Null first and Custom last.
            /// </summary>
            Null,
            Parallel,
            Perpendicular,
            Crossing,
            Radial,
            Circular,
            Custom
        }

        // Fields
        [NonSerialized]
        internal unsafe IMcEntitySurf* m_pClass;

        internal McGeomParam geoPar;

        // Constructors
        internal unsafe McOldRoughness(IMcEntitySurf* p) : base((IMcCdEntity*) p)
        {
        }

        // Methods
        internal unsafe IMcEntitySurf* GetImpObj()
        {
            IntPtr ptr;
            EntitySurfHandle handle;
            // The constructor does not set m_pClass, so right after construction this branch runs,
            // and later calls return the cached pointer.
            if (m_pClass == null)
            {
                ptr = (IntPtr)GetIntPtr();
                handle = new EntitySurfHandle((IUnknown*)(void*)ptr);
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
            // Dropping the cache first means a GetImpObj call after the reset rebuilds it.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
