/*
 * Wraps a native MbControlData3D behind WrappedObject, which holds the raw pointer as MPtr. The
 * constructors hand the pointer and ownership flag to the base. NPtr and NRef are typed casts of
 * that same pointer, and ReplaceNPtr converts a typed pointer to IntPtr before the base swaps it
 * in. DestroyNativeObject is where the native object is torn down.
 */
using System;

namespace BelneNor {
  public partial class MbControlData3D : WrappedObject {
    public MbControlData3D(IntPtr ptr, bool autodelete) : base(ptr, autodelete) {
    }//public MbControlData3D(IntPtr ptr, bool autodelete)

    public MbControlData3D(IntPtr ptr) : base(ptr) {
    }//public MbControlData3D(IntPtr ptr)

    /// <summary>
    /// The native destructor runs before Module1.delete releases the memory with the constant 96. A
    /// null MPtr skips both calls.
    /// </summary>
    protected unsafe override void DestroyNativeObject() {
      unsafe {
        global::MbControlData3D* nObj = (global::MbControlData3D*)MPtr;
        if (nObj != null) {
          Module1.DestructMbControlData3D(nObj);
          Module1.delete(nObj, 96);
        }
      }
      // Keeps the wrapper reachable until the native calls above have returned.
      GC.KeepAlive(this);
    }
    internal unsafe global::MbControlData3D* NPtr {
      get { return (global::MbControlData3D*)MPtr; }
    }
    internal unsafe global::MbControlData3D* NRef {
      get { return (global::MbControlData3D*)MPtr; }
    }
    internal override IntPtr SysIntPtr {
      get { return MPtr; }
    }
    internal unsafe void ReplaceNPtr(global::MbControlData3D* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
      base.ReplaceNPtr(new System.IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }//protected override void Dispose(bool disposing)
  }//public partial class MbControlData3D : WrappedObject
}//NetC3D
