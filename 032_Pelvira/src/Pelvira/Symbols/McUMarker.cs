/*
 * McUMarker is a McEntity built from a native IMcUMarker pointer. It keeps a typed IMcUMarker
 * pointer that GetImpObj fills lazily by wrapping GetIntPtr's result in a McUMarkerHandle, and
 * mcs_reset clears that pointer before the base reset. McUMarkerHandle holds the pointer, converts
 * implicitly to it and calls Release when disposed.
 */
using System;

using McEntityHandle = System.Int64; // handle данного
using McObjectId = System.Int64; // objectId данного

using Pelvira;
using Pelvira.Runtime;
using Pelvira.Symbols;
using Pelvira.DatabaseServices;
using Pelvira.Geometry;

namespace Pelvira.Symbols
{
    public partial class McUMarker : McEntity
    {
        [NonSerialized]
        unsafe internal IMcUMarker* m_pClass;

        unsafe internal IMcUMarker* GetImpObj()
        {
            // The handle is disposed at the end of the using block, while the field keeps the
            // pointer it produced for later calls.
            if (m_pClass == null)
            {
                using (var _p_ = new McUMarkerHandle((IUnknown*)GetIntPtr()))
                {
                    m_pClass = _p_.Pointer;
                }
            }
            return m_pClass;
        }


        unsafe internal McUMarker(IMcUMarker* p)
            : base((IMcEntity*)p)
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override unsafe void mcs_reset(bool bCallFromDispose)
        {
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}

internal partial class McUMarkerHandle : IDisposable
{
    public unsafe IMcUMarker* Pointer;

    private void ReleaseOnFinalize()
    {
        Release();
    }

    /// <summary>
    /// Reads the field directly, so converting a null handle throws a NullReferenceException.
    /// </summary>
    public static unsafe implicit operator IMcUMarker*(McUMarkerHandle handle)
    {
        return handle.Pointer;
    }

    protected virtual void Dispose(bool disposing)
    {
        Release();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
