/*
 * Wraps a native MbEdgeVestige through MbBaseVestige and adds only typed pointer access. NPtr and
 * NRef both cast the base pointer MPtr, and SysIntPtr returns it untyped. ReplaceNPtr turns a
 * typed pointer into an IntPtr for the base. Teardown and disposal are left to the base class.
 */
using System;

namespace BelneNor {
  public partial class MbEdgeVestige : MbBaseVestige {
    public MbEdgeVestige(IntPtr ptr, bool autodelete) : base(ptr, autodelete) {
    }//public MbEdgeVestige(IntPtr ptr, bool autodelete)

    public MbEdgeVestige(IntPtr ptr) : base(ptr) {
    }//public MbEdgeVestige(IntPtr ptr)

    internal unsafe global::MbEdgeVestige* NPtr {
      get { return (global::MbEdgeVestige*)MPtr; }
    }
    internal unsafe global::MbEdgeVestige* NRef {
      get { return (global::MbEdgeVestige*)MPtr; }
    }
    internal override IntPtr SysIntPtr {
      get { return MPtr; }
    }
    internal unsafe void ReplaceNPtr(global::MbEdgeVestige* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
      base.ReplaceNPtr(new System.IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }//protected override void Dispose(bool disposing)
  }//public partial class MbEdgeVestige : MbBaseVestige
}//NetC3D
