/*
 * Managed handle over a native FastenersValues object. WrappedObject holds the pointer, and the
 * internal properties re-type it for native calls. DestroyNativeObject releases the native object
 * with a single Module1.delete call. The class also defines the fastener-type enumeration.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor {
  public class FastenersValues : WrappedObject {

    #region Ctors & Dtors
    public FastenersValues(IntPtr ptr, bool autodelete)
      : base(ptr, autodelete) {
    }

    public FastenersValues(IntPtr ptr)
      : base(ptr) {
    }
    #endregion
    #region Properties

    internal unsafe global::FastenersValues* NPtr { get { return (global::FastenersValues*)MPtr.ToPointer(); } }

    internal unsafe global::FastenersValues* NRef { get { return (global::FastenersValues*)MPtr.ToPointer(); } }

    internal override IntPtr SysIntPtr { get { return MPtr; } }
    #endregion
    #region Methods
    /// <summary>
    /// Reads MPtr once and passes it, together with the constant shown, to Module1.delete.
    /// GC.KeepAlive keeps this wrapper reachable until that call returns.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
      IntPtr native = MPtr;
      unsafe {
        Module1.delete(native.ToPointer(), 56ul);
      }
      GC.KeepAlive(this);
    }

    internal unsafe void ReplaceNPtr(global::FastenersValues* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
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
    #region Nested Enums
    public enum MbeFastenerType {
      /// <summary>
      /// Only this first member is numbered; the later ones take 1, 2 and 3 in declaration order.
      /// </summary>
      CountersunkHeadRivet = 0,
      UniversalHeadRivet,
      RoundHeadRivet,
      FlatHeadRivet
    }
    #endregion
  }
  }
