using System;
using System.ComponentModel;
using Teigha.Core;
using Teigha.Runtime;
using Teigha.Geometry;

namespace Teigha.DatabaseServices
{
  /// <summary>   
  /// .NET wrapper class for the ObjectARX class AcDbNurbSurface.
  /// 
  /// <para>Corresponding C++ classes: <see cref="OdDbNurbSurface"/></para>
  /// </summary>
  [TypeDescriptionProvider("Teigha.ComponentModel.TypeDescriptionProvider`1[[Teigha.DatabaseServices.NurbSurface, TD_Mgd]], TD_Mgd")]
  [Wrapper("AcDbNurbSurface")]
  public partial class NurbSurface : Surface
  {
    internal unsafe OdDbNurbSurface* GetImpObj()
    {
      // The cast assumes the unmanaged object is a database NURBS surface; it is valid only while
      // the wrapper is still alive.
      return (OdDbNurbSurface*)UnmanagedObject.ToPointer();
    }
    protected internal NurbSurface(IntPtr unmanagedPointer, bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    {
    }

    /// <summary>
    ///
    /// Rebuilds the NURBS surface with the specified degrees and number of control points.
    /// 
    ///The rebuilt surface, S'(u,v), will have the same shape as the original surface, S(u,v).
    /// The points from the original surface are used, as parameter pairs, to create
    /// the control points for the rebuilt surface.
    /// 
    ///Rebuild() can be used to increase the Geometric resolution of a surface by
    ///  increasing the number of control points or its continuity (degree) at
    ///  the cost of precision, or it can be used to reduce the Geometric resolution
    ///  of a surface by decreasing the number of control points or the continuity of
    ///  the surface. An increase in the resolution of a surface will be at the cost of
    ///  data space (a larger DWG) and a decrease in the resolution of a surface will
    ///  result in a smaller DWG but at the cost of information.
    /// 
    /// </summary>
    public void Rebuild(int iUDegree, int iVDegree, int iNumUCtrlPts, int iNumVCtrlPts)
    {
        // Forwards with false as the last argument, so this overload always uses the fixed default
        // for that flag.
        Rebuild(iUDegree, iVDegree, iNumUCtrlPts, iNumVCtrlPts, false);
    }
  }
}
