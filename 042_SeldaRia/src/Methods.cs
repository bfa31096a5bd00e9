/*
 * Runs pairwise geometric checks between a left and a right list of model items and appends the
 * resulting report check to the given report. Pairs are built from left–right combinations, mostly
 * skipping items that share an ObjectId and pairs whose key, the left ObjectId followed by the
 * right ObjectId, is missing from validPairIds. IsOutputPositive follows the outcome unless
 * isInvert flips it. The distance and center-line checks first queue one action per surviving pair
 * and then run them all with Parallel.Invoke inside a BelneNor parallel region, while the
 * inclusion, existence and intersection checks work sequentially. Each CheckToolProgressReporter
 * gets its step count before its first step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SeldaRia
{
    public static partial class Methods
    {

        /// <summary>
        /// Queues an exact minimum-distance test for each unordered valid pair that the cube
        /// pre-test leaves undecided, runs the queue in parallel and then adds the check to the
        /// report. IsDistanceBetweenObjectsValidToMinDistance receives the check object, the
        /// progress reporter and the callback.
        /// </summary>
        public static void CheckMinDistance(ReportClasses.JsReport report, string sysName, string name, string type,
            List<ModelItem> itemsLeft, List<ModelItem> itemsRight, HashSet<string> validPairIds, double minValidDistance,
            double tolerance, bool isInvert, bool? outputResult, Pelvira.Bim.McNetCallBack callback)
        {
            var checkMinValidDistance = new ReportClasses.JsReportCheck(sysName, name, type);
            var ctpr = new CheckToolProgressReporter();
            var actionsList = new List<Action>();
            // Holds the reversed keys of combinations already visited, so the two orders of the
            // same two items are evaluated once. Example: with A and B on both sides, visiting
            // (A,B) stores "BA" and queues "AB"; visiting (B,A) later finds "BA" stored and skips.
            var checkedIds = new HashSet<string>();
            for (int i = 0; i < itemsLeft.Count; i++)
            {
                var itemLeft = itemsLeft[i];
                for (int j = 0; j < itemsRight.Count; j++)
                {
                    var itemRight = itemsRight[j];
                    if (itemLeft.ObjectId == itemRight.ObjectId)
                        continue;
                    // The reversed key is stored before the validity test, so a valid pair is also
                    // skipped when its mirror order was visited earlier without being in
                    // validPairIds.
                    checkedIds.Add(itemRight.ObjectId + itemLeft.ObjectId);
                    var pairId = itemLeft.ObjectId + itemRight.ObjectId;
                    if (!validPairIds.Contains(pairId))
                        continue;

                    if (checkedIds.Contains(pairId))
                        continue;

                    // сначала делаем быструю проверку по кубам
                    if (IsMinMaxDistanceCheckByCubesSufficient(itemLeft.Cube, itemRight.Cube, false, true, minValidDistance, outputResult, tolerance))
                        continue;

                    // itemLeft and itemRight are declared inside the loops, so each lambda
                    // captures its own pair rather than the final loop values.
                    actionsList.Add(() =>
                    {
                        IsDistanceBetweenObjectsValidToMinDistance(itemLeft, itemRight, minValidDistance,
                        tolerance, isInvert, outputResult, checkMinValidDistance, ctpr, callback);
                    });
                }
            }
            // The step count is taken after the loops because only queued pairs produce work;
            // skipped and cube-settled pairs are not counted.
            ctpr.SetRange(5, 100, actionsList.Count);
            BelneNor.ParallelRegion.EnterParallelRegion();
            // Parallel.Invoke returns only after every queued action has finished, so the check
            // added below already holds all results; with nothing queued it returns at once and an
            // empty check is still added.
            System.Threading.Tasks.Parallel.Invoke(actionsList.ToArray());
            BelneNor.ParallelRegion.ExitParallelRegion();
            report.Checks.Add(checkMinValidDistance);
        }

        /// <summary>
        /// Follows CheckMinDistance step for step, but the cube pre-test runs with its fourth
        /// argument false and the exact test goes to IsDistanceBetweenObjectsValidToMaxDistance.
        /// </summary>
        public static void CheckMaxDistance(ReportClasses.JsReport report, string sysName, string name, string type,
            List<ModelItem> itemsLeft, List<ModelItem> itemsRight, HashSet<string> validPairIds, double maxValidDistance,
            double tolerance, bool isInvert, bool? outputResult, Pelvira.Bim.McNetCallBack callback)
        {
            var checkMaxValidDistance = new ReportClasses.JsReportCheck(sysName, name, type);
            var ctpr = new CheckToolProgressReporter();
            var actionsList = new List<Action>();
            var checkedIds = new HashSet<string>();
            for (int i = 0; i < itemsLeft.Count; i++)
            {
                var itemLeft = itemsLeft[i];
                for (int j = 0; j < itemsRight.Count; j++)
                {
                    var itemRight = itemsRight[j];
                    if (itemLeft.ObjectId == itemRight.ObjectId)
                        continue;
                    checkedIds.Add(itemRight.ObjectId + itemLeft.ObjectId);
                    var pairId = itemLeft.ObjectId + itemRight.ObjectId;
                    if (!validPairIds.Contains(pairId))
                        continue;

                    if (checkedIds.Contains(pairId))
                        continue;

                    // сначала делаем быструю проверку по кубам
                    if (IsMinMaxDistanceCheckByCubesSufficient(itemLeft.Cube, itemRight.Cube, false, false, maxValidDistance, outputResult, tolerance))
                        continue;

                    actionsList.Add(() =>
                    {
                        IsDistanceBetweenObjectsValidToMaxDistance(itemLeft, itemRight, maxValidDistance,
                        tolerance, isInvert, outputResult, checkMaxValidDistance, ctpr, callback);
                    });

                }
            }
            ctpr.SetRange(5, 100, actionsList.Count);
            BelneNor.ParallelRegion.EnterParallelRegion();
            System.Threading.Tasks.Parallel.Invoke(actionsList.ToArray());
            BelneNor.ParallelRegion.ExitParallelRegion();
            report.Checks.Add(checkMaxValidDistance);
        }

        /// <summary>
        /// Uses the same pairing and reversed-key bookkeeping as the min and max checks but has no
        /// cube pre-test, so every surviving pair is queued. compareMode, formula, leftLimit and
        /// rightLimit are passed unchanged to IsDistanceBetweenObjectsValidToComparator.
        /// </summary>
        public static void CheckDistance(ReportClasses.JsReport report, string sysName, string name, string type,
            List<ModelItem> itemsLeft, List<ModelItem> itemsRight, HashSet<string> validPairIds, int compareMode, string formula,
            List<double> leftLimit, double rightLimit, double tolerance, bool isInvert, bool? outputResult, Pelvira.Bim.McNetCallBack callback)
        {
            var checkDistance = new ReportClasses.JsReportCheck(sysName, name, type);
            var ctpr = new CheckToolProgressReporter();
            var actionsList = new List<Action>();
            var checkedIds = new HashSet<string>();
            for (int i = 0; i < itemsLeft.Count; i++)
            {
                var itemLeft = itemsLeft[i];
                for (int j = 0; j < itemsRight.Count; j++)
                {
                    var itemRight = itemsRight[j];
                    if (itemLeft.ObjectId == itemRight.ObjectId)
                        continue;
                    checkedIds.Add(itemRight.ObjectId + itemLeft.ObjectId);
                    var pairId = itemLeft.ObjectId + itemRight.ObjectId;
                    if (!validPairIds.Contains(pairId))
                        continue;

                    if (checkedIds.Contains(pairId))
                        continue;

                    actionsList.Add(() =>
                    {
                        IsDistanceBetweenObjectsValidToComparator(itemLeft, itemRight, compareMode, formula, leftLimit,
                        rightLimit, tolerance, isInvert, outputResult, checkDistance, ctpr, callback);
                    });
                }
            }
            ctpr.SetRange(5, 100, actionsList.Count);
            BelneNor.ParallelRegion.EnterParallelRegion();
            System.Threading.Tasks.Parallel.Invoke(actionsList.ToArray());
            BelneNor.ParallelRegion.ExitParallelRegion();
            report.Checks.Add(checkDistance);
        }

        /// <summary>
        /// Tests, for each valid pair, whether the left item's origin lies on the right item's
        /// center line as judged by IsPointOnLine with tolerance. One entry is written per pair
        /// whose right center line can be found.
        /// </summary>
        public static void CheckIsLeftItemsOriginPointsOnRightItemsCenterLines(ReportClasses.JsReport report, string sysName, string name, string type,
            List<ModelItem> itemsLeft, List<ModelItem> itemsRight, HashSet<string> validPairIds,
            Dictionary<string, Tuple<BelneNor.MbCartPoint3D, BelneNor.MbCartPoint3D>> notIfcObjectsCenterLinesPoints,
            double tolerance, bool isInvert, bool? outputResult, Pelvira.Bim.McNetCallBack callback)
        {
            var checkIsLeftItemsOriginPointsOnRightItemsCenterLines = new ReportClasses.JsReportCheck(sysName, name, type);
            var ctpr = new CheckToolProgressReporter();
            var actionsList = new List<Action>();
            // There is no reversed-key set here, so (A,B) and (B,A) are both tested when both keys
            // are valid; the roles differ because only the left item's origin is used.
            foreach (var itemLeft in itemsLeft)
            {
                var originLeft = GetOrigin(itemLeft);
                // A left item without an origin queues no actions and so adds no progress steps,
                // which the later SetRange accounts for.
                if (originLeft == null)
                    continue;
                BelneNor.MbCartPoint3D leftCenterLineStartPoint = new BelneNor.MbCartPoint3D(), leftCenterLineEndPoint = new BelneNor.MbCartPoint3D();
                // The left center line is resolved once per left item and only read inside that
                // item's lambdas.
                var hasLeftCenterLine = GetCenterLinePoints(itemLeft, notIfcObjectsCenterLinesPoints, out leftCenterLineStartPoint, out leftCenterLineEndPoint);
                foreach (var itemRight in itemsRight)
                {
                    if (itemLeft.ObjectId == itemRight.ObjectId)
                        continue;
                    if (!validPairIds.Contains(itemLeft.ObjectId + itemRight.ObjectId))
                        continue;
                    actionsList.Add(() =>
                    {
                        BelneNor.MbCartPoint3D cpRight = new BelneNor.MbCartPoint3D(), cp1Right = new BelneNor.MbCartPoint3D();
                        // When the right item has no center line no entry is written, but the
                        // action still reaches the progress step.
                        if (GetCenterLinePoints(itemRight, notIfcObjectsCenterLinesPoints, out cpRight, out cp1Right))
                        {
                            // Each pair gets its own helper. The center line of the left item is
                            // added to the visualization only when one can be found.
                            var pairPvh = new PlacementVisualizationHelper();
                            pairPvh.SetOrigAxisXAxisZ(itemLeft, true);
                            if (hasLeftCenterLine)
                                pairPvh.SetCenterLinePoints(leftCenterLineStartPoint, leftCenterLineEndPoint, true);
                            pairPvh.SetOrigAxisXAxisZ(itemRight, false);
                            pairPvh.SetCenterLinePoints(cpRight, cp1Right, false);
                            var isEntry = IsPointOnLine(originLeft.x, originLeft.y, originLeft.z, cpRight.x, cpRight.y, cpRight.z,
                            cp1Right.x, cp1Right.y, cp1Right.z, tolerance);

                            // The jump keeps exactly one progress step per action on every path,
                            // matching the count set from actionsList. Example: with outputResult
                            // true and isEntry false, the entry is skipped but the step is still
                            // taken.
                            if (outputResult != null && outputResult != isEntry)
                                goto ProgressBarDoStepAndExitLambdaExpression;
                            // The entry value is the bool's string, "True" or "False".
                            var entry = new ReportClasses.JsReportCheckEntry(isEntry.ToString(),
                            new List<string> { itemLeft.ObjectId }, new List<string> { itemRight.ObjectId })
                            { IsOutputPositive = isInvert ? (bool?)!isEntry : isEntry, PlacementVisualization = pairPvh.GetCoordList() };
                            // Actions run concurrently and List.Add is not thread-safe, so writes
                            // to the shared Entries list are serialized on the check object.
                            lock (checkIsLeftItemsOriginPointsOnRightItemsCenterLines)
                            {
                                checkIsLeftItemsOriginPointsOnRightItemsCenterLines.Entries.Add(entry);
                            }
                        }
                        ProgressBarDoStepAndExitLambdaExpression:
                        ProgressBarDoStep(ctpr, callback);
                    });
                }
            }
            ctpr.SetRange(5, 100, actionsList.Count);
            BelneNor.ParallelRegion.EnterParallelRegion();
            System.Threading.Tasks.Parallel.Invoke(actionsList.ToArray());
            BelneNor.ParallelRegion.ExitParallelRegion();
            report.Checks.Add(checkIsLeftItemsOriginPointsOnRightItemsCenterLines);
        }

        /// <summary>
        /// Sorts, for each left item, the valid right items into those whose geometry contains the
        /// left origin and those whose geometry does not, then reports up to two grouped entries
        /// per left item.
        /// </summary>
        public static void CheckIsLeftItemOriginIncludedInRightItem(ReportClasses.JsReport report, string sysName, string name, string type,
            List<ModelItem> itemsLeft, List<ModelItem> itemsRight, HashSet<string> validPairIds,
            Dictionary<string, Tuple<BelneNor.MbCartPoint3D, BelneNor.MbCartPoint3D>> notIfcObjectsCenterLinesPoints,
            double tolerance, bool isInvert, bool? outputResult, Pelvira.Bim.McNetCallBack callback)
        {
            // Null lists end the method before a check exists, so the report gains nothing, while
            // empty lists still add an empty check.
            if (itemsLeft == null || itemsRight == null)
                return;
            var checkObjectsExistInOtherObject = new ReportClasses.JsReportCheck(sysName, name, type);
            var ctpr = new CheckToolProgressReporter();
            // The range is the full product of both counts because each inner iteration steps
            // before any skip.
            ctpr.SetRange(5, 100, itemsLeft.Count * itemsRight.Count);
            foreach (var itemLeft in itemsLeft)
            {
                List<string> idsIsInside = new List<string>(), idsIsOutside = new List<string>();
                foreach (var itemRight in itemsRight)
                {
                    ProgressBarDoStep(ctpr, callback);
                    if (itemLeft.ObjectId == itemRight.ObjectId)
                        continue;
                    if (!validPairIds.Contains(itemLeft.ObjectId + itemRight.ObjectId))
                        continue;

                    // The origin is recomputed for each right item; when it is null, the pair
                    // lands in neither list.
                    BelneNor.MbCartPoint3D cp = GetOrigin(itemLeft);
                    if (cp == null)
                        continue;
                    // сначала смотрим солиды
                    if (itemRight.Solid != null)
                    {
                        // Both the on-item and in-item classifications count as inside, so a point
                        // on the solid's boundary is inside.
                        var pc = itemRight.Solid.PointClassification(cp);
                        if (pc == BelneNor.MbeItemLocation.iloc_OnItem || pc == BelneNor.MbeItemLocation.iloc_InItem)
                        {
                            idsIsInside.Add(itemRight.ObjectId);
                        }
                        else
                        {
                            idsIsOutside.Add(itemRight.ObjectId);
                        }
                    }
                    else if (IsFlatGeometry(itemRight))
                    {
                        // A flat item counts as containing the origin when one of its closed
                        // curves has limit point 1 at the origin's z within tolerance and the
                        // curve's closed projection has the origin's x and y on or inside it. The
                        // first such curve ends the search.
                        bool foundInside = false;
                        foreach (var cur in itemRight.MbCurves3D)
                        {
                            if (cur.IsClosed())
                            {
                                var limPoint = cur.GetLimitPoint(1);
                                if (limPoint != null && Pelvira.Bim.Util.FEQ(cp.z, limPoint.z, tolerance))
                                {
                                    // The projection is made onto a placement built from a default
                                    // point, and only the origin's x and y are tested against it,
                                    // its z having been matched already.
                                    var proj = cur.GetProjection(new BelneNor.MbPlacement3D(new BelneNor.MbCartPoint3D()));
                                    if (proj.IsClosed())
                                    {
                                        var pt = new BelneNor.MbCartPoint(cp.x, cp.y);
                                        var pc2d = proj.PointLocation(pt, tolerance);
                                        if (pc2d == BelneNor.MbeLocation.loc_OnCurve || pc2d == BelneNor.MbeLocation.loc_Inside)
                                        {
                                            idsIsInside.Add(itemRight.ObjectId);
                                            foundInside = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // A flat item with no matching closed curve is recorded as outside. A
                        // right item that is neither solid nor flat goes into neither list and
                        // appears in no entry.
                        if (!foundInside)
                        {
                            idsIsOutside.Add(itemRight.ObjectId);
                        }
                    }
                }

                // The visualization is built once per left item and shared by both entries. The
                // left center line is taken directly from notIfcObjectsCenterLinesPoints, without
                // calling GetCenterLinePoints.
                var pvh = new PlacementVisualizationHelper();
                pvh.SetOrigAxisXAxisZ(itemLeft, true);
                if (notIfcObjectsCenterLinesPoints.ContainsKey(itemLeft.ObjectId))
                {
                    pvh.SetCenterLinePoints(notIfcObjectsCenterLinesPoints[itemLeft.ObjectId].Item1,
                    notIfcObjectsCenterLinesPoints[itemLeft.ObjectId].Item2, true);
                }
                foreach (var isInsideList in new[] { idsIsInside, idsIsOutside })
                {
                    // A reference comparison tells which list is being visited, since both are
                    // List<string> and may hold equal contents.
                    var isInside = ((object)isInsideList) == ((object)idsIsInside);
                    // outputResult false keeps only the outside entry, true keeps only the inside
                    // entry, and null keeps both, and empty lists give no entry. Example: R1
                    // contains the origin and R2 does not, outputResult is null: the entries are
                    // "True" L→[R1] and "False" L→[R2].
                    if (isInside && outputResult == false || !isInside && outputResult == true)
                        continue;
                    if (!isInsideList.Any())
                        continue;
                    checkObjectsExistInOtherObject.Entries.Add(new ReportClasses.JsReportCheckEntry(isInside.ToString(),
                        new List<string> { itemLeft.ObjectId }, isInsideList)
                    { IsOutputPositive = isInvert ? !isInside : isInside, PlacementVisualization = pvh.GetCoordList() });
                }

            }
            report.Checks.Add(checkObjectsExistInOtherObject);
        }

        /// <summary>
        /// Reports, once per left item, whether any valid right item lies within maxValidDistance
        /// of it or fully includes it. Entries carry no right ids.
        /// </summary>
        public static void CheckObjectsExist(ReportClasses.JsReport report, string sysName, string name, string type,
            List<ModelItem> itemsLeft, List<ModelItem> itemsRight, HashSet<string> validPairIds, double maxValidDistance, double tolerance, bool isInvert,
            bool? outputResult, Pelvira.Bim.McNetCallBack callback)
        {
            var checkObjectsExist = new ReportClasses.JsReportCheck(sysName, name, type);
            var ctpr = new CheckToolProgressReporter();
            ctpr.SetRange(5, 100, itemsLeft.Count);
            // Distance results are cached under the reversed pair id, so that when the same two
            // items meet with sides swapped the earlier result is reused.
            var dpr = new Dictionary<string, bool>();
            for (int i = 0; i < itemsLeft.Count; i++)
            {
                var itemLeft = itemsLeft[i];
                // found changes only inside the valid-pair branch, so invalid right items leave it
                // false.
                var found = false;
                for (int j = 0; j < itemsRight.Count; j++)
                {
                    var itemRight = itemsRight[j];
                    if (itemLeft.ObjectId == itemRight.ObjectId)
                        continue;
                    var pairId = itemLeft.ObjectId + itemRight.ObjectId;
                    if (validPairIds.Contains(pairId))
                    {
                        bool near;
                        if (dpr.ContainsKey(pairId))
                        {
                            near = dpr[pairId];
                        }
                        else
                        {
                            // A maxValidDistance of zero makes every valid pair count as near
                            // without measuring.
                            near = maxValidDistance == 0 || IsObjectExistAtDistance(itemLeft, itemRight, maxValidDistance, tolerance);
                        }
                        // The inclusion test is not cached and runs for every valid pair. Any
                        // result other than true counts as not included.
                        found = near || CheckIsItemFullyIncludeInItem(itemRight, itemLeft, tolerance) == true;

                        var pairIdRev = itemRight.ObjectId + itemLeft.ObjectId;
                        if (!dpr.ContainsKey(pairIdRev))
                        {
                            // The result is stored only the first time, and only for a valid pair
                            // whose distance was evaluated.
                            dpr.Add(pairIdRev, near);
                        }
                    }

                    // The search stops at the first right item that satisfies the check. Example:
                    // R1 is not a valid pair, R2 is valid but far and not enclosing, R3 is valid
                    // and near: found becomes true at R3, and later right items are not visited.
                    if (found)
                        break;
                }

                // With outputResult set, only left items with a matching outcome are reported, but
                // each left item still steps the progress once, matching the range of
                // itemsLeft.Count.
                if (outputResult == null || outputResult == found)
                {
                    lock (checkObjectsExist)
                    {
                        checkObjectsExist.Entries.Add(new ReportClasses.JsReportCheckEntry(found.ToString(), new List<string> { itemLeft.ObjectId }, null)
                        { IsOutputPositive = isInvert ? !found : found });
                    }
                }
                ProgressBarDoStep(ctpr, callback);
            }
            report.Checks.Add(checkObjectsExist);
        }

        /// <summary>
        /// Finds intersecting pairs sequentially by three tests: curve–face intersection for the
        /// pairs GetUniqueModelItemPairs returns from the two flat lists, the same test for
        /// solid–solid pairs, and curve–curve intersection for solid–flat pairs. Every pair found
        /// intersecting is removed from gpr under both key orders, and what remains is reported as
        /// not intersecting.
        /// </summary>
        public static void CheckIntersections(ReportClasses.JsReport report, string sysName, string name, string type,
        List<ModelItem> itemsLeft, List<ModelItem> itemsRight, HashSet<string> validPairIds,
        bool isStopOnFirstHit, Dictionary<BelneNor.MbRefItemPtr, ModelItem> faceMPtrsWithModelItems,
        double tolerance, bool isInvert, bool? outputResult, Pelvira.Bim.McNetCallBack callback)
        {
            var checkIntersections = new ReportClasses.JsReportCheck(sysName, name, type);

            var flatObjects1 = new List<ModelItem>();
            var flatObjects2 = new List<ModelItem>();
            var solidObjects1 = new List<ModelItem>();
            var solidObjects2 = new List<ModelItem>();

            var idsSolidsLeft = new HashSet<string>();
            var idsSolidsRight = new HashSet<string>();
            // gpr maps a pair key to the pair's two ObjectIds, as filled by
            // PrepareDataSetsForCollisionCheck.
            var gpr = new Dictionary<string, Tuple<string, string>>();
            PrepareDataSetsForCollisionCheck(itemsLeft, itemsRight, validPairIds, flatObjects1, flatObjects2,
                solidObjects1, solidObjects2, idsSolidsLeft, idsSolidsRight, gpr);

            var pairModelItems = GetUniqueModelItemPairs(flatObjects1, flatObjects2, 1, tolerance);
            // The roles depend on whether the left solid list is empty, not on size. If it is
            // empty, itemsMany is the right solids, itemsFew is empty so the solid–solid loop does
            // nothing, and itemsFlat is the left flats. Otherwise the left solids meet the right
            // solids and the right flats.
            var itemsMany = solidObjects1.Any() ? solidObjects1 : solidObjects2;
            var itemsFew = solidObjects1.Any() ? solidObjects2 : solidObjects1;
            var itemsFlat = solidObjects1.Any() ? flatObjects2 : flatObjects1;

            var ctpr = new CheckToolProgressReporter();
            // The total matches the steps taken: one per unique pair and one per
            // itemsMany×itemsFew and itemsMany×itemsFlat combination, each taken before any skip.
            ctpr.SetRange(5, 100, pairModelItems.Count + itemsMany.Count * itemsFlat.Count + itemsMany.Count * itemsFew.Count);

            foreach (var pair in pairModelItems)
            {
                ProgressBarDoStep(ctpr, callback);

                // itemFrom supplies the curves and itemWhere supplies the solid faces through its
                // Solid.
                var itemFrom = solidObjects1.Any() ? pair.Item1 : pair.Item2;
                var itemWhere = solidObjects1.Any() ? pair.Item2 : pair.Item1;

                // Overlap of the item cubes, then of each curve's cube, comes before the costlier
                // surface–curve intersection. A single intersection point settles the pair.
                if (!IsCubesIntersect(itemFrom.Cube, itemWhere.Cube, tolerance))
                    continue;

                bool intersect = false;
                foreach (var cur in itemFrom.MbCurves3D)
                {
                    var wireCube = GetMbCurve3DCube(cur);
                    if (!IsCubesIntersect(wireCube, itemWhere.Cube, tolerance))
                        continue;

                    var mbFaces = new List<BelneNor.MbFace>();
                    itemWhere.Solid.GetFaces(mbFaces);
                    foreach (var face in mbFaces)
                    {
                        var intPntsFlat = new List<BelneNor.MbCartPoint>();
                        BelneNor.ActionPoint.IntersectionPoints(face.surface, false, cur, false, intPntsFlat);
                        if (intPntsFlat.Any())
                        {
                            intersect = true;
                            break;
                        }
                    }

                    if (intersect)
                        break;
                }

                if (intersect)
                {
                    // In either branch entryItem1 resolves to pair.Item1 and entryItem2 to
                    // pair.Item2. Example: with no left solids, itemFrom is Item2 and itemWhere is
                    // Item1, and entryItem1 picks itemWhere, which is Item1.
                    var entryItem1 = solidObjects1.Any() ? itemFrom.ObjectId : itemWhere.ObjectId;
                    var entryItem2 = solidObjects1.Any() ? itemWhere.ObjectId : itemFrom.ObjectId;
                    // Intersections are reported unless outputResult is false. IsOutputPositive is
                    // isInvert, so an intersection is positive only under inversion.
                    if (outputResult != false)
                        checkIntersections.Entries.Add(new ReportClasses.JsReportCheckEntry(true.ToString(),
                        new List<string> { entryItem1 }, new List<string> { entryItem2 }) { IsOutputPositive = isInvert });
                    // Removing both key orders clears the pair from gpr whichever order it was
                    // stored in.
                    gpr.Remove(entryItem1 + entryItem2);
                    gpr.Remove(entryItem2 + entryItem1);
                }
            }

            // Keys are added as flat id then solid id and probed as solid id then flat id, so a
            // pair met again with the roles swapped skips the curve–curve test.
            var intersectingPairsIds = new HashSet<string>();
            foreach (var itemMany in itemsMany)
            {
                foreach (var itemFew in itemsFew)
                {
                    ProgressBarDoStep(ctpr, callback);
                    // The validity key puts itemMany first, and itemMany is a left solid whenever
                    // this loop runs.
                    if (itemMany.ObjectId == itemFew.ObjectId || !validPairIds.Contains(itemMany.ObjectId + itemFew.ObjectId))
                        continue;
                    if (IsCubesIntersect(itemMany.Cube, itemFew.Cube, tolerance))
                    {
                        var intersect = false;
                        foreach (var cur in itemMany.MbCurves3D)
                        {
                            if (IsCubesIntersect(GetMbCurve3DCube(cur), itemFew.Cube, tolerance))
                            {
                                var mbFaces = new List<BelneNor.MbFace>();
                                itemFew.Solid.GetFaces(mbFaces);
                                foreach (var face in mbFaces)
                                {
                                    var intPntsFlat = new List<BelneNor.MbCartPoint>();
                                    BelneNor.ActionPoint.IntersectionPoints(face.surface, false, cur, false, intPntsFlat);
                                    if (intPntsFlat.Any())
                                    {
                                        intersect = true;
                                        break;
                                    }
                                }
                            }
                            if (intersect)
                                break;
                        }
                        if (intersect)
                        {
                            var entryItem1 = solidObjects1.Any() ? itemMany.ObjectId : itemFew.ObjectId;
                            var entryItem2 = solidObjects1.Any() ? itemFew.ObjectId : itemMany.ObjectId;
                            if (outputResult != false)
                                checkIntersections.Entries.Add(new ReportClasses.JsReportCheckEntry(true.ToString(),
                                new List<string> { entryItem1 }, new List<string> { entryItem2 })
                                { IsOutputPositive = isInvert });
                            gpr.Remove(entryItem1 + entryItem2);
                            gpr.Remove(entryItem2 + entryItem1);
                        }
                    }
                }
                foreach (var itemFlat in itemsFlat)
                {
                    ProgressBarDoStep(ctpr, callback);
                    if (itemMany.ObjectId == itemFlat.ObjectId || intersectingPairsIds.Contains(itemMany.ObjectId + itemFlat.ObjectId))
                        continue;
                    intersectingPairsIds.Add(itemFlat.ObjectId + itemMany.ObjectId);
                    bool intersect = false;
                    foreach (var cur1 in itemMany.MbCurves3D)
                    {
                        foreach (var cur2 in itemFlat.MbCurves3D)
                        {
                            var ints1 = new List<double>();
                            var ints2 = new List<double>();
                            // Any parameter in either result list means the curves meet within
                            // tolerance. The first hit ends both curve loops for this pair.
                            BelneNor.ActionPoint.CurveCurveIntersection(cur1, cur2, ints1, ints2, tolerance);
                            if (ints1.Any() || ints2.Any())
                            {
                                var entryItem1 = solidObjects1.Any() ? itemMany.ObjectId : itemFlat.ObjectId;
                                var entryItem2 = solidObjects1.Any() ? itemFlat.ObjectId : itemMany.ObjectId;
                                if (outputResult != false)
                                    checkIntersections.Entries.Add(new ReportClasses.JsReportCheckEntry(true.ToString(),
                                    new List<string> { entryItem1 }, new List<string> { entryItem2 })
                                    { IsOutputPositive = isInvert });
                                gpr.Remove(entryItem1 + entryItem2);
                                gpr.Remove(entryItem2 + entryItem1);
                                intersect = true;
                                break;
                            }
                        }
                        if (intersect)
                            break;
                    }
                }
            }

            // Pairs never found to intersect are reported as "False" with IsOutputPositive set to
            // the opposite of isInvert, unless outputResult is true. Their order follows the
            // dictionary's enumeration.
            if (outputResult != true)
            {
                foreach (var pair in gpr.Values)
                {
                    checkIntersections.Entries.Add(new ReportClasses.JsReportCheckEntry(false.ToString(),
                        new List<string> { pair.Item1 }, new List<string> { pair.Item2 })
                    { IsOutputPositive = !isInvert });
                }
            }
            report.Checks.Add(checkIntersections);
        }
    }
}
