/*
 * Abstract base for drawing contexts over a native OdGiCommonDraw pointer. It declares, without
 * implementing, the queries a drawing pass uses: curve deviation, regeneration type and abort
 * state, drag state, isoline count, raw geometry and sub-entity traits.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  [Teigha.Runtime.Wrapper("OdGiCommonDraw")]
  public abstract class CommonDraw : RXObject
  {
    unsafe internal OdGiCommonDraw* GetImpObj() { return (OdGiCommonDraw*)UnmanagedObject; }

    internal CommonDraw(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedPointer, autoDelete) { }

    /// <summary>
    /// ViewportDraw and WorldDraw keep every member here abstract, so each concrete subclass must
    /// supply these.
    /// </summary>
    public abstract double Deviation(DeviationType deviationType, Point3d pointOnCurve);
    public abstract Context Context { get; }
    public abstract bool IsDragging { [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]get; }
    public abstract int NumberOfIsolines { get; }
    public abstract Geometry RawGeometry { get; }
    public abstract bool RegenAbort { [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]get; }
    public abstract RegenType RegenType { get; }
    public abstract SubEntityTraits SubEntityTraits { get; }
  }
}
