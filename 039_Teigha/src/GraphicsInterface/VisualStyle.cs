/*
 * Wraps a native visual style and lets callers reset it to a preset kind; Create wraps an existing
 * native pointer.
 */
using System;

using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  /// <summary>
  /// Wrapper for OdGiVisualStyle
  /// </summary>
  [Wrapper( "OdGiVisualStyle" )]
  public class VisualStyle : Teigha.Runtime.RXObject
  {
    protected internal VisualStyle( System.IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    { }

    public unsafe void ConfigureForType( VisualStyleType type )
    {
      // The managed enum is cast straight to the native type, so both enums must keep the same
      // numeric value for each member.
      NativeMethods.SetVisualStyleType( GetImpObj(), (OdGiVisualStyle.Type)type );
    }

    internal static VisualStyle Create( System.IntPtr unmanagedPointer, bool bAutoDelete )
    {
      return new VisualStyle( unmanagedPointer, bAutoDelete );
    }

    internal unsafe OdGiVisualStyle* GetImpObj()
    {
      return (OdGiVisualStyle*)this.UnmanagedObject.ToPointer();
    }
  }
}
