/*
 * Managed handle over a native MedianShellFaces object. WrappedObject owns the stored pointer, and
 * NPtr and NRef re-type it for native calls. DestroyNativeObject destructs the native object and
 * then hands it to Module1.delete.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor {
  public class MedianShellFaces : WrappedObject {
  #region Ctors & Dtors
    public MedianShellFaces(IntPtr ptr, bool autodelete)
      : base(ptr, autodelete) {
    }

    public MedianShellFaces(IntPtr ptr)
      : base(ptr) {
    }
    #endregion
    #region Properties

    internal unsafe global::MedianShellFaces* NPtr { get { return (global::MedianShellFaces*)MPtr.ToPointer(); } }

    internal unsafe global::MedianShellFaces* NRef { get { return (global::MedianShellFaces*)MPtr.ToPointer(); } }

    internal override IntPtr SysIntPtr { get { return MPtr; } }
    #endregion
    #region Methods
    /// <summary>
    /// A null pointer skips both calls. The destructor must run before delete gets the pointer,
    /// because the destructor needs the object still in place. GC.KeepAlive holds the wrapper until
    /// the calls return.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
      global::MedianShellFaces* native = (global::MedianShellFaces*) MPtr.ToPointer();
      if (native != null)      {
        Module1.DestructMedianShellFaces(native);
        Module1.delete(native, 48ul);
      }
      GC.KeepAlive(this);
    }

    internal unsafe void ReplaceNPtr(global::MedianShellFaces* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
      ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
        try {
        } finally {
          base.Dispose(true);
        }
      } else {
        base.Dispose(false);
      }
    }
    #endregion
  }
  }
