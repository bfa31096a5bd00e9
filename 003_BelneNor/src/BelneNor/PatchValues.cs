/*
 * Managed handle over a native PatchValues object. The base wrapper stores the pointer, and the
 * internal properties re-type it for native calls. DestroyNativeObject destructs the object and
 * then passes it to Module1.delete. The class also defines a three-value surface type enumeration.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor {
public class PatchValues : WrappedObject {
  #region Ctors & Dtors
    public PatchValues(IntPtr ptr, bool autodelete)
      : base(ptr, autodelete) {
    }

    public PatchValues(IntPtr ptr)
      : base(ptr) {
    }
    #endregion
    #region Properties

    internal unsafe global::PatchValues* NPtr { get { return (global::PatchValues*)MPtr.ToPointer(); } }

    internal unsafe global::PatchValues* NRef { get { return (global::PatchValues*)MPtr.ToPointer(); } }

    internal override IntPtr SysIntPtr { get { return MPtr; } }
    #endregion
    #region Methods
    /// <summary>
    /// A null pointer leaves both steps out. Otherwise DestructPatchValues runs before
    /// Module1.delete, so the object is not destructed after being handed to delete. GC.KeepAlive
    /// holds this wrapper until then.
    /// </summary>
    protected override unsafe void DestroyNativeObject() {
      global::PatchValues* native = (global::PatchValues*) MPtr.ToPointer();
      if (native != null)      {
        Module1.DestructPatchValues(native);
        Module1.delete(native, 12ul);
      }
      GC.KeepAlive(this);
    }

    internal unsafe void ReplaceNPtr(global::PatchValues* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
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

    /// <summary>
    /// The values are numbered 0 to 2 explicitly, with none as the last.
    /// </summary>
    public enum SurfaceType {
      tang = 0,
      norm = 1,
      none = 2
    }
    #endregion
  }
  }
