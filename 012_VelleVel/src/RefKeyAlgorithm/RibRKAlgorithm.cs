/*
 * Assigns reference keys to unkeyed faces, edges and vertices of a solid around a bend edge whose
 * adjacent bend face has BendSpline geometry. The constructor splits the unkeyed edges of keyed
 * faces into closed contours and builds one RibData per contour. Each RibData sorts its contour
 * into minor and major centre edges, two middle edges parallel to the axis and the frame edges
 * left over, then walks the band of faces between the middle edges. StartAlgorithm has each valid
 * RibData fill one shared item-to-key dictionary and writes every entry to the solid. Most keys
 * reuse keys placed earlier, so step order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BelneNor;
using NetC3D.Geometry;
using Pelvira;
using Pelvira.Geometry;
using static Pelvira.Mc3D.Service;
using Pelvira.Customization;
using Pelvira.RefKeyTableExporting;
using VelleVel.Extensions;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Works in two phases. The constructor only analyses geometry and stores the RibData objects
    /// that passed. StartAlgorithm later turns them into keys. A rejected bend edge or contour
    /// leaves ribDatas empty or shorter, so StartAlgorithm then writes nothing for it.
    /// </summary>
    internal class RibRKAlgorithm : RKAlgorithmBase
    {
        /// <summary>
        /// Holds at most two entries, one per closed contour found by GetClosedContours, and only
        /// those whose m_isOk was set by the RibData constructor.
        /// </summary>
        private List<RibData> ribDatas = new List<RibData>();

        #region данные
        /// <summary>
        /// Describes one closed contour around the bend. It records the two straight edges parallel
        /// to the axis (the middle edges), the centre edge of each side between them (minor and
        /// major edge), the frame edges left over, and the chain of faces from the minor middle
        /// edge to the major middle edge. All analysis runs in the constructor; GetTopologyAndKeys
        /// then turns that layout into keys.
        /// </summary>
        private class RibData
        {
            /// <summary>
            /// Views one face of the band from a straight base edge. The single edge parallel to it
            /// is the opposite edge. The edges linking the two are split into the chain leaving the
            /// base edge's begin vertex (m_begEdges) and the chain leaving its end vertex
            /// (m_endEdges). m_isOk is set only when that split succeeded.
            /// </summary>
            private class FaceData
            {
                public MbFace m_face;

                public EdgeData m_baseEdge;

                public EdgeData m_oppositeEdge;

                public List<EdgeData> m_begEdges = new List<EdgeData>();

                public List<EdgeData> m_endEdges = new List<EdgeData>();

                public bool m_isOk;

                /// <summary>
                /// Starts the band from a given edge, in practice the minor middle edge, whose
                /// m_face is the face to analyse.
                /// </summary>
                public FaceData(EdgeData data)
                {
                    Initial(data);
                }

                /// <summary>
                /// Steps to the next face of the band. It takes the face on the other side of
                /// data's opposite edge and analyses it with that edge as base, keeping the same
                /// begin and end vertices so chains keep one orientation across faces. It leaves
                /// m_isOk false if the opposite edge is not straight or is not shared by exactly
                /// one other face.
                /// </summary>
                public FaceData(FaceData data)
                {
                    var oppositeEdgeLineSeg = data.m_oppositeEdge.m_edge.GetEntityGeometry();
                    if (oppositeEdgeLineSeg is null)
                        return;

                    if (oppositeEdgeLineSeg.LineSeg is null)
                        return;

                    // A boundary edge with no other face, or an edge with several other faces,
                    // stops the walk here.
                    var facesList = data.m_oppositeEdge.m_edge.GetFaces().Where(o => !o.EqualsPtr(data.m_face)).ToList();
                    if (facesList.Count != 1)
                        return;

                    var edgeData = new EdgeData(facesList[0],
                                                data.m_oppositeEdge.m_edge,
                                                data.m_oppositeEdge.m_begVertex,
                                                data.m_oppositeEdge.m_endVertex);

                    this.Initial(edgeData);
                    // These assignments run even when Initial returned early, so a failed FaceData
                    // still records the face and edge it was built from.
                    m_face = facesList[0];
                    m_baseEdge = data.m_oppositeEdge;
                }

                /// <summary>
                /// Requires the base edge to be a straight segment and exactly one other straight
                /// edge of the face to be parallel to it; otherwise it returns with m_isOk false.
                /// The remaining edges are then chained vertex to vertex from each end of the base
                /// edge. The opposite edge has already left the pool, so each chain stops at the
                /// vertex where it meets the opposite edge.
                /// </summary>
                private void Initial(EdgeData data)
                {
                    var baseEdgeLineSeg = data.m_edge.GetEntityGeometry();
                    if (baseEdgeLineSeg is null)
                        return;

                    var line3d = baseEdgeLineSeg.LineSeg;
                    if (line3d is null)
                        return;

                    m_face = data.m_face;
                    m_baseEdge = data;

                    var otherEdges = this.m_face.GetAllEdges().Where(o => !o.EqualsPtr(m_baseEdge.m_edge)).ToList();

                    // Edges without a straight segment get a null Item2 and drop out here, so a
                    // curved edge is never chosen as the opposite edge.
                    var listParallel = otherEdges.Select(o => new Tuple<MbCurveEdge, LineSeg3d>(o, o.GetEntityGeometry().LineSeg))
                        .Where(o => o.Item2 != null && o.Item2.IsParallelTo(line3d))
                        .Select(o => o.Item1).ToList();

                    // With no parallel edge, or with two or more, the face stays unresolved.
                    if (listParallel.Count != 1)
                        return;

                    var oppositeEdge = listParallel[0];

                    otherEdges.Remove(oppositeEdge);

                    var buffBegVertex = m_baseEdge.m_begVertex;
                    // Each step removes the edge touching the current vertex and moves to its
                    // other vertex. Example: base v1-v2, opposite v3-v4, sides v1-v4 and v2-v3.
                    // This loop takes v1-v4 (begin v1, end v4), finds nothing more at v4 and
                    // stops; the second loop takes v2-v3.
                    while (otherEdges.Count > 0)
                    {
                        var lastEdge = otherEdges.Find(o => o.ContaintVertex(buffBegVertex));
                        if (lastEdge is null)
                            break;

                        otherEdges.Remove(lastEdge);

                        var oppositeVertex = lastEdge.GetOppositeVertexPtr(buffBegVertex);
                        if (oppositeVertex is null)
                            return;

                        // The EdgeData records the walking direction: m_begVertex is the vertex
                        // nearer the base edge, m_endVertex the farther one.
                        var newEdgeData = new EdgeData(data.m_face, lastEdge, buffBegVertex, oppositeVertex);

                        buffBegVertex = oppositeVertex;

                        m_begEdges.Add(newEdgeData);
                    }

                    // The second walk only sees what the first left in otherEdges, so an edge
                    // joins at most one of the two chains.
                    buffBegVertex = m_baseEdge.m_endVertex;
                    while (otherEdges.Count > 0)
                    {
                        var lastEdge = otherEdges.Find(o => o.ContaintVertex(buffBegVertex));
                        if (lastEdge is null)
                            break;

                        otherEdges.Remove(lastEdge);

                        var oppositeVertex = lastEdge.GetOppositeVertexPtr(buffBegVertex);
                        if (oppositeVertex is null)
                            return;

                        var newEdgeData = new EdgeData(data.m_face, lastEdge, buffBegVertex, oppositeVertex);

                        buffBegVertex = oppositeVertex;

                        m_endEdges.Add(newEdgeData);
                    }

                    // Orients the opposite edge by the chain ends: it begins where m_begEdges
                    // finishes and ends where m_endEdges finishes, so base and opposite edges run
                    // the same way. In the rectangle example the opposite edge becomes v4-v3.
                    m_oppositeEdge = new EdgeData(data.m_face,
                                            oppositeEdge,
                                            m_begEdges.Last().m_endVertex,
                                            m_endEdges.Last().m_endVertex);

                    this.m_isOk = true;
                }
            }

            /// <summary>
            /// Pairs an edge with the face it is considered in and with explicit begin and end
            /// vertices. These vertices may differ from the edge's own orientation, because walks
            /// record them in the order they were reached.
            /// </summary>
            private class EdgeData
            {
                public readonly MbFace m_face;

                public readonly MbCurveEdge m_edge;

                public readonly MbVertex m_begVertex;

                public readonly MbVertex m_endVertex;

                public EdgeData(MbFace face, MbCurveEdge edge, MbVertex begVertex, MbVertex endVertex)
                {
                    m_face = face;
                    m_edge = edge;
                    m_begVertex = begVertex;
                    m_endVertex = endVertex;
                }

                /// <summary>
                /// Takes the edge's own vertex order and picks the first adjacent face whose ref
                /// key IsNull. m_face stays null if every adjacent face already has a key.
                /// </summary>
                public EdgeData(MbCurveEdge edge)
                {
                    m_edge = edge;
                    m_begVertex = (MbVertex)edge.begVertex;
                    m_endVertex = (MbVertex)edge.endVertex;
                    m_face = edge.GetFaces().Find(o => o.GetRefKeyFEV().IsNull);
                }
            }

            /// <summary>
            /// Set only at the end of the RibData constructor, after all four analysis steps
            /// succeeded; GetTopologyAndKeys does nothing while it is false.
            /// </summary>
            public readonly bool m_isOk;

            /// <summary>
            /// True when the minor edge's midpoint lies on the bend face within Tol3d.EqualPoint.
            /// It picks the index block for fresh keys: edges and vertices start at 0 instead of
            /// 10, faces at 0 instead of 3.
            /// </summary>
            private bool m_isBase;

            /// <summary>
            /// The minor side's frame edges before its centre edge go here, and those after it go
            /// to m_majorBegFrames. m_minorEndFrames and m_majorEndFrames split the major side the
            /// same way. All four are filled through the out parameters of InitMiddleEdges.
            /// </summary>
            private List<EdgeData> m_minorBegFrames = new List<EdgeData>();

            private List<EdgeData> m_minorEndFrames = new List<EdgeData>();

            private List<EdgeData> m_majorBegFrames = new List<EdgeData>();

            private List<EdgeData> m_majorEndFrames = new List<EdgeData>();

            /// <summary>
            /// Centre edge of the minor side; m_majorEdge is the centre edge of the major side.
            /// </summary>
            private EdgeData m_minorEdge;

            private EdgeData m_majorEdge;

            /// <summary>
            /// The two contour edges that are straight and parallel to the axis. Which one counts
            /// as minor is decided by InitMiddleEdges(edges, axis).
            /// </summary>
            private EdgeData m_minorMiddleEdge;

            private EdgeData m_majorMiddleEdge;

            /// <summary>
            /// Band faces in walking order from the minor to the major middle edge; each one's
            /// opposite edge is the next one's base edge.
            /// </summary>
            private List<FaceData> m_middleFaces = new List<FaceData>();

            /// <summary>
            /// Central face of m_middleFaces. It stays null when an even count has two non-planar
            /// central faces, and later steps check for that.
            /// </summary>
            private FaceData m_finishFaceData;

            /// <summary>
            /// Geometry of the first bend face next to the axis edge; distances to it choose centre
            /// edges and set m_isBase.
            /// </summary>
            private EntityGeometry m_bendFaceGeom;

            /// <summary>
            /// Runs the analysis in dependency order. Middle edges come first, because
            /// InitBendEdges needs them to split the contour. Side edges come next, because
            /// CheckBase needs m_minorEdge. The face band comes last. Any failing step returns
            /// early with m_isOk false. InitBendEdges removes edges from the caller's contour list.
            /// </summary>
            public RibData(List<MbCurveEdge> edges, MbCurveEdge axis)
            {
                var bendFace = axis.FindAdjacentBendFaces().First();
                if (bendFace is null)
                    return;

                m_bendFaceGeom = bendFace.GetEntityGeometry();

                if (!InitMiddleEdges(edges, axis))
                    return;

                if (!InitBendEdges(edges))
                    return;

                if (!CheckBase(axis))
                    return;

                if (!InitMiddleFaces())
                    return;

                m_isOk = true;
            }

            /// <summary>
            /// Returns false only when no minor edge exists; otherwise it succeeds and just records
            /// whether the minor edge's midpoint touches the bend face.
            /// </summary>
            private bool CheckBase(MbCurveEdge axis)
            {
                if (m_minorEdge is null)
                    return false;

                var distance = m_bendFaceGeom.DistanceTo(m_minorEdge.m_edge.GetEntityGeometry().AsCurve().MidPoint);

                m_isBase = Util.FEQ(distance, 0, Tol3d.EqualPoint);

                return true;
            }

            /// <summary>
            /// Removing both middle edges leaves two chains between them. The first walk starts at
            /// the minor middle edge's begin vertex and collects the minor side. When it can go no
            /// further, the walk restarts from the minor middle edge's end vertex for the major
            /// side. Each side is then split around its centre edge.
            /// </summary>
            private bool InitBendEdges(List<MbCurveEdge> edges)
            {
                if (m_minorMiddleEdge is null || m_majorMiddleEdge is null)
                    return false;

                edges.Remove(m_minorMiddleEdge.m_edge);
                edges.Remove(m_majorMiddleEdge.m_edge);

                var minorSide = new List<MbCurveEdge>();
                var majorSide = new List<MbCurveEdge>();

                MbVertex bufVertex = m_minorMiddleEdge.m_begVertex;
                while (edges.Count > 0)
                {
                    var nextMinorEdge = edges.Find(o => o.ContaintVertex(bufVertex));
                    if (nextMinorEdge is null)
                    {
                        bufVertex = m_minorMiddleEdge.m_endVertex;
                        break;
                    }

                    minorSide.Add(nextMinorEdge);
                    edges.Remove(nextMinorEdge);

                    // Moves the cursor to the far end of the edge just taken, so the next Find
                    // continues the chain.
                    bufVertex = nextMinorEdge.GetOppositeVertexPtr(bufVertex);
                }

                while (edges.Count > 0)
                {
                    var nextMajorEdge = edges.Find(o => o.ContaintVertex(bufVertex));
                    if (nextMajorEdge is null)
                    {
                        bufVertex = m_minorMiddleEdge.m_endVertex;
                        break;
                    }

                    majorSide.Add(nextMajorEdge);
                    edges.Remove(nextMajorEdge);

                    bufVertex = nextMajorEdge.GetOppositeVertexPtr(bufVertex);
                }

                // Edges left over show that the walks did not reach every contour edge, and an
                // empty side leaves no centre edge to pick; either case rejects the contour. It
                // also guarantees the split below gets at least one edge.
                if (edges.Count > 0 || minorSide.Count == 0 || majorSide.Count == 0)
                    return false;

                if (!InitMiddleEdges(minorSide, out m_minorEdge, out m_minorBegFrames, out m_majorBegFrames))
                    return false;

                if (!InitMiddleEdges(majorSide, out m_majorEdge, out m_minorEndFrames, out m_majorEndFrames))
                    return false;

                return true;
            }

            /// <summary>
            /// Picks the centre edge of a side chain and splits the rest, in chain order, into
            /// edges before it and edges after it. With an odd count it takes the exact centre: 5
            /// edges give index 2 with two edges on each side. With an even count it takes one of
            /// the two central edges, for 4 edges index 1 or 2, preferring a non-straight one; it
            /// fails if both are straight.
            /// </summary>
            private bool InitMiddleEdges(List<MbCurveEdge> edges, out EdgeData middle, out List<EdgeData> firstPart, out List<EdgeData> secondPart)
            {
                middle = null;
                firstPart = new List<EdgeData>();
                secondPart = new List<EdgeData>();

                int index = 0;

                if (edges.Count % 2 == 1)
                {
                    index = edges.Count / 2;
                }
                else
                {
                    var firstEdgeLineSeg = edges[edges.Count / 2 - 1].GetEntityGeometry();
                    var nextEdgeLineSeg = edges[edges.Count / 2].GetEntityGeometry();

                    if (firstEdgeLineSeg.LineSeg != null && nextEdgeLineSeg.LineSeg != null)
                        return false;

                    if (firstEdgeLineSeg.LineSeg == null && nextEdgeLineSeg.LineSeg == null)
                    {
                        // Both central edges are non-straight, so the one whose midpoint is nearer
                        // the bend face wins; on equal distances the later one does.
                        var distanceTo1 = m_bendFaceGeom.DistanceTo(firstEdgeLineSeg.AsCurve().MidPoint);
                        var distanceTo2 = m_bendFaceGeom.DistanceTo(nextEdgeLineSeg.AsCurve().MidPoint);

                        if (distanceTo1 < distanceTo2)
                            index = edges.Count / 2 - 1;
                        else
                            index = edges.Count / 2;
                    }
                    else
                    {
                        if (firstEdgeLineSeg.LineSeg == null)
                            index = edges.Count / 2 - 1;
                        else if (nextEdgeLineSeg.LineSeg == null)
                            index = edges.Count / 2;
                    }
                }

                // Both parts get EdgeData built from the edges' own vertex order, not from the
                // walk direction.
                middle = new EdgeData(edges[index]);
                for (int i = 0; i < edges.Count; i++)
                {
                    if (i != index)
                    {
                        if (i < index)
                            firstPart.Add(new EdgeData(edges[i]));
                        else
                            secondPart.Add(new EdgeData(edges[i]));
                    }
                }

                return true;
            }

            /// <summary>
            /// Finds the two contour edges that are straight and parallel to the axis, and exactly
            /// two are required. The choice of minor edge depends on how many faces the two share.
            /// With two shared faces, distance to another parallel edge of those faces decides.
            /// With one, the firstName of each edge's other face decides. Otherwise the smallest
            /// firstName among each edge's faces decides.
            /// </summary>
            private bool InitMiddleEdges(List<MbCurveEdge> edges, MbCurveEdge axis)
            {
                var baseLine = axis.GetEntityGeometry().LineSeg;
                if (baseLine is null)
                    return false;

                var geomlist = edges.Select(o => new Tuple<MbCurveEdge, EntityGeometry>(o, o.GetEntityGeometry())).ToList();
                var parallelEdges = geomlist
                    .Where(o => o.Item2.LineSeg != null)
                    .Where(o => o.Item2.LineSeg.IsParallelTo(baseLine))
                    .Select(o => o.Item1)
                    .ToList();

                if (parallelEdges.Count != 2)
                    return false;

                //определение ближайшей
                var facesParralel0 = parallelEdges[0].GetFaces();
                var facesParralel1 = parallelEdges[1].GetFaces();

                // IntersectBy keeps the first edge's faces whose MPtr also occurs among the second
                // edge's faces, so pointer identity decides what counts as shared.
                var commonFaces = facesParralel0.IntersectBy(facesParralel1.Select(o => o.MPtr), o => o.MPtr).ToList();
                if (commonFaces.Count == 2)
                {
                    // Collects the straight edges of the shared faces that are parallel to the
                    // axis, leaving out the two middle edges and keeping one per MPtr.
                    var oppositeEdgesList = commonFaces
                        .SelectMany(o => o.GetAllEdges())
                        .Where(o => o.GetEntityGeometry().LineSeg != null && o.GetEntityGeometry().LineSeg.IsParallelTo(baseLine, Tol3d))
                        .Where(o => parallelEdges.Find(oo => oo.EqualsPtr(o)) is null)
                        .DistinctBy(o => o.MPtr)
                        .ToList();

                    foreach (var edge in oppositeEdgesList)
                    {
                        // The face of the candidate edge that lies outside the shared faces.
                        var face = edge.GetFaces().Find(o => commonFaces.Find(oo => oo.EqualsPtr(o)) is null);
                        if (face is null)
                            continue;

                        var otherFaces = oppositeEdgesList.Select(o => o.firstName).ToList();
                        var firstName = face.firstName;
                        // A candidate is skipped when its outer face's firstName equals the
                        // firstName of any candidate edge.
                        if (otherFaces.Contains(firstName))
                            continue;

                        var line = edge.GetEntityGeometry().LineSeg.Line;
                        var distanceTo1 = parallelEdges[0].GetEntityGeometry().LineSeg.DistanceTo(line);
                        var distanceTo2 = parallelEdges[1].GetEntityGeometry().LineSeg.DistanceTo(line);

                        // In either branch the middle edge nearer to the candidate's line becomes
                        // minor. The branches differ only on equal distances: the first picks
                        // parallelEdges[1], the second parallelEdges[0]. Each qualifying candidate
                        // overwrites the previous choice. If none qualifies, both middle edges
                        // stay null and InitBendEdges then fails.
                        if (firstName < otherFaces.Max())
                        {
                            if (distanceTo1 < distanceTo2)
                            {
                                m_minorMiddleEdge = new EdgeData(parallelEdges[0]);
                                m_majorMiddleEdge = new EdgeData(parallelEdges[1]);
                            }
                            else
                            {
                                m_minorMiddleEdge = new EdgeData(parallelEdges[1]);
                                m_majorMiddleEdge = new EdgeData(parallelEdges[0]);
                            }
                        }
                        else
                        {
                            if (distanceTo1 > distanceTo2)
                            {
                                m_minorMiddleEdge = new EdgeData(parallelEdges[1]);
                                m_majorMiddleEdge = new EdgeData(parallelEdges[0]);
                            }
                            else
                            {
                                m_minorMiddleEdge = new EdgeData(parallelEdges[0]);
                                m_majorMiddleEdge = new EdgeData(parallelEdges[1]);
                            }
                        }
                    }

                }
                else if (commonFaces.Count == 1)
                {
                    // Takes each middle edge's face other than the shared one; the edge whose face
                    // has the lower firstName becomes minor, and on a tie the second edge does.
                    var index0 = facesParralel0.Find(o => !o.EqualsPtr(commonFaces[0])).firstName;
                    var index1 = facesParralel1.Find(o => !o.EqualsPtr(commonFaces[0])).firstName;

                    if (index0 < index1)
                    {
                        m_minorMiddleEdge = new EdgeData(parallelEdges[0]);
                        m_majorMiddleEdge = new EdgeData(parallelEdges[1]);
                    }
                    else
                    {
                        m_minorMiddleEdge = new EdgeData(parallelEdges[1]);
                        m_majorMiddleEdge = new EdgeData(parallelEdges[0]);
                    }
                }
                else
                {
                    // With no shared face, or more than two, the edge whose faces include the
                    // smallest firstName becomes minor; on a tie the second edge does.
                    var minIndex0 = facesParralel0.Select(o => o.firstName).Min();
                    var minIndex1 = facesParralel1.Select(o => o.firstName).Min();

                    if (minIndex0 < minIndex1)
                    {
                        this.m_minorMiddleEdge = new EdgeData(parallelEdges[0]);
                        this.m_majorMiddleEdge = new EdgeData(parallelEdges[1]);
                    }
                    else
                    {
                        this.m_minorMiddleEdge = new EdgeData(parallelEdges[1]);
                        this.m_majorMiddleEdge = new EdgeData(parallelEdges[0]);
                    }
                }

                return true;
            }

            /// <summary>
            /// Both middle edges must border a face without a key. If that face is the same for
            /// both, the band is one face and it is also the finish face. Otherwise FaceData steps
            /// face by face across opposite edges until the current opposite edge is the major
            /// middle edge. A face that cannot be split ends the analysis with false.
            /// </summary>
            private bool InitMiddleFaces()
            {
                if (m_minorMiddleEdge is null || m_majorMiddleEdge is null)
                    return false;

                var face1 = m_minorMiddleEdge.m_edge.GetFaces().Find(o => o.GetRefKeyFEV().IsNull);
                var face2 = m_majorMiddleEdge.m_edge.GetFaces().Find(o => o.GetRefKeyFEV().IsNull);

                if (face1 is null || face2 is null)
                    return false;

                var currFace = new FaceData(m_minorMiddleEdge);
                if (!currFace.m_isOk)
                    return false;

                m_middleFaces.Add(currFace);

                if (face1.EqualsPtr(face2))
                {
                    m_finishFaceData = currFace;
                    return true;
                }

                while (true)
                {
                    if (currFace.m_oppositeEdge.m_edge.EqualsPtr(m_majorMiddleEdge.m_edge))
                        break;

                    currFace = new FaceData(currFace);

                    if (!currFace.m_isOk)
                        return false;

                    m_middleFaces.Add(currFace);
                }

                // Picks the central face. An odd count takes the middle one, so 5 faces give index
                // 2. An even count takes the first planar face of the two central ones, so 4 faces
                // check index 1 and then 2. If neither is planar, m_finishFaceData stays null and
                // the keys that depend on it are skipped.
                if (m_middleFaces.Count % 2 == 0)
                {
                    var face = m_middleFaces[m_middleFaces.Count / 2 - 1];
                    var nextFace = m_middleFaces[m_middleFaces.Count / 2];

                    if (face.m_face.GetEntityGeometry().Plane != null)
                        m_finishFaceData = face;
                    else if (nextFace.m_face.GetEntityGeometry().Plane != null)
                        m_finishFaceData = nextFace;
                }
                else
                {
                    m_finishFaceData = m_middleFaces[m_middleFaces.Count / 2];
                }

                return true;
            }

            /// <summary>
            /// Fresh keys come first: frame groups at startIndex+1, +3, +5 and +7, the four main
            /// edges at +0, +2, +4 and +6, and the eight corner vertices at +0 to +7. Every later
            /// step derives reuse keys from keys already in the dictionary, so order matters. For
            /// example, SetBendFaceTopologyKeys reads the minor and major edge keys, and
            /// SetOtherSideFaceTopologyKeys consumes the lists SetFirstSideFaceTopologyKeys
            /// returns.
            /// </summary>
            public bool GetTopologyAndKeys(ref Dictionary<MbTopologyItem, RefKeyFEV> topologyKeys)
            {
                if (!m_isOk)
                    return false;

                // Edge indexes fall in 0 to 9 for a base contour and 10 to 19 otherwise, so the
                // two contours use disjoint blocks when exactly one of them is base.
                var startIndex = this.m_isBase ? 0 : 10;

                SetLineEdgeKeys(m_minorBegFrames, startIndex + 1, ref topologyKeys);
                SetLineEdgeKeys(m_minorEndFrames, startIndex + 3, ref topologyKeys);
                SetLineEdgeKeys(m_majorEndFrames, startIndex + 5, ref topologyKeys);
                SetLineEdgeKeys(m_majorBegFrames, startIndex + 7, ref topologyKeys);

                topologyKeys.Add(m_minorEdge.m_edge, CreateNewKey(RefKeyFEV.Topology.EDGE, startIndex + 0));
                topologyKeys.Add(m_minorMiddleEdge.m_edge, CreateNewKey(RefKeyFEV.Topology.EDGE, startIndex + 2));
                topologyKeys.Add(m_majorEdge.m_edge, CreateNewKey(RefKeyFEV.Topology.EDGE, startIndex + 4));
                topologyKeys.Add(m_majorMiddleEdge.m_edge, CreateNewKey(RefKeyFEV.Topology.EDGE, startIndex + 6));

                // Vertex keys run round the contour: minor edge end 0, minor middle edge 1 and 2,
                // major edge 3 and 4, major middle edge 5 and 6, and minor edge begin 7.
                // Dictionary.Add throws for a key already present, so these corners must be
                // distinct items.
                topologyKeys.Add(m_minorEdge.m_endVertex, CreateNewKey(RefKeyFEV.Topology.VERTEX, startIndex + 0));
                topologyKeys.Add(m_minorMiddleEdge.m_begVertex, CreateNewKey(RefKeyFEV.Topology.VERTEX, startIndex + 1));
                topologyKeys.Add(m_minorMiddleEdge.m_endVertex, CreateNewKey(RefKeyFEV.Topology.VERTEX, startIndex + 2));
                topologyKeys.Add(m_majorEdge.m_begVertex, CreateNewKey(RefKeyFEV.Topology.VERTEX, startIndex + 3));
                topologyKeys.Add(m_majorEdge.m_endVertex, CreateNewKey(RefKeyFEV.Topology.VERTEX, startIndex + 4));
                topologyKeys.Add(m_majorMiddleEdge.m_begVertex, CreateNewKey(RefKeyFEV.Topology.VERTEX, startIndex + 5));
                topologyKeys.Add(m_majorMiddleEdge.m_endVertex, CreateNewKey(RefKeyFEV.Topology.VERTEX, startIndex + 6));
                topologyKeys.Add(m_minorEdge.m_begVertex, CreateNewKey(RefKeyFEV.Topology.VERTEX, startIndex + 7));

                // Keys the finish face and its side chains at +8 and +9 before the middle faces,
                // which stop at the finish face. This also comes before
                // SetSideFinalFaceTopologyKeys, which starts from those side chains' keys.
                SetFinishFaceTopologyKeys(ref topologyKeys);

                // Each frame group's remaining vertices reuse the key of the corner vertex where
                // that group attaches.
                SetOtherFrameVertexKeys(m_minorBegFrames, m_minorEdge.m_begVertex, ref topologyKeys);
                SetOtherFrameVertexKeys(m_minorEndFrames, m_majorEdge.m_endVertex, ref topologyKeys);
                SetOtherFrameVertexKeys(m_majorEndFrames, m_majorEdge.m_begVertex, ref topologyKeys);
                SetOtherFrameVertexKeys(m_majorBegFrames, m_minorEdge.m_endVertex, ref topologyKeys);

                SetMiddleTopologyKeys(ref topologyKeys);

                SetBendFaceTopologyKeys(m_minorEdge, ref topologyKeys);
                SetBendFaceTopologyKeys(m_majorEdge, ref topologyKeys);

                // Each call walks one frame group outward from a centre edge and returns, through
                // its out list, the unkeyed faces beyond it. The two begin lists and the two end
                // lists are then paired for SetOtherSideFaceTopologyKeys.
                SetFirstSideFaceTopologyKeys(m_minorBegFrames, m_minorEdge, ref topologyKeys, out var minorBeginNextEdges);
                SetFirstSideFaceTopologyKeys(m_minorEndFrames, m_majorEdge, ref topologyKeys, out var minorEndNextEdges);
                SetFirstSideFaceTopologyKeys(m_majorEndFrames, m_majorEdge, ref topologyKeys, out var majorEndNextEdges);
                SetFirstSideFaceTopologyKeys(m_majorBegFrames, m_minorEdge, ref topologyKeys, out var majorBeginNextEdges);

                SetOtherSideFaceTopologyKeys(minorBeginNextEdges, majorBeginNextEdges, true, ref topologyKeys);
                SetOtherSideFaceTopologyKeys(minorEndNextEdges, majorEndNextEdges, false, ref topologyKeys);

                // Runs after the side-face steps because it replaces any key the single true plane
                // among the frame faces got there with a fresh face key.
                SetSidePlaneFaceTopologyKeys(m_minorBegFrames, m_majorBegFrames, true, ref topologyKeys);
                SetSidePlaneFaceTopologyKeys(m_minorEndFrames, m_majorEndFrames, false, ref topologyKeys);

                SetSideFinalFaceTopologyKeys(ref topologyKeys);

                return true;
            }

            /// <summary>
            /// Collects the distinct faces of both frame groups at one end. If exactly one of them
            /// is a true plane, it gets a fresh face key at index (0 or 3) + (1 or 3): a base
            /// contour gets 1 at the begin end and 3 at the other, and a non-base contour gets 4
            /// and 6. Remove before Add lets it overwrite an earlier key, and Remove on a missing
            /// item does nothing.
            /// </summary>
            private void SetSidePlaneFaceTopologyKeys(List<EdgeData> edgeDatas1, List<EdgeData> edgeDatas2, bool isBegin, ref Dictionary<MbTopologyItem, RefKeyFEV> topologyKeys)
            {
                var facesList = edgeDatas1.Select(o => o.m_face).ToList();
                facesList.AddRange(edgeDatas2.Select(o => o.m_face));

                facesList = facesList.DistinctBy(o => o.MPtr)
                                        .Select(o => new Tuple<EntityGeometry, MbFace>(o.GetEntityGeometry(), o))
                                        .Where(o => o.Item1.Plane != null && o.Item1.Plane.Type == GeEntityId.Plane)
                                        .Select(o => o.Item2)
                                        .ToList();

                if (facesList.Count != 1)
                    return;

                var keyFEV = CreateNewKey(RefKeyFEV.Topology.FACE, (m_isBase ? 0 : 3) + (isBegin ? 1 : 3));
                topologyKeys.Remove(facesList[0]);
                topologyKeys.Add(facesList[0], keyFEV);

            }

            /// <summary>
            /// Keys the faces across the finish face's side edges, meaning all its edges except the
            /// base and opposite ones. An unkeyed face reuses the side edge's key. If that face has
            /// exactly one unkeyed straight edge parallel to the side edge, that edge reuses the
            /// side edge's key too. A single unkeyed face beyond it then reuses that edge's key.
            /// Nothing already keyed is changed.
            /// </summary>
            private void SetSideFinalFaceTopologyKeys(ref Dictionary<MbTopologyItem, RefKeyFEV> topologyKeys)
            {
                if (m_finishFaceData is null || !m_finishFaceData.m_isOk)
                    return;

                var otherEdges = this.m_finishFaceData.m_face
                    .GetAllEdges()
                    .Where(o => !o.EqualsPtr(this.m_finishFaceData.m_oppositeEdge.m_edge))
                    .Where(o => !o.EqualsPtr(m_finishFaceData.m_baseEdge.m_edge))
                    .ToList();


                foreach (var edge in otherEdges)
                {
                    var faces = edge.GetFaces().Where(o => !o.EqualsPtr(this.m_finishFaceData.m_face)).ToList();
                    if (faces.Count == 1)
                    {
                        if (this.GetTopologyKey(faces[0], topologyKeys) is null)
                        {
                            var newKey = CreateReuseKey(RefKeyFEV.Topology.FACE, this.GetTopologyKey(edge, topologyKeys));
                            topologyKeys.Add(faces[0], newKey);

                            var edges = faces[0].GetAllEdges().Where(o => !o.EqualsPtr(edge) &&
                                                                            o.GetEntityGeometry().LineSeg != null)
                                                                    .Where(o => o.GetEntityGeometry().LineSeg.IsParallelTo(edge.GetEntityGeometry().LineSeg)).ToList();

                            if (edges.Count == 1)
                            {
                                if (this.GetTopologyKey(edges[0], topologyKeys) is null)
                                {
                                    var newkey_edge = CreateReuseKey(RefKeyFEV.Topology.EDGE, this.GetTopologyKey(edge, topologyKeys));
                                    topologyKeys.Add(edges[0], newkey_edge);

                                    var endFaces = edges[0].GetFaces().Where(o => !o.EqualsPtr(faces[0])).ToList();
                                    if (endFaces.Count == 1)
                                    {
                                        if (this.GetTopologyKey(endFaces[0], topologyKeys) is null)
                                        {
                                            var newKey_side = CreateReuseKey(RefKeyFEV.Topology.FACE, this.GetTopologyKey(edges[0], topologyKeys));
                                            topologyKeys.Add(endFaces[0], newKey_side);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Walks the face lists that SetFirstSideFaceTopologyKeys returned for one end's minor
            /// and major side, by position. Where both lists have an entry their faces must
            /// coincide, or the walk stops; past the shorter list the longer one continues alone.
            /// Unkeyed planar faces all get the same fresh RefKeyFEV instance; other faces reuse it
            /// with their position as data.
            /// </summary>
            private void SetOtherSideFaceTopologyKeys(List<EdgeData> firstEdgeDatas, List<EdgeData> secondEdgeDatas, bool isBegin, ref Dictionary<MbTopologyItem, RefKeyFEV> topologyKeys)
            {
                if (firstEdgeDatas is null || secondEdgeDatas is null || topologyKeys is null || topologyKeys.Count == 0)
                    return;

                // Example: 3 entries on one side and 2 on the other give minCount 2 and maxCount
                // 3; indexes 0 and 1 are compared and index 2 comes from the longer list.
                var minCount = Math.Min(firstEdgeDatas.Count, secondEdgeDatas.Count);
                var maxCount = Math.Max(firstEdgeDatas.Count, secondEdgeDatas.Count);

                var baseIndex = (m_isBase ? 0 : 3) + (isBegin ? 1 : 3);

                RefKeyFEV bufKeyFEV = CreateNewKey(RefKeyFEV.Topology.FACE, baseIndex);
                for (int i = 0; i < maxCount; i++)
                {
                    if (i < minCount && !firstEdgeDatas[i].m_face.EqualsPtr(secondEdgeDatas[i].m_face))
                        return;

                    MbFace currFace = null;
                    if (firstEdgeDatas.Count > i)
                        currFace = firstEdgeDatas[i].m_face;
                    else
                        currFace = secondEdgeDatas[i].m_face;

                    // A face that already has a key keeps it.
                    if (GetTopologyKey(currFace, topologyKeys) is null)
                    {
                        var geom = currFace.GetEntityGeometry();
                        if (geom.Plane != null && geom.Plane.Type == GeEntityId.Plane)
                        {
                            topologyKeys.Add(currFace, bufKeyFEV);
                        }
                        else
                        {
                            // Convert.ToUInt16 throws OverflowException above 65535; the result
                            // widens to the UInt32 data parameter.
                            topologyKeys.Add(currFace, CreateReuseKey(RefKeyFEV.Topology.FACE, bufKeyFEV, Convert.ToUInt16(i)));
                        }
                    }
                }
            }

            /// <summary>
            /// Walks one frame group face by face from a centre edge. Each step takes the frame
            /// edge touching the current edge and keys its face from that edge's key. The face's
            /// edges at the frame edge's two vertices are keyed from those vertex keys. If exactly
            /// one edge of the face stays unkeyed, it is the far edge: it and its vertices get keys
            /// and the unkeyed face beyond it goes into nextEdges.
            /// </summary>
            private void SetFirstSideFaceTopologyKeys(List<RibData.EdgeData> sideEdges, RibData.EdgeData bendEdge, ref Dictionary<MbTopologyItem, RefKeyFEV> topologyKeys, out List<RibData.EdgeData> nextEdges)
            {
                nextEdges = new List<RibData.EdgeData>();

                if (sideEdges is null || sideEdges.Count == 0 || topologyKeys is null || topologyKeys.Count == 0)
                    return;

                var bufferBendEdge = bendEdge;
                // Works on a copy, so the stored frame list stays intact.
                var otherEdges = sideEdges.Select(o => o).ToList();
                while (otherEdges.Count > 0)
                {
                    // bufferBendEdge becomes the edge just taken, so the next frame edge must
                    // share a vertex with it.
                    var currEdge = otherEdges.Find(o => bufferBendEdge.m_edge.ContaintVertex(o.m_begVertex) ||
                                                        bufferBendEdge.m_edge.ContaintVertex(o.m_endVertex));

                    if (currEdge is null)
                        return;

                    var currEdgeKey = this.GetTopologyKey(currEdge.m_edge, topologyKeys);
                    otherEdges.Remove(currEdge);

                    // The face is keyed only when it differs from the previous edge's face and has
                    // no key yet.
                    if (!bufferBendEdge.m_face.EqualsPtr(currEdge.m_face) && this.GetTopologyKey(currEdge.m_face, topologyKeys) is null)
                        topologyKeys.Add(currEdge.m_face, CreateReuseKey(RefKeyFEV.Topology.FACE, currEdgeKey));

                    bufferBendEdge = currEdge;
                    var currFaceEdges = currEdge.m_face.GetAllEdges();

                    var begVertexEdge = currFaceEdges.Find(o => !o.EqualsPtr(currEdge.m_edge) && o.ContaintVertex(currEdge.m_begVertex));
                    var endVertexEdge = currFaceEdges.Find(o => !o.EqualsPtr(currEdge.m_edge) && o.ContaintVertex(currEdge.m_endVertex));

                    if (begVertexEdge is null || endVertexEdge is null)
                        return;

                    // The neighbouring edge reuses the vertex's key; if that vertex has no key the
                    // whole walk stops.
                    if (this.GetTopologyKey(begVertexEdge, topologyKeys) is null)
                    {
                        var currEdgeBegVextexKey = GetTopologyKey(currEdge.m_begVertex, topologyKeys);
                        if (currEdgeBegVextexKey is null)
                            return;

                        topologyKeys.Add(begVertexEdge, CreateReuseKey(RefKeyFEV.Topology.EDGE, currEdgeBegVextexKey));
                    }

                    if (this.GetTopologyKey(endVertexEdge, topologyKeys) is null)
                    {
                        var currEdgeEndVextexKey = GetTopologyKey(currEdge.m_endVertex, topologyKeys);
                        if (currEdgeEndVextexKey is null)
                            return;

                        topologyKeys.Add(endVertexEdge, CreateReuseKey(RefKeyFEV.Topology.EDGE, currEdgeEndVextexKey));
                    }

                    List<MbCurveEdge> otherLeftEdges = new List<MbCurveEdge>();
                    foreach (var edge in currFaceEdges)
                    {
                        if (this.GetTopologyKey(edge, topologyKeys) is null)
                            otherLeftEdges.Add(edge);
                    }

                    // With zero or several unkeyed edges no single far edge can be named, so the
                    // walk moves on to the next frame edge without reporting a face.
                    if (otherLeftEdges.Count != 1)
                        continue;

                    var edgeOpposite = otherLeftEdges[0];

                    topologyKeys.Add(edgeOpposite, CreateReuseKey(RefKeyFEV.Topology.EDGE, currEdgeKey));

                    currFaceEdges = currFaceEdges.Where(o => !o.EqualsPtr(edgeOpposite) && !o.EqualsPtr(currEdge.m_edge)).ToList();
                    // GetGeneratingVertex follows the face's remaining edges from the far edge's
                    // vertex back to a vertex of the frame edge, and the far vertex reuses that
                    // vertex's key. On a quad with frame edge v1-v2, far edge v4-v3 and side
                    // v4-v1, v4 maps to v1.
                    if (this.GetTopologyKey(edgeOpposite.begVertex, topologyKeys) is null)
                    {
                        var edge = GetGeneratingVertex(currFaceEdges, edgeOpposite.begVertex);
                        var key = GetTopologyKey(edge, topologyKeys);
                        if (key is not null)
                            topologyKeys.Add(edgeOpposite.begVertex, CreateReuseKey(RefKeyFEV.Topology.VERTEX, key));
                    }

                    if (this.GetTopologyKey(edgeOpposite.endVertex, topologyKeys) is null)
                    {
                        var edge = GetGeneratingVertex(currFaceEdges, edgeOpposite.endVertex);
                        var key = GetTopologyKey(edge, topologyKeys);
                        if (key is not null)
                            topologyKeys.Add(edgeOpposite.endVertex, CreateReuseKey(RefKeyFEV.Topology.VERTEX, key));
                    }

                    // Of the far edge's two faces, the one other than the current face is the next
                    // face outward. Its EdgeData takes the vertices reached from the frame edge's
                    // begin and end vertices, so it keeps the frame edge's direction.
                    var endFaces = new List<MbFace> { edgeOpposite.faceMinus, edgeOpposite.facePlus }
                                                        .Where(o => o != null && !o.EqualsPtr(currEdge.m_face))
                                                        .ToList();


                    if (endFaces.Count == 1)
                        if (this.GetTopologyKey(endFaces[0], topologyKeys) is null)
                            nextEdges.Add(new EdgeData(endFaces[0],
                                                        edgeOpposite,
                                                        GetGeneratingVertex(currFaceEdges, currEdge.m_begVertex),
                                                        GetGeneratingVertex(currFaceEdges, currEdge.m_endVertex)));
                }
            }

            /// <summary>
            /// Follows a chain through the given edges from vertex, using each edge once, and
            /// returns the last vertex reached. It returns null when no edge touches the start.
            /// Example: edges v1-v2 and v2-v3 from v1 give v3. It works on a copy of the list.
            /// </summary>
            private MbVertex GetGeneratingVertex(List<MbCurveEdge> edges, MbVertex vertex)
            {
                var edgeList = edges.Select(o => o).ToList();

                MbVertex buffVertex = vertex;
                bool isFind = false;
                while (edgeList.Count > 0)
                {
                    var currEdge = edgeList.Find(o => o.ContaintVertex(buffVertex));
                    if (currEdge is null)
                        break;

                    edgeList.Remove(currEdge);
                    isFind = true;
                    buffVertex = currEdge.GetOppositeVertexPtr(buffVertex);
                }

                return isFind ? buffVertex : null;
            }

            /// <summary>
            /// Keys the edge's face from the edge's key. For a four-sided face it also keys the two
            /// side edges and the two far vertices from the edge's vertex keys, and the fourth edge
            /// from the edge's key. It stops once a side edge or far vertex already has a key, and
            /// does nothing if the edge itself has no key.
            /// </summary>
            private void SetBendFaceTopologyKeys(EdgeData edgeData, ref Dictionary<MbTopologyItem, RefKeyFEV> topologyKeys)
            {
                if (edgeData is null || topologyKeys is null || topologyKeys.Count == 0)
                    return;

                var keyFEV = GetTopologyKey(edgeData.m_edge, topologyKeys);
                if (keyFEV is null)
                    return;

                topologyKeys.Add(edgeData.m_face, CreateReuseKey(RefKeyFEV.Topology.FACE, keyFEV));
                var allEdges = edgeData.m_face.GetAllEdges();
                if (allEdges.Count != 4)
                    return;

                var begEdge = allEdges.Find(o => !o.EqualsPtr(edgeData.m_edge) && o.ContaintVertex(edgeData.m_begVertex));
                var endEdge = allEdges.Find(o => !o.EqualsPtr(edgeData.m_edge) && o.ContaintVertex(edgeData.m_endVertex));
                if (begEdge is null || endEdge is null)
                    return;

                var oppositeBegVertex = begEdge.GetOppositeVertexPtr(edgeData.m_begVertex);
                var oppositeEndVertex = endEdge.GetOppositeVertexPtr(edgeData.m_endVertex);

                if (GetTopologyKey(begEdge, topologyKeys) != null ||
                    GetTopologyKey(endEdge, topologyKeys) != null)
                    return;

                var begVertexKeyFEV = GetTopologyKey(edgeData.m_begVertex, topologyKeys);
                var endVertexKeyFEV = GetTopologyKey(edgeData.m_endVertex, topologyKeys);

                topologyKeys.Add(begEdge, CreateReuseKey(RefKeyFEV.Topology.EDGE, begVertexKeyFEV));
                topologyKeys.Add(endEdge, CreateReuseKey(RefKeyFEV.Topology.EDGE, endVertexKeyFEV));

                if (GetTopologyKey(oppositeBegVertex, topologyKeys) != null ||
                    GetTopologyKey(oppositeEndVertex, topologyKeys) != null)
                    return;

                topologyKeys.Add(oppositeBegVertex, CreateReuseKey(RefKeyFEV.Topology.VERTEX, begVertexKeyFEV));
                topologyKeys.Add(oppositeEndVertex, CreateReuseKey(RefKeyFEV.Topology.VERTEX, endVertexKeyFEV));

                // On a four-edge face the only edge touching neither vertex of the given edge is
                // the opposite one.
                var oppositeEdge = allEdges.Find(o => !o.ContaintVertex(edgeData.m_begVertex) && !o.ContaintVertex(edgeData.m_endVertex));
                if (oppositeEdge is null || GetTopologyKey(oppositeEdge, topologyKeys) != null)
                    return;

                topologyKeys.Add(oppositeEdge, CreateReuseKey(RefKeyFEV.Topology.EDGE, keyFEV));
            }

            /// <summary>
            /// Gives the finish face a fresh face key, 2 for a base contour and 5 otherwise, and
            /// gives its two side chains fresh edge keys at +8 and +9 of the contour's block.
            /// </summary>
            private void SetFinishFaceTopologyKeys(ref Dictionary<MbTopologyItem, RefKeyFEV> topologyKeys)
            {
                if (m_finishFaceData is null || !m_finishFaceData.m_isOk)
                    return;

                topologyKeys.Add(m_finishFaceData.m_face, CreateNewKey(RefKeyFEV.Topology.FACE, this.m_isBase ? 2 : 5));

                var startEdgeIndex = this.m_isBase ? 0 : 10;
                SetLineEdgeKeys(m_finishFaceData.m_begEdges, startEdgeIndex + 8, ref topologyKeys);
                SetLineEdgeKeys(m_finishFaceData.m_endEdges, startEdgeIndex + 9, ref topologyKeys);
            }

            /// <summary>
            /// Keys band faces on both sides of the finish face. Forward from the minor end, each
            /// face and its opposite edge reuse the minor middle edge's key with the position as
            /// data. Backward from the major end, each face and its base edge reuse the major
            /// middle edge's key with the distance from that end. Example: 5 faces, finish at 2:
            /// forward keys 0 and 1, backward keys 4 (data 0) and 3 (data 1).
            /// </summary>
            private void SetMiddleTopologyKeys(ref Dictionary<MbTopologyItem, RefKeyFEV> topologyKeys)
            {
                if (m_middleFaces.Count < 2 || m_finishFaceData is null)
                    return;

                // The first face's base edge is the minor middle edge and the last face's opposite
                // edge is the major middle edge, both keyed before this runs.
                var minorKeyFEV = GetTopologyKey(m_middleFaces.First().m_baseEdge.m_edge, topologyKeys);
                var majorKeyFEV = GetTopologyKey(m_middleFaces.Last().m_oppositeEdge.m_edge, topologyKeys);

                if (minorKeyFEV is null || majorKeyFEV is null)
                    return;

                //m_minorMiddleEdge
                for (int i = 0; i < m_middleFaces.Count; i++)
                {
                    // m_finishFaceData is checked for null above. With two or more middle faces,
                    // InitMiddleFaces leaves it unset only when both centre faces are non-planar.
                    if (m_middleFaces[i].m_face.EqualsPtr(m_finishFaceData.m_face))
                        break;

                    topologyKeys.Add(m_middleFaces[i].m_oppositeEdge.m_edge, CreateReuseKey(RefKeyFEV.Topology.EDGE, minorKeyFEV, Convert.ToUInt16(i)));
                    topologyKeys.Add(m_middleFaces[i].m_face, CreateReuseKey(RefKeyFEV.Topology.FACE, minorKeyFEV, Convert.ToUInt16(i)));

                    SetMiddleSideEdgeAndVertexKeys(m_middleFaces[i].m_begEdges, m_minorMiddleEdge.m_begVertex, i, false, ref topologyKeys);
                    SetMiddleSideEdgeAndVertexKeys(m_middleFaces[i].m_endEdges, m_minorMiddleEdge.m_endVertex, i, false, ref topologyKeys);
                }

                //m_majorMiddleEdge
                for (int i = m_middleFaces.Count - 1; i > 0; i--)
                {
                    // The backward loop also stops before index 0, so the first face is handled
                    // only by the forward loop.
                    if (m_middleFaces[i].m_face.EqualsPtr(m_finishFaceData.m_face))
                        break;

                    var index = m_middleFaces.Count - i - 1;
                    topologyKeys.Add(m_middleFaces[i].m_baseEdge.m_edge, CreateReuseKey(RefKeyFEV.Topology.EDGE, majorKeyFEV, Convert.ToUInt16(index)));
                    topologyKeys.Add(m_middleFaces[i].m_face, CreateReuseKey(RefKeyFEV.Topology.FACE, majorKeyFEV, Convert.ToUInt16(index)));

                    SetMiddleSideEdgeAndVertexKeys(m_middleFaces[i].m_begEdges, m_majorMiddleEdge.m_begVertex, index, true, ref topologyKeys);
                    SetMiddleSideEdgeAndVertexKeys(m_middleFaces[i].m_endEdges, m_majorMiddleEdge.m_endVertex, index, true, ref topologyKeys);
                }
            }

            /// <summary>
            /// Keys one side chain of a band face from a middle-edge vertex key and the face's
            /// index. The chain's last vertex takes the frame vertex key itself. A single edge
            /// takes the frame edge key; with more edges, each edge and each inner vertex reuse
            /// those keys with their position. reverse takes each edge's begin vertex instead of
            /// its end vertex, for faces walked from the major end.
            /// </summary>
            private void SetMiddleSideEdgeAndVertexKeys(List<EdgeData> edgeDatas, MbVertex keyVertex, int index, bool reverse, ref Dictionary<MbTopologyItem, RefKeyFEV> topologyKeys)
            {
                if (edgeDatas is null || edgeDatas.Count == 0 || keyVertex is null || topologyKeys is null || topologyKeys.Count == 0)
                    return;

                var vertexKey = GetTopologyKey(keyVertex, topologyKeys);
                if (vertexKey is null)
                    return;

                // Both per-face keys come from the same vertex key and differ only in topology
                // type; index separates the faces of the band.
                var frameVertexKeyFEV = CreateReuseKey(RefKeyFEV.Topology.VERTEX, vertexKey, Convert.ToUInt16(index));
                var frameEdgeKeyFEV = CreateReuseKey(RefKeyFEV.Topology.EDGE, vertexKey, Convert.ToUInt16(index));

                topologyKeys.Add(reverse ? edgeDatas.Last().m_begVertex : edgeDatas.Last().m_endVertex, frameVertexKeyFEV);

                var count = edgeDatas.Count;
                if (count == 1)
                {
                    topologyKeys.Add(edgeDatas[0].m_edge, frameEdgeKeyFEV);
                    return;
                }

                for (int i = 0; i < edgeDatas.Count; i++)
                {
                    if (i < count - 1)
                        topologyKeys.Add(reverse ? edgeDatas[i].m_begVertex : edgeDatas[i].m_endVertex, CreateReuseKey(RefKeyFEV.Topology.VERTEX, frameVertexKeyFEV, Convert.ToUInt16(i)));

                    topologyKeys.Add(edgeDatas[i].m_edge, CreateReuseKey(RefKeyFEV.Topology.EDGE, frameEdgeKeyFEV, Convert.ToUInt16(i)));
                }
            }

            /// <summary>
            /// Gives each frame edge one vertex key, reused from keyVertex's key with data i+1. It
            /// keys the begin vertex if that has none, else the end vertex if that has none. An
            /// edge whose vertices both already have keys gets nothing.
            /// </summary>
            private void SetOtherFrameVertexKeys(List<EdgeData> edges, MbVertex keyVertex, ref Dictionary<MbTopologyItem, RefKeyFEV> topologyKeys)
            {
                if (edges is null || edges.Count == 0 || keyVertex is null || topologyKeys is null || topologyKeys.Count == 0)
                    return;

                var vertexKey = GetTopologyKey(keyVertex, topologyKeys);
                if (vertexKey is null)
                    return;

                for (int i = 0; i < edges.Count; i++)
                {
                    if (GetTopologyKey(edges[i].m_begVertex, topologyKeys) is null)
                        topologyKeys.Add(edges[i].m_begVertex, CreateReuseKey(RefKeyFEV.Topology.VERTEX, vertexKey, Convert.ToUInt16(i + 1)));
                    else if (GetTopologyKey(edges[i].m_endVertex, topologyKeys) is null)
                        topologyKeys.Add(edges[i].m_endVertex, CreateReuseKey(RefKeyFEV.Topology.VERTEX, vertexKey, Convert.ToUInt16(i + 1)));
                }
            }

            /// <summary>
            /// Scans the dictionary and matches items by EqualsPtr rather than by the dictionary's
            /// own key lookup, so each call is linear in the dictionary size. It returns null for a
            /// null item, an empty dictionary or no match; in the last case FirstOrDefault yields a
            /// default pair whose Value is null.
            /// </summary>
            private RefKeyFEV GetTopologyKey(MbTopologyItem item, Dictionary<MbTopologyItem, RefKeyFEV> topologyKeys)
            {
                if (item is null || topologyKeys is null || topologyKeys.Count == 0)
                    return null;

                var findedKeyValue = topologyKeys.FirstOrDefault(o => o.Key.EqualsPtr(item));
                if (findedKeyValue.Value is null)
                    return null;

                return findedKeyValue.Value;
            }

            /// <summary>
            /// Derives a group's keys from one fresh edge key at elemIndex. Straight edges take
            /// GenerateSplitKeys' chain in list order; every other edge reuses the fresh key with
            /// its position in the whole group. Example: straight, arc, straight gives key,
            /// reuse(key, 1), split(key).
            /// </summary>
            private void SetLineEdgeKeys(List<EdgeData> edgeDatas, long elemIndex, ref Dictionary<MbTopologyItem, RefKeyFEV> topologyKeys)
            {
                if (edgeDatas is null || edgeDatas.Count == 0 || topologyKeys is null)
                    return;

                var keyFEV = CreateNewKey(RefKeyFEV.Topology.EDGE, elemIndex);

                var listEdgesOriginal = edgeDatas.Select(o => new Tuple<MbCurveEdge, EntityGeometry>(o.m_edge, o.m_edge.GetEntityGeometry()))
                    .Where(o => o.Item2.LineSeg != null)
                    .Select(o => o.Item1)
                    .ToList();

                if (listEdgesOriginal.Count > 0)
                {
                    var listRefKeyFEVOriginal = GenerateSplitKeys(keyFEV, listEdgesOriginal.Count);
                    for (int i = 0; i < listEdgesOriginal.Count; i++)
                        topologyKeys.Add(listEdgesOriginal[i], listRefKeyFEVOriginal[i]);
                }

                for (int i = 0; i < edgeDatas.Count; i++)
                {
                    // An edge missing from the straight list is a non-straight one and gets a
                    // reuse key.
                    var edge = listEdgesOriginal.Find(o => o.EqualsPtr(edgeDatas[i].m_edge));

                    if (edge is null)
                    {
                        var currKeyRef = CreateReuseKey(RefKeyFEV.Topology.EDGE, keyFEV, Convert.ToUInt32(i));
                        topologyKeys.Add(edgeDatas[i].m_edge, currKeyRef);
                    }
                }
            }
        }
		#endregion данные

		#region Пользовательские функции класса
		/// <summary>
		/// Accepts the bend edge only if a bend face beside it has BendSpline geometry and the
		/// solid yields exactly two closed contours; otherwise ribDatas stays empty. Each contour
		/// becomes a RibData candidate, kept only when its own analysis succeeded, so zero, one or
		/// two may remain.
		/// </summary>
		public RibRKAlgorithm(MbSolid newSolid, MbCurveEdge bendEdge) : base(newSolid)
        {
			if (bendEdge is null)
				return;

			var bendFace = (MbFace)bendEdge.FindAdjacentBendFaces().First();
			if (bendFace is null)
				return;

			if(bendFace.GetEntityGeometry().GeometryType != EntityGeometryType.BendSpline)
                return;

			var closedContours = GetClosedContours(newSolid);
			if (closedContours.Count != 2) 
				return;

			var candidate1 = new RibData(closedContours[0], bendEdge);
			var candidate2 = new RibData(closedContours[1], bendEdge);

			if (candidate1.m_isOk)
				this.ribDatas.Add(candidate1);

			if (candidate2.m_isOk)
				this.ribDatas.Add(candidate2);

		}

		/// <summary>
		/// Collects keys from every RibData into one dictionary before writing any, so the second
		/// RibData's lookups also see keys placed by the first. SetRefKeyToTopologyElement is then
		/// called once per keyed item.
		/// </summary>
		protected override void StartAlgorithm()
		{
			Dictionary<MbTopologyItem, Pelvira.RefKeyFEV> topologyKeys = new Dictionary<MbTopologyItem, RefKeyFEV>();
			foreach(var data in ribDatas)
                data.GetTopologyAndKeys(ref topologyKeys);

			foreach (var keyValue in topologyKeys)
                SetRefKeyToTopologyElement(keyValue.Value, keyValue.Key, true);
		}
		#endregion

		#region Служебные функции класса
		/// <summary>
		/// Gathers the unkeyed edges of keyed faces, one per MPtr, and groups them into chains. A
		/// chain starts with any remaining edge and grows by an edge sharing a vertex with the edge
		/// added last; when none is found the chain closes. Example: a(v1-v2), b(v2-v3), c(v3-v1),
		/// d(v5-v6) give [a, b, c] and [d].
		/// </summary>
		private List<List<MbCurveEdge>> GetClosedContours(MbSolid newSolid)
		{
			var contourList = new List<List<MbCurveEdge>>();

			var faces = new List<MbFace>();
			// GetFaces fills the list passed in.
			newSolid.GetFaces(faces);

			faces = faces.Where(o => !o.GetRefKeyFEV().IsNull).ToList();

			var edges = faces.SelectMany(o => o.GetAllEdges()).Where(o => o.GetRefKeyFEV().IsNull).DistinctBy(o => o.MPtr).ToList();
			List<MbCurveEdge> newList = null;
            MbCurveEdge findedEdge = null;
			while (edges.Count > 0)
			{
				if (newList is null)
				{
					findedEdge = edges.First();
					newList = new List<MbCurveEdge>() { findedEdge };
					edges.Remove(findedEdge);
				}
				else
				{
					findedEdge = edges.Find(o => o.ContaintVertex(findedEdge.begVertex) || o.ContaintVertex(findedEdge.endVertex));
					if (findedEdge is null)
					{
                        contourList.Add(newList);
                        newList = null;
                    }
					else
					{
                        newList.Add(findedEdge);
						edges.Remove(findedEdge);
					}
				}
			}

            // The chain still open when the pool runs out is added here.
            if (newList != null && newList.Count > 0)
                contourList.Add(newList);

            return contourList;
		}

		/// <summary>
		/// Returns the given key followed by a chain in which each key is split from the previous
		/// one with the current feature ID. Example: count 3 gives key, split(key),
		/// split(split(key)). A null or IsNull key gives an empty list; a count of 0 or 1 gives
		/// just the key.
		/// </summary>
		private static List<Pelvira.RefKeyFEV> GenerateSplitKeys(Pelvira.RefKeyFEV key, int count)
		{
			List<Pelvira.RefKeyFEV> keys = new List<Pelvira.RefKeyFEV>();
			if (key is null || key.IsNull)
				return keys;

			keys.Add(key);
			Pelvira.RefKeyFEV bufferKey = key;
			for (UInt32 i = 1; i < count; i++)
			{
				Pelvira.RefKeyFEV splitRefKeyFEV = null;
				bufferKey.Split(out splitRefKeyFEV, Pelvira.RefKeyFEV.CurrentFeatureID);

				keys.Add(splitRefKeyFEV);
				bufferKey = splitRefKeyFEV;
			}

			return keys;
		}

		/// <summary>
		/// Builds a key from a topology type and an element index. Convert.ToInt32 throws
		/// OverflowException outside the Int32 range; the indexes passed in this class stay below
		/// 20.
		/// </summary>
		private static Pelvira.RefKeyFEV CreateNewKey(Pelvira.RefKeyFEV.Topology topology, long elemIndex)
		{
			Pelvira.RefKeyFEV newRefKeyFEV = new Pelvira.RefKeyFEV();
			newRefKeyFEV.InitByElemID(topology, Convert.ToInt32(elemIndex));
			return newRefKeyFEV;
		}

		/// <summary>
		/// Builds a key for the current feature that refers to reuseKey and carries data; callers
		/// pass positions in a chain or band, so items derived from the same key carry different
		/// data.
		/// </summary>
		private static Pelvira.RefKeyFEV CreateReuseKey(Pelvira.RefKeyFEV.Topology topology, Pelvira.RefKeyFEV reuseKey, UInt32 data)
		{
			Pelvira.RefKeyFEV newRefKeyFEV = new Pelvira.RefKeyFEV();
			newRefKeyFEV.InitByFeatureID(topology, Pelvira.RefKeyFEV.CurrentFeatureID);
			newRefKeyFEV.AppendReuse(reuseKey, Pelvira.RefKeyFEV.CurrentFeatureID);
			newRefKeyFEV.AppendData(data);

			return newRefKeyFEV;
		}

		/// <summary>
		/// Same as the overload above but with no data appended, for items that each derive from
		/// their own source key.
		/// </summary>
		private static Pelvira.RefKeyFEV CreateReuseKey(Pelvira.RefKeyFEV.Topology topology, Pelvira.RefKeyFEV reuseKey)
		{
			Pelvira.RefKeyFEV newRefKeyFEV = new Pelvira.RefKeyFEV();
			newRefKeyFEV.InitByFeatureID(topology, Pelvira.RefKeyFEV.CurrentFeatureID);
			newRefKeyFEV.AppendReuse(reuseKey, Pelvira.RefKeyFEV.CurrentFeatureID);

			return newRefKeyFEV;
		}
		#endregion

        /// <summary>
        /// For an edge of solidFace, gathers the unkeyed face across it and the two keyed planar
        /// sheet faces beside solidFace's straight edges, ordered by firstName. It also records the
        /// parameter of the edge's end point on an edge shared with the minor sheet face and the
        /// edge's distance to the bend face. m_Ok is set only when every step succeeded.
        /// </summary>
        private class bendData
        {
			/// <summary>
			/// Stays -1 when the constructor returns before the parameter is computed.
			/// </summary>
			public double m_parameter = -1;

			public MbFace m_face;

			public MbCurveEdge m_baseEdge;

			public MbFace m_minorSheetFace;

			public MbFace m_majorSheetFace;

			public MbCurveEdge m_begBaseEdge;

			public MbCurveEdge m_endBaseEdge;

			public MbVertex m_begVertex;

			public MbVertex m_endVertex;

			public uint m_minorSheetFaceIndex;

			public uint m_majorSheetFaceIndex;

			public double m_distance;

			public readonly bool m_Ok;

			public bendData(MbCurveEdge edge, MbFace solidFace, MbFace bendFace)
			{
				m_baseEdge = edge;
				m_begVertex = (MbVertex)m_baseEdge.begVertex;
				m_endVertex = (MbVertex)m_baseEdge.endVertex;


				// Exactly one unkeyed face besides solidFace must border the edge.
				var facesList = m_baseEdge.GetFaces().Where(o => !o.EqualsPtr(solidFace) && o.GetRefKeyFEV().IsNull).ToList();
                if (facesList.Count != 1)
                    return;

				m_face = facesList[0];

				// Takes the faces on both sides of solidFace's straight edges, one per MPtr, and
				// keeps keyed sheet faces with plane geometry. solidFace itself is kept only if it
				// passes the same tests.
				var adjEdgeFaces = solidFace.GetAllEdges()
					.Where(o => o.GetEntityGeometry().LineSeg != null)
					.SelectMany(o => new List<MbFace> { o.faceMinus, o.facePlus })
					.Where(o => o != null)
					.DistinctBy(o => o.MPtr)
					.Where(o => o.IsSheetFace() && o.GetEntityGeometry().Plane != null)
					.Where(o => !o.GetRefKeyFEV().IsNull)
					.ToList();

				if (adjEdgeFaces.Count != 2)
					return;

				//поиск минорных и мажорных граней
				for (int i = 0; i < 2; i++)
				{
					// The face with the smaller firstName becomes minor; on equal names the first
					// face stays minor and the second becomes major.
					var candidateIndex = adjEdgeFaces[i].firstName;
					if (i == 0)
					{
						m_minorSheetFace = adjEdgeFaces[i];
						m_minorSheetFaceIndex = candidateIndex;
					}
					else
					{
						if (m_minorSheetFaceIndex > candidateIndex)
						{
							m_majorSheetFace = m_minorSheetFace;
							m_majorSheetFaceIndex = m_minorSheetFaceIndex;

							m_minorSheetFace = adjEdgeFaces[i];
							m_minorSheetFaceIndex = candidateIndex;
						}
						else
						{
							m_majorSheetFace = adjEdgeFaces[i];
							m_majorSheetFaceIndex = candidateIndex;
						}
					}
				}

				// Takes the edges solidFace shares with the minor sheet face, matched by MPtr;
				// with none, the constructor stops before m_parameter is set.
				var faceEdgesListOriginal = solidFace.GetAllEdges();
				var faceEdgesListMinor = m_minorSheetFace.GetAllEdges();

				var commonEdges = faceEdgesListOriginal.IntersectBy(faceEdgesListMinor.Select(o => o.MPtr), o => o.MPtr).ToList();

                if (commonEdges.Count == 0)
                    return;


                var geom1 = commonEdges[0].GetEntityGeometry().AsCurve();
                var geom2 = m_baseEdge.GetEntityGeometry().AsCurve();

                // A null curve from either edge stops the constructor.
                if (geom2 is null || geom1 is null)
                    return;

                // Parameter of the base edge's end point on the first shared edge's curve, found
                // within Tol3d.
                m_parameter = geom1.ParamOf(geom2.EndPoint, Tol3d);

                // Rounded to 7 decimal places, so for example 1.23456789 is stored as 1.2345679.
                m_distance = Math.Round(bendFace.DistanceToPoint(m_baseEdge.begVertexPointer.cartPoint), 7);

                m_Ok = true;
            }
        }
    }
}
