/*
 * Manages a native IMcCalculatorManager pointer for CalculatorManager: looked up on first
 * GetImpObj through a disposable NativeCalculatorManagerRef, cached in m_pClass, and cleared by
 * mcs_reset before the base reset. The ref class converts implicitly to the raw pointer and calls
 * ReleasePointer when disposed.
 */
using Pelvira.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    public class CalculatorManager : McObject
    {
        [NonSerialized()]
        internal unsafe IMcCalculatorManager* m_pClass;
        /// <summary>
        /// The temporary ref exists only for the lookup; the using block disposes it as soon as its
        /// pointer has been copied out.
        /// </summary>
        internal unsafe IMcCalculatorManager* GetImpObj()
        {
            if (m_pClass == null)
                using (var p = new NativeCalculatorManagerRef((IUnknown*)GetIntPtr()))
                    m_pClass = p;
            return m_pClass;
        }
        [
EditorBrowsable(EditorBrowsableState.Never)
        ]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.I1)] bool bCallFromDispose)
        {
            // Resetting this cache forces the next GetImpObj to resolve the pointer again.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}

internal partial class NativeCalculatorManagerRef : IDisposable
{
    public unsafe IMcCalculatorManager* p;

    public static unsafe implicit operator IMcCalculatorManager*(NativeCalculatorManagerRef n)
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
