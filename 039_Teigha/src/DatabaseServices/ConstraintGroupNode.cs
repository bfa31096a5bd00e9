/*
 * Base wrapper for native constraint group nodes, derived directly from RXObject.
 * ConstrainedGeometry and GeometricalConstraint derive from it and read the same handle under
 * their own native types.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  [Wrapper("AcConstraintGroupNode")]
  [TypeDescriptionProvider(typeof(Teigha.ComponentModel.TypeDescriptionProvider<ConstraintGroupNode>))]
  public class ConstraintGroupNode : RXObject
  {
    unsafe internal OdConstraintGroupNode* GetImpObj() { return (OdConstraintGroupNode*)UnmanagedObject; }

    internal ConstraintGroupNode(IntPtr unmanagedObjPtr, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedObjPtr, autoDelete)
    {
    }
  }
}
