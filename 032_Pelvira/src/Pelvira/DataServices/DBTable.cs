/*
 * Wraps a native IDBTable pointer. Disposal hands the pointer and the recorded owner thread ID to
 * the native module's dispose routine, then clears the field.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Pelvira.DataServices
{
    public partial class DBTable : IDisposable
    {
        internal uint m_dwOwnerThreadID;
        internal unsafe IDBTable* m_pTable;
    }

    unsafe public partial class DBTable : IDisposable
    {
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            ReleaseNative();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        void ReleaseNative()
        {
            NativeModule.McsCoreDisposeObject(m_pTable, m_dwOwnerThreadID);
            m_pTable = null;
            // Keeps this wrapper reachable until the native dispose call has returned.
            GC.KeepAlive(this);
        }
    }
}
