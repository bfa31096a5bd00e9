/*
 * Wraps a native association dependency as a DBObject. GetImpObj exposes its native pointer, and
 * the constructor forwards the pointer and auto-delete flag to the base.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.ColorSchemes;
using Teigha.PlotSettings;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  [Wrapper("AcDbAssocDependency")]
  public class AssocDependency : DBObject
  {
    unsafe internal OdDbAssocDependency* GetImpObj() { return (OdDbAssocDependency*)UnmanagedObject; }

    internal AssocDependency(IntPtr unmanagedObjPtr, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedObjPtr, autoDelete)
    {
    }
  }
}
