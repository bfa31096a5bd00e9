/*
 * Wraps a native MbShellHistory held by WrappedObject as MPtr. The constructors forward the
 * pointer and ownership flag to the base, and NPtr, NRef and SysIntPtr expose that pointer typed
 * or untyped. ReplaceNPtr swaps the pointer through the base. DestroyNativeObject destructs and
 * frees the native object.
 */
using System;

namespace BelneNor {
  public partial class MbShellHistory : WrappedObject {
    public MbShellHistory(IntPtr ptr, bool autodelete) : base(ptr, autodelete) {
    }//public MbShellHistory(IntPtr ptr, bool autodelete)

    public MbShellHistory(IntPtr ptr) : base(ptr) {
    }//public MbShellHistory(IntPtr ptr)

    /// <summary>
    /// The native destructor runs before Module1.delete frees the memory with the constant 80. When
    /// MPtr is null, both calls are skipped.
    /// </summary>
    protected unsafe override void DestroyNativeObject() {
      unsafe {
        global::MbShellHistory* nObj = (global::MbShellHistory*)MPtr;
        if (nObj != null) {
          Module1.DestructMbShellHistory(nObj);
          Module1.delete(nObj, 80);
        }
      }
      GC.KeepAlive(this);
    }
    internal unsafe global::MbShellHistory* NPtr {
      get { return (global::MbShellHistory*)MPtr; }
    }
    internal unsafe global::MbShellHistory* NRef {
      get { return (global::MbShellHistory*)MPtr; }
    }
    internal override IntPtr SysIntPtr {
      get { return MPtr; }
    }
    internal unsafe void ReplaceNPtr(global::MbShellHistory* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
      base.ReplaceNPtr(new System.IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }//protected override void Dispose(bool disposing)
  }//public partial class MbShellHistory : WrappedObject
}//NetC3D
