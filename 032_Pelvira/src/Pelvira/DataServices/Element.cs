/*
 * Wraps a native IDBElement pointer. Other wrappers read it through GetImpObj or read m_pElement
 * directly. Dispose passes the pointer and the owner thread ID to the native dispose routine and
 * then clears the field. ToString shows the element's Name.
 */
using System;
using System.Runtime.InteropServices;
namespace Pelvira.DataServices
{
    public partial class Element : IDisposable
  {
      internal uint m_dwOwnerThreadID;
      internal unsafe IDBElement* m_pElement;

      internal unsafe IDBElement* GetImpObj()
      {
          return this.m_pElement;
      }
  }
    unsafe public partial class Element : IDisposable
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

        public override string ToString()
        {
            // Lets lists and combo boxes that call ToString show the element's Name.
            return this.Name;
        }

        void ReleaseNative()
        {
            NativeModule.McsCoreDisposeObject(m_pElement, m_dwOwnerThreadID);
            m_pElement = null;
            // Keeps the wrapper alive until the native dispose call has completed.
            GC.KeepAlive(this);
        }
    }
}
