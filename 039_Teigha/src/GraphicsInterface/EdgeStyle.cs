/*
 * Wraps a native edge style so that settings can be copied onto it: Set passes this style as the
 * target and the argument as the source to CopyEdgeStyle, and Create wraps an existing native
 * pointer.
 */
using System;
using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  [Wrapper( "OdGiEdgeStyle" )]
  public sealed partial class EdgeStyle : Teigha.Runtime.RXObject, ICloneable
  {
    protected internal EdgeStyle( System.IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    { }

    internal static EdgeStyle Create( System.IntPtr unmanagedPointer, bool bAutoDelete )
    {
      return new EdgeStyle( unmanagedPointer, bAutoDelete );
    }

    internal unsafe OdGiEdgeStyle* GetImpObj()
    {
      return (OdGiEdgeStyle*)this.UnmanagedObject.ToPointer();
    }

    object ICloneable.Clone()
    {
      return this.Clone();
    }

    public unsafe void Set( EdgeStyle style )
    {
      NativeMethods.CopyEdgeStyle( GetImpObj(), style.GetImpObj() );
    }
  }
}
