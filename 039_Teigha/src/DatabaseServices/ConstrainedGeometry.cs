/*
 * Wraps native constrained geometry as a ConstraintGroupNode, so it shares the node base with
 * GeometricalConstraint. The constructor forwards the native pointer and auto-delete flag
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  [Wrapper("AcConstrainedGeometry")]
  [TypeDescriptionProvider(typeof(Teigha.ComponentModel.TypeDescriptionProvider<ConstrainedGeometry>))]
  public class ConstrainedGeometry : ConstraintGroupNode
  {
    unsafe internal OdConstrainedGeometry* GetImpObj() { return (OdConstrainedGeometry*)UnmanagedObject; }

    internal ConstrainedGeometry(IntPtr unmanagedObjPtr, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedObjPtr, autoDelete)
    {
    }
  }
}
