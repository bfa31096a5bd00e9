/*
 * Managed handle over a native JoinSurfaceValues object. Construction and disposal are forwarded
 * to WrappedObject, and the internal properties re-type MPtr for native calls. It also defines the
 * JoinConnType enumeration of join conditions.
 */
using System;
using System.Runtime.InteropServices;

namespace BelneNor {
  public class JoinSurfaceValues : WrappedObject {
  #region Ctors & Dtors
    public JoinSurfaceValues(IntPtr ptr, bool autodelete)
      : base(ptr, autodelete) {
    }

    public JoinSurfaceValues(IntPtr ptr)
      : base(ptr) {
    }
    #endregion
    #region Properties
    internal unsafe global::JoinSurfaceValues* NPtr { get { return (global::JoinSurfaceValues*)MPtr.ToPointer(); } }

    internal unsafe global::JoinSurfaceValues* NRef { get { return (global::JoinSurfaceValues*)MPtr.ToPointer(); } }

    internal override IntPtr SysIntPtr { get { return MPtr; } }
    #endregion
    #region Methods

    internal unsafe void ReplaceNPtr(global::JoinSurfaceValues* ptr, bool isPointerOwner, bool needDeleteExistingObj) {
      ReplaceNPtr(new IntPtr(ptr), isPointerOwner, needDeleteExistingObj);
    }

    /// <summary>
    /// The try block is empty, so the finally simply runs base.Dispose(true). If managed cleanup is
    /// added to the try later and throws, the base call still runs.
    /// </summary>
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
    public enum JoinConnType {
      Position = 0,
      NormPlus = 1,
      NormMinus = 2,
      G1Plus = 3,
      G1Minus = 4,
      G2Plus = 5,
      G2Minus = 6
    }
    #endregion
  }
  }
