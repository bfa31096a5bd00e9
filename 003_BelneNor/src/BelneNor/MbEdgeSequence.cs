/*
 * Managed handle over a native MbEdgeSequence object. WrappedObject holds the pointer, and the
 * internal properties re-type it for native calls. DestroyNativeObject runs the native destructor
 * and then the matching delete routine.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor {
  public class MbEdgeSequence : WrappedObject {
    #region Ctors & Dtors
    public MbEdgeSequence ( IntPtr ptr, bool autodelete )
      : base( ptr, autodelete ) {
    }

    public MbEdgeSequence ( IntPtr ptr )
      : base( ptr ) {
    }
    #endregion
    #region Methods
    /// <summary>
    /// A null MPtr skips both native calls. Otherwise the destructor runs first and
    /// DeleteMbEdgeSequence second, so the object is intact when it is destructed. GC.KeepAlive
    /// holds this wrapper until both calls return.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
      global::MbEdgeSequence* native = (global::MbEdgeSequence*) MPtr.ToPointer();
      if (native != null)      {
        Module1.DestructMbEdgeSequence(native);
        Module1.DeleteMbEdgeSequence(native);
      }
      GC.KeepAlive(this);
    }

    #region Properties
    internal unsafe global::MbEdgeSequence* NPtr { get { return (global::MbEdgeSequence*)MPtr.ToPointer(); } }

    internal unsafe global::MbEdgeSequence* NRef { get { return (global::MbEdgeSequence*)MPtr.ToPointer(); } }

    internal override IntPtr SysIntPtr { get { return MPtr; } }
    #endregion
    internal unsafe void ReplaceNPtr(global::MbEdgeSequence* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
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
