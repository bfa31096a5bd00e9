/*
 * Assigns reference keys to the faces, edges and vertices of a new solid by matching its unkeyed
 * topology to the segments of a sketch profile. InitialContours sorts the unkeyed edges of
 * already-keyed sheet faces into two layers by distance from the sketch plane, and gives each
 * sketch segment the edges that follow it on each layer. Each ContourSegmentData then walks face
 * by face away from those edges. Each of its Steps keys one layer of edges, its side vertices and
 * the faces beyond. Faces left without a key are keyed by combining the step positions of two
 * segments. All candidate keys collect in m_refKeyTopologyItems, and StartAlgorithm reduces each
 * item's list to one key before passing it to the base class.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Symbols;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// AppendKeys must run InitialContours first, since that fills m_baseEdgesGeometry and
    /// contourSegData, which every later step reads.
    /// </summary>
    internal class StampRKAlgorithm : RKAlgorithmBase
    {
        private SketchProfile m_profile;
        /// <summary>
        /// Geometry of each candidate edge gathered by InitialContours, read by the parallel and
        /// concentric tests; a lookup throws for an edge not gathered there.
        /// </summary>
        private Dictionary<MbCurveEdge, EntityGeometry> m_baseEdgesGeometry = new Dictionary<MbCurveEdge, EntityGeometry>();
        /// <summary>
        /// Candidate keys per topology item; an item can gather keys from several segments' steps,
        /// and StartAlgorithm gives it a key only when it holds one or two.
        /// </summary>
        private Dictionary<MbTopologyItem, List<RefKeyFEV>> m_refKeyTopologyItems = new Dictionary<MbTopologyItem, List<RefKeyFEV>>();
        /// <summary>
        /// One entry per distinct persistent index of a sketch segment's start vertex, in profile
        /// order.
        /// </summary>
        private List<ContourSegmentData> contourSegData = new List<ContourSegmentData>();

        /// <summary>
        /// Starts as all faces of the new solid; InitialContours narrows it to faces without a key,
        /// and AppendKeys then removes those claimed by steps or by common-face keys.
        /// </summary>
        private List<MbFace> m_faces = new List<MbFace>();
        public StampRKAlgorithm(MbSolid newSolid, SketchProfile profile) : base(newSolid)
        {
            m_profile = profile;
            newSolid.GetFaces(m_faces);
        }

        /// <summary>
        /// Collects candidate keys, then gives each topology item one key built from its list by
        /// the rules below.
        /// </summary>
        protected override void StartAlgorithm()
        {
            AppendKeys();

            // Merged pairs already used, each stored in the order its keys were merged.
            List<List<RefKeyFEV>> unifyedKeys = new List<List<RefKeyFEV>>();

            foreach (KeyValuePair<MbTopologyItem, List<RefKeyFEV>> keyPair in m_refKeyTopologyItems)
            {
                List<RefKeyFEV> keys = keyPair.Value;
                RefKeyFEV unkey = null;
                // A single key is used as is and a list of two is merged; longer lists are
                // skipped, so such an item gets no key here.
                if (keyPair.Value.Count == 1)
                    unkey = keyPair.Value[0];
                else if (keyPair.Value.Count == 2)
                {
                    // The first item with a given pair merges keys[1] into a new key from keys[0];
                    // a second item with the same pair finds that entry and merges the other way,
                    // so the two items get different keys; a third is skipped. For example pairs
                    // (A,B), (A,B), (A,B) yield A+B, B+A and nothing.
                    if (unifyedKeys.Count(o => o[0].Equals(keys[0]) && o[1].Equals(keys[1])) == 0)
                    {
                        unifyedKeys.Add(new List<RefKeyFEV> { keys[0], keys[1] });
                        unkey = new RefKeyFEV(keys[0]);
                        unkey.MergeFrom(keys[1], RefKeyFEV.CurrentFeatureID);
                    }
                    else if (unifyedKeys.Count(o => o[1].Equals(keys[0]) && o[0].Equals(keys[1])) == 0)
                    {
                        unifyedKeys.Add(new List<RefKeyFEV> { keys[1], keys[0] });
                        unkey = new RefKeyFEV(keys[1]);
                        unkey.MergeFrom(keys[0], RefKeyFEV.CurrentFeatureID);
                    }
                    else
                        continue;
                }
                else
                    continue;
                // Reached only when one of the branches above set unkey.
                SetRefKeyToTopologyElement(unkey, keyPair.Key, true);
            }
        }
        /// <summary>
        /// Fills m_refKeyTopologyItems in three passes: each segment's step walks, then keys for
        /// the planar faces where walks stopped, then keys for remaining faces built from two
        /// segments' step positions. Adds nothing if InitialContours fails.
        /// </summary>
        private void AppendKeys()
        {
            if (!InitialContours())
                return;

            // Shared by all segments, so a face taken by one segment's walk is not taken again by
            // a later segment.
            List<MbFace> processedFaces = new List<MbFace>();

            foreach (var contour in contourSegData)
            {
                contour.InitialSteps(processedFaces);
                contour.SetKeys(AddRefKey);
            }

            // Each planar face where a base-side walk stopped, tagged with the contour index of
            // the segment that reached it; DistinctBy keeps the first segment's tag when several
            // reach the same face.
            List<Tuple<MbFace, long>> baseCommonFaces = contourSegData
                    .SelectMany(o=>o.m_commonBaseFaces.Select(m=> new Tuple<MbFace,long>(m, o.m_contourIndex)))
                    .DistinctBy(o => o.Item1.MPtr)
                    .ToList();

            List<Tuple<MbFace, long>> oppositeCommonFaces = contourSegData
                    .SelectMany(o => o.m_commonOppositeFaces.Select(m => new Tuple<MbFace, long>(m, o.m_contourIndex)))
                    .DistinctBy(o => o.Item1.MPtr)
                    .ToList();

            // Faces are keyed per contour: base-side faces with no extra data, opposite-side faces
            // with data 1, which CreateNewKey appends because it is above zero.
            foreach(var contourFaces in baseCommonFaces.GroupBy(o => o.Item2))
                SetCommonFaceKeys(contourFaces.Select(o=>o.Item1).ToList(), contourFaces.Key);

            foreach (var contourFaces in oppositeCommonFaces.GroupBy(o => o.Item2))
                SetCommonFaceKeys(contourFaces.Select(o => o.Item1).ToList(), contourFaces.Key, 1);

            // Removing claimed faces leaves only the faces that no walk reached or stopped on.
            m_faces.RemoveAll(o => baseCommonFaces.FindIndex(m => m.Item1.EqualsPtr(o)) >= 0);
            m_faces.RemoveAll(o => oppositeCommonFaces.FindIndex(m => m.Item1.EqualsPtr(o)) >= 0);

            m_faces.RemoveAll(o => processedFaces.FindIndex(m => m.EqualsPtr(o)) >= 0);

            // A remaining face gets a key only when exactly two segments border it through side
            // edges on one side.
            foreach (MbFace face in m_faces)
            {
                List<MbCurveEdge> faceEdges = face.GetAllEdges();
                List<long> stepIndexes = new List<long>();
                RefKeyFEV faceKey = GetKeyByUnifyingFace(faceEdges, out stepIndexes);
                if (faceKey != null)
                {
                    AddRefKey(face, faceKey);
                    // Only arc edges still without a candidate key are grouped; edges already
                    // keyed by a step keep those keys.
                    var edgesGroupArcs = GetGroupArcByCenter(faceEdges);
                    foreach (var groupArc in edgesGroupArcs)
                    {
                        // The search is limited to the two segments found for the face.
                        RefKeyFEV edgeKey = GetKeyByUnifyingEdge(groupArc, stepIndexes);
                        if (edgeKey != null)
                        {
                            // All arcs around one center share one key, split into one piece per
                            // arc in group order.
                            List<RefKeyFEV> falsKeys = GenerateSplitKeys(edgeKey, groupArc.Count);
                            for (int i = 0; i < groupArc.Count; i++)
                                AddRefKey(groupArc[i], falsKeys[i]);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Groups unkeyed circular-arc edges by center, in order of first appearance; lines and
        /// other curves are left out.
        /// </summary>
        private List<List<MbCurveEdge>> GetGroupArcByCenter(List<MbCurveEdge> faceEdges)
        {
            List<List<MbCurveEdge>> ret = new List<List<MbCurveEdge>>();
            List<Point3d> centers = new List<Point3d>();
            foreach(var faceEdge in faceEdges)
            {
                if (ItemRefKeyExist(faceEdge))
                    continue;
                var geom = faceEdge.GetEntityGeometry();
                if (geom.CircArc == null)
                    continue;
                // Centers are compared with Point3d's == operator.
                int index = centers.FindIndex(o => o == geom.CircArc.Center);
                if (index == -1)
                {
                    centers.Add(geom.CircArc.Center);
                    ret.Add(new List<MbCurveEdge> { faceEdge });
                }
                else
                    ret[index].Add(faceEdge);
            }
            return ret;
        }
        /// <summary>
        /// Looks for exactly two segments that each have a step with a side edge among faceEdges,
        /// first among base steps, then among opposite steps. When neither side gives exactly two
        /// matches, the face gets no key. stepIndexes receives the two segment indices for
        /// GetKeyByUnifyingEdge.
        /// </summary>
        private RefKeyFEV GetKeyByUnifyingFace(List<MbCurveEdge> faceEdges, out List<long> stepIndexes)
        {
            stepIndexes = new List<long>();
            List<uint> stack = new List<uint>();
            bool isBase = true;
            // Each segment reports its first base step whose side edges touch the face, or -1,
            // which is filtered out.
            List<Tuple<long, int>> sepParams = contourSegData.Select(o => 
                                                    new Tuple<long, int>(o.m_index, o.GetBaseStepIndexBySideEdges(faceEdges))).
                                                    Where(o => o.Item2 >= 0).ToList();
            // Opposite steps are searched only when the base search does not give exactly two
            // segments.
            if (sepParams.Count != 2)
            {
                sepParams = contourSegData.Select(o =>
                                                        new Tuple<long, int>(o.m_index, o.GetOppositeStepIndexBySideEdges(faceEdges))).
                                                        Where(o => o.Item2 >= 0).ToList();
                isBase = false;
            }

            if (sepParams.Count != 2)
            {
                return null;
            }
            stepIndexes.Add(sepParams[0].Item1);
            stepIndexes.Add(sepParams[1].Item1);
            // The stack holds the two segment indices, then the step index found in the first
            // segment. For example, segments 7 and 9 matching in base step 2 of segment 7 give 7,
            // 9, 2. Convert.ToUInt32 throws for a negative or too large value.
            stack.Add(Convert.ToUInt32(sepParams[0].Item1));
            stack.Add(Convert.ToUInt32(sepParams[1].Item1));
            stack.Add(Convert.ToUInt32(sepParams[0].Item2));
            RefKeyFEV key = CreateStackKey(RefKeyFEV.Topology.Face, stack, isBase);
            // These values are appended again after the ones CreateStackKey already wrote, so a
            // face key holds the side flag followed by the stack twice.
            foreach (uint data in stack)
                key.AppendData(data);

            return key;
        }

        /// <summary>
        /// Same search as GetKeyByUnifyingFace, but limited to the face's two segments and matching
        /// on shared side vertices instead of side edges; the result is a link key holding the side
        /// flag and the stack once.
        /// </summary>
        private RefKeyFEV GetKeyByUnifyingEdge(List<MbCurveEdge> arcEdges, List<long> segIndexes)
        {
            if (arcEdges == null || arcEdges.Count == 0)
                return null;
            List<uint> stack = new List<uint>();
            bool isBase = true;
            List<Tuple<long, int>> sepParams = contourSegData.Where(o=> segIndexes.Contains(o.m_index)).Select(o =>
                                                    new Tuple<long, int>(o.m_index, o.GetBaseStepIndexByVerticies(arcEdges))).
                                                    Where(o => o.Item2 >= 0).ToList();
            if (sepParams.Count != 2)
            {
                sepParams = contourSegData.Where(o => segIndexes.Contains(o.m_index)).Select(o =>
                                                        new Tuple<long, int>(o.m_index, o.GetOppositeStepIndexByVerticies(arcEdges))).
                                                        Where(o => o.Item2 >= 0).ToList();
                isBase = false;
            }

            if (sepParams.Count != 2)
                return null;

            stack.Add(Convert.ToUInt32(sepParams[0].Item1));
            stack.Add(Convert.ToUInt32(sepParams[1].Item1));
            stack.Add(Convert.ToUInt32(sepParams[0].Item2));
            return CreateStackKey(RefKeyFEV.Topology.TPLG_LINK, stack, isBase);
        }
        /// <summary>
        /// Builds a key for the current feature whose data starts with 0 for the base side or 1 for
        /// the opposite side, followed by the stack values in order; an empty stack yields a bare
        /// new key.
        /// </summary>
        private RefKeyFEV CreateStackKey(RefKeyFEV.Topology type, List<uint> stack, bool isBase)
        {
            RefKeyFEV key = new RefKeyFEV();
            if (stack == null || stack.Count == 0)
                return key;

            key.InitByFeatureID(type, RefKeyFEV.CurrentFeatureID);
            key.AppendData(isBase ? 0u : 1u);
            foreach (uint data in stack)
                key.AppendData(data);
            return key;
        }
        /// <summary>
        /// Gives each face of one contour its own piece of a single element key split faces.Count
        /// ways; a null or empty key leaves the faces without keys.
        /// </summary>
        private void SetCommonFaceKeys(List<MbFace> faces, long index, uint data = 0)
        {
            // CreateNewKey's Convert.ToInt32 throws when the contour index is outside the int
            // range.
            List<RefKeyFEV> splitKeys = GenerateSplitKeys(CreateNewKey(RefKeyFEV.Topology.Face, index, data), faces.Count);

            if (faces.Count > 1)
            {
                // Sorting by each face's closest edge to the origin fixes which split piece each
                // face receives.
                Point3d point = new Point3d(0, 0, 0);
                faces = faces.OrderBy(o => o.GetAllEdges().Min(m => m.GetEntityGeometry().DistanceTo(point))).ToList();
            }
            for (int i = 0; i < splitKeys.Count; i++)
                AddRefKey(faces[i], splitKeys[i]);
        }
        /// <summary>
        /// Projects the sketch curve onto a layer's face plane and returns the line edges parallel
        /// to the projection, with their distances to it rounded to 7 decimals so equal distances
        /// compare equal later; null if the projection is not a line.
        /// </summary>
        private Dictionary<MbCurveEdge, double> GetParallelCurvesWithDistance(List<MbCurveEdge> edges, Curve3d curve, Plane3d plane3d)
        {
            LineEnt3d line = curve.Project(plane3d, plane3d.Normal, Service.Tol3d) as LineEnt3d;
            if (line == null)
                return null;

            return edges.Where(o => m_baseEdgesGeometry[o].LineSeg != null).
                    Where(o => m_baseEdgesGeometry[o].LineSeg.IsParallelTo(line)).
                    ToDictionary(o=>o, o => Math.Round(m_baseEdgesGeometry[o].LineSeg.DistanceTo(line), 7));
        }
        /// <summary>
        /// Returns the arc edges concentric with the sketch arc projected onto the plane, or an
        /// empty list when the projection is not an arc.
        /// </summary>
        private List<MbCurveEdge> GetParalellArcLines(List<MbCurveEdge> edges, Curve3d curve, Plane3d plane3d)
        {
            CircArc3d circArc = curve.Project(plane3d, plane3d.Normal, Service.Tol3d) as CircArc3d;
            if (circArc == null)
                return new List<MbCurveEdge>();

            return edges.Where(o => m_baseEdgesGeometry[o].CircArc != null).
                    Where(o => m_baseEdgesGeometry[o].CircArc.Center == circArc.Center).
                    ToList();
        }

        /// <summary>
        /// Builds one ContourSegmentData per sketch segment. Within a loop each distinct vertex
        /// point is recorded with its persistent data. A segment's index is the data of its start
        /// point, and its contour index is the smallest data recorded for its polyline: vertices
        /// with data 4, 5 and 6 give segments indexed 4, 5 and 6, all in contour 4.
        /// </summary>
        private List<ContourSegmentData> GetIndexedContourCurves()
        {
            var contourSegmentData = new List<ContourSegmentData>();
            foreach (LocationLoops locationLoop in m_profile.GetContours(false))
            {
                var paramList = new List<Tuple<Point3d, long>>();
                foreach (var poly in locationLoop.GetAllContours())
                {
                    long polyIndex = 0;
                    for (int i = 0; i < poly.Vertices.Count; i++)
                    {
                        Point3d p = poly.Vertices[i].Point;
                        // A point shared by several polylines of a loop keeps the data of its
                        // first occurrence.
                        if (paramList.Find(o => o.Item1 == p) == null)
                        {
                            long k = poly.Vertices.GetVertexPersistentData((uint)i);
                            paramList.Add(new Tuple<Point3d, long>(p, k));
                            if (i == 0)
                                polyIndex = k;
                            else polyIndex = Math.Min(polyIndex, k);
                        }
                    }

                    for (int i = 0; i < poly.Segments.Count; i++)
                    {
                        var par = paramList.Find(o => o.Item1 == poly.Segments[i].StartPoint);
                        // A start point with no recorded data discards the whole result, so
                        // InitialContours then has no segment to match.
                        if (par == null)
                            return new List<ContourSegmentData>();
                        // A segment whose index is already taken, in this loop or an earlier one,
                        // is skipped.
                        if (contourSegmentData.Count(o => o.m_index == par.Item2) <= 0)
                        {
                            var segmentData = new ContourSegmentData(poly.Segments[i], m_profile.Plane, par.Item2, polyIndex);
                            contourSegmentData.Add(segmentData);
                        }
                    }
                }
            }
            return contourSegmentData;
        }
        /// <summary>
        /// Element key carrying the index as an int; data 0 means no extra data, so base-side and
        /// opposite-side keys of the same index differ only by the appended 1.
        /// </summary>
        private static RefKeyFEV CreateNewKey(RefKeyFEV.Topology topology, long elemIndex, uint data)
        {
            RefKeyFEV refKey = new RefKeyFEV();
            refKey.InitByElemID(topology, Convert.ToInt32(elemIndex));
            if (data > 0)
                refKey.AppendData(data);
            return refKey;
        }
        /// <summary>
        /// Key for the current feature that reuses reuseKey; as in CreateNewKey, data is appended
        /// only when above zero.
        /// </summary>
        private static RefKeyFEV CreateReuseKey(RefKeyFEV.Topology topology, RefKeyFEV reuseKey, uint data = 0)
        {
            RefKeyFEV refKey = new RefKeyFEV();
            refKey.InitByFeatureID(topology, RefKeyFEV.CurrentFeatureID);
            refKey.AppendReuse(reuseKey, RefKeyFEV.CurrentFeatureID);
            if (data > 0)
                refKey.AppendData(data);

            return refKey;
        }
        /// <summary>
        /// Treats a solid edge as following a sketch curve when its projection onto the sketch
        /// plane overlaps the sketch curve, or overlaps that curve offset in the plane by the
        /// measured distance to either side.
        /// </summary>
        private static bool CheckCurvesASimilar(Curve3d sketchCurve, Curve3d curve, Plane3d sketchPlane)
        {
            if (sketchCurve == null || curve == null || curve == sketchPlane)
                return false;
            Curve3d projCurve = curve.Project(sketchPlane, sketchPlane.Normal) as Curve3d;
            if (projCurve == null)
                return false;

            double offset = 0;
            if(!GetOffset(sketchCurve, projCurve, out offset))
                return false;

            // A direct overlap within Service.Tol3d counts as a match without trying offsets.
            EntityGeometry curveGeometyr = new EntityGeometry(sketchCurve);
            EntityGeometry projCurveGeometry = new EntityGeometry(projCurve);
            if(projCurveGeometry.CurvesOverlappingStatus(curveGeometyr, Service.Tol3d) != EntityGeometry.GeomOverlappingStatus.NotOverlapped)
                    return true;
            // Offsets of plus and minus the averaged distance cover an edge lying on either side
            // of the sketch curve; they are compared as NURBS approximations with the looser
            // tolerance 0.01.
            OffsetCurve3d positiveOffset = new OffsetCurve3d(sketchCurve, sketchPlane.Normal, offset);
            OffsetCurve3d negativeOffset = new OffsetCurve3d(sketchCurve, sketchPlane.Normal, -offset);
            var pCurve = positiveOffset.GetAsNURBs(0.001);
            var nCurve = negativeOffset.GetAsNURBs(0.001);
            var pGeometry = new EntityGeometry(pCurve);
            var nGeometry = new EntityGeometry(nCurve);
            Tolerance tolerance = new Tolerance(0.01);
            if (pGeometry.CurvesOverlappingStatus(projCurveGeometry, tolerance) != EntityGeometry.GeomOverlappingStatus.NotOverlapped)
                return true;
            if (nGeometry.CurvesOverlappingStatus(projCurveGeometry, tolerance) != EntityGeometry.GeomOverlappingStatus.NotOverlapped)
                return true;
            return false;
        }

        /// <summary>
        /// Estimates the distance between the projected curve and the sketch curve. At a random
        /// parameter, a plane through the curve point, with the first evaluated vector as its
        /// normal, is cut with the sketch curve, and the nearest cut point's distance is kept. Up
        /// to ten tries collect at most five samples, which are averaged; false means no try
        /// produced a sample.
        /// </summary>
        private static bool GetOffset(Curve3d sketchCurve, Curve3d projCurve, out double offset)
        {
            offset = 0;

            List<double> offests = new List<double>();
            var interval = projCurve.IntervalOfCurve;
            // Seeded from the tick count, so the sampled parameters, and with them the offset, can
            // differ between runs.
            Random rnd = new Random(Environment.TickCount);
            int repit = 0;
            // Tries with no evaluated vector or no cut point add no sample but still count toward
            // the ten.
            while (offests.Count < 5 && repit < 10)
            {
                repit++;
                double randomParameter = interval.Lower + rnd.NextDouble() * interval.Length;
                List<Vector3d> vectors = new List<Vector3d>();
                projCurve.EvalPoint(randomParameter, 1, out vectors);
                if (vectors.Count == 0)
                    continue;
                foreach (var vector in vectors)
                    if (vector.IsZeroLength())
                        break;

                var pnt = projCurve.EvalPoint(randomParameter);
                var plane = new Plane3d(pnt, vectors[0]);
                List <Point3d> points = new List<Point3d>();
                plane.Mcs_intersectWithCurve(sketchCurve, ref points, new Tolerance(0.00001));
                if (points.Count == 0)
                    continue;
                double dist = points.Min(o=>o.DistanceTo(pnt));
                offests.Add(dist);
            }

            bool ret = offests.Count > 0;
            if (ret)
                offset = offests.Average();
            return ret;
        }

        /// <summary>
        /// Keeps the edges whose curve follows the sketch curve according to CheckCurvesASimilar;
        /// edges without a curve are skipped.
        /// </summary>
        private static List<MbCurveEdge> GetCurvesASimilar(List<MbCurveEdge> edges, Curve3d sketchCurve, Plane3d sketchPlane)
        {
            var ret = new List<MbCurveEdge>();
            if (edges == null || edges.Count == 0 || sketchCurve == null)
                return ret;
            foreach (var edge in edges)
            {
                Curve3d curve = edge.GetEntityGeometry().AsCurve();
                if (curve == null)
                    continue;
                if(CheckCurvesASimilar(sketchCurve, curve, sketchPlane))
                    ret.Add(edge);
            }
            return ret;
        }
        /// <summary>
        /// Returns count keys of one split family: the given key itself first, then each next key
        /// split off the previous one. A count of zero or one still yields the single given key,
        /// and a null or empty key yields an empty list.
        /// </summary>
        private static List<RefKeyFEV> GenerateSplitKeys(RefKeyFEV key, int count)
        {
            List<RefKeyFEV> keys = new List<RefKeyFEV>();
            if (key == null || key.IsNull)
                return keys;

            keys.Add(key);
            RefKeyFEV preKey = key;
            for (uint i = 1; i < count; i++)
            {
                RefKeyFEV nextKey = null;
                preKey.Split(out nextKey, RefKeyFEV.CurrentFeatureID);
                keys.Add(nextKey);
                preKey = nextKey;
            }
            return keys;
        }

        /// <summary>
        /// Takes the unkeyed edges of keyed sheet faces and groups them into exactly two layers by
        /// the distance of their start vertex from the sketch plane. The layer with the smaller
        /// rounded distance seeds base edges and the other seeds opposite edges. Returns false when
        /// there are not two layers, when a layer's first edge lacks exactly one keyed face, or
        /// when a matched curve has no segment.
        /// </summary>
        private bool InitialContours()
        {
            var edges = m_faces.Where(o => o.IsSheetFace() && !o.GetRefKeyFEV().IsNull).
                                                SelectMany(o => o.GetAllEdges()).
                                                DistinctBy(o=>o.MPtr).
                                                Where(o=>o.GetRefKeyFEV().IsNull).
                                                ToList();
            // From here on, only faces without a key are candidates for new keys.
            m_faces = m_faces.Where(o => o.GetRefKeyFEV().IsNull).ToList();

            m_baseEdgesGeometry = edges.ToDictionary(o => o, o => o.GetEntityGeometry());
            // Rounding to 7 decimals puts edges at numerically the same distance into one group.
            var baseLayerEdges =  edges.GroupBy(o => Math.Round(m_profile.Plane.DistanceTo(o.begVertex.GetEntityGeometry().Point), 7)).OrderBy(o => o.Key).ToList();
            if (baseLayerEdges.Count() != 2)
                return false;
            contourSegData = GetIndexedContourCurves();

            for (int i = 0; i < baseLayerEdges.Count; i++)
            {
                var layerEdges = baseLayerEdges[i].ToList();
                // The one keyed face at the layer's first edge gives the plane onto which sketch
                // curves are projected for this layer.
                var faces = layerEdges.First().GetFaces().Where(o => !o.GetRefKeyFEV().IsNull).ToList();
                if (faces.Count != 1)
                    return false;
                Plane3d plane = faces[0].GetEntityGeometry().Plane;

                var parallelStraightEdges = new Dictionary<Curve3d, Dictionary<MbCurveEdge, double>>();
                var arcEdges = new Dictionary<Curve3d, List<MbCurveEdge>>();
                foreach (var sd in contourSegData)
                {
                    var geometry = new EntityGeometry(sd.m_line);
                    if (geometry.LineSeg != null)
                    {
                        var parallelLines = GetParallelCurvesWithDistance(layerEdges, sd.m_line, plane);
                        if (parallelLines.Count > 0)
                            parallelStraightEdges.Add(sd.m_line, parallelLines);
                    }
                    else if (geometry.CircArc != null)
                    {
                        var parallelArcs = GetParalellArcLines(layerEdges, sd.m_line, plane);
                        if (parallelArcs.Count > 0)
                            arcEdges.Add(sd.m_line, parallelArcs);
                    }
                    else
                    {
                        var segArcs = GetCurvesASimilar(layerEdges, sd.m_line, m_profile.Plane);
                        if (segArcs.Count > 0)
                            arcEdges.Add(sd.m_line, segArcs);
                    }
                }

                // Of all line matches in the layer, only edges at the smallest distance over every
                // sketch line are kept; distances 2.5 and 4 for one line and 2.5 for another keep
                // the 2.5 edges of both.
                if (parallelStraightEdges.Count > 0)
                {
                    double minTopDistance = parallelStraightEdges.Min(o => o.Value.Min(m => m.Value));

                    foreach (var parallelLine in parallelStraightEdges)
                    {
                        var lineEdges = parallelLine.Value.Where(o => o.Value == minTopDistance).Select(o => o.Key).ToList();
                        if (lineEdges.Count > 0)
                            arcEdges.Add(parallelLine.Key, lineEdges);
                    }
                }

                foreach (var pair in arcEdges)
                {
                    var contourSeg = contourSegData.Find(o => o.m_line.IsEqualTo(pair.Key));
                    if (contourSeg == null)
                        return false;
                    // Layer 0 feeds base edges and layer 1 opposite edges; a segment whose steps
                    // are already built ignores new edges.
                    if (i == 0)
                        contourSeg.SetBaseEdges(pair.Value);
                    else
                        contourSeg.SetOppositeEdges(pair.Value);
                    edges.RemoveAll(o => pair.Value.FindIndex(m => m.MPtr.Equals(o.MPtr)) >= 0);
                }
            }
            return true;
        }

        /// <summary>
        /// Appends a candidate key for an item and drops null or empty keys; entries are matched
        /// with EqualsPtr over all entries rather than with the dictionary's own lookup.
        /// </summary>
        private void AddRefKey(MbTopologyItem item, RefKeyFEV key)
        {
            if (item == null || key == null || key.IsNull)
                return;
            if (ItemRefKeyExist(item))
                m_refKeyTopologyItems.First(o => o.Key.EqualsPtr(item)).Value.Add(key);
            else
                m_refKeyTopologyItems.Add(item, new List<RefKeyFEV> { key });
        }
        /// <summary>
        /// True when the item already has a candidate key, compared by EqualsPtr.
        /// </summary>
        private bool ItemRefKeyExist(MbTopologyItem item)
        {
            if (item == null)
                return false;
            return m_refKeyTopologyItems.Count(o => o.Key.EqualsPtr(item)) > 0;
        }
        /// <summary>
        /// State of one sketch segment: its curve, index and contour index, plus two walks of
        /// Steps, one from the base-layer edges and one from the opposite-layer edges. SetBaseEdges
        /// and SetOppositeEdges seed the walks, InitialSteps runs them to the end, and SetKeys then
        /// keys every step in order.
        /// </summary>
        private class ContourSegmentData
        {
            public readonly Curve3d m_line;

            private readonly Plane3d m_plane;
            public readonly long m_index;
            public readonly long m_contourIndex;
            private List<Step> m_baseSteps = new List<Step>();
            private List<Step> m_oppositeSteps = new List<Step>();
            /// <summary>
            /// Edges the next step on each side starts from; an empty list means that side is
            /// finished.
            /// </summary>
            private List<MbCurveEdge> m_nextBaseEdges = new List<MbCurveEdge>();
            private List<MbCurveEdge> m_nextOppositeEdges = new List<MbCurveEdge>();
            /// <summary>
            /// Planar faces parallel to the sketch plane where a walk stopped; AppendKeys reads
            /// them to key them per contour.
            /// </summary>
            public List<MbFace> m_commonBaseFaces = new List<MbFace>();
            public List<MbFace> m_commonOppositeFaces = new List<MbFace>();

            public ContourSegmentData(Curve3d line, Plane3d plane, long index, long contourIndex)
            {
                m_line = line;
                m_plane = plane;
                m_index = index;
                m_contourIndex = contourIndex;
            }
            public void SetBaseEdges(List<MbCurveEdge> edges)
            {
                if (m_baseSteps.Count > 0)
                    return;
                m_nextBaseEdges = edges;
            }
            public void SetOppositeEdges(List<MbCurveEdge> edges)
            {
                if (m_oppositeSteps.Count > 0)
                    return;
                m_nextOppositeEdges = edges;
            }
            /// <summary>
            /// Advances each unfinished side by one step. When both sides are finished and ended on
            /// the same faces, only one side keeps them: the base side when it took fewer steps,
            /// otherwise the opposite side, so those faces are keyed once.
            /// </summary>
            private void ComputStep(List<MbFace> processedFaces)
            {
                if (processedFaces == null)
                    processedFaces = new List<MbFace>();
                if (m_nextBaseEdges.Count > 0)
                {
                    // The out argument replaces the common faces on each call, so they hold faces
                    // only after the step that ended this side.
                    var step = CreateNexStep(ref m_nextBaseEdges, processedFaces, out m_commonBaseFaces);
                    if (step != null)
                        m_baseSteps.Add(step);
                }
                if (m_nextOppositeEdges.Count > 0)
                {
                    var step = CreateNexStep(ref m_nextOppositeEdges, processedFaces, out m_commonOppositeFaces);
                    if (step != null)
                        m_oppositeSteps.Add(step);
                }
                if(IsReady && m_commonBaseFaces.Count > 0 && m_commonBaseFaces.Count == m_commonOppositeFaces.Count)
                {
                    List<MbRefItemPtr> basePtrs = m_commonBaseFaces.Select(o => o.MPtr).ToList();
                    List<MbRefItemPtr> oppositePtrs = m_commonOppositeFaces.Select(o => o.MPtr).ToList();
                    if(basePtrs.Except(oppositePtrs).Count() == 0)
                    {
                        if (m_baseSteps.Count < m_oppositeSteps.Count)
                            m_commonOppositeFaces = new List<MbFace>();
                        else
                            m_commonBaseFaces = new List<MbFace>();
                    }
                }
            }
            /// <summary>
            /// Runs steps until both sides have no next edges; this must come before SetKeys, which
            /// does nothing until then.
            /// </summary>
            public void InitialSteps(List<MbFace> processedFaces)
            {
                while (!IsReady)
                    ComputStep(processedFaces);
            }
            private bool IsReady => m_nextBaseEdges.Count == 0 && m_nextOppositeEdges.Count ==0;

            public void SetKeys(AddRefKey addKey)
            {
                if (!IsReady || addKey == null)
                    return;
                // Each side starts from a link key on the segment index, with data 0 for base (not
                // appended) and 1 for opposite; each step then hands on the key its FaceKeysSet
                // derived for the next step.
                var nextKey = StampRKAlgorithm.CreateNewKey(RefKeyFEV.Topology.TPLG_LINK, m_index, 0);
                foreach(var step in m_baseSteps)
                {
                    // The lambda adapts this class's AddRefKey delegate to Step's delegate type,
                    // which has the same signature.
                    step.SetKeys(nextKey, m_line, (a, b)=> { addKey.Invoke(a, b);});
                    nextKey = step.m_nextKey;
                }
                nextKey = StampRKAlgorithm.CreateNewKey(RefKeyFEV.Topology.TPLG_LINK, m_index, 1);
                foreach (var step in m_oppositeSteps)
                {
                    step.SetKeys(nextKey, m_line, (a, b) => { addKey.Invoke(a, b); });
                    nextKey = step.m_nextKey;
                }
            }
            /// <summary>
            /// Builds one step from the current edges and moves edges on to the next layer. For
            /// each edge, the first adjacent face not yet collected, not processed and without a
            /// key is taken. If the first such face is a plane parallel to the sketch plane, the
            /// walk stops: those faces become CommonFaces, the step gets no faces, and edges is
            /// emptied. Otherwise the faces are marked processed, and the next edges are the faces'
            /// other edges that continue the current edge's shape.
            /// </summary>
            private Step CreateNexStep(ref List<MbCurveEdge> edges, List<MbFace> processedFaces, out List<MbFace> CommonFaces)
            {
                CommonFaces = new List<MbFace>();
                if (edges == null || edges.Count == 0 || processedFaces == null)
                    return null;

                var faces = new List<MbFace>();
                for (int i = 0; i < edges.Count; i++)
                {
                    var buf = edges[i].GetFaces().
                                         Where(o => faces.FindIndex(m => m.EqualsPtr(o)) < 0).
                                         Where(o => processedFaces.FindIndex(m => m.EqualsPtr(o)) < 0).
                                         Where(o => o.GetRefKeyFEV().IsNull).
                                         ToList();
                    if (buf.Count > 0)
                        faces.Add(buf[0]);
                }

                // With no free face, no next edges are found, so the step is recorded without
                // faces and the side ends.
                if (faces.Count > 0)
                {
                    EntityGeometry geometry = faces[0].GetEntityGeometry();
                    if(geometry.Plane != null && geometry.Plane.IsParallelTo(m_plane, Service.Tol3d))
                    {
                        CommonFaces = faces;
                        Step ret = new Step(edges, new List<MbFace>());
                        edges = new List<MbCurveEdge>();
                        return ret;
                    }
                }
                
                // Edges of the current layer are excluded, so the next layer does not repeat them.
                List<MbRefItemPtr> edgesPtr = edges.Select(o=>o.MPtr).ToList();
                List<MbCurveEdge> nextEdges = faces.SelectMany(o => o.GetAllEdges()).
                                        DistinctBy(o => o.MPtr).
                                        Where(o=> edgesPtr.FindIndex(m=>m.Equals(o.MPtr)) < 0).
                                        ToList();
                EntityGeometry entityGeometry = edges[0].GetEntityGeometry();
                var arcs = new List<MbCurveEdge>();
                // A line layer continues with parallel lines; when there are several, all must lie
                // at one rounded distance from the infinite line through the first current edge,
                // or the walk ends here.
                if(entityGeometry.LineSeg != null)
                {
                    arcs = nextEdges.Select(o => new Tuple<MbCurveEdge, EntityGeometry>(o, o.GetEntityGeometry())).
                                        Where(o=>o.Item2.LineSeg != null).
                                        Where(o => o.Item2.LineSeg.IsParallelTo(entityGeometry.LineSeg)).
                                        Select(o=>o.Item1).
                                        ToList();
                    if (arcs.Count > 1)
                    {
                        LineSeg3d base_line = entityGeometry.LineSeg;
                        Line3d baseLine = new Line3d(base_line.StartPoint, base_line.EndPoint);
                        int dist_count = arcs.Select(o =>o.GetEntityGeometry().LineSeg).
                                                Where(o => o != null).
                                                Select(o => Math.Round(((Curve3d)o).DistanceTo(baseLine), 7)).
                                                GroupBy(o=>o).
                                                Count();
                        if (dist_count != 1)
                            arcs.Clear();
                    }
                }
                else if (entityGeometry.CircArc != null)
                {
                    // An arc layer continues with arcs whose centers, projected onto the sketch
                    // plane, coincide with the projected center of the first current edge.
                    Point3d center = entityGeometry.CircArc.Center.Project(m_plane, m_plane.Normal);
                    arcs = nextEdges.Select(o => new Tuple<MbCurveEdge, EntityGeometry>(o, o.GetEntityGeometry())).
                                            Where(o=>o.Item2.CircArc != null).
                                            Where(o => o.Item2.CircArc.Center.Project(m_plane, m_plane.Normal) == center).
                                            Select(o=>o.Item1).
                                            ToList();
                }
                else
                    arcs = GetCurvesASimilar(nextEdges, m_line, m_plane);
                // Faces recorded here are excluded from every later step of every segment.
                processedFaces.AddRange(faces);

                Step step = new Step(edges, faces);
                edges = arcs;
                return step;
            }
            /// <summary>
            /// Index of the first base step whose side edges include any of the given edges, or -1;
            /// side edges exist only after SetKeys.
            /// </summary>
            public int GetBaseStepIndexBySideEdges(List<MbCurveEdge> edges)
            {
                return m_baseSteps.FindIndex(o => o.SideEdgeExists(edges));
            }
            public int GetOppositeStepIndexBySideEdges(List<MbCurveEdge> edges)
            {
                return m_oppositeSteps.FindIndex(o => o.SideEdgeExists(edges));
            }
            /// <summary>
            /// Index of the first base step with a side vertex at an end of any given edge, or -1.
            /// </summary>
            public int GetBaseStepIndexByVerticies(List<MbCurveEdge> edges)
            {
                return m_baseSteps.FindIndex(o => o.VerticiesExists(edges));
            }
            public int GetOppositeStepIndexByVerticies(List<MbCurveEdge> edges)
            {
                return m_oppositeSteps.FindIndex(o => o.VerticiesExists(edges));
            }
            /// <summary>
            /// One layer of a walk: the edges reached, the faces between them and the next layer,
            /// and, after SetKeys, the side vertices and the side edges leading onward.
            /// </summary>
            private class Step
            {
                public List<MbCurveEdge> m_edges;
                public List<MbFace> m_faces;
                public List<MbCurveEdge> m_sideEdges = new List<MbCurveEdge>();
                private List<MbVertex> m_sideVertices = new List<MbVertex>();
                public RefKeyFEV m_nextKey;

                public Step(List<MbCurveEdge> edges, List<MbFace> faces)
                {
                    m_edges = edges;
                    m_faces = faces;
                }
                /// <summary>
                /// Parameter of the point on the sketch curve nearest the vertex, or -1 if none is
                /// found.
                /// </summary>
                private double GetNormalParameter(Curve3d sketchCurve, MbVertex vertex)
                {
                    var po = new Point3dOnCurve();
                    if (sketchCurve.GetNormalPoint(vertex.GetEntityGeometry().Point, out po))
                        return po.Parameter;
                    return -1;
                }
                /// <summary>
                /// Puts vertices, edges and faces in a fixed order along the sketch curve, so the
                /// i-th key always lands on the same item. For an arc, items sort by distance to
                /// the arc's start, and only the first and last vertex are kept. For other curves,
                /// vertices whose rounded normal parameter is above zero are dropped, and edges and
                /// faces sort by normal parameter.
                /// </summary>
                private void OrderTopologyItems(Curve3d sketchCurve)
                {
                    if(m_sideVertices.Count > 1)
                    {
                        if (sketchCurve.Type == GeEntityId.GEENT3D_CIRC_ARC)
                        {
                            m_sideVertices = m_sideVertices.OrderBy(n => n.GetEntityGeometry().DistanceTo(sketchCurve.StartPoint)).ToList();
                            if(m_sideVertices.Count > 0)
                                m_sideVertices = new List<MbVertex> { m_sideVertices.First(), m_sideVertices.Last() };
                        }
                        else m_sideVertices.RemoveAll(o => Math.Round(GetNormalParameter(sketchCurve, o), 7) > 0);
                        
                    }
                    if(m_edges.Count > 1)
                    {
                        if (sketchCurve.Type == GeEntityId.GEENT3D_CIRC_ARC)
                            m_edges = m_edges.OrderBy(n => n.GetEntityGeometry().DistanceTo(sketchCurve.StartPoint)).ToList();
                        else m_edges = m_edges.OrderBy(n => GetNormalParameter(sketchCurve, n.begVertex)).ToList();
                    }
                    if (m_faces.Count > 1)
                    {
                        if (sketchCurve.Type == GeEntityId.GEENT3D_CIRC_ARC)
                            m_faces = m_faces.OrderBy(o => o.GetAllEdges().Min(m => m.GetEntityGeometry().DistanceTo(sketchCurve.StartPoint))).ToList();
                        else m_faces = m_faces.OrderBy(o => o.GetAllEdges().Min(m => GetNormalParameter(sketchCurve, m.begVertex))).ToList();
                    }
                }
                public void SetKeys(RefKeyFEV baseKey, Curve3d sketchCurve, AddRefKey addKey)
                {
                    if (addKey == null || baseKey == null || baseKey.IsNull)
                        return;

                    // Side vertices start as the distinct ends of this layer's edges.
                    m_sideVertices = m_edges.SelectMany(o => new List<MbVertex> { o.begVertex, o.endVertex }).
                                                DistinctBy(o => o.MPtr).
                                                ToList();

                    OrderTopologyItems(sketchCurve);

                    // All keys of this step derive from baseKey: the edges get baseKey split
                    // edge-count ways, vertices get numbered reuse keys, faces get a split reuse
                    // face key, and m_nextEdgeKey seeds the next step.
                    var keys = new FaceKeysSet(baseKey, m_edges.Count, m_faces.Count, m_sideVertices.Count);

                    m_nextKey = keys.m_nextEdgeKey;
                    for (int i = 0; i < m_edges.Count; i++)
                        addKey.Invoke(m_edges[i], keys.m_edgeSplitKeys[i]);

                    // Edges of the step's faces other than the layer edges; those touching exactly
                    // one side vertex are side edges leading from this layer toward the next.
                    var arcEdges = m_faces.SelectMany(o => o.GetAllEdges()).
                                                    DistinctBy(o => o.MPtr).
                                                    Where(o => m_edges.FindIndex(m => m.EqualsPtr(o)) < 0).
                                                    ToList();
                    var sideVertexParam = new Dictionary<MbVertex, MbCurveEdge>();
                    foreach (var edge in arcEdges)
                    {
                        var startVertex = m_sideVertices.Find(m => m.EqualsPtr(edge.begVertex));
                        var endVertex = m_sideVertices.Find(m => m.EqualsPtr(edge.endVertex));
                        if (startVertex == null && endVertex == null)
                            continue;
                        if (startVertex != null && endVertex != null)
                            continue;

                        // Each side edge is stored under the side vertex it touches.
                        sideVertexParam.Add(startVertex == null? endVertex : startVertex, edge);

                    }

                    // Vertex keys follow the ordered side vertices by position.
                    for (int i = 0; i < m_sideVertices.Count; i++)
                    {
                        addKey.Invoke(m_sideVertices[i], keys.m_vertexKeys[i]);

                        MbCurveEdge arcEdge = null;
                        if (sideVertexParam.TryGetValue(m_sideVertices[i], out arcEdge))
                        {
                            // A side edge gets a link key reusing its vertex's key, and is
                            // recorded so GetKeyByUnifyingFace can find this step from a face's
                            // edges.
                            addKey.Invoke(arcEdge, CreateReuseKey(RefKeyFEV.Topology.TPLG_LINK, keys.m_vertexKeys[i]));
                            m_sideEdges.Add(arcEdge);
                        }
                    }
                    
                    // Faces take their split keys in the order set by OrderTopologyItems.
                    for (int i = 0; i < m_faces.Count; i++)
                        addKey.Invoke(m_faces[i], keys.m_faceSplitKeys[i]);
                }
                /// <summary>
                /// True if any side edge is among the given edges, compared by EqualsPtr.
                /// </summary>
                public bool SideEdgeExists(List<MbCurveEdge> edges)
                {
                    return m_sideEdges.Exists(o => edges.FindIndex(m => m.EqualsPtr(o)) >= 0);
                }
                /// <summary>
                /// True if any side vertex is an end of any given edge.
                /// </summary>
                public bool VerticiesExists(List<MbCurveEdge> edges)
                {
                    List<MbVertex> verticies = edges.SelectMany(o => new List<MbVertex> { o.begVertex, o.endVertex }).ToList();
                    return m_sideVertices.Exists(o => verticies.FindIndex(m=>m.EqualsPtr(o)) >= 0);
                }

                /// <summary>
                /// Derives all keys of one step from a link key. With zero edges, or a key that is
                /// null, empty or not a link key, the split lists and m_nextEdgeKey stay null; the
                /// next step's SetKeys then returns early.
                /// </summary>
                private class FaceKeysSet
                {
                    public readonly RefKeyFEV m_nextEdgeKey;
                    public readonly List<RefKeyFEV> m_vertexKeys = new List<RefKeyFEV>();
                    public readonly List<RefKeyFEV> m_edgeSplitKeys;
                    public readonly List<RefKeyFEV> m_faceSplitKeys;

                    public FaceKeysSet(RefKeyFEV key, int edgeCount, int faceCount, int vertexCount)
                    {
                        if (edgeCount == 0)
                            return;

                        if (key == null || key.IsNull || key.TopologyType != RefKeyFEV.Topology.TPLG_LINK)
                            return;
                        // The next step's link key reuses this one, so consecutive layers form a
                        // chain of keys.
                        m_nextEdgeKey = StampRKAlgorithm.CreateReuseKey(RefKeyFEV.Topology.TPLG_LINK, key);

                        // i + 1 keeps each vertex's data above zero, so CreateReuseKey always
                        // appends it: three vertices get 1, 2 and 3.
                        for (uint i = 0; i < vertexCount; i++)
                            m_vertexKeys.Add(StampRKAlgorithm.CreateReuseKey(RefKeyFEV.Topology.Vertex, key, i + 1));

                        m_faceSplitKeys = StampRKAlgorithm.GenerateSplitKeys(StampRKAlgorithm.CreateReuseKey(RefKeyFEV.Topology.Face, key), faceCount);
                        m_edgeSplitKeys = StampRKAlgorithm.GenerateSplitKeys(key, edgeCount);
                    }
                }
                /// <summary>
                /// Step's own callback type, supplied by ContourSegmentData.SetKeys through a
                /// lambda.
                /// </summary>
                public delegate void AddRefKey(MbTopologyItem item, RefKeyFEV key);
            }
            /// <summary>
            /// Callback that records a candidate key for an item; AppendKeys passes
            /// StampRKAlgorithm.AddRefKey through it.
            /// </summary>
            public delegate void AddRefKey(MbTopologyItem item, RefKeyFEV key);
        }
    }
}
