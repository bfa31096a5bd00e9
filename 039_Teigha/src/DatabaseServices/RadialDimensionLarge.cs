/*
 * Managed wrapper for a native large radial dimension, built on Dimension. Its type descriptor
 * comes from the generic TypeDescriptionProvider, and GetImpObj casts the pointer held by the base
 * to the native dimension type.
 */
namespace Teigha.DatabaseServices
{
  using System;
  using System.Runtime.InteropServices;
  using Teigha.Runtime;
  using Teigha.Geometry;
  using System.ComponentModel;
  // ComponentModel.TypeDescriptionProviderAttribute
#pragma warning disable 1591

  [TypeDescriptionProvider(typeof (Teigha.ComponentModel.TypeDescriptionProvider<RadialDimensionLarge>))]
  [WrapperAttribute("AcDbRadialDimensionLarge")]
  public class RadialDimensionLarge : Dimension
  {
    internal unsafe OdDbRadialDimensionLarge* GetImpObj()
    {
      return (OdDbRadialDimensionLarge*) UnmanagedObject.ToPointer();
    }

    protected internal RadialDimensionLarge(IntPtr unmanagedObjPtr, [MarshalAs(UnmanagedType.U1)]bool autoDelete) : base (unmanagedObjPtr, autoDelete)
    { }
  }
#pragma warning restore 1591
}
