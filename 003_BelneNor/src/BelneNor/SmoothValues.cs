/*
 * Managed handle over a native SmoothValues object. Construction and disposal go to WrappedObject,
 * and the internal properties re-type MPtr for native calls. It also defines its own CornerForm
 * enumeration.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor {
  public class SmoothValues : WrappedObject {
    #region Ctors & Dtors
    public SmoothValues(IntPtr ptr, bool autodelete)
      : base(ptr, autodelete) {
    }

    public SmoothValues(IntPtr ptr)
      : base(ptr) {
    }
    #endregion
    #region Properties

    internal unsafe global::SmoothValues* NPtr { get { return (global::SmoothValues*)MPtr.ToPointer(); } }

    internal unsafe global::SmoothValues* NRef { get { return (global::SmoothValues*)MPtr.ToPointer(); } }

    internal override IntPtr SysIntPtr { get { return MPtr; } }
    #endregion
    #region Methods

    internal unsafe void ReplaceNPtr(global::SmoothValues* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
      ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
    }

    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute]
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
      if (disposing) {
        try {
        } finally {
          base.Dispose(true);
        }
      } else {
        base.Dispose(false);
      }
    }
    #endregion
    #region Nested Enums

    /// <summary>
    /// This CornerForm differs from CornerValues.CornerForm in both names and numbers, so values
    /// cannot be moved between the two directly.
    /// </summary>
    public enum CornerForm {
      pointed = 0,
      either = 1,
      uniform = 2,
      sharp = 3
    }
    #endregion
  }
  }
