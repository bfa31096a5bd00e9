/*
 * Wraps a specification leader: caches its IMcSpcLeader pointer built through a SpecLeaderHandle,
 * and adds short overloads that fill in fixed arguments before calling the full versions.
 */
using Pelvira.CPrototypes;
using Pelvira.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace Pelvira.Symbols.Specification
{
    public partial class McSpecLeader : McEntity
    {
        // Fields
        [NonSerialized]
        internal unsafe IMcSpcLeader* m_pClass;

        // Constructors
        internal unsafe McSpecLeader(IMcSpcLeader* p) : base((IMcEntity*) p)
        {
        }

        // Methods
        internal unsafe IMcSpcLeader* GetImpObj()
        {
            IntPtr ptr;
            SpecLeaderHandle handle;
            if (m_pClass == null)
            {
                ptr = (IntPtr)GetIntPtr();
                handle = new SpecLeaderHandle((IUnknown*)(void*)ptr);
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
            // Dropping the cache makes the next GetImpObj wrap GetIntPtr afresh.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }

        public void setHeadType()
        {
            // Shorthand for setHeadType with SL_HEAD_LINE; callers wanting another head type must
            // use the overload that takes one.
            this.setHeadType(SpecLeaderHeadType.SL_HEAD_LINE);
        }

        public void setOriginType()
        {
            // The same shorthand for the origin, fixed to SL_ORIGIN_LINE with no way to choose
            // another type here.
            this.setOriginType(SpecLeaderOriginType.SL_ORIGIN_LINE);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public bool UpdateSpecification(McSpecification Spec)
        {
            // Passes true as the second argument; the bool result is marshaled as one byte per the
            // U1 attribute.
            return this.UpdateSpecification(Spec, true);
        }
    }
}
