/*
 * Managed wrapper for a native swept surface built on Surface. Its type descriptor comes from the
 * generic TypeDescriptionProvider, and GetImpObj casts the pointer held by the base to the native
 * surface type.
 */
namespace Teigha.DatabaseServices
{
  using Teigha.Core;
  using Teigha.Runtime;
  using System;
  using System.Runtime.InteropServices;
  using System.ComponentModel;
  // ComponentModel.TypeDescriptionProviderAttribute
#pragma warning disable 1591

  [TypeDescriptionProvider(typeof (Teigha.ComponentModel.TypeDescriptionProvider<SweptSurface>))]
  [WrapperAttribute("AcDbSweptSurface")]
  public class SweptSurface : Surface
  {
    internal unsafe OdDbSweptSurface* GetImpObj()
    {
      return (OdDbSweptSurface*) UnmanagedObject.ToPointer();
    }

    protected internal SweptSurface( IntPtr unmanagedPointer, [MarshalAs( UnmanagedType.U1 )]bool autoDelete ) : base( unmanagedPointer, autoDelete )
    {
    }
  }
#pragma warning restore 1591
}
