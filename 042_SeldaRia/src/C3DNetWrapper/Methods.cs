/*
 * Runs rule checks over lists of ModelItem objects, which carry a Solid or a list of MbCurves3D,
 * and records each outcome as a JsReportCheck whose entries name the left and right ObjectIds,
 * appended to report.Checks. Pairwise checks either queue one action per pair for Parallel.Invoke
 * between ParallelRegion.EnterParallelRegion and ExitParallelRegion, locking the check when adding
 * entries, or walk the pairs in plain loops. Progress runs through a CheckToolProgressReporter
 * whose SetRange must come before its DoStep calls. Shared helpers derive origins, center lines,
 * distances, projections and area loops. CreateModelItems builds the items and the face map that
 * CheckIntersections and CheckTouches need.
 */
using Pelvira.Bim;
using Pelvira.Geometry;
using Pelvira.Cutter;
using Newtonsoft.Json;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using Math = System.Math;

namespace SeldaRia.C3DNetWrapper
{
    /// <summary>
    /// Every member is static, and all working data (the check, the progress reporter, the dedupe
    /// sets) is created per call. Separate calls share nothing but the report and the callback that
    /// the caller passes in.
    /// </summary>
    public static class Methods
    {
        /// <summary>
        /// Reports pairs of items closer than minValidDistance. It queues one action per unordered
        /// pair of distinct ObjectIds and runs the actions in parallel. Each action calls
        /// IsDistanceBetweenObjectsValidToMinDistance, which adds an entry under a lock on the
        /// shared check and steps progress. The check joins the report only after every action has
        /// finished.
        /// </summary>
        public static void CheckMinDistance(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> itemsLeft, List<ModelItem> itemsRight, double minValidDistance, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            // One check object collects all entries of this call, and all the parallel actions
            // share it.
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck checkMinValidDistance = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            // The actions capture the reporter, so it is created before them; its range is set
            // once the number of actions is known.
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            List<Action> tasks = new List<Action>();
            // Each key is the two ObjectIds concatenated. The loop tests left+right but stores
            // right+left, so when the mirrored pair comes up later its test key matches the stored
            // one. Example: lists [A, B] and [A, B] give a single action, for (A, B). Storing "BA"
            // makes (B, A) skip, and (A, A) and (B, B) fail the id test.
            HashSet<string> addedIfcIdCombinations = new HashSet<string>();
            for (int i = 0; i < itemsLeft.Count; i++)
            {
                ModelItem itemLeft = itemsLeft[i];
                for (int j = 0; j < itemsRight.Count; j++)
                {
                    ModelItem itemRight = itemsRight[j];
                    if (itemLeft.ObjectId != itemRight.ObjectId && !addedIfcIdCombinations.Contains(itemLeft.ObjectId + itemRight.ObjectId))
                    {
                        // itemLeft and itemRight are declared inside the loop bodies, so each
                        // lambda captures its own pair and not the last values of the loops.
                        tasks.Add(() => IsDistanceBetweenObjectsValidToMinDistance(itemLeft, itemRight, minValidDistance, checkMinValidDistance, tolerance, ctpr, callback));
                        addedIfcIdCombinations.Add(itemRight.ObjectId + itemLeft.ObjectId);
                    }
                }
            }
            // The step count is known only after all actions are queued. It must be set before
            // Parallel.Invoke because every action calls ctpr.DoStep.
            ctpr.SetRange(5, 100, tasks.Count);
            ParallelRegion.EnterParallelRegion();
            // Parallel.Invoke returns only when every queued action has completed, so all entries
            // are in place by the next line. With no pairs it gets an empty array and returns at
            // once, and the check is still added, with no entries.
            System.Threading.Tasks.Parallel.Invoke(tasks.ToArray());
            ParallelRegion.ExitParallelRegion();
            report.Checks.Add(checkMinValidDistance);
        }
        /// <summary>
        /// Same flow as CheckMinDistance. Here IsDistanceBetweenObjectsValidToMaxDistance decides
        /// which pairs are reported: those farther apart than maxValidDistance.
        /// </summary>
        public static void CheckMaxDistance(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> itemsLeft, List<ModelItem> itemsRight, double maxValidDistance, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck checkMaxValidDistance = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            List<Action> tasks = new List<Action>();
            HashSet<string> addedIfcIdCombinations = new HashSet<string>();
            for (int i = 0; i < itemsLeft.Count; i++)
            {
                ModelItem itemLeft = itemsLeft[i];
                for (int j = 0; j < itemsRight.Count; j++)
                {
                    ModelItem itemRight = itemsRight[j];
                    if (itemLeft.ObjectId != itemRight.ObjectId && !addedIfcIdCombinations.Contains(itemLeft.ObjectId + itemRight.ObjectId))
                    {
                        tasks.Add(() => IsDistanceBetweenObjectsValidToMaxDistance(itemLeft, itemRight, maxValidDistance, checkMaxValidDistance, tolerance, ctpr, callback));
                    }
                    // Unlike in CheckMinDistance, the mirrored key is stored for every pair
                    // visited, including same-id pairs and pairs that were already skipped.
                    // Distinct pairs still get one action per unordered pair.
                    addedIfcIdCombinations.Add(itemRight.ObjectId + itemLeft.ObjectId);
                }
            }
            ctpr.SetRange(5, 100, tasks.Count);
            ParallelRegion.EnterParallelRegion();
            System.Threading.Tasks.Parallel.Invoke(tasks.ToArray());
            ParallelRegion.ExitParallelRegion();
            report.Checks.Add(checkMaxValidDistance);
        }
        /// <summary>
        /// Tests whether each left item's origin lies on the center-line segment of each right
        /// item. Center lines come from otherObjectsCenterLinesPoints or are derived from the right
        /// item's solid cube. outputResult filters the entries: null keeps both outcomes, and true
        /// or false keeps only that outcome. Each entry carries visualization data for both items
        /// from its own PlacementVisualizationHelper.
        /// </summary>
        public static void CheckIsLeftItemsOriginPointsOnRightItemsCenterLines(
            SeldaRia.C3DNetWrapper.CheckReport.JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> itemsLeft,
            List<ModelItem> itemsRight,
            Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>> otherObjectsCenterLinesPoints,
            bool? outputResult,
            double tolerance,
            Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck checkIsLeftItemsOriginPointsOnRightItemsCenterLines = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            List<Action> tasks = new List<Action>();
            foreach (ModelItem itemLeft in itemsLeft)
            {
                // GetOrigin returns null when the item has no usable placement, no solid cube
                // centre and no single curve. Such left items create no actions and so add no
                // progress steps, and the step count set later covers only queued actions.
                MbCartPoint3D originLeft = GetOrigin(itemLeft);
                if (originLeft == null)
                {
                    continue;
                }
                MbCartPoint3D lineLeftStart = new MbCartPoint3D();
                MbCartPoint3D lineLeftEnd = new MbCartPoint3D();
                // The left center line is computed once per left item; the actions that use its
                // points only read them.
                bool hasLeftCenterLine = GetCenterLinePoints(itemLeft, otherObjectsCenterLinesPoints, out lineLeftStart, out lineLeftEnd);
                foreach (ModelItem itemRight in itemsRight)
                {
                    if (itemLeft.ObjectId == itemRight.ObjectId)
                    {
                        continue;
                    }
                    // Each task gets its own helper, so the right-side data one task writes is
                    // not seen by another.
                    PlacementVisualizationHelper pvh = new PlacementVisualizationHelper();
                    // The left origin and axes are set while the actions are being built, outside
                    // the parallel run. The right-side data is set inside the action, with the
                    // flag false.
                    pvh.SetOrigAxisXAxisZ(itemLeft);
                    if (hasLeftCenterLine)
                    {
                        pvh.SetCenterLinePoints(lineLeftStart, lineLeftEnd);
                    }
                    tasks.Add(() =>
                    {
                        MbCartPoint3D lineRightStart = new MbCartPoint3D();
                        MbCartPoint3D lineRightEnd = new MbCartPoint3D();
                        // A right item without a center line yields no entry, but its action still
                        // steps progress at the end.
                        if (GetCenterLinePoints(itemRight, otherObjectsCenterLinesPoints, out lineRightStart, out lineRightEnd))
                        {
                            pvh.SetOrigAxisXAxisZ(itemRight, false);
                            pvh.SetCenterLinePoints(lineRightStart, lineRightEnd, false);
                            // Only the left origin is tested, against the end points of the right
                            // segment. IsPointOnLine compares the sum of the point's distances to
                            // both ends with the segment length.
                            bool isOnCenterLine = IsPointOnLine(originLeft.x, originLeft.y, originLeft.z, lineRightStart.x, lineRightStart.y, lineRightStart.z, lineRightEnd.x, lineRightEnd.y, lineRightEnd.z, tolerance);
                            // Example: with outputResult false, a pair whose origin lies on the
                            // line is dropped, and one whose origin is off the line is recorded
                            // with output "False".
                            if (outputResult == null || outputResult == isOnCenterLine)
                            {
                                var output = isOnCenterLine.ToString();
                                SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry jsReportCheckEntry = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(output, new List<string>() { itemLeft.ObjectId }, new List<string>() { itemRight.ObjectId });
                                jsReportCheckEntry.PlacementVisualization = pvh.GetCoordList();
                                // The actions run in parallel and all add to the same Entries
                                // list, so each addition locks the check object, as every parallel
                                // check here does.
                                lock (checkIsLeftItemsOriginPointsOnRightItemsCenterLines)
                                {
                                    checkIsLeftItemsOriginPointsOnRightItemsCenterLines.Entries.Add(jsReportCheckEntry);
                                }
                            }
                        }
                        // Each action steps once, whatever it found, so the step count matches
                        // tasks.Count.
                        if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
                    });
                }
            }
            ctpr.SetRange(5, 100, tasks.Count);
            ParallelRegion.EnterParallelRegion();
            System.Threading.Tasks.Parallel.Invoke(tasks.ToArray());
            ParallelRegion.ExitParallelRegion();
            report.Checks.Add(checkIsLeftItemsOriginPointsOnRightItemsCenterLines);
        }
        /// <summary>
        /// Sorts, for each left item in turn, the right items into those whose geometry contains
        /// the left origin and those that do not. It then emits at most two entries per left item:
        /// one with output "True" listing the containing right ids and one with output "False"
        /// listing the rest. A right solid contains the origin when PointClassification says in or
        /// on. A right curve set contains it when one of its closed curves lies at the origin's
        /// height and its projection holds the origin's x and y.
        /// </summary>
        public static void CheckIsLeftItemOriginIncludedInRightItem(
            SeldaRia.C3DNetWrapper.CheckReport.JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> itemsLeft,
            List<ModelItem> itemsRight,
            Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>> otherObjectsCenterLinesPoints,
            bool? outputResult,
            double tolerance,
            Pelvira.Bim.McNetCallBack callback)
        {
            // If either list is null, nothing is checked and no check is added to the report.
            if (itemsLeft == null || itemsRight == null)
            {
                return;
            }
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck check = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            // One step per ordered pair, same-id pairs included, because DoStep is called before
            // the id test.
            ctpr.SetRange(5, 100, itemsLeft.Count * itemsRight.Count);

            foreach (ModelItem itemLeft in itemsLeft)
            {
                List<string> idListTrue = new List<string>();
                List<string> idListFalse = new List<string>();
                foreach (ModelItem itemRight in itemsRight)
                {
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());

                    if (itemLeft.ObjectId != itemRight.ObjectId)
                    {
                        // The origin is looked up again for every right item. When it is null the
                        // right item lands in neither list, so a left item without an origin
                        // produces no entries.
                        MbCartPoint3D originLeft = GetOrigin(itemLeft);
                        if(originLeft != null)
                        {
                            if (itemRight.Solid != null)
                            {
                                // mbiOn counts as contained, so an origin lying on the solid's
                                // boundary goes to the True list.
                                MbeItemLocation pointClassificationResult = itemRight.Solid.PointClassification(originLeft);
                                if (pointClassificationResult == MbeItemLocation.mbiIn || pointClassificationResult == MbeItemLocation.mbiOn)
                                {
                                    idListTrue.Add(itemRight.ObjectId);
                                }
                                else
                                {
                                    idListFalse.Add(itemRight.ObjectId);
                                }
                            }
                            else if (IsFlatGeometry(itemRight))
                            {
                                bool rightItemContainsItemLeft = false;
                                foreach (MbCurve3D curve3d in itemRight.MbCurves3D)
                                {
                                    if (curve3d.IsClosed())
                                    {
                                        MbCartPoint3D curveStartPoint = curve3d.GetLimitPoint((int)MbeNameCurveLimitPoints.mbeLpBegin);
                                        // The height test compares only the origin's z with the z
                                        // of the curve's start point. The curve is therefore taken
                                        // as lying at that height, and curves at other heights are
                                        // skipped.
                                        if (curveStartPoint != null && Util.FEQ(originLeft.z, curveStartPoint.z, tolerance))
                                        {
                                            // The closed curve is projected onto a placement built
                                            // at the coordinate origin. Its 2D form is then tested
                                            // with the origin's x and y, within tolerance, and a
                                            // point on the boundary counts as inside.
                                            MbCurve curveProj = curve3d.GetProjection(new MbPlacement3D(new MbCartPoint3D()), BelneNor.Math.DefaultMathVersion());
                                            if (curveProj.IsClosed())
                                            {
                                                MbCartPoint cartPointLeft = new MbCartPoint(originLeft.x, originLeft.y);
                                                MbeLocation pointCurveProjLocation = curveProj.PointLocation(cartPointLeft, tolerance);
                                                if (pointCurveProjLocation == MbeLocation.mblLocIn || pointCurveProjLocation == MbeLocation.mblLocOn)
                                                {
                                                    idListTrue.Add(itemRight.ObjectId);
                                                    rightItemContainsItemLeft = true;
                                                    // The first closed curve that contains the origin
                                                    // decides. The flag keeps this right item out of the
                                                    // False list.
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }
                                if (!rightItemContainsItemLeft)
                                {
                                    idListFalse.Add(itemRight.ObjectId);
                                }
                            }
                        }
                    }
                }

                PlacementVisualizationHelper pvh = new PlacementVisualizationHelper();
                pvh.SetOrigAxisXAxisZ(itemLeft);
                // Only a dictionary entry sets the left center line here. Unlike
                // GetCenterLinePoints, this does not derive a line from the solid cube.
                if (otherObjectsCenterLinesPoints.ContainsKey(itemLeft.ObjectId))
                {
                    pvh.SetCenterLinePoints(otherObjectsCenterLinesPoints[itemLeft.ObjectId].Item1, otherObjectsCenterLinesPoints[itemLeft.ObjectId].Item2);
                }

                // Pass 0 handles the True list and pass 1 the False list. For pass 1 the second
                // clause reduces to outputResult being null or false. Example: outputResult true
                // emits only the True list's entry.
                for (int i = 0; i < 2; i++)
                {
                    bool isIdListTrue = (i == 0);
                    List<string> idList = isIdListTrue ? idListTrue : idListFalse;
                    if ((isIdListTrue && (outputResult == null || isIdListTrue == outputResult))
                        || (!isIdListTrue && (outputResult == null || (isIdListTrue == outputResult))))
                    {
                        // An empty list adds no entry, so a left item with no classified right
                        // item adds nothing.
                        if (idList.Any())
                        {
                            // bool.ToString gives "True" or "False" as the entry output. Both
                            // entries of a left item take their visualization from the same
                            // helper.
                            check.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(isIdListTrue.ToString(), new List<string>() { itemLeft.ObjectId }, idList) { PlacementVisualization = pvh.GetCoordList() });
                        }
                    }
                }
            }
            report.Checks.Add(check);
        }
        /// <summary>
        /// Reports pairs of items whose geometry intersects. Solids go to a collision detection
        /// utility, tagged Left or Right. Each face pair it reports gets intersection-curve
        /// coordinates for display, and its per-item-pair results become entries. Curve-only items
        /// are then tested directly: their curves against the faces of solids, and curve against
        /// curve for other curve items. These direct entries put the item from the left list first.
        /// </summary>
        public static void CheckIntersections(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type,
            List<ModelItem> itemsLeft, List<ModelItem> itemsRight, bool isStopOnFirstHit, Dictionary<MbRefItemPtr, ModelItem> faceMPtrsWithModelItems, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck checkIntersections = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();

            // One utility holds the solids of both lists for this call.
            MbCollisionDetectionUtility util = new MbCollisionDetectionUtility();
            List<ModelItem> itemsLeftSolids = new List<ModelItem>();
            List<ModelItem> itemsRightSolids = new List<ModelItem>();
            List<ModelItem> itemsLeftFlatGeometry = new List<ModelItem>();
            List<ModelItem> itemsRightFlatGeometry = new List<ModelItem>();
            // Pass 0 sorts the left list and pass 1 the right list. An item with a Solid goes to
            // the solids and is registered with util. An item with only curves goes to the flat
            // list. An item with neither is dropped from this check.
            for (int i=0;i<2;i++)
            {
                bool isLeft = (i == 0);
                List<ModelItem> itemsToCheckCollision = (i == 0) ? itemsLeft : itemsRight;
                List<ModelItem> itemsSolids = isLeft ? itemsLeftSolids : itemsRightSolids;
                List<ModelItem> itemsFlatGeometry = isLeft ? itemsLeftFlatGeometry : itemsRightFlatGeometry;
                int typeId = isLeft ? (int)ItemType.Left : (int)ItemType.Right;
                foreach (ModelItem itemToCheckCollision in itemsToCheckCollision)
                {
                    if (itemToCheckCollision.Solid != null)
                    {
                        // Solids are added with a default placement and tagged Left or Right
                        // through typeId; the utility gets no other side information.
                        util.AddSolid(itemToCheckCollision.Solid, new MbPlacement3D(), typeId);
                        itemsSolids.Add(itemToCheckCollision);
                    }
                    else if (itemToCheckCollision.MbCurves3D != null && itemToCheckCollision.MbCurves3D.Any())
                    {
                        itemsFlatGeometry.Add(itemToCheckCollision);
                    }
                }
            }
            // When the left list has any flat items, left flat items are tested against right
            // solids and right flats. Otherwise right flat items are tested against left solids
            // and left flats. In the first case, right flat items are tested against left solids
            // further below.
            bool isOneListNoSolids = itemsLeftFlatGeometry.Any();
            // Example: left = {flat F1, solid S1} and right = {solid S2, flat F2} give F1 tested
            // against S2 and against F2, and F2 tested against S1 in the last pass. With no flat
            // item on the left, right flats are tested against left solids and left flats, but the
            // left flat list is empty in that case.
            List<ModelItem> itemsFlatGeometryToCheckCollision = isOneListNoSolids ? itemsLeftFlatGeometry : itemsRightFlatGeometry;
            List<ModelItem> itemsSolidsToCheckCollision = isOneListNoSolids ? itemsRightSolids : itemsLeftSolids;
            List<ModelItem> itemsFlatGeometryCollision = isOneListNoSolids ? itemsRightFlatGeometry : itemsLeftFlatGeometry;

            // The total counts every solid pair plus every flat-to-solid and flat-to-flat pair
            // tested in the loops below; those loops call DoStep before any skip.
            ctpr.SetRange(5, 100, itemsLeftSolids.Count * itemsRightSolids.Count
                + itemsFlatGeometryToCheckCollision.Count * itemsSolidsToCheckCollision.Count
                + itemsFlatGeometryToCheckCollision.Count * itemsFlatGeometryCollision.Count);

            // Maps a left ObjectId to a right ObjectId to a flat list of coordinates: six doubles
            // per intersection curve, the x, y, z of two display points. The collision delegate
            // fills it and the code after CheckCollisions reads it.
            Dictionary<string, Dictionary<string, List<double>>> faceIntersectionLinesDictionary = new Dictionary<string, Dictionary<string, List<double>>>();
            // The delegate receives pairs of faces from the collision query. It computes the
            // intersection curves of their surfaces and records display points once per item pair.
            // isStopOnFirstHit is passed to the query unchanged.
            CdetQueryExtended collCdetQuery = new CdetQueryExtended(new cs_delegate((faceLeft, faceRight) =>
            {
                // If either face is null, the pair is skipped.
                MbFace inFace = (MbFace)faceLeft.Face;
                MbFace outFace = (MbFace)faceRight.Face;
                if (inFace != null && outFace != null)
                {
                    MbSurfaceIntersectionCurve[] curves = null;
                    try
                    {
                        // An InvalidCastException from the surface intersection is swallowed and
                        // leaves curves null, so that face pair adds no coordinates.
                        ActionSurface.IntersectionCurve(inFace.surface, MbeSenseParameter.spLeft, outFace.surface, MbeSenseParameter.spLeft, true, out curves, new ProgressIndicatorImp());
                    }
                    catch (InvalidCastException) { }
                    if (curves != null && curves.Any())
                    {
                        // Both faces must be keys in faceMPtrsWithModelItems; CreateModelItems
                        // adds every face of every solid it builds. A face missing from the map
                        // makes the indexer throw KeyNotFoundException inside the delegate.
                        ModelItem itemLeft = faceMPtrsWithModelItems[inFace.SNameMaker.Id.item];
                        ModelItem itemRight = faceMPtrsWithModelItems[outFace.SNameMaker.Id.item];
                        // Only the first face pair with curves fills an item pair's coordinates;
                        // later face pairs of the same two items are ignored.
                        if (!faceIntersectionLinesDictionary.ContainsKey(itemLeft.ObjectId) || !faceIntersectionLinesDictionary[itemLeft.ObjectId].ContainsKey(itemRight.ObjectId))
                        {
                            if(!faceIntersectionLinesDictionary.ContainsKey(itemLeft.ObjectId))
                            {
                                faceIntersectionLinesDictionary.Add(itemLeft.ObjectId, new Dictionary<string, List<double>>());
                            }

                            List<double> coordsList = new List<double>();
                            // коэфициент отступа начала/конца пересекаемых линий, чтобы вторая точка пересекаемой линии была не на плоскости грани
                            int coeff = 2;
                            // коэффициент смещения второй точки линии пересечения грани, чтобы она была на плоскости грани
                            double coeff2 = 0.01;
                            foreach (MbSurfaceIntersectionCurve curve in curves)
                            {
                                // location1 is the curve point at its start parameter. location2
                                // is the point at TMin + TMax, which is the end point when TMin is
                                // 0.
                                MbCartPoint location1 = curve.curve.GetPoint(curve.curve.GetTMin());
                                MbCartPoint location2 = curve.curve.GetPoint(curve.curve.GetTMin() + curve.curve.GetTMax());

                                MbCartPoint3D pointProjectPoint1 = new MbCartPoint3D();
                                MbCartPoint3D pointProjectPoint2 = new MbCartPoint3D();
                                // vector runs from location1 to location2. Only the branch for
                                // lines that the first test below sends to the else case uses it.
                                MbVector3D vector = new MbVector3D(location1, location2);

                                // если линия пересечения не горизонтальная
                                if (!(Util.FEQ(curve.startDer.z, 0) && Util.FEQ(curve.endDer.z, 0)))
                                {
                                    // если линия не горизонтальная
                                    if (!(Util.FEQ(location1.y, location2.y) && Util.FEQ(curve.startDer.z, 0) && Util.FEQ(curve.endDer.z, 0)))
                                    {
                                        // vector1 is the start-to-end chord flattened to z = 0.
                                        // Both end tangents are measured against it in degrees,
                                        // and a tangent more than 90 degrees from the chord marks
                                        // that end as a boundary point.
                                        MbVector3D vector1 = new MbVector3D(new MbCartPoint3D(location1.x, location1.y, 0), new MbCartPoint3D(location2.x, location2.y, 0));
                                        double angleStart = curve.startDer.Angle(vector1) * 180 / Math.PI;
                                        double angleEnd = curve.endDer.Angle(vector1) * 180 / Math.PI;

                                        bool startBoundaryPoint = angleStart > 90;
                                        bool endBoundaryPoint = angleEnd > 90;

                                        if (startBoundaryPoint)
                                        {
                                            // a and b are the chord's x and y spans and c is its
                                            // length in the XY plane. X and Y are offsets scaled
                                            // by tolerance / c, and the two points sit on either
                                            // side of location1, at (-X, -Y) and (+X, +Y).
                                            double a = location1.x - location2.x;
                                            double b = location1.y - location2.y;
                                            double c = Math.Sqrt(a * a + b * b);
                                            double A = Math.Cos(angleStart - 90) * tolerance / c;
                                            double X = Math.Sin(angleStart - 90) * A;
                                            double Y = Math.Cos(angleStart - 90) * A;

                                            // The signs of X and Y flip when location1 lies left
                                            // of or below location2, which swaps the side each
                                            // point lands on.
                                            if (location1.x < location2.x)
                                            {
                                                X = -X;
                                            }
                                            if (location1.y < location2.y)
                                            {
                                                Y = -Y;
                                            }

                                            pointProjectPoint1 = new MbCartPoint3D(location1.x - X, location1.y - Y, 0);
                                            pointProjectPoint2 = new MbCartPoint3D(location1.x + X, location1.y + Y, 0);
                                        }
                                        // When both ends are boundary points, this branch runs
                                        // after the start branch and overwrites both points, so
                                        // only the end pair is kept. When neither end is, the
                                        // points stay as freshly constructed.
                                        if (endBoundaryPoint)
                                        {
                                            double a = location1.x - location2.x;
                                            double b = location1.y - location2.y;
                                            double c = Math.Sqrt(a * a + b * b);
                                            double A = Math.Cos(angleEnd - 90) * tolerance / c;
                                            double X = Math.Sin(angleEnd - 90) * A;
                                            double Y = Math.Cos(angleEnd - 90) * A;

                                            if (location1.x < location2.x)
                                            {
                                                X = -X;
                                            }
                                            if (location1.y < location2.y)
                                            {
                                                Y = -Y;
                                            }

                                            pointProjectPoint1 = new MbCartPoint3D(location2.x - X, location2.y - Y, 0);
                                            pointProjectPoint2 = new MbCartPoint3D(location2.x + X, location2.y + Y, 0);
                                        }
                                    }
                                }
                                //если линия горизонтальная
                                else
                                {
                                    // Horizontal lines get points offset along the chord vector by
                                    // the coefficients declared above; every display point built
                                    // here has z = 0.
                                    pointProjectPoint1 = new MbCartPoint3D(location1.x + vector.x * coeff2, location1.y + vector.y * coeff2, 0);
                                    pointProjectPoint2 = new MbCartPoint3D(location2.x - vector.x * coeff, location2.y + vector.y * coeff2, 0);
                                }

                                // Six values are written per curve, point 1 first and then point
                                // 2. The code that reads them drops any list whose count is not a
                                // multiple of six.
                                coordsList.Add(pointProjectPoint1.x);
                                coordsList.Add(pointProjectPoint1.y);
                                coordsList.Add(pointProjectPoint1.z);
                                coordsList.Add(pointProjectPoint2.x);
                                coordsList.Add(pointProjectPoint2.y);
                                coordsList.Add(pointProjectPoint2.z);
                            }
                            faceIntersectionLinesDictionary[itemLeft.ObjectId].Add(itemRight.ObjectId, coordsList);
                        }
                        
                    }
                }
            }), true, false, isStopOnFirstHit);
            // CheckCollisions drives the delegate above and fills collCdetQuery.Result; the
            // dictionary is read only after it returns.
            util.CheckCollisions(collCdetQuery.query);

            // Result maps an ObjectId to a map of other ObjectIds to a result object that holds
            // both ModelItems. Each inner pair gives one entry.
            foreach (KeyValuePair<string, System.Collections.Generic.Dictionary<string, CheckCollisionForIfcItemsBySolidsResult>> keyValue in collCdetQuery.Result)
            {
                string keyItemId = keyValue.Key;
                foreach (KeyValuePair<string, CheckCollisionForIfcItemsBySolidsResult> valueItemPair in collCdetQuery.Result[keyItemId])
                {
                    CheckCollisionForIfcItemsBySolidsResult itemCollisionResultInfo3D = valueItemPair.Value;

                    List<double> faceInterLinesCoords = null;
                    if (faceIntersectionLinesDictionary.ContainsKey(itemCollisionResultInfo3D.ModelItemLeft.ObjectId)
                        && faceIntersectionLinesDictionary[itemCollisionResultInfo3D.ModelItemLeft.ObjectId].ContainsKey(itemCollisionResultInfo3D.ModelItemRight.ObjectId))
                    {
                        faceInterLinesCoords = faceIntersectionLinesDictionary[itemCollisionResultInfo3D.ModelItemLeft.ObjectId][itemCollisionResultInfo3D.ModelItemRight.ObjectId];
                    }
                    // Coordinates are dropped when the list is empty or not a multiple of six, so
                    // an entry carries either whole groups of six values or null.
                    if (faceInterLinesCoords != null && (!faceInterLinesCoords.Any() || faceInterLinesCoords.Count % 6 != 0))
                    {
                        faceInterLinesCoords = null;
                    }
                    
                    // Entries carry no output text: only the two ids and, where present, the
                    // intersection line coordinates.
                    checkIntersections.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(null, new List<string>() { itemCollisionResultInfo3D.ModelItemLeft.ObjectId }, new List<string>() { itemCollisionResultInfo3D.ModelItemRight.ObjectId })
                    {
                        FaceIntersectionLines = faceInterLinesCoords
                    });
                }
            }

            // Dedupes flat-to-flat pairs with the same reversed-key scheme as CheckMinDistance.
            // When both lists hold both items, (F1, F2) and (F2, F1) are tested once.
            HashSet<string> addedIfcIdCombinations = new HashSet<string>();

            foreach (ModelItem flatItemToCheckCollision in itemsFlatGeometryToCheckCollision)
            {
                foreach (ModelItem solidItemToCheckCollision in itemsSolidsToCheckCollision)
                {
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());

                    List<MbFace> faceCollection = new List<MbFace>();
                    // Every face of the solid is tried, and the search stops at the first face
                    // that any curve of the flat item meets.
                    solidItemToCheckCollision.Solid.GetFaces(faceCollection);
                    bool isIntersected = false;
                    foreach (MbFace face in faceCollection)
                    {
                        List<MbCartPoint> pointsIntCurvFacesFullList = new List<MbCartPoint>();
                        foreach (MbCurve3D curve3D in flatItemToCheckCollision.MbCurves3D)
                        {
                            // The point list is reused across the curves of one face, so a hit
                            // from an earlier curve is still seen. It is created anew for each
                            // face.
                            ActionPoint.IntersectionPoints(face.surface, false, curve3D, false, pointsIntCurvFacesFullList, new List<double>(), false);
                            if (pointsIntCurvFacesFullList.Any()) // если найдем пересечение кривой с какой либо гранью, выходим из цикла	
                            {
                                isIntersected = true;
                                break;
                            }
                        }
                        if (isIntersected)
                        {
                            break;
                        }
                    }
                    if (isIntersected)
                    {
                        // The entry's left id always comes from the left list. With flats on the
                        // left the flat item is on the left; otherwise the solid, which then comes
                        // from the left list, is.
                        string leftId = isOneListNoSolids ? flatItemToCheckCollision.ObjectId : solidItemToCheckCollision.ObjectId;
                        string rightId = isOneListNoSolids ? solidItemToCheckCollision.ObjectId : flatItemToCheckCollision.ObjectId;
                        checkIntersections.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(null, new List<string>() { leftId }, new List<string>() { rightId }));
                    }
                }

                foreach (ModelItem flatItemForIntersection in itemsFlatGeometryCollision)
                {
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());

                    // Progress is stepped before these skips, so skipped pairs still count toward
                    // the total set above.
                    if (flatItemToCheckCollision.ObjectId == flatItemForIntersection.ObjectId)
                    {
                        continue;
                    }
                    if (addedIfcIdCombinations.Contains(flatItemToCheckCollision.ObjectId + flatItemForIntersection.ObjectId))
                    {
                        continue;
                    }

                    addedIfcIdCombinations.Add(flatItemForIntersection.ObjectId + flatItemToCheckCollision.ObjectId);

                    bool isIntersected = false;
                    foreach (MbCurve3D curve3DLeft in flatItemToCheckCollision.MbCurves3D)
                    {
                        foreach (MbCurve3D curve3DRight in flatItemForIntersection.MbCurves3D)
                        {
                            List<double> leftParamsAtPoint = new List<double>();
                            List<double> rightParamsAtPoint = new List<double>();
                            // Any parameter from either curve means the curves meet within
                            // tolerance. One entry is added and both curve loops stop, so a pair
                            // never gets two entries here.
                            ActionPoint.CurveCurveIntersection(curve3DLeft, curve3DRight, leftParamsAtPoint, rightParamsAtPoint, tolerance, BelneNor.Math.DefaultMathVersion());
                            if (leftParamsAtPoint.Any() || rightParamsAtPoint.Any())
                            {
                                string leftId = isOneListNoSolids ? flatItemToCheckCollision.ObjectId : flatItemForIntersection.ObjectId;
                                string rightId = isOneListNoSolids ? flatItemForIntersection.ObjectId : flatItemToCheckCollision.ObjectId;
                                checkIntersections.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(null, new List<string>() { leftId }, new List<string>() { rightId }));
                                isIntersected = true;
                                break;
                            }
                        }
                        if (isIntersected)
                        {
                            break;
                        }
                    }
                }
            }
            // This pass runs only when the left list had flats: right flats are then tested
            // against left solids, which the loops above do not cover. It steps no progress.
            if (isOneListNoSolids)
            {
                foreach (ModelItem flatItemRight in itemsRightFlatGeometry)
                {
                    foreach (ModelItem solidItemLeft in itemsLeftSolids)
                    {
                        if (IsFlatItemIntersectingSolidItem(flatItemRight, solidItemLeft))
                        {
                            // The solid comes from the left list and so is the entry's left id.
                            checkIntersections.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(null, new List<string>() { solidItemLeft.ObjectId }, new List<string>() { flatItemRight.ObjectId }));
                        }
                    }
                }
            }
            report.Checks.Add(checkIntersections);
        }
        /// <summary>
        /// Same test as the inline flat-to-solid loop. It returns true at the first face whose
        /// surface meets any curve of the flat item, and false otherwise, including when the solid
        /// has no faces or the item has no curves.
        /// </summary>
        private static bool IsFlatItemIntersectingSolidItem(ModelItem flatItem, ModelItem solidItem)
        {
            List<MbFace> faceCollection = new List<MbFace>();
            solidItem.Solid.GetFaces(faceCollection);
            foreach (MbFace face in faceCollection)
            {
                List<MbCartPoint> pointsIntCurvFacesFullList = new List<MbCartPoint>();
                foreach (MbCurve3D curve3D in flatItem.MbCurves3D)
                {
                    ActionPoint.IntersectionPoints(face.surface, false, curve3D, false, pointsIntCurvFacesFullList, new List<double>(), false);
                    if (pointsIntCurvFacesFullList.Any())
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// Reports pairs of items that touch without intersecting. Solids go through the collision
        /// utility with its touch tolerance set. For each face pair it reports, the delegate
        /// samples the first face's parameter grid and keeps the samples whose mapped points lie
        /// within tolerance of both faces, and entries carry those samples. Curve-only items are
        /// tested directly: a pair touches when no crossing is found but some curve comes within
        /// tolerance.
        /// </summary>
        public static void CheckTouches(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type,
            List<ModelItem> itemsLeft, List<ModelItem> itemsRight, bool isStopOnFirstHit, Dictionary<MbRefItemPtr, ModelItem> faceMPtrsWithModelItems, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck checkTouches = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            // Maps a left ObjectId to a right ObjectId to a two-element list of sampled rows, each
            // row a flat list of u, v pairs.
            Dictionary<string, Dictionary<string, List<List<List<double>>>>> surfaceTouchVerticesDictionary = new Dictionary<string, Dictionary<string, List<List<List<double>>>>>();
            MbCollisionDetectionUtility util = new MbCollisionDetectionUtility();
            List<ModelItem> itemsLeftSolids = new List<ModelItem>();
            List<ModelItem> itemsRightSolids = new List<ModelItem>();
            List<ModelItem> itemsLeftFlatGeometry = new List<ModelItem>();
            List<ModelItem> itemsRightFlatGeometry = new List<ModelItem>();
            for (int i = 0; i < 2; i++)
            {
                bool isLeft = (i == 0);
                List<ModelItem> itemsToCheckCollision = (i == 0) ? itemsLeft : itemsRight;
                List<ModelItem> itemsSolids = isLeft ? itemsLeftSolids : itemsRightSolids;
                List<ModelItem> itemsFlatGeometry = isLeft ? itemsLeftFlatGeometry : itemsRightFlatGeometry;
                int typeId = isLeft ? (int)ItemType.Left : (int)ItemType.Right;
                foreach (ModelItem itemToCheckCollision in itemsToCheckCollision)
                {
                    if (itemToCheckCollision.Solid != null)
                    {
                        util.AddSolid(itemToCheckCollision.Solid, new MbPlacement3D(), typeId);
                        itemsSolids.Add(itemToCheckCollision);
                    }
                    else if (itemToCheckCollision.MbCurves3D != null && itemToCheckCollision.MbCurves3D.Any())
                    {
                        itemsFlatGeometry.Add(itemToCheckCollision);
                    }
                }
            }
            bool isOneListNoSolids = itemsLeftFlatGeometry.Any();
            List<ModelItem> itemsFlatGeometryToCheckCollision = isOneListNoSolids ? itemsLeftFlatGeometry : itemsRightFlatGeometry;
            List<ModelItem> itemsSolidsToCheckCollision = isOneListNoSolids ? itemsRightSolids : itemsLeftSolids;
            List<ModelItem> itemsFlatGeometryCollision = isOneListNoSolids ? itemsRightFlatGeometry : itemsLeftFlatGeometry;

            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            ctpr.SetRange(5, 100, itemsLeftSolids.Count * itemsRightSolids.Count
                + itemsFlatGeometryToCheckCollision.Count * itemsSolidsToCheckCollision.Count
                + itemsFlatGeometryToCheckCollision.Count * itemsFlatGeometryCollision.Count);

            CdetQueryExtended collCdetQuery = new CdetQueryExtended(new cs_delegate((faceLeft, faceRight) =>
            {
                MbFace inFace = (MbFace)faceLeft.Face;
                MbFace outFace = (MbFace)faceRight.Face;
                if (inFace != null && outFace != null)
                {
                    double uMin;
                    double uMax;
                    double vMin;
                    double vMax;
                    // The sampling grid spans the parameter limits of the first face's surface.
                    inFace.surface.GetLimits(out uMin, out uMax, out vMin, out vMax);

                    List<List<List<double>>> facesVerticesDistancesData = new List<List<List<double>>>();
                    List<List<double>> surface2VerticesDistancesData = new List<List<double>>();
                    List<List<double>> surface1VerticesDistancesData = new List<List<double>>();

                    // Sampling steps 1.5 parameter units in u and in v. Example: limits 0 to 3 put
                    // u and v each at 0, 1.5 and 3, nine samples in all; a range shorter than 1.5
                    // gives only its start value.
                    for (double u = uMin; u <= uMax; u += 1.5)
                    {
                        // Rows are created per u value and collect the u, v pairs of the accepted
                        // samples along v.
                        List<double> surface2VerticesDistancesDataRow = new List<double>();
                        List<double> surface1VerticesDistancesDataRow = new List<double>();

                        for (double v = vMin; v <= vMax; v += 1.5)
                        {
                            MbNormalType inSurfaceNormalType = MbNormalType.FACE;
                            MbVector3D vectInFCenter = inFace.GetNormal((MbParamPoint)(new MbPointOnSurface(u, v)), inSurfaceNormalType);
                            double distanceFromOutFaceToInFaceAtP3D = outFace.DistanceToPoint((MbCartPoint)(new MbCartPoint(u, v)));

                            #region Определение точки на исходной поверхности в зависимости от расстояния на плоскости спроецированной точки на поверхности и ее плоскости

                            MbVector3D vectorNormalInFace = new MbVector3D(0, 0, 0);

                            double inPl_v1_x = vectInFCenter.x;
                            double inPl_v1_y = vectInFCenter.y;
                            double inPl_v1_z = vectInFCenter.z;

                            // The out components come from the out face's normal; only planar out
                            // faces are sampled below, whose normal is the same at every point.
                            MbVector3D vectOutFCenter = outFace.GetNormal((MbParamPoint)(new MbPointOnSurface(u, v)), inSurfaceNormalType);
                            double outPl_v2_x = vectOutFCenter.x;
                            double outPl_v2_y = vectOutFCenter.y;
                            double outPl_v2_z = vectOutFCenter.z;

                            double hyp = (Math.Cos(vectInFCenter.DirX / 180 * Math.PI) * Math.Abs(distanceFromOutFaceToInFaceAtP3D));

                            double xx = outPl_v2_x * vectorNormalInFace.x / hyp;
                            double yy = outPl_v2_y * vectorNormalInFace.y / hyp;
                            double zz = outPl_v2_z * vectorNormalInFace.z / hyp;

                            double outFCoeffs_xOp = Math.Abs(xx);    //направляющая для перемещения в плоскости X
                            double outFCoeffs_yOp = Math.Abs(yy);    //направляющая для перемещения в плоскости Y
                            double outFCoeffs_zOp = Math.Abs(zz);    //направляющая для перемещения в плоскости Z

                            double inFCoeffsCatOp_xOp = Math.Abs(vectInFCenter.x);   //направляющая для перемещения в плоскости X
                            double inFCoeffsCatOp_yOp = Math.Abs(vectInFCenter.y);   //направляющая для перемещения в плоскости Y
                            double inFCoeffsCatOp_zOp = Math.Abs(vectInFCenter.z);   //направляющая для перемещения в плоскости Z

                            double deltaX;
                            double deltaY;
                            double deltaZ;
                            double distanceFromOutFaceToInFaceAtP2D;
                            double distanceFromOutFaceToInFaceAtP1D;
                            double new_uInFaceInOutFace;
                            double new_vInFaceInOutFace;

                            MbPointOnSurface? pointOnSurfaceInFaceInOutFace = null;

                            // A sample is worked on only when the two normals point opposite ways
                            // in x or in y; the z components take no part. Example: normals (1, 0,
                            // 0) and (-1, 0, 0) pass, while (0, 0, 1) and (0, 0, -1) do not, so
                            // such face pairs never keep a sample.
                            if ((inPl_v1_x > 0 && outPl_v2_x < 0) || (inPl_v1_x < 0 && outPl_v2_x > 0)
                                || (inPl_v1_y > 0 && outPl_v2_y < 0) || (inPl_v1_y < 0 && outPl_v2_y > 0))
                            {
                                // Each delta is picked from the sign pattern of the two x
                                // components and then clamped: a positive delta to at most
                                // outFCoeffs_xOp, and any other to at least minus that value.
                                // Example: a raw delta of 0.7 with a limit of 0.5 becomes 0.5, and
                                // -0.7 becomes -0.5.
                                deltaX = (inPl_v1_x > 0 && outPl_v2_x < 0) ? outPl_v2_x + inFCoeffsCatOp_xOp
                                    : (inPl_v1_x > 0 && outPl_v2_x > 0) ? -outPl_v2_x + inFCoeffsCatOp_xOp
                                    : (inPl_v1_x < 0 && outPl_v2_x > 0) ? outPl_v2_x - inFCoeffsCatOp_xOp
                                    : (inPl_v1_x < 0 && outPl_v2_x < 0) ? -outPl_v2_x + inFCoeffsCatOp_xOp : 0;
                                if (deltaX > 0)
                                {
                                    deltaX = deltaX < outFCoeffs_xOp ? deltaX : outFCoeffs_xOp;
                                }
                                else
                                {
                                    deltaX = deltaX > -outFCoeffs_xOp ? deltaX : -outFCoeffs_xOp;
                                }
                                // Comparisons with NaN are false, so a NaN limit makes the clamp
                                // produce NaN; the value is reset to 0 here.
                                if (double.IsNaN(deltaX))
                                {
                                    deltaX = 0;
                                }

                                deltaY = (inPl_v1_y > 0 && outPl_v2_y < 0) ? outPl_v2_y + inFCoeffsCatOp_yOp
                                    : (inPl_v1_y > 0 && outPl_v2_y > 0) ? -outPl_v2_y + inFCoeffsCatOp_yOp
                                    : (inPl_v1_y < 0 && outPl_v2_y > 0) ? outPl_v2_y - inFCoeffsCatOp_yOp
                                    : (inPl_v1_y < 0 && outPl_v2_y < 0) ? -outPl_v2_y + inFCoeffsCatOp_yOp : 0;
                                if (deltaY > 0)
                                {
                                    deltaY = deltaY < outFCoeffs_yOp ? deltaY : outFCoeffs_yOp;
                                }
                                else
                                {
                                    deltaY = deltaY > -outFCoeffs_yOp ? deltaY : -outFCoeffs_yOp;
                                }
                                if (double.IsNaN(deltaY))
                                {
                                    deltaY = 0;
                                }

                                deltaZ = (inPl_v1_z > 0 && outPl_v2_z < 0) ? outPl_v2_z + inFCoeffsCatOp_zOp
                                    : (inPl_v1_z > 0 && outPl_v2_z > 0) ? -outPl_v2_z + inFCoeffsCatOp_zOp
                                    : (inPl_v1_z < 0 && outPl_v2_z > 0) ? outPl_v2_z - inFCoeffsCatOp_zOp
                                    : (inPl_v1_z < 0 && outPl_v2_z < 0) ? -outPl_v2_z + inFCoeffsCatOp_zOp : 0;
                                if (deltaZ > 0)
                                {
                                    deltaZ = deltaZ < outFCoeffs_zOp ? deltaZ : outFCoeffs_zOp;
                                }
                                else
                                {
                                    deltaZ = deltaZ > -outFCoeffs_zOp ? deltaZ : -outFCoeffs_zOp;
                                }
                                if (double.IsNaN(deltaZ))
                                {
                                    deltaZ = 0;
                                }

                                MbCartPoint3D pointOnSurfaceInFaceInOutFaceProjectionFrom3DTo2D1 = new MbCartPoint3D(0, 0, 0);
                                MbCartPoint3D pointOnSurfaceInFaceInOutFaceProjectionFrom3DTo2D2 = new MbCartPoint3D(0, 0, 0);
                                MbCartPoint3D pointOnSurfaceInFaceInOutFaceProjectionFrom3DTo2D3 = new MbCartPoint3D(0, 0, 0);

                                // The += expressions inside the constructor arguments change point
                                // 3 in place. Point 1 and point 3 therefore both end at (deltaX,
                                // deltaY, deltaZ), starting from zero.
                                pointOnSurfaceInFaceInOutFaceProjectionFrom3DTo2D1 = new MbCartPoint3D(pointOnSurfaceInFaceInOutFaceProjectionFrom3DTo2D3.x += deltaX, pointOnSurfaceInFaceInOutFaceProjectionFrom3DTo2D3.y += deltaY, pointOnSurfaceInFaceInOutFaceProjectionFrom3DTo2D3.z += deltaZ);

                                // Receives NearestPoint's output. Only elements 0 and 1 are read,
                                // as the u and v of a fallback surface point.
                                double[] dVData = { 0, 0, 0, 0 };

                                MbCartPoint pointOnSurfaceInFaceInOutFaceOnPlane2D;

                                // The shifted point is mapped onto the curve of the out face's
                                // first loop and also to the nearest point of its surface.
                                MbPointOnCurve pointOnCurve3DByCartPoint = outFace.curveLoops[0].curve3d.MapPointOnCurveBy3DPoint(pointOnSurfaceInFaceInOutFaceProjectionFrom3DTo2D1);

                                outFace.surface.NearestPoint(pointOnSurfaceInFaceInOutFaceProjectionFrom3DTo2D1, dVData);

                                // Only out faces lying on a plane with exactly one closed loop are
                                // sampled. For any other face, continue moves straight to the next
                                // v value, so such a face pair gives no data.
                                if (outFace.curveLoops[0].curve3d.IsClosed() && outFace.surface is MbPlane && outFace.curveLoops.Count == 1)
                                {
                                    MbPointOnSurface pointOnCurve3D = pointOnCurve3DByCartPoint.GetPointOnSurface();
                                    pointOnSurfaceInFaceInOutFace = pointOnCurve3D;
                                    if (!pointOnSurfaceInFaceInOutFace.HasValue)
                                    {
                                        pointOnSurfaceInFaceInOutFace = new MbPointOnSurface(dVData[0], dVData[1]);
                                    }
                                    outFace.surface.PointOn(pointOnSurfaceInFaceInOutFace.Value, out pointOnSurfaceInFaceInOutFaceOnPlane2D);
                                }
                                else
                                {
                                    continue;
                                }

                                double inFaceInOutFaceMinDistanceToPoint;
                                // The mapped point counts as on the out face only if both the
                                // plain < test and Util.FLE with the tolerance hold.
                                outFace.DistanceToPoint(pointOnSurfaceInFaceInOutFaceOnPlane2D, out inFaceInOutFaceMinDistanceToPoint);
                                bool caseTest1 = inFaceInOutFaceMinDistanceToPoint < tolerance;
                                bool caseTest1_1 = Util.FLE(inFaceInOutFaceMinDistanceToPoint, tolerance, tolerance);
                                #endregion

                                #region Определение точки на исходной поверхности в виде линии		

                                // The point found on the out face is mapped back onto the in face,
                                // which must also be planar with a single closed loop. Its u and v
                                // become the stored sample.
                                pointOnCurve3DByCartPoint = inFace.curveLoops[0].curve3d.MapPointOnCurveBy3DPoint(pointOnSurfaceInFaceInOutFaceOnPlane2D);

                                inFace.surface.NearestPoint(pointOnSurfaceInFaceInOutFaceOnPlane2D, dVData);

                                MbPointOnSurface? pointOnSurfaceInFaceInInFace = null;

                                MbCartPoint pointOnSurfaceInFaceInInFaceProjectionFrom3DTo2D;

                                if (inFace.curveLoops[0].curve3d.IsClosed() && inFace.surface is MbPlane && inFace.curveLoops.Count == 1)
                                {
                                    MbPointOnSurface pointOnCurve3D = pointOnCurve3DByCartPoint.GetPointOnSurface();
                                    pointOnSurfaceInFaceInInFace = pointOnCurve3D;
                                    if (!pointOnSurfaceInFaceInInFace.HasValue)
                                    {
                                        pointOnSurfaceInFaceInInFace = new MbPointOnSurface(dVData[0], dVData[1]);
                                    }
                                    inFace.surface.PointOn(pointOnSurfaceInFaceInInFace.Value, out pointOnSurfaceInFaceInInFaceProjectionFrom3DTo2D);
                                    new_uInFaceInOutFace = pointOnSurfaceInFaceInInFace.Value.u;
                                    new_vInFaceInOutFace = pointOnSurfaceInFaceInInFace.Value.v;
                                }
                                else
                                {
                                    continue;
                                }

                                double inFaceMinDistanceToPoint;
                                inFace.DistanceToPoint(pointOnSurfaceInFaceInInFaceProjectionFrom3DTo2D, out inFaceMinDistanceToPoint);
                                bool caseTest2 = inFaceMinDistanceToPoint < tolerance;
                                bool caseTest2_2 = Util.FLE(inFaceMinDistanceToPoint, tolerance, tolerance);

                                #endregion

                                // A sample is kept only when the point lies within tolerance of
                                // both faces. Its u and v are appended to the current rows, and
                                // each row list is added to the collected data every time it
                                // receives a pair.
                                if (caseTest1 && caseTest1_1 && caseTest2 && caseTest2_2)
                                {
                                    surface2VerticesDistancesDataRow.Add(new_uInFaceInOutFace);
                                    surface2VerticesDistancesDataRow.Add(new_vInFaceInOutFace);

                                    surface1VerticesDistancesDataRow.Add(pointOnSurfaceInFaceInInFace.Value.u);
                                    surface1VerticesDistancesDataRow.Add(pointOnSurfaceInFaceInInFace.Value.v);

                                    surface2VerticesDistancesData.Add(surface2VerticesDistancesDataRow);
                                    surface1VerticesDistancesData.Add(surface1VerticesDistancesDataRow);

                                    // Both faces' sample lists are put into the result once, at
                                    // the first sample found.
                                    if (!facesVerticesDistancesData.Any())
                                    {
                                        facesVerticesDistancesData.Add(surface2VerticesDistancesData);
                                        facesVerticesDistancesData.Add(surface1VerticesDistancesData);
                                    }
                                }
                            }
                        }
                    }
                    // The faces are mapped to items even when no sample was kept; the empty list
                    // stored then becomes null when the entries are built.
                    ModelItem itemLeft = faceMPtrsWithModelItems[inFace.SNameMaker.Id.item];
                    ModelItem itemRight = faceMPtrsWithModelItems[outFace.SNameMaker.Id.item];
                    if (!surfaceTouchVerticesDictionary.ContainsKey(itemLeft.ObjectId))
                    {
                        surfaceTouchVerticesDictionary.Add(itemLeft.ObjectId, new Dictionary<string, List<List<List<double>>>>());
                    }
                    // Only the first face pair reported for an item pair is stored.
                    if (!surfaceTouchVerticesDictionary[itemLeft.ObjectId].ContainsKey(itemRight.ObjectId))
                    {
                        surfaceTouchVerticesDictionary[itemLeft.ObjectId].Add(itemRight.ObjectId, facesVerticesDistancesData);
                    }
                }
            }), true, false, isStopOnFirstHit);
            // The touch tolerance is set on util before CheckCollisions runs the query.
            util.SetTouchTolerance(tolerance);
            util.CheckCollisions(collCdetQuery.query);
            foreach (KeyValuePair<string, System.Collections.Generic.Dictionary<string, CheckCollisionForIfcItemsBySolidsResult>> keyValue in collCdetQuery.Result)
            {
                string keyItemId = keyValue.Key;
                foreach (KeyValuePair<string, CheckCollisionForIfcItemsBySolidsResult> valueItemPair in collCdetQuery.Result[keyItemId])
                {
                    CheckCollisionForIfcItemsBySolidsResult itemCollisionResultInfo3D = valueItemPair.Value;

                    List<List<List<double>>> surfaceTouchVertices = null;
                    if (surfaceTouchVerticesDictionary.ContainsKey(itemCollisionResultInfo3D.ModelItemLeft.ObjectId)
                        && surfaceTouchVerticesDictionary[itemCollisionResultInfo3D.ModelItemLeft.ObjectId].ContainsKey(itemCollisionResultInfo3D.ModelItemRight.ObjectId))
                    {
                        surfaceTouchVertices = surfaceTouchVerticesDictionary[itemCollisionResultInfo3D.ModelItemLeft.ObjectId][itemCollisionResultInfo3D.ModelItemRight.ObjectId];
                        // An item pair whose face sampling kept nothing gets null touch vertices,
                        // not an empty list.
                        if (surfaceTouchVertices != null && !surfaceTouchVertices.Any())
                        {
                            surfaceTouchVertices = null;
                        }
                    }
                    checkTouches.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(null, new List<string>() { itemCollisionResultInfo3D.ModelItemLeft.ObjectId }, new List<string>() { itemCollisionResultInfo3D.ModelItemRight.ObjectId })
                    {
                        SurfaceTouchVertices = surfaceTouchVertices
                    });
                }
            }

            HashSet<string> addedIfcIdCombinations = new HashSet<string>();

            foreach (ModelItem flatItemToCheckCollision in itemsFlatGeometryToCheckCollision)
            {
                foreach (ModelItem solidItemToCheckCollision in itemsSolidsToCheckCollision)
                {
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());

                    List<MbSurface> surfaces = new List<MbSurface>();
                    // Surfaces are read from the shell by face index, and null surfaces are
                    // skipped.
                    for (SizeT n = 0; n < solidItemToCheckCollision.Solid.shell.facesCount; n++)
                    {
                        MbSurface surface = solidItemToCheckCollision.Solid.shell.GetSurface(n);
                        if (surface != null)
                        {
                            surfaces.Add(surface);
                        }
                    }
                    bool intersectionPointsCoordsNotEmpty = false;
                    bool touchSolidCurveFlat = false;
                    foreach (MbSurface surface in surfaces)
                    {
                        foreach (MbCurve3D curve3D in flatItemToCheckCollision.MbCurves3D)
                        {
                            List<MbCartPoint> curveSurfaceIntersections = new List<MbCartPoint>();
                            List<double> leftPars = new List<double>();
                            // Any crossing point or parameter means the curve cuts the face. The
                            // pair counts as an intersection, the touch flag is cleared and both
                            // loops stop, so no touch entry follows.
                            surface.CurveIntersection(curve3D, curveSurfaceIntersections, leftPars);
                            if (curveSurfaceIntersections.Any() || leftPars.Any()) // если найдем пересечение кривой с какой либо гранью, выходим из цикла	
                            {
                                intersectionPointsCoordsNotEmpty = true;
                                touchSolidCurveFlat = false;
                                break;
                            }
                            double surfaceU = double.NaN;
                            double surfaceV = double.NaN;
                            double curveT = double.NaN;
                            // With no crossing, the surface-to-curve distance is measured. If
                            // Util.FLE against tolerance holds, the touch flag is set, and it
                            // stays set for later curves and surfaces unless a crossing turns up.
                            double distance = surface.DistanceToCurve(curve3D, ref surfaceU, ref surfaceV, ref curveT);
                            if (Util.FLE(distance, tolerance, tolerance))
                            {
                                touchSolidCurveFlat = true;
                            }
                        }
                        if (intersectionPointsCoordsNotEmpty)
                        {
                            break;
                        }
                    }
                    // Only touch without crossing is reported, and the ids keep left-list order as
                    // in CheckIntersections.
                    if (touchSolidCurveFlat)
                    {
                        string leftId = isOneListNoSolids ? flatItemToCheckCollision.ObjectId : solidItemToCheckCollision.ObjectId;
                        string rightId = isOneListNoSolids ? solidItemToCheckCollision.ObjectId : flatItemToCheckCollision.ObjectId;
                        checkTouches.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(null, new List<string>() { leftId }, new List<string>() { rightId }));
                    }
                }

                // Flat-to-flat pairs are skipped and deduped as in CheckIntersections. A crossing
                // clears the touch flag and stops the search; otherwise a curve distance within
                // tolerance marks a touch.
                foreach (ModelItem flatItemForIntersection in itemsFlatGeometryCollision)
                {
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());

                    if (flatItemToCheckCollision.ObjectId == flatItemForIntersection.ObjectId)
                    {
                        continue;
                    }
                    if (addedIfcIdCombinations.Contains(flatItemToCheckCollision.ObjectId + flatItemForIntersection.ObjectId))
                    {
                        continue;
                    }

                    addedIfcIdCombinations.Add(flatItemForIntersection.ObjectId + flatItemToCheckCollision.ObjectId);

                    bool isTouched = false;
                    bool isIntersected = false;
                    foreach (MbCurve3D curve3DLeft in flatItemToCheckCollision.MbCurves3D)
                    {
                        foreach (MbCurve3D curve3DRight in flatItemForIntersection.MbCurves3D)
                        {
                            List<double> leftParamsAtPoint = new List<double>();
                            List<double> rightParamsAtPoint = new List<double>();
                            ActionPoint.CurveCurveIntersection(curve3DLeft, curve3DRight, leftParamsAtPoint, rightParamsAtPoint, tolerance, BelneNor.Math.DefaultMathVersion());
                            if (leftParamsAtPoint.Any() || rightParamsAtPoint.Any())
                            {
                                isIntersected = true;
                                isTouched = false;
                                break;
                            }
                            double a = 0;
                            double b = 0;

                            if (Util.FLE(curve3DLeft.DistanceToCurve(curve3DRight, ref a, ref b), tolerance, tolerance))
                            {
                                isTouched = true;
                            }
                        }
                        if (isIntersected)
                        {
                            break;
                        }
                    }
                    if (isTouched)
                    {
                        string leftId = isOneListNoSolids ? flatItemToCheckCollision.ObjectId : flatItemForIntersection.ObjectId;
                        string rightId = isOneListNoSolids ? flatItemForIntersection.ObjectId : flatItemToCheckCollision.ObjectId;
                        checkTouches.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(null, new List<string>() { leftId }, new List<string>() { rightId }));
                    }
                }
            }
            // Unlike CheckIntersections, this method runs no final pass of right flat items
            // against left solids.
            report.Checks.Add(checkTouches);
        }
        /// <summary>
        /// Answers whether item lies fully inside container: true, false, or null when undecided.
        /// Two solids are judged by the result type of a boolean operation, and two curve sets by
        /// polyline containment on a shared plane. For curves in a solid, crossing the outline of a
        /// face the curves lie on gives false and meeting such a face gives true; otherwise the
        /// first point's location decides. Any other mix, such as a solid inside a curve container,
        /// returns null.
        /// </summary>
        public static bool? CheckIsItemFullyIncludeInItem(ModelItem item, ModelItem container, double tolerance)
        {
            bool? isTouched = null;
            bool isObjSolid = item != null && item.Solid != null;
            bool isContainerInObjSolid = container != null && container.Solid != null;
            bool isObjGeometryFlat = IsFlatGeometry(item);
            bool isContainerInObjGeometryFlat = IsFlatGeometry(container);
            if (isObjSolid && isContainerInObjSolid)
            {
                MbSolid solidObj = item.Solid;
                MbSolid solidContainer = container.Solid;
                // An open shell has its closed flag set before the boolean step.
                if (!solidObj.IsClosed())
                {
                    solidObj.shell.closed = true;
                }
                if (!solidContainer.IsClosed())
                {
                    solidContainer.shell.closed = true;
                }
                // SubtractObject returns only the result type, which is all this method uses.
                MbResultType result = SubtractObject(solidObj, solidContainer);
                isTouched = true;
                // Result mapping: mbResultNone or mbResultAtBoundary give false, mbResultIncluded
                // gives true, and any other result type gives null and is logged.
                if (result == MbResultType.mbResultNone || result == MbResultType.mbResultAtBoundary)
                {
                    isTouched = false;
                }
                else if (result != MbResultType.mbResultIncluded)
                {
                    isTouched = null;
                    Log.ErrorMessage(string.Format("SeldaRia.C3DNetWrapper.Methods.CheckIsItemFullyIncludeItems() MbResultType error. MbResultType = {0}", result));
                }
            }
            else if (isObjGeometryFlat && isContainerInObjGeometryFlat)
            {
                // Only the first polylines of the two items are tested for coplanarity, and
                // First() needs each item to have at least one polyline. If they are not coplanar,
                // the result stays null.
                Plane3d coplanarPlane3d = null;
                if (item.Polylines3d.First().IsCoplanarWith((Curve3d)container.Polylines3d.First(), ref coplanarPlane3d, new Tolerance(tolerance)) && (GeEntity3d)coplanarPlane3d != null)
                {
                    // Every polyline of item must lie in some closed polyline of container. If the
                    // two meet, every meeting point must be a vertex of the item polyline and its
                    // other vertices must lie inside. If they do not meet, the first point being
                    // inside decides. Example: a unit square inside a larger closed square meets
                    // it nowhere, so its corner (0, 0) lying inside settles the case.
                    foreach (Polyline3d objPolyline3d in item.Polylines3d)
                    {
                        bool isIncluded = false;
                        foreach (Polyline3d containerPolyline3d in container.Polylines3d)
                        {
                            if (containerPolyline3d.IsClosed())
                            {
                                List<Point3d> points3dIntersectionPoins = new List<Point3d>();
                                if (objPolyline3d.IntersectWith(containerPolyline3d, ref points3dIntersectionPoins, new Tolerance(tolerance)))
                                {
                                    List<Point3d> pointsOfPolylineVertices = objPolyline3d.Vertices.Select(x => x.Point).ToList();
                                    if (!points3dIntersectionPoins.Except(pointsOfPolylineVertices).Any())
                                    {
                                        isIncluded = true;
                                        foreach (Point3d point3dOfPolylineVertex in pointsOfPolylineVertices.Except(points3dIntersectionPoins))
                                        {
                                            if (!containerPolyline3d.IsIn(point3dOfPolylineVertex, new Tolerance(tolerance)))
                                            {
                                                isIncluded = false;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    if (containerPolyline3d.IsIn(objPolyline3d.Points.First(), new Tolerance(tolerance)))
                                    {
                                        isIncluded = true;
                                    }
                                }
                                if (isIncluded)
                                {
                                    break;
                                }
                            }
                        }
                        // The result is true only if every item polyline found a container; the
                        // first polyline without one sets false and stops the loop.
                        isTouched = true;
                        if (!isIncluded)
                        {
                            isTouched = false;
                            break;
                        }
                    }
                }
            }
            else if (isObjGeometryFlat && isContainerInObjSolid)
            {
                // The container's faces are collected as surfaces by index, and null surfaces are
                // skipped.
                List<MbSurface> containerSurfaces = new List<MbSurface>();
                for (SizeT n = 0; n < container.Solid.shell.facesCount; n++)
                {
                    MbSurface surface = container.Solid.shell.GetSurface(n);
                    if (surface != null)
                    {
                        containerSurfaces.Add(surface);
                    }
                }
                bool intersectionPointsCoordsNotEmpty = false;
                bool boundariesTouched = false;
                foreach (MbSurface surface in containerSurfaces)
                {
                    MbContour surfaceContour = surface.MakeContour(true);
                    foreach (MbCurve3D curve3D in item.MbCurves3D)
                    {
                        MbCurve surfaceCurve = null;
                        MbSurface surfaceOfCurve = null;

                        // Only curves lying on a surface similar, within tolerance, to this face's
                        // surface are examined. A curve on no such face leaves both flags
                        // unchanged.
                        if (curve3D.GetSurfaceCurve(ref surfaceCurve, ref surfaceOfCurve, BelneNor.Math.DefaultMathVersion()))
                        {
                            if (surfaceOfCurve != null && surface.IsSimilarToSurface(surfaceOfCurve, BelneNor.Math.DefaultMathVersion(), tolerance))
                            {
                                // The curve is projected into the face's plane placement and
                                // intersected with each segment of the face contour. Any meeting
                                // point means the curve reaches the face's outline, which makes
                                // the answer false.
                                for (uint i = 0; i < surfaceContour.segmentsCount; i++)
                                {
                                    MbCurve surfaceContourSegment = surfaceContour.GetSegment(i);
                                    if (surfaceContourSegment != null)
                                    {
                                        MbPlacement3D plPlacement = new MbPlacement3D();
                                        if (surface.GetPlanePlacement(plPlacement))
                                        {
                                            MbCurve curveCopyProjection = curve3D.GetProjection(plPlacement, BelneNor.Math.DefaultMathVersion());
                                            List<double> leftParamsAtPoint = new List<double>();
                                            List<double> rightParamsAtPoint = new List<double>();
                                            // This overload takes two tolerance values, and both
                                            // are set to tolerance.
                                            ActionPoint.CurveCurveIntersection(surfaceContourSegment, curveCopyProjection, leftParamsAtPoint, rightParamsAtPoint, tolerance, tolerance);
                                            if (leftParamsAtPoint.Any() || rightParamsAtPoint.Any())
                                            {
                                                boundariesTouched = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                if (boundariesTouched)
                                {
                                    break;
                                }
                                List<MbCartPoint> curveSurfaceIntersections = new List<MbCartPoint>();
                                List<double> leftPars = new List<double>();
                                // A curve that lies on the face and meets its surface marks the
                                // item as inside, unless a boundary contact is found on some face.
                                surface.CurveIntersection(curve3D, curveSurfaceIntersections, leftPars);
                                if (curveSurfaceIntersections.Any() || leftPars.Any())
                                {
                                    intersectionPointsCoordsNotEmpty = true;
                                }
                            }
                        }
                    }
                    if (boundariesTouched)
                    {
                        break;
                    }
                }
                // Decision order: a boundary contact gives false, then any face contact gives
                // true. Otherwise the first basis point of the first curve decides through
                // PointClassification, where only mbiIn counts. With no basis point the answer
                // stays null.
                if (boundariesTouched)
                {
                    isTouched = false;
                }
                else if (intersectionPointsCoordsNotEmpty)
                {
                    isTouched = true;
                }
                else if (item.MbCurves3D.Any())
                {
                    MbControlData3D controlDataOfItem = new MbControlData3D();
                    item.MbCurves3D.First().GetBasisPoints(controlDataOfItem);
                    if (controlDataOfItem != null && controlDataOfItem.Count() > 0)
                    {
                        MbCartPoint3D firstBasisPoint = new MbCartPoint3D();
                        controlDataOfItem.GetPoint(0, firstBasisPoint);
                        if (firstBasisPoint != null)
                        {
                            MbeItemLocation pointLocationInsideContainer = container.Solid.PointClassification(firstBasisPoint);
                            isTouched = (pointLocationInsideContainer == MbeItemLocation.mbiIn);
                        }
                    }
                }
            }
            return isTouched;
        }
        /// <summary>
        /// For each left item, groups the right items by whether CheckIsItemFullyIncludeInItem
        /// finds the left item inside them, and writes one entry per left item and outcome with the
        /// right ids as a list. Undecided pairs and same-id pairs are left out, and outputResult
        /// drops the unwanted outcome before grouping. Example: left L with R1 inside, R2 outside
        /// and R3 undecided gives ("True", [L], [R1]) and ("False", [L], [R2]).
        /// </summary>
        public static void CheckIsLeftItemFullyIncludedInOneOfRightItems(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> leftItems, List<ModelItem> rightItems, bool? outputResult, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            // One progress step per ordered pair, including same-id pairs.
            ctpr.SetRange(5, 100, leftItems.Count * rightItems.Count);
            // Maps a left ObjectId to an outcome to the right ids with that outcome. A left item
            // appears only if at least one right item was decided and kept.
            Dictionary<string, Dictionary<bool, List<string>>> geometryFlatRelations = new Dictionary<string, Dictionary<bool, List<string>>>();
            foreach (ModelItem itemLeft in leftItems)
            {
                foreach (ModelItem itemRight in rightItems)
                {
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
                    if (itemLeft.ObjectId != itemRight.ObjectId)
                    {
                        bool? isTouched = CheckIsItemFullyIncludeInItem(itemLeft, itemRight, tolerance);
                        if (isTouched != null)
                        {
                            if (outputResult != null && isTouched != outputResult)
                            {
                                continue;
                            }
                            string leftObjectId = itemLeft.ObjectId;
                            string rightObjectId = itemRight.ObjectId;
                            // isTouched is known to be non-null here, so the cast cannot fail.
                            bool isItemLeftBeInInItemRight = (bool)isTouched;
                            if (geometryFlatRelations.ContainsKey(leftObjectId))
                            {
                                if (geometryFlatRelations[leftObjectId].ContainsKey(isItemLeftBeInInItemRight))
                                {
                                    geometryFlatRelations[leftObjectId][isItemLeftBeInInItemRight].Add(rightObjectId);
                                }
                                else
                                {
                                    geometryFlatRelations[leftObjectId].Add(isItemLeftBeInInItemRight, new List<string>() { rightObjectId });
                                }
                            }
                            else
                            {
                                geometryFlatRelations.Add(leftObjectId, new Dictionary<bool, List<string>>() { { isItemLeftBeInInItemRight, new List<string>() { rightObjectId } } });
                            }
                        }
                    }
                }
            }
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck check = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            foreach (KeyValuePair<string, Dictionary<bool, List<string>>> dictionaryKeyValueSolidFlat in geometryFlatRelations)
            {
                foreach (bool resultFlat in dictionaryKeyValueSolidFlat.Value.Keys)
                {
                    check.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(resultFlat.ToString(), new List<string>() { dictionaryKeyValueSolidFlat.Key }, dictionaryKeyValueSolidFlat.Value[resultFlat]));
                }
            }
            report.Checks.Add(check);
        }
        /// <summary>
        /// For each left item with an origin, projects the origin along vPr and tests whether it
        /// falls inside the projection of any right item with another id: solids through their
        /// triangulated shadow, curve items through their projected curves. One entry per left item
        /// records the outcome and lists the right items compared, filtered by outputResult.
        /// </summary>
        public static void CheckObjectPointProjectionInObjectProjection(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> itemsLeft, List<ModelItem> itemsRight, MbVector3D vPr, bool? outputResult, double tolerance, McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck check = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            ctpr.SetRange(5, 100, 2 * (itemsLeft.Count + itemsRight.Count) + itemsLeft.Count * itemsRight.Count);
            // A direction within tolerance of zero ends the check before it is added to the
            // report.
            if (Util.FEQ(vPr.x, 0.0, tolerance) && Util.FEQ(vPr.y, 0.0, tolerance) && Util.FEQ(vPr.z, 0.0, tolerance))
            {
                return;
            }

            //Рассчет MbPlacement3D
            MbCube modelCube = new MbCube();
            List<ModelItem> modelItemsList = null;
            List<ModelItem> itemsLeftSolidFlat = new List<ModelItem>();
            List<ModelItem> itemsRightSolidFlat = new List<ModelItem>();
            List<ModelItem> itemsCollision = null;


            // Pass 0 collects the left items and pass 1 the right items that add anything to the
            // shared bounding cube. If either side ends up empty, the method returns without
            // adding the check. After the loop, itemsCollision refers to the right list, which the
            // projection pass below uses.
            for (int i = 0; i < 2; i++)
            {
                bool isLeft = (i == 0);
                modelItemsList = (i == 0) ? itemsLeft : itemsRight;
                itemsCollision = isLeft ? itemsLeftSolidFlat : itemsRightSolidFlat;
                foreach (ModelItem modelItem in modelItemsList)
                {
                    bool isUnionCube = false;
                    if(modelItem.Solid != null)
                    {
                        // modelCube grows to enclose every solid cube and curve cube of both
                        // lists. It serves only to place the projection plane.
                        modelCube.Union(modelCube, modelItem.Solid.cube);
                        isUnionCube = true;
                    }                        
                    else if (IsFlatGeometry(modelItem))
                    {
                        foreach (MbCurve3D curve in modelItem.MbCurves3D)
                        {
                            MbCube cube = new MbCube();
                            curve.CalculateGabarit(cube);
                            if (cube != null)
                            {
                                modelCube.Union(modelCube, cube);
                                isUnionCube = true;
                            }
                        }
                    }

                    if (isUnionCube)
                    {
                        itemsCollision.Add(modelItem);
                    }

                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
                }
                if (!itemsCollision.Any())
                {
                    return;
                }
            }

            // vDir is the reverse of vPr and becomes the plane's normal below.
            MbVector3D vDir = -vPr;
            MbCartPoint3D origin = new MbCartPoint3D();

            // If any component of vDir tests below zero, the plane goes through the cube's max
            // corner; otherwise through its min corner. Example: vPr (0, 0, -1), the default of
            // ConvertAxisNameToVector3d, gives vDir (0, 0, 1) and the min corner. vPr (0, 0, 1)
            // gives the max corner.
            if (Util.FLT(vDir.x, 0.0, tolerance) || Util.FLT(vDir.y, 0.0, tolerance) || Util.FLT(vDir.z, 0.0, tolerance))
            {
                origin.x = modelCube.xMax;
                origin.y = modelCube.yMax;
                origin.z = modelCube.zMax;
            }
            else
            {
                origin.x = modelCube.xMin;
                origin.y = modelCube.yMin;
                origin.z = modelCube.zMin;
            }
            // The plane's normal is vDir, so projecting along vPr lands on it.
            Plane3d placement = new Plane3d(new Point3d(origin.x, origin.y, origin.z), new Vector3d(vDir.x, vDir.y, vDir.z));
            //Рассчет MbPlacement3D

            Matrix3d placementMatrix = Matrix3d.PlaneToWorld(placement);
            // The plane's frame is read from its PlaneToWorld matrix. The MbPlacement3D is built
            // at that origin, with the plane's z axis passed first and its x axis second. Point
            // projections below give local coordinates in this placement.
            Point3d origin2 = new Point3d();
            Vector3d x = new Vector3d();
            Vector3d y = new Vector3d();
            Vector3d zDir = new Vector3d();
            placementMatrix.GetCoordinateSystem(ref origin2, ref x, ref y, ref zDir);
            MbCartPoint3D mbOrigin2 = new MbCartPoint3D(origin2.X, origin2.Y, origin2.Z);
            MbVector3D xx = new MbVector3D(zDir.X, zDir.Y, zDir.Z);
            MbVector3D yy = new MbVector3D(x.X, x.Y, x.Z);
            MbPlacement3D mbPlacement = new MbPlacement3D(mbOrigin2, xx, yy);

            List<KeyValuePair<ModelItem, MbCartPoint3D>> mbOriginsList = new List<KeyValuePair<ModelItem, MbCartPoint3D>>();
            List<KeyValuePair<ModelItem, List<Polyline3d>>> mbSolidProjectionTrianglesList = new List<KeyValuePair<ModelItem, List<Polyline3d>>>();
            List<KeyValuePair<ModelItem, List<MbCurve>>> mbGeometryFlatProjectionsList = new List<KeyValuePair<ModelItem, List<MbCurve>>>();

            // Origins are taken only from left items, and a left item without one gets no entry.
            foreach (ModelItem modelItem in itemsLeftSolidFlat)
            {
                if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());

                MbCartPoint3D origin3 = GetOrigin(modelItem);
                if (origin3 != null)
                {
                    mbOriginsList.Add(new KeyValuePair<ModelItem, MbCartPoint3D>(modelItem, origin3));
                }
            }

            // itemsCollision is the right list here, as the last pass of the cube loop left it.
            foreach (ModelItem modelItem in itemsCollision)
            {
                if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());

                if (modelItem.Solid != null)
                {
                    // Right solids become lists of closed triangles in the plane's own
                    // coordinates, through CreateProjectionTriangles.
                    List<Polyline3d> solidProjectionTriangles = CreateProjectionTriangles(modelItem.Solid, placement, tolerance);
                    mbSolidProjectionTrianglesList.Add(new KeyValuePair<ModelItem, List<Polyline3d>>(modelItem, solidProjectionTriangles));
                }
                else if (IsFlatGeometry(modelItem))
                {
                    List<MbCurve> geometryFlatProjectionCurves3D = new List<MbCurve>();
                    foreach (MbCurve3D curve in modelItem.MbCurves3D)
                    {
                        // Right curves are projected onto the placement. A right curve item none
                        // of whose curves projects is left out of the test and out of the id
                        // lists.
                        MbCurve geometryFlatProjectionCurve3D = curve.GetProjection(mbPlacement, BelneNor.Math.DefaultMathVersion());
                        if (geometryFlatProjectionCurve3D != null)
                        {
                            geometryFlatProjectionCurves3D.Add(geometryFlatProjectionCurve3D);
                        }
                    }

                    if (geometryFlatProjectionCurves3D.Any())
                    {
                        mbGeometryFlatProjectionsList.Add(new KeyValuePair<ModelItem, List<MbCurve>>(modelItem, geometryFlatProjectionCurves3D));
                    }
                }
            }

            foreach (KeyValuePair<ModelItem, MbCartPoint3D> mbOriginKeyValuePair in mbOriginsList)
            {
                ModelItem modelItemWithPoint3d = mbOriginKeyValuePair.Key;
                MbCartPoint3D mbOrigin = mbOriginKeyValuePair.Value;

                double localCoordinateX = double.NaN;
                double localCoordinateY = double.NaN;

                // The origin is projected along vPr onto the placement, giving its local x and y,
                // which start out as NaN.
                mbPlacement.DirectPointProjection(mbOrigin, vPr, ref localCoordinateX, ref localCoordinateY);

                MbCartPoint mbCartPoint3DProjection = new MbCartPoint(localCoordinateX, localCoordinateY);

                PlacementVisualizationHelper pvh = new PlacementVisualizationHelper();
                pvh.SetOrigAxisXAxisZ(modelItemWithPoint3d);

                //Проверка точки наобъекты с солид проекциями
                bool isPoingIn3DSolide = false;
                // otherItemIds collects every right item with another id, whether or not it
                // contains the point, so an entry names every item compared, not only the
                // containing ones.
                List<string> otherItemIds = new List<string>();
                foreach (KeyValuePair<ModelItem, List<Polyline3d>> mbSolidProjectionTriangleKeyValuePair3D in mbSolidProjectionTrianglesList)
                {
                    ModelItem item3dProj = mbSolidProjectionTriangleKeyValuePair3D.Key;
                    List<Polyline3d> polylines3d = mbSolidProjectionTriangleKeyValuePair3D.Value;
                    if (modelItemWithPoint3d.ObjectId != item3dProj.ObjectId)
                    {
                        otherItemIds.Add(item3dProj.ObjectId);
                        foreach (Polyline3d polyline3d in polylines3d)
                        {
                            // Each triangle is read from its first three points, using only X and
                            // Y, because the triangles were already moved into the plane's
                            // coordinates.
                            Point3d points = polyline3d.Points.ElementAt(0);
                            Point3d points1 = polyline3d.Points.ElementAt(1);
                            Point3d points2 = polyline3d.Points.ElementAt(2);
                            MbCartPoint mbCartPoint3DProjectionPoint = new MbCartPoint(points.X, points.Y);
                            MbCartPoint mbCartPoint3DProjectionPoint1 = new MbCartPoint(points1.X, points1.Y);
                            MbCartPoint mbCartPoint3DProjectionPoint2 = new MbCartPoint(points2.X, points2.Y);
                            if (new Projection.ProjTriangle(0, mbCartPoint3DProjectionPoint, mbCartPoint3DProjectionPoint1, mbCartPoint3DProjectionPoint2)
                                .ContainsPoint(mbCartPoint3DProjection.x, mbCartPoint3DProjection.y))
                            {
                                isPoingIn3DSolide = true;
                                // The break leaves only this item's triangles. The outer loop
                                // keeps running so that every right solid id is added to
                                // otherItemIds.
                                break;
                            }
                        }
                    }
                }

                //Проверка точки наобъекты с не солид проекциями
                bool isPointInGeometryFlat = false;
                foreach (KeyValuePair<ModelItem, List<MbCurve>> mbGeometryFlatProjectionListKeyValuePair in mbGeometryFlatProjectionsList)
                {
                    ModelItem itemGeometryFlatProj = mbGeometryFlatProjectionListKeyValuePair.Key;
                    List<MbCurve> geometryFlatProjectionCurves3D = mbGeometryFlatProjectionListKeyValuePair.Value;
                    if (modelItemWithPoint3d.ObjectId != itemGeometryFlatProj.ObjectId)
                    {
                        otherItemIds.Add(itemGeometryFlatProj.ObjectId);
                        foreach (MbCurve geometryFlatProjectionCurve3D in geometryFlatProjectionCurves3D)
                        {
                            // A closed projected curve counts a point that is inside or on it. An
                            // open one counts a point within tolerance of the curve.
                            if (geometryFlatProjectionCurve3D.IsClosed())
                            {
                                MbeLocation locationPoint = geometryFlatProjectionCurve3D.PointLocation(mbCartPoint3DProjection, tolerance);
                                if (locationPoint == MbeLocation.mblLocIn || locationPoint == MbeLocation.mblLocOn)
                                {
                                    isPointInGeometryFlat = true;
                                    break;
                                }
                            }
                            else
                            {
                                if (geometryFlatProjectionCurve3D.IsPointOn(mbCartPoint3DProjection, tolerance))
                                {
                                    isPointInGeometryFlat = true;
                                    break;
                                }
                            }
                        }
                    }
                }

                // Example: a point inside a right solid's shadow gives "True" even if no curve
                // item contains it, and with outputResult false that entry is dropped.
                bool value = isPoingIn3DSolide || isPointInGeometryFlat;
                if (outputResult == null || outputResult == value)
                {
                    check.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(value.ToString(), new List<string>() { modelItemWithPoint3d.ObjectId }, otherItemIds)
                    {
                        PlacementVisualization = pvh.GetCoordList()
                    });
                }
            }
            report.Checks.Add(check);
        }
        /// <summary>
        /// Reports pairs of a left and a right item whose projections along vPr overlap, with the
        /// signed distance between their bounding corners along vPr as output. Each item is
        /// projected alone into area loops plus loose polylines. Loops are intersected with the
        /// cutter, or compared contour by contour when not closed, and loose polylines are compared
        /// with everything else. Each left item records at most one right item, the first that
        /// overlaps it.
        /// </summary>
        public static void CheckCollisionForItemProjections(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> itemsLeft, List<ModelItem> itemsRight, MbVector3D vPr, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck check = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            // The check is added before any early return, so a zero direction or an empty side
            // leaves an empty check in the report.
            report.Checks.Add(check);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            ctpr.SetRange(5, 100, itemsLeft.Count * 2 + itemsRight.Count * 2 + itemsLeft.Count * itemsRight.Count);
            if (Util.FEQ(vPr.x, 0.0, tolerance) && Util.FEQ(vPr.y, 0.0, tolerance) && Util.FEQ(vPr.z, 0.0, tolerance))
            {
                return;
            }

            //Рассчет MbPlacement3D
            MbCube modelCube = new MbCube();
            List<ModelItem> modelItemsList = null;
            List<ModelItem> itemsLeftCollision = new List<ModelItem>();
            List<ModelItem> itemsRightCollision = new List<ModelItem>();
            List<ModelItem> itemsCollision = null;

            for (int i = 0; i < 2; i++)
            {
                bool isLeft = (i == 0);
                modelItemsList = (i == 0) ? itemsLeft : itemsRight;
                itemsCollision = isLeft ? itemsLeftCollision : itemsRightCollision;
                foreach (ModelItem modelItem in modelItemsList)
                {
                    bool isUnionCube = false;
                    if (modelItem.Solid != null)
                    {
                        modelCube.Union(modelCube, modelItem.Solid.cube);
                        isUnionCube = true;
                    }
                    else if (IsFlatGeometry(modelItem))
                    {
                        foreach (MbCurve3D curve in modelItem.MbCurves3D)
                        {
                            MbCube cube = new MbCube();
                            curve.CalculateGabarit(cube);
                            if (cube != null)
                            {
                                modelCube.Union(modelCube, cube);
                                isUnionCube = true;
                            }
                        }
                    }

                    if (isUnionCube)
                    {
                        itemsCollision.Add(modelItem);
                    }

                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
                }
                // The method stops when a side has nothing usable; the check is already in the
                // report, with no entries.
                if (!itemsCollision.Any())
                {
                    return;
                }
            }

            MbVector3D vDir = -vPr;
            MbCartPoint3D origin = new MbCartPoint3D();

            // Same corner rule as in CheckObjectPointProjectionInObjectProjection.
            if (Util.FLT(vDir.x, 0.0, tolerance) || Util.FLT(vDir.y, 0.0, tolerance) || Util.FLT(vDir.z, 0.0, tolerance))
            {
                origin.x = modelCube.xMax;
                origin.y = modelCube.yMax;
                origin.z = modelCube.zMax;
            }
            else
            {
                origin.x = modelCube.xMin;
                origin.y = modelCube.yMin;
                origin.z = modelCube.zMin;
            }
            Plane3d placement = new Plane3d(new Point3d(origin.x, origin.y, origin.z), new Vector3d(vDir.x, vDir.y, vDir.z));
            //Рассчет MbPlacement3D

            List<KeyValuePair<ModelItem, Tuple<List<LocationLoops>, List<Polyline3d>>>> mbSolidProjectionTrianglesList = new List<KeyValuePair<ModelItem, Tuple<List<LocationLoops>, List<Polyline3d>>>>();
            List<KeyValuePair<ModelItem, Tuple<List<LocationLoops>, List<Polyline3d>>>> mbGeometryFlatProjectionsList = new List<KeyValuePair<ModelItem, Tuple<List<LocationLoops>, List<Polyline3d>>>>();
            List<KeyValuePair<ModelItem, Tuple<List<LocationLoops>, List<Polyline3d>>>> mbItemsProjectionsList = null;
            // Pass 0 fills mbSolidProjectionTrianglesList from the left items and pass 1 fills
            // mbGeometryFlatProjectionsList from the right items. Either side may hold solids or
            // curve items.
            for (int i = 0; i < 2; i++)
            {
                modelItemsList = (i == 0) ? itemsLeftCollision : itemsRightCollision;
                mbItemsProjectionsList = (i == 0) ? mbSolidProjectionTrianglesList : mbGeometryFlatProjectionsList;
                foreach (ModelItem modelItemCollision in modelItemsList)
                {
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());

                    List<ModelItem> modelItems = new List<ModelItem>() { modelItemCollision };
                    List<LocationLoops> locationLoopsList = new List<LocationLoops>();
                    List<Polyline3d> polylines3d = new List<Polyline3d>();
                    // Each item gets its own call, so its loops are never joined with another
                    // item's.
                    CreateLocationLoops(modelItems, placement, tolerance, out locationLoopsList, out polylines3d);
                    mbItemsProjectionsList.Add(new KeyValuePair<ModelItem, Tuple<List<LocationLoops>, List<Polyline3d>>>(modelItemCollision, new Tuple<List<LocationLoops>, List<Polyline3d>>(locationLoopsList, polylines3d)));
                }
            }

            // One cutter serves all pairs.
            McHoledAreaCutter mbCutter = new McHoledAreaCutter();
            // Pairs are deduped with the reversed concatenated-id key, so an item that is in both
            // lists is compared once per pair.
            HashSet<string> combinationOfModelItemIds = new HashSet<string>();
            foreach (KeyValuePair<ModelItem, Tuple<List<LocationLoops>, List<Polyline3d>>> keyValuePairLeft in mbSolidProjectionTrianglesList)
            {
                ModelItem modelItemLeft = keyValuePairLeft.Key;
                List<LocationLoops> idListProjLoopsLeft3d = keyValuePairLeft.Value.Item1;
                List<Polyline3d> idListPolylines3dLeft = keyValuePairLeft.Value.Item2;
                foreach (KeyValuePair<ModelItem, Tuple<List<LocationLoops>, List<Polyline3d>>> keyValuePairRight in mbGeometryFlatProjectionsList)
                {
                    ModelItem modelItemRight = keyValuePairRight.Key;
                    if (modelItemLeft.ObjectId != modelItemRight.ObjectId)
                    {
                        if (combinationOfModelItemIds.Contains(modelItemLeft.ObjectId + modelItemRight.ObjectId))
                        {
                            continue;
                        }
                        combinationOfModelItemIds.Add(modelItemRight.ObjectId + modelItemLeft.ObjectId);
                        List<LocationLoops> idListProjLoopsRight3d = keyValuePairRight.Value.Item1;
                        List<Polyline3d> idListPolylines3dRight = keyValuePairRight.Value.Item2;
                        bool isIntersected = false;
                        foreach (LocationLoops locationLoopsLeft in idListProjLoopsLeft3d)
                        {
                            // This holds the left loop's contours. It is filled when first needed
                            // and reused by the fallback below.
                            ReadOnlyCollection<Polyline3d> idListProjLoopsRightContours = null;
                            foreach (LocationLoops locationLoopsRight in idListProjLoopsRight3d)
                            {
                                // Two logically closed outlines are overlapped with the cutter,
                                // and any resulting loop counts as an overlap. Otherwise each
                                // contour of the left loop is intersected with each contour of the
                                // right loop.
                                if (locationLoopsLeft.External.ClosedLogically && locationLoopsRight.External.ClosedLogically)
                                {
                                    List<LocationLoops> matrixIdListProjLoopsLeft3d = mbCutter.Intersect(locationLoopsLeft, locationLoopsRight).ToList();
                                    if (matrixIdListProjLoopsLeft3d.Any())
                                    {
                                        isIntersected = true;
                                    }
                                }
                                else
                                {
                                    idListProjLoopsRightContours = locationLoopsLeft.GetAllContours();
                                    foreach (Polyline3d polylineLeftContour in idListProjLoopsRightContours)
                                    {
                                        foreach (Polyline3d polylineRightContour in locationLoopsRight.GetAllContours())
                                        {
                                            List<Point3d> polyline3dIntersectionPoints = new List<Point3d>();
                                            if (polylineLeftContour.IntersectWith(polylineRightContour, ref polyline3dIntersectionPoints, new Tolerance(tolerance)))
                                            {
                                                isIntersected = true;
                                                break;
                                            }
                                        }
                                        if (isIntersected)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                            // With no overlap yet, the left loop's contours are tried against the
                            // right item's loose polylines.
                            if (!isIntersected)
                            {
                                if (idListProjLoopsRightContours == null)
                                {
                                    idListProjLoopsRightContours = locationLoopsLeft.GetAllContours();
                                }
                                foreach (Polyline3d leftPolyline3dContour in idListProjLoopsRightContours)
                                {
                                    foreach (Polyline3d rightPolyline3d in idListPolylines3dRight)
                                    {
                                        List<Point3d> polyline3dIntersectionPoints = new List<Point3d>();
                                        if (leftPolyline3dContour.IntersectWith(rightPolyline3d, ref polyline3dIntersectionPoints, new Tolerance(tolerance)))
                                        {
                                            isIntersected = true;
                                            break;
                                        }
                                    }
                                    if (isIntersected)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // Next, the left item's loose polylines are tried against the contours of
                        // the right loops and then against the right loose polylines.
                        if (!isIntersected)
                        {
                            foreach (Polyline3d polyline3dLeft in idListPolylines3dLeft)
                            {
                                foreach (LocationLoops locationLoopsRight in idListProjLoopsRight3d)
                                {
                                    foreach (Polyline3d leftPolyline3dContour in locationLoopsRight.GetAllContours())
                                    {
                                        List<Point3d> polyline3dIntersectionPoints = new List<Point3d>();
                                        if (polyline3dLeft.IntersectWith(leftPolyline3dContour, ref polyline3dIntersectionPoints, new Tolerance(tolerance)))
                                        {
                                            isIntersected = true;
                                            break;
                                        }
                                    }
                                    if (isIntersected)
                                    {
                                        break;
                                    }
                                }
                                if (!isIntersected)
                                {
                                    foreach (Polyline3d rightPolyline3d in idListPolylines3dRight)
                                    {
                                        List<Point3d> polyline3dIntersectionPoints = new List<Point3d>();
                                        if (polyline3dLeft.IntersectWith(rightPolyline3d, ref polyline3dIntersectionPoints, new Tolerance(tolerance)))
                                        {
                                            isIntersected = true;
                                            break;
                                        }
                                    }
                                    if (isIntersected)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        if (isIntersected)
                        {
                            double itemslDistanceByProjVect = 0.0;
                            // Only the distance out value goes into the entry, and it is 0 when
                            // the corners could not be compared.
                            IsLeftObjNearestThanRightObjByProjVect(modelItemLeft, modelItemRight, vPr, tolerance, out itemslDistanceByProjVect);
                            check.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(itemslDistanceByProjVect.ToString(), new List<string>() { modelItemLeft.ObjectId }, new List<string>() { modelItemRight.ObjectId }));
                            break; // Чтобы не проверяла остальные объекты, если по точкам была найдена пересечение
                        }
                    }
                    // A pair that overlapped has already left the loop and does not reach this
                    // step.
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
                }
            }
        }
        /// <summary>
        /// For each left item, lists the right items whose projected outline fully holds the left
        /// item's projected polylines, and those that do not. It writes a "True" and a "False"
        /// entry per left item, as outputResult allows. The projection is onto a plane through the
        /// world origin with normal -vPr. Each item's loops add their outer polylines to its loose
        /// ones.
        /// </summary>
        public static void CheckIsContainerItemsProjectionFullyIncludeCheckableItemsProjection(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> itemsLeft, List<ModelItem> itemsRight, MbVector3D vPr, bool? outputResult, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck check = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            report.Checks.Add(check);
            // An empty side or a zero direction returns with the empty check already in the
            // report.
            if (!itemsLeft.Any() || !itemsRight.Any() || (Util.FEQ(vPr.x, 0.0, tolerance) && Util.FEQ(vPr.y, 0.0, tolerance) && Util.FEQ(vPr.z, 0.0, tolerance)))
            {
                return;
            }

            MbVector3D vDir = -vPr;
            // Normalizing vDir changes only the length of the plane's normal, not its orientation.
            vDir.Normalize();
            Plane3d planeProjection = new Plane3d(new Point3d(0, 0, 0), new Vector3d(vDir.x, vDir.y, vDir.z));
            Dictionary<ModelItem, List<Polyline3d>> modelItemDictionaryLeft = new Dictionary<ModelItem, List<Polyline3d>>();
            Dictionary<ModelItem, List<Polyline3d>> modelItemDictionaryRight = new Dictionary<ModelItem, List<Polyline3d>>();
            for (int i = 0; i < 2; i++)
            {
                Dictionary<ModelItem, List<Polyline3d>> modelItemDictionary = (i == 0) ? modelItemDictionaryLeft : modelItemDictionaryRight;
                List<ModelItem> modelItems = (i == 0) ? itemsLeft : itemsRight;
                foreach (ModelItem modelItem in modelItems)
                {
                    List<LocationLoops> locationLoopsList = new List<LocationLoops>();
                    List<Polyline3d> polylines3d = new List<Polyline3d>();
                    List<ModelItem> modelItem3s = new List<ModelItem>();
                    modelItem3s.Add(modelItem);
                    CreateLocationLoops(modelItem3s, planeProjection, tolerance, out locationLoopsList, out polylines3d);

                    // Only each loop's External outline joins the polylines, so the containment
                    // test works on outer outlines.
                    foreach (LocationLoops locationLoops in locationLoopsList)
                    {
                        polylines3d.Add(locationLoops.External);
                    }
                    modelItemDictionary.Add(modelItem, polylines3d);
                }
            }
            foreach (KeyValuePair<ModelItem, List<Polyline3d>> keyValuePairModelItemLeft in modelItemDictionaryLeft)
            {
                ModelItem modelItemLeft = keyValuePairModelItemLeft.Key;
                List<Polyline3d> polyline3dLeft = keyValuePairModelItemLeft.Value;
                List<string> otherItemIdsTrue = new List<string>();
                List<string> otherItemIdsFalse = new List<string>();
                // Each left polyline is checked against the closed polylines of every right item
                // with another id. The rule is the same as in the curve case of
                // CheckIsItemFullyIncludeInItem: meeting points must be vertices and the remaining
                // vertices inside, or, with no meeting, the first point inside.
                foreach (Polyline3d polyline3d in polyline3dLeft)
                {
                    Boolean touchedFlag = false;
                    foreach (KeyValuePair<ModelItem, List<Polyline3d>> keyValuePairModelItemRight in modelItemDictionaryRight)
                    {
                        ModelItem modelItemRight = keyValuePairModelItemRight.Key;
                        List<Polyline3d> polyline3dRight = keyValuePairModelItemRight.Value;
                        if (modelItemLeft.ObjectId != modelItemRight.ObjectId)
                        {
                            foreach (Polyline3d polyline3dRigthContour in polyline3dRight)
                            {
                                bool isContainer = false;
                                if (polyline3dRigthContour.IsClosed())
                                {
                                    List<Point3d> points3dIntersectionPoins = new List<Point3d>();
                                    if (polyline3d.IntersectWith(polyline3dRigthContour, ref points3dIntersectionPoins, new Tolerance(tolerance)))
                                    {
                                        List<Point3d> pointsOfPolylineVertices = polyline3d.Vertices.Select(x => x.Point).ToList();
                                        if (!points3dIntersectionPoins.Except(pointsOfPolylineVertices).Any())
                                        {
                                            isContainer = true;
                                            foreach (Point3d point3dOfPolylineVertex in pointsOfPolylineVertices.Except(points3dIntersectionPoins))
                                            {
                                                if (!polyline3dRigthContour.IsIn(point3dOfPolylineVertex, new Tolerance(tolerance)))
                                                {
                                                    isContainer = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (polyline3dRigthContour.IsIn(polyline3d.Points.First(), new Tolerance(tolerance)))
                                        {
                                            isContainer = true;
                                        }
                                    }
                                    if (isContainer)
                                    {
                                        touchedFlag = true;
                                        otherItemIdsTrue.Add(modelItemRight.ObjectId);
                                        // The first containing polyline of a right item is enough,
                                        // and that item's id joins the True list.
                                        break;
                                    }
                                }
                            }
                            // Right items visited that are not in True are added to False.
                            if (!otherItemIdsTrue.Contains(modelItemRight.ObjectId))
                            {
                                otherItemIdsFalse.Add(modelItemRight.ObjectId);
                            }
                        }
                    }
                    // A left polyline that no right item holds ends the walk over this left item's
                    // polylines; the lists gathered so far still produce entries.
                    if (!touchedFlag)
                    {
                        break;
                    }
                }
                for (int i = 0; i < 2; i++)
                {
                    bool isOtherItemIdsTrue = (i == 0);
                    List<string> tmpOtherItemIds = (i == 0) ? otherItemIdsTrue : otherItemIdsFalse;
                    if ((isOtherItemIdsTrue && (outputResult == null || outputResult == true))
                        || (!isOtherItemIdsTrue && (outputResult == null || outputResult == false)))
                    {
                        if (tmpOtherItemIds.Any())
                        {
                            check.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(isOtherItemIdsTrue.ToString(), new List<string>() { modelItemLeft.ObjectId }, tmpOtherItemIds));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Sums a numeric attribute over all items and adds one entry listing every item's id when
        /// the sum meets the comparison with leftLimit and rightLimit. Items without the attribute
        /// add nothing to the sum, and if none has it, no entry is made.
        /// </summary>
        public static void CheckGroupAttributeSum(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> items, string attributeName, int compareMode, double leftLimit, double rightLimit, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck check = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            // The check is added before the sum is computed, so a group that fails the comparison
            // leaves an empty check.
            report.Checks.Add(check);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            ctpr.SetRange(5, 100, items.Count);
            List<string> objectIds = new List<string>();
            double summArea = double.NaN;
            // The part of the name after its first dot is the fallback key. Example: "Group.Area"
            // falls back to "Area".
            string attributeNameNoCat = GetAttributeNameNoCat(attributeName);

            for (int i = 0; i < items.Count; i++)
            {
                ModelItem item = items[i];
                double objAttributeValue = double.NaN;
                // The full name wins when present, so an item that has both keys uses the full
                // one.
                if (item.AttributesNumeric.ContainsKey(attributeName))
                {
                    objAttributeValue = item.AttributesNumeric[attributeName];
                }
                else if (!string.IsNullOrWhiteSpace(attributeNameNoCat) && item.AttributesNumeric.ContainsKey(attributeNameNoCat))
                {
                    objAttributeValue = item.AttributesNumeric[attributeNameNoCat];
                }
                // double.Equals treats NaN as equal to NaN, unlike ==, so these tests do detect a
                // missing value.
                if (!objAttributeValue.Equals(double.NaN))
                {
                    // NaN marks the sum as unset, and the first value found replaces it. Example:
                    // values 2.5, missing and 4 give 6.5.
                    if (summArea.Equals(double.NaN))
                    {
                        summArea = objAttributeValue;
                    }
                    else
                    {
                        summArea += objAttributeValue;
                    }
                }
                // Every item's id is listed, including items without the attribute.
                objectIds.Add(item.ObjectId);
                if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
            }

            if (!summArea.Equals(double.NaN))
            {
                double output = summArea;
                // Only whether IsNumericValueMatch returns a non-empty string matters; leftLimit
                // is wrapped in a one-element list.
                if (!string.IsNullOrEmpty(IsNumericValueMatch(output, (NumericCompareMode)compareMode, new List<double>() { leftLimit }, rightLimit, tolerance)))
                {
                    check.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(output.ToString(), objectIds, null));
                }
            }


        }
        /// <summary>
        /// Projects every item that has a bounding cube onto one plane, joins the projections into
        /// area loops and sums their areas. An entry listing every projected item's id is added
        /// when the sum meets the comparison. The sum is returned whether or not an entry was made.
        /// </summary>
        public static double CheckGroupArea(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> modelItems, MbVector3D vPr, int compareMode, double leftLimit, double rightLimit, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            double maxSpaceGabarite = 1;
            double summArea = 0;
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck check = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            report.Checks.Add(check);
            List<ModelItem> itemsToCheck = new List<ModelItem>();
            MbCube modelCube = new MbCube();
            List<string> resultIds = new List<string>();
            foreach (ModelItem modelItem in modelItems)
            {
                MbCube localModelCube = null;
                // A solid item uses its cube. A curve item uses the union of the cubes of its
                // closed curves, and its open curves are ignored.
                if (modelItem.Solid != null && modelItem.Solid.cube != null)
                {
                    localModelCube = modelItem.Solid.cube;
                }
                else if (IsFlatGeometry(modelItem))
                {
                    localModelCube = new MbCube();
                    foreach (MbCurve3D curve in modelItem.MbCurves3D)
                    {
                        if (curve.IsClosed())
                        {
                            MbCube curveCube = new MbCube();
                            curve.CalculateGabarit(curveCube);
                            if (curveCube != null)
                            {
                                localModelCube.Union(localModelCube, curveCube);
                            }
                            else
                            {
                                localModelCube = null;
                                break;
                            }
                        }
                    }
                }
                // Every item with a cube is projected, including a curve item with no closed
                // curve, whose cube stays as freshly constructed.
                if (localModelCube != null)
                {
                    modelCube.Union(modelCube, localModelCube);
                    itemsToCheck.Add(modelItem);
                    resultIds.Add(modelItem.ObjectId);
                }
            }

            MbCartPoint3D origin = new MbCartPoint3D();
            MbVector3D vDir = -vPr;
            // Same corner choice as in CheckObjectPointProjectionInObjectProjection.
            if (Util.FLT(vDir.x, 0.0, tolerance) || Util.FLT(vDir.y, 0.0, tolerance) || Util.FLT(vDir.z, 0.0, tolerance))
            {
                origin.x = modelCube.xMax;
                origin.y = modelCube.yMax;
                origin.z = modelCube.zMax;
            }
            else
            {
                origin.x = modelCube.xMin;
                origin.y = modelCube.yMin;
                origin.z = modelCube.zMin;
            }
            Plane3d placement = new Plane3d(new Point3d(origin.x, origin.y, origin.z), new Vector3d(vDir.x, vDir.y, vDir.z));
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            ctpr.SetRange(5, 100, itemsToCheck.Count);
            List<LocationLoops> locationLoopsList = new List<LocationLoops>();
            List<Polyline3d> polylines3d = new List<Polyline3d>();

            // All items go into one call, so overlapping projections of different items are joined
            // into shared loops before the areas are summed.
            CreateLocationLoops(itemsToCheck, placement, tolerance, out locationLoopsList, out polylines3d, ctpr, callback, maxSpaceGabarite);

            // Loose polylines from curve items that formed no area are not part of the sum.
            foreach (LocationLoops locationLoops in locationLoopsList)
            {
                summArea += locationLoops.GetArea();
            }

            double output = summArea;
            if (!string.IsNullOrEmpty(IsNumericValueMatch(output, (NumericCompareMode)compareMode, new List<double>() { leftLimit }, rightLimit, tolerance)))
            {
                check.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(summArea.ToString(), resultIds, null));
            }

            return summArea;
        }

      
        /// <summary>
        /// Projects items onto plane3d and builds area loops in the plane's coordinates. Solid
        /// items are triangulated, and every triangle is joined into the shared loop list. Each
        /// polyline of a curve item is projected orthogonally and moved by the WorldToPlane matrix.
        /// It is joined too if joining it alone into an empty list yields a loop; otherwise it is
        /// kept in polylines3d. Progress steps only when both ctpr and callback are given.
        /// </summary>
        private static void CreateLocationLoops(List<ModelItem> modelItems, Plane3d plane3d, double tolerance, out List<LocationLoops> locationLoopsList, out List<Polyline3d> polylines3d, CheckToolProgressReporter ctpr = null, McNetCallBack callback = null, double maxSpaceGabarite = 1)
        {
            locationLoopsList = new List<LocationLoops>();
            polylines3d = new List<Polyline3d>();

            // Maps world points into the plane's own frame, so the loops come out in plane
            // coordinates.
            var matrix = Matrix3d.WorldToPlane(plane3d);

            McHoledAreaCutter mbCutter = new McHoledAreaCutter();
            foreach (ModelItem modelItem in modelItems)
            {
                if (ctpr != null && callback != null && ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());

                if (modelItem.Solid != null) 
                {
                    List<Polyline3d> solidProjectionTriangles = CreateProjectionTriangles(modelItem.Solid, plane3d, tolerance);

                    foreach (Polyline3d polyline3d in solidProjectionTriangles)
                    {
                        // Each triangle is joined into the running list, which the triangles and
                        // polylines of later items also join.
                        locationLoopsList = mbCutter.Join(locationLoopsList, polyline3d).ToList();
                    }
                }
                else if (IsFlatGeometry(modelItem))
                {
                    foreach(Polyline3d polyline3d in modelItem.Polylines3d)
                    {
                        Polyline3d polyline3dProj = null;
                        GeEntity3d intersectResult = polyline3d.OrthoProject(plane3d, new Tolerance(tolerance));
                        // A projection that is not a Curve3d is skipped.
                        if (intersectResult is Curve3d)
                        {
                            polyline3dProj = new Polyline3d((Curve3d)intersectResult);
                            if (polyline3dProj != null)
                            {
                                polyline3dProj.TransformBy(matrix);
                                List<LocationLoops> locationLoopsIntersect = new List<LocationLoops>();
                                // Joining into an empty list checks whether the projected polyline
                                // alone yields a loop; only then does it join the shared list.
                                locationLoopsIntersect = mbCutter.Join(locationLoopsIntersect, polyline3dProj).ToList();

                                if (locationLoopsIntersect.Any())
                                {
                                    locationLoopsList = mbCutter.Join(locationLoopsList, polyline3dProj).ToList();
                                }
                                else
                                {
                                    // Polylines that form no loop are still returned, so callers
                                    // can test them for crossings.
                                    polylines3d.Add(polyline3dProj);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Measures the angle in degrees between the center-line directions of each unordered pair
        /// of distinct items, and reports pairs whose angle meets the comparison. Pairs run as
        /// parallel actions. Each action builds its own visualization helper and adds its entry
        /// under a lock on the check.
        /// </summary>
        public static void CheckAngleBetweenObjectsAxes(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> itemsLeft, List<ModelItem> itemsRight, Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>> otherObjectsCenterLinesPoints, int compareMode, List<double> leftLimit, double rightLimit, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck checkAngleBetweenObjectsAxes = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            HashSet<string> addedIfcIdCombinations = new HashSet<string>();
            List<Action> tasks = new List<Action>();
            for (int i = 0; i < itemsLeft.Count; i++)
            {
                ModelItem itemLeft = itemsLeft[i];
                for (int j = 0; j < itemsRight.Count; j++)
                {
                    ModelItem itemRight = itemsRight[j];
                    if (itemLeft.ObjectId != itemRight.ObjectId && !addedIfcIdCombinations.Contains(itemLeft.ObjectId + itemRight.ObjectId))
                    {
                        // The mirrored key is stored before the action is queued, so the mirrored
                        // pair is skipped when it comes up.
                        addedIfcIdCombinations.Add(itemRight.ObjectId + itemLeft.ObjectId);
                        tasks.Add(() =>
                        {
                            PlacementVisualizationHelper pvh = new PlacementVisualizationHelper();
                            MbVector3D mbVectorLeft = new MbVector3D();
                            MbVector3D mbVectorRight = new MbVector3D();
                            for (int k = 0; k < 2; k++)
                            {
                                bool isLeft = (k == 0);
                                ModelItem item = isLeft ? itemLeft : itemRight;
                                // SetOrigAxisXAxisZ and SetCenterLinePoints get true for the left
                                // item and false for the right one.
                                pvh.SetOrigAxisXAxisZ(item, isLeft);

                                MbCartPoint3D lineStart = new MbCartPoint3D();
                                MbCartPoint3D lineEnd = new MbCartPoint3D();

                                // Without a center line from the map or the solid cube, the
                                // direction is built from two freshly constructed points.
                                if (GetCenterLinePoints(item, otherObjectsCenterLinesPoints, out lineStart, out lineEnd))
                                {
                                    pvh.SetCenterLinePoints(lineStart, lineEnd, isLeft);
                                }

                                MbVector3D resultMbVector = new MbVector3D(lineStart, lineEnd);
                                if (isLeft)
                                {
                                    mbVectorLeft = resultMbVector;
                                }
                                else
                                {
                                    mbVectorRight = resultMbVector;
                                }
                            }
                            // Angle returns radians, which are turned into degrees. Example: axes
                            // along x and along y give 90.
                            double angleBetweenObjectsAxis = ((mbVectorLeft.Angle(mbVectorRight)) * 180 / Math.PI);

                            // The whole leftLimit list is passed, so List mode can compare against
                            // several values.
                            if (!string.IsNullOrEmpty(IsNumericValueMatch(angleBetweenObjectsAxis, (NumericCompareMode)compareMode, leftLimit, rightLimit, tolerance)))
                            {
                                lock (checkAngleBetweenObjectsAxes)
                                {
                                    checkAngleBetweenObjectsAxes.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(angleBetweenObjectsAxis.ToString(), new List<string>() { itemLeft.ObjectId }, new List<string>() { itemRight.ObjectId })
                                    {
                                        PlacementVisualization = pvh.GetCoordList()
                                    });
                                }
                            }
                            if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
                        });
                    }
                }
            }

            ctpr.SetRange(5, 100, tasks.Count);
            ParallelRegion.EnterParallelRegion();
            System.Threading.Tasks.Parallel.Invoke(tasks.ToArray());
            ParallelRegion.ExitParallelRegion();
            report.Checks.Add(checkAngleBetweenObjectsAxes);
        }
        /// <summary>
        /// Measures the shortest distance between the center-line segments of each unordered pair
        /// of distinct items, and reports pairs whose distance meets the comparison. It runs like
        /// CheckAngleBetweenObjectsAxes: parallel actions, a visualization helper per pair and a
        /// lock on the check when adding.
        /// </summary>
        public static void CheckDistanceBetweenObjectsAxes(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> itemsLeft, List<ModelItem> itemsRight, Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>> otherObjectsCenterLinesPoints, int compareMode, List<double> leftLimit, double rightLimit, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck checkDistanceBetweenObjectsAxes = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            HashSet<string> addedIfcIdCombinations = new HashSet<string>();
            List<Action> tasks = new List<Action>();
            for (int i = 0; i < itemsLeft.Count; i++)
            {
                ModelItem itemLeft = itemsLeft[i];
                for (int j = 0; j < itemsRight.Count; j++)
                {
                    ModelItem itemRight = itemsRight[j];
                    if (itemLeft.ObjectId != itemRight.ObjectId && !addedIfcIdCombinations.Contains(itemLeft.ObjectId + itemRight.ObjectId))
                    {
                        addedIfcIdCombinations.Add(itemRight.ObjectId + itemLeft.ObjectId);
                        tasks.Add(() =>
                        {
                            PlacementVisualizationHelper pvh = new PlacementVisualizationHelper();
                            MbLineSegment3D section3DLeft = null;
                            MbLineSegment3D section3DRight = null;
                            for (int k = 0; k < 2; k++)
                            {
                                bool isLeft = (k == 0);
                                ModelItem item = isLeft ? itemLeft : itemRight;
                                pvh.SetOrigAxisXAxisZ(item, isLeft);

                                MbCartPoint3D lineStart = new MbCartPoint3D();
                                MbCartPoint3D lineEnd = new MbCartPoint3D();

                                if (GetCenterLinePoints(item, otherObjectsCenterLinesPoints, out lineStart, out lineEnd))
                                {
                                    pvh.SetCenterLinePoints(lineStart, lineEnd, isLeft);
                                }

                                MbLineSegment3D section3d = new MbLineSegment3D(lineStart, lineEnd);
                                if (isLeft)
                                {
                                    section3DLeft = section3d;
                                }
                                else
                                {
                                    section3DRight = section3d;
                                }
                            }
                            if (section3DLeft != null && section3DRight != null)
                            {
                                double param = 0.0;
                                double param2 = 0.0;
                                // The segment-to-segment distance is what gets compared; the two
                                // parameters it fills are not reported.
                                double distance = section3DLeft.DistanceToCurve(section3DRight, ref param, ref param2);
                                if (!string.IsNullOrEmpty(IsNumericValueMatch(distance, (NumericCompareMode)compareMode, leftLimit, rightLimit, tolerance)))
                                {
                                    lock (checkDistanceBetweenObjectsAxes)
                                    {
                                        checkDistanceBetweenObjectsAxes.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(distance.ToString(), new List<string>() { itemLeft.ObjectId }, new List<string>() { itemRight.ObjectId })
                                        {
                                            PlacementVisualization = pvh.GetCoordList()
                                        });
                                    }
                                }
                            }
                            if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
                        });
                    }
                }
            }
            ctpr.SetRange(5, 100, tasks.Count);
            ParallelRegion.EnterParallelRegion();
            System.Threading.Tasks.Parallel.Invoke(tasks.ToArray());
            ParallelRegion.ExitParallelRegion();
            report.Checks.Add(checkDistanceBetweenObjectsAxes);
        }
        /// <summary>
        /// Reports pairs of items with the same IfcType whose bounding cubes are the same within
        /// tolerance. Because j starts after i, each unordered pair of list positions is visited
        /// once.
        /// </summary>
        public static void CheckDuplicate(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> items, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck checkDuplicate = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            ctpr.SetRange(5, 100, items.Count * (items.Count - 1));
            HashSet<string> addedIfcIdCombinations = new HashSet<string>();
            for (int i = 0; i < items.Count; i++)
            {
                ModelItem itemLeft = items[i];
                for (int j = i + 1; j < items.Count; j++)
                {
                    ModelItem itemRight = items[j];
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
                    // Since j starts after i, the set matters only when ids repeat in the list: a
                    // later pair with the same two ids in swapped order is skipped.
                    if (!addedIfcIdCombinations.Contains(itemLeft.ObjectId + itemRight.ObjectId))
                    {
                        addedIfcIdCombinations.Add(itemRight.ObjectId + itemLeft.ObjectId);
                        // String == compares ordinally and case-sensitively, so types that differ
                        // only in case count as different types.
                        if (itemLeft.IfcType == itemRight.IfcType)
                        {
                            MbCube itemLeftCube = null;
                            MbCube itemRightCube = null;
                            for (int i1 = 0; i1 < 2; i1++)
                            {
                                bool isLeft = (i1 == 0);
                                ModelItem item = isLeft ? itemLeft : itemRight;
                                MbCube cube = null;
                                // A solid's cube is used directly, and a curve item gets the union
                                // of its curve cubes. An item with neither has no cube, and its
                                // pair is not reported.
                                if (item.Solid != null)
                                {
                                    cube = item.Solid.cube;
                                }
                                else if (IsFlatGeometry(item) && item.MbCurves3D.Any())
                                {
                                    MbCube cubeFlatGeometry = new MbCube();
                                    foreach (MbCurve3D curve3D in item.MbCurves3D)
                                    {
                                        MbCube curveCube = new MbCube();
                                        curve3D.CalculateGabarit(curveCube);
                                        if (curveCube != null)
                                        {
                                            cubeFlatGeometry.Union(cubeFlatGeometry, curveCube);
                                        }
                                    }
                                    cube = cubeFlatGeometry;
                                }
                                if (isLeft)
                                {
                                    itemLeftCube = cube;
                                }
                                else
                                {
                                    itemRightCube = cube;
                                }
                            }
                            if (itemLeftCube != null && itemRightCube != null && itemLeftCube.IsSame(itemRightCube, tolerance))
                            {
                                checkDuplicate.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(null, new List<string>() { itemLeft.ObjectId }, new List<string>() { itemRight.ObjectId }));
                            }
                        }
                    }
                }
            }
            report.Checks.Add(checkDuplicate);
        }
        /// <summary>
        /// Checks that the trailing numbers of a string attribute form 1, 2, 3 ... once sorted, and
        /// writes one entry with a message and every item's id, filtered by outputResult against
        /// the pass or fail outcome. An item with a missing or blank value clears the numbers
        /// collected so far and stops collection, which ends in the "numbering is empty" error.
        /// </summary>
        public static void CheckAttributeNumberingSequence(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> items, string attributeName, bool? outputResult, Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck check = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            // The check is added first, so a filtered-out result leaves it empty.
            report.Checks.Add(check);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            ctpr.SetRange(5, 100, items.Count);
            List<int> attributeValues = new List<int>();
            List<string> objectIds = new List<string>();
            string attributeNameNoCat = GetAttributeNameNoCat(attributeName);
            bool isStringEmpty = false;
            for (int i = 0; i < items.Count; i++)
            {
                ModelItem item = items[i];
                string objAttributeValue = string.Empty;
                if (item.AttributesString.ContainsKey(attributeName))
                {
                    objAttributeValue = item.AttributesString[attributeName];
                }
                else if (!string.IsNullOrWhiteSpace(attributeNameNoCat) && item.AttributesString.ContainsKey(attributeNameNoCat))
                {
                    objAttributeValue = item.AttributesString[attributeNameNoCat];
                }
                if (!isStringEmpty && !string.IsNullOrWhiteSpace(objAttributeValue))
                {
                    string numberString = string.Empty;
                    char[] objAttributeValueCharArray = objAttributeValue.ToCharArray();
                    // Digits are read from the end up to the first non-digit: "Room12" gives "12",
                    // while "12a" gives an empty string, which does not parse and adds nothing. A
                    // digit run too long for int also fails to parse.
                    for (int j = objAttributeValue.Length - 1; j >= 0; j--)
                    {
                        char c = objAttributeValueCharArray[j];
                        if (!char.IsDigit(c))
                        {
                            break;
                        }
                        numberString = c.ToString() + numberString;
                    }
                    int numberInt;
                    bool isParsed = int.TryParse(numberString, out numberInt);
                    if (isParsed)
                    {
                        attributeValues.Add(numberInt);
                    }
                }
                else
                {
                    attributeValues.Clear();
                    isStringEmpty = true;
                }
                objectIds.Add(item.ObjectId);
                if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
            }

            // These defaults stand for a passing sequence, and each failure below replaces them.
            string checkResult = "Numbering is correct";
            bool isCorrect = true;
            // Sorting means the items need not be in order; duplicates stay in.
            attributeValues = attributeValues.OrderBy(x => x).ToList();
            if (attributeValues.Any())
            {
                if (attributeValues.First() == 1)
                {
                    if (attributeValues.Count > 1)
                    {
                        // Each gap overwrites the message, so it names the number before the last
                        // gap. Example: 1, 2, 4 gives "Error - last correct number is 2", and 1,
                        // 3, 5 ends with 3. A duplicate, as in 1, 1, 2, also counts as a gap.
                        for (int k = 0; k < attributeValues.Count - 1; k++)
                        {
                            if (attributeValues[k] != attributeValues[k + 1] - 1)
                            {
                                checkResult = string.Format("{0} {1}", "Error - last correct number is", attributeValues[k]);
                                isCorrect = false;
                            }
                        }
                    }
                }
                else
                {
                    // A sequence that does not start at 1 fails at once. Example: 2, 3 gives
                    // "Error - first number is 2".
                    checkResult = string.Format("{0} {1}", "Error - first number is", attributeValues.First());
                    isCorrect = false;
                }
            }
            else
            {
                checkResult = "Error - numbering is empty";
                isCorrect = false;
            }
            if (outputResult == null || outputResult == isCorrect)
            {
                check.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(checkResult, objectIds, null));
            }
        }
        /// <summary>
        /// For each bounding item, groups the checkable items by whether
        /// CheckIsItemFullyIncludeInItem finds them inside it. It then writes one entry per
        /// bounding item and outcome, with the checkable ids on the left and the bounding id on the
        /// right. Undecided and same-id pairs are left out, and outputResult filters the outcomes
        /// when entries are written.
        /// </summary>
        public static void CheckIntersectionWithVolume(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> checkableItems, List<ModelItem> boundingItems, bool? outputResult, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck check = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            ctpr.SetRange(5, 100, checkableItems.Count * boundingItems.Count);
            Dictionary<string, Dictionary<bool, List<string>>> geometryFlatRelations = new Dictionary<string, Dictionary<bool, List<string>>>();
            // The outer loop runs over the bounding items, so the groups are keyed by bounding id.
            foreach (ModelItem itemCheckableIntersection in boundingItems)
            {
                foreach (ModelItem itemChackable in checkableItems)
                {
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
                    if (itemCheckableIntersection.ObjectId != itemChackable.ObjectId)
                    {
                        // The checkable item is the one tested for lying inside the bounding item.
                        bool? isTouched = CheckIsItemFullyIncludeInItem(itemChackable, itemCheckableIntersection, tolerance);
                        if (isTouched != null)
                        {
                            string leftObjectId = itemCheckableIntersection.ObjectId;
                            string rightObjectId = itemChackable.ObjectId;
                            bool isItemLeftBeInInItemRight = (bool)isTouched;
                            if (!geometryFlatRelations.ContainsKey(leftObjectId))
                            {
                                geometryFlatRelations.Add(leftObjectId, new Dictionary<bool, List<string>>() { { isItemLeftBeInInItemRight, new List<string>() { rightObjectId } } });
                            }
                            else if (!geometryFlatRelations[leftObjectId].ContainsKey(isItemLeftBeInInItemRight))
                            {
                                geometryFlatRelations[leftObjectId].Add(isItemLeftBeInInItemRight, new List<string>() {rightObjectId});
                            }
                            else
                            {
                                geometryFlatRelations[leftObjectId][isItemLeftBeInInItemRight].Add(rightObjectId);
                            }
                        }
                    }
                }
            }
            foreach (KeyValuePair<string, Dictionary<bool, List<string>>> geometryFlatRelation in geometryFlatRelations)
            {
                foreach (bool resultFlat in geometryFlatRelation.Value.Keys)
                {
                    if (outputResult != null && resultFlat != outputResult)
                    {
                        continue;
                    }
                    check.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(resultFlat.ToString(), geometryFlatRelation.Value[resultFlat], new List<string>() { geometryFlatRelation.Key }));
                }
            }
            report.Checks.Add(check);
        }
        /// <summary>
        /// Reports items whose numeric attribute meets the comparison: one entry per item, with the
        /// value as text, checking the items as parallel actions. An undefined compareMode returns
        /// before any check is added, because Enum.GetName gives null for a value with no name.
        /// </summary>
        public static void CheckValueOfNumericAttribute(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> items, string attributeName, int compareMode, List<double> leftLimit, double rightLimit, double tolerance, Pelvira.Bim.McNetCallBack callback)
        {
            if(Enum.GetName(typeof(NumericCompareMode), compareMode) == null)
            {
                return;
            }
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck checkValueOfNumericAttribute = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            // The check is added up front, and the actions add their entries under a lock.
            report.Checks.Add(checkValueOfNumericAttribute);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            List<Action> tasks = new List<Action>();
            // The fallback name is computed once, outside the actions.
            string attributeNameNoCat = GetAttributeNameNoCat(attributeName);
            foreach (ModelItem item in items)
            {
                tasks.Add(() =>
                {
                    double objAttributeValue = double.NaN;
                    if (item.AttributesNumeric.ContainsKey(attributeName))
                    {
                        objAttributeValue = item.AttributesNumeric[attributeName];
                    }
                    else if (!string.IsNullOrWhiteSpace(attributeNameNoCat) && item.AttributesNumeric.ContainsKey(attributeNameNoCat))
                    {
                        objAttributeValue = item.AttributesNumeric[attributeNameNoCat];
                    }
                    // Items that lack the attribute under both names keep NaN and are skipped, as
                    // are values that fail the comparison.
                    if (!objAttributeValue.Equals(double.NaN) && !string.IsNullOrEmpty(IsNumericValueMatch(objAttributeValue, (NumericCompareMode)compareMode, leftLimit, rightLimit, tolerance)))
                    {
                        string value = objAttributeValue.ToString();
                        lock (checkValueOfNumericAttribute)
                        {
                            checkValueOfNumericAttribute.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(value, new List<string>() { item.ObjectId }, null));
                        }
                    }
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
                });
            }
            ctpr.SetRange(5, 100, tasks.Count);
            ParallelRegion.EnterParallelRegion();
            System.Threading.Tasks.Parallel.Invoke(tasks.ToArray());
            ParallelRegion.ExitParallelRegion();
        }
        /// <summary>
        /// Reports items whose string attribute matches the pattern, checking the items as parallel
        /// actions. A pattern containing a double quote is split into its quoted parts, each
        /// compiled as its own regex; otherwise the whole text is one regex. Each matching regex
        /// adds its own entry, so one item can be listed more than once.
        /// </summary>
        public static void CheckValueOfStringAttribute(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> items, string attributeName, string attributeValueRegex, bool regexIgnoreCase, Pelvira.Bim.McNetCallBack callback)
        {
            SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck checkValueOfStringAttribute = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
            report.Checks.Add(checkValueOfStringAttribute);
            CheckToolProgressReporter ctpr = new CheckToolProgressReporter();
            List<Action> tasks = new List<Action>();
            RegexOptions reoptions = regexIgnoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;

            List<Regex> rgxList = new List<Regex>();
            // Example: a pattern made of ^A in quotes and B$ in quotes yields two regexes, ^A and
            // B$. The value AB matches both, which gives two entries for that item.
            if (attributeValueRegex.Contains('"'))
            {
                HashSet<string> quotedValuesFromString = GetQuotedValuesFromString(attributeValueRegex);
                foreach (string quotedValue in quotedValuesFromString)
                {
                    // The Regex constructor throws ArgumentException on an invalid pattern, before
                    // any action is queued.
                    Regex rgxQuotedValue = new Regex(quotedValue, reoptions);
                    rgxList.Add(rgxQuotedValue);
                }
            }
            else
            {
                Regex rgx = new Regex(attributeValueRegex, reoptions);
                rgxList.Add(rgx);
            }
            string attributeNameNoCat = GetAttributeNameNoCat(attributeName);
            foreach (ModelItem item in items)
            {
                tasks.Add(() =>
                {
                    string objAttributeValue = null;
                    if (item.AttributesString.ContainsKey(attributeName))
                    {
                        objAttributeValue = item.AttributesString[attributeName];
                    }
                    else if (!string.IsNullOrWhiteSpace(attributeNameNoCat) && item.AttributesString.ContainsKey(attributeNameNoCat))
                    {
                        objAttributeValue = item.AttributesString[attributeNameNoCat];
                    }
                    // Items without the attribute under either name get no entry, while an empty
                    // value is still matched.
                    if (objAttributeValue != null)
                    {
                        foreach (Regex rgx in rgxList)
                        {
                            if (rgx.IsMatch(objAttributeValue))
                            {
                                lock (checkValueOfStringAttribute)
                                {
                                    checkValueOfStringAttribute.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(null, new List<string>() { item.ObjectId }, null));
                                }
                            }
                        }
                    }
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
                });
            }
            ctpr.SetRange(5, 100, tasks.Count);
            ParallelRegion.EnterParallelRegion();
            System.Threading.Tasks.Parallel.Invoke(tasks.ToArray());
            ParallelRegion.ExitParallelRegion();
        }

        /// <summary>
        /// Triangulates a solid with default step data, projects each triangle orthogonally onto
        /// plane3d, moves it into the plane's frame with the WorldToPlane matrix and closes it.
        /// Triangles whose projection is not a Polyline3d are skipped, so a solid can yield an
        /// empty list.
        /// </summary>
        private static List<Polyline3d> CreateProjectionTriangles(MbSolid mbSolid, Plane3d plane3d, double tolerance)
        {
            var matrix = Matrix3d.WorldToPlane(plane3d);
            List<Polyline3d> projectionTriangles = new List<Polyline3d>();
            MbStepData stepData = new MbStepData();
            MbMesh mesh = new MbMesh(null);
            mbSolid.CalculateGrid(stepData, mesh);
            // Each grid's triangles index into that grid's own point list, which is read once per
            // grid.
            for (uint i = 0; i < mesh.GridsCount(); i++)
            {
                MbGrid grid = mesh.GetGrid(i);
                if (grid != null)
                {
                    List<MbFloatPoint3D> gridPoints = new List<MbFloatPoint3D>();
                    grid.GetPoints(gridPoints);

                    for (uint j = 0; j < grid.TrianglesCount(); j++)
                    {
                        MbTriangle gridTriangle = grid.GetTriangle(j);
                        uint index1 = 0;
                        uint index2 = 0;
                        uint index3 = 0;
                        // A triangle whose index query fails is skipped.
                        if (gridTriangle.GetTriangle(ref index1, ref index2, ref index3))
                        {
                            MbFloatPoint3D point1 = gridPoints[(int)index1];
                            MbFloatPoint3D point2 = gridPoints[(int)index2];
                            MbFloatPoint3D point3 = gridPoints[(int)index3];
                            List<Point3d> pointsPolyline3d = new List<Point3d>();
                            pointsPolyline3d.Add(new Point3d(point1.x, point1.y, point1.z));
                            pointsPolyline3d.Add(new Point3d(point2.x, point2.y, point2.z));
                            pointsPolyline3d.Add(new Point3d(point3.x, point3.y, point3.z));

                            // The three mesh points form one polyline, which is projected onto
                            // plane3d.
                            GeEntity3d intersectResult = new Polyline3d(pointsPolyline3d).OrthoProject(plane3d, new Tolerance(tolerance));
                            if (intersectResult is Polyline3d)
                            {
                                Polyline3d projectionTriangle = (Polyline3d)intersectResult;
                                projectionTriangle.TransformBy(matrix);
                                // The projected triangle is marked closed so that it encloses an
                                // area for joining and containment tests.
                                projectionTriangle.SetClosed(true);

                                projectionTriangles.Add(projectionTriangle);
                            }


                        }
                    }
                }
            }
            return projectionTriangles;
        }
        /// <summary>
        /// Turns the query's center-line map into the form the checks use. Each value holds six
        /// doubles, start x, y, z then end x, y, z, and each key gets the letter H in front.
        /// Lookups by ObjectId find only entries whose ObjectId equals this prefixed key. A value
        /// shorter than six elements throws IndexOutOfRangeException.
        /// </summary>
        public static Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>> ConvertOtherObjectsCenterLinesCoords(JsRuleQuery jsRQ)
        {
            Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>> otherObjectsCenterLinesCoords = new Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>>();
            foreach (KeyValuePair<string, double[]> keyValue in jsRQ.OtherObjectsCenterLines)
            {
                double[] keyValueCoords = keyValue.Value;
                MbCartPoint3D mbCartLinePoint3DStart = new MbCartPoint3D(keyValueCoords[0], keyValueCoords[1], keyValueCoords[2]);
                MbCartPoint3D mbCartLinePoint3DEnd = new MbCartPoint3D(keyValueCoords[3], keyValueCoords[4], keyValueCoords[5]);
                string keyIfc = "H" + keyValue.Key;
                otherObjectsCenterLinesCoords.Add(keyIfc, new Tuple<MbCartPoint3D, MbCartPoint3D>(mbCartLinePoint3DStart, mbCartLinePoint3DEnd));
            }
            return otherObjectsCenterLinesCoords;
        }
        /// <summary>
        /// Maps an axis name, ignoring case, to a unit direction pointing down that axis. "x" gives
        /// (-1, 0, 0) and "y" gives (0, -1, 0); anything else, including "z", null or blank, gives
        /// (0, 0, -1).
        /// </summary>
        public static MbVector3D ConvertAxisNameToVector3d(string axisName)
        {
            MbVector3D result = new MbVector3D(0.0, 0.0, -1.0);
            if (!string.IsNullOrWhiteSpace(axisName))
            {
                string lowerCaseAxisName = axisName.ToLower();

                if (lowerCaseAxisName == "x")
                {
                    result.x = -1.0;
                    result.z = 0.0;
                }
                else if (lowerCaseAxisName == "y")
                {
                    result.y = -1.0;
                    result.z = 0.0;
                }
            }
            return result;
        }
        /// <summary>
        /// Sorts contour indices into nesting levels by recursion, using the list of lists as both
        /// input and output. Each round takes the indices in the last list and splits them.
        /// Contours with no basis point strictly inside another go to the second-to-last list, the
        /// rest to the last. Recursion ends when the last list is empty or holds one index, and
        /// empty trailing lists are removed. Example: A holding B holding C ends as [[A], [B],
        /// [C]].
        /// </summary>
        private static void DefineOutsideInsideContours(List<MbContour> contours, double tolerance, List<List<int>> contoursDefinedOutsideInside)
        {
            if (contoursDefinedOutsideInside == null || contours == null || !contours.Any())
            {
                return;
            }
            if (contoursDefinedOutsideInside.Any())
            {
                // If the previous split put nothing in the outer list, that list is dropped, and
                // the inner list too when it is empty. The recursion stops here when no contour of
                // a group came out outermost.
                if (contoursDefinedOutsideInside.Count >= 2 && !contoursDefinedOutsideInside[contoursDefinedOutsideInside.Count - 2].Any())
                {
                    contoursDefinedOutsideInside.RemoveAt(contoursDefinedOutsideInside.Count - 2);
                    if (!contoursDefinedOutsideInside.Last().Any())
                    {
                        contoursDefinedOutsideInside.RemoveAt(contoursDefinedOutsideInside.Count - 1);
                    }
                    return;
                }
                if (!contoursDefinedOutsideInside.Last().Any())
                {
                    contoursDefinedOutsideInside.RemoveAt(contoursDefinedOutsideInside.Count - 1);
                    return;
                }
                if (contoursDefinedOutsideInside.Last().Count == 1)
                {
                    return;
                }
            }

            List<int> lastCurveIndexes = new List<int>();
            // The first call works on every contour index. Later calls work on the last list,
            // which is removed and replaced by a fresh outer and inner pair.
            if (!contoursDefinedOutsideInside.Any())
            {
                for (int i = 0; i < contours.Count; i++)
                {
                    lastCurveIndexes.Add(i);
                }
            }
            else
            {
                foreach (int curveIndex in contoursDefinedOutsideInside.Last())
                {
                    lastCurveIndexes.Add(curveIndex);
                }
                contoursDefinedOutsideInside.RemoveAt(contoursDefinedOutsideInside.Count - 1);
            }


            for (int k = 0; k < 2; k++)
            {
                contoursDefinedOutsideInside.Add(new List<int>());
            }
            foreach (int leftCurveIndex in lastCurveIndexes)
            {
                MbContour leftMbContour = contours[leftCurveIndex];
                bool isLeftContourInAllOtherContours = true;
                foreach (int rightCurveIndex in lastCurveIndexes)
                {
                    if (leftCurveIndex != rightCurveIndex)
                    {
                        MbContour rightMbContour = contours[rightCurveIndex];
                        MbControlData controlDataLeftContourClosed = new MbControlData();
                        leftMbContour.GetBasisPoints(controlDataLeftContourClosed);
                        uint controlDataLeftContourClosedCount = controlDataLeftContourClosed.Count();
                        for (uint cntrIndex = 0; cntrIndex < controlDataLeftContourClosedCount; cntrIndex++)
                        {
                            MbCartPoint point = new MbCartPoint();
                            if (controlDataLeftContourClosed.GetPoint(cntrIndex, point))
                            {
                                // Only mblLocIn counts: a contour whose basis points all lie on or
                                // outside every other contour of the group is outermost.
                                if (rightMbContour.PointLocation(point, tolerance) == MbeLocation.mblLocIn)
                                {
                                    isLeftContourInAllOtherContours = false;
                                    break;
                                }
                            }
                        }
                        if (!isLeftContourInAllOtherContours)
                        {
                            break;
                        }
                    }
                }
                if (isLeftContourInAllOtherContours)
                {
                    contoursDefinedOutsideInside[contoursDefinedOutsideInside.Count - 2].Add(leftCurveIndex);
                }
                else
                {
                    contoursDefinedOutsideInside.Last().Add(leftCurveIndex);
                }
            }
            // Each recursion splits the previous inner list again, so the number of levels follows
            // the nesting depth.
            DefineOutsideInsideContours(contours, tolerance, contoursDefinedOutsideInside);
        }
        /// <summary>
        /// Runs a boolean operation between the two solids with operation type bo_Unknown and
        /// returns only its result type; the resulting solid is discarded.
        /// CheckIsItemFullyIncludeInItem reads containment from that result type.
        /// </summary>
        private static MbResultType SubtractObject(MbSolid decreasingSolid, MbSolid subtractedSolid)
        {
            MbSolid resultSolid = null;
            return ActionSolid.BooleanResult(decreasingSolid, MbeCopyMode.dmInSource, subtractedSolid, MbeCopyMode.dmInSource, new MbBooleanOperationParams(OperationType.bo_Unknown, true, new MbSNameMaker()), ref resultSolid);
        }
        /// <summary>
        /// Swaps the first two values of the array stored under curveIndex. The array is changed in
        /// place, so the dictionary sees the swap. A missing key changes nothing, and the array
        /// needs at least two elements.
        /// </summary>
        private static void InverseCurveInVisibleCurvesIndicesWithPointIndices(
            Dictionary<int, int[]> visibleCurvesIndicesWithPointIndices, int curveIndex)
        {
            if (visibleCurvesIndicesWithPointIndices.ContainsKey(curveIndex))
            {
                int a = visibleCurvesIndicesWithPointIndices[curveIndex][0];
                visibleCurvesIndicesWithPointIndices[curveIndex][0] = visibleCurvesIndicesWithPointIndices[curveIndex][1];
                visibleCurvesIndicesWithPointIndices[curveIndex][1] = a;
            }
        }
        /// <summary>
        /// Returns a non-empty description when value satisfies the mode against the first element
        /// of leftLimit, with rightLimit as the upper bound for the range modes, and an empty
        /// string otherwise. Callers only test for emptiness. An empty leftLimit, or a mode with no
        /// case, always gives an empty string.
        /// </summary>
        private static string IsNumericValueMatch(double value, NumericCompareMode mode, List<double> leftLimit, double rightLimit, double tolerance)
        {
            string output = string.Empty;
            if (leftLimit.Any())
            {
                switch (mode)
                {
                    case NumericCompareMode.Equality:
                        {
                            if (Util.FEQ(value, leftLimit.First(), tolerance)) 
                                output = "X == " + leftLimit;
                            break;
                        }
                    case NumericCompareMode.LessStrictly:
                        {
                            if (Util.FLT(value, leftLimit.First(), tolerance)) 
                                output = "X < " + leftLimit;
                            break;
                        }
                    case NumericCompareMode.LessNotStrictly:
                        {
                            if (Util.FLE(value, leftLimit.First(), tolerance)) 
                                output = "X <= " + leftLimit;
                            break;
                        }
                    case NumericCompareMode.GreaterStrictly:
                        {
                            if (Util.FGT(value, leftLimit.First(), tolerance)) 
                                output = "X > " + leftLimit;
                            break;
                        }
                    case NumericCompareMode.GreaterNotStrictly:
                        {
                            if (Util.FGE(value, leftLimit.First(), tolerance)) 
                                output = "X >= " + leftLimit;
                            break;
                        }
                    case NumericCompareMode.InRangeBothStrictly:
                        {
                            if (Util.FGT(value, leftLimit.First(), tolerance) && Util.FLT(value, rightLimit, tolerance)) 
                                output = leftLimit + " < X < " + rightLimit;
                            break;
                        }
                    case NumericCompareMode.InRangeBothNotStrictly:
                        {
                            if (Util.FGE(value, leftLimit.First(), tolerance) && Util.FLE(value, rightLimit, tolerance)) 
                                output = leftLimit + " <= X <= " + rightLimit;
                            break;
                        }
                    case NumericCompareMode.InRangeLeftStrictlyRightNotStrictly:
                        {
                            if (Util.FGT(value, leftLimit.First(), tolerance) && Util.FLE(value, rightLimit, tolerance)) 
                                output = leftLimit + " < X <= " + rightLimit;
                            break;
                        }
                    case NumericCompareMode.InRangeLeftNotStrictlyRightStrictly:
                        {
                            if (Util.FGE(value, leftLimit.First(), tolerance) && Util.FLT(value, rightLimit, tolerance)) 
                                output = leftLimit + " <= X < " + rightLimit;
                            break;
                        }
                    // List mode compares value with every element within tolerance and keeps the
                    // quoted, comma-joined list only on a match. Example: value 3 with limits 1
                    // and 3 gives "1", "3" in quotes, and value 2 gives an empty string.
                    case NumericCompareMode.List:
                        {
                            bool isInList = false;
                            for(int i = 0; i < leftLimit.Count; i++)
                            {
                                double leftLimitElement = leftLimit[i];
                                output += string.Format("\"{0}\"", leftLimitElement);
                                if(i != leftLimit.Count - 1)
                                {
                                    output += ", ";
                                }
                                if(!isInList && Util.FEQ(value, leftLimitElement, tolerance))
                                {
                                    isInList = true;
                                }
                            }
                            if(!isInList)
                            {
                                output = string.Empty;
                            }
                            break;
                        }
                }
            }
            return output;
        }
        /// <summary>
        /// Compares only x and y, with the two-argument Util.FEQ, since no tolerance is passed.
        /// </summary>
        public static bool IsMbCartPointsEqual(MbCartPoint firstPoint, MbCartPoint secondPoint)
        {
            return Util.FEQ(firstPoint.x, secondPoint.x) && Util.FEQ(firstPoint.y, secondPoint.y) ? true : false;
        }
        /// <summary>
        /// Computes the signed distance along vect from the left item's bounding-cube corner to the
        /// right item's. Returns true when it is positive, false when negative, and null when it is
        /// near zero or cannot be computed. Both corners are min corners if any component of vect
        /// tests below zero, otherwise max corners. Example: vect (0, 0, -1) with min corners at z
        /// 10 and z 4, same x and y, gives the difference (0, 0, -6), cosB 1 and distance 6, so
        /// true.
        /// </summary>
        private static bool? IsLeftObjNearestThanRightObjByProjVect(ModelItem itemLeft, ModelItem itemRight, MbVector3D vect, double tolerance, out double distance)
        {
            bool? result = null;
            distance = 0.0;
            MbCube item1cube = null;
            MbCube item2cube = null;
            for (int i = 0; i < 2; i++)
            {
                bool isOne = (i == 0);
                ModelItem item = isOne ? itemLeft : itemRight;
                if (item.Solid != null)
                {
                    if (isOne)
                    {
                        item1cube = item.Solid.cube;
                    }
                    else
                    {
                        item2cube = item.Solid.cube;
                    }
                }
                else if (IsFlatGeometry(item))
                {
                    MbCube cube = new MbCube();
                    foreach (MbCurve3D curve in item.MbCurves3D)
                    {
                        MbCube curveCube = new MbCube();
                        curve.CalculateGabarit(curveCube);
                        if (curveCube != null)
                        {
                            cube.Union(cube, curveCube);
                        }
                    }
                    if (isOne)
                    {
                        item1cube = cube;
                    }
                    else
                    {
                        item2cube = cube;
                    }
                }
            }
            // An item with neither a solid nor curves has no cube, and the method then returns
            // null with distance 0.
            if (item1cube != null && item2cube != null)
            {
                MbCartPoint3D mblc3d1 = new MbCartPoint3D();
                MbCartPoint3D mblc3d2 = new MbCartPoint3D();
                if (Util.FLT(vect.x, 0.0, tolerance) || Util.FLT(vect.y, 0.0, tolerance) || Util.FLT(vect.z, 0.0, tolerance))
                {
                    mblc3d1.x = item1cube.xMin;
                    mblc3d1.y = item1cube.yMin;
                    mblc3d1.z = item1cube.zMin;

                    mblc3d2.x = item2cube.xMin;
                    mblc3d2.y = item2cube.yMin;
                    mblc3d2.z = item2cube.zMin;

                }
                else
                {
                    mblc3d1.x = item1cube.xMax;
                    mblc3d1.y = item1cube.yMax;
                    mblc3d1.z = item1cube.zMax;

                    mblc3d2.x = item2cube.xMax;
                    mblc3d2.y = item2cube.yMax;
                    mblc3d2.z = item2cube.zMax;
                }

                MbVector3D mbVectRes = new MbVector3D((mblc3d2.x - mblc3d1.x), (mblc3d2.y - mblc3d1.y), (mblc3d2.z - mblc3d1.z));

                double vectLength = vect.Length();
                double mbVectResLength = mbVectRes.Length();
                if (Util.FEQ(vectLength, 0.0, tolerance) || Util.FEQ(mbVectResLength, 0.0, tolerance))
                {
                    return result;
                }
                // distance is the corner difference projected onto vect: its length times cosB,
                // which is the dot product divided by vect's length.
                double cosB = (vect.x * mbVectRes.x + vect.y * mbVectRes.y + vect.z * mbVectRes.z) / (vectLength * mbVectResLength);
                distance = mbVectResLength * cosB;
                if (Util.FGT(distance, 0.0, tolerance))
                {
                    result = true;
                }
                else if (Util.FLT(distance, 0.0, tolerance))
                {
                    result = false;
                }
            }
            return result;
        }
        /// <summary>
        /// Decides whether two items are closer than minDistance and, if so, adds an entry with the
        /// measured distance under a lock on the check. It runs inside CheckMinDistance's parallel
        /// actions and always steps progress at the end. For two solids, the cube distance screens
        /// the pair first: the exact distance is computed only if the cubes intersect or their gap
        /// is below minDistance. All other pairs are always measured.
        /// </summary>
        public static void IsDistanceBetweenObjectsValidToMinDistance(ModelItem itemLeft, ModelItem itemRight, double minDistance, SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck check, double tolerance, CheckToolProgressReporter ctpr, Pelvira.Bim.McNetCallBack callback)
        {
            bool isDistanceCheck = false;
            if (itemLeft.Solid != null && itemLeft.Solid.cube != null && itemRight.Solid != null && itemRight.Solid.cube != null)
            {
                MbCube itemLeftSolidCube = itemLeft.Solid.cube;
                MbCube itemRightSolidCube = itemRight.Solid.cube;
                bool isIntersect;
                // The cube distance is only a screen; the reported value is always the exact
                // distance.
                double distanceBetweenItemCubes = GetDistanceBetweenItemCubes(itemLeftSolidCube, itemRightSolidCube, tolerance, out isIntersect);
                if (isIntersect)
                {
                    isDistanceCheck = true;
                }
                else if (Util.FLT(distanceBetweenItemCubes, minDistance, tolerance))
                {
                    isDistanceCheck = true;
                }
            }
            else
            {
                isDistanceCheck = true;
            }
            if (isDistanceCheck)
            {
                double distance = GetDistanceBetweenItems(itemLeft, itemRight, tolerance);
                // A pair qualifies when minDistance and the distance are both zero within
                // tolerance, which covers touching items for a zero limit, or when the distance is
                // non-negative and below minDistance. Example: with minDistance 50, a distance of
                // 30 qualifies and 60 does not.
                if ((Util.FEQ(minDistance, 0.0, tolerance) && Util.FEQ(distance, minDistance, tolerance))
                    || (Util.FGE(distance, 0.0, tolerance) && Util.FLT(distance, minDistance, tolerance)))
                {
                    // The constructor gets the text of minDistance, and Output is then set to the
                    // measured distance.
                    SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry jsReportCheckEntry = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(minDistance.ToString(), new List<string>() { itemLeft.ObjectId }, new List<string>() { itemRight.ObjectId });
                    jsReportCheckEntry.Output = distance.ToString();
                    lock (check)
                    {
                        check.Entries.Add(jsReportCheckEntry);
                    }
                }
            }
            if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
        }
        /// <summary>
        /// Counterpart of the min-distance test, used by CheckMaxDistance: pairs farther apart than
        /// maxDistance get an entry. For two solids, the exact distance is computed only if the
        /// cubes intersect or their gap already exceeds maxDistance. A non-intersecting pair with a
        /// smaller gap is passed over without measuring. All other pairs are always measured.
        /// </summary>
        public static void IsDistanceBetweenObjectsValidToMaxDistance(ModelItem itemLeft, ModelItem itemRight, double maxDistance, SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck check, double tolerance, CheckToolProgressReporter ctpr, Pelvira.Bim.McNetCallBack callback)
        {
            bool isDistanceCheck = false;
            if (itemLeft.Solid != null && itemLeft.Solid.cube != null && itemRight.Solid != null && itemRight.Solid.cube != null)
            {
                MbCube itemLeftSolidCube = itemLeft.Solid.cube;
                MbCube itemRightSolidCube = itemRight.Solid.cube;
                bool isIntersect;
                double distanceBetweenItemCubes = GetDistanceBetweenItemCubes(itemLeftSolidCube, itemRightSolidCube, tolerance, out isIntersect);
                if (isIntersect)
                {
                    isDistanceCheck = true;
                }
                else if (Util.FGT(distanceBetweenItemCubes, maxDistance,tolerance))
                {
                    isDistanceCheck = true;
                }
            }
            else
            {
                isDistanceCheck = true;
            }
            if (isDistanceCheck)
            {
                double distance = GetDistanceBetweenItems(itemLeft, itemRight, tolerance);
                // Only pairs whose distance is non-negative and greater than maxDistance are
                // reported.
                if (Util.FGE(distance, 0.0, tolerance) && Util.FGT(distance, maxDistance,tolerance))
                {
                    SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry jsReportCheckEntry = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(maxDistance.ToString(), new List<string>() { itemLeft.ObjectId }, new List<string>() { itemRight.ObjectId });
                    jsReportCheckEntry.Output = distance.ToString();
                    lock (check)
                    {
                        check.Entries.Add(jsReportCheckEntry);
                    }
                }
            }
            if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
        }
        /// <summary>
        /// Treats the point as on the segment when its distances to the two ends add up to the
        /// segment length, within tolerance. Example: for (0, 0, 0) to (10, 0, 0), the point (4, 0,
        /// 0) gives 4 + 6 = 10 and passes, while (4, 3, 0) gives 5 + 6.71 = 11.71 and fails.
        /// </summary>
        public static bool IsPointOnLine(double pointX, double pointY, double pointZ, double lineStartX, double lineStartY, double lineStartZ, double lineEndX, double lineEndY, double lineEndZ, double tolerance)
        {
            double lineLength = Math.Sqrt(Math.Pow(lineEndX - lineStartX, 2) + Math.Pow(lineEndY - lineStartY, 2) + Math.Pow(lineEndZ - lineStartZ, 2));
            double d1 = Math.Sqrt(Math.Pow(pointX - lineStartX, 2) + Math.Pow(pointY - lineStartY, 2) + Math.Pow(pointZ - lineStartZ, 2));
            double d2 = Math.Sqrt(Math.Pow(lineEndX - pointX, 2) + Math.Pow(lineEndY - pointY, 2) + Math.Pow(lineEndZ - pointZ, 2));
            double d1d2 = d1 + d2;

            // When tolerance has a fractional part, both lengths are first rounded to as many
            // decimals as tolerance shows with a dot separator: 0.01 gives two. A tolerance whose
            // text has no dot, such as 1E-05 for 0.00001, skips the rounding.
            if (tolerance - (int)(tolerance) > 0)
            {
                string decimalSeparator = @".";
                System.Globalization.NumberFormatInfo nfi = new System.Globalization.NumberFormatInfo();
                nfi.NumberDecimalSeparator = decimalSeparator;
                string strTolerance = tolerance.ToString(nfi);
                string[] strToleranceArr = strTolerance.Split(decimalSeparator[0]);
                if (strToleranceArr.Length == 2)
                {
                    int decimalCount = strToleranceArr[1].Length;
                    lineLength = Math.Round(lineLength, decimalCount);
                    d1d2 = Math.Round(d1d2, decimalCount);
                }
            }

            return Util.FEQ(lineLength, d1d2, tolerance);
        }
        /// <summary>
        /// True for any item with at least one curve, even one that also has a solid; callers test
        /// Solid first where that matters.
        /// </summary>
        public static bool IsFlatGeometry(ModelItem modelItem)
        {
            return modelItem != null && modelItem.MbCurves3D != null && modelItem.MbCurves3D.Any();
        }
        /// <summary>
        /// Exactly one curve, the case that GetOrigin turns into a single origin point.
        /// </summary>
        public static bool IsFlatGeometryPrimitive(ModelItem modelItem)
        {
            return modelItem != null && modelItem.MbCurves3D != null && modelItem.MbCurves3D.Count == 1;
        }
        /// <summary>
        /// Returns the smallest distance between two items, or NaN when either is null or no branch
        /// fits. Two solids use their shells' distance data, two curve sets use every curve pair,
        /// and a solid with a curve set uses every face surface against every curve. The running
        /// minimum starts at NaN, takes the first value, and then takes any value that Util.FLT
        /// reports as smaller.
        /// </summary>
        public static double GetDistanceBetweenItems(ModelItem modelItemLeft, ModelItem modelItemRight, double tolerance)
        {
            double distance = double.NaN;

            if(modelItemLeft != null && modelItemRight != null)
            {
                if (modelItemLeft.Solid != null && modelItemLeft.Solid.shell != null && modelItemRight.Solid != null && modelItemRight.Solid.shell != null)
                {
                    MbFaceShell shellLeft = modelItemLeft.Solid.shell;
                    MbFaceShell shellRight = modelItemRight.Solid.shell;
                    List<MbShellsDistanceData> shellDatas = new List<MbShellsDistanceData>();
                    // A false return leaves the distance NaN.
                    if (shellLeft.DistanceToShell(shellRight, 0.0, false, 0.0, shellDatas))
                    {
                        for (int i = 0; i < shellDatas.Count; i++)
                        {
                            // Each distance-data record gives a minimum, and the smallest of them
                            // is kept.
                            double distancePrev = shellDatas[i].GetMinDistanse();
                            if (distance.Equals(double.NaN) || Util.FLT(distancePrev, distance, tolerance))
                            {
                                distance = distancePrev;
                            }
                        }
                    }
                }
                else if (IsFlatGeometry(modelItemLeft) && IsFlatGeometry(modelItemRight))
                {
                    foreach (MbCurve3D curveLeft in modelItemLeft.MbCurves3D)
                    {
                        foreach (MbCurve3D curveRight in modelItemRight.MbCurves3D)
                        {
                            double param = double.NaN;
                            double param2 = double.NaN;
                            // Every left curve is measured against every right curve.
                            double distancePrev = curveLeft.DistanceToCurve(curveRight, ref param, ref param2);
                            if (distance.Equals(double.NaN) || Util.FLT(distancePrev, distance, tolerance))
                            {
                                distance = distancePrev;
                            }
                        }
                    }
                }
                else if ((modelItemLeft.Solid != null && modelItemLeft.Solid.shell != null || modelItemRight.Solid != null && modelItemRight.Solid.shell != null) && (IsFlatGeometry(modelItemLeft)
                        || IsFlatGeometry(modelItemRight)))
                {
                    // The shell comes from the left item when it has a solid, and the curves come
                    // from the left item when it has curves; otherwise each comes from the right
                    // item.
                    MbFaceShell shell = modelItemLeft.Solid != null ? modelItemLeft.Solid.shell : modelItemRight.Solid.shell;
                    ModelItem flatGeometryItem = IsFlatGeometry(modelItemLeft) ? modelItemLeft : modelItemRight;
                    for (SizeT n = 0; n < shell.facesCount; n++)
                    {
                        MbSurface surface = shell.GetSurface(n);
                        if (surface != null)
                        {
                            foreach (MbCurve3D curve in flatGeometryItem.MbCurves3D)
                            {
                                double surfaceU = double.NaN;
                                double surfaceV = double.NaN;
                                double curveT = double.NaN;
                                double distancePrev = surface.DistanceToCurve(curve, ref surfaceU, ref surfaceV, ref curveT);
                                if (distance.Equals(double.NaN) || Util.FLT(distancePrev, distance, tolerance))
                                {
                                    distance = distancePrev;
                                }
                            }
                        }
                    }
                }
            }
          
            return distance;
        }
        /// <summary>
        /// Returns 0 with isIntersect true when the cubes intersect. Otherwise it measures every
        /// vertex of each cube to the other cube and keeps the smallest value, with 0 also serving
        /// as the not-yet-set marker. Example: unit cubes spanning x 0 to 1 and x 3 to 4, with the
        /// same y and z, give 2.
        /// </summary>
        public static double GetDistanceBetweenItemCubes(MbCube cubeLeft, MbCube cubeRight, double tolerance, out bool isIntersect)
        {
            double distance = 0;

            isIntersect = cubeLeft.Intersect(cubeRight);
            if(!isIntersect)
            {
                for (int k = 0; k < 2; k++)
                {
                    MbCube cube1 = (k == 0) ? cubeLeft : cubeRight;
                    MbCube cube2 = (k == 0) ? cubeRight : cubeLeft;
                    for (int vertexIndex = 0; vertexIndex < cube2.verticesCount; vertexIndex++)
                    {
                        MbCartPoint3D cubeOnePoint = new MbCartPoint3D();
                        cube2.GetVertex(vertexIndex, cubeOnePoint);
                        double distanceOldVer = cube1.DistanceToPoint(cubeOnePoint);
                        if (Util.FEQ(distanceOldVer, 0.0, tolerance))
                        {
                            distance = distanceOldVer;
                        }
                        else if (Util.FEQ(distance, 0.0, tolerance) || Util.FLT(distanceOldVer, distance, tolerance))
                        {
                            distance = distanceOldVer;
                        }
                    }
                }
            }
            
            return distance;
        }
        /// <summary>
        /// Returns the part after the first dot, or null when there is no dot or the name has at
        /// most one character. Example: "A.B.C" gives "B.C".
        /// </summary>
        private static string GetAttributeNameNoCat(string attributeName)
        {
            string attributeNameNoCat = null;
            if(attributeName.Length > 1)
            {
                int indexOfDot = attributeName.IndexOf('.');
                if (indexOfDot > -1)
                {
                    attributeNameNoCat = attributeName.Substring(indexOfDot + 1);
                }
            }
            return attributeNameNoCat;
        }
        /// <summary>
        /// Finds a reference point for an item. With an IfcItem it uses the placement origin.
        /// Otherwise it uses the solid cube's centre, or, for a single curve, the curve's first
        /// point if it is a line segment and its centre if not. It returns null when none applies.
        /// An item with an IfcItem but no Placement gets null without trying the solid.
        /// </summary>
        private static MbCartPoint3D GetOrigin(ModelItem modelItem)
        {
            MbCartPoint3D origin = new MbCartPoint3D();
            bool originIsFind = false;
            if (modelItem.IfcItem != null)
            {
                if (modelItem.IfcItem.Placement != null)
                {
                    Point3d tmpOrigin = modelItem.IfcItem.Placement.Origin;
                    origin = new MbCartPoint3D(tmpOrigin.X, tmpOrigin.Y, tmpOrigin.Z);
                    originIsFind = true;
                }
            }
            else if (modelItem.Solid != null && modelItem.Solid.cube != null && modelItem.Solid.cube.Center != null)
            {
                origin = modelItem.Solid.cube.Center;
                originIsFind = true;
            }
            else if (IsFlatGeometryPrimitive(modelItem))
            {
                MbCurve3D curve = modelItem.MbCurves3D.First();
                if (curve is MbLineSegment3D)
                {
                    origin = ((MbLineSegment3D)curve).point1;
                    originIsFind = true;
                }
                else
                {
                    // GetCentre writes the centre into the freshly constructed point.
                    curve.GetCentre(origin);
                    originIsFind = true;
                }
            }
            if (!originIsFind)
            {
                return null;
            }
            return origin;
        }
        /// <summary>
        /// Gives an item's center line as two points, from the supplied map when its ObjectId is a
        /// key and otherwise from its solid cube. For the cube, the axis is the placement's AxisX,
        /// or (1, 0, 0) without a full placement, and the origin is the placement origin or the
        /// cube centre. Each cube vertex is projected onto the axis. Example: cube 0..4 by 0..2 by
        /// 0..2, centre origin and x axis give (0, 1, 1) to (4, 1, 1). Returns false, with fresh
        /// points, when neither source works.
        /// </summary>
        private static bool GetCenterLinePoints(ModelItem modelItem, Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>> otherObjectsCenterLinesPoints, out MbCartPoint3D pointStart, out MbCartPoint3D pointEnd)
        {
            bool isFindCenterLine = false;
            pointStart = new MbCartPoint3D();
            pointEnd = new MbCartPoint3D();
            if (modelItem != null)
            {
                if (otherObjectsCenterLinesPoints.ContainsKey(modelItem.ObjectId))
                {
                    pointStart = otherObjectsCenterLinesPoints[modelItem.ObjectId].Item1;
                    pointEnd = otherObjectsCenterLinesPoints[modelItem.ObjectId].Item2;
                    isFindCenterLine = true;
                }
                else if (modelItem.Solid != null && modelItem.Solid.cube != null)
                {
                    bool isIfcAxisPlacement = (modelItem.IfcItem != null
                        && modelItem.IfcItem.Placement != null
                        && modelItem.IfcItem.Placement.Origin != null
                        && modelItem.IfcItem.Placement.AxisX != null);

                    MbCartPoint3D origin = null;
                    if (isIfcAxisPlacement)
                    {
                        Point3d ifcOrigin = modelItem.IfcItem.Placement.Origin;
                        origin = new MbCartPoint3D(ifcOrigin.X, ifcOrigin.Y, ifcOrigin.Z);
                    }
                    else if (modelItem.Solid.cube.Center != null)
                    {
                        origin = modelItem.Solid.cube.Center;
                    }
                    if (origin != null)
                    {
                        Vector3d ifcOX = new Vector3d(1, 0, 0);
                        if (isIfcAxisPlacement)
                        {
                            ifcOX = modelItem.IfcItem.Placement.AxisX;
                        }
                        MbCube cube = modelItem.Solid.cube;
                        // отталкиваемся от смещения вершин куба
                        double t1 = double.NaN;
                        double t2 = double.NaN;
                        List<double> distances = new List<double>();
                        for (int vertexIndex = 0; vertexIndex < cube.verticesCount; vertexIndex++)
                        {
                            MbCartPoint3D pointResult = new MbCartPoint3D();
                            cube.GetVertex(vertexIndex, pointResult);
                            Vector3d ver = new Vector3d(pointResult.x - origin.x, pointResult.y - origin.y, pointResult.z - origin.z);
                            // The dot product divided by the axis length is the vertex's signed
                            // distance along the axis.
                            double distToVertex = (ver.DotProduct(ifcOX) / ifcOX.Length);
                            distances.Add(distToVertex);
                        }
                        // The most negative distance becomes t1, the start, and the largest
                        // non-negative one becomes t2, the end.
                        foreach (double dist in distances)
                        {
                            if (dist < 0.0)
                            {
                                if (t1.Equals(double.NaN) || Util.FLT(dist, t1))
                                {
                                    t1 = dist;
                                }
                            }
                            else if (t2.Equals(double.NaN) || Util.FGT(dist, t2))
                            {
                                t2 = dist;
                            }
                        }
                        // крайние случаи
                        if (t1.Equals(double.NaN))
                        {
                            t1 = 0;
                        }
                        if (t2.Equals(double.NaN))
                        {
                            t2 = 1;
                        }
                        // With no vertex on the negative side the start stays at the origin (t1 =
                        // 0), and with none on the other side the end lies one axis length away
                        // (t2 = 1). The end points scale AxisX itself, so they sit at the
                        // projected distances when AxisX has unit length.
                        pointStart = new MbCartPoint3D(origin + new MbVector3D(ifcOX.X * t1, ifcOX.Y * t1, ifcOX.Z * t1));
                        pointEnd = new MbCartPoint3D(origin + new MbVector3D(ifcOX.X * t2, ifcOX.Y * t2, ifcOX.Z * t2));
                        isFindCenterLine = true;
                    }
                }
            }
            return isFindCenterLine;
        }
        /// <summary>
        /// Collects the text between each pair of double quotes into a set. Text outside quotes is
        /// dropped, an unclosed last quote discards what follows it, repeated values appear once,
        /// and two adjacent quotes add an empty string. There is no escaping: every quote opens or
        /// closes. Example: ^A in quotes, then or, then B$ in quotes gives ^A and B$.
        /// </summary>
        private static HashSet<string> GetQuotedValuesFromString(string str)
        {
            HashSet<string> substrings = new HashSet<string>();

            bool isReading = false;
            string substring = string.Empty;
            foreach (char c in str)
            {
                if(c == '\"')
                {
                    if (!isReading)
                    {
                        isReading = true;
                    }
                    else
                    {
                        substrings.Add(substring);
                        substring = string.Empty;
                        isReading = false;
                    }
                }
                else if (isReading)
                {
                    substring += c.ToString();
                }
            }


            return substrings;
        }
        /// <summary>
        /// Counts the items and, if the count meets the comparison with zero tolerance, adds one
        /// entry with the count and every item's id. A null list returns 0 without adding a check.
        /// </summary>
        public static int ObjectsCountInGroup(SeldaRia.C3DNetWrapper.CheckReport.JsReport report, string sysName, string name, string type, List<ModelItem> items, int compareMode, double leftLimit, double rightLimit)
        {
            int countInList = 0;
            if (items != null)
            {
                SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck check = new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheck(sysName, name, type);
                // The check is added before the comparison, so a failed comparison leaves it
                // empty.
                report.Checks.Add(check);
                countInList = items.Count;
                double output = countInList;
                if (!string.IsNullOrEmpty(IsNumericValueMatch(output, (NumericCompareMode)compareMode, new List<double>() { leftLimit }, rightLimit, 0.0)))
                {
                    List<string> ids = new List<string>();
                    foreach (ModelItem item in items)
                    {
                        ids.Add(item.ObjectId);
                    }
                    check.Entries.Add(new SeldaRia.C3DNetWrapper.CheckReport.JsReportCheckEntry(countInList.ToString(), ids, null));
                }

            }

            return countInList;
        }
        /// <summary>
        /// Builds one mesh from a list of IfcMesh objects. Each becomes its own mesh with a single
        /// grid, which is then added to the merged mesh.
        /// </summary>
        public static MbMesh CreateMergedMbMeshByIfcMeshes(List<IfcMesh> ifcMeshes)
        {
            MbMesh mergedMbMeshes = new MbMesh(null);
            foreach (IfcMesh ifcMesh in ifcMeshes)
            {
                MbMesh mbMesh1 = new MbMesh(null);
                CreateMbGridInMbMeshByIfcMesh(mbMesh1, ifcMesh);
                mergedMbMeshes.AddMesh(mbMesh1, true);
            }
            return mergedMbMeshes;
        }
        /// <summary>
        /// Fills a new grid in mbMesh from flat arrays read in groups of three: positions become
        /// points, normals become float normals and indices become triangles. A trailing group of
        /// fewer than three values is ignored. Example: seven position values give two points.
        /// </summary>
        private static MbGrid CreateMbGridInMbMeshByIfcMesh(MbMesh mbMesh, IfcMesh ifcMesh)
        {
            //добавление грани-сетки
            MbGrid mbGrid = mbMesh.AddGrid();

            double[] positionCoordinates = ifcMesh.PositionCoordinates;

            for (int i = 0; i <= positionCoordinates.Count() - 3; i += 3)
            {
                MbFloatPoint3D mbPoint = new MbFloatPoint3D(positionCoordinates[i], positionCoordinates[i + 1], positionCoordinates[i + 2]);
                mbGrid.AddPoint(mbPoint);
            }

            double[] normalCoordinates = ifcMesh.NormalCoordinates;

            for (int i = 0; i <= normalCoordinates.Count() - 3; i += 3)
            {
                // Normals are narrowed to float, while positions are passed as they come.
                MbFloatVector3D mbNormal = new MbFloatVector3D((float)normalCoordinates[i], (float)normalCoordinates[i + 1], (float)normalCoordinates[i + 2]);
                mbGrid.AddNormal(mbNormal);
            }

            int[] indices = ifcMesh.TriangleIndices;

            for (int i = 0; i <= indices.Count() - 3; i += 3)
            {
                // Indices are cast to uint and refer to the points added above, in the order they
                // were added.
                MbTriangle mbTriangle = new MbTriangle((uint)indices[i], (uint)indices[i + 1], (uint)indices[i + 2], true);
                mbGrid.AddTriangle(mbTriangle);
            }
            return mbGrid;
        }
        /// <summary>
        /// Builds a ModelItem for each IfcItem whose merged meshes can be turned into a solid; the
        /// others are skipped. Every face pointer of a built item is mapped to it, and the item is
        /// indexed by IfcId and by lower-cased IfcType, then IfcId. In all three maps the first
        /// item for a key wins. CheckIntersections and CheckTouches use the face map to find items
        /// from colliding faces. The caller sets ctpr's range, and this method only steps it.
        /// </summary>
        public static void CreateModelItems(List<IfcItem> ifcItems, out Dictionary<int, ModelItem> modelItemsByIfcId, out Dictionary<string, Dictionary<int, ModelItem>> modelItemsByType, out Dictionary<MbRefItemPtr, ModelItem> faceMPtrsWithModelItems, CheckToolProgressReporter ctpr, Pelvira.Bim.McNetCallBack callback)
        {
            modelItemsByIfcId = new Dictionary<int, ModelItem>();
            modelItemsByType = new Dictionary<string, Dictionary<int, ModelItem>>();
            faceMPtrsWithModelItems = new Dictionary<MbRefItemPtr, ModelItem>();
            foreach (IfcItem ifcItem in ifcItems)
            {
                MbSolid mbSolid = null;
                ActionSolid.MeshSolid(CreateMergedMbMeshByIfcMeshes(ifcItem.Meshes), new MbGridShellParams(new MbSNameMaker()), ref mbSolid);
                // When MeshSolid yields no solid, the item is skipped entirely and gets no
                // progress step.
                if (mbSolid != null)
                {
                    ModelItem modelItem = new ModelItem(ifcItem, mbSolid);
                    List<MbFace> faceCollection = new List<MbFace>();
                    mbSolid.GetFaces(faceCollection);
                    foreach (MbFace face in faceCollection)
                    {
                        // A face that is already mapped keeps its first item.
                        if (!faceMPtrsWithModelItems.ContainsKey(face.MPtr))
                        {
                            faceMPtrsWithModelItems.Add(face.MPtr, modelItem);
                        }
                    }

                    if (!modelItemsByIfcId.ContainsKey(modelItem.IfcId))
                    {
                        modelItemsByIfcId.Add(modelItem.IfcId, modelItem);
                    }
                    if (modelItem.IfcType != null)
                    {
                        // Type keys are lower-cased, so types that differ only in case share one
                        // group.
                        string modelItemType = modelItem.IfcType.ToLower();
                        if (modelItemsByType.ContainsKey(modelItemType))
                        {
                            if (!modelItemsByType[modelItemType].ContainsKey(modelItem.IfcId))
                            {
                                modelItemsByType[modelItemType].Add(modelItem.IfcId, modelItem);
                            }
                        }
                        else
                        {
                            modelItemsByType.Add(modelItemType, new Dictionary<int, ModelItem>() { { modelItem.IfcId, modelItem } });
                        }
                    }
                    if (ctpr.DoStep()) callback.OnCallback("[progress]" + ctpr.GetPercent());
                }
            }
        }
    }
}
