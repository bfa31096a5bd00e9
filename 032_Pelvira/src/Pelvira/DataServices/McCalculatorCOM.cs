/*
 * Layers McNetCalculator over McCalculator with its own m_pClass of type IMcNetCalculator*, which
 * hides the base field. Each level therefore caches a separately typed pointer. mcs_reset clears
 * this level's cache and then calls the base reset, so both caches are emptied.
 * NativeNetCalculatorRef does the one-time lookup.
 */
using Pelvira.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    public partial class McNetCalculator : McCalculator
    {
        /// <summary>
        /// This field hides McCalculator.m_pClass; inside this class the name refers to this typed
        /// field only.
        /// </summary>
        [NonSerialized()]
        internal unsafe IMcNetCalculator* m_pClass;
        /// <summary>
        /// Passes the same native object to the base constructor, cast to the base interface type.
        /// </summary>
        internal unsafe McNetCalculator(IMcNetCalculator* p):base((IMcCalculator*)p)
        {
        }
        /// <summary>
        /// Resolves through NativeNetCalculatorRef on first call and caches the pointer until
        /// mcs_reset.
        /// </summary>
        internal unsafe IMcNetCalculator* GetImpObj()
        {
            if (m_pClass == null)
                using (var p = new NativeNetCalculatorRef((IUnknown*)GetIntPtr()))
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

internal partial class NativeNetCalculatorRef : IDisposable
{
    public unsafe IMcNetCalculator* p;

    public static unsafe implicit operator IMcNetCalculator*(NativeNetCalculatorRef n)
    {
        return n.p;
    }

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
