/*
 * Gives RecentValues a cached native IMcRecentValues pointer. The pointer is resolved on first use
 * from GetIntPtr through a temporary RecentValuesHandle and cleared again by mcs_reset.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
namespace Pelvira.ApplicationServices
{
    /// <summary>
    /// Класс недавних глобальных настроек
    /// </summary>
    public class RecentValues : McObject
    {
        [NonSerialized]
        internal unsafe IMcRecentValues* m_pClass;
        /// <summary>
        /// Later calls return the cached m_pClass without creating a handle. The handle is disposed
        /// after its pointer is copied, and in the finally only if copying failed.
        /// </summary>
        internal unsafe IMcRecentValues* GetImpObj()
        {
            RecentValuesHandle handle = default(RecentValuesHandle);
            if (m_pClass == null)
            {
                handle = new RecentValuesHandle((IUnknown*)(void*)GetIntPtr());
                bool pointerTaken = false;
                try
                {
                    m_pClass = handle.p;
                    pointerTaken = true;
                }
                finally
                {
                    if (!pointerTaken)
                    {
                        ((IDisposable)handle).Dispose();
                    }
                }
                ((IDisposable)handle).Dispose();
            }
            return m_pClass;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override unsafe void mcs_reset([MarshalAs(UnmanagedType.I1)] bool bCallFromDispose)
        {
            // Clearing the cache first makes the next GetImpObj call resolve the pointer again.
            m_pClass = null;
            base.mcs_reset(bCallFromDispose);
        }
    }
}
