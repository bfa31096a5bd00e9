/*
 * Assigns reference keys to the faces, edges and vertices of a solid built from a sketch, working
 * outward from each straight sketch segment. The constructor gathers the solid's faces, the sketch
 * plane and the sketch's line segments with their GS markers. StartAlgorithm turns every unkeyed
 * edge of already keyed sheet faces into CurveData. Each sketch line then gets a Segment that
 * claims overlapping, parallel and side curves and walks across adjacent faces in up to two Steps
 * per side. All segments share one CurveData list, whose m_isUse flags stop a curve from being
 * claimed twice, and one processedFaces list, so faces taken earlier are not keyed again. Keys are
 * only collected through AddRefKey, which keeps the first key per item, and they are written at
 * the end only to items that still lack one.
 */
using VelleVel.Extensions;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Each sketch segment owns eight consecutive element ids starting at its GS marker times
    /// eight. For example, marker 3 gives ids 24 to 31: the base placement keys start at 24 and the
    /// opposite placement keys at 28.
    /// </summary>
    internal class JalousieRKAlgorithm : RKAlgorithmBase
    {
        /// <summary>
        /// Wraps one edge together with its projection onto the sketch plane, so that edges at any
        /// height can be compared in the plane with sketch segments and with each other.
        /// </summary>
        private class CurveData
        {
            public readonly MbCurveEdge m_curve;
            private readonly EntityGeometry m_curveGeom;
            /// <summary>
            /// Projected geometry; for a base curve it is the edge geometry itself.
            /// </summary>
            private readonly EntityGeometry m_projCurveGeom;
            private readonly Curve3d m_projCurve;
            /// <summary>
            /// Sketch plane; its normal is the rotation axis used in GetParallelDistance.
            /// </summary>
            private Plane3d m_plane;

            /// <summary>
            /// Set when the edge has no curve geometry or its projection fails. Segment filters
            /// such curves out, and isParallel returns false for them.
            /// </summary>
            public readonly bool m_isError;
            /// <summary>
            /// True when the edge ends on the sketch plane.
            /// </summary>
            public readonly bool m_isBase;
            /// <summary>
            /// Shared claim flag: once a segment or its placement data takes this curve, later
            /// segments skip it, because all of them read the same list.
            /// </summary>
            public bool m_isUse;

            public CurveData(MbCurveEdge curve, Plane3d plane)
            {
                m_curve = curve;
                m_plane = plane;
                m_curveGeom = m_curve.GetEntityGeometry();
                Curve3d curve3d = m_curveGeom.AsCurve();
                m_isError = curve3d == null;
                if (m_isError)
                    return;

                // Only the end point is tested, after rounding to seven decimals, so a distance of
                // 4e-8 counts as on the plane and 2e-7 does not.
                m_isBase = Math.Round(plane.DistanceTo(curve3d.EndPoint), 7) == 0;
                if (m_isBase)
                {
                    // A curve already on the plane is its own projection, so nothing is projected.
                    m_projCurveGeom = m_curveGeom;
                    m_projCurve = curve3d;
                    return;
                }

                // Projects along the plane normal; a result that is not a Curve3d marks the curve
                // as an error.
                m_projCurve = curve3d.Project(plane, plane.Normal, Service.Tol3d) as Curve3d;
                if (m_projCurve == null)
                {
                    m_isError = true;
                    return;
                }

                m_projCurveGeom = new EntityGeometry(m_projCurve);
            }

            /// <summary>
            /// True for any overlap status other than NoOverlap, measured with the 3D tolerance
            /// between the projected curve and the sketch segment.
            /// </summary>
            public bool Overlapping(EntityGeometry segmentGeometry)
                => m_projCurveGeom.CurvesOverlappingStatus(segmentGeometry, Service.Tol3d) != OverlapCurveInfo.Status.NoOverlap;

            /// <summary>
            /// Tells whether either end of the edge is one of the two vertices. A null vertex or an
            /// already used curve gives false, so side curves are found only when both reference
            /// vertices exist.
            /// </summary>
            public bool ContainsVertex(MbVertex vertex1, MbVertex vertex2)
            {
                if (vertex1 == null
                    || vertex2 == null
                    || m_isUse)
                    return false;

                return m_curve.begVertex.EqualsPtr(vertex1)
                    || m_curve.endVertex.EqualsPtr(vertex1)
                    || m_curve.begVertex.EqualsPtr(vertex2)
                    || m_curve.endVertex.EqualsPtr(vertex2);
            }

            /// <summary>
            /// Returns the distance from the midpoint of the projected line to the segment,
            /// measured perpendicular to the segment on the side chosen by reverse and rounded to
            /// round decimals. It returns -1 when either geometry is not a line, when the lines are
            /// not parallel, or when the segment is not reached that way.
            /// </summary>
            public double GetParallelDistance(EntityGeometry segment, bool reverse, int round)
            {
                if (m_projCurveGeom.LineSeg == null
                || segment.LineSeg == null)
                    return -1;

                if (!m_projCurveGeom.LineSeg.IsParallelTo(segment.LineSeg))
                    return -1;

                double angle = Math.PI / 2;
                if (reverse)
                    angle = -angle;

                // The segment direction turned a quarter turn about the plane normal; reverse
                // flips the turn and so chooses which side of the segment is searched.
                Vector3d dir = segment.GetDirection().RotateBy(angle, m_plane.Normal);
                Line3d line = new Line3d(m_projCurveGeom.LineSeg.MidPoint, dir);
                line.GetClosestPointTo(segment.LineSeg, out Point3dOnCurve p1, out Point3dOnCurve p2);
                if (p1.Parameter < 0 || p2.Parameter < 0)
                    return -1;

                double distP1 = p1.Pnt3d.DistanceTo(m_projCurveGeom.LineSeg.MidPoint);
                double distP2 = p2.Pnt3d.DistanceTo(m_projCurveGeom.LineSeg.MidPoint);

                // Both distances agree to seven decimals when the closest point on the segment
                // lies on the perpendicular itself. For example, a midpoint 5 units from a segment
                // that runs past the foot gives 5 and 5. A segment that ends short of the foot
                // yields an endpoint that is farther away, and the result is -1.
                if ((Math.Round(distP1, 7)
                - Math.Round(distP2, 7)) != 0)
                    return -1;

                return Math.Round(distP1, round);
            }

            /// <summary>
            /// Lines count as parallel by direction only. Arcs match when their centers are equal,
            /// which also covers concentric arcs of different radius. Mixed types, or an error on
            /// either side, give false.
            /// </summary>
            public bool isParallel(CurveData curveData)
            {
                if (curveData.m_isError
                    || this.m_isError)
                    return false;

                if (curveData.m_projCurveGeom.LineSeg != null
                    && this.m_projCurveGeom.LineSeg != null)
                    return curveData.m_projCurveGeom.LineSeg.IsParallelTo(this.m_projCurveGeom.LineSeg);

                if (curveData.m_projCurveGeom.CircArc != null
                    && this.m_projCurveGeom.CircArc != null)
                    return curveData.m_projCurveGeom.CircArc.Center == this.m_projCurveGeom.CircArc.Center;

                return false;
            }

            public override string ToString()
                => this.m_isUse.ToString();
        }

        /// <summary>
        /// One sketch line segment, with the curves on the sketch plane (base) and off it
        /// (opposite) that belong to it, plus the chains of steps that walk across the faces next
        /// to each group.
        /// </summary>
        private class Segment
        {
            /// <summary>
            /// Has the same signature as SegPlacementData.AddRefKey but is a distinct delegate
            /// type, so InitialSteps wraps the callback in lambdas to pass it on.
            /// </summary>
            public delegate void AddRefKey(MbTopologyItem item, RefKeyFEV key);
            private AddRefKey DoAddRefKey;

            private readonly EntityGeometry m_segGeom;
            private readonly Curve3d m_segCurve;
            private readonly int m_elemIndex;
            private SegPlacementData m_baseData;
            private SegPlacementData m_oppositeData;
            private readonly bool m_reverse;

            /// <summary>
            /// Leaves both placement data null when the geometry is null or not a curve. The two
            /// InitialData calls run in this order, so curves on the plane are claimed before
            /// curves off it. The shared list is passed by ref, but only the flags of its elements
            /// change.
            /// </summary>
            public Segment(EntityGeometry segGeom, long elemIndex, bool reverse, ref List<CurveData> curveData)
            {
                if (segGeom == null)
                    return;

                m_segGeom = segGeom;
                m_segCurve = m_segGeom.AsCurve();
                if (m_segCurve == null)
                    return;

                // Convert.ToInt32 throws for a marker outside the int range.
                m_elemIndex = Convert.ToInt32(elemIndex);
                m_reverse = reverse;
                m_baseData = InitialData(ref curveData, true);
                m_oppositeData = InitialData(ref curveData, false);
            }

            /// <summary>
            /// Claims curves of one kind for this segment: those on the plane when isBase is true,
            /// otherwise those off it. It takes the curves that overlap the segment, the nearest
            /// group of parallel curves beside it, and the side curves that touch the end vertices
            /// of those two groups.
            /// </summary>
            private SegPlacementData InitialData(ref List<CurveData> curveData, bool isBase)
            {
                SegPlacementData segPlacementData = new SegPlacementData();

                // Candidates are taken once, before any flag changes, so the later queries still
                // see curves claimed during this call and depend on the m_isUse tests in their
                // lambdas.
                List<CurveData> baseCurves = curveData.Where(o => o.m_isBase == isBase
                    && o.m_isUse == false
                    && o.m_isError == false)
                    .ToList();

                segPlacementData.m_baseCurves = baseCurves.Where(o => o.Overlapping(m_segGeom))
                    .ToList();

                foreach (CurveData data in segPlacementData.m_baseCurves)
                    data.m_isUse = true;

                // Each candidate's perpendicular distance, rounded to seven decimals, is used as a
                // group key. Only positive distances count, and only the nearest group is kept.
                // For example, distances 2.5, 2.5 and 4 give two opposite curves at 2.5.
                List<IGrouping<double, Tuple<double, CurveData>>> oppositeCurves = baseCurves.Select(o => new Tuple<double, CurveData>(o.GetParallelDistance(m_segGeom, m_reverse, 7), o))
                    .Where(o => o.Item1 > 0)
                    .GroupBy(o => o.Item1)
                    .OrderBy(o => o.Key)
                    .ToList();

                if (oppositeCurves.Count > 0)
                {
                    segPlacementData.m_oppositeCurves = oppositeCurves.First()
                        .Select(o => o.Item2)
                        .ToList();

                    foreach (CurveData data in segPlacementData.m_oppositeCurves)
                        data.m_isUse = true;
                }

                // The begin and end vertices of each group are its nearest and farthest vertices
                // from the segment's start point.
                SetVertex(segPlacementData.m_baseCurves, out segPlacementData.m_begVertex, out segPlacementData.m_endVertex);
                SetVertex(segPlacementData.m_oppositeCurves, out segPlacementData.m_begOppositeVertex, out segPlacementData.m_endOppositeVertex);

                // Both side lists are built before either is marked as used, so a curve that
                // touches both a begin vertex and an end vertex lands in both lists.
                segPlacementData.m_begSideCurves = baseCurves.FindAll(o => o.m_isUse == false
                && o.ContainsVertex(segPlacementData.m_begVertex, segPlacementData.m_begOppositeVertex));

                segPlacementData.m_endSideCurves = baseCurves.FindAll(o => o.m_isUse == false
                && o.ContainsVertex(segPlacementData.m_endVertex, segPlacementData.m_endOppositeVertex));

                foreach (CurveData data in segPlacementData.m_begSideCurves)
                    data.m_isUse = true;

                foreach (CurveData data in segPlacementData.m_endSideCurves)
                    data.m_isUse = true;

                return segPlacementData;
            }

            /// <summary>
            /// Collects the distinct vertices of the curves by MPtr and orders them by distance
            /// from the segment start. A null or empty list, or fewer than two vertices, leaves
            /// both outputs null.
            /// </summary>
            public void SetVertex(List<CurveData> curves, out MbVertex begVertex, out MbVertex endVertex)
            {
                begVertex = null;
                endVertex = null;
                if (curves == null
                    || curves.Count == 0)
                    return;

                List<MbVertex> vertices = curves.SelectMany(o => o.m_curve.GetVertices())
                    .DistinctBy(o => o.MPtr)
                    .OrderBy(o => o.GetEntityGeometry().Point.DistanceTo(m_segCurve.StartPoint))
                    .ToList();

                if (vertices.Count < 2)
                    return;

                begVertex = vertices.First();
                endVertex = vertices.Last();
            }

            /// <summary>
            /// Runs only when a callback is given. The order matters: the base chain claims faces
            /// before the opposite chain, and step keys are appended before shared faces, side
            /// faces and hole faces. Every later pass skips faces already in processedFaces, and
            /// AddRefKey keeps the first key per item.
            /// </summary>
            public void InitialSteps(List<MbFace> processedFaces, Plane3d place, AddRefKey OnAddRefKey)
            {
                if (OnAddRefKey == null)
                    return;

                DoAddRefKey = OnAddRefKey;
                m_baseData.ComputSteps(processedFaces, place);
                m_oppositeData.ComputSteps(processedFaces, place);

                // For example, element index 3 gives 24: the base chain keys use 24 to 27 with
                // data 0 and the opposite chain keys use 28 to 31 with data 1.
                int index = m_elemIndex * 8;
                m_baseData.AppendKeys(index, 0, (s, e) => OnAddRefKey.Invoke(s, e));
                m_oppositeData.AppendKeys(index + 4, 1, (s, e) => OnAddRefKey.Invoke(s, e));

                // Faces shared by the last steps of both chains get id index+2. Side faces shared
                // by both chains get index+1 on the begin side and index+3 on the end side.
                SetLastCommonFaceKeys(processedFaces, index + 2);
                SetSideCommonFaces(processedFaces, m_baseData.GetBegSideFaces(), m_oppositeData.GetBegSideFaces(), index + 1);
                SetSideCommonFaces(processedFaces, m_baseData.GetEndSideFaces(), m_oppositeData.GetEndSideFaces(), index + 3);

                // The remaining side faces of each step follow at index+1 and index+3 for the base
                // chain and at index+5 and index+7 for the opposite chain, told apart by their
                // data values.
                m_baseData.AppendSideFaceKeys(processedFaces, index + 1, 0);
                m_oppositeData.AppendSideFaceKeys(processedFaces, index + 5, 1);

                // Unclaimed, unkeyed faces next to the base curves and the base side curves are
                // keyed with data 1 at index+4, index+5 and index+7.
                SetHoleFaceKeys(processedFaces, m_baseData.m_baseCurves, index + 4);
                SetHoleFaceKeys(processedFaces, m_baseData.m_begSideCurves, index + 4 + 1);
                SetHoleFaceKeys(processedFaces, m_baseData.m_endSideCurves, index + 4 + 3);
            }

            /// <summary>
            /// Marks the unclaimed, unkeyed faces next to the curves as processed and splits one
            /// key over them. Faces are not made distinct here, so a face next to two of the curves
            /// appears twice and keeps only the first of its split keys.
            /// </summary>
            private void SetHoleFaceKeys(List<MbFace> processedFaces, List<CurveData> curveDatas, int index)
            {
                List<MbFace> faces = curveDatas.SelectMany(o => o.m_curve.GetFaces())
                    .Where(o => processedFaces.FindIndex(oo => oo.EqualsPtr(o)) < 0)
                    .Where(o => o.GetRefKeyFEV().IsNull)
                    .ToList();

                if (faces.Count == 0)
                    return;

                processedFaces.AddRange(faces);
                RefKeyFEV refKey = CreateNewKey(RefKeyFEV.Topology.FACE, index, 1);
                SetKeyOnItems(faces.Select(o => (MbTopologyItem)o).ToList(), refKey);
            }

            /// <summary>
            /// Faces next to the last step's opposite curves of both chains, where the two walks
            /// meet, get one split key without data.
            /// </summary>
            private void SetLastCommonFaceKeys(List<MbFace> processedFaces, int index)
            {
                List<MbFace> baseFaces = m_baseData.GetLastStepFaces();
                List<MbFace> oppositeFaces = m_oppositeData.GetLastStepFaces();

                List<MbFace> commonFaces = baseFaces.FindAll(o => oppositeFaces.FindIndex(oo => oo.EqualsPtr(o)) >= 0);
                if (commonFaces.Count == 0)
                    return;

                processedFaces.AddRange(commonFaces);
                RefKeyFEV refKey = CreateNewKey(RefKeyFEV.Topology.FACE, index, 0);
                SetKeyOnItems(commonFaces.Select(o => (MbTopologyItem)o).ToList(), refKey);
            }

            /// <summary>
            /// Hands out one split key per item, in list order, through the stored callback; it
            /// does nothing before InitialSteps has stored that callback.
            /// </summary>
            public void SetKeyOnItems(List<MbTopologyItem> items, RefKeyFEV key)
            {
                if (DoAddRefKey == null
                    || items == null
                    || items.Count == 0
                    || key == null
                    || key.IsNull)
                    return;

                List<RefKeyFEV> refKeyFEVs = GenerateSplitKeys(key, items.Count);
                for (int i = 0; i < refKeyFEVs.Count; i++)
                    DoAddRefKey.Invoke(items[i], refKeyFEVs[i]);
            }
            /// <summary>
            /// Faces reached from the side curves of both chains that are not yet processed and
            /// have no key receive one split key.
            /// </summary>
            private void SetSideCommonFaces(List<MbFace> processedFaces, List<MbFace> baseFaces, List<MbFace> oppositeFaces, int index)
            {
                List<MbFace> unprocessedCommonFaces = baseFaces.Where(o => oppositeFaces.FindIndex(oo => oo.EqualsPtr(o)) >= 0)
                    .Where(o => processedFaces.FindIndex(oo => oo.EqualsPtr(o)) < 0)
                    .Where(o => o.GetRefKeyFEV().IsNull)
                    .ToList();

                if (unprocessedCommonFaces.Count == 0)
                    return;

                processedFaces.AddRange(unprocessedCommonFaces);
                RefKeyFEV refKey = CreateNewKey(RefKeyFEV.Topology.FACE, index, 0);
                SetKeyOnItems(unprocessedCommonFaces.Select(o => (MbTopologyItem)o).ToList(), refKey);
            }

            /// <summary>
            /// Placement of one kind of curve (base or opposite) for a segment, together with the
            /// chain of steps that walks from its parallel curves across the adjacent faces.
            /// </summary>
            private class SegPlacementData
            {
                public delegate void AddRefKey(MbTopologyItem item, RefKeyFEV key);
                private AddRefKey DoAddRefKey;

                /// <summary>
                /// Nearest and farthest vertices of the overlapping curves and of the parallel
                /// curves, measured from the segment start.
                /// </summary>
                public MbVertex m_begVertex;
                public MbVertex m_endVertex;
                public MbVertex m_begOppositeVertex;
                public MbVertex m_endOppositeVertex;

                public List<CurveData> m_baseCurves = new List<CurveData>();
                public List<CurveData> m_oppositeCurves = new List<CurveData>();
                public List<CurveData> m_begSideCurves = new List<CurveData>();
                public List<CurveData> m_endSideCurves = new List<CurveData>();

                /// <summary>
                /// Filled by ComputSteps and read by AppendKeys and the face queries.
                /// </summary>
                private List<Step> m_steps = new List<Step>();

                public SegPlacementData() { }

                /// <summary>
                /// The first step starts from this placement's parallel curves, and each later step
                /// from the previous step's opposite curves. A failed step is dropped and ends the
                /// walk. Otherwise the walk stops after a step that ends on a planar face, or after
                /// two steps.
                /// </summary>
                public void ComputSteps(List<MbFace> processedFaces, Plane3d place)
                {
                    do
                    {
                        Step curStep;
                        if (m_steps.Count > 0)
                            curStep = new Step(m_steps.Last(), processedFaces, place);
                        else
                            curStep = new Step(this.m_oppositeCurves, m_begOppositeVertex, m_endOppositeVertex, processedFaces, place);

                        if (curStep.m_isError)
                            break;
                        m_steps.Add(curStep);
                    } while (m_steps.Last().m_isEnd == false
                    && m_steps.Count != 2);
                }

                /// <summary>
                /// Also stores DoAddRefKey, which AppendSideFaceKeys and SetKeyOnItems need, so
                /// this must run before them.
                /// </summary>
                public void AppendKeys(int index, uint appendData, AddRefKey OnAddRefKey)
                {
                    if (OnAddRefKey == null
                       || m_steps.Count == 0)
                        return;

                    DoAddRefKey = OnAddRefKey;
                    RefKeyFEV k1 = null, k2 = null, k3 = null;
                    for (int stepIndex = 0; stepIndex < m_steps.Count; stepIndex++)
                    {
                        Step step = m_steps[stepIndex];
                        // Only the first step gets fresh element keys: an edge key at index+2 and
                        // vertex keys at index+3 and index+2. Later steps use keys derived from
                        // these.
                        if (stepIndex == 0)
                        {
                            k1 = CreateNewKey(RefKeyFEV.Topology.EDGE, index + 2, appendData);
                            k2 = CreateNewKey(RefKeyFEV.Topology.VERTEX, index + 3, appendData);
                            k3 = CreateNewKey(RefKeyFEV.Topology.VERTEX, index + 2, appendData);
                        }

                        // The reuse keys for side edges and faces are made from the current keys
                        // before those keys advance, so each step's side edges and faces trace
                        // back to that step's edge and vertex keys.
                        var tempK1 = CreateReuseKey(RefKeyFEV.Topology.EDGE, k1, appendData);
                        var tempK2 = CreateReuseKey(RefKeyFEV.Topology.EDGE, k2, appendData);
                        var tempK3 = CreateReuseKey(RefKeyFEV.Topology.EDGE, k3, appendData);
                        var tempK4 = CreateReuseKey(RefKeyFEV.Topology.FACE, k1, appendData);

                        DoAddRefKey.Invoke(step.m_begVertex, k2);
                        DoAddRefKey.Invoke(step.m_endVertex, k3);

                        SetKeyOnItems(step.m_curves.Select(o => (MbTopologyItem)o.m_curve).ToList(), k1);
                        SetKeyOnItems(step.m_begSideCurves.Select(o => (MbTopologyItem)o.m_curve).ToList(), tempK2);
                        SetKeyOnItems(step.m_endSideCurves.Select(o => (MbTopologyItem)o.m_curve).ToList(), tempK3);
                        SetKeyOnItems(step.m_faces.Select(o => (MbTopologyItem)o).ToList(), tempK4);

                        // Advances the chain: the next step's curves get a reuse key of this
                        // step's edge key, and its vertices get reuse keys of this step's vertex
                        // keys. For example, the second step's begin vertex is keyed by a reuse of
                        // the first step's begin vertex key.
                        k1 = tempK1;
                        k2 = CreateReuseKey(RefKeyFEV.Topology.VERTEX, k2, 0);
                        k3 = CreateReuseKey(RefKeyFEV.Topology.VERTEX, k3, 0);

                        // Only the last step keys its opposite curves and vertices, using keys
                        // advanced once more.
                        if (stepIndex != m_steps.Count - 1)
                            continue;

                        SetKeyOnItems(step.m_oppositeCurves.Select(o => (MbTopologyItem)o.m_curve).ToList(), k1);
                        DoAddRefKey.Invoke(step.m_begOppositeVertex, k2);
                        DoAddRefKey.Invoke(step.m_endOppositeVertex, k3);
                    }

                    // The placement's own curves and vertices get fresh keys without data: the
                    // overlapping curves get edge id index, the side curves edge ids index+1 and
                    // index+3, and the begin and end vertices vertex ids index and index+1.
                    var kBegHole = CreateNewKey(RefKeyFEV.Topology.VERTEX, index, 0);
                    var kEndHole = CreateNewKey(RefKeyFEV.Topology.VERTEX, index + 1, 0);
                    var kHoleFace = CreateNewKey(RefKeyFEV.Topology.EDGE, index, 0);
                    var kBegHoleFace = CreateNewKey(RefKeyFEV.Topology.EDGE, index + 1, 0);
                    var kEndHoleFace = CreateNewKey(RefKeyFEV.Topology.EDGE, index + 3, 0);

                    SetKeyOnItems(m_baseCurves.Select(o => (MbTopologyItem)o.m_curve).ToList(), kHoleFace);
                    SetKeyOnItems(m_begSideCurves.Select(o => (MbTopologyItem)o.m_curve).ToList(), kBegHoleFace);
                    SetKeyOnItems(m_endSideCurves.Select(o => (MbTopologyItem)o.m_curve).ToList(), kEndHoleFace);

                    DoAddRefKey.Invoke(m_begVertex, kBegHole);
                    DoAddRefKey.Invoke(m_endVertex, kEndHole);
                }

                /// <summary>
                /// For each step, faces next to its side curves that no earlier pass took get a
                /// face key at index on the begin side or at index+2 on the end side. The key
                /// carries appendData and the step number, but zero items are dropped, so base step
                /// 1 carries just 1 while opposite step 1 carries 1 and 1.
                /// </summary>
                public void AppendSideFaceKeys(List<MbFace> processedFaces, int index, uint appendData)
                {
                    if (DoAddRefKey == null || m_steps.Count == 0)
                        return;

                    for (int i = 0; i < m_steps.Count; i++)
                    {
                        List<MbFace> begSideFaces = m_steps[i].m_begSideCurves.SelectMany(o => o.m_curve.GetFaces())
                            .Where(o => processedFaces.FindIndex(oo => oo.EqualsPtr(o)) < 0)
                            .DistinctBy(o => o.MPtr)
                            .ToList();

                        if (begSideFaces.Count > 0)
                        {
                            processedFaces.AddRange(begSideFaces);
                            RefKeyFEV refKeyFEV = CreateNewKey(RefKeyFEV.Topology.FACE, index, new List<uint> { appendData, Convert.ToUInt16(i + 1) });
                            SetKeyOnItems(begSideFaces.Select(o => (MbTopologyItem)o).ToList(), refKeyFEV);
                        }

                        List<MbFace> endSideFaces = m_steps[i].m_endSideCurves.SelectMany(o => o.m_curve.GetFaces())
                            .Where(o => processedFaces.FindIndex(oo => oo.EqualsPtr(o)) < 0)
                            .DistinctBy(o => o.MPtr)
                            .ToList();

                        if (endSideFaces.Count <= 0)
                            continue;

                        processedFaces.AddRange(endSideFaces);
                        RefKeyFEV keyFEV = CreateNewKey(RefKeyFEV.Topology.FACE, index + 2, new List<uint> { appendData, Convert.ToUInt16(i + 1) });
                        SetKeyOnItems(endSideFaces.Select(o => (MbTopologyItem)o).ToList(), keyFEV);
                    }
                }


                public void SetKeyOnItems(List<MbTopologyItem> items, RefKeyFEV key)
                {
                    if (DoAddRefKey == null
                        || items == null
                        || items.Count == 0
                        || key == null
                        || key.IsNull)
                        return;

                    List<RefKeyFEV> refKeyFEVs = GenerateSplitKeys(key, items.Count);
                    for (int i = 0; i < refKeyFEVs.Count; i++)
                        DoAddRefKey.Invoke(items[i], refKeyFEVs[i]);
                }

                /// <summary>
                /// Faces next to the last step's opposite curves, distinct by MPtr; the list is
                /// empty when no step was built.
                /// </summary>
                public List<MbFace> GetLastStepFaces()
                {
                    if (m_steps.Count == 0)
                        return new List<MbFace>();

                    return m_steps.Last().m_oppositeCurves.SelectMany(o => o.m_curve.GetFaces())
                        .DistinctBy(o => o.MPtr)
                        .ToList();
                }

                /// <summary>
                /// Faces next to the begin side curves of all steps, used to find the faces that
                /// both chains share.
                /// </summary>
                public List<MbFace> GetBegSideFaces()
                {
                    return m_steps.SelectMany(o => o.m_begSideCurves)
                        .SelectMany(o => o.m_curve.GetFaces())
                        .DistinctBy(o => o.MPtr)
                        .ToList();
                }

                public List<MbFace> GetEndSideFaces()
                {
                    return m_steps.SelectMany(o => o.m_endSideCurves)
                         .SelectMany(o => o.m_curve.GetFaces())
                         .DistinctBy(o => o.MPtr)
                         .ToList();
                }

                /// <summary>
                /// One stage of the walk: the faces next to a set of curves, and the parallel
                /// curves, vertices and side curves found on the far side of those faces.
                /// </summary>
                private class Step
                {
                    public MbVertex m_begVertex;
                    public MbVertex m_endVertex;
                    public MbVertex m_begOppositeVertex;
                    public MbVertex m_endOppositeVertex;

                    public bool m_isEnd;
                    public bool m_isError;

                    public List<CurveData> m_curves = new List<CurveData>();
                    public List<CurveData> m_oppositeCurves = new List<CurveData>();
                    public List<CurveData> m_begSideCurves = new List<CurveData>();
                    public List<CurveData> m_endSideCurves = new List<CurveData>();
                    public List<MbFace> m_faces = new List<MbFace>();

                    /// <summary>
                    /// Starts the walk from a placement's parallel curves and their vertices.
                    /// </summary>
                    public Step(List<CurveData> curves, MbVertex begVertex, MbVertex endVertex, List<MbFace> processedFaces, Plane3d place)
                    {
                        m_curves = curves;
                        m_begVertex = begVertex;
                        m_endVertex = endVertex;
                        m_isError = Initial(processedFaces, place);
                    }

                    /// <summary>
                    /// Continues from where the previous step ended.
                    /// </summary>
                    public Step(Step prevStep, List<MbFace> processedFaces, Plane3d place)
                    {
                        m_curves = prevStep.m_oppositeCurves;
                        m_begVertex = prevStep.m_begOppositeVertex;
                        m_endVertex = prevStep.m_endOppositeVertex;
                        m_isError = Initial(processedFaces, place);
                    }

                    /// <summary>
                    /// Returns true on failure: there are no curves, or no face next to them is
                    /// both unprocessed and unkeyed. On success it claims those faces and looks for
                    /// opposite curves. Finding none is not a failure, but it leaves the next step
                    /// without curves.
                    /// </summary>
                    private bool Initial(List<MbFace> processedFaces, Plane3d plane)
                    {
                        if (m_curves == null
                            || m_curves.Count == 0)
                            return true;

                        m_faces = m_curves.SelectMany(o => o.m_curve.GetFaces())
                            .DistinctBy(o => o.MPtr)
                            .Where(o => processedFaces.FindIndex(oo => oo.EqualsPtr(o)) < 0)
                            .Where(o => o.GetRefKeyFEV().IsNull)
                            .ToList();
                        if (m_faces.Count == 0)
                            return true;

                        processedFaces.AddRange(m_faces);
                        // Only the first face decides whether the walk has reached a planar face.
                        m_isEnd = m_faces[0].GetEntityGeometry().Plane != null;
                        // Candidate curves are all edges of the claimed faces other than the
                        // current curves. They are wrapped afresh against the plane, so their use
                        // flags start clear.
                        List<CurveData> curveDatas = m_faces.SelectMany(o => o.GetAllEdges())
                        .Where(o => m_curves.FindIndex(oo => oo.m_curve.EqualsPtr(o)) < 0)
                        .Select(o => new CurveData(o, plane))
                        .ToList();

                        // Opposite curves are those parallel to the first current curve: by
                        // direction for lines, by shared center for arcs.
                        m_oppositeCurves = curveDatas.Where(o => o.isParallel(m_curves[0])).ToList();
                        if (m_oppositeCurves.Count == 0)
                            return false;

                        // The opposite vertices are the nearest and the farthest of their distinct
                        // vertices from this step's begin vertex.
                        List<MbVertex> vertices = m_oppositeCurves.SelectMany(o => o.m_curve.GetVertices())
                            .DistinctBy(o => o.MPtr)
                            .OrderBy(o => o.DistanceToPoint(m_begVertex.cartPoint))
                            .ToList();

                        m_begOppositeVertex = vertices.First();
                        m_endOppositeVertex = vertices.Last();

                        // Side curves are the remaining candidates that touch the begin pair or
                        // the end pair of vertices; if a vertex of a pair is null, the matching
                        // list stays empty.
                        curveDatas = curveDatas.Where(o => m_oppositeCurves.FindIndex(oo => oo.m_curve.EqualsPtr(o.m_curve)) < 0).ToList();
                        m_begSideCurves = curveDatas.Where(o => o.ContainsVertex(m_begVertex, m_begOppositeVertex)).ToList();
                        m_endSideCurves = curveDatas.Where(o => o.ContainsVertex(m_endVertex, m_endOppositeVertex)).ToList();

                        return false;
                    }
                }
            }
        }


        /// <summary>
        /// Sketch plane; all curves are projected onto it.
        /// </summary>
        private Plane3d m_plane;
        /// <summary>
        /// Side flag from the caller; InitialSegments may flip it for each segment.
        /// </summary>
        private bool m_reverse;

        /// <summary>
        /// Straight sketch segments mapped to their GS markers, which become element indices.
        /// </summary>
        private Dictionary<EntityGeometry, int> m_segments = new Dictionary<EntityGeometry, int>();
        /// <summary>
        /// Keys gathered during the walk, one per item; StartAlgorithm writes them out.
        /// </summary>
        private Dictionary<MbTopologyItem, RefKeyFEV> m_refKeyTopologyItems = new Dictionary<MbTopologyItem, RefKeyFEV>();

        /// <summary>
        /// All faces of the new solid.
        /// </summary>
        private List<MbFace> m_faces = new List<MbFace>();
        /// <summary>
        /// When the solid, the container or the sketch is missing, no segment is collected, so no
        /// segment is processed later and nothing is keyed.
        /// </summary>
        public JalousieRKAlgorithm(MbSolid newSolid, SketchContainer container, bool reverse) : base(newSolid)
        {

            if (newSolid == null || container == null)
                return;

            m_reverse = reverse;
            newSolid.GetFaces(m_faces);
            PlanarSketch sketch = container.GetSketch();
            if (sketch == null)
                return;

            m_plane = sketch.Plane;
            var segments = sketch.GetAllItemsGeometry(false);
            foreach (KeyValuePair<McObjectId, EntityGeometry> data in segments)
            {
                // Исключен контур проекции эскиза
                if (data.Key.IdentifiesObjectOfType<ProjectionSketchEnt>())
                    continue;

                // Сегменты только в виде отрезков
                if (data.Value.LineSeg == null)
                    continue;

                // Dictionary.Add throws when the same geometry key is added twice.
                m_segments.Add(data.Value, data.Value.GSMarker);
            }
        }

        /// <summary>
        /// Keys are written only after all segments have run, and only onto items that still have
        /// no key.
        /// </summary>
        protected override void StartAlgorithm()
        {
            InitialSegments();

            foreach (KeyValuePair<MbTopologyItem, RefKeyFEV> keyValuePair in m_refKeyTopologyItems)
            {
                if (keyValuePair.Key.GetRefKeyFEV().IsNull)
                    SetRefKeyToTopologyElement(keyValuePair.Value, keyValuePair.Key, true);
            }
        }

        /// <summary>
        /// The starting curves are the unkeyed edges of sheet faces that already carry a key, each
        /// edge taken once by MPtr.
        /// </summary>
        private void InitialSegments()
        {
            List<CurveData> curveDatas = m_faces.Where(o => o.IsSheetFace()
            && !o.GetRefKeyFEV().IsNull)
                .SelectMany(o => o.GetAllEdges())
                .DistinctBy(o => o.MPtr)
                .Where(o => o.GetRefKeyFEV().IsNull)
                .Select(o => new CurveData(o, m_plane))
                .ToList();

            // Shared by every segment, so a face claimed by one segment is not keyed again by the
            // next.
            List<MbFace> processedFaces = new List<MbFace>();
            Vector3d prevDir = new Vector3d();
            double prevDirLen = 0;
            // True only until the first segment records its direction.
            bool reverse = true;

            foreach (KeyValuePair<EntityGeometry, int> data in m_segments)
            {
                // Если сегментов несколько, нужно следить за направлением эскиза
                bool curReverse = m_reverse;
                // Each later segment is compared with the first segment's direction, not with the
                // one before it, and a negative cosine flips the side. For example, with a first
                // direction of (1,0,0), a direction of (-1,0,0) gives -1 and flips; (0,1,0) gives
                // 0 and keeps m_reverse.
                var curDir = data.Key.LineSeg.Direction;
                var curDirLen = Math.Sqrt(Math.Pow(curDir.X, 2) + Math.Pow(curDir.Y, 2) + Math.Pow(curDir.Z, 2));
                if (reverse == true)
                {
                    prevDir = curDir;
                    prevDirLen = curDirLen;
                    reverse = false;
                }
                else if ((prevDir.X * curDir.X + prevDir.Y * curDir.Y + prevDir.Z * curDir.Z) / (prevDirLen * curDirLen) < 0)
                {
                    curReverse = !curReverse;
                }

                // Creating the segment already claims curves in curveDatas, so segments that come
                // earlier in the dictionary's enumeration take precedence.
                Segment seg = new Segment(data.Key, data.Value, curReverse, ref curveDatas);

                seg.InitialSteps(processedFaces, m_plane, AddRefKey);
            }
        }

        /// <summary>
        /// Data 0 appends nothing, so the default gives a plain element key.
        /// </summary>
        private static RefKeyFEV CreateNewKey(RefKeyFEV.Topology topology, int elemIndex, uint data = 0)
        {
            RefKeyFEV refKeyFEV = new RefKeyFEV();
            refKeyFEV.InitByElemID(topology, elemIndex);
            if (data > 0)
                refKeyFEV.AppendData(data);

            return refKeyFEV;
        }

        /// <summary>
        /// Appends each nonzero item in order and skips zeros.
        /// </summary>
        private static RefKeyFEV CreateNewKey(RefKeyFEV.Topology topology, long elemIndex, List<uint> data)
        {
            RefKeyFEV refKeyREV = new RefKeyFEV();
            refKeyREV.InitByElemID(topology, Convert.ToInt32(elemIndex));

            foreach (uint dataItem in data)
                if (dataItem > 0)
                    refKeyREV.AppendData(dataItem);
            return refKeyREV;
        }

        /// <summary>
        /// Builds a key for the current feature that refers back to reuseKey, with optional nonzero
        /// data.
        /// </summary>
        private static RefKeyFEV CreateReuseKey(RefKeyFEV.Topology topology, RefKeyFEV reuseKey, uint data = 0)
        {
            RefKeyFEV refKeyFEV = new RefKeyFEV();
            refKeyFEV.InitByFeatureID(topology, RefKeyFEV.CurrentFeatureID);
            refKeyFEV.AppendReuse(reuseKey, RefKeyFEV.CurrentFeatureID);
            if (data > 0)
                refKeyFEV.AppendData(data);

            return refKeyFEV;
        }

        /// <summary>
        /// Returns count keys: the key itself, then each further key split from the one before. For
        /// example, count 3 gives the key, its split and the split of that split. A null or empty
        /// key gives an empty list, and a count of 0 or 1 gives only the key.
        /// </summary>
        private static List<RefKeyFEV> GenerateSplitKeys(RefKeyFEV key, int count)
        {
            List<RefKeyFEV> refKeyFEVs = new List<RefKeyFEV>();
            if (key == null || key.IsNull)
                return refKeyFEVs;

            refKeyFEVs.Add(key);
            RefKeyFEV refKeyFEV1 = key;
            for (uint index = 1; index < count; ++index)
            {
                RefKeyFEV refKeyFEV2 = null;
                refKeyFEV1.Split(out refKeyFEV2, RefKeyFEV.CurrentFeatureID);
                refKeyFEVs.Add(refKeyFEV2);
                refKeyFEV1 = refKeyFEV2;
            }

            return refKeyFEVs;
        }

        /// <summary>
        /// Ignores null items and null or empty keys. An item that already has a pending key keeps
        /// it, so the first assignment wins.
        /// </summary>
        private void AddRefKey(MbTopologyItem item, RefKeyFEV key)
        {
            if (item == null || key == null || key.IsNull)
                return;

            if (!ItemRefKeyExist(item))
                m_refKeyTopologyItems.Add(item, key);
        }

        /// <summary>
        /// Matches by EqualsPtr across all entries instead of using the dictionary's own key
        /// lookup.
        /// </summary>
        private bool ItemRefKeyExist(MbTopologyItem item)
        {
            if (item == null)
                return false;

            return m_refKeyTopologyItems.Count(o => o.Key.EqualsPtr(item)) > 0;
        }
    }
}
