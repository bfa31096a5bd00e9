/*
 * Abstract drawing context for a single viewport. It extends CommonDraw with the viewport,
 * viewport geometry, sequence number and viewport object id, plus an overridable IsValidId that
 * defers to native code. ImpViewportDraw is the sealed internal concrete subclass.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Geometry;
using Teigha.DatabaseServices;

namespace Teigha.GraphicsInterface
{
  [Teigha.Runtime.Wrapper("OdGiViewportDraw")]
  public abstract class ViewportDraw : CommonDraw
  {
    unsafe internal OdGiViewportDraw* GetImpObj() { return (OdGiViewportDraw*)UnmanagedObject; }

    internal ViewportDraw(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedPointer, autoDelete) { }

    /// <summary>
    /// Asks the native viewport draw object whether the id is valid.
    /// </summary>
    [return:System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public virtual unsafe bool IsValidId(IntPtr id)
    {
      // Passes the typed pointer from GetImpObj and the id unchanged to NativeMethods.IsValidId
      // and returns its answer.
      return NativeMethods.IsValidId(GetImpObj(), id);
    }

    public abstract Viewport Viewport { get; }
    public abstract ViewportGeometry Geometry { get; }
    public abstract int SequenceNumber { get; }
    public abstract ObjectId ViewportObjectId { get; }
  }
   
  internal sealed partial class ImpViewportDraw : ViewportDraw
  {
    public ImpViewportDraw(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete) : base(unmanagedPointer, autoDelete) { }
   }
}
