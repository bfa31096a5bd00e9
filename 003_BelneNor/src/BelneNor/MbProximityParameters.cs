/*
 * Wraps a native CdProximityParameters held by WrappedObject as MPtr. NPtr and NRef convert that
 * address to the native type each time they are read, and SysIntPtr returns it unchanged. The
 * native object is destroyed through DestroyNativeObject. Dispose(bool) defers to WrappedObject.
 */
namespace BelneNor
{
  using global::System;
  using global::System.Diagnostics;
  using global::System.Runtime.CompilerServices;
  using global::System.Runtime.ExceptionServices;
  using global::System.Runtime.InteropServices;
  using global::System.Runtime;
  using global::System.Reflection;
  using global::System.Security.Permissions;
  using global::System.Runtime.Serialization;

  public class MbProximityParameters : WrappedObject {
    public MbProximityParameters(IntPtr ptr, bool autodelete) : base(ptr, autodelete) {
    }

    public MbProximityParameters(IntPtr ptr)
	    : base(ptr)
    {
    }

    /// <summary>
    /// Does nothing for a null address. Otherwise it passes the address first to
    /// RawWrappers.DeleteCdProximityParameters and then to RawWrappers.delete with 144UL, in that
    /// order.
    /// </summary>
    unsafe protected override void DestroyNativeObject() {
      unsafe {
        CdProximityParameters* native = (CdProximityParameters*)MPtr.ToPointer();
        if(native != null) {
          RawWrappers.DeleteCdProximityParameters(native);
          RawWrappers.delete(native, 144UL);
        }
      }
      GC.KeepAlive(this);
    }

    /// <exclude/>
    internal unsafe CdProximityParameters* NPtr {
      get {
        return (CdProximityParameters*)MPtr.ToPointer();
      }
    }

    /// <exclude/>
    internal unsafe CdProximityParameters* NRef {
      get {
        return (CdProximityParameters*)MPtr.ToPointer();
      }
    }

    /// <exclude/>
    internal override IntPtr SysIntPtr {
      get {
        return MPtr;
      }
    }

    /// <exclude/>
    internal unsafe void ReplaceNPtr(CdProximityParameters* ptr, bool isPointerOwner, [MarshalAs(UnmanagedType.U1)] bool needDeleteExistingObj) {
      // Converts the typed pointer to an IntPtr and hands it, with both flags unchanged, to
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
