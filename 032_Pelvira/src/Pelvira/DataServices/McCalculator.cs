/*
 * Gives McCalculator a native IMcCalculator pointer that is resolved on first use and cached.
 * NativeCalculatorRef is the temporary holder used for that lookup and implicitly converts to the
 * raw pointer. mcs_reset clears the cache before the base reset, so the pointer is looked up again
 * afterwards.
 */
using Pelvira.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    public partial class McCalculator : McObject
    {
        [NonSerialized()]
        internal unsafe IMcCalculator* m_pClass;
        /// <summary>
        /// The first call builds a NativeCalculatorRef over GetIntPtr, keeps its pointer and
        /// disposes the ref. Later calls return the cached value.
        /// </summary>
        internal unsafe IMcCalculator* GetImpObj()
        {
            if (m_pClass == null)
                using (var p = new NativeCalculatorRef((IUnknown*)GetIntPtr()))
                    m_pClass = p;
            return m_pClass;
        }
        [
EditorBrowsable(EditorBrowsableState.Never)
        ]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.I1)] bool bCallFromDispose)
        {
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}

internal partial class NativeCalculatorRef : IDisposable
{
    public unsafe IMcCalculator* p;

    public static unsafe implicit operator IMcCalculator*(NativeCalculatorRef n)
    {
        return n.p;
    }

    /// <summary>
    /// Both branches call ReleasePointer, so explicit and non-explicit disposal behave alike.
    /// </summary>
    protected virtual void Dispose(bool bDisposing)
    {
        if (bDisposing)
        {
            ReleasePointer();
        }
        else
        {
            ReleasePointer();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
