/*
 * Wraps a native MbRect2D whose address WrappedObject keeps as MPtr. NPtr and NRef convert that
 * address to the native type on every read, and SysIntPtr returns it raw. Native cleanup happens
 * in DestroyNativeObject.
 */
namespace BelneNor
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.ExceptionServices;
  using System.Runtime.InteropServices;
  using System.Runtime;
  using System.Security.Permissions;

  public class MbRect2D: WrappedObject  {
    public MbRect2D(IntPtr ptr, bool autodelete) : base(ptr, autodelete) {
    }

    public MbRect2D(IntPtr ptr)
	    : base(ptr)
    {
    }

    /// <summary>
    /// Makes a single native call: MPtr goes to RawWrappers.delete with 32UL. No separate delete
    /// function for the type is called.
    /// </summary>
    unsafe protected override void DestroyNativeObject() {
      unsafe {
        IntPtr ptr = MPtr;
        BelneNor.RawWrappers.delete(ptr.ToPointer(), 32UL);
      }
      GC.KeepAlive(this);
    }

    /// <exclude/>
    internal unsafe global::MbRect2D* NPtr {
      get {
        IntPtr ptr = MPtr;
        return (global::MbRect2D*)ptr.ToPointer();
      }
    }

    /// <exclude/>
    internal unsafe global::MbRect2D* NRef {
      get {
        IntPtr ptr = MPtr;
        return (global::MbRect2D*)ptr.ToPointer();
      }
    }

    /// <exclude/>
    internal override IntPtr SysIntPtr {
      get {
        return MPtr;
      }
    }

    /// <exclude/>
    internal unsafe void ReplaceNPtr(global::MbRect2D* ptr, bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj) {
      // Converts the typed pointer to an IntPtr and passes it, with both flags, to WrappedObject's
      // ReplaceNPtr.
      ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
    }

    [HandleProcessCorruptedStateExceptions]
    #region Dispose(bool)
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            base.Dispose(disposing);
    }
    #endregion Dispose(bool)
  }
}
