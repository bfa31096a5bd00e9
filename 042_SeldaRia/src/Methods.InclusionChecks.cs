/*
 * Decides whether one model item lies wholly inside another and turns those decisions into a
 * report check. CheckIsItemFullyIncludeInItem first rules out items whose bounding box sticks out
 * of the container's box. It then picks a geometric test: both items are solids, both are flat
 * polylines, or a flat item sits against a solid container. It returns null when no branch can
 * decide. CheckIsLeftItemFullyIncludedInOneOfRightItems calls it for each allowed left/right pair,
 * groups the decided results by left object and outcome, and appends a single JsReportCheck to the
 * report.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Bim;
using SeldaRia.ReportClasses;
using Newtonsoft.Json;
using Pelvira.DatabaseServices;
using Pelvira.Symbols;
using Pelvira.Geometry;
using Pelvira.Runtime;

namespace SeldaRia
{
    using BelneNor;
    public static partial class Methods
    {
        /// <summary>
        /// Проверяет каждую в каждой
        /// </summary>
        public static bool? CheckIsItemFullyIncludeInItem(ModelItem item, ModelItem container, double tolerance)
        {
            // Null means undecided. It is returned when no geometry branch applies, for example a
            // solid item against a flat container, non-coplanar polylines, or a solid item whose
            // shell yields no vertices.
            bool? res = null;
            if (item.Cube != null && container.Cube != null)
            {
                MbCube cube = new MbCube();
                // The union box equals the container box only when the item box fits inside it.
                // For example, a 2x2x2 container (volume 8) and an item box whose union with it is
                // 2x2x3 (volume 12) give false at once. Equal values prove nothing and fall
                // through to the exact tests.
                if (cube.Union(item.Cube, container.Cube) && cube != null)
                {
                    double volumeContainerItem = container.Cube.GetVolume(tolerance);
                    double volumeUnion = cube.GetVolume(tolerance);
                    // When both boxes have zero volume, as with flat outlines, the values from
                    // GetSquare are compared instead, so flat items still get a box test.
                    if (volumeContainerItem == 0 && volumeUnion == 0)
                    {
                        volumeContainerItem = container.Cube.GetSquare(tolerance);
                        volumeUnion = cube.GetSquare(tolerance);
                    }
                    // FEQ compares within tolerance, so tiny numeric differences between the two
                    // box values do not reject the item.
                    if (!Pelvira.Bim.Util.FEQ(volumeContainerItem, volumeUnion, tolerance))
                    {
                        res = false;
                    }
                }
            }

            // The exact tests run only when the box test did not already rule the item out. A
            // passing box test says nothing about the real shapes.
            if (!res.HasValue)
            {
                bool itemIsSolid = item != null && item.Solid != null;
                bool containerIsSolid = container != null && container.Solid != null;
                bool itemIsPolylines = IsFlatGeometry(item);
                bool containerIsPolylines = IsFlatGeometry(container);
                // расчёт в NetC3D предполагает наличие в объекте solid,
                // без него расчёт ложно положительный, т.к. расчёт идёт по ограничивающему прямоугольнику
                if (itemIsSolid && containerIsSolid)
                {
                    MbSolid itemSolid = item.Solid;
                    MbSolid containerSolid = container.Solid;

                    // Open shells are flagged closed before points are classified against them.
                    // This method never resets the flag.
                    bool itemIsClosed = itemSolid.IsClosed();
                    if (!itemIsClosed) { itemSolid.shell.closed = true; }
                    bool containerIsClosed = containerSolid.IsClosed();
                    if (!containerIsClosed) { containerSolid.shell.closed = true; }

                    List<MbVertex> itemVertices = new List<MbVertex>();
                    itemSolid.shell.GetVertices(itemVertices);
                    // Each item vertex must be inside the container or unclassifiable
                    // (iloc_Undefined). The first vertex with any other location makes the result
                    // false. An empty vertex list leaves the result null.
                    if (itemVertices != null && itemVertices.Any())
                    {
                        res = true;
                        foreach (var vertex in itemVertices)
                        {
                            MbeItemLocation location = containerSolid.PointClassification(vertex.cartPoint, 0);
                            if (location != MbeItemLocation.iloc_InItem && location != MbeItemLocation.iloc_Undefined)
                            {
                                res = false;
                                break;
                            }
                        }
                    }
                }
                else if (itemIsPolylines && containerIsPolylines)
                {
                    Pelvira.Geometry.Plane3d plane = null;
                    // Only the first polyline of each item is used to find a shared plane. If they
                    // are not coplanar, this branch leaves the result null.
                    if (item.Polylines3d.First().IsCoplanarWith(container.Polylines3d.First(), out plane, new Pelvira.Geometry.Tolerance(tolerance)) && plane != null)
                    {
                        // Each item polyline must be covered by at least one closed container
                        // polyline. A single uncovered polyline makes the whole item false.
                        foreach (var pline in item.Polylines3d)
                        {
                            bool includes = false;
                            foreach (var pline2 in container.Polylines3d)
                            {
                                // Only closed container polylines can act as containers here; open
                                // ones are skipped.
                                if (pline2.IsClosed())
                                {
                                    List<Point3d> points = new List<Point3d>();
                                    // When the outlines meet, each meeting point must be a vertex
                                    // of the item polyline, and each remaining vertex must be
                                    // inside the container polyline. Example: item square ABCD
                                    // touching the container only at A passes if B, C and D are
                                    // inside. A crossing in the middle of edge AB fails the Except
                                    // test.
                                    if (pline.IntersectWith(pline2, ref points, new Tolerance(tolerance)))
                                    {
                                        var vertexPoints = pline.Vertices.Select(x => x.Point).ToList();
                                        if (!points.Except(vertexPoints).Any())
                                        {
                                            includes = true;

                                            foreach (var point in vertexPoints.Except(points))
                                            {
                                                if (!pline2.IsIn(point, new Pelvira.Geometry.Tolerance(tolerance)))
                                                {
                                                    includes = false;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    else if (pline2.IsIn(pline.Points.First(), new Tolerance(tolerance)))
                                    {
                                        // With no intersection, the outlines are either disjoint
                                        // or nested, so testing one item point decides the whole
                                        // polyline.
                                        includes = true;
                                    }
                                    if (includes) { break; }
                                }
                            }
                            // The result is set true after each covered polyline and flipped to
                            // false on the first uncovered one, so it ends true only if all were
                            // covered.
                            res = true;
                            if (!includes)
                            {
                                res = false;
                                break;
                            }
                        }
                    }
                }
                else if (itemIsPolylines && containerIsSolid)
                {
                    // Face surfaces of the container are collected once; faces that return no
                    // surface are dropped.
                    List<MbSurface> containerSlolidFaces = new List<MbSurface>();
                    for (uint i = 0; i < container.Solid.shell.facesCount; i++)
                    {
                        var surface = container.Solid.shell.GetSurface(i);
                        if (surface != null)
                        {
                            containerSlolidFaces.Add(surface);
                        }
                    }

                    // intersects marks an item curve crossing a face contour; tooltEnter marks an
                    // item curve meeting a face surface. A crossing takes priority over any
                    // meeting.
                    bool intersects = false;
                    bool tooltEnter = false;
                    foreach (var face in containerSlolidFaces)
                    {
                        var contour = face.MakeContour(true);
                        foreach (var curve3D in item.MbCurves3D)
                        {
                            MbCurve curve2d = null;
                            MbSurface surfacePtr = null;
                            if (curve3D.GetSurfaceCurve(out curve2d, out surfacePtr))
                            {
                                // A curve is tested against a face only if the surface it lies on
                                // is similar to that face; other curves add nothing for this face.
                                if (surfacePtr != null && face.IsSimilarToSurface(surfacePtr, BelneNor.Math.DefaultMathVersion(), tolerance))
                                {
                                    for (uint k = 0; k < contour.segmentsCount; k++)
                                    {
                                        var planeCurve = contour.GetSegment(k);
                                        if (planeCurve != null)
                                        {
                                            var planePlasement = new MbPlacement3D();
                                            if (face.GetPlanePlacement(planePlasement))
                                            {
                                                // The curve is projected onto the face plane so it
                                                // can be intersected with the face's planar contour
                                                // segments. Any hit means the item crosses the face
                                                // boundary.
                                                var curve3D2 = curve3D.GetProjection(planePlasement);
                                                List<double> curve3DParams = new List<double>();
                                                List<double> curveParams2 = new List<double>();
                                                ActionPoint.CurveCurveIntersection(planeCurve, curve3D2, curve3DParams, curveParams2, tolerance, tolerance, false, false);
                                                if (curve3DParams.Any() || curveParams2.Any())
                                                {
                                                    intersects = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (intersects) { break; }

                                    // If there is no boundary crossing but the curve still meets
                                    // the face surface, the item lies on that face, which later
                                    // counts as inside.
                                    List<MbCartPoint> points = new List<MbCartPoint>();
                                    List<double> surfaceParams = new List<double>();
                                    face.CurveIntersection(curve3D, points, surfaceParams);
                                    if (points.Any() || surfaceParams.Any())
                                    {
                                        tooltEnter = true;
                                    }
                                }

                                
                            }
                        }
                        if (intersects) { break; }
                    }

                    // Priority is crossing (false), then lying on a face (true), then the point
                    // test below.
                    if (intersects)
                    {
                        res = false;
                    }
                    else if (tooltEnter)
                    {
                        res = true;
                    }
                    else if (item.MbCurves3D.Any())
                    {
                        // Nothing met the faces, so the first basis point of the first curve is
                        // classified against the solid. Only a strictly inside location gives
                        // true.
                        MbControlData3D controlData = new MbControlData3D();
                        item.MbCurves3D.First().GetBasisPoints(controlData);
                        if (controlData!= null && controlData.Count() > 0)
                        {
                            MbCartPoint3D vertex = new MbCartPoint3D();
                            controlData.GetPoint(0, vertex);
                            if (vertex != null)
                            {
                                MbeItemLocation location = container.Solid.PointClassification(vertex);
                                res = location == MbeItemLocation.iloc_InItem;
                            }
                        }
                    }

                }
            }
            return res; 
        }
        /// <summary>
        /// Compares each left item with each right item. A pair is tested only if the ids differ
        /// and the left id followed by the right id is in validPairIds, so the concatenation order
        /// matters.
        /// </summary>
        public static void CheckIsLeftItemFullyIncludedInOneOfRightItems(JsReport report, string sysName, string name, string type, List<ModelItem> leftItems, List<ModelItem> rightItems, HashSet<string> validPairIds, double tolerance, bool isInvert, bool? outputResult, McNetCallBack callback)
        {
            CheckToolProgressReporter progressReporter = new CheckToolProgressReporter();
            // Each pair takes one progress step, even a skipped one, so the step total is
            // leftItems.Count * rightItems.Count; for example, 3 left and 4 right items give 12
            // steps.
            progressReporter.SetRange(5, 100, leftItems.Count * rightItems.Count);

            // Maps a left object id to each outcome, and each outcome to the right ids that had
            // it.
            Dictionary<string, Dictionary<bool, List<string>>> validPairsOutputDict = new Dictionary<string, Dictionary<bool, List<string>>>();
            foreach (ModelItem leftItem in leftItems)
            {
                foreach (ModelItem rightItem in rightItems)
                {
                    ProgressBarDoStep(progressReporter, callback);
                    if (leftItem.ObjectId != rightItem.ObjectId && validPairIds.Contains(leftItem.ObjectId + rightItem.ObjectId))
                    {
                        var inc = CheckIsItemFullyIncludeInItem(leftItem, rightItem, tolerance);
                        // Undecided (null) pairs are dropped and never reported.
                        if (inc != null)
                        {
                            // A non-null outputResult keeps only pairs with that outcome; null
                            // keeps both outcomes.
                            if (outputResult != null && inc != outputResult)
                            {
                                continue;
                            }
                            string leftItemObjId = leftItem.ObjectId;
                            string rightItemObjId = rightItem.ObjectId;
                            var result = inc.Value;
                            if (validPairsOutputDict.ContainsKey(leftItemObjId))
                            {
                                if (validPairsOutputDict[leftItemObjId].ContainsKey(result))
                                {
                                    validPairsOutputDict[leftItemObjId][result].Add(rightItemObjId);
                                }
                                else
                                {
                                    validPairsOutputDict[leftItemObjId].Add(result, new List<string>() { rightItemObjId });
                                }
                                // Skips the add below, which is only for a left id seen for the
                                // first time.
                                continue;
                            }
                            validPairsOutputDict.Add(leftItemObjId, new Dictionary<bool, List<string>>() { { result, new List<string>() { rightItemObjId } } });

                        }
                    }
                }
            }

            JsReportCheck check = new JsReportCheck(sysName, name, type);
            foreach (var leftEntry in validPairsOutputDict)
            {
                foreach (var output in leftEntry.Value.Keys)
                {
                    // One entry is made per left id and outcome. Example: left L with R1 true and
                    // R2 false gives entries "True" [L] [R1] and "False" [L] [R2]. isInvert flips
                    // each entry's positive flag.
                    check.Entries.Add(new JsReportCheckEntry(output.ToString(), new List<string>() { leftEntry.Key }, leftEntry.Value[output]) {IsOutputPositive = isInvert ? !output : output  });
                }
            }

            // The check is appended even when it has no entries.
            report.Checks.Add(check);
        }

    }
}
