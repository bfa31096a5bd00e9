using System;
using System.Collections.Generic;
using System.Linq;

using HostMgd.ApplicationServices;

using Teigha.DatabaseServices;
using Teigha.BoundaryRepresentation;
using Teigha.Geometry;
using Teigha.Runtime;

using HostMgd.EditorInput;

using HostCsUtils;
using TransactionManager = Teigha.DatabaseServices.TransactionManager;

namespace HostCSUtils
{
    /// <summary>
    /// Compares each pair of selected points, circles, arcs, lines and polylines within one
    /// transaction, and erases one of each matching pair, either at once or after a prompt.
    /// </summary>
    class OverkillLoop
    {
        //handle the selection results
        PromptSelectionResult psResult;
        //database ans other related classes
        Transaction tr;
        TransactionManager tm;
        Editor ed;
        //shared common vars
        public bool EraseAll;
        public int objectsErased;
        public int objectsModified;
        public int objectsOnLockedLayer;
        public double tol;
        private Database db;
        public ObjectInfo[] objectInfos;
        Dictionary<string, object> paramsToIgnore;
        public int mSelObjects;


        /// <summary>
        /// Zooms to a point window.
        /// </summary>
        /// <param name="ed">The editor</param>
        /// <param name="min">The lower left point of the window.</param>
        /// <param name="max">The upper right point of the window.</param>
        /// <param name="tol">The tolerance factor.</param>
        static void ZoomWin(Editor ed, Point3d min, Point3d max, double tol)
        {
            Point2d min2d = new Point2d(min.X, min.Y);
            Point2d max2d = new Point2d(max.X, max.Y);

            ViewTableRecord view = new ViewTableRecord();

            view.CenterPoint = min2d + ((max2d - min2d) / 2.0);
            // A flat extent, such as a point or a horizontal line, falls back to tol for that
            // side. A line (0,0)-(10,0) gives centre (5,0), width 10 and height tol.
            if ((max2d.Y - min2d.Y) > 0) view.Height = max2d.Y - min2d.Y;
            else view.Height = tol;
            if ((max2d.X - min2d.X) > 0) view.Width = max2d.X - min2d.X;
            else view.Width = tol;

            ed.SetCurrentView(view);
        }

        /// <summary>
        /// Returns 0 after handing ent1 to EraseEntity when the two positions lie within tolerance
        /// (inclusive), otherwise 1.
        /// </summary>
        public int DBPointOverkill(Entity ent, Entity ent1, Double tolerance, Editor ed, int iPos, int jPos)
        {
            DBPoint Ent = ent as DBPoint;
            DBPoint Ent1 = ent1 as DBPoint;

            Point3d entPt = new Point3d(Ent.Position.X, Ent.Position.Y, Ent.Position.Z);
            Point3d ent1Pt = new Point3d(Ent1.Position.X, Ent1.Position.Y, Ent1.Position.Z);
            
            if(entPt.DistanceTo(ent1Pt) <= tolerance)
            {
                EraseEntity(ent1,jPos);
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Entities with any persistent reactor, or on a locked layer, are left alone with no count
        /// and no flag. Otherwise the entity is erased at once when EraseAll is set, or after a
        /// prompt.
        /// </summary>
        public void EraseEntity(Entity ent, int pos)
        {
            ObjectIdCollection reactors = ent.GetPersistentReactorIds();
            if (reactors.Count > 0)
                return;
            using (LayerTableRecord ltr = ent.LayerId.GetObject(OpenMode.ForRead)
                as LayerTableRecord)
            {
                if (ltr.IsLocked)
                    return;
                // The entity is reopened for write through the run's transaction, so Highlight and
                // Erase do not depend on how the caller opened it.
                ent = (Entity)tr.GetObject
                    (ent.ObjectId, OpenMode.ForWrite, false);
            }
            if (EraseAll)
            {
                ent.Erase();
                objectInfos[pos].isErased = true;
                objectsErased++;
                return;//no need to do anything more
            }
            else
            {

                ent.Highlight();
                // The extents are moved from world coordinates into the current UCS before ZoomWin
                // takes their X and Y.
                Extents3d ext = ent.GeometricExtents;
                ext.TransformBy(ed.CurrentUserCoordinateSystem.Inverse());
                ZoomWin(ed, ext.MinPoint, ext.MaxPoint, tol);// zoomWin and keyWordResult taken from .NET ARX in the overkill.sln from the autodesk example page
                ed.UpdateScreen();//needed to highlight the object
                string kws = "_All _Current _Skip";
                PromptKeywordOptions kwopts = new PromptKeywordOptions(
                    HostCsUtils.Properties.Resources.OverkillEraseYN, kws);
                // Enter with no input is allowed and comes back as PromptStatus.None, which is
                // handled alongside OK below.
                kwopts.Keywords.Default = "_All";
                kwopts.AllowNone = true;
                PromptResult keyWordResult = ed.GetKeywords(kwopts);
                if (keyWordResult.Status == PromptStatus.None ||
                    keyWordResult.Status == PromptStatus.OK)
                {
                    if (keyWordResult.StringResult == "_Current" ||
                        keyWordResult.StringResult == "_All")
                    {
                        // Choosing _All also sets EraseAll, so no later duplicate in this run is
                        // prompted for.
                        if (keyWordResult.StringResult == "_All")
                            EraseAll = true;
                        ent.Unhighlight();
                        ed.UpdateScreen();
                        ent.Erase();
                        objectInfos[pos].isErased = true;
                        objectsErased++;
                    }
                    else
                    {
                        // _Skip keeps the entity; only the highlight is removed.
                        ent.Unhighlight();
                        ed.UpdateScreen();
                    }
                }
                else if (keyWordResult.Status == PromptStatus.Cancel)
                {
                    // Escape ends the whole run. Nothing in OptimizeGeometry or RunLoop catches
                    // this, so the transaction is disposed before Commit and every erase made in
                    // it, confirmed or automatic, is undone.
                    throw new System.Exception(HostCsUtils.Properties.Resources.OverkillParameterFillNotOK);
                }
            }
        }

        /// <summary>
        /// Compares two circles or arc segments
        /// it is a circle overkill, because the circle test the entities with all possibilities and if the result is -1 or 0  in a pair it must be an arc >< circle test result
        /// </summary>
        /// <param name="ent">circle or arc</param>
        /// <param name="ent1">circle or arc</param>
        /// <param name="iPos">pos for entID 1</param>
        /// <param name="jPos">pos for entID 2</param>
        /// <returns>0 = ent1 was deleted / 1 = no object erased / -1 = ent was deleted</returns>
        public int CircleOverkill(Entity ent, Entity ent1, Double tolerance, Editor ed, int iPos, int jPos, bool isEntPolylineSegment)
        {
            //at the same time get the radius of the circle or arc
            Double arcLengthEnt = -1, radius = 0, radius1 = 0, cPtX = 0, cPtY = 0, cPtZ = 0, cPt1X = 0, cPt1Y = 0, cPt1Z = 0,
                arcLengthEnt1 = -1, startAngle = 0, endAngle = 0, startAngle1 = 0, endAngle1 = 0;
            //ensure that there is a circle
            bool isEntCircle = false;
            bool isEnt1Circle = false;
            //in order to use the functions of the circle and arc we must unbox it
            if (ent.GetType() == typeof(Circle))
            {
                Circle circleEnt = ent as Circle;
                isEntCircle = true;
                radius = circleEnt.Radius;
                cPtX = circleEnt.Center.X;
                cPtY = circleEnt.Center.Y;
                cPtZ = circleEnt.Center.Z;
            }
            else if (ent.GetType() == typeof(Arc))
            {
                Arc arcEnt = ent as Arc;
                startAngle = arcEnt.StartAngle;
                endAngle = arcEnt.EndAngle;
                arcLengthEnt = arcEnt.Length;
                radius = arcEnt.Radius;
                Double totalangle = arcEnt.TotalAngle;
                cPtX = arcEnt.Center.X;
                cPtY = arcEnt.Center.Y;
                cPtZ = arcEnt.Center.Z;
            }
            if (ent1.GetType() == typeof(Circle))
            {
                Circle circleEnt = ent1 as Circle;
                isEnt1Circle = true;
                radius1 = circleEnt.Radius;
                cPt1X = circleEnt.Center.X;
                cPt1Y = circleEnt.Center.Y;
                cPt1Z = circleEnt.Center.Z;
            }
            else if (ent1.GetType() == typeof(Arc))
            {
                Arc arcEnt = ent1 as Arc;
                startAngle1 = arcEnt.StartAngle;
                endAngle1 = arcEnt.EndAngle;
                Double totalangle1 = arcEnt.TotalAngle;
                arcLengthEnt1 = arcEnt.Length;
                radius1 = arcEnt.Radius;
                cPt1X = arcEnt.Center.X;
                cPt1Y = arcEnt.Center.Y;
                cPt1Z = arcEnt.Center.Z;
            }
            Point3d ent1CenterPt = new Point3d(cPt1X, cPt1Y, cPt1Z);
            Point3d entCenterPt = new Point3d(cPtX, cPtY, cPtZ);
            // Centres and radii are each matched within tolerance. With tolerance 0.01, radii
            // 5.000 and 5.004 with centres 0.005 apart count as the same circle.
            bool test_cen = ent1CenterPt.DistanceTo(entCenterPt) <= tolerance && Math.Abs(radius - radius1) <= tolerance;
            //first check inside versions
            if (radius <= tolerance || (arcLengthEnt >= 0 && arcLengthEnt <= tolerance && iPos >= 0))
            {
                // A degenerate ent, whose radius or arc length is at most tolerance, is handed to
                // EraseEntity before any pairing test. The -1 tells the caller to stop using ent.
                using (LayerTableRecord ltr = ent.LayerId.GetObject(OpenMode.ForRead)
                    as LayerTableRecord)
                {
                    if (ltr.IsLocked)
                        return 1;
                    ent = (Entity)tr.GetObject
                        (ent.ObjectId, OpenMode.ForWrite, false);
                }
                //now that the object is proved to not be on a locked layer, call the erase function
                EraseEntity(ent,iPos);
                return -1;
            }
            // The same degenerate test for ent1. It yields 0, so the caller moves on to the next
            // j.
            if (radius1 <= tolerance || (arcLengthEnt1 >= 0 && arcLengthEnt1 <= tolerance))
            {
                EraseEntity(ent1,jPos);
                return 0;
            }
            else if (test_cen)//so if the radius and centerpoints are the same
            {
                //these first if conditionals ensure that the opposed object is the other circle but not an arc
                if(isEntCircle)
                {
                    // Only a circle against a circle is settled on centre and radius alone. Arcs
                    // also need matching start and end angles below.
                    if(isEnt1Circle)
                    {
                        //erase the circle at positon i since we are going in ascending order
                        EraseEntity(ent1, jPos);
                        return 0;
                    }
                }
                //if the arcs are equal then delete the actual arc, since there cannot be overlaping objects for the circle case
                if(!isEntCircle && !isEnt1Circle)
                {
                    // tol also bounds the angle difference in radians, so tol 0.01 allows about
                    // 0.57 degrees. This reads the field tol, which is the same value
                    // OptimizeGeometry passes as tolerance.
                    if (Math.Abs(startAngle1 - startAngle) <= tol && Math.Abs(endAngle1 - endAngle) <= tol)
                    {
                        EraseEntity(ent1, jPos);
                        return 0;
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// A wrapper class to simplify the Line overkill 
        /// </summary>
        /// <param name="ent">An object with the line or polyline type</param>
        /// <param name="ent1">An object with the line or polyline type to be compared</param>
        /// <param name="i">The position in the objectID vector</param>
        /// <param name="j">The position in the objectID vector</param>
        /// <returns>-1 if object 1 was the same as object 2, if not it returns 1</returns>
        private int CompareLineSegments(ref Entity ent, ref Entity ent1, int i, int j, int nSelObjects)
        {
            // A locked layer on ent returns -1, which the caller treats like an erased ent and
            // stops comparing it with later objects.
            using (LayerTableRecord ltr = ent.LayerId.GetObject(OpenMode.ForRead)
                    as LayerTableRecord)
            {
                if (ltr.IsLocked)
                    return -1;
                ent = (Entity)tr.GetObject
                            (ent.ObjectId, OpenMode.ForWrite, false);
            }
            // Both entities must be Line objects; callers only pass Line pairs here.
            Line Ent = ent as Line;//unboxing the object from AcDbEntity to AcDbLine
            Line Ent1 = ent1 as Line;

            //First check for zero length lines
            if (Ent.Length <= tol)
            {
                EraseEntity(ent, i);
                Ent.Dispose();
                Ent1.Dispose();
                return -1;
            }
            if (Ent1.Length <= tol)
            {
                EraseEntity(ent1, j);
                Ent.Dispose();
                Ent1.Dispose();
                return 0;
            }
            //compare the points of the lines
            if ((Ent.StartPoint.DistanceTo(Ent1.StartPoint) <= tol && Ent.EndPoint.DistanceTo(Ent1.EndPoint) <= tol) ||
                (Ent.StartPoint.DistanceTo(Ent1.EndPoint) <= tol && Ent.EndPoint.DistanceTo(Ent1.StartPoint) <= tol))
            {
                EraseEntity(ent1, j);//I know it is a little bit risky to delete based on positions, but this is the way to go because the only way to get the same id is by cloneObject
                Ent.Dispose();
                Ent1.Dispose();
                return 0;
            }
            else
            {
                Ent.Dispose();
                Ent1.Dispose();
                return 1;
            }
        }

        

        /// <summary>
        /// Compares the basic, non-geometric parameters of two objects
        /// </summary>
        /// <param name="ent">Entity1</param>
        /// <param name="ent1">Entity1</param>
        /// <returns>true if the object has the same parameters</returns>
        public bool CompareParams(Entity ent, Entity ent1)
        {
            // paramsToIgnore must hold a boxed bool under each key read here, including the key
            // spelled "heigth". A missing key throws KeyNotFoundException and any other type
            // throws InvalidCastException.
            if (!(bool)paramsToIgnore["color"] && (ent.Color != ent1.Color))
                return false;

            if (!(bool)paramsToIgnore["layer"] && (ent.Layer != ent1.Layer))
                return false;

            if (!(bool)paramsToIgnore["linetype"] && (ent.Linetype != ent1.Linetype))
                return false;

            if (!(bool)paramsToIgnore["linetypescale"] && (ent.LinetypeScale != ent1.LinetypeScale))
                return false;

            if (!(bool)paramsToIgnore["lineweight"] && (ent.LineWeight != ent1.LineWeight))
                return false;

            if (!(bool)paramsToIgnore["heigth"])
            {
                // Thickness is read only for the five handled types; any other type keeps 0. Like
                // the linetype scale, it is compared exactly, not within tol.
                double ent_thickness = 0;
                double ent1_thickness = 0;
                if (ent.GetType() == typeof(Polyline))
                {
                    Polyline ent0_ = ent as Polyline;
                    ent_thickness = ent0_.Thickness;
                }
                if (ent1.GetType() == typeof(Polyline))
                {
                    Polyline ent1_ = ent1 as Polyline;
                    ent1_thickness = ent1_.Thickness;
                }
                if (ent.GetType() == typeof(Arc))
                {
                    Arc ent0_ = ent as Arc;
                    ent_thickness = ent0_.Thickness;
                }
                if (ent1.GetType() == typeof(Arc))
                {
                    Arc ent1_ = ent1 as Arc;
                    ent1_thickness = ent1_.Thickness;
                }
                if (ent.GetType() == typeof(Circle))
                {
                    Circle ent0_ = ent as Circle;
                    ent_thickness = ent0_.Thickness;
                }
                if (ent1.GetType() == typeof(Circle))
                {
                    Circle ent1_ = ent1 as Circle;
                    ent1_thickness = ent1_.Thickness;
                }
                if (ent.GetType() == typeof(DBPoint))
                {
                    DBPoint ent0_ = ent as DBPoint;
                    ent_thickness = ent0_.Thickness;
                }
                if (ent1.GetType() == typeof(DBPoint))
                {
                    DBPoint ent1_ = ent1 as DBPoint;
                    ent1_thickness = ent1_.Thickness;
                }
                if (ent.GetType() == typeof(Line))
                {
                    Line ent0_ = ent as Line;
                    ent_thickness = ent0_.Thickness;
                }
                if (ent1.GetType() == typeof(Line))
                {
                    Line ent1_ = ent1 as Line;
                    ent1_thickness = ent1_.Thickness;
                }
                if (ent_thickness != ent1_thickness)
                    return false;
            }
            if (!(bool)paramsToIgnore["transparency"] && (ent.Transparency != ent1.Transparency))
                return false;
            
            return true;
        }

        /// <summary>
        /// The meat of the program
        /// </summary>
        public void OptimizeGeometry()
        {
            // Every ordered pair is visited. Pairs with j < i are dropped only after the parameter
            // and plane checks, so each unordered pair reaches the geometry tests once, usually
            // with j as the one erased.
            for (int i = 0; i < mSelObjects; i++)
            {
                //to ensure we are in a selected geometry
                if (objectInfos[i].isAccessible && !objectInfos[i].isErased)
                {
                    for (int j = 0; j < mSelObjects; j++)
                    {
                        // Erased and inaccessible slots are skipped on both sides, so an object
                        // flagged erased is never compared again.
                        if (i!=j && objectInfos[j].isAccessible && !objectInfos[j].isErased)
                        {
                            //lets do an isinbound test
                            //in order to minimize the test performed we test the smallest object bounding box with the largest one
                            if (objectInfos[i].IsInBBounds(objectInfos[j].minPoint, objectInfos[j].maxPoint) ||
                                objectInfos[j].IsInBBounds(objectInfos[i].minPoint, objectInfos[i].maxPoint))
                            {
                                Entity entI = tr.GetObject(objectInfos[i].objID, OpenMode.ForRead, false) as Entity;
                                Entity entJ = tr.GetObject(objectInfos[j].objID, OpenMode.ForRead, false) as Entity;
                                if (!objectInfos[j].objID.Equals(objectInfos[i].objID))//compares the objectIDs
                                {
                                    if (!CompareParams(entI, entJ))//here we need the entities with the data
                                    {
                                        entI.Dispose();
                                        entJ.Dispose();
                                        continue;//if they dont have the same parameters pass down!!! :D jeez
                                    }
                                    // if the entIDs are not the same, and the other parameters equal then
                                    // we can start the part regarding the actual geometry comparison of the objects
                                    //first check if the objects belong to the same plane had a bug here before!
                                    //the plane check is only valid when comparing polylines, as we are working
                                    //with 2 dimensional shapes, also because the SetDatabaseDefaults() constructor
                                    //returns an object with a normal vector (0,0,0) which makes the comparisson invalid
                                    if(entI.IsPlanar && entJ.IsPlanar)
                                    {
                                        // A GetPlane failure is swallowed, and the pair then goes
                                        // on to the geometry tests as if the planes matched.
                                        try
                                        {
                                            Plane entIPlane = entI.GetPlane();
                                            Plane entJPlane = entJ.GetPlane();

                                            // Normals are compared component by component against
                                            // tol. A copy with a flipped normal, e.g. (0,0,1)
                                            // against (0,0,-1), differs by 2 in Z and is kept.
                                            if ((Math.Abs(entIPlane.Normal.X - entJPlane.Normal.X) > tol) ||
                                            (Math.Abs(entIPlane.Normal.Y - entJPlane.Normal.Y) > tol) ||
                                            (Math.Abs(entIPlane.Normal.Z - entJPlane.Normal.Z) > tol))
                                            {
                                                entIPlane.Dispose();//we dont need the rest of the objects to be created, and we can be sure that we will delete no matter who is who
                                                entJPlane.Dispose();
                                                entI.Dispose();
                                                entJ.Dispose();
                                                continue;
                                            }
                                            entIPlane.Dispose();
                                            entJPlane.Dispose();
                                        }
                                        catch
                                        {

                                        }
                                    }
                                    //now comes the meaty point where we test each entity type
                                    if (j < i)//wherever we are comparengint an I position with a J position to choose which one to erase, we must ensure that the J position is greater than the I position, thus when J < I we must skip the step
                                    {
                                        entI.Dispose();
                                        entJ.Dispose();
                                        continue;
                                    }
                                    int objTypeExc = 1;
                                    if (entI.GetType() == typeof(DBPoint) && entJ.GetType() == typeof(DBPoint))
                                    {
                                        objTypeExc = DBPointOverkill(entI, entJ, tol, ed, i, j);
                                        if (objTypeExc == 0)
                                        {
                                            objectInfos[j].isErased = true;
                                            entI.Dispose();
                                            entJ.Dispose();
                                            continue;//objTypeExc means objType excecuted and this is the UNO exc, everything returns 0 because it was erased
                                        }
                                        //else do nothing, pass at the fisrtIf
                                    }
                                        
                                    // && binds tighter than ||, so this reads (Circle and Circle)
                                    // or (Arc and Arc). A circle paired with an arc never reaches
                                    // CircleOverkill.
                                    if (entI.GetType() ==typeof(Circle) && entJ.GetType() == typeof(Circle) || entI.GetType() == typeof(Arc) &&
                                        entJ.GetType() == typeof(Arc))
                                    {
                                        objTypeExc = CircleOverkill(entI, entJ, tol, ed, i, j, false);
                                        if (objTypeExc == -1)
                                        {
                                            // With j set to mSelObjects, the j++ after continue
                                            // ends the inner loop. Flagging i keeps it out of
                                            // every later pair.
                                            j = mSelObjects;//quit the loop for j, we don't have to test the obj[i] with other objects
                                            objectInfos[i].isErased = true;
                                            entI.Dispose();
                                            entJ.Dispose();
                                            continue;
                                        }
                                        else if (objTypeExc == 0)
                                        {
                                            objectInfos[j].isErased = true;
                                            entI.Dispose();
                                            entJ.Dispose();
                                            continue;
                                        }
                                    }

                                    if (entI.GetType() == typeof(Line) && entJ.GetType() == typeof(Line) || 
                                        entI.GetType() ==typeof(Polyline) && entJ.GetType() == typeof(Polyline))
                                    {
                                        //checks for the line object
                                        if (entI.GetType() == typeof(Line) && entJ.GetType() == typeof(Line))
                                        {
                                            // CompareLineSegments returns 0 on any match it hands
                                            // to EraseEntity, and EraseEntity may leave the line
                                            // in place. The isErased flag that EraseEntity sets is
                                            // what the next check reads.
                                            objTypeExc = CompareLineSegments(ref entI, ref entJ, i, j, mSelObjects);
                                            if (objTypeExc == -1)
                                            {
                                                j = mSelObjects;//skip to the other iteration of i
                                                entI.Dispose();
                                                entJ.Dispose();
                                                continue;
                                            }
                                            //the j can be anything 0 or 1 in this case, the consequences of having the 1 are more expensive, thus it is not advised
                                            // to test for the 1 before we have the 0 
                                            else if (objectInfos[j].isErased)
                                            {
                                                entI.Dispose();
                                                entJ.Dispose();
                                                continue; //skip to the next iteration of entJ
                                            }
                                        }
                                        //or the polyline object
                                        else if (entI.GetType() == typeof(Polyline) && entJ.GetType() == typeof(Polyline))
                                        {
                                            Polyline entIPol = entI as Polyline;
                                            Polyline entJPol = entJ as Polyline;
                                            //polyline simple comparission up to this point
                                            if (entIPol.NumberOfVertices == entJPol.NumberOfVertices)
                                            {
                                                //everything in order so far, so we must check each vertex
                                                bool isSamePolyline = entIPol.Closed == entJPol.Closed &&
                                                    Math.Abs(entIPol.Elevation - entJPol.Elevation) <= tol;
                                                //because we are comparing point by point, we have to take into consideration that the first point can very well be the last one if the polyline is enclosed
                                                //the enclosing point will be the only difference between the two objects that an isclosed property wont do
                                                for (int k=0;k<entIPol.NumberOfVertices;k++)
                                                {
                                                    if (entIPol.GetPoint2dAt(k).GetDistanceTo(entJPol.GetPoint2dAt(k)) > tol ||
                                                        Math.Abs(entIPol.GetBulgeAt(k) - entJPol.GetBulgeAt(k)) > tol)
                                                    {
                                                        //if we find the 2 objects to be different, get away! :D we need to keep this polyline
                                                        isSamePolyline = false;
                                                        break;
                                                    }
                                                }
                                                if (isSamePolyline)
                                                    EraseEntity(entJ, j);
                                            }
                                            entIPol.Dispose();
                                            entJPol.Dispose();
                                        }
                                    }
                                }
                                entI.Dispose();
                                entJ.Dispose();
                            }
                        }
                    }
                }
            }
        }

        public void RunLoop(Dictionary<string, object> prm, PromptSelectionResult psr)
        {
            db = HostApplicationServices.WorkingDatabase;
            ed = Application.DocumentManager.MdiActiveDocument.Editor;
            tm = db.TransactionManager;
            psResult = psr;
            paramsToIgnore = prm;
            // prm must hold the tolerance as a boxed double. It bounds distances, radii, lengths
            // and angle differences alike.
            tol = (double)paramsToIgnore["tolerance"];
            int nSelObjects = psResult.Value.Count;

            // Reset the control flags
            EraseAll = false;    // initialize this flag
            objectsErased = 0;
            objectsModified = 0;
            objectsOnLockedLayer = 0;

            // An empty selection does nothing and prints no counts.
            if (nSelObjects > 0)
            {
                using (tr = tm.StartTransaction())
                {
                    using (tr)
                    {
                        // The array is sized to the whole selection, but unsupported types take no
                        // slot. Only the first mSelObjects entries are filled and read.
                        objectInfos = new ObjectInfo[nSelObjects];
                        // This local shadows the field and is copied into it before
                        // OptimizeGeometry runs.
                        int mSelObjects = 0;
                        foreach (SelectedObject so in psResult.Value)
                        {
                            try
                            {
                                
                                Entity ent = (Entity)tr.GetObject(so.ObjectId, OpenMode.ForRead);
                                objectInfos[mSelObjects].isAccessible = true;
                                    // Every readable selected entity is unhighlighted, including
                                    // types that are then left out.
                                    ent.Unhighlight();
                                    // check the type for the objects
                                    if (ent.GetType() == typeof(DBPoint) ||
                                        ent.GetType() == typeof(Circle) || 
                                        ent.GetType() == typeof(Arc) ||
                                        ent.GetType() == typeof(Line) ||
                                        ent.GetType() == typeof(Polyline))
                                    {
                                        objectInfos[mSelObjects].isErased = false;
                                        objectInfos[mSelObjects].isModified = false;
                                        objectInfos[mSelObjects].objID = so.ObjectId;
                                        //uu non essential paramteres
                                        objectInfos[mSelObjects].hasBounds = ent.Bounds.HasValue;
                                        if (objectInfos[mSelObjects].hasBounds)
                                        {
                                            objectInfos[mSelObjects].minPoint = ent.Bounds.Value.MinPoint;
                                            objectInfos[mSelObjects].maxPoint = ent.Bounds.Value.MaxPoint;
                                        }
                                        mSelObjects++;
                                    }
                                

                            }

                            catch (System.Exception err)
                            {
                                // Failures whose message equals the OverkillParameterLocked
                                // resource are counted as objects on locked layers.
                                if (err.Message.Equals(HostCsUtils.Properties.Resources.OverkillParameterLocked))
                                {
                                    objectsOnLockedLayer++;
                                }
                                // A failed entry still takes a slot, marked inaccessible, so
                                // OptimizeGeometry skips it.
                                objectInfos[mSelObjects].isAccessible = false;//if there was an error then it is not accessible 
                                mSelObjects++;
                                continue;
                            }
                        }
                        this.mSelObjects = mSelObjects;
                        // All comparing and erasing runs inside this one transaction, and nothing
                        // is kept until Commit.
                        OptimizeGeometry();
                        //send a message telling how many objs were actually modified
                        ed.WriteMessage(string.Format("{0} {1}", HostCsUtils.Properties.Resources.OverkillObjectsDeleted, objectsErased));
                        ed.WriteMessage(string.Format("{0} {1}", HostCsUtils.Properties.Resources.OverkillObjectsModified, objectsModified));
                        ed.WriteMessage(string.Format("{0} {1}", HostCsUtils.Properties.Resources.OverkillOnLockedLayer, objectsOnLockedLayer));

                        tr.Commit();
                    }
                }
                tm.Dispose();
            }
        }
    }
}
