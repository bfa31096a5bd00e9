/*
 * Handles face styles the way the display-style wrapper handles display styles. CopyFaceStyle
 * takes the target and then the source, so Clone copies this style into a newly built one while
 * Set copies the given style into this one. Create wraps an existing native pointer.
 */
using System;
using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  [Wrapper( "OdGiFaceStyle" )]
  public sealed partial class FaceStyle : Teigha.Runtime.RXObject, ICloneable
  {
    protected internal FaceStyle( System.IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    { }

    public unsafe FaceStyle Clone()
    {
      FaceStyle style = new FaceStyle();
      NativeMethods.CopyFaceStyle( style.GetImpObj(), GetImpObj() );
      return style;
    }

    internal static FaceStyle Create( System.IntPtr unmanagedPointer, bool bAutoDelete )
    {
      return new FaceStyle( unmanagedPointer, bAutoDelete );
    }

    internal unsafe OdGiFaceStyle* GetImpObj()
    {
      return (OdGiFaceStyle*)this.UnmanagedObject.ToPointer();
    }

    object ICloneable.Clone()
    {
      return Clone();
    }

    /// <summary>
    /// A null value throws when its native pointer is read.
    /// </summary>
    public unsafe void Set( FaceStyle value )
    {
      NativeMethods.CopyFaceStyle( GetImpObj(), value.GetImpObj() );
    }
  }
}
