/*
 * Managed handle over a native MbPositionData object. The base wrapper keeps the pointer and the
 * ownership choice, and the internal properties expose it as a typed native pointer.
 * DestroyNativeObject tears the object down with a destructor call followed by a delete call.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor {
  public class MbPositionData : WrappedObject {
  #region Ctors & Dtors
    public MbPositionData(IntPtr ptr, bool autodelete)
      : base(ptr, autodelete) {
    }

    public MbPositionData(IntPtr ptr)
      : base(ptr) {
    }
    #endregion
    #region Methods
    /// <summary>
    /// Nothing happens for a null pointer. Otherwise DestructMbPositionData runs before
    /// DeleteMbPositionData, and that order must be kept. GC.KeepAlive stops collection of this
    /// wrapper until both calls return.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
      global::MbPositionData* native = (global::MbPositionData*) MPtr.ToPointer();
      if (native != null)      {
        Module1.DestructMbPositionData(native);
        Module1.DeleteMbPositionData(native);
      }
      GC.KeepAlive(this);
    }

    #region Properties

    internal unsafe global::MbPositionData* NPtr { get { return (global::MbPositionData*)MPtr.ToPointer(); } }

    internal unsafe global::MbPositionData* NRef { get { return (global::MbPositionData*)MPtr.ToPointer(); } }

    internal override IntPtr SysIntPtr { get { return MPtr; } }
    #endregion

    internal unsafe void ReplaceNPtr(global::MbPositionData* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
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
