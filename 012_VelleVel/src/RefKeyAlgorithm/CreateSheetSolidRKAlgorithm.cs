/*
 * Gives the faces, edges and vertices of a sheet solid made by extruding a sketch profile
 * reference keys that tie each item to the persistent index of a sketch vertex. The constructor
 * picks a path. If the profile has any closed contour, ClosedAlgorithm matches sketch vertices to
 * model vertices and keys the side faces around them. Otherwise OpenedAlgorithm walks the strip of
 * sheet faces along the open contour, builds one ContourFaceFrame per face and keys the frames in
 * three passes. Both paths fill m_dicItemKeys only through CreateNewKey and ReuseKey, and neither
 * replaces a recorded key, so the first item to claim a key keeps it. StartAlgorithm later copies
 * these keys onto items that still have none.
 */
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using VelleVel.Extensions;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; using Math = System.Math; // here, so the wrappers (and System.Math) come before the native stand-ins of the same names in the global namespace
    internal class CreateSheetSolidRKAlgorithm : RKAlgorithmBase
    {
        /// <summary>
        /// Used two ways: as the tolerance argument of IsEqualToGeometry, and as the number of
        /// decimals in Math.Round when an edge is tested against a point. For example, a distance
        /// of 4e-8 rounds to 0 at seven decimals and counts as a hit, while 6e-8 rounds to 1e-7 and
        /// does not.
        /// </summary>
        private static readonly int m_tolerance = 7;
        private readonly SketchProfile m_profile;
        private readonly MbSolid m_solid;
        private readonly double m_extrusionDistance;
        /// <summary>
        /// Holds every key this algorithm produced, one per topology item. Entries are only added,
        /// through CreateNewKey or ReuseKey. GetKey looks items up by pointer equality with a
        /// linear scan rather than by dictionary lookup.
        /// </summary>
        private Dictionary<MbTopologyItem, RefKeyFEV> m_dicItemKeys = new Dictionary<MbTopologyItem, RefKeyFEV>();
        /// <summary>
        /// Result of whichever algorithm the constructor ran; when it is false the dictionary is
        /// emptied, so StartAlgorithm assigns nothing from it.
        /// </summary>
        private bool m_succes;

        /// <summary>
        /// Wraps one shifted contour segment with its two end points, each matched to a sketch
        /// vertex index. The fields are ordered so that the first vertex carries the smaller index.
        /// m_isInit stays false when the segment does not have exactly two limiting points or when
        /// an end point matches no known vertex.
        /// </summary>
        private class ContourCurve3DInfo
        {
            public readonly MbCartPoint3D m_firstVertex;
            public readonly MbCartPoint3D m_secondVertex;
            public readonly MbCurve3D m_curve;
            public readonly int m_firstVertexIndex;
            public readonly int m_secondVertexIndex;
            public readonly bool m_isInit;

            public ContourCurve3DInfo(MbCurve3D curve, List<System.Tuple<MbCartPoint3D, int>> orderVertex)
            {
                m_curve = curve;
                // A closed or degenerate segment with other than two limiting points leaves the
                // object uninitialised, and GetShift3DCurvesInformation then gives up.
                List<MbCartPoint3D> vertices = curve.GetLimitingPoints().ToList();

                if (vertices.Count != 2)
                    return;

                m_firstVertex = vertices[0];
                m_secondVertex = vertices[1];

                // List.Find returns the first entry within tolerance, so if two stored vertices
                // coincide, the earlier index wins.
                Tuple<MbCartPoint3D, int> firstTuple = orderVertex.Find(o => o.Item1.IsEqualToGeometry(m_firstVertex, m_tolerance));
                Tuple<MbCartPoint3D, int> secondTuple = orderVertex.Find(o => o.Item1.IsEqualToGeometry(m_secondVertex, m_tolerance));

                if (firstTuple == null || secondTuple == null)
                    return;

                m_firstVertexIndex = firstTuple.Item2;
                m_secondVertexIndex = secondTuple.Item2;

                // Normalises the direction so that the lower index always comes first. For
                // example, end points with indices 4 and 2 are swapped to first=2 and second=4,
                // together with their points.
                if (m_firstVertexIndex > m_secondVertexIndex)
                {
                    int temp;
                    temp = m_firstVertexIndex;
                    m_firstVertexIndex = m_secondVertexIndex;
                    m_secondVertexIndex = temp;

                    var tempVertex = m_firstVertex;
                    m_firstVertex = m_secondVertex;
                    m_secondVertex = tempVertex;
                }

                // Set only after both end points have been matched and ordered; every early return
                // above leaves it false.
                m_isInit = true;
            }

            /// <summary>
            /// The smaller of the two vertex indices, or -1 for a segment that failed to
            /// initialise. After the swap in the constructor this equals m_firstVertexIndex.
            /// </summary>
            public long CurveIndex
            {
                get { return (m_isInit) ? Math.Min(m_firstVertexIndex, m_secondVertexIndex) : -1; }
            }
        }

        /// <summary>
        /// Describes one quadrilateral sheet face as a frame. The base edge lies along the contour,
        /// the opposite edge lies across the face, and the begin/end edges join them at the begin
        /// and end vertices. It also records which contour vertex indices the frame carries.
        /// Consecutive frames are chained: each one after the first starts from the previous
        /// frame's end edge.
        /// </summary>
        private class ContourFaceFrame
        {
            private ContourFaceFrame m_prevContourFrame;

            private int m_begVertexIndex;
            private int m_endVertexIndex;

            private bool m_begVertexIsOrigin;
            private bool m_endVertexIsOrigin;

            private MbVertex m_begVertex;
            private MbVertex m_endVertex;
            private MbVertex m_oppositeBegVertex;
            private MbVertex m_oppositeEndVertex;
            private MbCurveEdge m_baseCurve;
            private MbCurveEdge m_oppositeCurve;
            private MbCurveEdge m_begCurve;
            private MbCurveEdge m_endCurve;
            private MbFace m_face;

            /// <summary>
            /// m_isReady is true only when all four edges and four vertices were resolved.
            /// m_isAddedBend marks a curved face whose ends do not both sit on contour vertices;
            /// only the chaining constructor can set it.
            /// </summary>
            public readonly bool m_isReady;
            public readonly bool m_isAddedBend;

            /// <summary>
            /// Signatures of the owner's CreateNewKey, GetKey and ReuseKey, so a frame can record
            /// keys into the owning algorithm's dictionary without holding a reference to it.
            /// </summary>
            public delegate RefKeyFEV CreateNewKey(MbTopologyItem item, int elemId, uint data);
            public delegate RefKeyFEV GetKey(MbTopologyItem item);
            public delegate RefKeyFEV ReuseKey(MbTopologyItem item, RefKeyFEV keyReuse);

            /// <summary>
            /// Builds the first frame of the strip from the edge found under the first contour
            /// segment. It orients the base edge so that m_begVertex coincides with the segment's
            /// first (lower-index) vertex.
            /// </summary>
            public ContourFaceFrame(MbFace face, MbCurveEdge baseCurve, ContourCurve3DInfo contourCurve)
            {
                m_baseCurve = baseCurve;
                m_face = face;

                List<MbCurveEdge> faceCurves = face.GetAllEdges();

                // Only four-sided faces are handled; any other edge count leaves the frame not
                // ready, and OpenedAlgorithm then fails.
                if (faceCurves.Count != 4)
                    return;

                // Removing the base edge by pointer must leave exactly three edges, which shows
                // the base edge really belongs to this face.
                faceCurves.RemoveAll(o => o.MPtr.Equals(baseCurve.MPtr));

                if (faceCurves.Count != 3)
                    return;

                MbVertex firstContourVertex = new MbVertex(contourCurve.m_firstVertex);
                MbVertex secondContourVertex = new MbVertex(contourCurve.m_secondVertex);

                // If neither end of the base edge lies on the segment's first vertex, the edge
                // cannot be oriented against the contour and the frame stays not ready. An end
                // that lies on a contour vertex is flagged as origin.
                if (baseCurve.begVertex.IsEqualToGeometry(firstContourVertex, m_tolerance))
                {
                    m_begVertex = baseCurve.begVertex;
                    m_endVertex = baseCurve.endVertex;

                    m_begVertexIsOrigin = true;
                    // The begin vertex is known to be on the contour; the end vertex is flagged
                    // only if it also coincides with the segment's second vertex.
                    m_endVertexIsOrigin = m_endVertex.IsEqualToGeometry(secondContourVertex, m_tolerance);
                }
                else if (baseCurve.begVertex.IsEqualToGeometry(secondContourVertex, m_tolerance))
                {
                    m_begVertex = baseCurve.endVertex;
                    m_endVertex = baseCurve.begVertex;
                    m_begVertexIsOrigin = m_begVertex.IsEqualToGeometry(firstContourVertex, m_tolerance);
                    m_endVertexIsOrigin = true;
                }
                else
                    return;

                // The begin and end edges are the remaining edges that touch the begin and end
                // vertices by pointer; their far ends give the opposite vertices.
                m_begCurve = faceCurves.Find(o => o.begVertex.EqualsPtr(m_begVertex) || o.endVertex.EqualsPtr(m_begVertex));
                m_endCurve = faceCurves.Find(o => o.begVertex.EqualsPtr(m_endVertex) || o.endVertex.EqualsPtr(m_endVertex));

                if (m_begCurve == null || m_endCurve == null)
                    return;

                m_oppositeBegVertex = m_begCurve.GetOppositeVertexPtr(m_begVertex);
                m_oppositeEndVertex = m_endCurve.GetOppositeVertexPtr(m_endVertex);

                // After the begin and end edges are removed, the one edge left must be the
                // opposite edge.
                faceCurves.RemoveAll(o => o.MPtr.Equals(m_begCurve.MPtr) || o.MPtr.Equals(m_endCurve.MPtr));

                if (faceCurves.Count != 1)
                    return;

                m_oppositeCurve = faceCurves[0];

                // The frame takes both indices straight from the contour segment.
                m_begVertexIndex = Convert.ToInt32(contourCurve.m_firstVertexIndex);
                m_endVertexIndex = Convert.ToInt32(contourCurve.m_secondVertexIndex);

                m_isReady = true;
            }

            /// <summary>
            /// Builds the next frame in the strip. The previous frame's end edge becomes this
            /// frame's begin edge, and its end vertex, opposite end vertex and origin flag carry
            /// over. The remaining three edges are then sorted into base, opposite and end.
            /// </summary>
            public ContourFaceFrame(MbFace face, ContourFaceFrame prevContourFrame, ContourCurve3DInfo contourCurve)
            {
                if (prevContourFrame == null || !prevContourFrame.m_isReady)
                    return;

                m_prevContourFrame = prevContourFrame;
                m_face = face;

                List<MbCurveEdge> faceCurves = face.GetAllEdges();

                if (faceCurves.Count != 4)
                    return;

                // The previous end edge must be one of this face's four edges; otherwise three
                // edges would not remain.
                faceCurves.RemoveAll(o => o.MPtr.Equals(prevContourFrame.m_endCurve.MPtr));

                if (faceCurves.Count != 3)
                    return;

                // Sharing vertex objects with the previous frame keeps adjacent frames consistent:
                // frame N's end vertex is frame N+1's begin vertex.
                m_begVertex = prevContourFrame.m_endVertex;
                m_oppositeBegVertex = prevContourFrame.m_oppositeEndVertex;
                m_begCurve = prevContourFrame.m_endCurve;
                m_begVertexIsOrigin = prevContourFrame.m_endVertexIsOrigin;
                // Among the other edges, the base edge touches the shared begin vertex and the
                // opposite edge touches the shared opposite vertex; the one edge left over is the
                // end edge.
                m_baseCurve = faceCurves.Find(o => o.begVertex.EqualsPtr(m_begVertex) || o.endVertex.EqualsPtr(m_begVertex));
                m_oppositeCurve = faceCurves.Find(o => o.begVertex.EqualsPtr(m_oppositeBegVertex) || o.endVertex.EqualsPtr(m_oppositeBegVertex));

                if (m_baseCurve == null || m_oppositeCurve == null)
                    return;

                faceCurves.RemoveAll(o => o.MPtr.Equals(m_baseCurve.MPtr) || o.MPtr.Equals(m_oppositeCurve.MPtr));

                if (faceCurves.Count != 1)
                    return;

                m_endCurve = faceCurves[0];
                m_endVertex = m_baseCurve.GetOppositeVertexPtr(m_begVertex);
                m_oppositeEndVertex = m_oppositeCurve.GetOppositeVertexPtr(m_oppositeBegVertex);

                // The end vertex counts as origin only when it coincides with the current contour
                // segment's second vertex, so an intermediate curved face usually gets false here.
                if (m_endVertex.IsEqualToGeometry(contourCurve.m_secondVertex, m_tolerance))
                    m_endVertexIsOrigin = true;

                m_endVertexIndex = contourCurve.m_secondVertexIndex;

                // A frame is an added bend when it is non-planar and not both of its ends lie on
                // contour vertices. A curved face whose two ends both sit on contour vertices is
                // treated like a normal segment face.
                m_isAddedBend = !(m_begVertexIsOrigin && m_endVertexIsOrigin) && !m_face.IsPlanar();

                m_isReady = true;

                // After a bend frame, the begin index restarts at the current segment's first
                // index; otherwise it continues from the previous frame's end index.
                m_begVertexIndex = (m_prevContourFrame.m_isAddedBend) ? contourCurve.m_firstVertexIndex : prevContourFrame.m_endVertexIndex;
            }

            /// <summary>
            /// Element index used for the face key. A bend frame borrows the smaller index of the
            /// frame before it, so the bend face is keyed by the segment it follows; other frames
            /// use the smaller of their own two indices.
            /// </summary>
            private int minIndex
            {
                get
                {
                    if (m_isAddedBend)
                    {
                        if (m_prevContourFrame == null)
                            return 0;
                        else
                            return Math.Min(m_prevContourFrame.m_begVertexIndex, m_prevContourFrame.m_endVertexIndex);
                    }
                    else
                        return Math.Min(m_begVertexIndex, m_endVertexIndex);
                }
            }

            /// <summary>
            /// Назначение ключей для всех топологических элементов оболочки
            /// </summary>
            /// <param name="getKey">Функция получения ключа</param>
            /// <param name="createNewKey">Функция создания нового ключа</param>
            /// <returns>Удачно</returns>
            public bool SetKeys_step1(GetKey getKey, CreateNewKey createNewKey)
            {
                // Step 1 must run for every frame before step 2, because step 2 copies keys that
                // step 1 created. CreateNewKey ignores items already keyed, so an edge or vertex
                // shared with an earlier frame keeps the earlier frame's key.
                if (getKey == null || createNewKey == null)
                    return false;

                // The face key's extra data is 1 for a bend frame and 0 otherwise; CreateNewKey
                // appends no data when the value is 0.
                createNewKey.Invoke(m_face, minIndex, Convert.ToUInt32(m_isAddedBend));

                if (m_isAddedBend)
                {
                    // For a bend only the two long edges get new keys, with data 5 and 6. Its
                    // begin and end edges and its vertices are left to the neighbouring frames and
                    // the reuse passes.
                    createNewKey.Invoke(m_baseCurve, m_begVertexIndex, 5);
                    createNewKey.Invoke(m_oppositeCurve, m_begVertexIndex, 6);
                }
                else
                {
                    // The data values depend on the origin flags. For example, with
                    // begVertexIsOrigin true the begin vertex and begin edge get data 0 and the
                    // opposite begin vertex gets 1; with it false they get 1, 1 and 3.
                    createNewKey.Invoke(m_begVertex, m_begVertexIndex, (UInt32)(!m_begVertexIsOrigin ? 1 : 0));
                    createNewKey.Invoke(m_endVertex, m_endVertexIndex, (UInt32)(!m_endVertexIsOrigin ? 2 : 0));
                    createNewKey.Invoke(m_oppositeBegVertex, m_begVertexIndex, (UInt32)(m_begVertexIsOrigin ? 1 : 3));
                    createNewKey.Invoke(m_oppositeEndVertex, m_endVertexIndex, (UInt32)(m_endVertexIsOrigin ? 2 : 4));
                    createNewKey.Invoke(m_begCurve, m_begVertexIndex, (UInt32)(!m_begVertexIsOrigin ? 1 : 0));
                    createNewKey.Invoke(m_endCurve, m_endVertexIndex, (UInt32)(!m_endVertexIsOrigin ? 2 : 0));
                    createNewKey.Invoke(m_baseCurve, m_begVertexIndex, 3);
                    createNewKey.Invoke(m_oppositeCurve, m_begVertexIndex, 4);
                }

                return true;
            }

            /// <summary>
            /// Переиспользование ключей для рёбер изгиба и лицевых рёбер матрицы и пуансона
            /// </summary>
            /// <param name="getKey">Функция получения ключа</param>
            /// <param name="reuseKey">Функция переиспользования ключа</param>
            /// <returns>Удачно</returns>
            public bool SetKeys_step2(GetKey getKey, ReuseKey reuseKey)
            {
                // Spreads keys from this face's four edges onto the faces across them. The results
                // of the individual edge calls are not checked, so this step returns true once
                // both delegates are present.
                if (getKey == null || reuseKey == null)
                    return false;

                ReuseRefKeysByFace(m_baseCurve, getKey, reuseKey);
                ReuseRefKeysByFace(m_oppositeCurve, getKey, reuseKey);
                ReuseRefKeysByFace(m_begCurve, getKey, reuseKey);
                ReuseRefKeysByFace(m_endCurve, getKey, reuseKey);

                return true;
            }

            /// <summary>
            /// Переиспользование ключей для всех изгибов детали
            /// </summary>
            /// <param name="getKey">Функция получения ключа</param>
            /// <param name="reuseKey">Функция переиспользования ключа</param>
            /// <returns>Удачно</returns>
            public bool SetKeys_step3(GetKey getKey, ReuseKey reuseKey)
            {
                // Fails the frame, and with it OpenedAlgorithm, when the face has no pair face or
                // no key of its own from step 1.
                if (getKey == null || reuseKey == null)
                    return false;

                MbFace pairBendFace = m_face.GetPairBendFace();

                if (pairBendFace == null)
                    return false;

                RefKeyFEV key = getKey(m_face);

                if (key == null)
                    return false;

                // The pair face and each of its edges take this face's key through ReuseKey, which
                // keeps any key those items already have.
                reuseKey(pairBendFace, key);

                List<MbCurveEdge> pairBendFaceCurves = pairBendFace.GetAllEdges();

                for (int i = 0, count = pairBendFaceCurves.Count; i < count; i++)
                {
                    reuseKey(pairBendFaceCurves[i], key);
                }

                return true;
            }

            /// <summary>
            /// Finds the single face other than m_face that shares the given edge. On that face,
            /// the edge that touches neither end of the given edge is the opposite edge, and the
            /// two remaining edges are the side edges. The side edges inherit vertex keys; the
            /// opposite edge and the neighbouring face inherit the given edge's key. It returns
            /// false when the edge is not shared by exactly two faces or the neighbour is not
            /// four-sided.
            /// </summary>
            private bool ReuseRefKeysByFace(MbCurveEdge curve, GetKey getKey, ReuseKey reuseKey)
            {
                if (curve == null)
                    return false;

                List<MbFace> curveFaces = curve.GetFaces();
                // Removes m_face by pointer; exactly one face must remain.
                curveFaces.RemoveAll(o => o.EqualsPtr(m_face));

                if (curveFaces.Count != 1)
                    return false;

                MbFace pairBendFace = curveFaces[0];

                if (pairBendFace == null)
                    return false;

                List<MbCurveEdge> pairBendFaceCurves = pairBendFace.GetAllEdges();

                pairBendFaceCurves.RemoveAll(o => o.EqualsPtr(curve));

                if (pairBendFaceCurves.Count != 3)
                    return false;

                // The opposite edge is recognised by touching neither vertex of the shared edge,
                // which holds on a four-sided face.
                MbCurveEdge oppositeEdge = pairBendFaceCurves.Find(o => !o.ContaintVertex(curve.begVertex) && !o.ContaintVertex(curve.endVertex));

                if (oppositeEdge == null)
                    return false;

                pairBendFaceCurves.RemoveAll(o => o.EqualsPtr(oppositeEdge));

                if (pairBendFaceCurves.Count != 2)
                    return false;

                // Side edges are processed before the opposite edge and face; each one copies the
                // key of whichever of its vertices is already keyed.
                for (int i = pairBendFaceCurves.Count - 1; i >= 0; i--)
                {
                    ReuseRefKeyByCurve(pairBendFaceCurves[i], getKey, reuseKey);
                }

                // getKey is called at reuse time, so the source key is whatever the shared edge
                // holds after step 1 and any earlier frames' step 2.
                reuseKey.Invoke(oppositeEdge, getKey.Invoke(curve));
                reuseKey.Invoke(pairBendFace, getKey.Invoke(curve));
                return true;
            }

            /// <summary>
            /// Copies a key along a side edge: the first of its vertices that already has a key
            /// passes that key to the other vertex and to the edge. It returns false when neither
            /// vertex is keyed.
            /// </summary>
            private bool ReuseRefKeyByCurve(MbCurveEdge curve, GetKey getKey, ReuseKey reuseKey)
            {
                if (curve == null)
                    return false;

                if (getKey(curve.begVertex) != null)
                {
                    reuseKey(curve.endVertex, getKey(curve.begVertex));
                    reuseKey(curve, getKey(curve.begVertex));
                    return true;
                }

                if (getKey(curve.endVertex) != null)
                {
                    reuseKey(curve.begVertex, getKey(curve.endVertex));
                    reuseKey(curve, getKey(curve.endVertex));
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// checkCircle is reported only by ClosedAlgorithm, for a closed sketch contour matched
        /// through a circular or elliptical edge; an open profile leaves it false.
        /// </summary>
        public CreateSheetSolidRKAlgorithm(MbSolid solid, ProfileContainer sketchProfile, double extrusionDistance, out bool checkCircle) : base(solid)
        {
            m_extrusionDistance = extrusionDistance;
            m_solid = solid;
            m_profile = sketchProfile.GetProfile();
            checkCircle = false;

            // A single closed contour is enough to send the whole profile down the closed path.
            int closedContoursCount = m_profile.GetMbContours().Where(n => n.IsClosed()).Count();
            if (closedContoursCount != 0)
            {
                m_succes = ClosedAlgorithm(out checkCircle);
            }
            else
                m_succes = OpenedAlgorithm();

            // On failure any partial keys are dropped, so StartAlgorithm assigns none from this
            // run.
            if (!m_succes)
                m_dicItemKeys.Clear();
        }

        protected override void StartAlgorithm()
        {
            foreach (KeyValuePair<MbTopologyItem, RefKeyFEV> item in m_dicItemKeys)
            {
                // Only items whose current key is null receive the collected key; items that
                // already carry a key keep it.
                if (item.Key.GetRefKeyFEV().IsNull)
                {
                    SetRefKeyToTopologyElement(item.Value, item.Key, true);
                }
            }

            // Runs after the per-item assignment, and runs even when the dictionary was cleared by
            // a failed algorithm.
            Service.AssignRefKeysToNative3dModel(m_solid.MPtr.ToNativePtr());
        }

        /// <summary>
        /// Reads the profile's single polyline, moves its vertices and exploded segments by the
        /// shift vector, and wraps each segment in a ContourCurve3DInfo. It returns false if there
        /// is not exactly one polyline, a segment cannot be converted, or a segment's end points
        /// cannot be matched to stored vertices.
        /// </summary>
        private bool GetShift3DCurvesInformation(out List<ContourCurve3DInfo> shiftCurves)
        {
            shiftCurves = new List<ContourCurve3DInfo>();
            // Shift vector along the negative plane normal, scaled by the extrusion distance. For
            // example, normal (0,0,1) and distance 2 give (0,0,-2).
            MbVector3D shiftVector = (m_profile.Plane.Normal * -m_extrusionDistance).ConvertVector3d();
            List<Polyline3d> polylines = m_profile.GetPolylines();

            if (polylines.Count != 1)
                return false;

            Polyline3d polyline3D = polylines[0];
            List<Tuple<MbCartPoint3D, int>> refVertex = new List<Tuple<MbCartPoint3D, int>>();

            for (int i = 0, count = polyline3D.Vertices.Count; i < count; i++)
            {
                Point3d polyline3DVertex = polyline3D.Vertices[i].Point;
                MbCartPoint3D vertex = polyline3DVertex.ConvertToMbCartPoint3D();
                var matchVertex = refVertex.Find(o => o.Item1.Equals(vertex));

                if (matchVertex == null)
                {
                    // Each stored vertex carries the integer form of its polyline vertex's
                    // persistent data; these integers become the element indices in every key.
                    var index = Convert.ToInt32(polyline3D.Vertices.GetVertexPersistentData((uint)i));
                    vertex.Move(shiftVector);
                    refVertex.Add(new Tuple<MbCartPoint3D, int>(vertex, index));
                }
            }

            List<Curve3d> curveList3D = polyline3D.Explode();

            for (int i = 0, count = curveList3D.Count; i < count; i++)
            {
                MbCurve3D curve = curveList3D[i].ConvertToC3D();

                if (curve == null)
                    return false;

                curve.Move(shiftVector);

                // Segments are moved by the same vector as the vertices, so their end points can
                // be matched against the stored vertices within m_tolerance.
                ContourCurve3DInfo info = new ContourCurve3DInfo(curve, refVertex);

                if (!info.m_isInit)
                    return false;

                shiftCurves.Add(info);
            }

            return true;
        }

        /// <summary>
        /// Finds the sheet face with an edge through the midpoint of the given contour segment,
        /// then chains further sheet faces that share an edge with the last face added. The result
        /// is an ordered strip starting at the base edge.
        /// </summary>
        private bool GetSorteredBaseFacesAndBaseCurve(MbCurve3D baseContourCurve, out List<MbFace> baseFaces, out MbCurveEdge baseCurve)
        {
            baseFaces = new List<MbFace>();
            baseCurve = null;

            if (baseContourCurve == null)
                return false;

            // The midpoint is taken at the curve's middle parameter and used as the probe point
            // for the base edge.
            double tmid = baseContourCurve.tMid;
            MbCartPoint3D midPoint3d = baseContourCurve.PointOn(ref tmid);
            List<MbFace> faces = new List<MbFace>();
            m_solid.GetFaces(faces);

            List<MbFace> sheetFaces = faces.FindAll(o => o.IsSheetFace()).ToList();
            // Maps each sheet face pointer to its edge pointers, so adjacency tests below compare
            // pointers instead of wrapper objects.
            Dictionary<MbRefItemPtr, List<MbRefItemPtr>> dicFaceRefs = sheetFaces.ToDictionary(o => o.MPtr, o=> o.GetAllEdges().Select(oo => oo.MPtr).ToList());

            for (int i = 0, count = sheetFaces.Count; i < count; i++)
            {
                MbFace face = sheetFaces[i];
                List<MbCurveEdge> edges = face.GetAllEdges();
                // The first sheet face, in GetFaces order, with an edge within rounding distance
                // of the midpoint becomes the head of the strip; the scan stops there.
                baseCurve = edges.Find(o => Math.Round(o.DistanceToPoint(midPoint3d), m_tolerance) == 0);

                if (baseCurve != null)
                {
                    baseFaces.Add(face);
                    sheetFaces.RemoveAt(i);
                    break;
                }
            }

            if (baseCurve == null)
                return false;

            bool flagSuccess = true;

            // Each round appends at most one face that shares an edge pointer with the current
            // last face, then starts over. The loop ends when a round finds no such face among the
            // faces not yet used.
            while (flagSuccess)
            {
                flagSuccess = false;

                if (!dicFaceRefs.TryGetValue(baseFaces.Last().MPtr, out List<MbRefItemPtr> baseFaceRefs))
                    return false;

                for (int i = 0, count = sheetFaces.Count; i < count; i++)
                {
                    MbFace face = sheetFaces[i];
                    List<MbRefItemPtr> faceRefs = dicFaceRefs[face.MPtr];

                    // Any shared edge counts; if several unused faces touch the last face, the
                    // first one in list order is taken.
                    if (baseFaceRefs.Intersect(faceRefs).Count() != 0)
                    {
                        baseFaces.Add(face);
                        sheetFaces.RemoveAt(i);
                        flagSuccess = true;
                        break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Builds one ContourFaceFrame per strip face and then runs the three key passes in order.
        /// It fails if any frame cannot be resolved or any pass fails for any frame.
        /// </summary>
        private bool OpenedAlgorithm()
        {
            // The first contour segment is the one whose midpoint locates the base edge and the
            // first face.
            if (!GetShift3DCurvesInformation(out List<ContourCurve3DInfo> contourCurve) || contourCurve.Count == 0)
                return false;

            if (!GetSorteredBaseFacesAndBaseCurve(contourCurve[0].m_curve, out List<MbFace> baseFaces, out MbCurveEdge baseCurve))
                return false;

            List<ContourFaceFrame> faceFrames = new List<ContourFaceFrame>();
            int countCountourCurves = 0;

            for (int i = 0, count = baseFaces.Count; i < count; i++)
            {
                if (faceFrames.Count == 0)
                {
                    ContourFaceFrame faceFrame = new ContourFaceFrame(baseFaces[i], baseCurve, contourCurve[countCountourCurves]);

                    if (!faceFrame.m_isReady)
                        return false;

                    faceFrames.Add(faceFrame);
                }
                else
                {
                    ContourFaceFrame prevContourFrame = faceFrames.Last();

                    // The segment counter advances only after a non-bend frame. For example, a
                    // segment face followed by a bend uses segment 1 for the bend and segment 1
                    // again for the face after it.
                    if (!prevContourFrame.m_isAddedBend)
                        countCountourCurves++; //переход на следующую 3d кривую

                    ContourFaceFrame faceFrame = new ContourFaceFrame(baseFaces[i], prevContourFrame, contourCurve[countCountourCurves]);

                    if (!faceFrame.m_isReady)
                        return false;

                    faceFrames.Add(faceFrame);
                }
            }

            // All frames go through step 1 before any goes through step 2, so step 2 sees every
            // new key; likewise step 3 follows step 2.
            foreach (ContourFaceFrame faceFrame in faceFrames)
            {
                if (!faceFrame.SetKeys_step1(GetKey, CreateNewKey))
                    return false;
            }

            foreach (ContourFaceFrame faceFrame in faceFrames)
            {
                if (!faceFrame.SetKeys_step2(GetKey, ReuseKey))
                    return false;
            }

            foreach (ContourFaceFrame faceFrame in faceFrames)
            {
                if (!faceFrame.SetKeys_step3(GetKey, ReuseKey))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Resolves the four edges and four vertices of a quadrilateral face from a given base edge
        /// and its two end vertices. registeredFaces collects the faces already handled.
        /// </summary>
        private class FaceTopology
        {
            public MbFace m_face;
            public MbCurveEdge m_baseEdge;
            public MbCurveEdge m_begEdge;
            public MbCurveEdge m_endEdge;
            public MbCurveEdge m_oppositeEdge;
            public MbVertex m_begBaseVertex;
            public MbVertex m_endBaseVertex;
            public MbVertex m_begOppositeVertex;
            public MbVertex m_endOppositeVertex;
            public bool m_isReady;

            public FaceTopology(MbCurveEdge edge, MbVertex startVertex, MbVertex endVertex, ref List<MbFace> registeredFaces)
            {
                m_baseEdge = edge;
                m_begBaseVertex = startVertex;
                m_endBaseVertex = endVertex;

                // Keeps only the faces of the edge whose pointers are not yet registered; anything
                // other than one such face leaves the object not ready.
                List<MbFace> faces = m_baseEdge.GetFaces().ExceptBy(registeredFaces.Select(o => o.MPtr), o => o.MPtr).ToList();

                if (faces.Count != 1)
                    return;

                m_face = faces[0];

                Initial(ref registeredFaces);
            }

            public FaceTopology(MbFace face, MbCurveEdge edge, MbVertex startVertex, MbVertex endVertex, ref List<MbFace> registeredFaces)
            {
                m_baseEdge = edge;
                m_begBaseVertex = startVertex;
                m_endBaseVertex = endVertex;
                m_face = face;

                Initial(ref registeredFaces);
            }

            private void Initial(ref List<MbFace> registeredFaces)
            {
                // The face is registered before its edges are checked, so it stays registered even
                // when m_isReady ends false.
                registeredFaces.Add(m_face);

                List<MbCurveEdge> edges = m_face.GetAllEdges();
                edges.RemoveAll(n => n.EqualsPtr(m_baseEdge));

                if (edges.Count != 3)
                    return;

                //определяем левое ребро
                m_begEdge = edges.Find(n => n.begVertex.EqualsPtr(m_begBaseVertex) || n.endVertex.EqualsPtr(m_begBaseVertex));

                if (m_begEdge == null)
                    return;

                m_begOppositeVertex = m_begEdge.GetOppositeVertexPtr(m_begBaseVertex);
                edges.RemoveAll(n => n.EqualsPtr(m_begEdge));

                //определяем правое ребро
                m_endEdge = edges.Find(n => n.begVertex.EqualsPtr(m_endBaseVertex) || n.endVertex.EqualsPtr(m_endBaseVertex));

                if (m_endEdge == null)
                    return;

                m_endOppositeVertex = m_endEdge.GetOppositeVertexPtr(m_endBaseVertex);
                edges.RemoveAll(n => n.EqualsPtr(m_endEdge));

                if (edges.Count != 1)
                    return;

                //противоположное ребро
                m_oppositeEdge = edges[0];
                m_isReady = true;
            }
        }

        /// <summary>
        /// One matched sketch vertex on a closed contour. It holds the base edge that starts at
        /// that vertex, the side face along that edge, the side edge up to the opposite vertex, and
        /// the opposite edge of that face.
        /// </summary>
        private class frameForClosedContour
        {
            public long m_index;
            public MbVertex m_vertex;
            public MbVertex m_oppositeVertex;
            public MbCurveEdge m_curve;
            public MbCurveEdge m_sideCurve;
            public MbCurveEdge m_oppositeCurve;
            public MbFace m_face;
            public bool isReady;

            public frameForClosedContour(MbVertex vertex, long index, ref List<MbCurveEdge> basisEdges, ref List<MbCurveEdge> sideEdges, ref List<MbCurveEdge> oppositeEdges, ref List<MbFace> sideFaces, ref List<MbVertex> vertices)
            {
                // The base edge is the first remaining base edge whose begin vertex is this
                // vertex; the face is the first remaining side face that this edge bounds.
                m_vertex = vertex;
                m_index = index;
                if (m_vertex == null)
                    return;

                //Определяем базисное ребро, вдоль которого мы идём
                m_curve = basisEdges.Find(n => n.begVertex.EqualsPtr(m_vertex));

                if (m_curve == null)
                    return;

                //Определяем грань, на которой мы расположены
                m_face = sideFaces.Find(n => m_curve.GetFaces().Find(m => m.EqualsPtr(n)) != null);

                if (m_face == null)
                    return;

                //Определяем ребро, как боковое ребро ГРАНИ
                m_sideCurve = sideEdges.Find(n => n.begVertex.EqualsPtr(m_vertex) || n.endVertex.EqualsPtr(m_vertex));

                if (m_sideCurve == null)
                    return;

                //Определяем точку, как боковую точку ГРАНИ
                m_oppositeVertex = m_sideCurve.GetOppositeVertexPtr(m_vertex);

                if (m_oppositeVertex == null)
                    return;

                //определяем ребро, как боковое ребро ГРАНИ
                m_oppositeCurve = m_face.GetAllEdges().Where(n => !n.EqualsPtr(m_sideCurve)).ToList().Find(n => n.begVertex.EqualsPtr(m_oppositeVertex) || n.endVertex.EqualsPtr(m_oppositeVertex));

                if (m_oppositeCurve == null)
                    return;

                //удаление обработанных вершин/ребер/граней
                vertices.RemoveAll(n => n.EqualsPtr(m_vertex));
                // Each matched item is removed from the shared lists passed in, so later frames
                // cannot claim the same vertex, edge or face.
                vertices.RemoveAll(n => n.EqualsPtr(m_oppositeVertex));
                basisEdges.RemoveAll(n => n.EqualsPtr(m_curve));
                sideEdges.RemoveAll(n => n.EqualsPtr(m_sideCurve));
                oppositeEdges.RemoveAll(n => n.EqualsPtr(m_oppositeCurve));
                sideFaces.RemoveAll(n => n.EqualsPtr(m_face));

                isReady = true;
            }
        }



        /// <summary>
        /// Handles profiles with a closed contour. It splits the solid's faces into base sheet
        /// faces, opposite sheet faces and side faces, and its edges into base, opposite and side
        /// edges. It then builds a frameForClosedContour for each polyline vertex that lands on a
        /// model vertex and keys each frame's items.
        /// </summary>
        private bool ClosedAlgorithm(out bool checkCircle)
        {
            checkCircle = false;

            //получение полилиний эскиза
            List<Polyline3d> sketch3DPolylines = m_profile.GetPolylines();

            if (sketch3DPolylines.Count == 0)
                return false;

            //Список найденных вершин контура с их индексами
            List<frameForClosedContour> keys = new List<frameForClosedContour>();

            #region Вычисление нужных ребер, граней
            List<MbCurveEdge> curveEdgesBase = new List<MbCurveEdge>(); //ребра базовых граней
            List<MbCurveEdge> curveEdgesOpposite = new List<MbCurveEdge>(); //ребра смежных граней

            //Получение вершин модели
            ICollection<MbVertex> verticesObj = new List<MbVertex>();
            m_solid.GetVertices(verticesObj); //все точки модели
            List<MbVertex> vertices = verticesObj.ToList();

            //Получение граней модели
            ICollection<MbFace> mbFacesObj = new List<MbFace>();
            m_solid.GetFaces(mbFacesObj);
            List<MbFace> mbFaces = mbFacesObj.ToList(); //все грани модели

            //Получение ребер модели
            ICollection<MbCurveEdge> mbEdgesObj = new List<MbCurveEdge>();
            m_solid.GetEdges(mbEdgesObj);
            List<MbCurveEdge> edges = mbEdgesObj.ToList().ToList(); //все ребра модели

            //получение плоскостей листового тела
            List<MbFace> sheetFaces = mbFaces.FindAll(n => n.IsSheetFace());

            // A closed sheet needs its sheet faces in pairs, so an odd count or fewer than two
            // fails.
            if (sheetFaces.Count < 2 || sheetFaces.Count % 2 != 0)
                return false;

            //получение базовых/смежных граней
            List<MbFace> baseFaces = new List<MbFace>();
            // After this, mbFaces holds only the non-sheet faces, used as the side faces.
            mbFaces.RemoveAll(o => sheetFaces.Find(oo => oo.EqualsPtr(o)) != null);

            for (int i = 0, count = sheetFaces.Count; i < count; i++)
            {
                MbFace face = sheetFaces[i];
                MbPlacement3D placement = new MbPlacement3D();

                // Sheet faces whose normal differs from the profile normal are taken as base
                // faces; the equality test compares exact components. Faces without a placement
                // stay on the other side.
                if (face.GetPlacement(placement))
                {
                    MbVector3D mbNormal = placement.Normal();
                    Vector3d normal = new Vector3d(mbNormal.x, mbNormal.y, mbNormal.z);

                    if (normal != m_profile.Plane.Normal)
                        baseFaces.Add(face);
                }
            }

            // The remaining sheet faces form the opposite side and must match the base faces one
            // to one.
            sheetFaces.RemoveAll(o => baseFaces.Find(oo => oo.EqualsPtr(o)) != null);

            if (sheetFaces.Count != baseFaces.Count)
                return false;

            curveEdgesBase = baseFaces.SelectMany(o => o.GetAllEdges()).ToList(); //Ребра пренадлежащие базовой грани
            curveEdgesOpposite = sheetFaces.SelectMany(o => o.GetAllEdges()).ToList(); //Ребра пренадлежащие смежной грани
            // After both removals, edges holds only the edges that belong to neither sheet side,
            // which are the side edges.
            edges.RemoveAll(o => curveEdgesBase.Find(oo => oo.EqualsPtr(o)) != null);
            edges.RemoveAll(o => curveEdgesOpposite.Find(oo => oo.EqualsPtr(o)) != null);

            // Every base edge needs one opposite edge and one side edge, so all three counts must
            // be equal.
            if (curveEdgesBase.Count != curveEdgesOpposite.Count || curveEdgesBase.Count != edges.Count)
                return false;
            #endregion

            // The plane of the first base face is the target for projecting sketch vertices.
            var curvePlane = (baseFaces[0].GetEntityGeometry()).Plane;

            foreach (var curvePolyline in sketch3DPolylines)
            {
                for (int i = 0; i < curvePolyline.Vertices.Count; i++)
                {
                    Point3d indexVertex = curvePolyline.Vertices[i].Point;
                    // Each sketch vertex is projected along the plane normal onto the base face's
                    // plane, so it can be compared with model vertices there.
                    indexVertex = indexVertex.Project(curvePlane, curvePlane.Normal);
                    // Model vertices within the global 3D tolerance of the projected point; the
                    // first match, if any, anchors the frame.
                    List<MbVertex> commonVertices = vertices.FindAll(n => n.ConvertToPoint3d().IsEqualTo(indexVertex, Pelvira.Mc3D.Service.Tol3d));
                    bool isInterrupt = false;

                    //если дуга замкнутая (Окружность)
                    if (commonVertices.Count == 0 && curvePolyline.IsClosed())
                    {
                        //проверка что это окружность
                        curvePolyline.Optimize();
                        // The closed polyline counts as a circle if it optimises to one circular
                        // or elliptical segment, or to two circular arcs with equal centres and
                        // radii; any other shape skips this vertex.
                        int countSegments = curvePolyline.Segments.Count;

                        if (countSegments == 1)
                            isInterrupt = curvePolyline.Segments[0].IsKindOf(GeEntityId.GeCircArc3d) || curvePolyline.Segments[0].IsKindOf(GeEntityId.GeEllipArc3d);
                        else if (countSegments == 2)
                        {
                            var circ3dArcFirst = curvePolyline.Segments[0] as CircArc3d;
                            var circ3dArcSecond = curvePolyline.Segments[1] as CircArc3d;

                            if (circ3dArcFirst != null && circ3dArcSecond != null)
                            {
                                var center = circ3dArcFirst.Center;
                                isInterrupt = center.IsEqualTo(circ3dArcSecond.Center) && circ3dArcFirst.Radius.FEQ(circ3dArcSecond.Radius);
                            }
                        }

                        if (isInterrupt == false)
                            continue;


                        // With no model vertex at the sketch point, a circular or elliptical base
                        // edge passing through that point is searched for instead, and its begin
                        // vertex anchors the frame.
                        MbCartPoint3D point3D = new MbCartPoint3D(indexVertex.X, indexVertex.Y, indexVertex.Z);

                        //проверяем ребра, попавшие для определенной вершины
                        foreach (var item in curveEdgesBase)
                        {
                            var c3dCurveBase = item.GetEntityGeometry();

                            if (c3dCurveBase == null)
                                continue;

                            // Only edges whose geometry is a circular or elliptical arc are tested
                            // for passing through the point.
                            if (!(c3dCurveBase.CircArc == null && c3dCurveBase.EllipArc == null)) //Попадает окружность или элллипс
                            if (item.DistanceToPoint(point3D).FEQ(0))
                            {
                                checkCircle = true;
                                commonVertices.Add(item.begVertex);
                                break;
                            }
                        }
                    }

                    if (commonVertices.Count != 0)
                    {
                        var index = curvePolyline.Vertices.GetVertexPersistentData((uint)i);
                        // Builds the frame from the first matched model vertex and the vertex's
                        // persistent data, and shrinks the shared lists as it goes.
                        var vertexPair = new frameForClosedContour(commonVertices[0], index, ref curveEdgesBase, ref edges, ref curveEdgesOpposite, ref mbFaces, ref vertices);

                        if (!vertexPair.isReady)
                        {
                            // A failed frame aborts the whole closed path and clears any circle
                            // flag already set.
                            checkCircle = false;
                            return false;
                        }

                        keys.Add(vertexPair);

                        // For a circle, one frame per polyline is enough, so the scan of its
                        // vertices stops after it.
                        if (isInterrupt)
                            break;
                    }
                }
            }

            // With a single base face, that face gets a new key with index 0 and the opposite
            // sheet face reuses it.
            if (baseFaces.Count == 1)
            {
                var keyFEV = CreateNewKey(baseFaces[0], 0, 0);
                ReuseKey(sheetFaces[0], keyFEV);
            }

            foreach (var item in keys)
            {
                int registeredIndex = (int)item.m_index;

                // The vertex and the base edge each get a new key carrying the sketch vertex's
                // persistent index, with no extra data.
                var vertexKeyFEV = CreateNewKey(item.m_vertex, registeredIndex, 0);
                var curveKeyFEV = CreateNewKey(item.m_curve, registeredIndex, 0);

                // Items across the thickness reuse these keys: the side edge and opposite vertex
                // reuse the vertex key, and the opposite edge and side face reuse the edge key.
                ReuseKey(item.m_sideCurve, vertexKeyFEV);
                ReuseKey(item.m_oppositeVertex, vertexKeyFEV);

                ReuseKey(item.m_oppositeCurve, curveKeyFEV);
                ReuseKey(item.m_face, curveKeyFEV);
            }

            return true;
        }

        private RefKeyFEV ReuseKey(MbTopologyItem item, RefKeyFEV keyReuse)
        {
            // An item that already has a key keeps it, and that key is returned unchanged, so
            // reuse never overwrites.
            RefKeyFEV keyFEV = GetKey(item);

            if (keyFEV != null)
                return keyFEV;

            RefKeyFEV.Topology topology = item.MapToRefKeyTopology();
            keyFEV = new RefKeyFEV();
            // A new key is started from the item's topology type and records keyReuse as its
            // source under the current feature id.
            keyFEV.InitByFeatureID(topology);

            keyFEV.AppendReuse(keyReuse, RefKeyFEV.CurrentFeatureID);

            m_dicItemKeys.Add(item, keyFEV);

            return keyFEV;
        }

        private RefKeyFEV GetKey(MbTopologyItem item)
        {
            if (m_dicItemKeys.Count == 0)
                return null;

            // Scans entries with EqualsPtr, so a different wrapper for the same underlying item is
            // still found. FirstOrDefault gives an entry with a null Key when nothing matches.
            KeyValuePair<MbTopologyItem, RefKeyFEV> origin = m_dicItemKeys.FirstOrDefault(n => n.Key.EqualsPtr(item));

            if (origin.Key == null)
                return null;

            return origin.Value;
        }

        /// <summary>
        /// Создание нового ключа для данного топологического элемента
        /// </summary>
        /// <param name="item"></param>
        /// <param name="elemId">Глобальный индекс топологического элемента</param>
        /// <param name="data">Значение сохраняемое в ключе</param>
        private RefKeyFEV CreateNewKey(MbTopologyItem item, int elemId, uint data)
        {
            // Returns null, without recording anything, when the item already has a key; callers
            // in step 1 ignore the result.
            if (GetKey(item) != null)
                return null;

            var topology = item.MapToRefKeyTopology();
            var keyFev = new RefKeyFEV();
            keyFev.InitByElemID(topology, elemId);

            // A data value of 0 means no data is appended, so keys built with data 0 carry only
            // the element index.
            if (data != 0)
                keyFev.AppendData(data);

            m_dicItemKeys.Add(item, keyFev);
            return keyFev;
        }
    }
}
