/*
 * Lazily resolves and caches the native XML property source interface, and clears the cache on
 * reset. GetImpObj wraps the object's IUnknown in a NativeXmlSourceRef, copies out its pointer,
 * disposes the wrapper and keeps the pointer in m_pClass; mcs_reset nulls that cache before the
 * base reset.
 */
using System;
using System.ComponentModel;
using Pelvira.DatabaseServices;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    public partial class McXmlPropertySrc : McPropertySource
    {
        [NonSerialized()]internal unsafe IMcMgdXmlPropertySrc* m_pClass;
        internal unsafe McXmlPropertySrc(IMcMgdXmlPropertySrc* p) : base((IMcPropertySource*)p) { }
        internal unsafe IMcMgdXmlPropertySrc* GetImpObj() {
            // Only a null cache triggers resolution; later calls return the stored pointer without
            // creating another wrapper.
            if (m_pClass == null)
            {
                NativeXmlSourceRef icc = new NativeXmlSourceRef((IUnknown*)this.GetIntPtr());
                m_pClass = icc.XmlSourcePointer;
                icc.Dispose();
            }
            return m_pClass;
        }

        /// <summary>
        /// Сброс указателя на COM объект
        /// </summary>
        /// <param name="bCallFromDispose"></param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAsAttribute(UnmanagedType.U1)] bool bCallFromDispose)
        {
            // Clearing the cache first makes any GetImpObj after reset resolve the pointer anew.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}

internal partial class NativeXmlSourceRef : IDisposable {
    public unsafe IMcMgdXmlPropertySrc* XmlSourcePointer;

    private void FinalizePointer() {
        ReleasePointer();
    }

    public static unsafe implicit operator IMcMgdXmlPropertySrc*(NativeXmlSourceRef n) {
        return n.XmlSourcePointer;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        if (disposing) {
            ReleasePointer();
        }
        else {
            ReleasePointer();
        }

    }

    public void Dispose() {
        // SuppressFinalize tells the runtime not to finalize this instance once Dispose(true) has
        // released the pointer.
        this.Dispose(true);
        System.GC.SuppressFinalize(this);
    }
}
