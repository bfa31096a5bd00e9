/*
 * Wraps a native MbPntLoc held by WrappedObject as MPtr. The facePoint property reads a point out
 * of the native object and returns it as an MbCartPoint wrapper. The typed properties, ReplaceNPtr
 * and DestroyNativeObject manage the pointer the same way as the other wrappers built on this
 * base.
 */
using System;

namespace BelneNor {
  public partial class MbPntLoc : WrappedObject {
    public MbPntLoc(IntPtr ptr, bool autodelete) : base(ptr, autodelete) {
    }//public MbPntLoc(IntPtr ptr, bool autodelete)

    public MbPntLoc(IntPtr ptr) : base(ptr) {
    }//public MbPntLoc(IntPtr ptr)

    /// <summary>
    /// Every read builds a new MbCartPoint around the pointer that PntLocFacePoint returns. Two
    /// reads therefore give two distinct wrapper objects.
    /// </summary>
    public MbCartPoint facePoint {
      get {
        unsafe {
          IntPtr nObj;
          MbCartPoint ret;
          nObj = MPtr;
          ret = new MbCartPoint(Module1.PntLocFacePoint((global::MbPntLoc*)nObj.ToPointer()));
          // Holds this wrapper reachable until the native call has returned and the result has
          // been wrapped.
          GC.KeepAlive(this);
          return ret;
        }
      }
    }

    /// <summary>
    /// Frees with Module1.delete and the constant 136. No destructor call comes first.
    /// </summary>
    protected unsafe override void DestroyNativeObject() {
      IntPtr nObj;
      nObj = MPtr;
      Module1.delete(nObj.ToPointer(), 136);
      GC.KeepAlive(this);
    }
    internal unsafe global::MbPntLoc* NPtr {
      get { return (global::MbPntLoc*)MPtr; }
    }
    internal unsafe global::MbPntLoc* NRef {
      get { return (global::MbPntLoc*)MPtr; }
    }
    internal override IntPtr SysIntPtr {
      get { return MPtr; }
    }
    internal unsafe void ReplaceNPtr(global::MbPntLoc* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
      base.ReplaceNPtr(new System.IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }//protected override void Dispose(bool disposing)
  }//public partial class MbPntLoc : WrappedObject
}//NetC3D
