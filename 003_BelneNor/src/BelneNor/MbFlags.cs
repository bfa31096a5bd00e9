/*
 * Wraps a native MbFlags object held by WrappedObject as MPtr. The constructors pass the pointer
 * and ownership flag to the base, and the typed properties cast MPtr. ReplaceNPtr routes pointer
 * swaps through the base, and DestroyNativeObject frees the native memory.
 */
using System;

namespace BelneNor {
  public partial class MbFlags : WrappedObject {
    public MbFlags(IntPtr ptr, bool autodelete) : base(ptr, autodelete) {
    }//public MbFlags(IntPtr ptr, bool autodelete)

    public MbFlags(IntPtr ptr) : base(ptr) {
    }//public MbFlags(IntPtr ptr)

    /// <summary>
    /// Frees the object with one Module1.delete call on MPtr and the constant 1. No destructor call
    /// precedes it.
    /// </summary>
    protected unsafe override void DestroyNativeObject() {
      IntPtr nObj;
      nObj = MPtr;
      Module1.delete(nObj.ToPointer(), 1);
      GC.KeepAlive(this);
    }
    internal unsafe global::MbFlags* NPtr {
      get { return (global::MbFlags*)MPtr; }
    }
    internal unsafe global::MbFlags* NRef {
      get { return (global::MbFlags*)MPtr; }
    }
    internal override IntPtr SysIntPtr {
      get { return MPtr; }
    }
    internal unsafe void ReplaceNPtr(global::MbFlags* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
      base.ReplaceNPtr(new System.IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }//protected override void Dispose(bool disposing)
  }//public partial class MbFlags : WrappedObject
}//NetC3D
