/*
 * Lets a native MbRefItem pointer, or an MbRefItemPtr, be viewed as a plane curve. Both kinds are
 * handed straight to MbPlaneItem, and Dispose(bool) leaves all cleanup to the base.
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

  public partial class MbCurve:MbPlaneItem {
    public MbCurve(MbRefItemPtr ptr) : base(ptr) {
    }

    unsafe public MbCurve(global::MbRefItem* ptr) : base(ptr) {
    }

    [HandleProcessCorruptedStateExceptions]
    #region Dispose(bool)
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            base.Dispose(disposing);
    }
    #endregion Dispose(bool)
  }
}
