/*
 * Database-backed drawing context that reports both PostScript output and boundary clipping as
 * off.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.DatabaseServices;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  public partial class ContextForDbDatabase : Context
  {
    /// <summary>
    /// Declared new to hide Context's GetImpObj, so the same handle is read as the more specific
    /// native type.
    /// </summary>
    unsafe internal new OdGiContextForDbDatabase* GetImpObj() { return (OdGiContextForDbDatabase*)UnmanagedObject; }

    internal ContextForDbDatabase(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedPointer, autoDelete) { }

    /// <summary>
    /// Constant false whatever the native object's state.
    /// </summary>
    public override bool IsPostScriptOut { [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]get { return false; } }
    public override bool IsBoundaryClipping { [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]get { return false; } }
  }
}
