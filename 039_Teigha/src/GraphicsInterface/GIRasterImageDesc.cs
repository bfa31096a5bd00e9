/*
 * Raster image descriptor wrapper derived from GIRasterImage. GetImpObj hides the base one and
 * reads the same handle as an OdGiRasterImageDesc pointer.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  public class GIRasterImageDesc : GIRasterImage
  {
    unsafe internal OdGiRasterImageDesc* GetImpObj()
    { return (OdGiRasterImageDesc*)UnmanagedObject.ToPointer(); }

    protected internal GIRasterImageDesc(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    {
    }
  }
}
