/*
 * Wraps a specification object: the constructor passes its IMcSpecificationObject pointer on to
 * McEntity, and GetImpObj caches a typed pointer read through a SpecObjectHandle until mcs_reset
 * clears it.
 */
using Pelvira.CPrototypes;
using Pelvira.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;


namespace Pelvira.Symbols.Specification
{
    public partial class McSpecificationObject : McEntity
    {
        // Fields
        [NonSerialized]
        internal unsafe IMcSpecificationObject* m_pClass;

        // Constructors
        internal unsafe McSpecificationObject(IMcSpecificationObject* p) : base((IMcEntity*) p)
        {
        }

        // Methods
        internal unsafe IMcSpecificationObject* GetImpObj()
        {
            IntPtr ptr;
            SpecObjectHandle handle;
            // The constructor leaves m_pClass null, so the first GetImpObj call takes this branch.
            if (m_pClass == null)
            {
                ptr = (IntPtr)GetIntPtr();
                handle = new SpecObjectHandle((IUnknown*)(void*)ptr);
                bool pointerTaken = false;
                // pointerTaken stays false only if the copy throws, which is the one case in which
                // the finally disposes the handle.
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
            // Null here forces the next GetImpObj to rebuild.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
