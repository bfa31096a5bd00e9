/*
 * Exposes a native point handle whose leading double is read and written as t. NativeObjectBase4
 * holds the raw PointHandle pointer and a flag that says whether this wrapper owns it. Dispose and
 * the finalizer both go through TryDeleteNObj, so an owned handle is deleted at most once.
 */
using System;
using System.Security;

namespace BelneNor {
  public abstract partial class NativeObjectBase4 : IDisposable {
    unsafe private PointHandle* m_ptr;
    private bool m_pointerOwner;
    /// <summary>
    /// Deletes only an owned, non-null handle, but clears m_ptr every time. Later calls then do
    /// nothing, and IsEmptyWrapper reports true.
    /// </summary>
    private unsafe void TryDeleteNObj() { if (m_pointerOwner && m_ptr != null) Module1.DeletePointHandle(m_ptr); m_ptr = null; }
    protected unsafe PointHandle* RootNPtr {
      get { return (PointHandle*)m_ptr; }
    }
    protected unsafe PointHandle* RootNRef {
      get { return (PointHandle*)m_ptr; }
    }
    internal bool IsPointerOwner {
      get { return m_pointerOwner; }
    }
    protected unsafe NativeObjectBase4(PointHandle* ptr, bool pointerOwner) {
      m_ptr = ptr;
      m_pointerOwner = pointerOwner;
    }
    ~NativeObjectBase4() {
      TryDeleteNObj();
    }

    public bool IsEmptyWrapper {
      get { unsafe { return m_ptr == null; } }
    }
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected virtual void Dispose(bool disposing) {
      TryDeleteNObj();
    }//protected virtual void Dispose(bool disposing)
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }//public void Dispose()
  }//public abstract partial class NativeObjectBase4 : IDisposable
  public partial class MbPointOnCurve_MbCurve : NativeObjectBase4 {
      internal unsafe MbPointOnCurve_MbCurve(PointHandle* ptr, bool pointerOwner) : base(ptr, pointerOwner) { }
    internal unsafe PointHandle* NPtr {
      get { return RootNPtr; }
    }
    internal unsafe PointHandle* NRef {
      get { return RootNPtr; }
    }
    public unsafe double t {
      // Reinterprets the handle as a pointer to double and reads or writes its first eight bytes.
      // The wrapper must not be empty.
      get { return *(double*)RootNPtr; }
      set { *(double*)RootNPtr = value; }
    }
  }//public partial class MbPointOnCurve_MbCurve : NativeObjectBase4
}//namespace NetC3D
