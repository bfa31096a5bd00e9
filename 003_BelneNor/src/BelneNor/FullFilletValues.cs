/*
 * Managed handle over a native FullFilletValues object. WrappedObject stores the pointer, and NPtr
 * and NRef re-type it for native calls. DestroyNativeObject is the override that tears down the
 * native object in two steps.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor {
  public class FullFilletValues : WrappedObject {

    #region Ctors & Dtors
    public FullFilletValues(IntPtr ptr, bool autodelete)
      : base(ptr, autodelete) {
    }

    public FullFilletValues(IntPtr ptr)
      : base(ptr) {
    }
    #endregion
    #region Properties
    internal unsafe global::FullFilletValues* NPtr { get { return (global::FullFilletValues*)MPtr.ToPointer(); } }
    internal unsafe global::FullFilletValues* NRef { get { return (global::FullFilletValues*)MPtr.ToPointer(); } }
    internal override IntPtr SysIntPtr { get { return MPtr; } }
    #endregion
    #region Methods
    /// <summary>
    /// A null pointer skips both steps. Otherwise the native destructor runs before Module1.delete
    /// receives the pointer; reversing them would destruct an object already handed to delete.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
      global::FullFilletValues* native = (global::FullFilletValues*) MPtr.ToPointer();
      if (native != null)      {
        Module1.DestructFullFilletValues(native);
        Module1.delete(native, 1ul);
      }
      GC.KeepAlive(this);
    }

    internal unsafe void ReplaceNPtr(global::FullFilletValues* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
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
