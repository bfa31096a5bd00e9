/*
 * Abstract drawing context for world geometry that adds only a WorldGeometry accessor to
 * CommonDraw. Its protected constructor lets subclasses such as ImpWorldDraw pass in the native
 * pointer.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  [Teigha.Runtime.Wrapper("OdGiWorldDraw")]
  public abstract class WorldDraw : CommonDraw
  {
    unsafe internal OdGiWorldDraw* GetImpObj() { return (OdGiWorldDraw*)UnmanagedObject; }

    protected WorldDraw(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedPointer, autoDelete) { }

    public abstract WorldGeometry Geometry { get; }
  }
}
