/*
 * Wraps a native graphics view as an RXObject.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.GraphicsSystem
{
  [Wrapper("OdGsView")]
  public partial class View : RXObject
  {
    unsafe internal OdGsView* GetImpObj()
    { return (OdGsView*)UnmanagedObject.ToPointer(); }

    protected internal View(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    {
    }

    /// <summary>
    /// Calls the six-argument SetView with Projection.Parallel, so callers that leave out the
    /// projection get a parallel one.
    /// </summary>
    public virtual void SetView(Point3d position, Point3d target, Vector3d upVector, double fieldWidth, double fieldHeight)
    {
      this.SetView(position, target, upVector, fieldWidth, fieldHeight, Projection.Parallel);
    }
  }
}
