/*
 * Copies native display-style settings between wrapper instances through CopyDisplayStyle, whose
 * first argument is the target and second the source. Clone makes a new style and copies this one
 * into it, Set copies the given style into this one, and the ICloneable form forwards to the typed
 * Clone.
 */
using System;
using Teigha.Core;
using Teigha.Runtime;

namespace Teigha.GraphicsInterface
{
  [Wrapper( "OdGiDisplayStyle" )]
  public sealed partial class DisplayStyle : Teigha.Runtime.RXObject, ICloneable
  {
    protected internal DisplayStyle( System.IntPtr unmanagedPointer, bool autoDelete )
      : base(unmanagedPointer, autoDelete)
    { }

    public unsafe DisplayStyle Clone()
    {
      DisplayStyle style = new DisplayStyle();
      NativeMethods.CopyDisplayStyle( style.GetImpObj(), GetImpObj() );
      return style;
    }

    object ICloneable.Clone()
    {
      return this.Clone();
    }

    internal DisplayStyle Create( System.IntPtr unmanagedPointer, bool bAutoDelete )
    {
      return new DisplayStyle( unmanagedPointer, bAutoDelete );
    }

    internal unsafe OdGiDisplayStyle* GetImpObj()
    {
      return (OdGiDisplayStyle*)this.UnmanagedObject.ToPointer();
    }

    public unsafe void Set( DisplayStyle style )
    {
      NativeMethods.CopyDisplayStyle( GetImpObj(), style.GetImpObj() );
    }
  }
}
