/*
 * Wraps a native IDBFolder pointer and exposes it to other wrappers through GetImpObj. Dispose
 * passes the pointer and the owner thread ID to the native dispose routine, then nulls the field.
 * ToString returns the folder's Name.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace Pelvira.DataServices
{
  public partial class Folder : IDisposable
  {
      internal uint m_dwOwnerThreadID;
      internal unsafe IDBFolder* m_pFolder;


      internal unsafe IDBFolder* GetImpObj()
      {
          return this.m_pFolder;
      }
  }


    unsafe public partial class Folder : IDisposable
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
            // Returns Name, so controls that call ToString show the folder name.
            return this.Name;
        }

        void ReleaseNative()
        {
            NativeModule.McsCoreDisposeObject(m_pFolder, m_dwOwnerThreadID);
            m_pFolder = null;
            // Keeps the wrapper reachable until the native release has run.
            GC.KeepAlive(this);
        }
    }
}
