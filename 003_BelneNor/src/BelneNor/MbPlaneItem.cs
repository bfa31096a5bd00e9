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

  /// <summary>
  /// The MbPlaneItem class defines a plane item. <br/>
  /// It serves as a base class for the MbCurve class (for plane curves).
  /// </summary>
  public class MbPlaneItem : MbRefItem {
    /// <summary>
    /// Unwraps the smart-pointer wrapper to its raw item pointer before passing it to MbRefItem.
    /// </summary>
    unsafe public MbPlaneItem(MbRefItemPtr ptr) : base(ptr.op_Implicit()) {
    }

    unsafe public MbPlaneItem(global::MbRefItem* ptr) : base(ptr) {
    }

    /// <summary>
    /// Allows corrupted-state exceptions from native release to be caught during disposal.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    #region Dispose(bool)
    protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            base.Dispose(disposing);
    }
    #endregion Dispose(bool)
  }
}
