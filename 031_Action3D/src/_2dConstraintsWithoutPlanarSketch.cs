/*
 * Runs a set of drawing checks on objects looked up by fixed handles in the active document. Each
 * public test follows one pattern. It moves, rotates or scales one object, then refreshes the
 * document with Update, McObjectManager.UpdateAll and RaiseCurrentSession. It reads the geometry
 * again by handle and tests a geometric relation such as perpendicularity, tangency, symmetry or a
 * fixed distance. The moved object is then transformed back by the inverse matrix and coloured
 * green when its check held or red when it failed. The checks in one method are ANDed, passed to
 * Common.SetTestResult and returned. The class has no fields; the tests share only the two private
 * helpers that turn a handle into a curve or a point.
 */
using System.Collections.Generic;

using Pelvira;

using McObject = Pelvira.McObject;
using McObjectId = Pelvira.McObjectId;

using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;

using Pelvira.Geometry;
using Matrix2d = Pelvira.Geometry.Matrix2d;
using Matrix3d = Pelvira.Geometry.Matrix3d;
using Vector2d = Pelvira.Geometry.Vector2d;
using Vector3d = Pelvira.Geometry.Vector3d;
using Point2d = Pelvira.Geometry.Point2d;
using Point3d = Pelvira.Geometry.Point3d;
using Tolerance = Pelvira.Geometry.Tolerance;
using Pelvira.Geometry.Constraints;
using Pelvira.Runtime;
using Color = System.Drawing.Color;

namespace Action3D
{
    /// <summary>
    /// Each public method is registered through CommandMethod under the name in its attribute,
    /// takes no arguments and relies on the document already holding objects with the handles it
    /// writes as literals; the handle values are never computed.
    /// </summary>
    class _2dConstraintsWithoutPlanarSketch
    {
        /// <summary>
        /// Resolves a handle to its DbGeometry and returns that geometry as a Curve3d. The result
        /// is null when the object is not a DbGeometry. Callers then cast with 'as' to a concrete
        /// type such as LineEnt3d or CircArc3d, so a wrong type also ends as null, and the first
        /// member access on that null value throws NullReferenceException.
        /// </summary>
        private Curve3d GetCurveByHandle(long hCurve)
        {
            // The long handle is turned into an object id; every caller passes a literal handle
            // from its test block.
            McObjectId objId = McObjectId.FromHandle(hCurve);
            DbGeometry dbGeom = objId.GetObjectOfType<DbGeometry>();
            if (dbGeom == null)
                return null;
            // AsCurve gives the curve view of the stored geometry. The tests call this helper
            // again after each refresh, so the values they compare come from the document as it
            // stands after the change.
            return dbGeom.Geometry.AsCurve();
        }
        /// <summary>
        /// Получить точку по хэндлу объекта
        /// </summary>
        /// <param name="hPoint">Хэндл объекта</param>
        private Point3d GetPointByHandle(long hPoint)
        {
            // Uses the same handle lookup as GetCurveByHandle but returns the Point of the
            // geometry, for objects that are single points. There is no null branch here, so
            // dbGeom is dereferenced directly on the next line.
            McObjectId objId = McObjectId.FromHandle(hPoint);
            DbGeometry dbGeom = objId.GetObjectOfType<DbGeometry>();
            return dbGeom.Geometry.Point;
        }
        
        /// <summary>
        /// Ортогональность
        /// </summary>
        // Для разных типов кривых
        [CommandMethod("test_PERPENDICULAR_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_PERPENDICULAR()
        {
            // First pair: entity 1660 is rotated and compared with 1659; both are read as
            // LineEnt3d.
            long hObj1 = 1660L;
            long hObj2 = 1659L;
            // The McDbEntity is the object that Transform, Color and Update act on, while line1
            // and line2 are geometry values read through GetCurveByHandle.
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity;
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            // These first reads are taken only to find the pivot point for the rotation; the check
            // itself uses the values read again after the refresh.
            LineEnt3d line1 = GetCurveByHandle(hObj1) as LineEnt3d;
            LineEnt3d line2 = GetCurveByHandle(hObj2) as LineEnt3d;
            // This is a rotation of 1 radian, about 57.3 degrees, around the z axis through a
            // point on line1, so the line keeps that point while its direction turns. The pair
            // passes only if the lines are perpendicular after the refresh; left as is, a right
            // angle would become about 147.3 or 32.7 degrees.
            Matrix3d translation = Matrix3d.Rotation(1, new Vector3d(0, 0, 1), line1.PointOnLine);
            // The inverse is built before the move so that the same rotation can be undone once
            // the check has run.
            Matrix3d invTranslation = translation.Inverse();
            transformableEntity.Transform(translation);
            // This Update, UpdateAll and RaiseCurrentSession sequence follows every transform in
            // the file before any geometry is read back, so that the checks see the document after
            // the change has been processed.
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // Both lines are read again from their handles. The values held from before the
            // rotation describe the earlier state and would not show what the refresh did.
            line1 = GetCurveByHandle(hObj1) as LineEnt3d;
            line2 = GetCurveByHandle(hObj2) as LineEnt3d;
            bool ret = line1.IsPerpendicularTo(line2);
            bool allPassed = ret;
            // The entity is looked up again from its handle before the inverse transform, instead
            // of reusing the reference taken before the refresh.
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            // The inverse rotation turns the entity back about the same centre by -1 radian, so a
            // later run of the command starts from the same angle.
            transformableEntity.Transform(invTranslation);
            // The colour marks only this pair's outcome, because ret holds just the latest check;
            // allPassed carries the running total.
            if (ret)
            {
                transformableEntity.Color = Color.Green;
            }
            else transformableEntity.Color = Color.Red;
            // A single Update writes both the inverse transform and the new colour.
            transformableEntity.Update();


            long hObj3 = 2665L;//line
            long hObj4 = 2492L;//polyline
            transformableObj1Id = McObjectId.FromHandle(hObj3);
            McDbEntity transformableEntityPoly;
            transformableEntityPoly = transformableObj1Id.GetObjectOfType<McDbEntity>();
            // The polyline is read before the move only to find its start point for the pivot.
            Polyline3d polyline = GetCurveByHandle(hObj4) as Polyline3d;
            Interval polyInt = polyline.GetInterval();
            translation = Matrix3d.Rotation(1, new Vector3d(0, 0, 1), polyline.EvalPoint(polyInt.Lower));
            invTranslation = translation.Inverse();
            transformableEntityPoly.Transform(translation);
            transformableEntityPoly.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            polyline = GetCurveByHandle(hObj4) as Polyline3d;
            // Explode splits the re-read polyline into its pieces. Index 0 is the first piece and
            // index 3 the fourth, so the polyline needs at least four pieces, and both pieces must
            // be straight for the 'as LineEnt3d' casts to give non-null values.
            LineEnt3d polylineSeg1 = polyline.Explode()[0] as LineEnt3d;
            // Explode is called a second time here rather than reusing the first result; the check
            // compares these two pieces of the same polyline.
            LineEnt3d lineEnt = polyline.Explode()[3] as LineEnt3d;
            // ret is assigned here so the colour reflects this pair; earlier results are kept in allPassed.
            ret = polylineSeg1.IsPerpendicularTo(lineEnt);
            allPassed &= ret;
            transformableObj1Id = McObjectId.FromHandle(hObj3);
            transformableEntityPoly = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntityPoly.Transform(invTranslation);
            if (ret)
            {
                transformableEntityPoly.Color = Color.Green;
            }
            else transformableEntityPoly.Color = Color.Red;
            transformableEntityPoly.Update();

            // Third pair: the object 2494 is rotated and its direction is compared with the
            // direction of 2495.
            long hObj5 = 2495L;//Line
            long hObj6 = 2494L;//Vector
            transformableObj1Id = McObjectId.FromHandle(hObj6);
            McDbEntity transformableEntityVector;
            transformableEntityVector = transformableObj1Id.GetObjectOfType<McDbEntity>();
            // The object 2494 is read as an infinite Line3d, and its PointOnLine is the pivot for
            // the 1 radian turn.
            Line3d line3d = GetCurveByHandle(hObj6) as Line3d;
            // The rotation and inverse are recomputed for this pivot and overwrite the matrices of
            // the earlier pairs.
            translation = Matrix3d.Rotation(1, new Vector3d(0, 0, 1), line3d.PointOnLine);
            invTranslation = translation.Inverse();
            transformableEntityVector.Transform(translation);
            transformableEntityVector.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            line3d = GetCurveByHandle(hObj6) as Line3d;
            transformableObj1Id = McObjectId.FromHandle(hObj5);
            // The partner 2495 is read directly as a DbGeometry rather than through
            // GetCurveByHandle, and GetDirection on its geometry supplies a direction vector.
            DbGeometry dbGeom = transformableObj1Id.GetObjectOfType<DbGeometry>();
            // The test here is between two direction vectors, not two curve objects, so only the
            // orientation of 2494 matters and not where it lies.
            ret = line3d.Direction.IsPerpendicularTo(dbGeom.Geometry.GetDirection());
            transformableObj1Id = McObjectId.FromHandle(hObj6);
            transformableEntityVector = transformableObj1Id.GetObjectOfType<McDbEntity>();
            // The object 2494 is turned back by -1 radian about the same point before colouring.
            transformableEntityVector.Transform(invTranslation);
            if (ret)
            {
                transformableEntityVector.Color = Color.Green;
            }
            else transformableEntityVector.Color = Color.Red;
            transformableEntityVector.Update();
            // This last refresh runs after the final colour change and before the result is
            // reported.
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            // The last check is combined with the earlier ones, so the reported result covers
            // every pair.
            ret &= allPassed;
            // Common.SetTestResult receives the combined flag, and the same value is returned to
            // the command caller.
            Common.SetTestResult(ret);
            return ret;
        }
        /// <summary>
        /// Параллельность
        /// </summary>
        [CommandMethod("test_PARALLEL_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_PARALLEL()
        {
            // Uses the same three-pair layout as the perpendicular test: two segments, two pieces
            // of a polyline, and a vector against a line, each with IsParallelTo in place of
            // IsPerpendicularTo.
            long hObj1 = 1846L;
            long hObj2 = 1847L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity;
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            LineSeg3d line1 = GetCurveByHandle(hObj1) as LineSeg3d;
            // The segment 1846 is turned 1 radian about a point on itself. Two parallel segments
            // would end up about 57.3 degrees apart unless the document brings their directions
            // back into line during the refresh.
            Matrix3d translation = Matrix3d.Rotation(1, new Vector3d(0, 0, 1), line1.PointOnLine);
            Matrix3d invTranslation = translation.Inverse();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            line1 = GetCurveByHandle(hObj1) as LineSeg3d;
            LineSeg3d line2 = GetCurveByHandle(hObj2) as LineSeg3d;
            // The 'as LineSeg3d' casts mean both objects must be bounded segments for this pair to
            // run.
            bool ret = line1.IsParallelTo(line2);
            bool allPassed = ret;
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            if (ret)
            {
                transformableEntity.Color = Color.Green;

            }
            else transformableEntity.Color = Color.Red;
            transformableEntity.Update();

            long hObj3 = 2670L;//line
            long hObj4 = 2456L;//polyline
            transformableObj1Id = McObjectId.FromHandle(hObj3);
            McDbEntity transformableEntityPoly;
            transformableEntityPoly = transformableObj1Id.GetObjectOfType<McDbEntity>();
            Polyline3d polyline = GetCurveByHandle(hObj4) as Polyline3d;
            Interval polyInt = polyline.GetInterval();
            // The pivot is again the polyline's start point, the value at the lower end of its
            // parameter interval.
            translation = Matrix3d.Rotation(1, new Vector3d(0, 0, 1), polyline.EvalPoint(polyInt.Lower));
            invTranslation = translation.Inverse();
            transformableEntityPoly.Transform(translation);
            transformableEntityPoly.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            polyline = GetCurveByHandle(hObj4) as Polyline3d;
            LineEnt3d polylineSeg1 = polyline.Explode()[0] as LineEnt3d;
            // Pieces 0 and 2, the first and third, of the exploded polyline are compared, so it
            // needs at least three pieces and both must be straight.
            LineEnt3d lineEnt = polyline.Explode()[2] as LineEnt3d;
            ret = polylineSeg1.IsParallelTo(lineEnt);
            allPassed &= ret;
            transformableObj1Id = McObjectId.FromHandle(hObj3);
            transformableEntityPoly = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntityPoly.Transform(invTranslation);
            if (ret)
            {
                transformableEntityPoly.Color = Color.Green;
            }
            else transformableEntityPoly.Color = Color.Red;
            transformableEntityPoly.Update();

            // The object 2506 is rotated about its own point and its direction is compared with
            // that of 2505.
            long hObj5 = 2505L;//Line
            long hObj6 = 2506L;//Vector
            transformableObj1Id = McObjectId.FromHandle(hObj6);
            McDbEntity transformableEntityVector;
            transformableEntityVector = transformableObj1Id.GetObjectOfType<McDbEntity>();
            // 2506 is read as an infinite Line3d; its Direction is the vector under test.
            Line3d line3d = GetCurveByHandle(hObj6) as Line3d;
            translation = Matrix3d.Rotation(1, new Vector3d(0, 0, 1), line3d.PointOnLine);
            invTranslation = translation.Inverse();
            transformableEntityVector.Transform(translation);
            transformableEntityVector.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            line3d = GetCurveByHandle(hObj6) as Line3d;
            transformableObj1Id = McObjectId.FromHandle(hObj5);
            DbGeometry dbGeom = transformableObj1Id.GetObjectOfType<DbGeometry>();
            // IsParallelTo compares the Direction of 2506 with the direction vector taken from the
            // geometry of 2505.
            ret = line3d.Direction.IsParallelTo(dbGeom.Geometry.GetDirection());
            transformableObj1Id = McObjectId.FromHandle(hObj6);
            transformableEntityVector = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntityVector.Transform(invTranslation);
            if (ret)
            {
                transformableEntityVector.Color = Color.Green;

            }
            else transformableEntityVector.Color = Color.Red;
            transformableEntityVector.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            // As in the perpendicular test, the last check is combined with the earlier ones.
            ret &= allPassed;
            // ret already includes the earlier pairs through allPassed, so the reported result
            // covers all three.
            Common.SetTestResult(ret);
            return ret;
        }

        /// <summary>
        /// Коллинеарность
        /// </summary>
        [CommandMethod("test_COLLINIAR_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_COLLINIAR()
        {
            // A single pair is tested: 1848 is rotated and must stay collinear with 1849.
            long hObj1 = 1848L;
            long hObj2 = 1849L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity;
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            LineEnt3d line1 = GetCurveByHandle(hObj1) as LineEnt3d;
            LineEnt3d line2 = GetCurveByHandle(hObj2) as LineEnt3d;
            // This is a small turn of 0.1 radian, about 5.7 degrees, around a point on line1.
            // Collinear lines share one infinite line, so after the turn the pair passes only if
            // the two lines again lie on a common line once the refresh has run.
            Matrix3d translation = Matrix3d.Rotation(0.1, new Vector3d(0, 0, 1), line1.PointOnLine);
            Matrix3d invTranslation = translation.Inverse();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            line1 = GetCurveByHandle(hObj1) as LineEnt3d;
            line2 = GetCurveByHandle(hObj2) as LineEnt3d;
            // ret is assigned directly here with no running total, since this method has one pair.
            bool ret = line1.IsColinearTo(line2);
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            if (ret)
            {
                transformableEntity.Color = Color.Green;
            }
            else transformableEntity.Color = Color.Red;
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            // The single pair's result is the reported result.
            Common.SetTestResult(ret);
            return ret;
        }

        /// <summary>
        /// Концентричность
        /// </summary>
        [CommandMethod("test_CONCENTRIC_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_CONCENTRIC()
        {
            // ret starts true, and each of the three pairs ANDs its own result into it.
            bool ret = true;

            // One translation by (100, 100, 0) and its inverse (-100, -100, 0) are shared by all
            // three pairs. A circle centred at (0, 0) would move to (100, 100), so its partner's
            // centre must read (100, 100) after the refresh for IsEqualTo to hold.
            Matrix3d translation = Matrix3d.MakeTranslation(100, 100, 0);
            Matrix3d invTranslation = translation.Inverse();
            long hObj1 = 1496L;
            long hObj2 = 1497L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity;
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // Both arcs are read only after the move; no pre-move value is used for this check.
            CircArc3d ac1 = GetCurveByHandle(hObj1) as CircArc3d;
            CircArc3d ac2 = GetCurveByHandle(hObj2) as CircArc3d;
            // IsEqualTo is called here without a tolerance argument, unlike one block of the
            // coincidence test that passes an explicit Tolerance.
            Point3d p1 = ac1.Center;
            bool ravno = p1.IsEqualTo(ac2.Center);
            ret &= ravno;
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            if (ravno)
            {
                transformableEntity.Color = Color.Green;
            }
            else transformableEntity.Color = Color.Red;
            transformableEntity.Update();

            // Second pair, 1498 moved and compared with 1505, using the same matrices as the first
            // pair.
            long hObj3 = 1498L;
            long hObj4 = 1505L;
            transformableObj1Id = McObjectId.FromHandle(hObj3);
            McDbEntity transformableEntity2;
            transformableEntity2 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            // The same translation object is reused, so 1498 moves by the same (100, 100, 0).
            transformableEntity2.Transform(translation);
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            CircArc3d ac3 = GetCurveByHandle(hObj3) as CircArc3d;
            CircArc3d ac4 = GetCurveByHandle(hObj4) as CircArc3d;
            p1 = ac3.Center;
            ravno = p1.IsEqualTo(ac4.Center);
            ret &= ravno;
            transformableObj1Id = McObjectId.FromHandle(hObj3);
            transformableEntity2 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(invTranslation);
            if (ravno)
            {
                transformableEntity2.Color = Color.Green;
            }
            else transformableEntity2.Color = Color.Red;
            transformableEntity2.Update();

            // Third pair, 1508 moved and compared with 1509, with the same test of the centres.
            long hObj5 = 1508L;
            long hObj6 = 1509L;
            transformableObj1Id = McObjectId.FromHandle(hObj5);
            McDbEntity transformableEntity3;
            transformableEntity3 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            // The third entity is moved by the same (100, 100, 0) and later returned by the same
            // inverse.
            transformableEntity3.Transform(translation);
            transformableEntity3.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            CircArc3d ac5 = GetCurveByHandle(hObj5) as CircArc3d;
            CircArc3d ac6 = GetCurveByHandle(hObj6) as CircArc3d;
            p1 = ac5.Center;
            ravno = p1.IsEqualTo(ac6.Center);
            ret &= ravno;
            transformableObj1Id = McObjectId.FromHandle(hObj5);
            transformableEntity3 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity3.Transform(invTranslation);
            if (ravno)
            {
                transformableEntity3.Color = Color.Green;
            }
            else transformableEntity3.Color = Color.Red;
            transformableEntity3.Update();
            // This final UpdateAll after the last colour change is not followed by
            // RaiseCurrentSession, unlike the refreshes between moves.
            McObjectManager.UpdateAll();

            Common.SetTestResult(ret);
            return ret;
        }

        /// <summary>
        /// Горизонтальность
        /// </summary>
        [CommandMethod("test_HORIZONTAL_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_HORIZONTAL()
        {
            // ret starts true and collects the three block results with &=.
            bool ret = true;
            // This is a translation by 100 straight up the y axis. A horizontal relation needs the
            // two compared points to share the same y, so moving one of them by 100 breaks it
            // unless the refresh moves the other as well. The same matrix is used for all three
            // blocks.
            Matrix3d translation = Matrix3d.MakeTranslation(0, 100, 0);
            Matrix3d invTranslation = translation.Inverse();
            long hObj1 = 1555L;
            long hObj2 = 1556L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity;
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // The spline 1555 is the moved object; its start point is compared with the point
            // 1556.
            SplineEnt3d spline1 = GetCurveByHandle(hObj1) as SplineEnt3d;
            Point3d p0 = GetPointByHandle(hObj2);
            // The vector from the point 1556 to the spline's start point must be parallel to the x
            // axis. For example, (5, 3) minus (1, 3) gives (4, 0), which passes, while (5, 103)
            // minus (1, 3) gives (4, 100), which fails.
            Vector3d v1 = spline1.StartPoint - p0;
            bool horiz = v1.IsParallelTo(Vector3d.XAxis);
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            ret &= horiz;
            if (horiz)
            {
                transformableEntity.Color = Color.Green;
            }
            else
                transformableEntity.Color = Color.Red;
            transformableEntity.Update();

            // Second block: 1558 is moved, while the check reads the segment 1557.
            long hObj3 = 1558L;
            long hObj4 = 1557L;
            transformableObj1Id = McObjectId.FromHandle(hObj3);
            McDbEntity transformableEntity2;
            transformableEntity2 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(translation);
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // Only the direction of the segment 1557 is tested: it must lie along the x axis,
            // whatever its position.
            LineSeg3d line1 = GetCurveByHandle(hObj4) as LineSeg3d;
            v1 = line1.Direction;
            // Direction of a LineSeg3d is a vector along the segment; its length does not affect
            // IsParallelTo.
            horiz = v1.IsParallelTo(Vector3d.XAxis);
            transformableObj1Id = McObjectId.FromHandle(hObj3);
            transformableEntity2 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(invTranslation);
            ret &= horiz;
            if (horiz)
            {
                transformableEntity2.Color = Color.Green;
            }
            else
                transformableEntity2.Color = Color.Red;
            transformableEntity2.Update();

            // Third block: point 1559 is moved and compared with point 1560.
            long hObj5 = 1559L;
            long hObj6 = 1560L;
            transformableObj1Id = McObjectId.FromHandle(hObj5);
            McDbEntity transformableEntity3;
            transformableEntity3 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity3.Transform(translation);
            transformableEntity3.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // Both points are read after the move, and their difference must lie along x.
            p0 = GetPointByHandle(hObj5);
            Point3d p1 = GetPointByHandle(hObj6);
            // For p0 at (0, 100) after the move and p1 at (10, 0), v1 is (10, -100), which is not
            // parallel to x.
            v1 = p1 - p0;
            horiz = v1.IsParallelTo(Vector3d.XAxis);
            ret &= horiz;
            transformableObj1Id = McObjectId.FromHandle(hObj5);
            transformableEntity3 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity3.Transform(invTranslation);
            if (horiz)
            {
                transformableEntity3.Color = Color.Green;
            }
            else
                transformableEntity3.Color = Color.Red;
            transformableEntity3.Update();
            McObjectManager.UpdateAll();

            // The three ANDed block results are reported together.
            Common.SetTestResult(ret);
            return ret;
        }

        /// <summary>
        /// Вертикальность
        /// </summary>
        [CommandMethod("test_VERTICAL_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_VERTICAL()
        {
            bool ret = true;
            // This uses the same (0, 100, 0) translation as the horizontal test, but here it moves
            // along the direction being checked. A vertical pair stays vertical even when only one
            // point moved: (2, 0) minus (2, 5) is (0, -5), and after the shift (2, 100) minus (2,
            // 5) is (0, 95), still along y.
            Matrix3d translation = Matrix3d.MakeTranslation(0, 100, 0);
            Matrix3d invTranslation = translation.Inverse();
            long hObj1 = 1608L;
            long hObj2 = 1609L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity;
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            SplineEnt3d spline1 = GetCurveByHandle(hObj1) as SplineEnt3d;
            Point3d p0 = GetPointByHandle(hObj2);
            // The vector runs from the point 1609 to the start of the spline 1608 and must be
            // parallel to Vector3d.YAxis.
            Vector3d v1 = spline1.StartPoint - p0;
            // horiz holds the result of the test against the y axis and is reused by all three
            // blocks.
            bool horiz = v1.IsParallelTo(Vector3d.YAxis);
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            ret &= horiz;
            if (horiz)
            {
                transformableEntity.Color = Color.Green;
            }
            else
                transformableEntity.Color = Color.Red;
            transformableEntity.Update();

            long hObj3 = 1610L;
            long hObj4 = 1611L;
            transformableObj1Id = McObjectId.FromHandle(hObj3);
            McDbEntity transformableEntity2;
            transformableEntity2 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(translation);
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // The segment 1611 is read while 1610 is the moved object; its direction must lie
            // along y.
            LineSeg3d line1 = GetCurveByHandle(hObj4) as LineSeg3d;
            v1 = line1.Direction;
            // This is the same direction test as the horizontal method, with YAxis in place of
            // XAxis.
            horiz = v1.IsParallelTo(Vector3d.YAxis);
            transformableObj1Id = McObjectId.FromHandle(hObj3);
            transformableEntity2 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(invTranslation);
            ret &= horiz;
            if (horiz)
            {
                transformableEntity2.Color = Color.Green;
            }
            else
                transformableEntity2.Color = Color.Red;
            transformableEntity2.Update();

            long hObj5 = 1612L;
            long hObj6 = 1613L;
            transformableObj1Id = McObjectId.FromHandle(hObj5);
            McDbEntity transformableEntity3;
            transformableEntity3 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity3.Transform(translation);
            transformableEntity3.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            p0 = GetPointByHandle(hObj5);
            Point3d p1 = GetPointByHandle(hObj6);
            // The moved point 1612 and the point 1613 must differ only in y.
            v1 = p1 - p0;
            horiz = v1.IsParallelTo(Vector3d.YAxis);
            ret &= horiz;
            transformableObj1Id = McObjectId.FromHandle(hObj5);
            transformableEntity3 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity3.Transform(invTranslation);
            if (horiz)
            {
                transformableEntity3.Color = Color.Green;
            }
            else
                transformableEntity3.Color = Color.Red;
            transformableEntity3.Update();
            McObjectManager.UpdateAll();
            Common.SetTestResult(ret);
            return ret;
        }

        /// <summary>
        /// Касание
        /// </summary>
        [CommandMethod("test_TOUCHING_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_TOUCHING()
        {
            // ret is ANDed with each of the four tangency results.
            bool ret = true;
            bool tangent = false;
            // A Tolerance built with both values at 1E-4 is passed to the intersection, the
            // parameter lookup and the parallel test in every block.
            Tolerance tol = new Tolerance(1E-4, 1E-4);
            Vector3d tangEllip;
            List<Vector3d> arrEllip;
            // paramEllip, arrEllip and tangEllip are reused by all four blocks, including the two
            // circle and arc blocks despite the names.
            double paramEllip = 0;
            // These out values are reused by every block. intersectionCount is overwritten on each IntersectWith
            // call.
            Point3d intPoint1 = new(), intPoint2 = new();
            int intersectionCount = 0;

            long hObj1 = 1704L;
            long hObj2 = 1706L;
            McObjectId objId = McObjectId.FromHandle(hObj1);
            McDbEntity entityObj1 = objId.GetObjectOfType<McDbEntity>();
            // objId is taken back from the entity's own ID so that DbEllipticArc is read from the
            // same object as the McDbEntity just fetched.
            objId = entityObj1.ID;
            DbEllipticArc dbEA = objId.GetObjectOfType<DbEllipticArc>();
            // The elliptic arc is turned 0.1 radian about its own centre, so its centre stays put
            // while its orientation changes.
            Matrix3d translation = Matrix3d.Rotation(0.1, Vector3d.ZAxis, dbEA.Geometry.EllipArc.Center);
            // The inverse turns the arc back by -0.1 radian about the same centre.
            Matrix3d invTranslation = translation.Inverse();
            entityObj1.Transform(translation);
            entityObj1.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            EllipArc3d ellip = GetCurveByHandle(hObj1) as EllipArc3d;
            LineEnt3d line = GetCurveByHandle(hObj2) as LineEnt3d;
            // IntersectWith fills intersectionCount with the number of common points and intPoint1
            // and intPoint2 with those points, using tol for the comparisons.
            ellip.IntersectWith(line, ref intersectionCount, ref intPoint1, ref intPoint2, tol);
            // Tangency is accepted only with exactly one common point. A line crossing the ellipse
            // gives two points and one that misses gives none, and both cases set tangent to
            // false.
            if (intersectionCount == 1)
            {
                // ParamOf turns the touch point into the curve parameter at that spot.
                paramEllip = ellip.ParamOf(intPoint1, tol);
                // EvalPoint with order 1 fills arrEllip with derivative vectors at the parameter;
                // the curve point itself is not used.
                ellip.EvalPoint(paramEllip, 1, out arrEllip);
                // Element 0 of the list is used as the tangent vector at the touch point.
                tangEllip = arrEllip[0];
                // The tangent must be parallel to the line's direction within tol; at a true touch
                // point the curve and the line run the same way.
                tangent = tangEllip.IsParallelTo(line.Direction, tol);
            }
            else tangent = false;

            // ret stays true only while every block so far has been tangent.
            ret = tangent & ret;
            objId = McObjectId.FromHandle(hObj1);
            entityObj1 = objId.GetObjectOfType<McDbEntity>();
            entityObj1.Transform(invTranslation);
            if (tangent)
            {
                entityObj1.Color = Color.Green;
            }
            else
                entityObj1.Color = Color.Red;
            entityObj1.Update();

            long hObj3 = 1705L;
            long hObj4 = 1707L;
            objId = McObjectId.FromHandle(hObj3);
            McDbEntity entityObj2 = objId.GetObjectOfType<McDbEntity>();
            objId = entityObj2.ID;
            DbEllipticArc dbEA2 = objId.GetObjectOfType<DbEllipticArc>();
            // The second arc turns about its own centre, read through its own DbEllipticArc view.
            Matrix3d translation2 = Matrix3d.Rotation(0.1, Vector3d.ZAxis, dbEA2.Geometry.EllipArc.Center);
            Matrix3d invTranslation2 = translation2.Inverse();
            entityObj2.Transform(translation2);
            entityObj2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            EllipArc3d ellip2 = GetCurveByHandle(hObj3) as EllipArc3d;
            LineEnt3d line2 = GetCurveByHandle(hObj4) as LineEnt3d;
            // intersectionCount, intPoint1 and intPoint2 are overwritten by this call with the
            // second pair's values.
            ellip2.IntersectWith(line2, ref intersectionCount, ref intPoint1, ref intPoint2, tol);
            if (intersectionCount == 1)
            {
                paramEllip = ellip2.ParamOf(intPoint1, tol);
                ellip2.EvalPoint(paramEllip, 1, out arrEllip);
                tangEllip = arrEllip[0];
                tangent = tangEllip.IsParallelTo(line2.Direction, tol);
            }
            else tangent = false;

            ret = tangent & ret;
            objId = McObjectId.FromHandle(hObj3);
            entityObj2 = objId.GetObjectOfType<McDbEntity>();
            entityObj2.Transform(invTranslation2);
            if (tangent)
            {
                entityObj2.Color = Color.Green;
            }
            else
                entityObj2.Color = Color.Red;
            entityObj2.Update();


            long hObj5 = 1702L;
            long hObj6 = 1708L;
            objId = McObjectId.FromHandle(hObj5);
            McDbEntity entityObj3 = objId.GetObjectOfType<McDbEntity>();
            objId = entityObj3.ID;
            DbCircle dbC = objId.GetObjectOfType<DbCircle>();
            // Scaling by 2 about the centre doubles the radius. A circle of radius 10 at the
            // origin touching the line y = 10 becomes radius 20 and would cut that line at x =
            // ±17.32, where its tangent is not along the line.
            Matrix3d translation3 = Matrix3d.Scaling(2, dbC.Geometry.CircArc.Center);
            Matrix3d invTranslation3 = translation3.Inverse();
            entityObj3.Transform(translation3);
            entityObj3.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            CircArc3d ac1 = GetCurveByHandle(hObj5) as CircArc3d;
            LineEnt3d line3 = GetCurveByHandle(hObj6) as LineEnt3d;
            // The circle, now a CircArc3d, is intersected with the line using the same tol.
            ac1.IntersectWith(line3, ref intersectionCount, ref intPoint1, ref intPoint2, tol);
            // This block accepts any positive count, not just exactly one, so two crossing points
            // still reach the tangent test, which then runs on intPoint1 only.
            if (intersectionCount > 0)
            {
                paramEllip = ac1.ParamOf(intPoint1, tol);
                ac1.EvalPoint(paramEllip, 1, out arrEllip);
                tangEllip = arrEllip[0];
                tangent = tangEllip.IsParallelTo(line3.Direction, tol);
            }
            else tangent = false;

            ret = tangent & ret;
            objId = McObjectId.FromHandle(hObj5);
            entityObj3 = objId.GetObjectOfType<McDbEntity>();
            entityObj3.Transform(invTranslation3);
            if (tangent)
            {
                entityObj3.Color = Color.Green;
            }
            else
                entityObj3.Color = Color.Red;
            entityObj3.Update();

            long hObj7 = 1703L;
            long hObj8 = 1709L;
            objId = McObjectId.FromHandle(hObj7);
            McDbEntity entityObj4 = objId.GetObjectOfType<McDbEntity>();
            objId = entityObj4.ID;
            DbCircArc dbC2 = objId.GetObjectOfType<DbCircArc>();
            // The scaling centre comes from the DbCircArc view of the same entity; the inverse
            // scales by 0.5 about that centre.
            Matrix3d translation4 = Matrix3d.Scaling(2, dbC2.Geometry.CircArc.Center);
            Matrix3d invTranslation4 = translation4.Inverse();
            entityObj4.Transform(translation4);
            entityObj4.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            CircArc3d ac2 = GetCurveByHandle(hObj7) as CircArc3d;
            LineEnt3d line4 = GetCurveByHandle(hObj8) as LineEnt3d;
            ac2.IntersectWith(line4, ref intersectionCount, ref intPoint1, ref intPoint2, tol);
            // Like the elliptic blocks, this block requires exactly one common point.
            if (intersectionCount == 1)
            {
                paramEllip = ac2.ParamOf(intPoint1, tol);
                ac2.EvalPoint(paramEllip, 1, out arrEllip);
                tangEllip = arrEllip[0];
                tangent = tangEllip.IsParallelTo(line4.Direction, tol);
            }
            else tangent = false;

            ret = tangent & ret;
            objId = McObjectId.FromHandle(hObj7);
            entityObj4 = objId.GetObjectOfType<McDbEntity>();
            entityObj4.Transform(invTranslation4);
            if (tangent)
            {
                entityObj4.Color = Color.Green;
            }
            else
                entityObj4.Color = Color.Red;
            entityObj4.Update();
            McObjectManager.UpdateAll();
            // The four tangency results, ANDed together, are reported.
            Common.SetTestResult(ret);
            return ret;
        }
        /// <summary>
        /// Симметрия
        /// </summary>
        [CommandMethod("test_SYMMETRY_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_SYMMETRY()
        {
            // ret collects every block; equal holds the result of the current block and sets its
            // colour.
            bool ret = true;
            bool equal = true;
            // dTol3d, a tolerance from the library service, is used for the distance and radius
            // comparisons below.
            double tol = Pelvira.Mc3D.Service.dTol3d;

            // Для разных типов кривых относительно прямой
            long hObj1 = 1215L;
            // The first block uses three objects: segments 1215 and 1216 are the mirrored pair,
            // and 1223 is the axis.
            long hObj3 = 1223L;
            long hObj7 = 1216L;
            McObjectId objId = McObjectId.FromHandle(hObj7);
            McDbEntity entityObj1 = objId.GetObjectOfType<McDbEntity>();
            objId = entityObj1.ID;
            DbLine dbLine = objId.GetObjectOfType<DbLine>();
            // Segment 1216 is turned 0.1 radian about a point on itself; afterwards it and 1215
            // are extended to infinite lines and intersected.
            Matrix3d translation = Matrix3d.Rotation(0.1, Vector3d.ZAxis, dbLine.Geometry.LineSeg.PointOnLine);
            Matrix3d invtranslation = translation.Inverse();
            entityObj1.Transform(translation);
            entityObj1.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            LineSeg3d lineSeg1 = GetCurveByHandle(hObj1) as LineSeg3d;
            LineSeg3d lineSeg3 = GetCurveByHandle(hObj7) as LineSeg3d;
            LineSeg3d lineSeg5 = GetCurveByHandle(hObj3) as LineSeg3d;
            Point3d intPnt = new Point3d();
            // Two lines mirrored across an axis meet on that axis, so the meeting point of the
            // lines through 1215 and 1216 must lie on the line through 1223. The result point is
            // written into intPnt by ref.
            lineSeg1.Line.IntersectWith(lineSeg3.Line, ref intPnt);
            // For the axis y = 0, the lines y = x - 1 and y = -x + 1 meet at (1, 0), which lies on
            // the axis.
            equal = lineSeg5.Line.IsOn(intPnt);
            ret = equal & ret;
            // The moved object, 1216, is rotated back and coloured.
            objId = McObjectId.FromHandle(hObj7);
            entityObj1 = objId.GetObjectOfType<McDbEntity>();
            entityObj1.Transform(invtranslation);
            if (equal)
                entityObj1.Color = Color.Green;
            else
                entityObj1.Color = Color.Red;
            entityObj1.Update();

            // Second block: elliptic arcs 1207 and 1208 mirrored across the segment 1227, with
            // 1207 turned.
            long hObj2 = 1207L;
            long hObj4 = 1227L;
            long hObj8 = 1208L;
            objId = McObjectId.FromHandle(hObj2);
            McDbEntity entityObj2 = objId.GetObjectOfType<McDbEntity>();
            objId = entityObj2.ID;
            DbEllipticArc dbEA = objId.GetObjectOfType<DbEllipticArc>();
            Matrix3d translation2 = Matrix3d.Rotation(0.1, Vector3d.ZAxis, dbEA.Geometry.EllipArc.Center);
            Matrix3d invtranslation2 = translation2.Inverse();
            entityObj2.Transform(translation2);
            entityObj2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            EllipArc3d ellip1 = GetCurveByHandle(hObj2) as EllipArc3d;
            EllipArc3d ellip2 = GetCurveByHandle(hObj8) as EllipArc3d;
            LineSeg3d lineSeg4 = GetCurveByHandle(hObj4) as LineSeg3d;
            // Проверка симметричности на равенство осей эллипсов и окружностей
            equal = true;
            // Mirroring builds the reflection matrix across the infinite line of segment 1227.
            Matrix3d symmetryMat = Matrix3d.Mirroring(lineSeg4.Line);
            // Reflecting each axis of ellip2 must give a direction parallel to the matching axis
            // of ellip1. Across the x axis, a major axis along (1, 1, 0) reflects to (1, -1, 0),
            // so ellip1's major axis must point that way.
            if (!ellip1.MajorAxis.IsParallelTo(ellip2.MajorAxis.TransformBy(symmetryMat)))
                equal = false;
            if (!ellip1.MinorAxis.IsParallelTo(ellip2.MinorAxis.TransformBy(symmetryMat)))
                equal = false;
            // Equal distances of the two centres from the axis complete the check; the axis
            // lengths and the side each centre lies on are not compared.
            double dist1 = lineSeg4.DistanceTo(ellip1.Center);
            double dist2 = lineSeg4.DistanceTo(ellip2.Center);
            // A difference above tol fails the block; a difference exactly equal to tol still
            // passes.
            if (System.Math.Abs(dist1 - dist2) > tol)
                equal = false;
            ret = equal & ret;
            objId = McObjectId.FromHandle(hObj2);
            entityObj2 = objId.GetObjectOfType<McDbEntity>();
            entityObj2.Transform(invtranslation2);
            if (equal)
                entityObj2.Color = Color.Green;
            else
                entityObj2.Color = Color.Red;
            entityObj2.Update();


            // Third block: elliptic arcs 1209 and 1210 across segment 1226, handled like the
            // second.
            long hObj9 = 1209L;
            long hObj11 = 1226L;
            long hObj12 = 1210L;
            objId = McObjectId.FromHandle(hObj9);
            McDbEntity entityObj3 = objId.GetObjectOfType<McDbEntity>();
            objId = entityObj3.ID;
            DbEllipticArc dbEA2 = objId.GetObjectOfType<DbEllipticArc>();
            Matrix3d translation3 = Matrix3d.Rotation(0.1, Vector3d.ZAxis, dbEA2.Geometry.EllipArc.Center);
            Matrix3d invtranslation3 = translation3.Inverse();
            entityObj3.Transform(translation3);
            entityObj3.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            EllipArc3d ellip3 = GetCurveByHandle(hObj9) as EllipArc3d;
            EllipArc3d ellip4 = GetCurveByHandle(hObj12) as EllipArc3d;
            LineSeg3d lineSeg6 = GetCurveByHandle(hObj11) as LineSeg3d;
            // Проверка симметричности на равенство осей эллипсов и окружностей
            equal = true;
            // A fresh mirroring matrix is built for this block's axis line.
            Matrix3d symmetryMat2 = Matrix3d.Mirroring(lineSeg6.Line);
            if (!ellip3.MajorAxis.IsParallelTo(ellip4.MajorAxis.TransformBy(symmetryMat2)))
                equal = false;
            if (!ellip3.MinorAxis.IsParallelTo(ellip4.MinorAxis.TransformBy(symmetryMat2)))
                equal = false;
            double dist3 = lineSeg6.DistanceTo(ellip3.Center);
            double dist4 = lineSeg6.DistanceTo(ellip4.Center);
            if (System.Math.Abs(dist3 - dist4) > tol)
                equal = false;
            ret = equal & ret;
            objId = McObjectId.FromHandle(hObj9);
            entityObj3 = objId.GetObjectOfType<McDbEntity>();
            entityObj3.Transform(invtranslation3);
            if (equal)
                entityObj3.Color = Color.Green;
            else
                entityObj3.Color = Color.Red;
            entityObj3.Update();


            // Fourth block: circles 1211 and 1212 across segment 1225, with 1211 shifted.
            long hObj13 = 1211L;
            long hObj14 = 1225L;
            long hObj15 = 1212L;
            objId = McObjectId.FromHandle(hObj13);
            McDbEntity entityObj4 = objId.GetObjectOfType<McDbEntity>();
            // 1211 is shifted by (1, 1, 0) rather than rotated, since turning a circle about its
            // centre would not move it.
            Matrix3d translation4 = Matrix3d.MakeTranslation(1, 1, 0);
            Matrix3d invTranslation4 = translation4.Inverse();
            entityObj4.Transform(translation4);
            entityObj4.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            CircArc3d ac1 = GetCurveByHandle(hObj13) as CircArc3d;
            CircArc3d ac2 = GetCurveByHandle(hObj15) as CircArc3d;
            LineSeg3d lineSeg7 = GetCurveByHandle(hObj14) as LineSeg3d;
            equal = true;
            // Mirrored circles have equal radii and centres at equal distance from the axis; these
            // two conditions are tested, not which side each centre lies on.
            if (System.Math.Abs(ac1.Radius - ac2.Radius) > tol)
                equal = false;
            // Distances are taken from segment 1225 to each centre, using LineSeg3d.DistanceTo.
            double dist5 = lineSeg7.DistanceTo(ac1.Center);
            double dist6 = lineSeg7.DistanceTo(ac2.Center);
            if (System.Math.Abs(dist5 - dist6) > tol)
                equal = false;
            ret = equal & ret;
            objId = McObjectId.FromHandle(hObj13);
            entityObj4 = objId.GetObjectOfType<McDbEntity>();
            entityObj4.Transform(invTranslation4);
            if (equal)
                entityObj4.Color = Color.Green;
            else
                entityObj4.Color = Color.Red;
            entityObj4.Update();


            // Fifth block: circles 1213 and 1214 across segment 1224, with the same radius and
            // distance tests.
            long hObj16 = 1213L;
            long hObj17 = 1224L;
            long hObj18 = 1214L;
            objId = McObjectId.FromHandle(hObj16);
            McDbEntity entityObj5 = objId.GetObjectOfType<McDbEntity>();
            Matrix3d translation5 = Matrix3d.MakeTranslation(1, 1, 0);
            Matrix3d invTranslation5 = translation5.Inverse();
            entityObj5.Transform(translation5);
            entityObj5.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            CircArc3d ac3 = GetCurveByHandle(hObj16) as CircArc3d;
            CircArc3d ac4 = GetCurveByHandle(hObj18) as CircArc3d;
            LineSeg3d lineSeg8 = GetCurveByHandle(hObj17) as LineSeg3d;
            equal = true;
            if (System.Math.Abs(ac3.Radius - ac4.Radius) > tol)
                equal = false;
            double dist7 = lineSeg8.DistanceTo(ac3.Center);
            double dist8 = lineSeg8.DistanceTo(ac4.Center);
            if (System.Math.Abs(dist7 - dist8) > tol)
                equal = false;
            ret = equal & ret;
            objId = McObjectId.FromHandle(hObj16);
            entityObj5 = objId.GetObjectOfType<McDbEntity>();
            entityObj5.Transform(invTranslation5);
            if (equal)
                entityObj5.Color = Color.Green;
            else
                entityObj5.Color = Color.Red;
            entityObj5.Update();



            // Sixth block: point 1221 is shifted, and the start of spline 1218 must be its mirror
            // image across segment 1222.
            long hObj19 = 1221L;
            long hObj20 = 1218L;
            long hObj21 = 1222L;
            objId = McObjectId.FromHandle(hObj19);
            McDbEntity entityObj6 = objId.GetObjectOfType<McDbEntity>();
            Matrix3d translation6 = Matrix3d.MakeTranslation(1, 1, 0);
            Matrix3d invTranslation6 = translation6.Inverse();
            entityObj6.Transform(translation6);
            entityObj6.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // ptEllip1 is the point 1221 read after the shift.
            Point3d ptEllip1 = GetPointByHandle(hObj19);
            SplineEnt3d spline1 = GetCurveByHandle(hObj20) as SplineEnt3d;
            LineSeg3d lineSeg9 = GetCurveByHandle(hObj21) as LineSeg3d;
            // First condition: the point and the spline start lie at equal distances from the
            // axis.
            double dist9 = lineSeg9.DistanceTo(ptEllip1);
            double dist10 = lineSeg9.DistanceTo(spline1.StartPoint);
            equal = System.Math.Abs(dist9 - dist10) < tol;
            ret = equal & ret;
            // Second condition: the two points must be 2 × dist10 apart. Together with equal
            // distances, this forces the segment between them to cross the axis at right angles at
            // its midpoint. For the axis y = 0, (3, 2) and (3, -2) are both 2 away and 4 apart,
            // which passes, while (3, 2) and (5, 2) are 2 away but only 2 apart, which fails.
            Point3d ptEllip2 = spline1.StartPoint;
            dist9 = ptEllip2.DistanceTo(ptEllip1);
            // equal is overwritten here, so the colour shows only the separation test, while ret
            // has received both results.
            equal = System.Math.Abs(dist9 - 2 * dist10) < tol;
            ret = equal & ret;
            objId = McObjectId.FromHandle(hObj19);
            entityObj6 = objId.GetObjectOfType<McDbEntity>();
            entityObj6.Transform(invTranslation6);
            if (equal)
                entityObj6.Color = Color.Green;
            else
                entityObj6.Color = Color.Red;
            entityObj6.Update();


            // Seventh block: object 2807 is shifted, and arcs taken from polylines 2767 and 2803
            // are compared about segment 2805.
            long hObj22 = 2807L;
            long hObj23 = 2767L;
            long hObj24 = 2803L;
            long hObj25 = 2805L;
            objId = McObjectId.FromHandle(hObj22);
            McDbEntity entityObj7 = objId.GetObjectOfType<McDbEntity>();
            Matrix3d translation7 = Matrix3d.MakeTranslation(1, 1, 0);
            Matrix3d invTranslation7 = translation7.Inverse();
            entityObj7.Transform(translation7);
            entityObj7.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Polyline3d poly1 = GetCurveByHandle(hObj23) as Polyline3d;
            Polyline3d poly2 = GetCurveByHandle(hObj24) as Polyline3d;
            // Piece 2, the third piece of each exploded polyline, must be an arc for the cast to
            // give a value.
            CircArc3d ac5 = poly1.Explode()[2] as CircArc3d;
            CircArc3d ac6 = poly2.Explode()[2] as CircArc3d;
            // Radius and centre distance are then compared as in the circle blocks.
            LineSeg3d lineSeg10 = GetCurveByHandle(hObj25) as LineSeg3d;
            equal = true;
            if (System.Math.Abs(ac5.Radius - ac6.Radius) > tol)
                equal = false;
            double dist11 = lineSeg10.DistanceTo(ac5.Center);
            double dist12 = lineSeg10.DistanceTo(ac6.Center);
            if (System.Math.Abs(dist11 - dist12) > tol)
                equal = false;
            ret = equal & ret;
            objId = McObjectId.FromHandle(hObj22);
            entityObj7 = objId.GetObjectOfType<McDbEntity>();
            entityObj7.Transform(invTranslation7);
            if (equal)
                entityObj7.Color = Color.Green;
            else
                entityObj7.Color = Color.Red;
            entityObj7.Update();

            // Eighth block: object 2806 is shifted, and the first segments of polylines 2695 and
            // 2731 are tested against segment 2804.
            long hObj26 = 2806L;
            long hObj27 = 2695L;
            long hObj28 = 2731L;
            long hObj29 = 2804L;
            objId = McObjectId.FromHandle(hObj26);
            McDbEntity entityObj8 = objId.GetObjectOfType<McDbEntity>();
            Matrix3d translation8 = Matrix3d.MakeTranslation(1, 1, 0);
            Matrix3d invTranslation8 = translation8.Inverse();
            entityObj8.Transform(translation8);
            entityObj8.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Polyline3d poly3 = GetCurveByHandle(hObj27) as Polyline3d;
            Polyline3d poly4 = GetCurveByHandle(hObj28) as Polyline3d;
            // Piece 0 of each polyline, its first segment, is extended and intersected as in the
            // first block.
            LineSeg3d lineSeg11 = poly3.Explode()[0] as LineSeg3d;
            LineSeg3d lineSeg12 = poly4.Explode()[0] as LineSeg3d;
            LineSeg3d lineSeg13 = GetCurveByHandle(hObj29) as LineSeg3d;
            Point3d intPnt2 = new Point3d();
            // The meeting point must lie on the infinite line through 2804.
            lineSeg11.Line.IntersectWith(lineSeg12.Line, ref intPnt2);
            equal = lineSeg13.Line.IsOn(intPnt2);
            ret = equal & ret;
            objId = McObjectId.FromHandle(hObj26);
            entityObj8 = objId.GetObjectOfType<McDbEntity>();
            entityObj8.Transform(invTranslation8);
            if (equal)
                entityObj8.Color = Color.Green;
            else
                entityObj8.Color = Color.Red;
            entityObj8.Update();
            McObjectManager.UpdateAll();
            // All eight block results, ANDed together, are reported.
            Common.SetTestResult(ret);
            return ret;
        }
        /// <summary>
        /// Равенство
        /// </summary>
        [CommandMethod("test_EQUAL_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_EQUAL()
        {
            // ret collects the three pairs.
            bool ret = true;
            double tol = Pelvira.Mc3D.Service.dTol3d;

            long hObj1 = 1759L;
            long hObj2 = 1760L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity;
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            LineSeg3d lineSeg1 = GetCurveByHandle(hObj1) as LineSeg3d;
            // Segment 1759 is turned 0.1 radian about a point on itself; a rotation on its own
            // keeps the segment's length.
            Matrix3d translation = Matrix3d.Rotation(0.1, Vector3d.ZAxis, lineSeg1.PointOnLine);
            Matrix3d invTranslation = translation.Inverse();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            lineSeg1 = GetCurveByHandle(hObj1) as LineSeg3d;
            LineSeg3d lineSeg2 = GetCurveByHandle(hObj2) as LineSeg3d;
            // Lengths are compared with a strict < tol, so a difference exactly equal to tol
            // fails.
            bool eq = System.Math.Abs(lineSeg1.Length - lineSeg2.Length) < tol;
            ret = eq & ret;
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            if (eq)
            {
                transformableEntity.Color = Color.Green;
            }
            else
                transformableEntity.Color = Color.Red;
            transformableEntity.Update();


            long hObj3 = 1757L;
            long hObj4 = 1758L;
            McObjectId transformableObj2Id = McObjectId.FromHandle(hObj3);
            McDbEntity transformableEntity2;
            transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            CircArc3d ac1 = GetCurveByHandle(hObj3) as CircArc3d;
            // Scaling by 2 about the arc's centre doubles its radius, for example from 5 to 10.
            // With a partner of radius 5, this pair passes only if the radii match again after the
            // refresh.
            Matrix3d translation2 = Matrix3d.Scaling(2, ac1.Center);
            Matrix3d invTranslation2 = translation2.Inverse();
            transformableEntity2.Transform(translation2);
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            ac1 = GetCurveByHandle(hObj3) as CircArc3d;
            CircArc3d ac2 = GetCurveByHandle(hObj4) as CircArc3d;
            // ac1 is re-read after the refresh, so the scaled radius, or whatever the document
            // made of it, is what gets compared.
            eq = System.Math.Abs(ac1.Radius - ac2.Radius) < tol;
            ret = eq & ret;
            transformableObj2Id = McObjectId.FromHandle(hObj3);
            transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(invTranslation2);
            if (eq)
            {
                transformableEntity2.Color = Color.Green;
            }
            else
                transformableEntity2.Color = Color.Red;
            transformableEntity2.Update();


            long hObj5 = 1761L;
            long hObj6 = 1762L;
            McObjectId transformableObj3Id = McObjectId.FromHandle(hObj5);
            McDbEntity transformableEntity3;
            transformableEntity3 = transformableObj3Id.GetObjectOfType<McDbEntity>();
            CircArc3d ac3 = GetCurveByHandle(hObj5) as CircArc3d;
            // The third pair scales arc 1761 by 2 about its centre in the same way and compares it
            // with 1762.
            Matrix3d translation3 = Matrix3d.Scaling(2, ac3.Center);
            Matrix3d invTranslation3 = translation3.Inverse();
            transformableEntity3.Transform(translation3);
            transformableEntity3.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            ac3 = GetCurveByHandle(hObj5) as CircArc3d;
            CircArc3d ac4 = GetCurveByHandle(hObj6) as CircArc3d;
            eq = System.Math.Abs(ac3.Radius - ac4.Radius) < tol;
            ret = eq & ret;
            transformableObj3Id = McObjectId.FromHandle(hObj5);
            transformableEntity3 = transformableObj3Id.GetObjectOfType<McDbEntity>();
            transformableEntity3.Transform(invTranslation3);
            if (eq)
            {
                transformableEntity3.Color = Color.Green;
            }
            else
                transformableEntity3.Color = Color.Red;
            transformableEntity3.Update();
            McObjectManager.UpdateAll();
            // The three equality results, ANDed together, are reported.
            Common.SetTestResult(ret);
            return ret;
        }
        /// <summary>
        /// Совпадение
        /// </summary>
        [CommandMethod("test_coincidence_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_coincidence()
        {
            // Every block below moves a point object and tests whether a matching location on a
            // curve still coincides with it.
            bool ret = true;
            bool isOn = true;
            double tol = Pelvira.Mc3D.Service.dTol3d;

            // Конечные точки сплайна и точка
            long hObj1 = 1397L;
            // Here the moved object is the point 1418; its partner, the spline 1397, is read after
            // the refresh.
            long hObj2 = 1418L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj2);
            McDbEntity transformableEntity;
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            // This is a shift of (5, 5, 0). A point at a spline start of (0, 0) would end at (5,
            // 5) and fail IsEqualTo unless the spline start followed it.
            Matrix3d translation = Matrix3d.MakeTranslation(5, 5, 0);
            Matrix3d invTranslation = translation.Inverse();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point2 = GetPointByHandle(hObj2);
            SplineEnt3d spline1 = GetCurveByHandle(hObj1) as SplineEnt3d;
            // The spline's start point must equal the moved point.
            isOn = spline1.StartPoint.IsEqualTo(point2);

            ret &= isOn;
            transformableObj1Id = McObjectId.FromHandle(hObj2);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            if (isOn)
                transformableEntity.Color = Color.Green;
            else
                transformableEntity.Color = Color.Red;
            transformableEntity.Update();

            // Точка и концы прямых
            long hObj3 = 1399L;
            // The point 1419 is shifted by (5, 5, 0), and the end of segment 1399 must coincide
            // with it.
            long hObj4 = 1419L;
            McObjectId transformableObj2Id = McObjectId.FromHandle(hObj4);
            McDbEntity transformableEntity2;
            transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            Matrix3d translation2 = Matrix3d.MakeTranslation(5, 5, 0);
            Matrix3d invTranslation2 = translation2.Inverse();
            transformableEntity2.Transform(translation2);
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point4 = GetPointByHandle(hObj4);
            LineSeg3d lineSeg1 = GetCurveByHandle(hObj3) as LineSeg3d;
            // Only EndPoint is compared, so the start of the segment plays no part.
            isOn = lineSeg1.EndPoint.IsEqualTo(point4);

            ret &= isOn;
            transformableObj2Id = McObjectId.FromHandle(hObj4);
            transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(invTranslation2);
            if (isOn)
                transformableEntity2.Color = Color.Green;
            else
                transformableEntity2.Color = Color.Red;
            transformableEntity2.Update();

            // Произвольная точка и точка на прямой
            long hObj5 = 1400L;
            long hObj6 = 1420L;
            McObjectId transformableObj3Id = McObjectId.FromHandle(hObj6);
            McDbEntity transformableEntity3;
            transformableEntity3 = transformableObj3Id.GetObjectOfType<McDbEntity>();
            // A larger shift of (50, 50, 0) is used in this and most later blocks.
            Matrix3d translation3 = Matrix3d.MakeTranslation(50, 50, 0);
            Matrix3d invTranslation3 = translation3.Inverse();
            transformableEntity3.Transform(translation3);
            transformableEntity3.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point6 = GetPointByHandle(hObj6);
            LineSeg3d lineSeg2 = GetCurveByHandle(hObj5) as LineSeg3d;
            // IsOn accepts any point along segment 1400, not a particular one.
            isOn = lineSeg2.IsOn(point6);

            ret &= isOn;
            transformableObj3Id = McObjectId.FromHandle(hObj6);
            transformableEntity3 = transformableObj3Id.GetObjectOfType<McDbEntity>();
            transformableEntity3.Transform(invTranslation3);
            if (isOn)
                transformableEntity3.Color = Color.Green;
            else
                transformableEntity3.Color = Color.Red;
            transformableEntity3.Update();

            // Центр дуги и точка
            long hObj7 = 1401L;
            // The point 1421 is shifted, and the centre of arc 1401 must coincide with it.
            long hObj8 = 1421L;
            McObjectId transformableObj4Id = McObjectId.FromHandle(hObj8);
            McDbEntity transformableEntity4;
            transformableEntity4 = transformableObj4Id.GetObjectOfType<McDbEntity>();
            Matrix3d translation4 = Matrix3d.MakeTranslation(50, 50, 0);
            Matrix3d invTranslation4 = translation4.Inverse();
            transformableEntity4.Transform(translation4);
            transformableEntity4.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point8 = GetPointByHandle(hObj8);
            CircArc3d ac1 = GetCurveByHandle(hObj7) as CircArc3d;
            // For a point moved from (0, 0) to (50, 50), the arc centre must read (50, 50).
            isOn = ac1.Center.IsEqualTo(point8);

            ret &= isOn;
            transformableObj4Id = McObjectId.FromHandle(hObj8);
            transformableEntity4 = transformableObj4Id.GetObjectOfType<McDbEntity>();
            transformableEntity4.Transform(invTranslation4);
            if (isOn)
                transformableEntity4.Color = Color.Green;
            else
                transformableEntity4.Color = Color.Red;
            transformableEntity4.Update();

            // Точка на окружности и точка
            long hObj9 = 1404L;
            // The point 1454 is shifted, and it must lie somewhere on the circle 1404.
            long hObj10 = 1454L;
            McObjectId transformableObj5Id = McObjectId.FromHandle(hObj10);
            McDbEntity transformableEntity5;
            transformableEntity5 = transformableObj5Id.GetObjectOfType<McDbEntity>();
            Matrix3d translation5 = Matrix3d.MakeTranslation(50, 50, 0);
            Matrix3d invTranslation5 = translation5.Inverse();
            transformableEntity5.Transform(translation5);
            transformableEntity5.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point10 = GetPointByHandle(hObj10);
            CircArc3d ac2 = GetCurveByHandle(hObj9) as CircArc3d;
            // IsOn on the circle tests membership only, so the point may sit anywhere on the
            // circle.
            isOn = ac2.IsOn(point10);

            ret &= isOn;
            transformableObj5Id = McObjectId.FromHandle(hObj10);
            transformableEntity5 = transformableObj5Id.GetObjectOfType<McDbEntity>();
            transformableEntity5.Transform(invTranslation5);
            if (isOn)
                transformableEntity5.Color = Color.Green;
            else
                transformableEntity5.Color = Color.Red;
            transformableEntity5.Update();

            // Конечная точка дуги и конечная точка дуги
            long hObj11 = 1402L;
            // The point 1422 is shifted, and the end point of arc 1402 must match it.
            long hObj12 = 1422L;
            McObjectId transformableObj6Id = McObjectId.FromHandle(hObj12);
            McDbEntity transformableEntity6;
            transformableEntity6 = transformableObj6Id.GetObjectOfType<McDbEntity>();
            transformableEntity6.Update();
            Matrix3d translation6 = Matrix3d.MakeTranslation(50, 50, 0);
            Matrix3d invTranslation6 = translation6.Inverse();
            transformableEntity6.Transform(translation6);
            transformableEntity6.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point12 = GetPointByHandle(hObj12);
            CircArc3d ac3 = GetCurveByHandle(hObj11) as CircArc3d;
            // Only this block passes an explicit Tolerance, built from the single value 1E-6, to
            // IsEqualTo; the other blocks call it without one.
            Tolerance gTol = new Tolerance(1E-6);
            isOn = ac3.EndPoint.IsEqualTo(point12, gTol);

            ret &= isOn;
            transformableObj6Id = McObjectId.FromHandle(hObj12);
            transformableEntity6 = transformableObj6Id.GetObjectOfType<McDbEntity>();
            transformableEntity6.Transform(invTranslation6);
            if (isOn)
                transformableEntity6.Color = Color.Green;
            else
                transformableEntity6.Color = Color.Red;
            transformableEntity6.Update();


            // Центр дуги эллипса и точка
            long hObj13 = 1405L;
            // The point 1425 is shifted, and the centre of elliptic arc 1405 must coincide with
            // it.
            long hObj14 = 1425L;
            McObjectId transformableObj7Id = McObjectId.FromHandle(hObj14);
            McDbEntity transformableEntity7;
            transformableEntity7 = transformableObj7Id.GetObjectOfType<McDbEntity>();
            Matrix3d translation7 = Matrix3d.MakeTranslation(50, 50, 0);
            Matrix3d invTranslation7 = translation7.Inverse();
            transformableEntity7.Transform(translation7);
            transformableEntity7.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point14 = GetPointByHandle(hObj14);
            EllipArc3d ellip1 = GetCurveByHandle(hObj13) as EllipArc3d;
            // The elliptic arc's Center is compared with the moved point.
            isOn = ellip1.Center.IsEqualTo(point14);

            ret &= isOn;
            transformableObj7Id = McObjectId.FromHandle(hObj14);
            transformableEntity7 = transformableObj7Id.GetObjectOfType<McDbEntity>();
            transformableEntity7.Transform(invTranslation7);
            if (isOn)
                transformableEntity7.Color = Color.Green;
            else
                transformableEntity7.Color = Color.Red;
            transformableEntity7.Update();


            // Конечная точка дуги эллипса и конечная точка дуги эллипса
            long hObj15 = 1406L;
            // The point 1426 is shifted, and the end point of elliptic arc 1406 must match it.
            long hObj16 = 1426L;
            McObjectId transformableObj8Id = McObjectId.FromHandle(hObj16);
            McDbEntity transformableEntity8;
            transformableEntity8 = transformableObj8Id.GetObjectOfType<McDbEntity>();
            Matrix3d translation8 = Matrix3d.MakeTranslation(50, 50, 0);
            Matrix3d invTranslation8 = translation8.Inverse();
            transformableEntity8.Transform(translation8);
            transformableEntity8.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point16 = GetPointByHandle(hObj16);
            EllipArc3d ellip2 = GetCurveByHandle(hObj15) as EllipArc3d;
            // Only the end point is compared, not the start.
            isOn = ellip2.EndPoint.IsEqualTo(point16);

            ret &= isOn;
            transformableObj8Id = McObjectId.FromHandle(hObj16);
            transformableEntity8 = transformableObj8Id.GetObjectOfType<McDbEntity>();
            transformableEntity8.Transform(invTranslation8);
            if (isOn)
                transformableEntity8.Color = Color.Green;
            else
                transformableEntity8.Color = Color.Red;
            transformableEntity8.Update();

            // Произвольная точка и точка на эллипсе
            long hObj17 = 1407L;
            // The point 1427 is shifted, and it must lie on the ellipse 1407.
            long hObj18 = 1427L;
            McObjectId transformableObj9Id = McObjectId.FromHandle(hObj18);
            McDbEntity transformableEntity9;
            transformableEntity9 = transformableObj9Id.GetObjectOfType<McDbEntity>();
            // This block uses a smaller shift of (1, 1, 0).
            Matrix3d translation9 = Matrix3d.MakeTranslation(1, 1, 0);
            Matrix3d invTranslation9 = translation9.Inverse();
            transformableEntity9.Transform(translation9);
            transformableEntity9.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point18 = GetPointByHandle(hObj18);
            ellip1 = GetCurveByHandle(hObj17) as EllipArc3d;
            // ellip1 is reused for a different object, 1407, read after this refresh.
            isOn = ellip1.IsOn(point18);

            ret &= isOn;
            transformableObj9Id = McObjectId.FromHandle(hObj18);
            transformableEntity9 = transformableObj9Id.GetObjectOfType<McDbEntity>();
            transformableEntity9.Transform(invTranslation9);
            if (isOn)
                transformableEntity9.Color = Color.Green;
            else
                transformableEntity9.Color = Color.Red;
            transformableEntity9.Update();

            // Середина прямой и сплайна
            long hObj19 = 1411L;
            // Segment 1413 is the moved object here, and spline 1411 is its partner.
            long hObj20 = 1413L;
            McObjectId transformableObj10Id = McObjectId.FromHandle(hObj20);
            McDbEntity transformableEntity10;
            transformableEntity10 = transformableObj10Id.GetObjectOfType<McDbEntity>();
            Matrix3d translation10 = Matrix3d.MakeTranslation(50, 50, 0);
            Matrix3d invTranslation10 = translation10.Inverse();
            transformableEntity10.Transform(translation10);
            transformableEntity10.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            spline1 = GetCurveByHandle(hObj19) as SplineEnt3d;
            lineSeg1 = GetCurveByHandle(hObj20) as LineSeg3d;
            // The midpoint of segment 1413 must lie on spline 1411. After a (50, 50, 0) shift, a
            // midpoint at (10, 0) becomes (60, 50), which must be on the spline.
            isOn = spline1.IsOn(lineSeg1.MidPoint);

            ret &= isOn;
            transformableObj10Id = McObjectId.FromHandle(hObj20);
            transformableEntity10 = transformableObj10Id.GetObjectOfType<McDbEntity>();
            transformableEntity10.Transform(invTranslation10);
            if (isOn)
                transformableEntity10.Color = Color.Green;
            else
                transformableEntity10.Color = Color.Red;
            transformableEntity10.Update();



            // The point 2655 is shifted by (5, 5, 0), and it must lie on arc 2646.
            long hObj21 = 2646L;
            long hObj22 = 2655L;
            McObjectId transformableObj11Id = McObjectId.FromHandle(hObj22);
            McDbEntity transformableEntity11;
            transformableEntity11 = transformableObj11Id.GetObjectOfType<McDbEntity>();
            transformableEntity11.Update();
            Matrix3d translation11 = Matrix3d.MakeTranslation(5, 5, 0);
            Matrix3d invTranslation11 = translation11.Inverse();
            transformableEntity11.Transform(translation11);
            transformableEntity11.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point22 = GetPointByHandle(hObj22);
            CircArc3d ac4 = GetCurveByHandle(hObj21) as CircArc3d;
            // Membership on the arc is tested with IsOn, with no tolerance argument.
            isOn = ac4.IsOn(point22);

            ret &= isOn;
            transformableObj11Id = McObjectId.FromHandle(hObj22);
            transformableEntity11 = transformableObj11Id.GetObjectOfType<McDbEntity>();
            transformableEntity11.Transform(invTranslation11);
            if (isOn)
                transformableEntity11.Color = Color.Green;
            else
                transformableEntity11.Color = Color.Red;
            transformableEntity11.Update();


            // The point 2654 is shifted, and the midpoint of segment 2645 must equal it.
            long hObj23 = 2645L;
            long hObj24 = 2654L;
            McObjectId transformableObj12Id = McObjectId.FromHandle(hObj24);
            McDbEntity transformableEntity12;
            transformableEntity12 = transformableObj12Id.GetObjectOfType<McDbEntity>();
            Matrix3d translation12 = Matrix3d.MakeTranslation(50, 50, 0);
            Matrix3d invTranslation12 = translation12.Inverse();
            transformableEntity12.Transform(translation12);
            transformableEntity12.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point24 = GetPointByHandle(hObj24);
            lineSeg2 = GetCurveByHandle(hObj23) as LineSeg3d;
            // MidPoint is compared exactly, through IsEqualTo, rather than by IsOn.
            isOn = lineSeg2.MidPoint.IsEqualTo(point24);

            ret &= isOn;
            transformableObj12Id = McObjectId.FromHandle(hObj24);
            transformableEntity12 = transformableObj12Id.GetObjectOfType<McDbEntity>();
            transformableEntity12.Transform(invTranslation12);
            if (isOn)
                transformableEntity12.Color = Color.Green;
            else
                transformableEntity12.Color = Color.Red;
            transformableEntity12.Update();

            // Произвольная точка и точка на полилинии
            long hObj25 = 2402L;
            // The point 2439 is shifted by (5, 5, 0), and polyline 2402 is checked against it.
            long hObj26 = 2439L;
            McObjectId transformableObj13Id = McObjectId.FromHandle(hObj26);
            McDbEntity transformableEntity13;
            transformableEntity13 = transformableObj13Id.GetObjectOfType<McDbEntity>();
            Matrix3d translation13 = Matrix3d.MakeTranslation(5, 5, 0);
            Matrix3d invTranslation13 = translation13.Inverse();
            transformableEntity13.Transform(translation13);
            transformableEntity13.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point26 = GetPointByHandle(hObj26);
            Polyline3d poly1 = GetCurveByHandle(hObj25) as Polyline3d;
            isOn = true;
            // Two conditions are applied to polyline 2402: it must be closed, and it must pass
            // through the moved point 2439. Either failure sets isOn to false, and both tests
            // always run.
            if (!poly1.IsClosed())
                isOn = false;
            if (!poly1.IsOn(point26))
                isOn = false;

            ret = isOn & ret;
            transformableObj13Id = McObjectId.FromHandle(hObj26);
            transformableEntity13 = transformableObj13Id.GetObjectOfType<McDbEntity>();
            transformableEntity13.Transform(invTranslation13);
            if (isOn)
                transformableEntity13.Color = Color.Green;
            else
                transformableEntity13.Color = Color.Red;
            transformableEntity13.Update();


            // The point 2440 is shifted, and polyline 2438 is checked the same way.
            long hObj27 = 2438L;
            long hObj28 = 2440L;
            McObjectId transformableObj14Id = McObjectId.FromHandle(hObj28);
            McDbEntity transformableEntity14;
            transformableEntity14 = transformableObj14Id.GetObjectOfType<McDbEntity>();
            Matrix3d translation14 = Matrix3d.MakeTranslation(5, 5, 0);
            Matrix3d invTranslation14 = translation14.Inverse();
            transformableEntity14.Transform(translation14);
            transformableEntity14.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d point28 = GetPointByHandle(hObj28);
            Polyline3d poly2 = GetCurveByHandle(hObj27) as Polyline3d;
            isOn = true;
            // Again the polyline must be closed and must contain the moved point.
            if (!poly2.IsClosed())
                isOn = false;
            if (!poly2.IsOn(point28))
                isOn = false;

            ret = isOn & ret;
            transformableObj14Id = McObjectId.FromHandle(hObj28);
            transformableEntity14 = transformableObj14Id.GetObjectOfType<McDbEntity>();
            transformableEntity14.Transform(invTranslation14);
            if (isOn)
                transformableEntity14.Color = Color.Green;
            else
                transformableEntity14.Color = Color.Red;
            transformableEntity14.Update();
            McObjectManager.UpdateAll();
            // All thirteen coincidence results, ANDed together, are reported.
            Common.SetTestResult(ret);
            return ret;
        }
        /// <summary>
        /// Линейный размерный обхват
        /// </summary>
        [CommandMethod("test_LINEAR_DIMSTR_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_LINEAR_DIMCTR()
        {
            // ret collects the two spline pairs.
            bool ret = true;
            double tol = Pelvira.Mc3D.Service.dTol3d;

            long hObj1 = 1894L;
            long hObj2 = 1896L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            // The id is taken from the entity so that DbSpline reads the same object.
            transformableObj1Id = transformableEntity.ID;
            DbSpline dbSpl = transformableObj1Id.GetObjectOfType<DbSpline>();
            // The spline's own end point is the pivot for a 0.1 radian turn, so that end stays
            // fixed while the rest swings.
            Matrix3d translation = Matrix3d.Rotation(0.1, Vector3d.ZAxis, dbSpl.Spline.EndPoint);
            Matrix3d invTranslation = translation.Inverse();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            SplineEnt3d splObj1 = GetCurveByHandle(hObj1) as SplineEnt3d;
            SplineEnt3d splObj2 = GetCurveByHandle(hObj2) as SplineEnt3d;
            // The gap between the start points of the two splines is taken as a vector.
            Vector3d vec = splObj1.StartPoint - splObj2.StartPoint;
            // Only the x component is tested, and its absolute value must be 100. Starts at (20,
            // 5) and (120, 30) give X = -100, whose absolute value 100 passes, and the y offset of
            // 25 is ignored.
            bool eq = System.Math.Abs(System.Math.Abs(vec.X) - 100) < tol;
            ret = eq & ret;
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            if (eq)
            {
                transformableEntity.Color = Color.Green;
            }
            else
                transformableEntity.Color = Color.Red;
            transformableEntity.Update();


            long hObj3 = 1898L;
            // Second pair: spline 1898 is turned about its end point and compared with spline
            // 1900.
            long hObj4 = 1900L;
            transformableObj1Id = McObjectId.FromHandle(hObj3);
            McDbEntity transformableEntity2;
            transformableEntity2 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableObj1Id = transformableEntity2.ID;
            DbSpline dbSpl2 = transformableObj1Id.GetObjectOfType<DbSpline>();
            Matrix3d translation2 = Matrix3d.Rotation(0.1, Vector3d.ZAxis, dbSpl2.Spline.EndPoint);
            Matrix3d invTranslation2 = translation2.Inverse();
            transformableEntity2.Transform(translation2);
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            SplineEnt3d splObj3 = GetCurveByHandle(hObj3) as SplineEnt3d;
            SplineEnt3d splObj4 = GetCurveByHandle(hObj4) as SplineEnt3d;
            // This pair uses the y component between splObj3's start and splObj4's end, so only a
            // vertical spacing of 100 counts.
            eq = System.Math.Abs(System.Math.Abs((splObj3.StartPoint - splObj4.EndPoint).Y) - 100) < tol;
            ret = eq & ret;
            transformableObj1Id = McObjectId.FromHandle(hObj3);
            transformableEntity2 = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(invTranslation2);
            if (eq)
            {
                transformableEntity2.Color = Color.Green;
            }
            else
                transformableEntity2.Color = Color.Red;
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            Common.SetTestResult(ret);
            return ret;
        }

        /// <summary>
        /// Выравненный размерный обхват
        /// </summary>
        [CommandMethod("test_ALIGN_DIMCTR_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_ALIGN_DIMCTR()
        {
            bool ret = true;
            double tol = Pelvira.Mc3D.Service.dTol3d;

            long hObj1 = 2199L;
            long hObj2 = 2200L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableObj1Id = transformableEntity.ID;
            DbLine dbLine = transformableObj1Id.GetObjectOfType<DbLine>();
            // This is a full 1 radian turn about the line's end point, read through the DbLine
            // view.
            Matrix3d translation = Matrix3d.Rotation(1, Vector3d.ZAxis, dbLine.EndPoint);
            Matrix3d invTranslation = translation.Inverse();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            LineSeg3d lineSeg1 = GetCurveByHandle(hObj1) as LineSeg3d;
            LineSeg3d lineSeg2 = GetCurveByHandle(hObj2) as LineSeg3d;

            // The distance is measured from the infinite line through lineSeg1 to the one point
            // that PointOnLine gives on lineSeg2, and it must be 150 within tol.
            bool eq = System.Math.Abs(lineSeg1.Line.DistanceTo(lineSeg2.PointOnLine) - 150) < tol;
            ret = eq & ret;
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            if (eq)
            {
                transformableEntity.Color = Color.Green;
            }
            else
                transformableEntity.Color = Color.Red;
            transformableEntity.Update();


            long hObj3 = 2202L;
            long hObj4 = 2201L;
            McObjectId transformableObj2Id = McObjectId.FromHandle(hObj4);
            McDbEntity transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            Matrix3d translation2 = Matrix3d.MakeTranslation(1, 1, 0);
            Matrix3d invTranslation2 = translation2.Inverse();
            // Unlike the other blocks, the reference distance is measured before the move: from
            // point 2201 to the infinite line through segment 2202.
            Point3d pnt = GetPointByHandle(hObj4);
            // The cast result is used inline, so a non-segment object 2202 gives null before Line
            // is read.
            double dist = (GetCurveByHandle(hObj3) as LineSeg3d).Line.DistanceTo(pnt);
            transformableEntity2.Transform(translation2);
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            pnt = GetPointByHandle(hObj4);
            // After the (1, 1, 0) shift, the distance must equal the earlier one. Against a line
            // along x, the shift alone would raise the distance by exactly 1.
            eq = System.Math.Abs((GetCurveByHandle(hObj3) as LineSeg3d).Line.DistanceTo(pnt) - dist) < tol;
            ret = eq & ret;
            transformableObj2Id = McObjectId.FromHandle(hObj4);
            transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(invTranslation2);
            if (eq)
            {
                transformableEntity2.Color = Color.Green;
            }
            else
                transformableEntity2.Color = Color.Red;
            transformableEntity2.Update();



            // Third block: object 2378 is shifted by (1, 1, 0), and the sheet's constraint manager
            // is then asked to apply all constraints.
            long hObj5 = 2378L;
            McObjectId transformableObj3Id = McObjectId.FromHandle(hObj5);
            McDbEntity transformableEntity3 = transformableObj3Id.GetObjectOfType<McDbEntity>();
            Matrix3d translation3 = Matrix3d.MakeTranslation(1, 1, 0);
            Matrix3d invTranslation3 = translation3.Inverse();
            transformableEntity3.Transform(translation3);
            transformableEntity3.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // The block passes when ApplyAllConstraints(true) on the 2D constraint manager of the
            // active sheet returns false; what that return value signals is defined by the
            // manager.
            eq = !McDocument.ActiveSheet.Get2dConstraintsManager().ApplyAllConstraints(true);
            ret = eq & ret;
            transformableObj3Id = McObjectId.FromHandle(hObj5);
            transformableEntity3 = transformableObj3Id.GetObjectOfType<McDbEntity>();
            transformableEntity3.Transform(invTranslation3);
            if (eq)
            {
                transformableEntity3.Color = Color.Green;
            }
            else
                transformableEntity3.Color = Color.Red;
            transformableEntity3.Update();
            McObjectManager.UpdateAll();
            Common.SetTestResult(ret);
            return ret;
        }

        /// <summary>
        /// Угловой размерный обхват
        /// </summary>
        [CommandMethod("test_ANGLE_DIMCTR_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_ANGLE_DIMCTR()
        {
            bool ret = true;
            double tol = Pelvira.Mc3D.Service.dTol3d;

            // First pair: segment 2002 is turned, and its angle to 2003 must not change.
            long hObj1 = 2002L;
            long hObj2 = 2003L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();

            LineSeg3d lineSeg1 = GetCurveByHandle(hObj1) as LineSeg3d;
            LineSeg3d lineSeg2 = GetCurveByHandle(hObj2) as LineSeg3d;
            // The reference angle between the directions is taken before the turn, from geometry
            // read at that time.
            double ang = lineSeg1.Direction.GetAngleTo(lineSeg2.Direction);
            
            // This is a turn of 0.5 radian, about 28.6 degrees, around the segment's start point.
            // With a reference angle of 0.8, a partner left where it was would now read about 1.3
            // or 0.3 and fail.
            Matrix3d translation = Matrix3d.Rotation(0.5, Vector3d.ZAxis, lineSeg1.StartPoint);
            Matrix3d invTranslation = translation.Inverse();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            lineSeg1 = GetCurveByHandle(hObj1) as LineSeg3d;
            lineSeg2 = GetCurveByHandle(hObj2) as LineSeg3d;

            // Both segments are re-read, and the new angle must equal the stored one within tol.
            bool eq = System.Math.Abs(lineSeg1.Direction.GetAngleTo(lineSeg2.Direction) - ang) < tol;
            ret = eq & ret;
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            if (eq)
            {
                transformableEntity.Color = Color.Green;
            }
            else
                transformableEntity.Color = Color.Red;
            transformableEntity.Update();


            // Second block: object 2395 is shifted, and arc 1998 is checked.
            long hObj3 = 2395L;
            long hObj4 = 1998L;
            McObjectId transformableObj2Id = McObjectId.FromHandle(hObj3);
            McDbEntity transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();

            Matrix3d translation2 = Matrix3d.MakeTranslation(1, 1, 0);
            Matrix3d invTranslation2 = translation2.Inverse();
            transformableEntity2.Transform(translation2);
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // The arc is checked by the length of its parameter interval, which must be 3π/2,
            // about 4.712, within tol.
            eq = System.Math.Abs((GetCurveByHandle(hObj4) as CircArc3d).GetInterval().Length - System.Math.PI * 3 / 2) < tol;
            
            ret = eq & ret;
            transformableObj2Id = McObjectId.FromHandle(hObj3);
            transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(invTranslation2);
            if (eq)
            {
                transformableEntity2.Color = Color.Green;
            }
            else
                transformableEntity2.Color = Color.Red;
            transformableEntity2.Update();


            // Third block: point 2000 is shifted, and the angle it forms with points 1999 and 2001
            // is checked.
            long hObj5 = 2000L;
            long hObj6 = 1999L;
            long hObj7 = 2001L;
            McObjectId transformableObj3Id = McObjectId.FromHandle(hObj5);
            McDbEntity transformableEntity3 = transformableObj3Id.GetObjectOfType<McDbEntity>();

            Matrix3d translation3 = Matrix3d.MakeTranslation(1, 1, 0);
            Matrix3d invTranslation3 = translation3.Inverse();
            transformableEntity3.Transform(translation3);
            transformableEntity3.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d pnt = GetPointByHandle(hObj5);
            Point3d pnt1 = GetPointByHandle(hObj6);
            Point3d pnt2 = GetPointByHandle(hObj7);
            Vector3d vec1 = pnt1 - pnt;
            // The angle at pnt between the directions to pnt1 and pnt2 must be π/2. For pnt at (0,
            // 0), pnt1 at (10, 0) and pnt2 at (0, 10), the vectors are (10, 0) and (0, 10) and the
            // angle is exactly π/2.
            eq = System.Math.Abs((pnt2 - pnt).GetAngleTo(vec1) - System.Math.PI / 2) < tol;
            ret = eq & ret;
            transformableObj3Id = McObjectId.FromHandle(hObj5);
            transformableEntity3 = transformableObj3Id.GetObjectOfType<McDbEntity>();
            transformableEntity3.Transform(invTranslation3);
            if (eq)
            {
                transformableEntity3.Color = Color.Green;
            }
            else
                transformableEntity3.Color = Color.Red;
            transformableEntity3.Update();
            McObjectManager.UpdateAll();
            Common.SetTestResult(ret);
            return ret;
        }

        /// <summary>
        /// Фиксация
        /// </summary>
        [CommandMethod("test_FIX_2020_ODA", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_FIX()
        {
            // Every block shifts one object by (1, 1, 0) and then checks that some location stayed
            // where it was, or still lies on a given curve.
            bool ret = true;
            bool fixEq = true;
            Matrix3d translation;
            Matrix3d invTranslation;
            double tol = Pelvira.Mc3D.Service.dTol3d;
            Point3d pnt1;
            Point3d pnt2;

            // Точка
            long hObj1 = 1306L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity;
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            // The position of point 1306 is recorded before the shift.
            pnt1 = GetPointByHandle(hObj1);
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            pnt2 = GetPointByHandle(hObj1);
            // The block passes only if the point reads back at the same spot; for example, (10,
            // 10) must not have become (11, 11).
            fixEq = pnt1.IsEqualTo(pnt2);
            ret = fixEq & ret;
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity.Color = Color.Green;
            }
            else
                transformableEntity.Color = Color.Red;
            transformableEntity.Update();


            // Концевая точка прямой
            long hObj2 = 2446L;
            // Segment 2446 is moved, and the end point of segment 1303 must still lie on it
            // afterwards.
            long hObj3 = 1303L;
            McObjectId transformableObj2Id = McObjectId.FromHandle(hObj2);
            McDbEntity transformableEntity2;
            transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity2.Transform(translation);
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            LineSeg3d lineSeg1 = GetCurveByHandle(hObj2) as LineSeg3d;
            LineSeg3d lineSeg2 = GetCurveByHandle(hObj3) as LineSeg3d;
            // IsOn accepts the end point anywhere along the shifted segment.
            fixEq = lineSeg1.IsOn(lineSeg2.EndPoint);
            ret = fixEq & ret;
            transformableObj2Id = McObjectId.FromHandle(hObj2);
            transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity2.Color = Color.Green;
            }
            else
                transformableEntity2.Color = Color.Red;
            transformableEntity2.Update();


            // Центр круга
            long hObj4 = 1307L;
            McObjectId transformableObj3Id = McObjectId.FromHandle(hObj4);
            McDbEntity transformableEntity3;
            transformableEntity3 = transformableObj3Id.GetObjectOfType<McDbEntity>();
            // The point 1307 is recorded before its shift and compared after it, in the same way
            // as the first block.
            Point3d pnt3 = GetPointByHandle(hObj4);
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity3.Transform(translation);
            transformableEntity3.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d pnt4 = GetPointByHandle(hObj4);
            fixEq = pnt3.IsEqualTo(pnt4);
            ret = fixEq & ret;
            transformableObj3Id = McObjectId.FromHandle(hObj4);
            transformableEntity3 = transformableObj3Id.GetObjectOfType<McDbEntity>();
            transformableEntity3.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity3.Color = Color.Green;
            }
            else
                transformableEntity3.Color = Color.Red;
            transformableEntity3.Update();



            // Точка на круге
            long hObj5 = 1308L;
            long hObj6 = 1295L;
            McObjectId transformableObj4Id = McObjectId.FromHandle(hObj5);
            McDbEntity transformableEntity4;
            transformableEntity4 = transformableObj4Id.GetObjectOfType<McDbEntity>();
            // The centre of circle 1295 is recorded before point 1308 is moved.
            Point3d pnt5 = (GetCurveByHandle(hObj6) as CircArc3d).Center;
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity4.Transform(translation);
            transformableEntity4.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d pnt6 = GetPointByHandle(hObj5);
            CircArc3d ac1 = GetCurveByHandle(hObj6) as CircArc3d;
            Point3d pnt7 = ac1.Center;
            fixEq = true;
            // After the shift, the point must lie on the circle, and the circle's centre must be
            // where it was. The point may therefore move along the circle, but the circle itself
            // may not move.
            if (!ac1.IsOn(pnt6))
                fixEq = false;
            // pnt5 comes from before the move and pnt7 from after it; any change of centre fails
            // the block.
            if (!pnt5.IsEqualTo(pnt7))
                fixEq = false;
            ret = fixEq & ret;
            transformableObj4Id = McObjectId.FromHandle(hObj5);
            transformableEntity4 = transformableObj4Id.GetObjectOfType<McDbEntity>();
            transformableEntity4.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity4.Color = Color.Green;
            }
            else
                transformableEntity4.Color = Color.Red;
            transformableEntity4.Update();


            // Точка на дуге
            long hObj7 = 1309L;
            McObjectId transformableObj5Id = McObjectId.FromHandle(hObj7);
            McDbEntity transformableEntity5;
            transformableEntity5 = transformableObj5Id.GetObjectOfType<McDbEntity>();
            // The point 1309 is recorded before the shift and must read back unchanged.
            Point3d pnt8 = GetPointByHandle(hObj7);
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity5.Transform(translation);
            transformableEntity5.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d pnt9 = GetPointByHandle(hObj7);
            fixEq = pnt8.IsEqualTo(pnt9);
            ret = fixEq & ret;
            transformableObj5Id = McObjectId.FromHandle(hObj7);
            transformableEntity5 = transformableObj5Id.GetObjectOfType<McDbEntity>();
            transformableEntity5.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity5.Color = Color.Green;
            }
            else
                transformableEntity5.Color = Color.Red;
            transformableEntity5.Update();


            // Точка на дуге эллипса
            long hObj8 = 1310L;
            McObjectId transformableObj6Id = McObjectId.FromHandle(hObj8);
            McDbEntity transformableEntity6;
            transformableEntity6 = transformableObj6Id.GetObjectOfType<McDbEntity>();
            // The point 1310 uses the same before-and-after comparison.
            Point3d pnt10 = GetPointByHandle(hObj8);
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity6.Transform(translation);
            transformableEntity6.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d pnt11 = GetPointByHandle(hObj8);
            fixEq = pnt10.IsEqualTo(pnt11);
            ret = fixEq & ret;
            transformableObj6Id = McObjectId.FromHandle(hObj8);
            transformableEntity6 = transformableObj6Id.GetObjectOfType<McDbEntity>();
            transformableEntity6.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity6.Color = Color.Green;
            }
            else
                transformableEntity6.Color = Color.Red;
            transformableEntity6.Update();


            // Произвольная точка на эллипсе
            long hObj9 = 1311L;
            McObjectId transformableObj7Id = McObjectId.FromHandle(hObj9);
            McDbEntity transformableEntity7;
            transformableEntity7 = transformableObj7Id.GetObjectOfType<McDbEntity>();
            // The point 1311 uses the same before-and-after comparison.
            Point3d pnt12 = GetPointByHandle(hObj9);
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity7.Transform(translation);
            transformableEntity7.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d pnt13 = GetPointByHandle(hObj9);
            fixEq = pnt12.IsEqualTo(pnt13);
            ret = fixEq & ret;
            transformableObj7Id = McObjectId.FromHandle(hObj9);
            transformableEntity7 = transformableObj7Id.GetObjectOfType<McDbEntity>();
            transformableEntity7.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity7.Color = Color.Green;
            }
            else
                transformableEntity7.Color = Color.Red;
            transformableEntity7.Update();


            // Конечная точка дуги
            long hObj10 = 1313L;
            McObjectId transformableObj8Id = McObjectId.FromHandle(hObj10);
            McDbEntity transformableEntity8;
            transformableEntity8 = transformableObj8Id.GetObjectOfType<McDbEntity>();
            // The point 1313 uses the same before-and-after comparison.
            Point3d pnt14 = GetPointByHandle(hObj10);
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity8.Transform(translation);
            transformableEntity8.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Point3d pnt15 = GetPointByHandle(hObj10);
            fixEq = pnt14.IsEqualTo(pnt15);
            ret = fixEq & ret;
            transformableObj8Id = McObjectId.FromHandle(hObj10);
            transformableEntity8 = transformableObj8Id.GetObjectOfType<McDbEntity>();
            transformableEntity8.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity8.Color = Color.Green;
            }
            else
                transformableEntity8.Color = Color.Red;
            transformableEntity8.Update();

            long hObj11 = 1352L;
            long hObj12 = 1300L;
            McObjectId transformableObj9Id = McObjectId.FromHandle(hObj11);
            McDbEntity transformableEntity9;
            transformableEntity9 = transformableObj9Id.GetObjectOfType<McDbEntity>();
            // The end point of arc 1300 is recorded before object 1352 is shifted.
            CircArc3d dbCirc = GetCurveByHandle(hObj12) as CircArc3d;
            // After the shift, arc 1300 must still end at this recorded point.
            Point3d pntEndBef = dbCirc.EndPoint;
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity9.Transform(translation);
            transformableEntity9.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            dbCirc = GetCurveByHandle(hObj12) as CircArc3d;
            fixEq = pntEndBef.IsEqualTo(dbCirc.EndPoint);
            ret = fixEq & ret;
            transformableObj9Id = McObjectId.FromHandle(hObj11);
            transformableEntity9 = transformableObj9Id.GetObjectOfType<McDbEntity>();
            transformableEntity9.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity9.Color = Color.Green;
            }
            else
                transformableEntity9.Color = Color.Red;
            transformableEntity9.Update();

            long hObj13 = 1353L;
            long hObj14 = 1301L;
            McObjectId transformableObj10Id = McObjectId.FromHandle(hObj13);
            McDbEntity transformableEntity10;
            transformableEntity10 = transformableObj10Id.GetObjectOfType<McDbEntity>();
            Point3d pnt16 = GetPointByHandle(hObj13);
            // The end point of elliptic arc 1301 is recorded before object 1353 is shifted, and it
            // must be unchanged afterwards.
            EllipArc3d dbEll = GetCurveByHandle(hObj14) as EllipArc3d;
            Point3d pntEndBef10 = dbEll.EndPoint;
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity10.Transform(translation);
            transformableEntity10.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            dbEll = GetCurveByHandle(hObj14) as EllipArc3d;
            fixEq = pntEndBef10.IsEqualTo(dbEll.EndPoint);
            ret = fixEq & ret;
            transformableObj10Id = McObjectId.FromHandle(hObj13);
            transformableEntity10 = transformableObj10Id.GetObjectOfType<McDbEntity>();
            transformableEntity10.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity10.Color = Color.Green;
            }
            else
                transformableEntity10.Color = Color.Red;
            transformableEntity10.Update();


            long hObj15 = 2448L;
            long hObj16 = 1305L;
            McObjectId transformableObj11Id = McObjectId.FromHandle(hObj15);
            McDbEntity transformableEntity11;
            transformableEntity11 = transformableObj11Id.GetObjectOfType<McDbEntity>();
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity11.Transform(translation);
            transformableEntity11.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // After segment 2448 is shifted, the start of the ellipse 1305 must lie on the
            // segment.
            dbEll = GetCurveByHandle(hObj16) as EllipArc3d;
            // The segment is read inline after the refresh, so its shifted position is what IsOn
            // tests.
            fixEq = (GetCurveByHandle(hObj15) as LineSeg3d).IsOn(dbEll.StartPoint);
            ret = fixEq & ret;
            transformableObj11Id = McObjectId.FromHandle(hObj15);
            transformableEntity11 = transformableObj11Id.GetObjectOfType<McDbEntity>();
            transformableEntity11.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity11.Color = Color.Green;
            }
            else
                transformableEntity11.Color = Color.Red;
            transformableEntity11.Update();

            long hObj17 = 2447L;
            long hObj18 = 1304L;
            McObjectId transformableObj12Id = McObjectId.FromHandle(hObj17);
            McDbEntity transformableEntity12;
            transformableEntity12 = transformableObj12Id.GetObjectOfType<McDbEntity>();
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity12.Transform(translation);
            transformableEntity12.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // After segment 2447 is shifted, the end of the arc 1304 must lie on it.
            CircArc3d ac2 = GetCurveByHandle(hObj18) as CircArc3d;
            fixEq = (GetCurveByHandle(hObj17) as LineSeg3d).IsOn(ac2.EndPoint);
            ret = fixEq & ret;
            transformableObj12Id = McObjectId.FromHandle(hObj17);
            transformableEntity12 = transformableObj12Id.GetObjectOfType<McDbEntity>();
            transformableEntity12.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity12.Color = Color.Green;
            }
            else
                transformableEntity12.Color = Color.Red;
            transformableEntity12.Update();

            long hObj19 = 2515L;
            long hObj20 = 2512L;
            McObjectId transformableObj13Id = McObjectId.FromHandle(hObj19);
            McDbEntity transformableEntity13;
            transformableEntity13 = transformableObj13Id.GetObjectOfType<McDbEntity>();
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity13.Transform(translation);
            transformableEntity13.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            Line3d line13 = GetCurveByHandle(hObj20) as Line3d;
            Point3d pnt20 = GetPointByHandle(hObj19);
            fixEq = line13.IsOn(pnt20);
            ret = fixEq & ret;
            transformableObj13Id = McObjectId.FromHandle(hObj19);
            transformableEntity13 = transformableObj13Id.GetObjectOfType<McDbEntity>();
            transformableEntity13.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity13.Color = Color.Green;
            }
            else
                transformableEntity13.Color = Color.Red;
            transformableEntity13.Update();

            long hObj21 = 2514L;
            long hObj22 = 2513L;
            McObjectId transformableObj14Id = McObjectId.FromHandle(hObj21);
            McDbEntity transformableEntity14;
            transformableEntity14 = transformableObj14Id.GetObjectOfType<McDbEntity>();
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity14.Transform(translation);
            transformableEntity14.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // The start of curve 2513 is found through Curve3d alone, by evaluating at the lower
            // bound of its parameter interval, so no concrete curve type is needed.
            Curve3d curve14 = GetCurveByHandle(hObj22);
            Interval interval14 = curve14.GetInterval();
            Point3d pnt21 = curve14.EvalPoint(interval14.Lower);
            // That start point must lie on segment 2514 after the segment has been shifted.
            fixEq = (GetCurveByHandle(hObj21) as LineSeg3d).IsOn(pnt21);
            ret = fixEq & ret;
            transformableObj14Id = McObjectId.FromHandle(hObj21);
            transformableEntity14 = transformableObj14Id.GetObjectOfType<McDbEntity>();
            transformableEntity14.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity14.Color = Color.Green;
            }
            else
                transformableEntity14.Color = Color.Red;
            transformableEntity14.Update();
            McObjectManager.UpdateAll();
            // All twelve fix results, ANDed together, are reported.
            Common.SetTestResult(ret);
            return ret;
        }

        /// <summary>
        /// Радиус размерности
        /// </summary>
        [CommandMethod("test_RADIUS_DIMCTR_2020_oda", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_RADIUS_DIMCTR()
        {
            bool ret = true;
            bool fixEq = true;
            Matrix3d translation;
            Matrix3d invTranslation;
            McDocument doc = McDocument.ActiveSheet;
            double tol = Pelvira.Mc3D.Service.dTol3d;

            long hObj1 = 2321L;
            long hObj2 = 2317L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity;
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            // The point 2321 is shifted by (1, 1, 0). Afterwards circle 2317 must still have
            // radius 50 within tol and must pass through the moved point.
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            CircArc3d ac1 = GetCurveByHandle(hObj2) as CircArc3d;
            Point3d pnt1 = GetPointByHandle(hObj1);
            fixEq = true;
            // For example, a point at (50, 0) on a circle of radius 50 about the origin moves to
            // (51, 1), about 51.01 from the centre. One of the two conditions then fails unless
            // the circle or the point changes during the refresh.
            if (System.Math.Abs(ac1.Radius - 50) > tol)
                fixEq = false;
            // IsOn ties the point to the circle, while the radius test keeps the circle's size at
            // 50.
            if (!ac1.IsOn(pnt1))
                fixEq = false;
            ret = fixEq & ret;
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity.Color = Color.Green;
            }
            else
                transformableEntity.Color = Color.Red;
            transformableEntity.Update();


            // Second pair: the object 2524 is shifted, and circle 2316 must keep radius 50 and
            // contain the moved object's point.
            long hObj3 = 2524L;
            long hObj4 = 2316L;
            McObjectId transformableObj2Id = McObjectId.FromHandle(hObj3);
            McDbEntity transformableEntity2;
            transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity2.Transform(translation);
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // The circle is read after the refresh, and the point is read from the moved object.
            CircArc3d ac2 = GetCurveByHandle(hObj4) as CircArc3d;
            Point3d pnt2 = GetPointByHandle(hObj3);
            fixEq = true;
            if (System.Math.Abs(ac2.Radius - 50) > tol)
                fixEq = false;
            if (!ac2.IsOn(pnt2))
                fixEq = false;
            ret = fixEq & ret;
            transformableObj2Id = McObjectId.FromHandle(hObj3);
            transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity2.Color = Color.Green;
            }
            else
                transformableEntity2.Color = Color.Red;
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            Common.SetTestResult(ret);
            return ret;
        }

        /// <summary>
        /// Диаметр размерности
        /// </summary>
        [CommandMethod("test_DIAMETR_DIMCTR_2020_oda", CommandFlags.Redraw | CommandFlags.UsePickSet | CommandFlags.NoInternalLock | CommandFlags.NoTablet)]
        public bool test_2dctrs_DIAMETR_DIMCTR()
        {
            bool ret = true;
            bool fixEq = true;
            Matrix3d translation;
            Matrix3d invTranslation;
            McDocument doc = McDocument.ActiveSheet;
            double tol = Pelvira.Mc3D.Service.dTol3d;

            // First pair: the point 2530 is shifted, and circle 2370 is checked for radius and
            // membership.
            long hObj1 = 2530L;
            long hObj2 = 2370L;
            McObjectId transformableObj1Id = McObjectId.FromHandle(hObj1);
            McDbEntity transformableEntity;
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity.Transform(translation);
            transformableEntity.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            CircArc3d ac1 = GetCurveByHandle(hObj2) as CircArc3d;
            Point3d pnt1 = GetPointByHandle(hObj1);
            fixEq = true;
            // A radius of 50 corresponds to a diameter of 100.
            if (System.Math.Abs(ac1.Radius - 50) > tol)
                fixEq = false;
            if (!ac1.IsOn(pnt1))
                fixEq = false;
            ret = fixEq & ret;
            transformableObj1Id = McObjectId.FromHandle(hObj1);
            transformableEntity = transformableObj1Id.GetObjectOfType<McDbEntity>();
            transformableEntity.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity.Color = Color.Green;
            }
            else
                transformableEntity.Color = Color.Red;
            transformableEntity.Update();


            long hObj3 = 2526L;
            long hObj4 = 2369L;
            McObjectId transformableObj2Id = McObjectId.FromHandle(hObj3);
            McDbEntity transformableEntity2;
            transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            translation = Matrix3d.MakeTranslation(1, 1, 0);
            invTranslation = translation.Inverse();
            transformableEntity2.Transform(translation);
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // The second pair checks only the radius of circle 2369, not whether the moved object
            // 2526 lies on it.
            fixEq = System.Math.Abs((GetCurveByHandle(hObj4) as CircArc3d).Radius - 50) < tol;
            ret = fixEq & ret;
            transformableObj2Id = McObjectId.FromHandle(hObj3);
            transformableEntity2 = transformableObj2Id.GetObjectOfType<McDbEntity>();
            transformableEntity2.Transform(invTranslation);
            if (fixEq)
            {
                transformableEntity2.Color = Color.Green;
            }
            else
                transformableEntity2.Color = Color.Red;
            transformableEntity2.Update();
            McObjectManager.UpdateAll();
            Common.SetTestResult(ret);
            // The two results, ANDed together, are reported and returned.
            return ret;
        }
    }
}
