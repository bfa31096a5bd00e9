/*
 * Describes how a pixel's colour channels are packed: each channel has a bit offset and a width,
 * plus a total bits-per-pixel. Each is* method tests for one known layout, and the matching set*
 * method writes that layout, so a value set with setRGB then passes isRGB. Equality compares all
 * nine fields.
 */
using System;
using System.Runtime.InteropServices;

using Teigha.Core;

namespace Teigha.GraphicsInterface
{
  [Teigha.Runtime.Wrapper("tagPixelFormatInfo")]
  public struct PixelFormatInfo
  {
    internal Int16 redOffset;
    internal Int16 numRedBits;
    internal Int16 greenOffset;
    internal Int16 numGreenBits;
    internal Int16 blueOffset;
    internal Int16 numBlueBits;
    internal Int16 alphaOffset;
    internal Int16 numAlphaBits;

    internal Int16 bitsPerPixel;

    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public static bool operator == (PixelFormatInfo inf, PixelFormatInfo inf2)
    {
      // Compares every offset, every bit count and bitsPerPixel. Two layouts that differ only in
      // their alpha fields are therefore unequal, even when both are 24 bits per pixel.
      return inf.redOffset == inf2.redOffset && inf.greenOffset == inf2.greenOffset
              && inf.blueOffset == inf2.blueOffset && inf.alphaOffset == inf2.alphaOffset
              && inf.bitsPerPixel == inf2.bitsPerPixel && inf.numRedBits == inf2.numRedBits
              && inf.numGreenBits == inf2.numGreenBits && inf.numBlueBits == inf2.numBlueBits
              && inf.numAlphaBits == inf2.numAlphaBits;
    }
    public static bool operator != (PixelFormatInfo inf, PixelFormatInfo inf2)
    {
      return !(inf == inf2);
    }
    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public bool isRGB()
    {
      // The alpha fields are not tested, so a 24-bit layout that still holds alpha values left by
      // setRGBA counts as RGB.
      return bitsPerPixel == 24 && redOffset == 0 && greenOffset == 8
       && blueOffset == 16 && numRedBits == 8 && numGreenBits == 8 && numBlueBits == 8;
    }
    /// <summary>
    /// Leaves alphaOffset and numAlphaBits as they were. After setRGBA then setRGB, isRGB is true,
    /// but == against a freshly setRGB'd default value is false.
    /// </summary>
    public void setRGB() 
    {
      bitsPerPixel = 24;
      redOffset = 0; greenOffset = 8; blueOffset = 16;
      numRedBits = 8; numGreenBits = 8; numBlueBits = 8;
    }
    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public bool isBGR()
    {
      // Same as isRGB with red and blue swapped: blue at offset 0 and red at 16.
      return bitsPerPixel == 24 && redOffset == 16 && greenOffset == 8
       && blueOffset == 0 && numRedBits == 8 && numGreenBits == 8 && numBlueBits == 8;
    }
    public void setBGR() 
    {
      bitsPerPixel = 24;
      redOffset = 16; greenOffset = 8; blueOffset = 0;
      numRedBits = 8; numGreenBits = 8; numBlueBits = 8;
    }
    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public bool is16bitBGR()
    {
      // Three 5-bit channels at offsets 0, 5 and 10 fill 15 of the 16 bits. The check does not
      // look at alpha.
      return bitsPerPixel == 16 && redOffset == 10 && greenOffset == 5
       && blueOffset == 0 && numRedBits == 5 && numGreenBits == 5 && numBlueBits == 5;
    }
    public void set16bitBGR() 
    {
      bitsPerPixel = 16;
      redOffset = 10; greenOffset = 5; blueOffset = 0;
      numRedBits = 5; numGreenBits = 5; numBlueBits = 5;
    }
    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public bool isRGBA()
    {
      // Unlike the 24-bit checks, this one also requires alpha at offset 24 with 8 bits, so
      // channels at 0, 8, 16 and 24 fill all 32 bits.
      return bitsPerPixel == 32 && alphaOffset == 24 && numAlphaBits == 8 && redOffset == 0 && greenOffset == 8
       && blueOffset == 16 && numRedBits == 8 && numGreenBits == 8 && numBlueBits == 8;
    }
    public void setRGBA() 
    {
      bitsPerPixel = 32;
      alphaOffset = 24; numAlphaBits = 8;
      redOffset = 0; greenOffset = 8; blueOffset = 16;
      numRedBits = 8; numGreenBits = 8; numBlueBits = 8;
    }
    [return: System.Runtime.InteropServices.MarshalAs(UnmanagedType.U1)]
    public bool isBGRA()
    {
      return bitsPerPixel == 32 && alphaOffset == 24 && numAlphaBits == 8 && redOffset == 16 && greenOffset == 8
       && blueOffset == 0 && numRedBits == 8 && numGreenBits == 8 && numBlueBits == 8;
    }
    public void setBGRA()
    {
      bitsPerPixel = 32;
      alphaOffset = 24; numAlphaBits = 8;
      redOffset = 16; greenOffset = 8; blueOffset = 0;
      numRedBits = 8; numGreenBits = 8; numBlueBits = 8;
    }
    /// <summary>
    /// The setters store any value, so a layout built field by field may match none of the is*
    /// checks.
    /// </summary>
    public Int16 RedOffset { get { return redOffset; } set { redOffset = value; } }
    public Int16 NumRedBits { get { return numRedBits; } set { numRedBits = value; } }
    public Int16 GreenOffset { get { return greenOffset; } set { greenOffset = value; } }
    public Int16 NumGreenBits { get { return numGreenBits; } set { numGreenBits = value; } }
    public Int16 BlueOffset { get { return blueOffset; } set { blueOffset = value; } }
    public Int16 NumBlueBits { get { return numBlueBits; } set { numBlueBits = value; } }
    public Int16 AlphaOffset { get { return alphaOffset; } set { alphaOffset = value;  } }
    public Int16 NumAlphaBits { get { return numAlphaBits; } set { numAlphaBits = value; } }
    public Int16 BitsPerPixel { get { return bitsPerPixel; } set { bitsPerPixel = value; } }
  }
}
