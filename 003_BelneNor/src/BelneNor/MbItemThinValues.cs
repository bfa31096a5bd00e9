/*
 * Wraps a native MbItemThinValues through MbItemIndex. The base stores the pointer as MPtr, and
 * the typed properties and ReplaceNPtr cast to and from it. DestroyNativeObject releases the
 * native object in two steps, with its own free routine rather than Module1.delete.
 */
using System;

namespace BelneNor {
  public partial class MbItemThinValues : MbItemIndex {
    public MbItemThinValues(IntPtr ptr, bool autodelete) : base(ptr, autodelete) {
    }//public MbItemThinValues(IntPtr ptr, bool autodelete)

    public MbItemThinValues(IntPtr ptr) : base(ptr) {
    }//public MbItemThinValues(IntPtr ptr)

    /// <summary>
    /// First the native destructor runs, then FreeMbItemThinValues releases the memory. A null MPtr
    /// skips both calls, and GC.KeepAlive holds the wrapper until they return.
    /// </summary>
    protected unsafe override void DestroyNativeObject() {
      unsafe {
        global::MbItemThinValues* nObj = (global::MbItemThinValues*)MPtr;
        if (nObj != null) {
          Module1.DestructMbItemThinValues(nObj);
          Module1.FreeMbItemThinValues(nObj);
        }
      }
      GC.KeepAlive(this);
    }
    internal unsafe global::MbItemThinValues* NPtr {
      get { return (global::MbItemThinValues*)MPtr; }
    }
    internal unsafe global::MbItemThinValues* NRef {
      get { return (global::MbItemThinValues*)MPtr; }
    }
    internal override IntPtr SysIntPtr {
      get { return MPtr; }
    }
    internal unsafe void ReplaceNPtr(global::MbItemThinValues* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
      base.ReplaceNPtr(new System.IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }//protected override void Dispose(bool disposing)
  }//public partial class MbItemThinValues : MbItemIndex
}//NetC3D
