/*
 * Adds a third level to the calculator chain: McGearAnlNetCalculator caches an
 * IMcGearGOSTCalculator* in its own m_pClass, which hides McNetCalculator's field. It resolves
 * that pointer on first use through NativeGearGostCalculatorRef. mcs_reset clears this cache and
 * then chains to McNetCalculator and McCalculator, so all three cached pointers are dropped.
 */
using Pelvira.DatabaseServices;
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Pelvira.DataServices
{
    public class McGearAnlNetCalculator : McNetCalculator
    {
        [NonSerialized()]
        internal unsafe IMcGearGOSTCalculator* m_pClass;
        /// <summary>
        /// The lookup wraps GetIntPtr, copies the ref's pointer through the implicit conversion and
        /// disposes the ref.
        /// </summary>
        internal unsafe IMcGearGOSTCalculator* GetImpObj()
        {
            if (m_pClass == null)
                using (var p = new NativeGearGostCalculatorRef((IUnknown*)GetIntPtr()))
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

internal partial class NativeGearGostCalculatorRef : IDisposable
{
    public unsafe IMcGearGOSTCalculator* p;

    public static unsafe implicit operator IMcGearGOSTCalculator*(NativeGearGostCalculatorRef n)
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
