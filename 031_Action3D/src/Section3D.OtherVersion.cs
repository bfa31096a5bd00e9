/*
 * Builds 3D sections and drawing views in the active document, then checks each generated view's
 * 2D geometry against template geometry that is already in the drawing. Template objects and
 * reference points are reached by fixed handles. The test command creates a section, then a main
 * view and its child views. It reads both geometry sets, moves each view onto its template and
 * compares the two sets with isGeomViewsTheSame. Pass or fail goes to Common.SetTestResult, and
 * any exception inside a scenario counts as a failure.
 */
using Pelvira;
using System.Collections.Generic;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Mc3D;
using Pelvira.Runtime;

namespace Action3D
{
    [ContainsCommands]
    class Section3D
    {
        /// <summary>
        /// Linear tolerance, passed as the first argument when building Tol.
        /// </summary>
        public static double dTol = 0.00001;

        /// <summary>
        /// Shared tolerance for every point and geometry comparison in this class.
        /// </summary>
        public static Tolerance Tol = new Tolerance(Section3D.dTol, 1e-08);

        /// <summary>
        /// Matches each template geometry to a created geometry and removes both from their lists,
        /// so the two caller lists are changed. Returns true only when every template finds a
        /// partner and nothing is left in the created list. Example: 2 templates and 3 created
        /// items with both templates matched leaves one created item, so the result is false.
        /// </summary>
        public bool isGeomViewsTheSame(List<EntityGeometry> vTemplateGeom, List<EntityGeometry> vCreatedGeom)
        {
            // Fails at once when exactly one list is empty. Two empty lists pass.
            if ((vTemplateGeom.Count == 0) != (vCreatedGeom.Count == 0))
                return false;

            for (int i = 0; i < vTemplateGeom.Count; i++)
            {
                bool bGeomEquals = false;
                for (int j = 0; j < vCreatedGeom.Count; j++)
                {
                    // Moves the candidate so its bounding-box minimum coincides with the
                    // template's minimum, so position does not affect the comparison. The move
                    // stays on the created entry even if it does not match.
                    EntityGeometry updtGeom = GetUpdtEntGeom(vTemplateGeom[i], vCreatedGeom[j]);
                    if (vTemplateGeom[i].IsEqualTo(updtGeom, Tol, true))
                    {
                        bGeomEquals = true;
                        // Decrementing i after the removal makes the next template, which has
                        // moved to the same index, the next one checked.
                        vTemplateGeom.RemoveAt(i);
                        i--;
                        vCreatedGeom.RemoveAt(j);
                        j--;
                        break;
                    }
                }
                if (!bGeomEquals) //геометрия конечных видов не одинакова
                    return false;
            }
            // All templates have been removed by now, so this rejects leftover created geometry.
            if (vTemplateGeom.Count != vCreatedGeom.Count)
                return false;

            return true;
        }

        /// <summary>
        /// Resolves each handle in the active document to its point geometry, keeping the input
        /// order.
        /// </summary>
        public static List<Point3d> GetPoints3DFromHandle(int[] hPts)
        {
            List<Point3d> points = new List<Point3d>();

            for (int i = 0; i < hPts.Length; i++)
            {
                var dbPtID = McObjectId.FromHandle(hPts[i], McDocumentsManager.GetActiveDoc().ID);
                var dbPt = dbPtID.GetObjectOfType<DbGeometry>();
                points.Add(dbPt.Geometry.Point);
            }
            return points;
        }

        public static Point3d GetPoint3DFromHandle(int hPt)
        {
            var mcEnt = McObjectId.FromHandle(hPt, McDocumentsManager.GetActiveDoc().ID);
            var dbPt = mcEnt.GetObjectOfType<DbGeometry>();
            return dbPt.Geometry.Point;
        }

        /// <summary>
        /// Collects every 2D polyline geometry found inside the bounding box of the frame polyline
        /// with the given handle. The box is shrunk by 0.1 first.
        /// </summary>
        public static List<EntityGeometry> GetGeometry4ViewFromHandle(int hTmpGeomFrame)
        {
            List<EntityGeometry> createdGeom = new List<EntityGeometry>();
            ObjectFilter filter = new ObjectFilter();
            DbPolyline geometryFrame = McObjectId.FromHandle(hTmpGeomFrame).GetObjectOfType<DbPolyline>();
            filter.SetBound(geometryFrame.DbEntity.BoundingBox.Swell(-0.1));
            filter.SetCurrentDocument();
            foreach (McObjectId mcId in filter.GetObjects())
            {
                DbGeometry dbGeom = mcId.GetObjectOfType<DbGeometry>();
                if (dbGeom != null && dbGeom.Geometry.GeometryType == EntityGeometryType.mcgmPolyline2D)
                {
                    createdGeom.Add(dbGeom.Geometry);
                }
            }
            return createdGeom;
        }

        public static WorkPlane GetWorkPlaneFromHandle(int hWPlane)
        {
            var ID = McObjectId.FromHandle(hWPlane);
            var wPlane = ID.GetObjectOfType<WorkPlane>();
            return wPlane;
        }

        /// <summary>
        /// Returns the view's cached geometry without polygon meshes, so it can be compared against
        /// 2D templates.
        /// </summary>
        public static List<EntityGeometry> GetGeometryFromDrawingView(DrawingView drawingView)
        {
            List<EntityGeometry> entityGeoms = new List<EntityGeometry>();
            foreach (EntityGeometry entityGeometry in ((McEntity)drawingView).GeometryCache)
            {
                if (entityGeometry.GeometryType != EntityGeometryType.mcgmPolygonMesh)
                {
                    entityGeoms.Add(entityGeometry);
                }
            }
            return entityGeoms;
        }

        /// <summary>
        /// The section is added to the document before it is bound to the work plane, and Update
        /// applies the change.
        /// </summary>
        public static Section CreateSection(McObjectId wPlaneID)
        {
            Section section = new Section();
            section.DbEntity.AddToCurrentDocument();
            section.AssociatedPlanarObjectID = wPlaneID;
            section.DbEntity.Update();

            return section;
        }
        /// <summary>
        /// Needs at least two points. The first two set the cutting direction. Example: (0,0,0) and
        /// (10,0,0) give vX=(1,0,0), vY=Z×vX=(0,1,0) and vertical vX×vY=(0,0,1), so the section
        /// looks along +Y.
        /// </summary>
        public static Section CreateSection(List<Point3d> pts)
        {
            Section section = new Section();
            section.DbEntity.AddToCurrentDocument();
            section.SetVertices(pts);
            Pelvira.Geometry.Vector3d vX = (pts[1] - pts[0]).GetNormal();
            Pelvira.Geometry.Vector3d vY = Pelvira.Geometry.Vector3d.ZAxis.CrossProduct(vX).GetNormal();

            section.VerticalDirection = vX.CrossProduct(vY);
            section.ViewingDirection = vY;
            section.DbEntity.Update();

            return section;

        }

        /// <summary>
        /// Places the main view's plane at pt with world X/Y axes and marks it as a section view of
        /// sectionID. Child views are derived from this view.
        /// </summary>
        public static DrawingView CreateMainDrawingView(Point3d pt, McObjectId sectionID)
        {
            DrawingView mainView = new DrawingView();
            mainView.DbEntity.AddToCurrentDocument();

            mainView.SectionID = sectionID;
            mainView.SetIsSection(true);
            mainView.DirectionType = DrawingView.ViewDirectionType.Front;
            mainView.ViewPlane = new Pelvira.Geometry.Plane3d(pt, Pelvira.Geometry.Vector3d.XAxis, Pelvira.Geometry.Vector3d.YAxis);
            mainView.Name = "Front";
            mainView.DbEntity.Update();

            return mainView;
        }

        /// <summary>
        /// The child view shares pt and world X/Y axes with the main view. Unlike the main view, it
        /// is added to the document after it is created.
        /// </summary>
        public static DrawingView CreateDrawingView(Point3d pt, DrawingView mainView, DrawingView.ViewDirectionType viewType, string viewName)
        {
            DrawingView view = mainView.CreateChildView(viewType, new Plane3d(pt, Pelvira.Geometry.Vector3d.XAxis, Pelvira.Geometry.Vector3d.YAxis));
            view.Name = viewName;
            view.DbEntity.AddToCurrentDocument();
            view.DbEntity.Update();
            return view;
        }

        /// <summary>
        /// Takes the componentwise minimum of all bounding-box minimum points, which need not be
        /// one entity's corner. Example: minimums (1,5,0) and (3,2,0) give (1,2,0). An empty list
        /// throws on index 0.
        /// </summary>
        public static Point3d GetLeftmostBottomPoint(List<EntityGeometry> lEntGeom)
        {
            Pelvira.Geometry.Point3d leftmostBottomPoint = lEntGeom[0].BndBlock.MinPoint;
            for(int i = 1; i < lEntGeom.Count; i++)
            {
                Pelvira.Geometry.Point3d point = lEntGeom[i].BndBlock.MinPoint;
                if (point.X <= leftmostBottomPoint.X) { leftmostBottomPoint.X = point.X; }
                if (point.Y <= leftmostBottomPoint.Y) { leftmostBottomPoint.Y = point.Y; }
                if (point.Z <= leftmostBottomPoint.Z) { leftmostBottomPoint.Z = point.Z; }
            }
            return leftmostBottomPoint;
        }

        /// <summary>
        /// Displacement from the created view's point to the templates' lower-left corner. Example:
        /// templates at (100,50,0) and view minimum (10,10,0) give a move of (90,40,0).
        /// </summary>
        public static Matrix3d GetMatrix3dForMoveView(List<EntityGeometry> lTemplateEntG, Point3d ptCreatedEntG)
        {
            var t = GetLeftmostBottomPoint(lTemplateEntG) - ptCreatedEntG;
            Matrix3d matMove = Matrix3d.Displacement(t);

            return matMove;
        }

        /// <summary>
        /// Translates the created geometry itself so its bounding-box minimum meets the template's,
        /// and returns that same object.
        /// </summary>
        public static EntityGeometry GetUpdtEntGeom(EntityGeometry tmpEntG, EntityGeometry ctdEntG)
        {
            Matrix3d mat = Matrix3d.Displacement(tmpEntG.BndBlock.MinPoint - ctdEntG.BndBlock.MinPoint);
            ctdEntG.TransformBy(mat);
            return ctdEntG;
        }

        /// <summary>
        /// Replaces the second vertex and recomputes the view directions the same way as
        /// CreateSection. The section is updated even when the point has not changed. The return
        /// value only reports whether the new point differs from the old one beyond Tol.
        /// </summary>
        public static bool ChangeSection(ref Section section, Point3d pt4ChangeSection)
        {
            List<Point3d> vertices = section.GetVertices();
            Point3d oldPt = vertices[1];
            vertices[1] = pt4ChangeSection;
            section.SetVertices(vertices);
            Pelvira.Geometry.Vector3d vX = (vertices[1] - vertices[0]).GetNormal();
            Pelvira.Geometry.Vector3d vY = Pelvira.Geometry.Vector3d.ZAxis.CrossProduct(vX).GetNormal();

            section.VerticalDirection = vX.CrossProduct(vY);
            section.ViewingDirection = vY;
            section.DbEntity.Update();

            if (oldPt.IsEqualTo(pt4ChangeSection, Tol))
                return false;

            return true;
        }

        [CommandMethod("test_3dSection", CommandFlags.NoCheck | CommandFlags.NoPrefix)]
        public bool test_3dSection()
        {
            bool bOk = true;
            // Each pass picks a scenario: pass 0 builds nine views from two points, and pass 1
            // builds one view from a work plane. No branch runs for pass 2.
            for (int k = 0; k < 3; k++)
            {
                Section section = new Section();
                List<Point3d> newPts = new List<Point3d>();
                List<Point3d> mainPts = new List<Point3d>();
                View[] views = null;
                List<DrawingView> drViews = new List<DrawingView>();
                if (k == 0)
                {
                    // Each entry pairs a view type with the handle of its template frame and a
                    // view name. Index 0 must be Front, because the loop reuses the main view
                    // there.
                    views = new View[9]
                {
                        new View(View.ViewType.Front, 8853, "Front"),
                        new View(View.ViewType.Top, 8848, "Top"),
                        new View(View.ViewType.Bottom, 8859, "Bottom"),
                        new View(View.ViewType.Left, 8851, "Left"),
                        new View(View.ViewType.Right, 8855, "Right"),
                        new View(View.ViewType.TopRight, 8849, "TopRight"),
                        new View(View.ViewType.TopLeft, 8847, "TopLeft"),
                        new View(View.ViewType.BottomRight, 8862, "BottomRight"),
                        new View(View.ViewType.BottomLeft, 8857, "BottomLeft")
                };

                    try
                    {
                        int hScrPt = 8885;// точка для создания сечения
                        int hTmpPt2 = 8886;// точка

                        section = CreateSection(GetPoints3DFromHandle(new int[] { hScrPt, hTmpPt2 }));

                        Point3d ptMainView = GetPoint3DFromHandle(hScrPt);
                        DrawingView drVMain = CreateMainDrawingView(ptMainView, section.ID);

                        for (int i = 0; i < views.Length; i++)
                        {
                            // The template geometry is read before the view exists, so the new
                            // view cannot fall inside the template frame's search box.
                            views[i].mTemplateGeomView = GetGeometry4ViewFromHandle(views[i].mHTmpView);

                            if (i == 0)// главный вид уже создан
                                drViews.Add(drVMain);
                            else
                            {
                                // The cast relies on View.ViewType having the same numeric values
                                // as DrawingView.ViewDirectionType.
                                DrawingView drV = CreateDrawingView(ptMainView, drVMain, (DrawingView.ViewDirectionType)views[i].mType, views[i].mNameView);
                                drViews.Add(drV);
                            }

                            // Created geometry is read before the view is moved. The comparison
                            // aligns each pair by bounding box anyway.
                            views[i].mCreatedGeomView = GetGeometryFromDrawingView(drViews[i]);
                            var mMove = GetMatrix3dForMoveView(views[i].mTemplateGeomView, drViews[i].DbEntity.BoundingBox.MinPoint);
                            // Moves the view and its dependents onto the template area.
                            drViews[i].TransformDependent(mMove);
                            drViews[i].DbEntity.Update();

                            if (!isGeomViewsTheSame(views[i].mTemplateGeomView, views[i].mCreatedGeomView))
                            {
                                Common.SetTestResult(false);
                                return false;
                            }
                        }

                        // Second stage: move the section's second vertex, regenerate everything,
                        // then compare the same views against a second set of templates.
                        Point3d pt4ChangeSection = Section3D.GetPoint3DFromHandle(8884);
                        Section3D.ChangeSection(ref section, pt4ChangeSection);
                        // The views must be regenerated from the changed section before their
                        // geometry is read again.
                        McObjectManager.UpdateAll();

                        // Template frame handles for the changed section, in the same order as
                        // views.
                        int[] arHTmpV = new int[9] { 8871, 8865, 8877, 8869, 8873, 8867, 8864, 8879, 8875 };

                        for (int i = 0; i < views.Length; i++)
                        {
                            views[i].SetHandleTmpView(arHTmpV[i]);
                            views[i].mTemplateGeomView = GetGeometry4ViewFromHandle(views[i].mHTmpView);
                            views[i].mCreatedGeomView = GetGeometryFromDrawingView(drViews[i]);
                            var mMove = GetMatrix3dForMoveView(views[i].mTemplateGeomView, drViews[i].DbEntity.BoundingBox.MinPoint);
                            drViews[i].TransformDependent(mMove);
                            drViews[i].DbEntity.Update();

                            if (!isGeomViewsTheSame(views[i].mTemplateGeomView, views[i].mCreatedGeomView))
                            {
                                Common.SetTestResult(false);
                                return false;
                            }
                        }
                    }
                    catch
                    {
                        bOk = false;
                    }
                    if (!bOk)
                    {
                        Common.SetTestResult(false);
                        return false;
                    }
                }
                if (k == 1)
                {
                    // A single front view, here cut by an existing work plane instead of two
                    // points.
                    views = new View[1]
                {
                        new View(View.ViewType.Front, 8895, "Front")
                };
                    try
                    {
                        int hPtMainView = 8901;
                        int hWPlane = 9257;// рабочая плоскость для вида
                        int hTmpPtWPlane = 9193; // точка шаблонной рабочей плоскости

                        // The section takes its plane from the work plane, so no vertices are set.
                        section = CreateSection(Section3D.GetWorkPlaneFromHandle(hWPlane).ID);
                        DrawingView drVMain = CreateMainDrawingView(GetPoint3DFromHandle(hPtMainView), section.ID);

                        int i = 0;
                        views[i].mTemplateGeomView = GetGeometry4ViewFromHandle(views[i].mHTmpView);
                        views[i].mCreatedGeomView = GetGeometryFromDrawingView(drVMain);
                        var mMove = GetMatrix3dForMoveView(views[i].mTemplateGeomView, drVMain.DbEntity.BoundingBox.MinPoint);
                        drVMain.TransformDependent(mMove);
                        drVMain.DbEntity.Update();

                        if (!isGeomViewsTheSame(views[i].mTemplateGeomView, views[i].mCreatedGeomView))
                        {
                            Common.SetTestResult(false);
                            return false;
                        }

                        Point3d tmpPtWPlane = GetPoint3DFromHandle(hTmpPtWPlane);
                    }
                    catch
                    {
                        bOk = false;
                    }
                    if (!bOk)
                    {
                        Common.SetTestResult(false);
                        return false;
                    }
                }

            }
            // Each early return false records the failure itself.
            Common.SetTestResult(bOk);
            return bOk;
        }

        /// <summary>
        /// Resolves the id to a database entity and colours it through the other overload.
        /// </summary>
        public void SetColor(bool bOk, McObjectId id)
        {
                SetColor(bOk, id.GetObjectOfType<McDbEntity>());
        }

        /// <summary>
        /// Accepts either a database entity or an entity that wraps one. Cast failures are
        /// swallowed, and an object of neither kind is left unchanged. Green marks a pass and red a
        /// failure.
        /// </summary>
        public void SetColor(bool bOk, McObject obj)
        {
            McDbEntity ent = null;
            try
            {
                ent = obj.Cast<McDbEntity>();
            }
            catch { }
            if (ent == null)
            {
                McEntity entity = null;
                try
                {
                    entity = obj.Cast<McEntity>();
                }
                catch { }
                if (entity == null)
                    return;

                ent = entity.DbEntity;
            }
            ent.Color = bOk ? System.Drawing.Color.FromArgb(0, 255, 0) : System.Drawing.Color.Red;
            ent.Update();
        }

        /// <summary>
        /// Does the same as GetGeometryFromDrawingView, but looks the view up by handle first.
        /// </summary>
        public static List<EntityGeometry> GetGeometryFromDrView(long view)
        {
            List<EntityGeometry> geomFromDView = new List<EntityGeometry>();

            McObjectId viewId = McObjectId.FromHandle(view);
            DrawingView drawingView = viewId.GetObjectOfType<DrawingView>();
            foreach (EntityGeometry eg in ((McEntity)drawingView).GeometryCache)
            {
                if (eg.GeometryType != EntityGeometryType.mcgmPolygonMesh)
                {
                    geomFromDView.Add(eg);
                }
            }
            return geomFromDView;
        }

        /// <summary>
        /// Holds one view's test data: type, template frame handle, name, and the two geometry
        /// lists that isGeomViewsTheSame empties while matching.
        /// </summary>
        private class View
        {
            /// <summary>
            /// Values 1 and 6 are absent, and the present values are cast directly to
            /// DrawingView.ViewDirectionType.
            /// </summary>
            public enum ViewType
            {
                Front = 0,
                Top = 2,
                Bottom = 3,
                Left = 4,
                Right = 5,
                TopRight = 7,
                TopLeft = 8,
                BottomRight = 9,
                BottomLeft = 10
            }

            public ViewType mType;

            /// <summary>
            /// Handle of the frame polyline that bounds this view's template geometry.
            /// SetHandleTmpView swaps it for the second comparison stage.
            /// </summary>
            public int mHTmpView;

            public List<EntityGeometry> mTemplateGeomView;

            public List<EntityGeometry> mCreatedGeomView;

            public string mNameView = "";

            public View() { }

            public View(View.ViewType refType, 
                        int hView, 
                        string nameView)
            {
                this.mType = refType;
                this.mHTmpView = hView;
                this.mNameView = nameView;
            }

            public void SetHandleTmpView(int hTmpView)
            {
                this.mHTmpView = hTmpView;
            }
        }

        /// <summary>
        /// Searches the planar sketches on the current sheet in order. For each one it reads the
        /// first cached geometry as an arc, moves it into world coordinates with the entity's ECS
        /// and takes its centre. The search stops at the first centre whose X is non-zero, so a
        /// centre at X = 0 keeps it going.
        /// </summary>
        public static Point3d PtOnSketchFinder()
        {
            int iSeek = 0;
            Point3d pt = new Point3d();

            ObjectFilter test1 = new ObjectFilter();
            test1.SetCurrentSheet();
            test1.AddType(PlanarSketch.TypeID);

            List<McObjectId> ids = test1.GetObjects();

            Matrix3d matr = new Matrix3d();
            while (pt.X == 0)
            {
                CircArc3d circleFinder = ids[iSeek].GetObjectOfType<McDbEntity>().Entity.GeometryCache[0].CircArc;
                if (circleFinder != null)
                {
                    // GetECS overwrites matr, so its default value is never used.
                    ids[iSeek].GetObjectOfType<McEntity>().GetECS(out matr);
                    circleFinder.TransformBy(matr);
                    pt = circleFinder.Center;
                }
                iSeek = iSeek + 1;


            }
            return pt;
        }
    }

}
