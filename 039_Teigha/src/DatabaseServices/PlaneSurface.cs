/*
 * Managed wrapper for a native plane surface; the constructor forwards the pointer and auto-delete
 * flag to Surface, and GetImpObj casts the stored pointer to the native type.
 */
namespace Teigha.DatabaseServices
{
  using Teigha.Core;
  using Teigha.Runtime;
  using System;
  using System.Runtime.InteropServices;
#pragma warning disable 1591

  [WrapperAttribute("AcDbPlaneSurface")]
  public class PlaneSurface : Surface
  {
    internal unsafe OdDbPlaneSurface* GetImpObj()
    {
      return (OdDbPlaneSurface*) UnmanagedObject.ToPointer();
    }

    internal PlaneSurface( IntPtr unmanagedPointer, [MarshalAs( UnmanagedType.U1 )]bool autoDelete ) : base( unmanagedPointer, autoDelete )
    {
    }
  }
#pragma warning restore 1591
}
