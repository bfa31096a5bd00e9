/*
 * Helpers shared by the section tests. They turn integer handles in the active document into
 * points, work planes and polyline frames, create Section objects and DrawingViews, and compare a
 * view's generated geometry with template geometry. A test builds a Section from two points or a
 * work plane and hangs a main DrawingView and child views on it. It then collects template
 * polylines from a frame with GetGeometry4ViewFromHandle and generated geometry with
 * GetGeometryFromDrawingView, and calls isGeomViewsTheSame. Each created object is added to the
 * current document and then finalised with Update, and ChangeSection re-aims an existing Section
 * the same way CreateSection first aimed it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Pelvira;
using Pelvira.Runtime;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D;

namespace Action3D
{
    //For 3dSection
    [ContainsCommands]

    internal partial class Section3D
    {
        public static double dTol = 0.00001;
        /// <summary>
        /// Shared tolerance for geometry matching in isGeomViewsTheSame and for the point check in
        /// ChangeSection, built from dTol and 1e-8.
        /// </summary>
        public static Tolerance Tol = new Tolerance(dTol, 1e-8);

        /// <summary>
        /// Pairs each template item with a created item, greedily and in order, and consumes both
        /// lists, so callers must not reuse them afterwards. Before each test the created candidate
        /// is moved in place so its bounding-box minimum sits on the template's, which makes the
        /// check independent of where the view was placed. Example: templates [A,B] and created
        /// [B',A']: A tries B' (moved, unequal), then A' matches and both are removed, then B
        /// matches B'. A template left unmatched returns false at once.
        /// </summary>
        public bool isGeomViewsTheSame(List<EntityGeometry> vTemplateGeom, List<EntityGeometry> vCreatedGeom)
        {
            //Проверка вырожденных случаев, когда одно представление не имеет видимой геометрии
            if ((vTemplateGeom.Count == 0) != (vCreatedGeom.Count == 0))
          {
              return false;
          }
          // After a removal, i is decremented so the same index is tried again on the shifted
          // list; when every template matches, the loop ends with vTemplateGeom empty.
          for (int i = 0; i < vTemplateGeom.Count; ++i)
          {
              bool res = false;

              for (int j = 0; j < vCreatedGeom.Count; ++j)
              {
                  EntityGeometry updtEntGeom = GetUpdtEntGeom(vTemplateGeom[i], vCreatedGeom[j]);

                  if (vTemplateGeom[i].IsEqualTo(updtEntGeom, Tol, true))
                  {
                      res = true;
                      vTemplateGeom.RemoveAt(i);
                      --i;
                      vCreatedGeom.RemoveAt(j);
                      --j;
                      break;
                  }
              }
              if (!res)
              {
                  return false;
              }
          }

         // The template list is empty here, so this returns true only if every created item was
         // consumed as well; any extra created geometry fails the check.
         if (vTemplateGeom.Count!=vCreatedGeom.Count)
            {
                return false;
            }

            return true;
        }

        //Helpers for 3dSection
        public static List<Point3d> GetPoints3DFromHandle(int[] hPts)
        {
            // Each int handle is widened to long and resolved in the active document, and its
            // point is read from the object's DbGeometry; the order of points follows hPts, and an
            // empty array gives an empty list.
            List<Point3d> lPoint3d = new List<Point3d>();

            for (int i = 0; i < hPts.Length; ++i)
            {
                long handle = hPts[i];

                McObjectId id = McObjectId.FromHandle(handle, McDocumentsManager.GetActiveDoc().ID);
                DbGeometry objGeom = id.GetObjectOfType<DbGeometry>();

                lPoint3d.Add(objGeom.Geometry.Point);
            }
            return lPoint3d;
        }
        public static Point3d GetPoint3DFromHandle(int hPt)
        {
            long handle = hPt;

            McObjectId id = McObjectId.FromHandle(handle, McDocumentsManager.GetActiveDoc().ID);
            DbGeometry objGeom = id.GetObjectOfType<DbGeometry>();

            return objGeom.Geometry.Point;
        }
        public static List<EntityGeometry> GetGeometry4ViewFromHandle(int hTmpGeomFrame)
        {
            List<EntityGeometry> tempGeomView = new List<EntityGeometry>();
            ObjectFilter filterOF = new ObjectFilter();


            // The frame polyline's bounding box, passed through Swell(-0.1), becomes the search
            // bound; every DbGeometry inside whose geometry is a Polyline3d becomes template
            // geometry, and other objects are skipped by the null and type checks.
            DbPolyline dbP = McObjectId.FromHandle(hTmpGeomFrame).GetObjectOfType<DbPolyline>();
            filterOF.SetBound(dbP.DbEntity.BoundingBox.Swell(-0.1));
            filterOF.SetCurrentDocument();

            var allEntities = filterOF.GetObjects();
            foreach (var idd in allEntities)
            {
                DbGeometry el = idd.GetObjectOfType<DbGeometry>();
                if (el != null)
                {
                    if ((el.Geometry.GeometryType == EntityGeometry.GeometryTypes.Polyline3d))
                    {
                        tempGeomView.Add(el.Geometry);
                    }
                }
            }

            return tempGeomView;
        }
        public static WorkPlane GetWorkPlaneFromHandle(int hWPlane)
        {
            long handle = hWPlane;

            McObjectId id = McObjectId.FromHandle(handle);
            return id.GetObjectOfType<WorkPlane>();
        }
        public static List<EntityGeometry> GetGeometryFromDrawingView(DrawingView drawingView)
        {
            //Получаем GeometryCache Представления
            List<EntityGeometry> currGeom = new List<EntityGeometry>();

           // Dot3d items are left out, the same filter GetGeometryFromDrView applies, so point
           // markers never take part in comparisons.
           foreach (var el in drawingView.GeometryCache)
           {
               if (el.GeometryType!=EntityGeometry.GeometryTypes.Dot3d)
                  currGeom.Add(el);               
           }

            return currGeom;
        }
        //Создание и изменение Section
        public static Section CreateSection(McObjectId wPlaneID)
        {
            Section pSection = new Section();
            // The section is added to the document before its plane is attached and Update is
            // called.
            pSection.DbEntity.AddToCurrentDocument();
            pSection.AssociatedPlanarObjectID = wPlaneID;
            pSection.DbEntity.Update();

            return pSection;
        }
        public static Section CreateSection(List<Point3d> pts)
        {
            Section pSection = new Section();
            pSection.DbEntity.AddToCurrentDocument();

            pSection.SetVertices(pts);

            // Directions come from the first two vertices, so pts needs at least two points whose
            // difference is not parallel to Z, or the cross product is zero. Example:
            // pts[0]=(0,0,0) and pts[1]=(10,0,0) give viewing (1,0,0), proector Z×X=(0,1,0) and
            // vertical X×Y=(0,0,1), so the section looks along +Y with +Z up.
            Vector3d vecViewing = (pts[1] - pts[0]).GetNormal();
            Vector3d vecProector = ((Vector3d.ZAxis).CrossProduct(vecViewing)).GetNormal();
            pSection.VerticalDirection = (vecViewing).CrossProduct(vecProector);
            pSection.ViewingDirection = vecProector;
            pSection.DbEntity.Update();

            return pSection;
        }
        //Создание и изменение Представлений
        public static DrawingView CreateMainDrawingView(Point3d pt, McObjectId sectionID)
        {
            DrawingView drMainView = new DrawingView();
            drMainView.DbEntity.AddToCurrentDocument();
            drMainView.SectionID = sectionID;
            drMainView.SetIsSection(true);
            drMainView.DirectionType = DrawingView.ViewDirectionType.kViewFront;
            // The view plane passes through pt, with axes along world X and Y.
            drMainView.ViewPlane = new Plane3d(pt, Vector3d.XAxis, Vector3d.YAxis);
            drMainView.Name = "Front";

            drMainView.DbEntity.Update();

            return drMainView;
        }
        public static DrawingView CreateDrawingView(Point3d pt, DrawingView mainView, DrawingView.ViewDirectionType viewType, string viewName)
        {
            // The child view is derived from mainView and is added to the document only after
            // CreateChildView returns, unlike the main view.
            DrawingView drLocVieww = mainView.CreateChildView(viewType, new Plane3d(pt, Vector3d.XAxis, Vector3d.YAxis));

            drLocVieww.Name = viewName;
            drLocVieww.DbEntity.AddToCurrentDocument();

            drLocVieww.DbEntity.Update();
            return drLocVieww;
        }
        public static Point3d GetLeftmostBottomPoint(List<EntityGeometry> lEntGeom)
        {
            // Takes the per-axis minimum over every bounding-box minimum, so the result need not
            // be any single item's corner: minima (1,5,0) and (3,2,-1) give (1,2,-1). The list
            // must be non-empty, since item 0 is read unconditionally.
            Point3d ptEntGeom = lEntGeom[0].BndBlock.MinPoint;
            for (int i = 1; i < lEntGeom.Count; ++i)
                {
                var ptEntGeomt = lEntGeom[i].BndBlock.MinPoint;

                    if (ptEntGeomt.X <= ptEntGeom.X)
                    {
                        ptEntGeom.X = ptEntGeomt.X;
                    }
                    if (ptEntGeomt.Y <= ptEntGeom.Y)
                    {
                        ptEntGeom.Y = ptEntGeomt.Y;
                    }
                    if (ptEntGeomt.Z <= ptEntGeom.Z)
                    {
                        ptEntGeom.Z = ptEntGeomt.Z;
                    }                    
            }

            return ptEntGeom;
        }
        public static Matrix3d GetMatrix3dForMoveView(List<EntityGeometry> lTemplateEntG, Point3d ptCreatedEntG)
        {
            // Displacement from ptCreatedEntG to the template's lower corner: a template corner at
            // (10,20,0) and a view corner at (2,3,0) give a move of (8,17,0).
            return Matrix3d.Displacement(GetLeftmostBottomPoint(lTemplateEntG) - ptCreatedEntG);
        }
        public static EntityGeometry GetUpdtEntGeom(EntityGeometry tmpEntG, EntityGeometry ctdEntG)
        {
            // Moves ctdEntG itself so its minimum corner lands on tmpEntG's; the object returned
            // is the argument that was passed in.
            Matrix3d m3 = Matrix3d.Displacement(tmpEntG.BndBlock.MinPoint - ctdEntG.BndBlock.MinPoint);
            ctdEntG.TransformBy(m3);
            return ctdEntG;
        }
        public static bool ChangeSection(ref Section section, Point3d pt4ChangeSection)
        {
            // Only the second vertex is replaced; the directions are recomputed exactly as in
            // CreateSection(List<Point3d>), and the section is updated before the result is known.
            List<Point3d> pts = section.GetVertices();
            Point3d oldPt = pts[1];
            pts[1] = pt4ChangeSection;
            section.SetVertices(pts);
            Vector3d vecViewing = (pts[1] - pts[0]).GetNormal();
            Vector3d vecProector = ((Vector3d.ZAxis).CrossProduct(vecViewing)).GetNormal();
            section.VerticalDirection = (vecViewing).CrossProduct(vecProector);
            section.ViewingDirection = vecProector;
            section.DbEntity.Update();

            // Returns false when the new point equals the old one within Tol, even though the
            // vertices and directions were still rewritten; true means the section actually moved.
            if (oldPt.IsEqualTo(pt4ChangeSection, Tol))
            {
                return false;
            }

            return true;
        }
    }
}
