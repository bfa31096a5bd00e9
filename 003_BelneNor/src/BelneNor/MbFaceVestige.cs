/*
 * Gives typed access to a native MbFaceVestige held by MbBaseVestige. NPtr, NRef and SysIntPtr all
 * return the one base pointer MPtr, typed or untyped. ReplaceNPtr wraps a typed pointer in an
 * IntPtr and lets the base replace the held one. This class adds no teardown of its own.
 */
using System;

namespace BelneNor {
  public partial class MbFaceVestige : MbBaseVestige {
    public MbFaceVestige(IntPtr ptr, bool autodelete) : base(ptr, autodelete) {
    }//public MbFaceVestige(IntPtr ptr, bool autodelete)

    public MbFaceVestige(IntPtr ptr) : base(ptr) {
    }//public MbFaceVestige(IntPtr ptr)

    internal unsafe global::MbFaceVestige* NPtr {
      get { return (global::MbFaceVestige*)MPtr; }
    }
    internal unsafe global::MbFaceVestige* NRef {
      get { return (global::MbFaceVestige*)MPtr; }
    }
    internal override IntPtr SysIntPtr {
      get { return MPtr; }
    }
    internal unsafe void ReplaceNPtr(global::MbFaceVestige* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
      base.ReplaceNPtr(new System.IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }//protected override void Dispose(bool disposing)
  }//public partial class MbFaceVestige : MbBaseVestige
}//NetC3D
