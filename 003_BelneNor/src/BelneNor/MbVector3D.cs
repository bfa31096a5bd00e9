/*
 * Wraps a native MbVector3D whose address WrappedObject keeps as MPtr. NPtr and NRef convert that
 * address to the native type on every read, and SysIntPtr returns it unchanged.
 * DestroyNativeObject handles native cleanup.
 */
namespace BelneNor
{
  using System;
  using System.Runtime.CompilerServices;
  using System.Runtime.ExceptionServices;
  using System.Runtime.InteropServices;
  using System.Runtime;
  using System.Security.Permissions;

  public partial class MbVector3D: WrappedObject  {
    public MbVector3D(IntPtr ptr, bool autodelete) : base(ptr, autodelete) {
    }

    public MbVector3D(IntPtr ptr)
	    : base(ptr)
    {
    }

    /// <summary>
    /// Passes MPtr as an untyped pointer to RawWrappers.DeleteMbVector3D, which is the only native
    /// call made during cleanup. GC.KeepAlive comes afterwards so the wrapper stays reachable until
    /// the call returns.
    /// </summary>
    unsafe protected override void DestroyNativeObject() {
      unsafe {
        IntPtr ptr = MPtr;
        BelneNor.RawWrappers.DeleteMbVector3D(ptr.ToPointer());
      }
      GC.KeepAlive(this);
    }

    /// <exclude/>
    internal unsafe global::MbVector3D* NPtr {
      get {
        IntPtr ptr = MPtr;
        return (global::MbVector3D*)ptr.ToPointer();
      }
    }

    /// <exclude/>
    internal unsafe global::MbVector3D* NRef {
      get {
        IntPtr ptr = MPtr;
        return (global::MbVector3D*)ptr.ToPointer();
      }
    }

    /// <exclude/>
    internal override IntPtr SysIntPtr {
      get {
        return MPtr;
      }
    }

    /// <exclude/>
    internal unsafe void ReplaceNPtr(global::MbVector3D* ptr, bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj) {
      // Converts the typed pointer to an IntPtr and passes it, with both flags unchanged, to
      // WrappedObject's ReplaceNPtr.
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
