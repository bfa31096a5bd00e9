/*
 * Wraps a layer object. The native IMcLayer pointer is obtained lazily from GetIntPtr through a
 * LayerHandle and cached, and mcs_reset clears the cache before the base reset, so the next
 * GetImpObj fetches the pointer again.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using Pelvira.Runtime;

namespace Pelvira.DatabaseServices
{
    public partial class McLayer : McObject
    {
        [System.NonSerialized]
        internal unsafe IMcLayer* m_pClass;

        internal unsafe IMcLayer* GetImpObj()
        {
            if (m_pClass == null)
            {
                // The pointer is copied while the handle is alive, and the handle's Release runs
                // when the using block ends.
                using (LayerHandle pUnk = new LayerHandle((IUnknown*)GetIntPtr()))
                {
                    m_pClass = pUnk.Pointer;
                }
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

internal unsafe partial class LayerHandle : System.IDisposable
{
    /// <summary>
    /// Public field so that callers can read the pointer before Dispose. Dispose calls Release
    /// whatever value disposing has.
    /// </summary>
    public IMcLayer* Pointer;
    public static implicit operator IMcLayer*(LayerHandle n)
    {
        return n.Pointer;
    }

    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
        Release();
    }

    public void Dispose()
    {
        Dispose(true);
        System.GC.SuppressFinalize(this);
    }
}
