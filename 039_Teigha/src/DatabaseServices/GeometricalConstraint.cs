/*
 * Wraps a native geometric constraint as a ConstraintGroupNode and defines ConstraintType, the
 * kinds of constraint it can stand for.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  [Wrapper("AcGeomConstraint")]
  [TypeDescriptionProvider(typeof(Teigha.ComponentModel.TypeDescriptionProvider<GeometricalConstraint>))]
  public class GeometricalConstraint : ConstraintGroupNode
  {
    unsafe internal OdGeomConstraint* GetImpObj() { return (OdGeomConstraint*)UnmanagedObject; }

    internal GeometricalConstraint(IntPtr unmanagedObjPtr, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedObjPtr, autoDelete)
    {
    }

    #region Enums
    /// <summary>
    /// Members take the default sequential values, Horizontal = 0 through Fix = 13, so inserting or
    /// reordering a member shifts every later value.
    /// </summary>
    public enum ConstraintType
    {
      Horizontal,
      Vertical,
      Parallel,
      Perpendicular,
      Normal,
      Collinear,
      Coincident,
      Concentric,
      Tangent,
      EqualRadius,
      EqualLength,
      Symmetric,
      Smooth,
      Fix
    }
    #endregion
  }
}
