namespace Pelvira.Services
{
   using System;
   using System.Collections.Generic;
   using System.ComponentModel;
   using System.Runtime.InteropServices;

   using Pelvira.Geometry;

   using Point3d = Pelvira.Geometry.Point3d;
   using Polyline3d = Pelvira.Geometry.Polyline3d;

   /// <summary>
   /// The class ContourBuilder allows searching for geometric contours from a collection of geometric objects.
   /// </summary>
   public partial class ContourBuilder : McObject
   {
      [NonSerialized]
      internal unsafe IMechWizard* m_pClass;

      /// <summary>
      /// Queries the wizard interface once and reuses the cached pointer.
      /// </summary>
      internal unsafe IMechWizard* GetImpObj()
      {
         if (this.m_pClass == null)
         {
            using (var wrapper = new NativeMechWizardRef((IUnknown*)this.GetIntPtr()))
            {
               this.m_pClass = wrapper.Pointer;
            }
         }

         return this.m_pClass;
      }

      /// <summary>
      /// Reset class state to state just after desirialization
      /// </summary>
      [EditorBrowsable(EditorBrowsableState.Never)]
      public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
      {
         // Forces a fresh interface query after a reset.
         this.m_pClass = (IMechWizard*)0;
         base.mcs_reset(bCallFromDispose);
      }

      /// <summary>
      /// Find external contour
      /// <example> 
      /// Find external contour based on specified collection of geometric objects.
      /// <code>
      /// Polyline3d Get_outer_contour(ICollection&lt;EntityGeometry&gt; interested_geom)
      /// {
      ///    return new ContourBuilder().GetOuterContour(interested_geom);
      /// }
      /// </code>
      /// </example>
      /// </summary>
      /// <param name="geometry">Collection of geometric objects</param>
      /// <returns>External contour</returns>
      public Polyline3d GetOuterContour(ICollection<EntityGeometry> geometry)
      {
         // Uses a default tolerance of 0.0001 drawing units when matching geometry.
         return this.GetOuterContour(geometry, 0.0001d);
      }

      /// <summary>
      /// Find list of external contours.
      /// <example>
      /// <code>
      /// List&lt;Polyline3d&gt; Buid_external_contours(ICollection&lt;EntityGeometry&gt; interested_geom)
      /// {
      ///    return new ContourBuilder().GetOuterContours(interested_geom);
      /// }
      /// </code>
      /// </example>
      /// </summary>
      /// <param name="geometry">Geometric objects</param>
      /// <returns>List of contours</returns>
      public List<Polyline3d> GetOuterContours(ICollection<EntityGeometry> geometry)
      {
         // Same default tolerance of 0.0001 as GetOuterContour.
         return this.GetOuterContours(geometry, 0.0001d);
      }

      /// <summary>
      /// Builds the inner contour around the point from the given geometry, with tolerance 1E-04.
      /// </summary>
      public Polyline3d GetInnerContour(Point3d pnt, ICollection<EntityGeometry> geometry)
      {
         return this.GetInnerContour(pnt, geometry, 1E-04d);
      }

      /// <summary>
      /// Строит внутренний контур по указанной точке.
      /// </summary>
      public Polyline3d GetInnerContourByPoint(Point3d pnt)
      {
         // Builds the contour from geometry found in the drawing around the point, with the same
         // 1E-04 tolerance.
         return this.GetInnerContourByPoint(pnt, 1E-04d);
      }
   }
}
