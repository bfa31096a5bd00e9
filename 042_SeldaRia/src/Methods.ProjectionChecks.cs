/*
 * Three projection checks for pairs of model items. Each takes a left list, a right list, a set of
 * allowed pair keys (left ObjectId followed by right ObjectId), a projection direction vPr and a
 * tolerance, and builds one JsReportCheck for report. Each check projects geometry along vPr onto
 * a plane whose normal is -vPr, using CreateLocationLoops, and then compares left and right items
 * in that plane. The comparisons are: a left item's origin point against right loops, crossings of
 * loops and polylines for collision, and whether right closed outlines contain every left outline.
 * outputResult filters which outcomes become entries (null keeps both), and isInvert flips
 * IsOutputPositive on each entry. The first two checks report progress through callback over a
 * range of 5 to 100.
 */
using Pelvira.Geometry;
using Pelvira.Bim;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira.Cutter;
using static Pelvira.Bim.Util;
using SeldaRia.ReportClasses;

namespace SeldaRia
{
    using BelneNor;
    using Pelvira.Symbols;
    public static partial class Methods
    {
        /// <summary>
        /// Проверка попадания проекции точки объекта в проекцию другого объекта.
        /// </summary>
        /// <param name="callback">Прогрессбар</param>
        public static void CheckObjectPointProjectionInObjectProjection(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> itemsLeft,
            List<ModelItem> itemsRight,
            HashSet<string> validPairIds,
            MbVector3D vPr,
            double tolerance,
            bool isInvert,
            bool? outputResult,
            McNetCallBack callback)
        {
            // report1 is added to report only at the very end, so each early return below leaves
            // no check in report for this call.
            var report1 = new JsReportCheck(sysName, name, type);
            CheckToolProgressReporter progressReporter = new CheckToolProgressReporter();
            // The step total covers the loops below: one step per input item while building the
            // box, one per kept item while building origins and loops, and one per left-origin and
            // right-item pair. Example: 3 left and 4 right items give 2*(3+4)+3*4 = 26 steps.
            progressReporter.SetRange(5, 100, 2 * (itemsLeft.Count + itemsRight.Count) + itemsLeft.Count * itemsRight.Count);

            // A projection direction whose three components all equal zero within tolerance
            // defines no plane, so the check ends with no entries.
            if (FEQ(vPr.x, 0, tolerance) && FEQ(vPr.y, 0, tolerance) && FEQ(vPr.z, 0, tolerance))
            {
                return;
            }
            // cube accumulates one bounding box over both lists, and that box fixes where the
            // projection plane sits.
            var cube = new MbCube();
            var allItemsWithSolidsLeft = new List<ModelItem>();
            var allItemsWithSolidsRight = new List<ModelItem>();
            for (int j = 0; j < 2; j++)
            {
                var isLeft = j == 0;
                var items = isLeft ? itemsLeft : itemsRight;
                var allItemsWithSolids = isLeft ? allItemsWithSolidsLeft : allItemsWithSolidsRight;
                foreach (var modelItem in items)
                {
                    var isModelItemAdded = false;
                    // Items with a solid contribute the solid's box. Items without a solid count
                    // only if IsFlatGeometry accepts them and at least one of their curves yields
                    // a box. Other items take no part in any later step.
                    if (modelItem.Solid != null)
                    {
                        cube.Union(cube, modelItem.Solid.cube);
                        isModelItemAdded = true;
                    }
                    else if (IsFlatGeometry(modelItem))
                    {
                        foreach (var primitive in modelItem.MbCurves3D)
                        {
                            var primitiveCube = GetMbCurve3DCube(primitive);
                            if (primitiveCube != null)
                            {
                                cube.Union(cube, primitiveCube);
                                isModelItemAdded = true;
                            }
                        }
                    }
                    if (isModelItemAdded)
                    {
                        allItemsWithSolids.Add(modelItem);
                    }

                    ProgressBarDoStep(progressReporter, callback);
                }
                // If either side has no item with geometry, no pair can be formed and the method
                // returns.
                if (!allItemsWithSolids.Any())
                {
                    return;
                }
            }
            // The plane normal is -vPr, and a corner of the combined box is the plane point: the
            // max corner if any component of -vPr is below zero, otherwise the min corner.
            // Example: vPr = (0,0,-1) gives -vPr = (0,0,1), which has no negative component, so
            // the plane passes through (xMin,yMin,zMin) at the bottom of the box with normal +Z.
            // vPr = (0,0,1) puts the plane through the top corner instead.
            var opPrOpposite = -vPr;
            var pointOpPr = new MbCartPoint3D();
            if (FLT(opPrOpposite.x, 0, tolerance) || FLT(opPrOpposite.y, 0, tolerance) || FLT(opPrOpposite.z, 0, tolerance))
            {
                pointOpPr.x = cube.xMax;
                pointOpPr.y = cube.yMax;
                pointOpPr.z = cube.zMax;
            }
            else
            {
                pointOpPr.x = cube.xMin;
                pointOpPr.y = cube.yMin;
                pointOpPr.z = cube.zMin;
            }

            var opPrPlaneBM = new Plane3d(new Point3d(
                pointOpPr.x,
                pointOpPr.y,
                pointOpPr.z),
                new Vector3d(
                    opPrOpposite.x,
                    opPrOpposite.y,
                    opPrOpposite.z));
            // The plane's coordinate system is read from PlaneToWorld and rebuilt as an
            // MbPlacement3D with the same origin, Z axis and X axis. The x and y from
            // DirectPointProjection are therefore coordinates in that plane's frame, and they are
            // tested below as Point3d(x, y, 0) against the right loops.
            var matrix3d = Matrix3d.PlaneToWorld(opPrPlaneBM);
            Point3d origin = default;
            Vector3d axisX = default;
            Vector3d axisY = default;
            Vector3d axisZ = default;
            matrix3d.GetCoordinateSystem(ref origin, ref axisX, ref axisY, ref axisZ);
            var origMb = new MbCartPoint3D(origin.X, origin.Y, origin.Z);
            var axisZMb = new MbVector3D(axisZ.X, axisZ.Y, axisZ.Z);
            var axisXMb = new MbVector3D(axisX.X, axisX.Y, axisX.Z);
            var opPrPlacement = new MbPlacement3D(origMb, axisZMb, axisXMb);
            
            // Each left item is reduced to one point from GetOrigin. Items for which GetOrigin
            // returns null are not checked and get no entry.
            var itemsLeftOrigins = new List<KeyValuePair<ModelItem, MbCartPoint3D>>();
            foreach (var modelItem in allItemsWithSolidsLeft)
            {
                ProgressBarDoStep(progressReporter, callback);
                var origin1 = GetOrigin(modelItem);
                if (origin1 != null)
                { 
                    itemsLeftOrigins.Add(new KeyValuePair<ModelItem, MbCartPoint3D>(modelItem,origin1));
                }
            }
            // Each right item is projected alone onto the plane, so its loops stay keyed to that
            // item. The second output of CreateLocationLoops is discarded here.
            var itemsRightLoopsAndContours = new List<KeyValuePair<ModelItem, List<LocationLoops>>>();
            foreach (var modelItem in allItemsWithSolidsRight)
            {
                ProgressBarDoStep(progressReporter, callback);
                var itms = new List<ModelItem>();
                itms.Add(modelItem);
                CreateLocationLoops(itms, opPrPlaneBM, tolerance, out var loops, out var _);
                itemsRightLoopsAndContours.Add(new KeyValuePair<ModelItem, List<LocationLoops>>(modelItem, loops));
            }
            foreach (var (modelItem, itemOrigin) in itemsLeftOrigins)
            {
                double x = double.NaN;
                double y = double.NaN;
                // The left origin is projected along vPr into the plane. If the projection fails
                // or yields NaN for any origin, the whole method returns at once: later origins
                // are not checked and report1 is not added to report.
                if (!opPrPlacement.DirectPointProjection(itemOrigin, vPr, ref x, ref y)
                    || double.IsNaN(x) || double.IsNaN(y))
                {
                    return;
                }
                // inDiap becomes true if the point lies in any loop of any allowed right item.
                // projInheritableItems collects every allowed right item id, whether or not that
                // item contains the point.
                var inDiap = false;
                var projInheritableItems = new List<string>();
                foreach (var (modelItemLoop, loops) in itemsRightLoopsAndContours)
                {
                    ProgressBarDoStep(progressReporter, callback);
                    // A pair is skipped when both sides are the same object or when the key left
                    // ObjectId + right ObjectId is absent from validPairIds. The key is ordered,
                    // so "AB" allows A on the left with B on the right but not the reverse.
                    if (modelItem.ObjectId == modelItemLoop.ObjectId
                        || !validPairIds.Contains(modelItem.ObjectId + modelItemLoop.ObjectId))
                    {
                        continue;
                    }
                    projInheritableItems.Add(modelItemLoop.ObjectId);
                    foreach (var loop in loops)
                    {
                        // The break leaves only this item's loops. The outer loop goes on, so the
                        // remaining allowed right ids still reach projInheritableItems and still
                        // count progress steps.
                        if (loop.IsPointIn(new Point3d(x, y, 0), new Tolerance(tolerance)))
                        {
                            inDiap = true;
                            break;
                        }
                    }
                }
                // With outputResult set, only origins whose result equals it are reported: true
                // keeps points inside some right loop, and false keeps points outside all of them.
                // null keeps both.
                if (outputResult != null && outputResult != inDiap)
                {
                    continue;
                }
                // A left item with no allowed right partner gets no entry. The entry value is
                // "True" or "False" from bool.ToString, and the placement coordinates come from
                // the left item's own origin and axes.
                if (projInheritableItems.Any())
                {
                    var passport = new PlacementVisualizationHelper();
                    passport.SetOrigAxisXAxisZ(modelItem, true);
                    report1.Entries.Add(
                    new JsReportCheckEntry(
                    inDiap.ToString(),
                    new List<string>() { modelItem.ObjectId },
                    projInheritableItems)
                    {
                        IsOutputPositive = isInvert ? !inDiap : inDiap,
                        PlacementVisualization = passport.GetCoordList(),
                    });
                }
            }
            report.Checks.Add(report1);
        }
        /// <summary>
        /// Проверка на пересечение проекций полигонов в виде контуров и внешних линий решеток.
        /// </summary>
        /// <param name="callback">Прогрессбар</param>
        public static void CheckCollisionForItemProjections(
            //проверяет пары модел айтемов по очереди
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> itemsLeft,
            List<ModelItem> itemsRight,
            HashSet<string> validPairIds,
            MbVector3D vPr,
            double tolerance,
            bool isInvert,
            bool? outputResult,
            McNetCallBack callback)
        {
            // Unlike the point check, this check adds report1 to report before any early return,
            // so an empty check still appears when vPr is zero or one side has no geometry.
            var report1 = new JsReportCheck(sysName, name, type);
            report.Checks.Add(report1);
            var progressReporter = new CheckToolProgressReporter();
            // One step per input item while building the box, one per kept item while building
            // loops, and one per left-right pair visited.
            progressReporter.SetRange(5, 100, itemsLeft.Count * 2 + itemsRight.Count * 2 + itemsLeft.Count * itemsRight.Count);

            if (FEQ(vPr.x, 0, tolerance) && FEQ(vPr.y, 0, tolerance) && FEQ(vPr.z, 0, tolerance))
            {
                return;
            }
            var cube = new MbCube();
            List<ModelItem> allItemsWithSolids = null;
            var allItemsWithSolidsLeft = new List<ModelItem>();
            var allItemsWithSolidsRight = new List<ModelItem>();
            int i;
            for (i = 0; i < 2; i++)
            {
                var isLeft = i == 0;
                var items = isLeft ? itemsLeft : itemsRight;
                allItemsWithSolids = isLeft ? allItemsWithSolidsLeft : allItemsWithSolidsRight;

                foreach (var modelItem in items)
                {
                    var isModelItemAdded = false;
                    // The kept-item rule and the shared box are the same as in the point check: a
                    // solid's box, or the boxes of a flat item's curves.
                    if (modelItem.Solid != null)
                    {
                        cube.Union(cube, modelItem.Solid.cube);
                        isModelItemAdded = true;
                    }
                    else if (IsFlatGeometry(modelItem))
                    {
                        foreach (var primitive in modelItem.MbCurves3D)
                        {
                            var primitiveCube = GetMbCurve3DCube(primitive);
                            if (primitiveCube != null)
                            {
                                cube.Union(cube, primitiveCube);
                                isModelItemAdded = true;
                            }
                        }
                    }
                    if (isModelItemAdded)
                    {
                        allItemsWithSolids.Add(modelItem);
                    }

                    ProgressBarDoStep(progressReporter, callback);
                }
                // If either side has no item with geometry, the check ends with report1 already in
                // report but with no entries.
                if (!allItemsWithSolids.Any())
                {
                    return;
                }
            }
            var opPrOpposite = -vPr;
            var pointOpPr = new MbCartPoint3D();
            // The plane corner rule is the same as in the point check: the max corner of the
            // combined box when any component of -vPr is below zero, otherwise the min corner.
            if (FLT(opPrOpposite.x, 0, tolerance) || FLT(opPrOpposite.y, 0, tolerance) || FLT(opPrOpposite.z, 0, tolerance))
            {
                pointOpPr.x = cube.xMax;
                pointOpPr.y = cube.yMax;
                pointOpPr.z = cube.zMax;
            }
            else
            {
                pointOpPr.x = cube.xMin;
                pointOpPr.y = cube.yMin;
                pointOpPr.z = cube.zMin;
            }
            var opPrPlaneBM = new Plane3d(new Point3d(
                pointOpPr.x,
                pointOpPr.y,
                pointOpPr.z),
                new Vector3d(
                    opPrOpposite.x,
                    opPrOpposite.y,
                    opPrOpposite.z));
            var itemsLeftLoopsAndContoursAndExternals =
                new List<KeyValuePair<ModelItem, Tuple<List<LocationLoops>, List<Polyline3d>>>>();
            var itemsRightLoopsAndContoursAndExternals =
                new List<KeyValuePair<ModelItem, Tuple<List<LocationLoops>, List<Polyline3d>>>>();
            for (i = 0; i < 2; i++)
            {
                var isLeft = i == 0;
                allItemsWithSolids = isLeft ? allItemsWithSolidsLeft : allItemsWithSolidsRight;
                var itemsLoops = isLeft ? itemsLeftLoopsAndContoursAndExternals : itemsRightLoopsAndContoursAndExternals;
                foreach (var modelItem in allItemsWithSolids)
                {
                    ProgressBarDoStep(progressReporter, callback);
                    var itms = new List<ModelItem>();
                    itms.Add(modelItem);
                    // Each item is projected alone. Its loops and its externals (the polylines
                    // from the second output) are stored together so both can be tested against
                    // the other side.
                    CreateLocationLoops(itms, opPrPlaneBM, tolerance, out var loops, out var externals);
                    itemsLoops.Add(new KeyValuePair<ModelItem, Tuple<List<LocationLoops>, List<Polyline3d>>>(
                        modelItem,
                        new Tuple<List<LocationLoops>, List<Polyline3d>>(loops, externals)));
                }
            }
            // points is passed by ref to every IntersectWith call, and its content is not read
            // afterwards. Only the bool result decides hasIntersection.
            var cutter = new McHoledAreaCutter();
            // testedPairs holds the reversed keys of pairs already checked, so a pair seen as
            // (A,B) is not checked again as (B,A). Example: with A and B in both lists and both
            // "AB" and "BA" valid, (A,B) is tested and adds "BA". When (B,A) comes up, its key
            // "BA" is found and the pair is skipped.
            var testedPairs = new HashSet<string>();
            List<Point3d> points = null;
            foreach (var pairLeft in itemsLeftLoopsAndContoursAndExternals)
            {
                var itemLeft = pairLeft.Key;
                var leftLocationLoops = pairLeft.Value.Item1;
                var leftExternals = pairLeft.Value.Item2;
                foreach (var pairRight in itemsRightLoopsAndContoursAndExternals)
                {
                    ProgressBarDoStep(progressReporter, callback);
                    var itemRight = pairRight.Key;
                    if (itemLeft.ObjectId == itemRight.ObjectId)
                    {
                        continue;
                    }
                    var leftRightPairId = itemLeft.ObjectId + itemRight.ObjectId;
                    if (!validPairIds.Contains(leftRightPairId) || testedPairs.Contains(leftRightPairId))
                    {
                        continue;
                    }
                    testedPairs.Add(itemRight.ObjectId + itemLeft.ObjectId);
                    var rightLocationLoops = pairRight.Value.Item1;
                    var rightExternals = pairRight.Value.Item2;
                    var hasIntersection = false;
                    foreach (var locationLoopLeft in leftLocationLoops)
                    {
                        List<Polyline3d> leftLoopContours = null;
                        //если оба внешние контуры замкнуты - проверяем пересечение через метод для 2х замкнутых крипер
                        //иначе - проверяем на пересечение все возможные контуры друг на друга
                        foreach (var locationLoopRight in rightLocationLoops)
                        {
                            // Two logically closed outer contours are tested as areas by the
                            // cutter, and a non-empty result from Intersect counts as an
                            // intersection. Otherwise every contour of both loops is tested for
                            // crossings.
                            if (locationLoopLeft.External.ClosedLogically
                                && locationLoopRight.External.ClosedLogically)
                            {
                                // This branch does not break, so the remaining right loops are
                                // still visited after a hit. They cannot reset hasIntersection.
                                if (cutter.Intersect(locationLoopLeft, locationLoopRight).ToList().Any())
                                {
                                    hasIntersection = true;
                                }
                            }
                            else
                            {
                                // leftLoopContours is filled here only when a pair of loops that
                                // are not both closed is met. The externals test below reuses it
                                // instead of calling GetAllContours again.
                                leftLoopContours = locationLoopLeft.GetAllContours().ToList();
                                foreach (var leftContour in leftLoopContours)
                                {
                                    foreach (var rightContour in locationLoopRight.GetAllContours())
                                    {
                                        if (leftContour.IntersectWith(rightContour, ref points, new Tolerance(tolerance)))
                                        {
                                            hasIntersection = true;
                                            break;
                                        }
                                    }
                                    if (hasIntersection)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        // If no loop pair met, this left loop's contours are tested against the
                        // right item's externals.
                        if (!hasIntersection)
                        {
                            if (leftLoopContours == null)
                            {
                                leftLoopContours = locationLoopLeft.GetAllContours().ToList();
                            }
                            foreach (var leftContour in leftLoopContours) //вначале контура левого итем
                            {
                                foreach (var rightExternal in rightExternals)
                                {
                                    if (leftContour.IntersectWith(rightExternal, ref points, new Tolerance(tolerance)))
                                    {
                                        hasIntersection = true;
                                        break;
                                    }
                                }
                                if (hasIntersection)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // In the last stage, the left item's externals are tested against every
                    // contour of each right loop, then against the right externals. Each later
                    // stage runs only while nothing has been found.
                    if (!hasIntersection) //вначале внешние левого итема и контуры и внешние второго
                    {
                        foreach (var leftExternal in leftExternals)
                        {
                            foreach (var locationLoopRight in rightLocationLoops)
                            {
                                foreach (var rightContour in locationLoopRight.GetAllContours())
                                {
                                    if (leftExternal.IntersectWith(rightContour, ref points, new Tolerance(tolerance)))
                                    {
                                        hasIntersection = true;
                                        break;
                                    }
                                }
                                if (hasIntersection)
                                {
                                    break;
                                }
                            }
                            if (!hasIntersection)
                            {
                                foreach (var rightExternal in rightExternals)
                                {
                                    if (leftExternal.IntersectWith(rightExternal, ref points, 
                                        new Tolerance(tolerance)))
                                    {
                                        hasIntersection = true;
                                        break;
                                    }
                                }
                                if (hasIntersection)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    // diff stays NaN unless an intersection is found and outputResult is not
                    // false. In that case IsLeftObjNearestThanRightObjByProjVect sets diff from
                    // the two items and vPr, and ConvertToString(diff) becomes the entry value.
                    double diff = double.NaN;
                    // isOutputPositive is true only for a pair with no intersection, so a
                    // collision is a negative result before isInvert is applied.
                    var isOutputPositive = false;
                    if (hasIntersection)
                    {
                        if (outputResult != false)
                        {
                            IsLeftObjNearestThanRightObjByProjVect(itemLeft, itemRight, vPr, tolerance, out diff);
                        }
                    }
                    else if (outputResult != true)
                    {
                        isOutputPositive = true; //нет пересечения = верно, если выводим отрицательные результаты
                    }
                    // outputResult true keeps only colliding pairs, false keeps only non-colliding
                    // ones, and null keeps all. A skipped pair stays in testedPairs, so its
                    // reverse is not reported either.
                    if (outputResult != null && outputResult != hasIntersection)
                    {
                        continue;
                    }
                    report1.Entries.Add(new JsReportCheckEntry(
                        ConvertToString(diff),
                        new List<string>() { itemLeft.ObjectId },
                        new List<string>() { itemRight.ObjectId })
                    { 
                        IsOutputPositive = isInvert ? !isOutputPositive : isOutputPositive
                    });
                }
            }
        }
        /// <summary>
        /// Проверка на полное включение полигонов.
        /// </summary>
        public static void CheckIsContainerItemsProjectionFullyIncludeCheckableItemsProjection(
            JsReport report,
            string sysName,
            string name,
            string type,
            List<ModelItem> itemsLeft,
            List<ModelItem> itemsRight,
            HashSet<string> validPairIds, 
            MbVector3D vPr,
            double tolerance,
            bool isInvert,
            bool? outputResult,
            McNetCallBack callback)
        {
            // report1 is added first, so it is present in report even when the method returns on
            // empty lists or a zero vPr.
            var report1 = new JsReportCheck(sysName, name, type);
            report.Checks.Add(report1);
            var progressReporter = new CheckToolProgressReporter();

            // && binds tighter than ||, so the method returns when either list is empty or when
            // all three components of vPr equal zero within tolerance.
            if (!itemsLeft.Any() || !itemsRight.Any() || FEQ(vPr.x, 0, tolerance) && FEQ(vPr.y, 0, tolerance) && FEQ(vPr.z, 0, tolerance))
            {
                return;
            }
            // No bounding box is built here: the plane passes through the world origin and takes
            // the normalized -vPr as its normal.
            var opPrOpposite = -vPr;
            opPrOpposite.Normalize();
            var opPrPlaneBM = new Plane3d(new Point3d(0, 0, 0), new Vector3d(opPrOpposite.x, opPrOpposite.y, opPrOpposite.z));
            // Each dictionary maps an item to a flat list of polylines: the second output of
            // CreateLocationLoops with the outer contour of each loop appended. Dictionary.Add
            // throws if the same ModelItem instance appears twice in one list.
            var itemsLeftLoopsAndContoursAndExternals = new Dictionary<ModelItem, List<Polyline3d>>();
            var itemsRightLoopsAndContoursAndExternals = new Dictionary<ModelItem, List<Polyline3d>>();
            for (int i = 0; i < 2; i++)
            {
                var isLeft = i == 0;
                var itemsLoops = isLeft ? itemsLeftLoopsAndContoursAndExternals : itemsRightLoopsAndContoursAndExternals;
                foreach (var modelItem in isLeft ? itemsLeft : itemsRight)
                {
                    var itms = new List<ModelItem>();
                    itms.Add(modelItem);
                    CreateLocationLoops(itms, opPrPlaneBM, tolerance, out var loops, out var contours);
                    foreach (var locationLoop in loops)
                    {
                        contours.Add(locationLoop.External);
                    }
                    itemsLoops.Add(modelItem, contours);
                }
            }
            // A left item is judged polyline by polyline, and every allowed right item is tried
            // for each left polyline. A right item covers the polyline when one of its closed
            // polylines contains it; the right id then goes into the positives, and otherwise into
            // the negatives.
            foreach (var (left, leftExternals) in itemsLeftLoopsAndContoursAndExternals)
            {
                var currentLeftExteralPositives = new List<string>();
                var currentLeftExteralNegatives = new List<string>();

                foreach (var leftExternal in leftExternals)
                {
                    var currentLeftExternalTestRes = false;
                    foreach (var (right, rightExternals) in itemsRightLoopsAndContoursAndExternals)
                    {
                        if (left.ObjectId == right.ObjectId
                            || !validPairIds.Contains(left.ObjectId + right.ObjectId))
                        {
                            continue;
                        }
                        var hasIntersections = false;
                        foreach (var rightExternal in rightExternals)
                        {
                            // An open right polyline encloses nothing, so it is skipped.
                            if (!rightExternal.IsClosed())
                            {
                                continue;
                            }
                            var points = new List<Point3d>();
                            // When the outlines meet, the left polyline counts as contained only
                            // if every meeting point is one of its own vertices and each vertex
                            // that is not a meeting point lies inside the right polyline. Example:
                            // a left triangle that touches the right square only at its vertex
                            // (0,0), with its other two vertices inside the square, is contained.
                            // A meeting point in the middle of a left edge is not a vertex, so
                            // that polyline does not contain it.
                            if (leftExternal.IntersectWith(rightExternal, ref points,
                                        new Tolerance(tolerance)))
                            {
                                var pointsOrig = leftExternal.Vertices
                                    .Select(x => x.Point)
                                    .ToList();
                                if (!points.Except(pointsOrig).Any())
                                {
                                    hasIntersections = true;
                                    foreach (var notCoveredPoint in pointsOrig.Except(points))
                                    {
                                        if (!rightExternal.IsIn(notCoveredPoint, new Tolerance(tolerance)))
                                        {
                                            hasIntersections = false;
                                            break;
                                        }
                                    }
                                }
                            }
                            else if(rightExternal.IsIn(leftExternal.Points.First(),
                                new Tolerance(tolerance)))
                            {
                                // With no meeting point the outlines are either apart or one
                                // encloses the other, so the first point of the left polyline
                                // decides whether it lies inside the right one.
                                hasIntersections = true;
                            }
                            // The first closed right polyline that contains the left polyline
                            // settles this right item.
                            if (hasIntersections)
                            {
                                currentLeftExternalTestRes = true;
                                currentLeftExteralPositives.Add(right.ObjectId);
                                break;
                            }
                        }
                        if (!hasIntersections)
                        {
                            currentLeftExteralNegatives.Add(right.ObjectId);
                        }
                    }
                    // If no allowed right item covers this left polyline, the remaining left
                    // polylines are not checked, and ids gathered so far stay in both lists. Ids
                    // accumulate over all left polylines checked, so a right id can appear more
                    // than once or in both lists.
                    if (!currentLeftExternalTestRes)
                    {
                        break;
                    }
                }
                // Each left item gets up to two entries: one with value "True" listing the right
                // ids that covered a polyline, and one with "False" listing those that did not.
                // Each entry is emitted only when its list is non-empty and outputResult is null
                // or equal to that value.
                foreach (var boolStr in new List<bool>() { true, false })
                {
                    var items = boolStr ? currentLeftExteralPositives : currentLeftExteralNegatives;
                    if ((outputResult == boolStr
                        || outputResult == null)
                        && items.Any())
                    {
                        report1.Entries.Add(new JsReportCheckEntry(boolStr.ToString(), new List<string>() { left.ObjectId }, items)
                        {
                            IsOutputPositive = isInvert ? !boolStr : boolStr
                        });
                    }
                }
            }
        }
    }
}
