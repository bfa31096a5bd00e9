/*
 * Managed handle over a native RuledSurfaceValues object. WrappedObject holds the pointer, and the
 * internal properties re-type it as a typed native pointer. DestroyNativeObject runs the native
 * destructor and then Module1.delete, while Dispose forwards to the base on both paths.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor {
public class RuledSurfaceValues : WrappedObject {
  #region Ctors & Dtors
    public RuledSurfaceValues(IntPtr ptr, bool autodelete)
      : base(ptr, autodelete) {
    }

    public RuledSurfaceValues(IntPtr ptr)
      : base(ptr) {
    }
    #endregion
    #region Properties

    internal unsafe global::RuledSurfaceValues* NPtr { get { return (global::RuledSurfaceValues*)MPtr.ToPointer(); } }

    internal unsafe global::RuledSurfaceValues* NRef { get { return (global::RuledSurfaceValues*)MPtr.ToPointer(); } }

    internal override IntPtr SysIntPtr { get { return MPtr; } }
    #endregion
    #region Methods
    /// <summary>
    /// Both steps are skipped when the pointer is null. The destructor has to come before delete,
    /// because delete receives the same pointer afterwards. GC.KeepAlive keeps the wrapper
    /// reachable until both calls finish.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
      global::RuledSurfaceValues* native = (global::RuledSurfaceValues*) MPtr.ToPointer();
      if (native != null)      {
        Module1.DestructRuledSurfaceValues(native);
        Module1.delete(native, 120ul);
      }
      GC.KeepAlive(this);
    }

    internal unsafe void ReplaceNPtr(global::RuledSurfaceValues* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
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
