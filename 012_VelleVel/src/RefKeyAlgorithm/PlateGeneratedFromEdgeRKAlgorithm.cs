/*
 * Assigns reference keys to the faces, edges and vertices of a solid built as a plate from a
 * straight sheet edge and its paired edge. StartAlgorithm finds, for each of the two base edges,
 * the sheet face whose plane holds that edge's midpoint. It then builds an OrientedFrame that
 * sorts the face's boundary into a base edge, an opposite edge and two side chains. Each element
 * found gets a key that reuses the source edge's key plus position data. Faces and then edges
 * still without a key get composite keys built from already keyed neighbours, so that pass order
 * matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using VelleVel.Extensions;
using BelneNor;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    class PlateGeneratedFromEdgeRKAlgorithm : RKAlgorithmBase
    {
        Dictionary<MbTopologyItem, RefKeyFEV> m_keyPairs = new Dictionary<MbTopologyItem, RefKeyFEV>();
        /// <summary>
        /// Direction along which the edge line is shifted before matching face edges; used only
        /// when m_offsetForBend is non-zero.
        /// </summary>
        Vector3d m_normal;
        /// <summary>
        /// Distance of that shift; zero means the edge line is matched as it is.
        /// </summary>
        double m_offsetForBend;
        List<MbCurveEdge> m_baseEdges = new List<MbCurveEdge>();

        /// <summary>
        /// A null edge leaves m_baseEdges empty, and a missing pair edge is removed, so
        /// StartAlgorithm later does nothing unless both edges exist.
        /// </summary>
        public PlateGeneratedFromEdgeRKAlgorithm(MbSolid newSolid, MbCurveEdge edge, Vector3d normal, double offsetForBend = 0.0) : base(newSolid)
        {
            if (edge == null)
                return;
            m_baseEdges.Add(edge);
            m_baseEdges.Add(edge.GetPairEdge());
            m_baseEdges.RemoveAll(o => o == null);
            m_normal = normal;
            m_offsetForBend = offsetForBend;
        }
        
        protected override void StartAlgorithm()
        {
            // Exactly one edge plus its pair is required, and the solid must expose exactly two
            // sheet faces, one for each edge.
            if (m_baseEdges.Count != 2)
                return;
            var faces = new List<MbFace>();
            CreatedSolid.GetFaces(faces);
            var sheetFaceAndPlaneList = faces.Where(o => o.IsSheetFace()).Select(
                o => new Tuple<MbFace, Plane3d>(o, o.GetEntityGeometry().Plane)).ToList();
            if (sheetFaceAndPlaneList.Count != 2)
                return;
            foreach (var edge in m_baseEdges)
            {
                var line = edge.GetEntityGeometry().LineSeg;
                if (line == null)
                    return;
                // Chooses the sheet face whose plane passes through the edge midpoint within
                // tolerance; if none matches, the whole algorithm stops.
                var sheetFaceAndPlaneTuple = sheetFaceAndPlaneList.Find(o => o.Item2.DistanceTo(line.MidPoint).FEQ(0.0, Service.dTol3d));
                if (sheetFaceAndPlaneTuple == null)
                    return;
                var orientedFrame = new OrientedFrame(sheetFaceAndPlaneTuple.Item1, edge, m_normal, m_offsetForBend);
                // An incomplete frame aborts everything, though keys already set for the first
                // edge stay in place.
                if (!orientedFrame.m_isReady)
                    return;
                foreach (var pair in orientedFrame.GetTopologyAndKeys())
                {
                    SetRefKeyToTopologyElement(pair.Value, pair.Key, true);
                }
                // Drops the handled sheet face so the composite-key pass below skips it.
                faces.Remove(sheetFaceAndPlaneTuple.Item1);
            }
            foreach (var face in faces)
            {
                if (face.GetRefKeyFEV().IsNull)
                {
                    // A face with no key gets a composite key only when exactly two of its edges
                    // already carry keys, for example two side edges keyed by the frames.
                    var Keys = face.GetAllEdges().Select(o => o.GetRefKeyFEV()).Where(o => !o.IsNull).Select(o => new RefKeyFEV(o)).ToList();
                    if (Keys.Count==2)
                    {
                        RefKeyFEV key = new RefKeyFEV();
                        key.InitByFeatureID(RefKeyFEV.Topology.Face, RefKeyFEV.CurrentFeatureID);
                        key.AppendComposite(5, Keys, RefKeyFEV.CurrentFeatureID);
                        SetRefKeyToTopologyElement(key, face, true);
                    }
                }
            }
            // Runs after the face pass, so face keys never rely on edge keys made here.
            var edges = new List<MbCurveEdge>();
            CreatedSolid.GetEdges(edges);
            foreach (var edge in edges)
            {
                if (edge.GetRefKeyFEV().IsNull)
                {
                    // An unkeyed edge gets a composite key only when both of its end vertices
                    // already have keys.
                    var Keys = new List<RefKeyFEV> { ((MbEdge)edge).begVertex.GetRefKeyFEV(), ((MbEdge)edge).endVertex.GetRefKeyFEV() };
                    Keys.RemoveAll(o=>o.IsNull);
                    if (Keys.Count == 2)
                    {
                        RefKeyFEV key = new RefKeyFEV();
                        key.InitByFeatureID(RefKeyFEV.Topology.Edge, RefKeyFEV.CurrentFeatureID);
                        key.AppendComposite(5, Keys, RefKeyFEV.CurrentFeatureID);
                        SetRefKeyToTopologyElement(key, edge, true);
                    }
                }
            }
            return;
        }

        /// <summary>
        /// Splits one sheet face's boundary into the edge matching the source line, the parallel
        /// opposite edge and the two side chains that join their ends. It holds m_isReady false
        /// unless all of these were found.
        /// </summary>
        class OrientedFrame
        {
            MbFace m_face;
            MbCurveEdge m_edge;
            MbCurveEdge m_baseEdge;
            MbCurveEdge m_oppositeEdge;
            public bool m_isReady;

            public OrientedFrame(MbFace face, MbCurveEdge edge, Vector3d vector, double offsetForBend)
            {
                if (face == null || edge == null)
                    return;
                m_face = face;
                m_edge = edge;
                var line = edge.GetEntityGeometry().LineSeg;
                if (line == null)
                    return;
                // Moves both ends of the line by vector times offsetForBend, so matching uses the
                // moved line. For example, a normal (0,0,1) and offset 2 raise the segment by 2 in
                // Z.
                if (offsetForBend != 0.0)
                {
                    BelneNor.MbCartPoint3D begPoint = new MbCartPoint3D(line.StartPoint.X, line.StartPoint.Y, line.StartPoint.Z);
                    BelneNor.MbCartPoint3D endPoint = new MbCartPoint3D(line.EndPoint.X, line.EndPoint.Y, line.EndPoint.Z);
                    BelneNor.MbVector3D moveVector = new MbVector3D(vector.X * offsetForBend, vector.Y * offsetForBend, vector.Z * offsetForBend);
                    begPoint.Move(moveVector);
                    endPoint.Move(moveVector);
                    var begPoint2 = new Point3d(begPoint.x, begPoint.y, begPoint.z);
                    var endPoint2 = new Point3d(endPoint.x, endPoint.y, endPoint.z);
                    line = new LineSeg3d(begPoint2, endPoint2);
                }
                var faceEdges = face.GetAllEdges();
                foreach (var item in faceEdges)
                {
                    var itemGeometry = item.GetEntityGeometry();
                    if (itemGeometry.LineSeg == null)
                        continue;
                    // Among straight face edges parallel to the line, the one that overlaps it is
                    // the base edge. Any other parallel edge becomes the opposite edge, with the
                    // last one found kept.
                    if (itemGeometry.LineSeg.IsParallelTo(line))
                    {
                        if (line.Overlap(itemGeometry.LineSeg, out _, Service.Tol3d))
                            m_baseEdge = item;
                        else
                            m_oppositeEdge = item;
                    }
                }
                if (m_baseEdge == null || m_oppositeEdge == null)
                    return;
                // Removing both parallel edges stops the side walks from running across them.
                faceEdges.Remove(m_baseEdge);
                faceEdges.Remove(m_oppositeEdge);
                // Each vertex list starts with exactly one base-edge vertex, which is the
                // precondition GetUnitedEdges checks.
                m_begSideVertecies.Add(m_baseEdge.begVertex);
                m_endSideVertecies.Add(m_baseEdge.endVertex);
                // The begin side walks first and removes the edges it uses, so the end side walk
                // sees only what is left.
                if (!GetUnitedEdges(ref faceEdges, ref m_begSideEdges, ref m_begSideVertecies))
                    return;
                if (!GetUnitedEdges(ref faceEdges, ref m_endSideEdges, ref m_endSideVertecies))
                    return;
                // Both sides must hold equal vertex counts, and a count of 1 means no side edge
                // was found.
                if (m_begSideVertecies.Count != m_endSideVertecies.Count || m_endSideVertecies.Count == 1)
                    return;
                m_isReady = true;
                return;
            }

            /// <summary>
            /// These initializers run before the constructor body even though they appear after it,
            /// so the lists exist when the constructor fills them.
            /// </summary>
            List<MbVertex> m_begSideVertecies = new List<MbVertex>();
            List<MbVertex> m_endSideVertecies = new List<MbVertex>();
            List<MbCurveEdge> m_begSideEdges = new List<MbCurveEdge>();
            List<MbCurveEdge> m_endSideEdges = new List<MbCurveEdge>();
            /// <summary>
            /// Walks a chain from the single starting vertex. Each step takes the next edge that
            /// contains the current vertex, moves to that edge's other vertex and removes the edge.
            /// The walk ends when no edge touches the current vertex, and it returns false only on
            /// bad input.
            /// </summary>
            bool GetUnitedEdges(ref List<MbCurveEdge> allEdges, ref List<MbCurveEdge> resultEdges, ref List<MbVertex> vertices)
            {
                if (allEdges == null || vertices == null || vertices.Count != 1 || allEdges.Count == 0)
                    return false;
                MbVertex buffVertex = vertices.First();
                while (true)
                {
                    var edge = allEdges.Find(o=>o.ContaintVertex(buffVertex));
                    if (edge == null)
                        break;
                    resultEdges.Add(edge);
                    buffVertex = edge.GetOppositeVertexPtr(buffVertex);
                    vertices.Add(buffVertex);
                    allEdges.Remove(edge);
                }
                return true;
            }

            /// <summary>
            /// Returns an empty dictionary when the frame is not ready, so callers assign nothing.
            /// </summary>
            public Dictionary<MbTopologyItem, RefKeyFEV> GetTopologyAndKeys()
            {
                var dict = new Dictionary<MbTopologyItem, RefKeyFEV> { };
                if (!m_isReady)
                    return dict;
                var edgeRefKeyFEV = m_edge.GetRefKeyFEV();
                dict.Add(m_face, PlateGeneratedFromEdgeRKAlgorithm.CreateReuseKey(m_face, edgeRefKeyFEV, 0,0));
                dict.Add(m_oppositeEdge, PlateGeneratedFromEdgeRKAlgorithm.CreateReuseKey(m_oppositeEdge, edgeRefKeyFEV, 0,0));
                // Data value 3 marks the base edge, while the face and opposite edge carry only
                // the reused key.
                dict.Add(m_baseEdge, PlateGeneratedFromEdgeRKAlgorithm.CreateReuseKey(m_baseEdge, edgeRefKeyFEV, 3, 0));
                int count = m_begSideEdges.Count;
                for (int i = 0; i < count; i++)
                {
                    // Side data 1 marks begin-side elements and 2 marks end-side elements. The
                    // second value counts down from the base end, so with two side edges they get
                    // 2 and 1.
                    dict.Add(m_begSideEdges[i], PlateGeneratedFromEdgeRKAlgorithm.CreateReuseKey(m_begSideEdges[i], edgeRefKeyFEV, 1, Convert.ToUInt32(count - i)));
                    dict.Add(m_endSideEdges[i], PlateGeneratedFromEdgeRKAlgorithm.CreateReuseKey(m_endSideEdges[i], edgeRefKeyFEV, 2, Convert.ToUInt32(count - i)));
                }
                int count2 = m_begSideVertecies.Count;

                for (int i = 0; i < count2; i++)
                {
                    // Vertex index 0 is the base-edge vertex. With three vertices per side, they
                    // get 3, 2 and 1, ending at the opposite edge.
                    dict.Add(m_begSideVertecies[i], PlateGeneratedFromEdgeRKAlgorithm.CreateReuseKey(m_begSideVertecies[i], edgeRefKeyFEV, 1, Convert.ToUInt32(count2 - i)));
                    dict.Add(m_endSideVertecies[i], PlateGeneratedFromEdgeRKAlgorithm.CreateReuseKey(m_endSideVertecies[i], edgeRefKeyFEV, 2, Convert.ToUInt32(count2 - i)));
                }
                return dict;
            }
        }

        /// <summary>
        /// Builds a key of the item's own topology type that reuses reuseKey.
        /// </summary>
        static RefKeyFEV CreateReuseKey(MbTopologyItem item, RefKeyFEV reuseKey, uint data1 = 0, uint data2 = 0)
        {
            RefKeyFEV key = new RefKeyFEV();
            key.InitByFeatureID(item.MapToRefKeyTopology(), RefKeyFEV.CurrentFeatureID);
            key.AppendReuse(reuseKey, RefKeyFEV.CurrentFeatureID);
            // Zero is treated as no data and is not appended.
            if (data1 > 0)
                key.AppendData(data1);
            if (data2 > 0)
                key.AppendData(data2);
            return key;
        }
    }
}
