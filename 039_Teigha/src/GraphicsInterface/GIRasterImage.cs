/*
 * Wraps a native raster image and offers a chain of Convert overloads. Each overload fills in one
 * more default and calls the overload with one more parameter, so every one of them ends in the
 * same full conversion call.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

using Teigha.Core;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  [Teigha.Runtime.Wrapper("OdGiRasterImage")]
  public partial class GIRasterImage : RXObject
  {
    unsafe internal OdGiRasterImage* GetImpObj()
    { return (OdGiRasterImage*)UnmanagedObject.ToPointer(); }

    protected internal GIRasterImage(IntPtr unmanagedPointer, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    {
    }

    /// <summary>
    /// Convert(true) traces to Convert(true, 50, 50, 0, transparent black, false, false, false):
    /// brightness 50 is added first, then contrast 50, fade 0, the background colour, no flips and
    /// a final false.
    /// </summary>
    public GIRasterImage Convert([System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool convertPaletteToRGB)
    {
      return this.Convert(convertPaletteToRGB, 50);
    }

    public GIRasterImage Convert([System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool convertPaletteToRGB, Double brightness)
    {
      return this.Convert(convertPaletteToRGB, brightness, 50);
    }

    public GIRasterImage Convert([System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool convertPaletteToRGB, Double brightness, Double contrast)
    {
      return this.Convert(convertPaletteToRGB, brightness, contrast, 0);
    }

    public GIRasterImage Convert([System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool convertPaletteToRGB, Double brightness, Double contrast, Double fade)
    {
      // Alpha, red, green and blue are all zero, so the default background is fully transparent
      // black.
      Color value = Color.FromArgb(0, 0, 0, 0);

      return this.Convert(convertPaletteToRGB, brightness, contrast, fade, value);
    }

    public GIRasterImage Convert([System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool convertPaletteToRGB, Double brightness, Double contrast, Double fade, Color backgroundColor)
    {
      return this.Convert(convertPaletteToRGB, brightness, contrast, fade, backgroundColor, false, false);
    }
    
    /// <summary>
    /// Adds the last argument as false. Changing any default in this chain changes what every
    /// shorter overload produces.
    /// </summary>
    public GIRasterImage Convert([System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool convertPaletteToRGB, Double brightness, Double contrast, Double fade, Color backgroundColor, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool flipX, [System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)] bool flipY)
    {
      return this.Convert(convertPaletteToRGB, brightness, contrast, fade, backgroundColor, flipX, flipY, false);
    }
  }
}
