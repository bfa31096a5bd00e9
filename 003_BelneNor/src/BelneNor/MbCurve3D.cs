/*
 * Lets a native MbRefItem be viewed as a space curve on top of MbSpaceItem. Every constructor ends
 * in the base constructor, and Dispose(bool) leaves all cleanup to the base.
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

  public partial class MbCurve3D:MbSpaceItem {
    /// <summary>
    /// Reads the integer as a MbRefItem address and sends it through the pointer constructor, for
    /// example a value taken from IntPtr.ToInt64.
    /// </summary>
    internal unsafe MbCurve3D(long ptr) : this((global::MbRefItem*)ptr) { }
    public MbCurve3D(MbRefItemPtr ptr) : base(ptr) {
    }

    unsafe public MbCurve3D(global::MbRefItem* ptr) : base(ptr) {
    }

    [HandleProcessCorruptedStateExceptions]
    #region Dispose(bool)
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            base.Dispose(disposing);
    }
    #endregion Dispose(bool)
  }
}
