/*
 * Managed handle over a native CornerValues object. The constructors pass the pointer and the
 * optional autodelete flag to WrappedObject, and the internal properties re-type MPtr for native
 * calls. Dispose forwards to the base on both paths, and the class adds no native release step of
 * its own. It also carries the CornerForm enumeration.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor {
  public class CornerValues : WrappedObject {
  #region Ctors & Dtors
    public CornerValues(IntPtr ptr, bool autodelete)
      : base(ptr, autodelete) {
    }

    public CornerValues(IntPtr ptr)
      : base(ptr) {
    }
    #endregion
    #region Properties
    internal unsafe global::CornerValues* NPtr { get { return (global::CornerValues*)MPtr.ToPointer(); } }

    internal unsafe global::CornerValues* NRef { get { return (global::CornerValues*)MPtr.ToPointer(); } }

    internal override IntPtr SysIntPtr { get { return MPtr; } }
    #endregion
    #region Methods

    internal unsafe void ReplaceNPtr(global::CornerValues* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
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
    public enum CornerForm {
      sphere = 0,
      smart = 1,
      /// <summary>
      /// The numbers are explicit and 2 is skipped, so renumbering would change the value each name
      /// carries.
      /// </summary>
      delta = 3,
      elbow1 = 4,
      elbow2 = 5,
      elbow3 = 6
    }
    #endregion
  }
  }
