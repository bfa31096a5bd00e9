/*
 * Registers commands that check whether a planar sketch keeps its 2D constraints after one of its
 * entities is moved, rotated or scaled. Each check transforms a database entity and calls
 * McObjectManager.UpdateAll and RaiseCurrentSession. It then reads the resulting geometry back
 * from the sketch by handle or GS marker and tests one relation. The entity is then found again by
 * handle, moved back with the inverse matrix, and colored green if the relation held or red if
 * not. Each command can enter sketch edit mode on request and leaves it at the end. Most commands
 * AND all their checks together; the perpendicular, parallel and collinear commands report only
 * their last check.
 */
using Pelvira.DatabaseServices;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Mc3D = Pelvira.Mc3D;
using Pelvira.Mc3D.FuncTree;
using Pelvira.Runtime;
using System;
using System.Collections.Generic;
using Pelvira;


namespace Action3D
{
    /// <summary>
    /// Has no fields. Each command works only from the handle and GS marker values written into it,
    /// so it depends on the open drawing holding objects under those handles and on a sketch that
    /// answers those markers.
    /// </summary>
    class test_2dConstraints
    {
        /// <summary>
        /// Turns the handle into an McObjectId and reads Geometry.Point of the DbGeometry found
        /// there. The result of GetObjectOfType is used without a null test, so the handle has to
        /// name a DbGeometry object. The commands use the returned point as the pivot when they
        /// rotate an entity.
        /// </summary>
        private Point3d GetPointByHandle(long hPoint)
        {
            McObjectId id = McObjectId.FromHandle(hPoint);
            return id.GetObjectOfType<DbGeometry>().Geometry.Point;
        }

        /// <summary>
        /// Returns null when the handle does not resolve to a DbGeometry object; otherwise it
        /// converts the stored geometry with AsCurve. Callers narrow the result with as, so a curve
        /// of another kind also ends up null. Because it reads the database object itself, the
        /// commands use it for ellipses while the sketch is in edit mode, instead of asking the
        /// sketch for item geometry.
        /// </summary>
        private Curve3d GetCurveByHandle(long hCurve)
        {
            McObjectId id = McObjectId.FromHandle(hCurve);
            DbGeometry dbGeom = id.GetObjectOfType<DbGeometry>();
            if (dbGeom == null) return null;
            return dbGeom.Geometry.AsCurve();
        }

        /// <summary>
        /// Returns the PlanarSketch stored under the handle. Every command passes the result
        /// straight to enterSketchEditModeIfRequired, which returns false for a null sketch without
        /// prompting.
        /// </summary>
        private PlanarSketch GetPlanarSketchByHandle(long hSketch)
        {
            McObjectId id = McObjectId.FromHandle(hSketch);
            return id.GetObjectOfType<PlanarSketch>();
        }


        /// <summary>
        /// Asks the sketch for the geometry of the entity named by a database handle, so the curve
        /// comes from the sketch rather than from the standalone object that GetCurveByHandle
        /// reads. Several callers pass variables named gsm… here, but the value is still turned
        /// into an id with McObjectId.FromHandle. Every call in this class passes false as the
        /// second GetItemGeometry argument.
        /// </summary>
        private Curve3d GetCurve3dFromPlanarSketch(long hCurve, PlanarSketch plnSketch)
        {
            McObjectId crvId = McObjectId.FromHandle(hCurve);
            EntityGeometry ent3d = plnSketch.GetItemGeometry(crvId, false);
            return ent3d.AsCurve();
        }

        /// <summary>
        /// Works like GetCurve3dFromPlanarSketch, except that the sketch first maps the GS marker
        /// to an entity id through GetSketchEntityByGsMarker and then reads that item's geometry.
        /// </summary>
        private Curve3d GetCurve3dFromPlanarSketchByGSM(long GSMarker, PlanarSketch plnSketch)
        {
            McObjectId crvId = plnSketch.GetSketchEntityByGsMarker(GSMarker);
            EntityGeometry ent3d = plnSketch.GetItemGeometry(crvId, false);
            return ent3d.AsCurve();
        }

        /// <summary>
        /// Point counterpart of the handle-based curve lookup. It returns the Point of the sketch
        /// item found by handle and is used where the compared item is a point entity of the
        /// sketch.
        /// </summary>
        private Point3d GetPoint3dFromPlanarSketch(long hPoint, PlanarSketch plnSketch)
        {
            McObjectId pointId = McObjectId.FromHandle(hPoint);
            EntityGeometry ent3d = plnSketch.GetItemGeometry(pointId, false);
            return ent3d.Point;
        }

        /// <summary>
        /// Reads a sketch point by GS marker. As in the curve variant, the sketch resolves the
        /// marker, not the database.
        /// </summary>
        private Point3d GetPoint3dFromPlanarSketchByGSM(long GSMarker, PlanarSketch plnSketch)
        {
            McObjectId pointId = plnSketch.GetSketchEntityByGsMarker(GSMarker);
            EntityGeometry ent3d = plnSketch.GetItemGeometry(pointId, false);
            return ent3d.Point;
        }

        /// <summary>
        /// Return true if sketch in edit mode
        /// </summary>
        private bool enterSketchEditModeIfRequired(PlanarSketch sketch)
        {
            // A null sketch returns false at once and prompts for nothing, so every later if
            // (enterSketch) branch in the calling command is skipped.
            if (sketch == null) return false;
            string txt; int enter = 0;
            InputJig inJ = new InputJig();
            // Prompts through an InputJig and repeats while Util.IsEmpty reports the answer empty,
            // so an empty reply never reaches the parse below.
            do
            {
                txt = inJ.GetText("1 is an enter edit mode, 0 is not");
            }
            while (Util.IsEmpty(txt));
            // Text that does not parse as an int counts as 0. For example, an answer of "yes"
            // fails TryParse, enter becomes 0, and the method returns false without touching the
            // sketch.
            if (!Int32.TryParse(txt, out enter))
                enter = 0;

            // Only the exact value 1 enters edit mode. Answers such as "2" or "-1" parse but still
            // fall through to return false.
            if (enter == 1)
            {
                // EnterEditMode is followed by the same UpdateAll and RaiseCurrentSession pair
                // that every check uses after a transform, so the command's first geometry reads
                // come after this refresh.
                sketch.EnterEditMode();
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();
                return true;
            }
            return false;
        }

        [CommandMethod("test_PERPENDICULAR_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_PERPENDICULAR()
        {
            // Handle of the sketch used by this command. Every GetItemGeometry and GS marker
            // lookup below goes through this one sketch object.
            long hSketch = 11257;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            // enterSketch decides two things later: whether ellipses are read from the database by
            // handle or from the sketch by marker, and whether ExitEditMode runs at the end.
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            // First case. hLn1 is the entity that gets rotated; hLn2 and gsmLn2 name the two
            // sketch lines whose perpendicularity is checked after the update.
            long hLn1 = 11271, hLn2 = 11248, gsmLn2 = 99;

            McObjectId ln1Id = McObjectId.FromHandle(hLn1);
            McDbEntity ln1 = ln1Id.GetObjectOfType<McDbEntity>();
            LineEnt3d ln1Line3d = GetCurveByHandle(hLn1) as LineEnt3d;
            // Rotates by 1.0 radian about the Z axis through a point on the line, so the entity
            // turns within the XY plane. ln1Line3d is read before the transform, so the pivot is
            // the unmoved position. tmRev is the exact inverse and later undoes this rotation.
            Matrix3d tm = Matrix3d.Rotation(1.0, new Vector3d(0, 0, 1), ln1Line3d.PointOnLine);
            Matrix3d tmRev = tm.Inverse();
            ln1.Transform(tm);
            // UpdateAll and RaiseCurrentSession must run between the transform and the reads
            // below; reading earlier would give the geometry from before the rotation.
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            // One line is looked up by handle and the other by GS marker. Both casts use as, so a
            // sketch item that is not a LineEnt3d becomes null here.
            LineEnt3d ent1 = GetCurve3dFromPlanarSketch(hLn2, plnSketch) as LineEnt3d;
            LineEnt3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLn2, plnSketch) as LineEnt3d;
            bool isPerpendicular = ent1.IsPerpendicularTo(ent2);

            // The entity is looked up again from the handle after the update instead of reusing
            // ln1, and the inverse rotation puts it back where it started.
            ln1Id = McObjectId.FromHandle(hLn1);
            ln1 = ln1Id.GetObjectOfType<McDbEntity>();
            ln1.Transform(tmRev);
            // The color marks the outcome in the drawing: green when the constraint held after the
            // rotation, red otherwise. This first result only colors the entity and never reaches
            // the return value.
            if (isPerpendicular)
            {
                ln1.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln1.Color = System.Drawing.Color.Red;
            }

            // Second case: a polyline entity under hPline1 and its sketch curve under marker
            // gsmPLine1.
            long hPline1 = 13441, gsmPLine1 = 254;
            ln1Id = McObjectId.FromHandle(hPline1);
            McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
            // The sketch polyline is read before the move only to find a pivot. EvalPoint at
            // interval.Lower gives the point at the start of its parameter range.
            Polyline3d ent3 = GetCurve3dFromPlanarSketchByGSM(gsmPLine1, plnSketch) as Polyline3d;
            Interval interval = ent3.GetInterval();
            Matrix3d tm34 = Matrix3d.Rotation(1.0, new Vector3d(0, 0, 1), ent3.EvalPoint(interval.Lower));
            Matrix3d tmRev34 = tm34.Inverse();
            ln3.Transform(tm34);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            // The polyline is read again after the update, because the ent3 read above still holds
            // the geometry from before the rotation.
            ent3 = GetCurve3dFromPlanarSketchByGSM(gsmPLine1, plnSketch) as Polyline3d;
            // Segments 0 and 3 of the exploded polyline form the pair checked for
            // perpendicularity; Explode is called once for each index.
            LineEnt3d ent33 = ent3.Explode()[0] as LineEnt3d;
            LineEnt3d ent44 = ent3.Explode()[3] as LineEnt3d;
            bool isPerpendicular34 = ent33.IsPerpendicularTo(ent44);

            ln1Id = McObjectId.FromHandle(hPline1);
            ln3 = ln1Id.GetObjectOfType<McDbEntity>();
            // The inverse rotates about the same start point captured before the move, because
            // tm34 was built once. The pivot therefore cannot drift between the forward and
            // reverse transforms.
            ln3.Transform(tmRev34);
            if (isPerpendicular34)
            {
                ln3.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln3.Color = System.Drawing.Color.Red;
            }

            // Third case: gsmLine names a sketch Line3d, and gsmPLine2 names a second sketch item
            // whose direction comes from EntityGeometry.GetDirection.
            long hPline2 = 13442, gsmPLine2 = 256, gsmLine = 255;
            ln1Id = McObjectId.FromHandle(hPline2);
            McDbEntity ln5 = ln1Id.GetObjectOfType<McDbEntity>();
            // The pivot is taken from the database object's Geometry.Point, so hPline2 has to name
            // a DbGeometry that carries a point.
            Point3d pnt5 = GetPointByHandle(hPline2);

            Matrix3d tm56 = Matrix3d.Rotation(1.0, new Vector3d(0, 0, 1), pnt5);
            Matrix3d tmRev56 = tm56.Inverse();
            ln5.Transform(tm56);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            Line3d ent5 = GetCurve3dFromPlanarSketchByGSM(gsmLine, plnSketch) as Line3d;
            McObjectId idGsmPLine2 = plnSketch.GetSketchEntityByGsMarker(gsmPLine2);
            EntityGeometry ent6 = plnSketch.GetItemGeometry(idGsmPLine2, false);
            Vector3d dir = ent5.Direction;
            // Compares vectors rather than curves: the Line3d's Direction is tested against the
            // direction the sketch reports for the other item.
            bool isPerpendicular56 = dir.IsPerpendicularTo(ent6.GetDirection());

            ln1Id = McObjectId.FromHandle(hPline2);
            ln5 = ln1Id.GetObjectOfType<McDbEntity>();
            ln5.Transform(tmRev56);
            if (isPerpendicular56)
            {
                ln5.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln5.Color = System.Drawing.Color.Red;
            }


            // Fourth case: an elliptical arc under gsmLine4 and a line segment under gsmLineSeg3.
            // The ellipse's minor axis must end up perpendicular to the segment.
            long hLine3 = 14757, gsmLine4 = 260, gsmLineSeg3 = 261;
            ln1Id = McObjectId.FromHandle(hLine3);
            McDbEntity ln6 = ln1Id.GetObjectOfType<McDbEntity>();

            LineSeg3d ent7 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg3, plnSketch) as LineSeg3d;

            // The pivot is the start of the segment as read from the sketch before the rotation.
            Matrix3d tm67 = Matrix3d.Rotation(1.0, new Vector3d(0, 0, 1), ent7.StartPoint);
            Matrix3d tmRev67 = tm67.Inverse();
            ln6.Transform(tm67);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            EllipArc3d ent8 = null;
            // In edit mode the sketch only maps the marker to an entity, and the curve comes from
            // that entity's database object through GetCurveByHandle. Otherwise the sketch
            // supplies the item geometry. Both paths cast with as, so an item that is not an
            // ellipse gives null.
            if (enterSketch)
            {
                var idEllip = plnSketch.GetSketchEntityByGsMarker(gsmLine4);
                ent8 = GetCurveByHandle(idEllip.Handle) as EllipArc3d;
            }
            else { ent8 = GetCurve3dFromPlanarSketchByGSM(gsmLine4, plnSketch) as EllipArc3d; }

            // The segment is looked up by marker only after the update, so its direction is read
            // in the rotated state.
            McObjectId idGsmLineSeg3 = plnSketch.GetSketchEntityByGsMarker(gsmLineSeg3);
            EntityGeometry ent9 = plnSketch.GetItemGeometry(idGsmLineSeg3, false);
            dir = ent8.MinorAxis;
            bool isPerpendicular67 = dir.IsPerpendicularTo(ent9.GetDirection());

            ln1Id = McObjectId.FromHandle(hLine3);
            ln6 = ln1Id.GetObjectOfType<McDbEntity>();
            ln6.Transform(tmRev67);
            if (isPerpendicular67)
            {
                ln6.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln6.Color = System.Drawing.Color.Red;
            }

            // Fifth case, like the fourth but testing the ellipse's MajorAxis against another
            // segment. Its result is the one the command reports.
            long hLine4 = 14754, gsmLineSeg33 = 259, gsmLineSeg30 = 258;
            ln1Id = McObjectId.FromHandle(hLine4);
            McDbEntity ln7 = ln1Id.GetObjectOfType<McDbEntity>();

            LineSeg3d ent10 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg30, plnSketch) as LineSeg3d;

            Matrix3d tm78 = Matrix3d.Rotation(1.0, new Vector3d(0, 0, 1), ent10.StartPoint);
            Matrix3d tmRev78 = tm78.Inverse();
            ln7.Transform(tm78);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            EllipArc3d ent88 = null;
            if (enterSketch)
            {
                var idEllip = plnSketch.GetSketchEntityByGsMarker(gsmLineSeg33);
                ent88 = GetCurveByHandle(idEllip.Handle) as EllipArc3d;
            }
            else { ent88 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg33, plnSketch) as EllipArc3d; }

            McObjectId idGsmLineSeg30 = plnSketch.GetSketchEntityByGsMarker(gsmLineSeg30);
            EntityGeometry ent99 = plnSketch.GetItemGeometry(idGsmLineSeg30, false);
            // dir is reused from the earlier cases and now holds the major axis of the second
            // ellipse.
            dir = ent88.MajorAxis;
            bool isPerpendicular78 = dir.IsPerpendicularTo(ent99.GetDirection());

            ln1Id = McObjectId.FromHandle(hLine4);
            ln7 = ln1Id.GetObjectOfType<McDbEntity>();
            ln7.Transform(tmRev78);
            if (isPerpendicular78)
            {
                ln7.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln7.Color = System.Drawing.Color.Red;
            }

            // The final refresh applies the last inverse transform and color change before the
            // command leaves edit mode.
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            if (enterSketch) plnSketch.ExitEditMode();
            // OnUpdate is called on the sketch after any exit from edit mode. Only
            // isPerpendicular78 goes to Common.SetTestResult and the return value, so the four
            // earlier checks show only as colors in the drawing.
            plnSketch.OnUpdate();
            Common.SetTestResult(isPerpendicular78);
            return isPerpendicular78;
        }


        [CommandMethod("test_PARALLEL_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_PARALLEL()
        {
            // Same structure as the perpendicular command, on another sketch, with IsParallelTo in
            // place of IsPerpendicularTo. The result flags keep the isPerpendicular names but hold
            // parallel results.
            long hSketch = 11157;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            long hLn1 = 11168, hLn2 = 11146, gsmLn2 = 97;

            McObjectId ln1Id = McObjectId.FromHandle(hLn1);
            McDbEntity ln1 = ln1Id.GetObjectOfType<McDbEntity>();
            LineEnt3d ln1Line3d = GetCurveByHandle(hLn1) as LineEnt3d;
            // Rotation of 1.0 radian about Z through a point on the line, read before the move;
            // tmRev undoes it after the check.
            Matrix3d tm = Matrix3d.Rotation(1.0, new Vector3d(0, 0, 1), ln1Line3d.PointOnLine);
            Matrix3d tmRev = tm.Inverse();
            ln1.Transform(tm);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            LineEnt3d ent1 = GetCurve3dFromPlanarSketch(hLn2, plnSketch) as LineEnt3d;
            LineEnt3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLn2, plnSketch) as LineEnt3d;
            // IsParallelTo is called without a tolerance argument. The result is stored in
            // isPerpendicular and only drives ln1's color.
            bool isPerpendicular = ent1.IsParallelTo(ent2);

            ln1Id = McObjectId.FromHandle(hLn1);
            ln1 = ln1Id.GetObjectOfType<McDbEntity>();
            ln1.Transform(tmRev);
            if (isPerpendicular)
            {
                ln1.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln1.Color = System.Drawing.Color.Red;
            }

            long hPline1 = 13425, gsmPLine1 = 254;
            ln1Id = McObjectId.FromHandle(hPline1);
            McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
            // The pivot is the polyline's start from the sketch, read before the rotation as in
            // the perpendicular command.
            Polyline3d ent3 = GetCurve3dFromPlanarSketchByGSM(gsmPLine1, plnSketch) as Polyline3d;
            Interval interval = ent3.GetInterval();
            Matrix3d tm34 = Matrix3d.Rotation(1.0, new Vector3d(0, 0, 1), ent3.EvalPoint(interval.Lower));
            Matrix3d tmRev34 = tm34.Inverse();
            ln3.Transform(tm34);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            // Re-read after the update. Here segments 0 and 2 of the exploded polyline form the
            // pair that must stay parallel.
            ent3 = GetCurve3dFromPlanarSketchByGSM(gsmPLine1, plnSketch) as Polyline3d;
            LineEnt3d ent33 = ent3.Explode()[0] as LineEnt3d;
            LineEnt3d ent44 = ent3.Explode()[2] as LineEnt3d;
            bool isPerpendicular34 = ent33.IsParallelTo(ent44);

            ln1Id = McObjectId.FromHandle(hPline1);
            ln3 = ln1Id.GetObjectOfType<McDbEntity>();
            ln3.Transform(tmRev34);
            if (isPerpendicular34)
            {
                ln3.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln3.Color = System.Drawing.Color.Red;
            }

            long hPline2 = 13438, gsmPLine2 = 258, gsmLine = 256;
            ln1Id = McObjectId.FromHandle(hPline2);
            McDbEntity ln5 = ln1Id.GetObjectOfType<McDbEntity>();
            Point3d pnt5 = GetPointByHandle(hPline2);

            Matrix3d tm56 = Matrix3d.Rotation(1.0, new Vector3d(0, 0, 1), pnt5);
            Matrix3d tmRev56 = tm56.Inverse();
            ln5.Transform(tm56);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            // Third case: the sketch Line3d direction must stay parallel to the direction reported
            // for item gsmPLine2.
            Line3d ent5 = GetCurve3dFromPlanarSketchByGSM(gsmLine, plnSketch) as Line3d;
            McObjectId idGsmPLine2 = plnSketch.GetSketchEntityByGsMarker(gsmPLine2);
            EntityGeometry ent6 = plnSketch.GetItemGeometry(idGsmPLine2, false);
            Vector3d dir = ent5.Direction;
            bool isPerpendicular56 = dir.IsParallelTo(ent6.GetDirection());

            ln1Id = McObjectId.FromHandle(hPline2);
            ln5 = ln1Id.GetObjectOfType<McDbEntity>();
            ln5.Transform(tmRev56);
            if (isPerpendicular56)
            {
                ln5.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln5.Color = System.Drawing.Color.Red;
            }


            // Fourth case: the ellipse's major axis must stay parallel to the segment's direction.
            long hLine3 = 14623, gsmLine4 = 260, gsmLineSeg3 = 259;
            ln1Id = McObjectId.FromHandle(hLine3);
            McDbEntity ln6 = ln1Id.GetObjectOfType<McDbEntity>();

            Point3d pt6 = GetPointByHandle(hLine3);
            LineSeg3d ent7 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg3, plnSketch) as LineSeg3d;
            Curve3d ent66 = GetCurve3dFromPlanarSketchByGSM(gsmLine4, plnSketch);
            // Unlike the other rotations in this command, this one turns by Math.PI / 4.0, about
            // 0.785 radian, around the segment's start point.
            Matrix3d tm67 = Matrix3d.Rotation(Math.PI / 4.0, new Vector3d(0, 0, 1), ent7.StartPoint);
            Matrix3d tmRev67 = tm67.Inverse();
            ln6.Transform(tm67);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            EllipArc3d ent8 = null;
            // Same edit-mode switch as before: the database curve by handle when the sketch was
            // entered, the sketch item geometry by marker otherwise.
            if (enterSketch)
            {
                var idEllip = plnSketch.GetSketchEntityByGsMarker(gsmLine4);
                ent8 = GetCurveByHandle(idEllip.Handle) as EllipArc3d;
            }
            else { ent8 = GetCurve3dFromPlanarSketchByGSM(gsmLine4, plnSketch) as EllipArc3d; }

            McObjectId idGsmLineSeg3 = plnSketch.GetSketchEntityByGsMarker(gsmLineSeg3);
            EntityGeometry ent9 = plnSketch.GetItemGeometry(idGsmLineSeg3, false);
            dir = ent8.MajorAxis;
            bool isPerpendicular67 = dir.IsParallelTo(ent9.GetDirection());

            ln1Id = McObjectId.FromHandle(hLine3);
            ln6 = ln1Id.GetObjectOfType<McDbEntity>();
            ln6.Transform(tmRev67);
            if (isPerpendicular67)
            {
                ln6.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln6.Color = System.Drawing.Color.Red;
            }

            // Fifth case: the ellipse's minor axis against segment gsmLineSeg30. Its result alone
            // becomes the command's outcome.
            long hLine4 = 14700, gsmLineSeg33 = 263, gsmLineSeg30 = 264;
            ln1Id = McObjectId.FromHandle(hLine4);
            McDbEntity ln7 = ln1Id.GetObjectOfType<McDbEntity>();
            Point3d pt7 = GetPointByHandle(hLine4);

            LineSeg3d ent10 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg30, plnSketch) as LineSeg3d;

            Matrix3d tm78 = Matrix3d.Rotation(1.0, new Vector3d(0, 0, 1), ent10.StartPoint);
            Matrix3d tmRev78 = tm78.Inverse();
            ln7.Transform(tm78);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            EllipArc3d ent88 = null;
            if (enterSketch)
            {
                var idEllip = plnSketch.GetSketchEntityByGsMarker(gsmLineSeg33);
                ent88 = GetCurveByHandle(idEllip.Handle) as EllipArc3d;
            }
            else { ent88 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg33, plnSketch) as EllipArc3d; }

            McObjectId idGsmLineSeg30 = plnSketch.GetSketchEntityByGsMarker(gsmLineSeg30);
            EntityGeometry ent99 = plnSketch.GetItemGeometry(idGsmLineSeg30, false);
            dir = ent88.MinorAxis;
            bool isPerpendicular78 = dir.IsParallelTo(ent99.GetDirection());

            ln1Id = McObjectId.FromHandle(hLine4);
            ln7 = ln1Id.GetObjectOfType<McDbEntity>();
            ln7.Transform(tmRev78);
            if (isPerpendicular78)
            {
                ln7.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln7.Color = System.Drawing.Color.Red;
            }

            // Refresh, optional exit from edit mode and OnUpdate follow the same order as in the
            // perpendicular command.
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            if (enterSketch) plnSketch.ExitEditMode();
            plnSketch.OnUpdate();
            Common.SetTestResult(isPerpendicular78);
            return isPerpendicular78;
        }

        [CommandMethod("test_COLLINIAR_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_COLLINIAR()
        {
            // Collinear checks on a third sketch: one line pair through IsColinearTo, then two
            // ellipse-to-segment cases.
            long hSketch = 11057;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            McDbEntity ss = McDocument.ActiveSheet;

            long hLn1 = 11060, hLn2 = 11038, gsmLn2 = 89;

            McObjectId ln1Id = McObjectId.FromHandle(hLn1);
            McDbEntity ln1 = ln1Id.GetObjectOfType<McDbEntity>();
            LineEnt3d ln1Line3d = GetCurveByHandle(hLn1) as LineEnt3d;
            // Rotates 1.0 radian about Z around a point on the line read before the move; tmRev
            // restores it.
            Matrix3d tm = Matrix3d.Rotation(1.0, new Vector3d(0, 0, 1), ln1Line3d.PointOnLine);
            Matrix3d tmRev = tm.Inverse();
            ln1.Transform(tm);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            LineEnt3d ent1 = GetCurve3dFromPlanarSketch(hLn2, plnSketch) as LineEnt3d;
            LineEnt3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLn2, plnSketch) as LineEnt3d;
            // The result lands in isPerpendicular and only colors ln1; the returned value comes
            // from the last case.
            bool isPerpendicular = ent1.IsColinearTo(ent2);

            ln1Id = McObjectId.FromHandle(hLn1);
            ln1 = ln1Id.GetObjectOfType<McDbEntity>();
            ln1.Transform(tmRev);
            if (isPerpendicular)
            {
                ln1.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln1.Color = System.Drawing.Color.Red;
            }

            // Second case: ellipse gsmLineSeg1 and segment gsmLineSeg2. The rotation pivot is the
            // segment's start point read before the move.
            long hLine1 = 14953, gsmLineSeg1 = 253, gsmLineSeg2 = 255;
            ln1Id = McObjectId.FromHandle(hLine1);
            McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();

            Point3d pt3 = GetPointByHandle(hLine1);
            LineSeg3d ent3 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg2, plnSketch) as LineSeg3d;
            Curve3d ent33 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg1, plnSketch);
            Matrix3d tm67 = Matrix3d.Rotation(1.0, new Vector3d(0, 0, 1), ent3.StartPoint);
            Matrix3d tmRev67 = tm67.Inverse();
            ln3.Transform(tm67);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            EllipArc3d ent4 = null;
            if (enterSketch)
            {
                // With edit mode entered, the ellipse curve is read from its database object found
                // through the marker; otherwise the sketch supplies it.
                var idEllip = plnSketch.GetSketchEntityByGsMarker(gsmLineSeg1);
                ent4 = GetCurveByHandle(idEllip.Handle) as EllipArc3d;
            }
            else { ent4 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg1, plnSketch) as EllipArc3d; }

            McObjectId idGsmLineSeg30 = plnSketch.GetSketchEntityByGsMarker(gsmLineSeg2);
            EntityGeometry ent5 = plnSketch.GetItemGeometry(idGsmLineSeg30, false);
            Vector3d dir = ent4.MajorAxis;
            bool isPerpendicular67 = false;
            // The case passes only if the major axis is codirectional with the segment, because
            // the inner IsParallelTo is evaluated only inside this branch. A pair that is parallel
            // but points in opposite directions leaves isPerpendicular67 false.
            if (dir.IsCodirectionalTo(ent5.GetDirection()))
            {
                dir = ent4.MajorAxis;
                isPerpendicular67 = dir.IsParallelTo(ent5.GetDirection());
            }

            ln1Id = McObjectId.FromHandle(hLine1);
            ln3 = ln1Id.GetObjectOfType<McDbEntity>();
            ln3.Transform(tmRev67);
            if (isPerpendicular67)
            {
                ln3.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln3.Color = System.Drawing.Color.Red;
            }

            // Third case repeats the second with the minor axis of ellipse gsmLineSeg3 against
            // segment gsmLineSeg4.
            long hLine2 = 14954, gsmLineSeg3 = 254, gsmLineSeg4 = 256;
            ln1Id = McObjectId.FromHandle(hLine2);
            McDbEntity ln4 = ln1Id.GetObjectOfType<McDbEntity>();

            Point3d pt4 = GetPointByHandle(hLine2);
            LineSeg3d ent6 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg4, plnSketch) as LineSeg3d;

            // Pivot is the start of segment gsmLineSeg4 before the move, rotated 1.0 radian about
            // Z.
            Matrix3d tm68 = Matrix3d.Rotation(1.0, new Vector3d(0, 0, 1), ent6.StartPoint);
            Matrix3d tmRev68 = tm68.Inverse();
            ln4.Transform(tm68);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            EllipArc3d ent7 = null;
            if (enterSketch)
            {
                var idEllip = plnSketch.GetSketchEntityByGsMarker(gsmLineSeg3);
                ent7 = GetCurveByHandle(idEllip.Handle) as EllipArc3d;
            }
            else { ent7 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg3, plnSketch) as EllipArc3d; }

            McObjectId idGsmLineSeg3 = plnSketch.GetSketchEntityByGsMarker(gsmLineSeg4);
            EntityGeometry ent8 = plnSketch.GetItemGeometry(idGsmLineSeg3, false);
            dir = ent7.MinorAxis;
            bool isPerpendicular78 = false;
            // The same codirectional gate: an axis pointing opposite to the segment fails even
            // though the two are parallel.
            if (dir.IsCodirectionalTo(ent8.GetDirection()))
            {
                dir = ent7.MinorAxis;
                isPerpendicular78 = dir.IsParallelTo(ent8.GetDirection());
            }

            ln1Id = McObjectId.FromHandle(hLine2);
            ln4 = ln1Id.GetObjectOfType<McDbEntity>();
            ln4.Transform(tmRev68);
            if (isPerpendicular78)
            {
                ln4.Color = System.Drawing.Color.Green;
            }
            else
            {
                ln4.Color = System.Drawing.Color.Red;
            }

            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();
            // Only isPerpendicular78, from the last case, is recorded and returned.
            if (enterSketch) plnSketch.ExitEditMode();
            plnSketch.OnUpdate();
            Common.SetTestResult(isPerpendicular78);
            return isPerpendicular78;
        }

        [CommandMethod("test_CONCENTRIC_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_CONCENTRIC()
        {
            // isOK starts true and is ANDed with each of the three checks, so one failing circle
            // makes the whole command fail.
            bool isOK = true;
            long hSketch = 9729;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            McDbEntity ss = McDocument.ActiveSheet;

            // Each circle is moved by (100, 100, 0) and later moved back by the inverse, (-100,
            // -100, 0).
            Matrix3d tmV = Matrix3d.MakeTranslation(100, 100, 0);
            Matrix3d tmVRev = tmV.Inverse();

            // The value named gsmCirlce1 goes to the handle-based lookup, while gsmCircle2 is
            // passed as a GS marker.
            long hCircle = 9735, gsmCirlce1 = 9600, gsmCircle2 = 93;

            McObjectId cirId = McObjectId.FromHandle(hCircle);
            McDbEntity cir = cirId.GetObjectOfType<McDbEntity>();
            cir.Transform(tmV);
            // The refresh runs before either circle is read, so both centers are taken after the
            // move.
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            CircArc3d cirArc21 = GetCurve3dFromPlanarSketch(gsmCirlce1, plnSketch) as CircArc3d;
            CircArc3d cirArc22 = GetCurve3dFromPlanarSketchByGSM(gsmCircle2, plnSketch) as CircArc3d;
            Point3d cirArcPt1 = cirArc21.Center;
            // Concentric means equal centers, so IsEqualTo compares the two Center points. For
            // example, centers (10,20,0) and (10,20,0) pass, while (10,20,0) and (110,120,0) fail.
            bool isConcentric = cirArcPt1.IsEqualTo(cirArc22.Center);
            isOK &= isConcentric;

            cirId = McObjectId.FromHandle(hCircle);
            cir = cirId.GetObjectOfType<McDbEntity>();
            // The circle is found again by handle and moved back by (-100, -100, 0) before it is
            // colored.
            cir.Transform(tmVRev);
            if (isConcentric)
            {
                cir.Color = System.Drawing.Color.Green;
            }
            else
            {
                cir.Color = System.Drawing.Color.Red;
            }

            // Second circle pair, with the same translate, compare and restore steps.
            long hCircle2 = 9736, gsmCirlce21 = 9601, gsmCircle22 = 92;
            cirId = McObjectId.FromHandle(hCircle2);
            McDbEntity cir2 = cirId.GetObjectOfType<McDbEntity>();
            cir2.Transform(tmV);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            CircArc3d cirArc23 = GetCurve3dFromPlanarSketch(gsmCirlce21, plnSketch) as CircArc3d;
            CircArc3d cirArc24 = GetCurve3dFromPlanarSketchByGSM(gsmCircle22, plnSketch) as CircArc3d;
            cirArcPt1 = cirArc23.Center;
            bool isConcentric23 = cirArcPt1.IsEqualTo(cirArc24.Center);
            isOK &= isConcentric23;

            cirId = McObjectId.FromHandle(hCircle2);
            cir2 = cirId.GetObjectOfType<McDbEntity>();
            cir2.Transform(tmVRev);
            if (isConcentric23)
            {
                cir2.Color = System.Drawing.Color.Green;
            }
            else
            {
                cir2.Color = System.Drawing.Color.Red;
            }

            // Third circle pair; its result is ANDed into isOK like the other two.
            long hCircle3 = 9737, gsmCirlce31 = 9602, gsmCircle32 = 91;
            cirId = McObjectId.FromHandle(hCircle3);
            McDbEntity cir3 = cirId.GetObjectOfType<McDbEntity>();
            cir3.Transform(tmV);
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            CircArc3d cirArc31 = GetCurve3dFromPlanarSketch(gsmCirlce31, plnSketch) as CircArc3d;
            CircArc3d cirArc32 = GetCurve3dFromPlanarSketchByGSM(gsmCircle32, plnSketch) as CircArc3d;
            cirArcPt1 = cirArc31.Center;
            bool isConcentric33 = cirArcPt1.IsEqualTo(cirArc32.Center);
            isOK &= isConcentric33;

            cirId = McObjectId.FromHandle(hCircle3);
            cir3 = cirId.GetObjectOfType<McDbEntity>();
            cir3.Transform(tmVRev);
            if (isConcentric33)
            {
                cir3.Color = System.Drawing.Color.Green;
            }
            else
            {
                cir3.Color = System.Drawing.Color.Red;
            }

            // Ends with UpdateAll only, without RaiseCurrentSession or OnUpdate, then leaves edit
            // mode if it was entered.
            McObjectManager.UpdateAll();
            if (enterSketch) plnSketch.ExitEditMode();
            Common.SetTestResult(isOK);
            return isOK;
        }

        [CommandMethod("test_HORIZONTAL_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_HORIZONTAL()
        {
            bool isOK = true;
            long hSketch = 11357;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            McDbEntity ss = McDocument.ActiveSheet;

            // All six cases move their entity by (0, 100, 0), straight up, and back by (0, -100,
            // 0).
            Matrix3d tmV = Matrix3d.MakeTranslation(0, 100, 0);
            Matrix3d tmVRev = tmV.Inverse();

            {
                // Each case sits in its own block so that local names such as ln, dir and
                // isHorisontal can repeat.
                long hLine = 11374, gsmLine1 = 11349, gsmLine2 = 168;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                LineSeg3d ent1 = GetCurve3dFromPlanarSketch(gsmLine1, plnSketch) as LineSeg3d;
                LineSeg3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as LineSeg3d;
                // Two points are horizontal to each other when the vector between them is parallel
                // to the X axis. End (120,50,0) minus start (20,50,0) gives (100,0,0), which
                // passes; (120,60,0) minus (20,50,0) gives (100,10,0), which fails.
                Vector3d dir = ent1.EndPoint - ent2.StartPoint;
                bool isHorisontal = dir.IsParallelTo(new Vector3d(1.0, 0.0, 0.0));
                isOK &= isHorisontal;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (isHorisontal) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            {
                long hLine = 11375, gsmLine12 = 11350, gsmLine2 = 167;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                LineSeg3d ent1 = GetCurve3dFromPlanarSketch(gsmLine12, plnSketch) as LineSeg3d;
                // Here the second item is a sketch point read by marker, so the vector runs from
                // that point to the segment's end.
                Point3d ent2 = GetPoint3dFromPlanarSketchByGSM(gsmLine2, plnSketch);
                Vector3d dir = ent1.EndPoint - ent2;
                bool isHorisontal = dir.IsParallelTo(new Vector3d(1.0, 0.0, 0.0));
                isOK &= isHorisontal;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (isHorisontal) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            {
                long gsmLine2 = 191, hLine = 11376;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                // A single segment is horizontal when its own Direction is parallel to X. The
                // result is cast to LineSeg3d and then to LineEnt3d only to reach Direction.
                Vector3d dir = ((GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as LineSeg3d) as LineEnt3d).Direction;
                bool isHorisontal = dir.IsParallelTo(new Vector3d(1.0, 0.0, 0.0));
                isOK &= isHorisontal;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (isHorisontal) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            {
                long hPline1 = 13401, gsmPLine1 = 254;

                McObjectId ln1Id = McObjectId.FromHandle(hPline1);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Polyline3d ent3 = GetCurve3dFromPlanarSketchByGSM(gsmPLine1, plnSketch) as Polyline3d;
                // Segments 1 and 3 of the exploded polyline: the vector between their end points
                // must be horizontal.
                LineSeg3d ent33 = ent3.Explode()[1] as LineSeg3d;
                LineSeg3d ent44 = ent3.Explode()[3] as LineSeg3d;
                Vector3d dir = ent33.EndPoint - ent44.EndPoint;
                bool isHorisontal = dir.IsParallelTo(new Vector3d(1.0, 0.0, 0.0));
                isOK &= isHorisontal;

                ln1Id = McObjectId.FromHandle(hPline1);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmVRev);
                if (isHorisontal)
                {
                    ln3.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln3.Color = System.Drawing.Color.Red;
                }
            }

            {
                long hLine3 = 14808, gsmLine4 = 255;

                McObjectId ln1Id = McObjectId.FromHandle(hLine3);
                McDbEntity ln6 = ln1Id.GetObjectOfType<McDbEntity>();

                ln6.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                EllipArc3d ent8 = null;
                // The same edit-mode switch for reading the ellipse: the database curve by handle
                // when edit mode was entered, the sketch geometry by marker otherwise.
                if (enterSketch)
                {
                    var idEllip = plnSketch.GetSketchEntityByGsMarker(gsmLine4);
                    ent8 = GetCurveByHandle(idEllip.Handle) as EllipArc3d;
                }
                else { ent8 = GetCurve3dFromPlanarSketchByGSM(gsmLine4, plnSketch) as EllipArc3d; }
                // For an ellipse, horizontal is tested on the major axis; both ellipse cases here
                // use MajorAxis.
                Vector3d dir = ent8.MajorAxis;
                bool isHorisontal = dir.IsParallelTo(new Vector3d(1.0, 0.0, 0.0));
                isOK &= isHorisontal;


                ln1Id = McObjectId.FromHandle(hLine3);
                ln6 = ln1Id.GetObjectOfType<McDbEntity>();
                ln6.Transform(tmVRev);
                if (isHorisontal)
                {
                    ln6.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln6.Color = System.Drawing.Color.Red;
                }
            }

            {
                long hLine4 = 14809, gsmLine40 = 256;

                McObjectId ln1Id = McObjectId.FromHandle(hLine4);
                McDbEntity ln7 = ln1Id.GetObjectOfType<McDbEntity>();
                ln7.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                EllipArc3d ent8 = null;
                if (enterSketch)
                {
                    var idEllip = plnSketch.GetSketchEntityByGsMarker(gsmLine40);
                    ent8 = GetCurveByHandle(idEllip.Handle) as EllipArc3d;
                }
                else { ent8 = GetCurve3dFromPlanarSketchByGSM(gsmLine40, plnSketch) as EllipArc3d; }
                Vector3d dir = ent8.MajorAxis;
                bool isHorisontal = dir.IsParallelTo(new Vector3d(1.0, 0.0, 0.0));
                isOK &= isHorisontal;

                ln1Id = McObjectId.FromHandle(hLine4);
                ln7 = ln1Id.GetObjectOfType<McDbEntity>();
                ln7.Transform(tmVRev);
                if (isHorisontal)
                {
                    ln7.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln7.Color = System.Drawing.Color.Red;
                }
            }


            // The final UpdateAll applies the last inverse move and color before the optional exit
            // from edit mode.
            McObjectManager.UpdateAll();
            if (enterSketch) plnSketch.ExitEditMode();
            Common.SetTestResult(isOK);
            return isOK;
        }

        [CommandMethod("test_VERTICAL_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_VERTICAL()
        {
            bool isOK = true;
            long hSketch = 13048;

            // The vertical cases move their entity by (100, 0, 0), sideways, and back; the
            // reference axis is Y.
            Matrix3d tmV = Matrix3d.MakeTranslation(100, 0, 0);
            Matrix3d tmVRev = tmV.Inverse();

            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            McDbEntity ss = McDocument.ActiveSheet;

            {
                long hLine = 13051, gsmLineSeg1 = 13040, gsmLineSeg2 = 173;

                McObjectId ln1Id = McObjectId.FromHandle(hLine);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                LineSeg3d ent3 = GetCurve3dFromPlanarSketch(gsmLineSeg1, plnSketch) as LineSeg3d;
                LineSeg3d ent33 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg2, plnSketch) as LineSeg3d;
                Vector3d dir = ent3.EndPoint - ent33.StartPoint;
                // Vertical means the vector is parallel to Y. For example, (30,80,0) minus
                // (30,10,0) gives (0,70,0) and passes, while (35,80,0) minus (30,10,0) gives
                // (5,70,0) and fails.
                bool isVertical = dir.IsParallelTo(new Vector3d(0.0, 1.0, 0.0));
                isOK &= isVertical;

                ln1Id = McObjectId.FromHandle(hLine);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmVRev);
                if (isVertical) ln3.Color = System.Drawing.Color.Green; else ln3.Color = System.Drawing.Color.Red;
            }

            {
                long hLine = 13052, gsmLineSeg12 = 13041, gsmLineSeg22 = 172;

                McObjectId ln1Id = McObjectId.FromHandle(hLine);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                LineSeg3d ent3 = GetCurve3dFromPlanarSketch(gsmLineSeg12, plnSketch) as LineSeg3d;
                // The second item is a sketch point, so the vector runs from it to the segment's
                // end point.
                Point3d ent33 = GetPoint3dFromPlanarSketchByGSM(gsmLineSeg22, plnSketch);
                Vector3d dir = ent3.EndPoint - ent33;
                bool isVertical = dir.IsParallelTo(new Vector3d(0.0, 1.0, 0.0));
                isOK &= isVertical;

                ln1Id = McObjectId.FromHandle(hLine);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmVRev);
                if (isVertical) ln3.Color = System.Drawing.Color.Green; else ln3.Color = System.Drawing.Color.Red;
            }

            {
                long gsmLine2 = 185, hLine = 13203;

                McObjectId ln1Id = McObjectId.FromHandle(hLine);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                // A single segment is vertical when its own Direction is parallel to Y.
                Vector3d dir = ((GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as LineSeg3d) as LineEnt3d).Direction;
                bool isVertical = dir.IsParallelTo(new Vector3d(0.0, 1.0, 0.0));
                isOK &= isVertical;

                ln1Id = McObjectId.FromHandle(hLine);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmVRev);
                if (isVertical) ln3.Color = System.Drawing.Color.Green; else ln3.Color = System.Drawing.Color.Red;
            }

            {
                long hPline1 = 13391, gsmPLine1 = 258;

                McObjectId ln1Id = McObjectId.FromHandle(hPline1);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Polyline3d ent3 = GetCurve3dFromPlanarSketchByGSM(gsmPLine1, plnSketch) as Polyline3d;
                // Only segment 3 of the exploded polyline is checked, by its own direction.
                LineSeg3d ent44 = ent3.Explode()[3] as LineSeg3d;
                Vector3d dir = ent44.Direction;
                bool isVertical = dir.IsParallelTo(new Vector3d(0.0, 1.0, 0.0));
                isOK &= isVertical;

                ln1Id = McObjectId.FromHandle(hPline1);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmVRev);
                if (isVertical)
                {
                    ln3.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln3.Color = System.Drawing.Color.Red;
                }
            }

            {
                long hLine3 = 14894, gsmLine4 = 260;

                McObjectId ln1Id = McObjectId.FromHandle(hLine3);
                McDbEntity ln6 = ln1Id.GetObjectOfType<McDbEntity>();

                ln6.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                EllipArc3d ent8 = null;
                if (enterSketch)
                {
                    var idEllip = plnSketch.GetSketchEntityByGsMarker(gsmLine4);
                    ent8 = GetCurveByHandle(idEllip.Handle) as EllipArc3d;
                }
                else { ent8 = GetCurve3dFromPlanarSketchByGSM(gsmLine4, plnSketch) as EllipArc3d; }
                // Ellipses in this command are tested on the minor axis against Y, where the
                // horizontal command used the major axis against X.
                Vector3d dir = ent8.MinorAxis;
                bool isVertical = dir.IsParallelTo(new Vector3d(0.0, 1.0, 0.0));
                isOK &= isVertical;


                ln1Id = McObjectId.FromHandle(hLine3);
                ln6 = ln1Id.GetObjectOfType<McDbEntity>();
                ln6.Transform(tmVRev);
                if (isVertical)
                {
                    ln6.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln6.Color = System.Drawing.Color.Red;
                }
            }

            {
                long hLine4 = 14895, gsmLine40 = 259;

                McObjectId ln1Id = McObjectId.FromHandle(hLine4);
                McDbEntity ln7 = ln1Id.GetObjectOfType<McDbEntity>();
                ln7.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                EllipArc3d ent8 = null;
                if (enterSketch)
                {
                    var idEllip = plnSketch.GetSketchEntityByGsMarker(gsmLine40);
                    ent8 = GetCurveByHandle(idEllip.Handle) as EllipArc3d;
                }
                else { ent8 = GetCurve3dFromPlanarSketchByGSM(gsmLine40, plnSketch) as EllipArc3d; }
                Vector3d dir = ent8.MinorAxis;
                bool isVertical = dir.IsParallelTo(new Vector3d(0.0, 1.0, 0.0));
                isOK &= isVertical;


                ln1Id = McObjectId.FromHandle(hLine4);
                ln7 = ln1Id.GetObjectOfType<McDbEntity>();
                ln7.Transform(tmVRev);
                if (isVertical)
                {
                    ln7.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln7.Color = System.Drawing.Color.Red;
                }
            }

            // Refresh, optional exit from edit mode, then the ANDed result of all six cases is
            // recorded and returned.
            McObjectManager.UpdateAll();
            if (enterSketch) plnSketch.ExitEditMode();
            Common.SetTestResult(isOK);
            return isOK;
        }

        [CommandMethod("test_TOUCHING_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_TOUCHING()
        {
            bool isOK = true;
            {
                bool isOK1 = true;
                long hSketch = 11618;
                PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
                bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

                McDbEntity ss = McDocument.ActiveSheet;

                // pts, param and interRes are declared once and reused by all four cases, each
                // passed by ref or out.
                List<Vector3d> pts = new List<Vector3d>();
                double param = 0.0;
                int interRes = 0;
                // Tolerance pin, with both values 0.0001, is used for the intersection, the
                // parameter lookup and the parallel test in every case.
                Tolerance pin = new Tolerance(0.0001, 0.0001);

                {
                    long hLine = 11621, gsmLineSeg1 = 11584, gsmLineSeg2 = 114;

                    Point3d pt1 = new Point3d(), pt2 = new Point3d();

                    McObjectId ln1Id = McObjectId.FromHandle(hLine);
                    McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                    // The id from ln3.ID loads the same object as DbEllipticArc, only to get the
                    // ellipse center as the rotation pivot.
                    ln1Id = ln3.ID;
                    DbEllipticArc ln4 = ln1Id.GetObjectOfType<DbEllipticArc>();

                    // Rotates by 0.1 radian about Z around the ellipse center; tmRev restores the
                    // original orientation.
                    Matrix3d tm = Matrix3d.Rotation(0.1, Vector3d.ZAxis, ln4.Geometry.EllipArc.Center);
                    Matrix3d tmRev = tm.Inverse();
                    ln3.Transform(tm);

                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    EllipArc3d ent1 = GetCurve3dFromPlanarSketch(gsmLineSeg1, plnSketch) as EllipArc3d;
                    LineEnt3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLineSeg2, plnSketch) as LineEnt3d;
                    // The ellipse is intersected with the line, and interRes and pt1 come back
                    // through ref.
                    ent1.IntersectWith(ent2, ref interRes, ref pt1, ref pt2, pin);
                    Vector3d dir;
                    // Only interRes == 1 goes on to the direction test; any other value sets isOK1
                    // to false.
                    if (interRes == 1)
                    {
                        // ParamOf gives the ellipse parameter at pt1. EvalPoint with order 1 fills
                        // pts, and pts[0] is taken as the direction compared against the line's
                        // Direction within pin.
                        param = ent1.ParamOf(pt1, pin);
                        ent1.EvalPoint(param, 1, out pts);
                        dir = pts[0];
                        isOK1 = dir.IsParallelTo(ent2.Direction, pin);
                    }
                    else isOK1 = false;

                    isOK &= isOK1;

                    ln1Id = McObjectId.FromHandle(hLine);
                    ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                    ln3.Transform(tmRev);
                    if (isOK1) ln3.Color = System.Drawing.Color.Green; else ln3.Color = System.Drawing.Color.Red;
                }

                {
                    long hLine = 11622, gsmLine1 = 11585, gsmLine2 = 113;

                    Point3d pt1 = new Point3d(), pt2 = new Point3d();

                    McObjectId ln1Id = McObjectId.FromHandle(hLine);
                    McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                    ln1Id = ln3.ID;
                    DbEllipticArc ln4 = ln1Id.GetObjectOfType<DbEllipticArc>();

                    // Second ellipse case, again rotated 0.1 radian about its center.
                    Matrix3d tm = Matrix3d.Rotation(0.1, Vector3d.ZAxis, ln4.Geometry.EllipArc.Center);
                    Matrix3d tmRev = tm.Inverse();
                    ln3.Transform(tm);

                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    EllipArc3d ent1 = GetCurve3dFromPlanarSketch(gsmLine1, plnSketch) as EllipArc3d;
                    LineEnt3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as LineEnt3d;
                    ent1.IntersectWith(ent2, ref interRes, ref pt1, ref pt2, pin);
                    Vector3d dir;
                    if (interRes == 1)
                    {
                        param = ent1.ParamOf(pt1, pin);
                        ent1.EvalPoint(param, 1, out pts);
                        dir = pts[0];
                        isOK1 = dir.IsParallelTo(ent2.Direction, pin);
                    }
                    else isOK1 = false;

                    isOK &= isOK1;

                    ln1Id = McObjectId.FromHandle(hLine);
                    ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                    ln3.Transform(tmRev);
                    if (isOK1) ln3.Color = System.Drawing.Color.Green; else ln3.Color = System.Drawing.Color.Red;
                }

                {
                    long hLine = 11623, gsmLine1 = 11586, gsmLine2 = 116;

                    Point3d pt1 = new Point3d(), pt2 = new Point3d();

                    McObjectId ln1Id = McObjectId.FromHandle(hLine);
                    McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                    ln1Id = ln3.ID;
                    DbCircle ln4 = ln1Id.GetObjectOfType<DbCircle>();

                    // In the circle case the entity is scaled by 2.0 about its center instead of
                    // rotated, so a radius of 10 becomes 20.
                    Matrix3d tm = Matrix3d.Scaling(2.0, ln4.Geometry.CircArc.Center);
                    Matrix3d tmRev = tm.Inverse();
                    ln3.Transform(tm);

                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    CircArc3d ent1 = GetCurve3dFromPlanarSketch(gsmLine1, plnSketch) as CircArc3d;
                    LineEnt3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as LineEnt3d;
                    ent1.IntersectWith(ent2, ref interRes, ref pt1, ref pt2, pin);
                    Vector3d dir;
                    // This circle case accepts any positive interRes, where the other three cases
                    // require exactly 1.
                    if (interRes > 0)
                    {
                        param = ent1.ParamOf(pt1, pin);
                        ent1.EvalPoint(param, 1, out pts);
                        dir = pts[0];
                        isOK1 = dir.IsParallelTo(ent2.Direction, pin);
                    }
                    else isOK1 = false;

                    isOK &= isOK1;

                    ln1Id = McObjectId.FromHandle(hLine);
                    ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                    ln3.Transform(tmRev);
                    if (isOK1) ln3.Color = System.Drawing.Color.Green; else ln3.Color = System.Drawing.Color.Red;
                }

                {
                    long hLine = 11624, gsmLine1 = 11587, gsmLine2 = 117;

                    Point3d pt1 = new Point3d(), pt2 = new Point3d();

                    McObjectId ln1Id = McObjectId.FromHandle(hLine);
                    McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                    ln1Id = ln3.ID;
                    // Here the object is loaded as DbCircArc for its center; the check below
                    // requires interRes == 1.
                    DbCircArc ln4 = ln1Id.GetObjectOfType<DbCircArc>();

                    Matrix3d tm = Matrix3d.Scaling(2.0, ln4.Geometry.CircArc.Center);
                    Matrix3d tmRev = tm.Inverse();
                    ln3.Transform(tm);

                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    CircArc3d ent1 = GetCurve3dFromPlanarSketch(gsmLine1, plnSketch) as CircArc3d;
                    LineEnt3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as LineEnt3d;
                    ent1.IntersectWith(ent2, ref interRes, ref pt1, ref pt2, pin);
                    Vector3d dir;
                    if (interRes == 1)
                    {
                        param = ent1.ParamOf(pt1, pin);
                        ent1.EvalPoint(param, 1, out pts);
                        dir = pts[0];
                        isOK1 = dir.IsParallelTo(ent2.Direction, pin);
                    }
                    else isOK1 = false;

                    isOK &= isOK1;

                    ln1Id = McObjectId.FromHandle(hLine);
                    ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                    ln3.Transform(tmRev);
                    if (isOK1) ln3.Color = System.Drawing.Color.Green; else ln3.Color = System.Drawing.Color.Red;
                }

                // Recording the result and leaving edit mode happen inside the block that opened
                // the sketch.
                McObjectManager.UpdateAll();
                if (enterSketch) plnSketch.ExitEditMode();
                Common.SetTestResult(isOK);
                return isOK;
            }
        }

        [CommandMethod("test_SYMMETRY_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_SYMMETRY()
        {
            bool isOK = true, isOK1 = true;
            // precin is the distance tolerance for the Math.Abs comparisons; the IsOn and
            // IsParallelTo calls take Service.Tol3d instead.
            double precin = Pelvira.Mc3D.Service.dTol3d;

            long hSketch = 10109;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            McDbEntity ss = McDocument.ActiveSheet;

            {
                // First case: two sketch lines and a symmetry axis gsmLine3; the lines are
                // checked, not the rotated entity itself.
                long gsmLn1 = 9999, gsmLine2 = 124;

                long hLine = 10122, gsmLine3 = 126;
                McObjectId ln1Id = McObjectId.FromHandle(hLine);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln1Id = ln3.ID;
                // The entity is loaded again as DbLine to get LineSeg.PointOnLine as the pivot for
                // a 0.1-radian rotation.
                DbLine ln4 = ln1Id.GetObjectOfType<DbLine>();

                Matrix3d tm = Matrix3d.Rotation(0.1, Vector3d.ZAxis, ln4.Geometry.LineSeg.PointOnLine);
                Matrix3d tmRev = tm.Inverse();
                ln3.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                LineSeg3d ent1 = GetCurve3dFromPlanarSketch(gsmLn1, plnSketch) as LineSeg3d;
                LineSeg3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as LineSeg3d;
                LineSeg3d ent3 = GetCurve3dFromPlanarSketchByGSM(gsmLine3, plnSketch) as LineSeg3d;
                Point3d ln3Pt = new Point3d();
                // The infinite lines of the two segments are intersected. Lines that mirror each
                // other about an axis meet on that axis, which IsOn checks within Tol3d.
                ent1.Line.IntersectWith(ent2.Line, ref ln3Pt);
                isOK1 = ent3.Line.IsOn(ln3Pt, Pelvira.Mc3D.Service.Tol3d);
                isOK &= isOK1;

                ln1Id = McObjectId.FromHandle(hLine);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmRev);
                if (isOK1)
                {
                    ln3.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln3.Color = System.Drawing.Color.Red;
                }
            }

            {
                long gsmLn1 = 9995, gsmLine2 = 127, gsmLine3 = 129;

                long hLine = 10118;
                McObjectId ln1Id = McObjectId.FromHandle(hLine);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln1Id = ln3.ID;
                DbEllipticArc ln4 = ln1Id.GetObjectOfType<DbEllipticArc>();

                Matrix3d tm = Matrix3d.Rotation(0.1, Vector3d.ZAxis, ln4.Geometry.EllipArc.Center);
                Matrix3d tmRev = tm.Inverse();
                ln3.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                EllipArc3d ent1 = GetCurve3dFromPlanarSketch(gsmLn1, plnSketch) as EllipArc3d;
                EllipArc3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as EllipArc3d;
                LineSeg3d ent3 = GetCurve3dFromPlanarSketchByGSM(gsmLine3, plnSketch) as LineSeg3d;
                isOK1 = true;
                // Mirroring about the axis line maps ent2's axes onto ent1's when the ellipses are
                // symmetric, so each axis pair must be parallel after the mapping.
                Matrix3d tm2 = Matrix3d.Mirroring(ent3.Line);
                double d1, d2;
                Vector3d dir = ent1.MajorAxis;
                Vector3d dir1 = ent2.MajorAxis;
                if (!dir.IsParallelTo(dir1.TransformBy(tm2), Pelvira.Mc3D.Service.Tol3d))
                    isOK1 = false;
                dir = ent1.MinorAxis;
                dir1 = ent2.MinorAxis;
                if (!dir.IsParallelTo(dir1.TransformBy(tm2), Pelvira.Mc3D.Service.Tol3d))
                    isOK1 = false;
                // The centers must be equally far from the axis. For example, d1 = 12.0 and d2 =
                // 12.0 pass, while d1 = 12.0 and d2 = 12.5 fail whenever precin is below 0.5.
                d1 = ent3.DistanceTo(ent1.Center);
                d2 = ent3.DistanceTo(ent2.Center);
                if (Math.Abs(d1 - d2) > precin)
                    isOK1 = false;
                isOK &= isOK1;

                ln1Id = McObjectId.FromHandle(hLine);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmRev);
                if (isOK1)
                {
                    ln3.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln3.Color = System.Drawing.Color.Red;
                }
            }

            {
                // The same ellipse check on another pair and axis, rotated about its own center.
                long gsmLn1 = 9996, gsmLine2 = 125, gsmLine3 = 128;

                long hLine = 10119;
                McObjectId ln1Id = McObjectId.FromHandle(hLine);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln1Id = ln3.ID;
                DbEllipticArc ln4 = ln1Id.GetObjectOfType<DbEllipticArc>();

                Matrix3d tm = Matrix3d.Rotation(0.1, Vector3d.ZAxis, ln4.Geometry.EllipArc.Center);
                Matrix3d tmRev = tm.Inverse();
                ln3.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                EllipArc3d ent1 = GetCurve3dFromPlanarSketch(gsmLn1, plnSketch) as EllipArc3d;
                EllipArc3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as EllipArc3d;
                LineSeg3d ent3 = GetCurve3dFromPlanarSketchByGSM(gsmLine3, plnSketch) as LineSeg3d;
                isOK1 = true;
                Matrix3d tm2 = Matrix3d.Mirroring(ent3.Line);
                double d1, d2;
                Vector3d dir = ent1.MajorAxis;
                Vector3d dir1 = ent2.MajorAxis;
                if (!dir.IsParallelTo(dir1.TransformBy(tm2), Pelvira.Mc3D.Service.Tol3d))
                    isOK1 = false;
                dir = ent1.MinorAxis;
                dir1 = ent2.MinorAxis;
                if (!dir.IsParallelTo(dir1.TransformBy(tm2), Pelvira.Mc3D.Service.Tol3d))
                    isOK1 = false;
                d1 = ent3.DistanceTo(ent1.Center);
                d2 = ent3.DistanceTo(ent2.Center);
                if (Math.Abs(d1 - d2) > precin)
                    isOK1 = false;
                isOK &= isOK1;

                ln1Id = McObjectId.FromHandle(hLine);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmRev);
                if (isOK1)
                {
                    ln3.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln3.Color = System.Drawing.Color.Red;
                }
            }

            {
                long gsmLn1 = 9997, gsmLine2 = 133, gsmLine3 = 123;

                long hLine = 10120;
                McObjectId ln1Id = McObjectId.FromHandle(hLine);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();

                // The circle cases translate by (1, 1, 0) instead of rotating.
                Matrix3d tm = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                Matrix3d tmRev = tm.Inverse();
                ln3.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                CircArc3d ent1 = GetCurve3dFromPlanarSketch(gsmLn1, plnSketch) as CircArc3d;
                CircArc3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as CircArc3d;
                LineSeg3d ent3 = GetCurve3dFromPlanarSketchByGSM(gsmLine3, plnSketch) as LineSeg3d;
                isOK1 = true;
                // Both equal radii and equal center distances to the axis are required; a mismatch
                // beyond precin in either fails the case.
                if (Math.Abs(ent1.Radius - ent2.Radius) > precin)
                    isOK1 = false;
                double d1, d2;
                d1 = ent3.DistanceTo(ent1.Center);
                d2 = ent3.DistanceTo(ent2.Center);
                if (Math.Abs(d1 - d2) > precin)
                    isOK1 = false;

                isOK &= isOK1;

                ln1Id = McObjectId.FromHandle(hLine);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmRev);
                if (isOK1)
                {
                    ln3.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln3.Color = System.Drawing.Color.Red;
                }
            }

            {
                long gsmLn1 = 9998, gsmLine2 = 132, gsmLine3 = 130;

                long hLine = 10121;
                McObjectId ln1Id = McObjectId.FromHandle(hLine);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();

                Matrix3d tm = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                Matrix3d tmRev = tm.Inverse();
                ln3.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                CircArc3d ent1 = GetCurve3dFromPlanarSketch(gsmLn1, plnSketch) as CircArc3d;
                CircArc3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as CircArc3d;
                LineSeg3d ent3 = GetCurve3dFromPlanarSketchByGSM(gsmLine3, plnSketch) as LineSeg3d;
                isOK1 = true;
                if (Math.Abs(ent1.Radius - ent2.Radius) > precin)
                    isOK1 = false;
                double d1, d2;
                d1 = ent3.DistanceTo(ent1.Center);
                d2 = ent3.DistanceTo(ent2.Center);
                if (Math.Abs(d1 - d2) > precin)
                    isOK1 = false;

                isOK &= isOK1;

                ln1Id = McObjectId.FromHandle(hLine);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmRev);
                if (isOK1)
                {
                    ln3.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln3.Color = System.Drawing.Color.Red;
                }
            }

            {
                long gsmLn1 = 10010, gsmLine2 = 135, gsmLine3 = 136;

                long hLine = 10123;
                McObjectId ln1Id = McObjectId.FromHandle(hLine);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();

                Matrix3d tm = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                Matrix3d tmRev = tm.Inverse();
                ln3.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                // Point-to-spline case: the point read by handle and the spline's start point must
                // be equally far from the axis segment. This case passes on < precin, where the
                // others fail on > precin.
                Point3d ln1Pt = GetPoint3dFromPlanarSketch(gsmLn1, plnSketch);
                SplineEnt3d ent1 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as SplineEnt3d;
                LineSeg3d ent2 = GetCurve3dFromPlanarSketchByGSM(gsmLine3, plnSketch) as LineSeg3d;
                double d1, d2;
                d1 = ent2.DistanceTo(ln1Pt);
                d2 = ent2.DistanceTo(ent1.StartPoint);
                isOK1 = (Math.Abs(d1 - d2) < precin);

                isOK &= isOK1;

                ln1Id = McObjectId.FromHandle(hLine);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmRev);
                if (isOK1)
                {
                    ln3.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln3.Color = System.Drawing.Color.Red;
                }
            }

            {
                long gsmLn1 = 259, gsmLine2 = 258, gsmLine3 = 257;

                long hLine = 14427;
                McObjectId ln1Id = McObjectId.FromHandle(hLine);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();

                Matrix3d tm = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                Matrix3d tmRev = tm.Inverse();
                ln3.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Polyline3d ln11 = GetCurve3dFromPlanarSketchByGSM(gsmLn1, plnSketch) as Polyline3d;
                Polyline3d ln12 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as Polyline3d;
                // Piece 2 of each exploded polyline is taken as an arc, and the radii and center
                // distances are compared as in the circle cases.
                CircArc3d ent1 = ln11.Explode()[2] as CircArc3d;
                CircArc3d ent2 = ln12.Explode()[2] as CircArc3d;
                LineSeg3d ent3 = GetCurve3dFromPlanarSketchByGSM(gsmLine3, plnSketch) as LineSeg3d;
                isOK1 = true;
                if (Math.Abs(ent1.Radius - ent2.Radius) > precin)
                    isOK1 = false;
                double d1, d2;
                d1 = ent3.DistanceTo(ent1.Center);
                d2 = ent3.DistanceTo(ent2.Center);
                if (Math.Abs(d1 - d2) > precin)
                    isOK1 = false;

                isOK &= isOK1;

                ln1Id = McObjectId.FromHandle(hLine);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmRev);
                if (isOK1)
                {
                    ln3.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln3.Color = System.Drawing.Color.Red;
                }
            }

            {
                long gsmLn1 = 254, gsmLine2 = 255, gsmLine3 = 253;

                long hLine = 13776;
                McObjectId ln1Id = McObjectId.FromHandle(hLine);
                McDbEntity ln3 = ln1Id.GetObjectOfType<McDbEntity>();

                Matrix3d tm = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                Matrix3d tmRev = tm.Inverse();
                ln3.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Polyline3d ln11 = GetCurve3dFromPlanarSketchByGSM(gsmLn1, plnSketch) as Polyline3d;
                Polyline3d ln12 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as Polyline3d;
                // Piece 0 of each polyline is a segment. As in the first case, the lines of the
                // two segments must meet on the axis.
                LineSeg3d ent1 = ln11.Explode()[0] as LineSeg3d;
                LineSeg3d ent2 = ln12.Explode()[0] as LineSeg3d;
                LineSeg3d ent3 = GetCurve3dFromPlanarSketchByGSM(gsmLine3, plnSketch) as LineSeg3d;
                Point3d ln3Pt = new Point3d();
                ent1.Line.IntersectWith(ent2.Line, ref ln3Pt);
                isOK1 = ent3.Line.IsOn(ln3Pt, Pelvira.Mc3D.Service.Tol3d);
                isOK &= isOK1;

                ln1Id = McObjectId.FromHandle(hLine);
                ln3 = ln1Id.GetObjectOfType<McDbEntity>();
                ln3.Transform(tmRev);
                if (isOK1)
                {
                    ln3.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln3.Color = System.Drawing.Color.Red;
                }
            }

            // The ANDed result of all eight symmetry cases is recorded and returned after the
            // optional exit from edit mode.
            McObjectManager.UpdateAll();
            if (enterSketch) plnSketch.ExitEditMode();
            Common.SetTestResult(isOK);
            return isOK;
        }

        [CommandMethod("test_EQUAL_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_EQUAL()
        {
            bool isOK = true;
            long hSketch = 11746;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            McDbEntity ss = McDocument.ActiveSheet;

            // precin bounds the length and radius differences in all three cases.
            double precin = Pelvira.Mc3D.Service.dTol3d;

            {
                long hLine = 11763, gsmLine1 = 11738, gsmLine2 = 143;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();
                lnId = ln.ID;
                DbLine ln4 = lnId.GetObjectOfType<DbLine>();

                // Rotates the line by 0.1 radian about Z around a point on it, which is loaded as
                // DbLine for that point.
                Matrix3d tm = Matrix3d.Rotation(0.1, Vector3d.ZAxis, ln4.Geometry.LineSeg.PointOnLine);
                Matrix3d tmRev = tm.Inverse();
                ln.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                LineSeg3d ent31 = GetCurve3dFromPlanarSketch(gsmLine1, plnSketch) as LineSeg3d;
                LineSeg3d ent32 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as LineSeg3d;
                // Equal length means |L1 − L2| < precin. For example, lengths 40.0 and 40.0 pass,
                // while 40.0 and 41.0 fail whenever precin is below 1.
                bool isEq = Math.Abs(ent31.Length - ent32.Length) < precin;
                isOK &= isEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (isEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            {
                long hLine = 11764, gsmLine1 = 11739, gsmLine2 = 142;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();
                lnId = ln.ID;
                DbCircle ln4 = lnId.GetObjectOfType<DbCircle>();

                // The circle is scaled by 2.0 about its center, which doubles its radius in the
                // drawing; the sketch must still report equal radii for the pair.
                Matrix3d tm = Matrix3d.Scaling(2.0, ln4.Geometry.CircArc.Center);
                Matrix3d tmRev = tm.Inverse();
                ln.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                CircArc3d ent31 = GetCurve3dFromPlanarSketch(gsmLine1, plnSketch) as CircArc3d;
                CircArc3d ent32 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as CircArc3d;

                bool isEq = Math.Abs(ent31.Radius - ent32.Radius) < precin;
                isOK &= isEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (isEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            {
                long hLine = 11765, gsmLine1 = 11740, gsmLine2 = 144;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();
                lnId = ln.ID;
                DbCircArc ln4 = lnId.GetObjectOfType<DbCircArc>();

                // The arc case is scaled by 2.0 about its center in the same way, and the radii
                // are compared afterwards.
                Matrix3d tm = Matrix3d.Scaling(2.0, ln4.Geometry.CircArc.Center);
                Matrix3d tmRev = tm.Inverse();
                ln.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                CircArc3d ent31 = GetCurve3dFromPlanarSketch(gsmLine1, plnSketch) as CircArc3d;
                CircArc3d ent32 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as CircArc3d;

                bool isEq = Math.Abs(ent31.Radius - ent32.Radius) < precin;
                isOK &= isEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (isEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            // The ANDed result of the three equality checks is recorded and returned.
            McObjectManager.UpdateAll();
            if (enterSketch) plnSketch.ExitEditMode();
            Common.SetTestResult(isOK);
            return isOK;
        }

        [CommandMethod("test_coincidence_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_coincidence()
        {
            bool isOK = true, bEq = true;

            long hSketch = 1255;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            McDbEntity ss = McDocument.ActiveSheet;

            double precin = Pelvira.Mc3D.Service.dTol3d;

            // Marker of the spline used in the first case; each later case declares its own target
            // marker just before its block.
            long gsmSpline = 197;
            {
                long hLine = 9007, gsmPoint = 9022;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                // Every case moves its entity by (5, 5, 0) and back by (-5, -5, 0).
                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                // The point named gsmPoint is read by handle through GetPoint3dFromPlanarSketch,
                // whatever its name says.
                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                Point3d pt2 = (GetCurve3dFromPlanarSketchByGSM(gsmSpline, plnSketch) as SplineEnt3d).StartPoint;
                // Coincidence with the spline start means the two points are equal under
                // IsEqualTo, called without a tolerance argument.
                bEq = pt2.IsEqualTo(ptStrt);
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            long gsmSpline2 = 196;

            {
                long hLine = 9008, gsmPoint = 9023;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                // Here the point only has to lie somewhere on the spline, tested with IsOn.
                bool isOn = (GetCurve3dFromPlanarSketchByGSM(gsmSpline2, plnSketch) as SplineEnt3d).IsOn(ptStrt);
                isOK &= isOn;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (isOn) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            long gsmLine1 = 195;

            {
                long hLine = 9009, gsmPoint = 9024;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                // The point must coincide with the segment's StartPoint.
                Point3d pt2 = (GetCurve3dFromPlanarSketchByGSM(gsmLine1, plnSketch) as LineSeg3d).StartPoint;
                bEq = pt2.IsEqualTo(ptStrt);
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            {
                long gsmLine = 200;
                long hLine = 9010, gsmPoint = 9025;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                // Midpoint coincidence: the segment's MidPoint must equal the point.
                Point3d pt2 = (GetCurve3dFromPlanarSketchByGSM(gsmLine, plnSketch) as LineSeg3d).MidPoint;
                bEq = pt2.IsEqualTo(ptStrt);
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            long gsmLine2 = 198;

            {
                long hLine = 9011, gsmPoint = 9026;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                // The point must lie anywhere on segment gsmLine2.
                bool isOn = (GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as LineSeg3d).IsOn(ptStrt);
                isOK &= isOn;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (isOn) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            long gsmLine3 = 204;

            {
                long hLine = 9012, gsmPoint = 9027;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                // The point must coincide with the center of arc gsmLine3.
                Point3d pt2 = (GetCurve3dFromPlanarSketchByGSM(gsmLine3, plnSketch) as CircArc3d).Center;
                bEq = pt2.IsEqualTo(ptStrt);
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            long gsmCircle1 = 218;

            {
                long hLine = 9013, gsmPoint = 9028;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                Point3d pt2 = (GetCurve3dFromPlanarSketchByGSM(gsmCircle1, plnSketch) as CircArc3d).Center;
                bEq = pt2.IsEqualTo(ptStrt);
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            long gsmArc = 199;

            {
                long hLine = 9014, gsmPoint = 9029;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                // Arc end coincidence: the arc's EndPoint must equal the point after the move.
                Point3d pt2 = (GetCurve3dFromPlanarSketchByGSM(gsmArc, plnSketch) as CircArc3d).EndPoint;
                bEq = pt2.IsEqualTo(ptStrt);
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            long gsmArc2 = 194;

            {
                long hLine = 9015, gsmPoint = 9030;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                // The point must lie on arc gsmArc2, tested with IsOn.
                bool isOn = (GetCurve3dFromPlanarSketchByGSM(gsmArc2, plnSketch) as CircArc3d).IsOn(ptStrt);
                isOK &= isOn;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (isOn) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            long gsmEllip = 193;

            {
                long hLine = 9016, gsmPoint = 9031;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                // Ellipse center coincidence with the point.
                Point3d pt2 = (GetCurve3dFromPlanarSketchByGSM(gsmEllip, plnSketch) as EllipArc3d).Center;
                bEq = pt2.IsEqualTo(ptStrt);
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            long gsmEllip1 = 203;

            {
                long hLine = 9017, gsmPoint = 9032;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                // The point must equal the ellipse arc's EndPoint.
                Point3d pt2 = (GetCurve3dFromPlanarSketchByGSM(gsmEllip1, plnSketch) as EllipArc3d).EndPoint;
                bEq = pt2.IsEqualTo(ptStrt);
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            long gsmEllip2 = 202;

            {
                long hLine = 9018, gsmPoint = 9033;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                // The point must lie on ellipse gsmEllip2.
                bool isOn = (GetCurve3dFromPlanarSketchByGSM(gsmEllip2, plnSketch) as EllipArc3d).IsOn(ptStrt);
                isOK &= isOn;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (isOn) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            long gsmEllip3 = 192;

            {
                long hLine = 9019, gsmPoint = 9034;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                Point3d pt2 = (GetCurve3dFromPlanarSketchByGSM(gsmEllip3, plnSketch) as EllipArc3d).Center;
                bEq = pt2.IsEqualTo(ptStrt);
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            {
                long hLine = 13307, gsmPoint = 13349, gsmPoly = 255;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                // A polyline case passes only if the polyline is closed and the point lies on it
                // within Tol3d; either failure sets bEq to false.
                Polyline3d pl2 = GetCurve3dFromPlanarSketchByGSM(gsmPoly, plnSketch) as Polyline3d;
                bEq = true;
                if (!pl2.IsClosed()) bEq = false;
                if (!pl2.IsOn(ptStrt, Pelvira.Mc3D.Service.Tol3d)) bEq = false;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            {
                long hLine = 13308, gsmPoint = 13350, gsmPoly = 256;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tmV = Matrix3d.MakeTranslation(5, 5, 0);
                Matrix3d tmVRev = tmV.Inverse();
                ln.Transform(tmV);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d ptStrt = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);

                Polyline3d pl2 = GetCurve3dFromPlanarSketchByGSM(gsmPoly, plnSketch) as Polyline3d;
                bEq = true;
                if (!pl2.IsClosed()) bEq = false;
                if (!pl2.IsOn(ptStrt, Pelvira.Mc3D.Service.Tol3d)) bEq = false;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmVRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            // Refresh, optional exit from edit mode, then the ANDed result of all coincidence
            // cases.
            McObjectManager.UpdateAll();
            if (enterSketch) plnSketch.ExitEditMode();
            Common.SetTestResult(isOK);
            return isOK;
        }

        [CommandMethod("test_LINEAR_DIMSTR_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_LINEAR_DIMCTR()
        {
            bool isOK = true, bEq = true;

            long hSketch = 10489;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            McDbEntity ss = McDocument.ActiveSheet;

            double precin = Pelvira.Mc3D.Service.dTol3d;

            {
                long hLine = 10492, gsmLine1 = 10399, gsmLine2 = 154;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                lnId = ln.ID;
                // The entity is loaded as DbSpline to get its EndPoint as the pivot for a
                // 0.1-radian rotation about Z.
                DbSpline ln4 = lnId.GetObjectOfType<DbSpline>();

                Matrix3d tm = Matrix3d.Rotation(0.1, Vector3d.ZAxis, ln4.Spline.EndPoint);
                Matrix3d tmRev = tm.Inverse();
                ln.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                SplineEnt3d ln31 = GetCurve3dFromPlanarSketch(gsmLine1, plnSketch) as SplineEnt3d;
                SplineEnt3d ln32 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as SplineEnt3d;

                // The linear dimension is checked as a coordinate difference: |v1.Y| must equal 50
                // within precin. End points at y = 10 and y = 60 give |−50| = 50 and pass in
                // either order.
                Vector3d v1 = ln31.EndPoint - ln32.EndPoint;
                bEq = Math.Abs(Math.Abs(v1.Y) - 50) < precin;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (bEq)
                {
                    ln.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln.Color = System.Drawing.Color.Red;
                }
            }

            {
                long hLine = 10493, gsmLine1 = 10400, gsmLine2 = 153;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                lnId = ln.ID;
                DbSpline ln4 = lnId.GetObjectOfType<DbSpline>();

                Matrix3d tm = Matrix3d.Rotation(0.1, Vector3d.ZAxis, ln4.Spline.EndPoint);
                Matrix3d tmRev = tm.Inverse();
                ln.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                SplineEnt3d ln31 = GetCurve3dFromPlanarSketch(gsmLine1, plnSketch) as SplineEnt3d;
                SplineEnt3d ln32 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as SplineEnt3d;

                Vector3d v1 = ln31.EndPoint - ln32.EndPoint;
                // The second case measures along X and expects 100.
                bEq = Math.Abs(Math.Abs(v1.X) - 100) < precin;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (bEq)
                {
                    ln.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln.Color = System.Drawing.Color.Red;
                }
            }

            // Both dimension checks feed isOK before it is recorded.
            McObjectManager.UpdateAll();
            if (enterSketch) plnSketch.ExitEditMode();
            Common.SetTestResult(isOK);
            return isOK;
        }

        [CommandMethod("test_ALIGN_DIMCTR_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_ALIGN_DIMCTR()
        {
            bool isOK = true, bEq = true;
            long hSketch = 12849;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            McDbEntity ss = McDocument.ActiveSheet;

            double precin = Pelvira.Mc3D.Service.dTol3d;

            {
                long hLine = 12852, gsmLine1 = 12841, gsmLine2 = 161;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                lnId = ln.ID;
                DbLine ln4 = lnId.GetObjectOfType<DbLine>();

                // Rotation of 1.0 radian about Z around the DbLine's end point.
                Matrix3d tm = Matrix3d.Rotation(1.0, Vector3d.ZAxis, ln4.EndPoint);
                Matrix3d tmRev = tm.Inverse();
                ln.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                LineSeg3d ln31 = GetCurve3dFromPlanarSketch(gsmLine1, plnSketch) as LineSeg3d;
                LineSeg3d ln32 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as LineSeg3d;
                // The aligned distance is measured from ln31's infinite line to a point on ln32
                // and must be 200 within precin.
                bEq = Math.Abs(ln31.Line.DistanceTo(ln32.PointOnLine) - 200) < precin;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (bEq)
                {
                    ln.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln.Color = System.Drawing.Color.Red;
                }
            }

            // This extra refresh applies the first case's inverse rotation before the next case
            // takes its first measurement.
            McObjectManager.UpdateAll();
            McObjectManager.RaiseCurrentSession();

            {
                long hDim = 13168, gsmPoint = 13169, gsmLine = 160;

                McObjectId lnId = McObjectId.FromHandle(hDim);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                // This case measures first: d3 is the point-to-line distance before the dimension
                // entity is moved by (1, 1, 0).
                Matrix3d cl1 = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                Matrix3d tmRev = cl1.Inverse();

                Point3d pt31 = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);
                LineSeg3d ln32 = GetCurve3dFromPlanarSketchByGSM(gsmLine, plnSketch) as LineSeg3d;
                double d3 = ln32.Line.DistanceTo(pt31);

                ln.Transform(cl1);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();
                // The point and line are read again after the update so that the same distance can
                // be remeasured.
                pt31 = GetPoint3dFromPlanarSketch(gsmPoint, plnSketch);
                ln32 = GetCurve3dFromPlanarSketchByGSM(gsmLine, plnSketch) as LineSeg3d;

                // The case passes when the distance is unchanged, for example 37.5 before and 37.5
                // after.
                bEq = Math.Abs(ln32.Line.DistanceTo(pt31) - d3) < precin;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hDim);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (bEq)
                {
                    ln.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln.Color = System.Drawing.Color.Red;
                }
            }

            {
                long hDim = 12853;

                McObjectId lnId = McObjectId.FromHandle(hDim);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d cl1 = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                Matrix3d tmRev = cl1.Inverse();
                ln.Transform(cl1);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                // Moving this dimension is expected to put the sketch into an error state, so
                // StatusInfo.IsError being true counts as success.
                bEq = plnSketch.StatusInfo.IsError;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hDim);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (bEq)
                {
                    ln.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln.Color = System.Drawing.Color.Red;
                }
            }

            McObjectManager.UpdateAll();
            if (enterSketch) plnSketch.ExitEditMode();
            Common.SetTestResult(isOK);
            return isOK;
        }

        [CommandMethod("test_ANGLE_DIMCTR_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_ANGLE_DIMCTR()
        {
            bool isOK = true, bEq = true;
            long hSketch = 12772;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            McDbEntity ss = McDocument.ActiveSheet;

            double precin = Pelvira.Mc3D.Service.dTol3d;

            {
                long hLine = 12776, gsmLine1 = 12769, gsmLine2 = 188;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                lnId = ln.ID;
                DbLine ln4 = lnId.GetObjectOfType<DbLine>();

                // d1 is the angle between the two segment directions before the rotation, kept for
                // comparison with the angle afterwards.
                LineSeg3d ln31 = GetCurve3dFromPlanarSketch(gsmLine1, plnSketch) as LineSeg3d;
                LineSeg3d ln32 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as LineSeg3d;
                double d1 = ln31.Direction.GetAngleTo(ln32.Direction);

                // Rotates by 0.5 radian about Z around the DbLine's start point.
                Matrix3d tm = Matrix3d.Rotation(0.5, Vector3d.ZAxis, ln4.StartPoint);
                Matrix3d tmRev = tm.Inverse();
                ln.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                LineSeg3d ln21 = GetCurve3dFromPlanarSketch(gsmLine1, plnSketch) as LineSeg3d;
                LineSeg3d ln22 = GetCurve3dFromPlanarSketchByGSM(gsmLine2, plnSketch) as LineSeg3d;
                double d2 = ln21.Direction.GetAngleTo(ln22.Direction);

                // The case passes when the angle stays the same within precin, for example 0.8
                // before and 0.8 after.
                bEq = Math.Abs(d2 - d1) < precin;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (bEq)
                {
                    ln.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln.Color = System.Drawing.Color.Red;
                }
            }

            {
                long hLine = 12777, gsmLine1 = 179;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tm = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                Matrix3d tmRev = tm.Inverse();
                ln.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                CircArc3d ln31 = GetCurve3dFromPlanarSketchByGSM(gsmLine1, plnSketch) as CircArc3d;
                // Compares the arc's parameter interval length with a constant expected value
                // within precin.
                bEq = Math.Abs(ln31.GetInterval().Length - 4.71238898038469) < precin;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (bEq)
                {
                    ln.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln.Color = System.Drawing.Color.Red;
                }
            }

            {
                long hPoint = 12766, gsmLine1 = 181, gsmLine2 = 176, hLine = 12775;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();

                Matrix3d tm = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                Matrix3d tmRev = tm.Inverse();
                ln.Transform(tm);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                Point3d pt3 = GetPoint3dFromPlanarSketch(hPoint, plnSketch);
                Point3d pt31 = GetPoint3dFromPlanarSketchByGSM(gsmLine1, plnSketch);
                Point3d pt32 = GetPoint3dFromPlanarSketchByGSM(gsmLine2, plnSketch);
                Vector3d v2 = pt31 - pt3;
                // The vectors from pt3 to the two marker points must form a right angle, so
                // GetAngleTo must equal Math.PI / 2.0 within precin. For example, (1,0,0) and
                // (0,3,0) give π/2 and pass.
                bEq = Math.Abs((pt32 - pt3).GetAngleTo(v2) - (Math.PI / 2.0)) < precin;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (bEq)
                {
                    ln.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln.Color = System.Drawing.Color.Red;
                }
            }
            McObjectManager.UpdateAll();
            if (enterSketch) plnSketch.ExitEditMode();
            Common.SetTestResult(isOK);
            return isOK;
        }

        [CommandMethod("test_FIX_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_FIX()
        {
            bool isOK = true, bEq = true;
            {
                long hSketch = 10879;

                // cl1 and tmRev are shared by the blocks below and reassigned in some of them.
                // Blocks that use cl1 without reassigning it take the last assigned value, which
                // is (1, 1, 0) in each such block, because the one (-1, -1, 0) assignment is
                // reassigned before its next use.
                Matrix3d cl1 = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                Matrix3d tmRev = cl1.Inverse();

                PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
                bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

                McDbEntity ss = McDocument.ActiveSheet;

                double precin = Pelvira.Mc3D.Service.dTol3d;

                long ln = 10882;

                {
                    McObjectId lnId = McObjectId.FromHandle(ln);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    // Moving this entity is expected to be rejected, so the sketch Status must be
                    // HistoryItemStatus.Error for the case to pass.
                    bEq = plnSketch.Status == HistoryItemStatus.Error;
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(ln);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hln = 13462;

                    McObjectId lnId = McObjectId.FromHandle(hln);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    cl1 = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                    tmRev = cl1.Inverse();
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    // The opposite expectation: this entity may move without error, so success is
                    // any Status other than Error.
                    bEq = !(plnSketch.Status == HistoryItemStatus.Error);
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hln);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hSpline = 10883;

                    McObjectId lnId = McObjectId.FromHandle(hSpline);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    // Moving the spline must leave the sketch in Error status for the case to
                    // pass.
                    bEq = plnSketch.Status == HistoryItemStatus.Error;
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hSpline);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hSpline = 10884;

                    McObjectId lnId = McObjectId.FromHandle(hSpline);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    bEq = plnSketch.Status == HistoryItemStatus.Error;
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hSpline);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hArc = 10885;

                    McObjectId lnId = McObjectId.FromHandle(hArc);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    // The arc move must also leave the sketch in Error status.
                    bEq = plnSketch.Status == HistoryItemStatus.Error;
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hArc);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hCir = 10886;

                    McObjectId lnId = McObjectId.FromHandle(hCir);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    bEq = plnSketch.Status == HistoryItemStatus.Error;
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hCir);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hCir = 10887;

                    McObjectId lnId = McObjectId.FromHandle(hCir);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    bEq = plnSketch.Status == HistoryItemStatus.Error;
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hCir);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hCir = 10888;

                    McObjectId lnId = McObjectId.FromHandle(hCir);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    bEq = plnSketch.Status == HistoryItemStatus.Error;
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hCir);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hLine = 10889, gsmArc1 = 248;

                    McObjectId lnId = McObjectId.FromHandle(hLine);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    // The arc start point is captured before the move; the case passes when the
                    // sketch reports the same StartPoint afterwards.
                    CircArc3d ln2 = GetCurve3dFromPlanarSketchByGSM(gsmArc1, plnSketch) as CircArc3d;
                    Point3d cent = ln2.StartPoint;
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    ln2 = GetCurve3dFromPlanarSketchByGSM(gsmArc1, plnSketch) as CircArc3d;
                    bEq = cent.IsEqualTo(ln2.StartPoint);
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hLine);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hLine = 10890, gsmArc1 = 243;

                    McObjectId lnId = McObjectId.FromHandle(hLine);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();

                    // Same pattern with an ellipse arc: its EndPoint must be unchanged after the
                    // move.
                    EllipArc3d ln2 = GetCurve3dFromPlanarSketchByGSM(gsmArc1, plnSketch) as EllipArc3d;
                    Point3d cent = ln2.EndPoint;
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    ln2 = GetCurve3dFromPlanarSketchByGSM(gsmArc1, plnSketch) as EllipArc3d;
                    bEq = cent.IsEqualTo(ln2.EndPoint);
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hLine);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hln = 13303;

                    McObjectId lnId = McObjectId.FromHandle(hln);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    // This block moves by (-1, -1, 0), so tmRev becomes (1, 1, 0); the next block
                    // sets both back before using them.
                    cl1 = Matrix3d.MakeTranslation(-1.0, -1.0, 0.0);
                    tmRev = cl1.Inverse();
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    bEq = !(plnSketch.Status == HistoryItemStatus.Error);
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hln);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hln = 13458;

                    McObjectId lnId = McObjectId.FromHandle(hln);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    cl1 = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                    tmRev = cl1.Inverse();
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    bEq = !(plnSketch.Status == HistoryItemStatus.Error);
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hln);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hln = 13373;

                    McObjectId lnId = McObjectId.FromHandle(hln);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    cl1 = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                    tmRev = cl1.Inverse();
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    // Error expected again; the next block expects the opposite.
                    bEq = plnSketch.Status == HistoryItemStatus.Error;
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hln);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                {
                    long hln = 13374;

                    McObjectId lnId = McObjectId.FromHandle(hln);
                    McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                    cl1 = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
                    tmRev = cl1.Inverse();
                    ln1.Transform(cl1);
                    McObjectManager.UpdateAll();
                    McObjectManager.RaiseCurrentSession();

                    bEq = !(plnSketch.Status == HistoryItemStatus.Error);
                    isOK &= bEq;

                    lnId = McObjectId.FromHandle(hln);
                    ln1 = lnId.GetObjectOfType<McDbEntity>();
                    ln1.Transform(tmRev);
                    if (bEq) ln1.Color = System.Drawing.Color.Green; else ln1.Color = System.Drawing.Color.Red;
                }

                McObjectManager.UpdateAll();
                if (enterSketch) plnSketch.ExitEditMode();
            }

            // SetTestResult and the return sit outside the block that held the sketch, so they use
            // only isOK.
            Common.SetTestResult(isOK);
            return isOK;
        }

        [CommandMethod("test_RADIUS_DIMCTR_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_RADIUS_DIMCTR()
        {
            bool isOK = true, bEq = true;

            long hSketch = 12923;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            Matrix3d cl1 = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
            Matrix3d tmRev = cl1.Inverse();

            McDbEntity ss = McDocument.ActiveSheet;

            double precin = Pelvira.Mc3D.Service.dTol3d;

            {
                long hDim = 12927;

                McObjectId lnId = McObjectId.FromHandle(hDim);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(cl1);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                // Moving the radius dimension entity must leave the sketch in Error status.
                bEq = plnSketch.Status == HistoryItemStatus.Error;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hDim);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            {
                long hLine = 12926, gsmLine1 = 178;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                ln1.Transform(cl1);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                // The circle's radius must remain 100 within precin after the move.
                bEq = Math.Abs((GetCurve3dFromPlanarSketchByGSM(gsmLine1, plnSketch) as CircArc3d).Radius - 100) < precin;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln1 = lnId.GetObjectOfType<McDbEntity>();
                ln1.Transform(tmRev);
                if (bEq)
                {
                    ln1.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln1.Color = System.Drawing.Color.Red;
                }
            }


            McObjectManager.UpdateAll();
            if (enterSketch) plnSketch.ExitEditMode();
            Common.SetTestResult(isOK);
            return isOK;
        }

        [CommandMethod("test_DIAMETR_DIMCTR_2020", CommandFlags.Redraw | CommandFlags.NoPaperSpace | CommandFlags.NoCheckout | CommandFlags.NoMultiple | CommandFlags.NoUndoMarker | CommandFlags.Session)]
        public bool test_2dctrs_DIAMETR_DIMCTR()
        {
            bool isOK = true, bEq = true;

            long hSketch = 12988;
            PlanarSketch plnSketch = GetPlanarSketchByHandle(hSketch);
            bool enterSketch = enterSketchEditModeIfRequired(plnSketch);

            Matrix3d cl1 = Matrix3d.MakeTranslation(1.0, 1.0, 0.0);
            Matrix3d tmRev = cl1.Inverse();

            McDbEntity ss = McDocument.ActiveSheet;

            double precin = Pelvira.Mc3D.Service.dTol3d;

            {
                long hDim = 12991;

                McObjectId lnId = McObjectId.FromHandle(hDim);
                McDbEntity ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(cl1);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                // Moving the diameter dimension entity must leave the sketch in Error status.
                bEq = plnSketch.Status == HistoryItemStatus.Error;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hDim);
                ln = lnId.GetObjectOfType<McDbEntity>();
                ln.Transform(tmRev);
                if (bEq) ln.Color = System.Drawing.Color.Green; else ln.Color = System.Drawing.Color.Red;
            }

            {
                long hLine = 12990, gsmLine1 = 177;

                McObjectId lnId = McObjectId.FromHandle(hLine);
                McDbEntity ln1 = lnId.GetObjectOfType<McDbEntity>();
                ln1.Transform(cl1);
                McObjectManager.UpdateAll();
                McObjectManager.RaiseCurrentSession();

                // The diameter is checked as twice the radius against 200. A radius of 100 gives
                // 200 and passes; 100.5 gives 201 and fails whenever precin is under 1.
                bEq = Math.Abs((GetCurve3dFromPlanarSketchByGSM(gsmLine1, plnSketch) as CircArc3d).Radius * 2.0 - 200) < precin;
                isOK &= bEq;

                lnId = McObjectId.FromHandle(hLine);
                ln1 = lnId.GetObjectOfType<McDbEntity>();
                ln1.Transform(tmRev);
                if (bEq)
                {
                    ln1.Color = System.Drawing.Color.Green;
                }
                else
                {
                    ln1.Color = System.Drawing.Color.Red;
                }
            }
            McObjectManager.UpdateAll();
            if (enterSketch) plnSketch.ExitEditMode();
            Common.SetTestResult(isOK);
            return isOK;
        }

    }
}
