/*
 * Managed handle over a native TransformValues object. The base wrapper keeps the pointer, and
 * NPtr and NRef re-type it for native calls. DestroyNativeObject destructs the native object and
 * then passes it to Module1.delete with the constant shown.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor {
  public class TransformValues : WrappedObject {
  #region Ctors & Dtors
    public TransformValues(IntPtr ptr, bool autodelete)
      : base(ptr, autodelete) {
    }

    public TransformValues(IntPtr ptr)
      : base(ptr) {
    }
    #endregion
    #region Properties
    internal unsafe global::TransformValues* NPtr { get { return (global::TransformValues*)MPtr.ToPointer(); } }
    internal unsafe global::TransformValues* NRef { get { return (global::TransformValues*)MPtr.ToPointer(); } }
    internal override IntPtr SysIntPtr { get { return MPtr; } }
    #endregion
    #region Methods
    /// <summary>
    /// A null pointer makes both native calls skip. DestructTransformValues must run before
    /// Module1.delete, since delete receives the same pointer afterwards. GC.KeepAlive holds this
    /// wrapper until both calls return.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
      global::TransformValues* native = (global::TransformValues*) MPtr.ToPointer();
      if (native != null)      {
        Module1.DestructTransformValues(native);
        Module1.delete(native, 168ul);
      }
      GC.KeepAlive(this);
    }

    internal unsafe void ReplaceNPtr(global::TransformValues* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
      ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
        try {
        }
        finally {
          base.Dispose(true);
        }
      } else {
        base.Dispose(false);
      }
    }
    #endregion
  }
  }
