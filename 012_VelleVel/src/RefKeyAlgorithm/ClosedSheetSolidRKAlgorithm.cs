/*
 * Assigns reference keys to the vertices, edges and faces of a solid extruded from a closed sketch
 * profile, then applies them to the native 3D model. StartAlgorithm runs a fixed chain in which
 * each step builds on the keys made by the one before. Solid vertices are matched to profile
 * points, the matched vertices select edges, and those edges lead to the side faces, paired top
 * edges and bottom face. The pair of the bottom face becomes the top face. Every key and topology
 * item gathered along the way is disposed at the end.
 */
using Pelvira;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.Runtime;
using VelleVel.Extensions;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;
using static Pelvira.RefKeyFEV;
using Topology = Pelvira.RefKeyFEV.Topology; // the key's topology, not Pelvira.Geometry.Topology (overlap statuses)

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    class ClosedSheetSolidRKAlgorithm : RKAlgorithmBase
    {
        #region fields

        private readonly ProfileContainer m_sketchProfile;
        private readonly Double m_extrusionDistance;
        private readonly MbSolid m_solid;
        /// <summary>
        /// Filled once in the constructor; SetRKBottomEdges searches this snapshot rather than
        /// querying the solid again.
        /// </summary>
        private readonly ICollection<MbCurveEdge> m_edges = new List<MbCurveEdge>();
        private readonly ICollection<MbVertex> m_vertices = new List<MbVertex>();

        #endregion

        #region constructors 

        public ClosedSheetSolidRKAlgorithm(MbSolid solid, ProfileContainer sketchProfile,double extrusionDistance):
            base(solid)
        {
            // Edges and vertices are collected before the other fields are set, so later lookups
            // only see the topology present at construction.
            solid.GetEdges(m_edges);
            solid.GetVertices(m_vertices);
            
            this.m_solid = solid;
            this.m_sketchProfile = sketchProfile;
            this.m_extrusionDistance = extrusionDistance;
        }

        #endregion

        #region private methods

        protected override void StartAlgorithm()
        {

            var bottomVerticies = SetRKBottomVerticies();

            var bottomEdges = SetRKBottomEdges(bottomVerticies);

            var sideFaces = this.SetRKSideFaces(bottomEdges);

            var topEdges = SetRKTopEdges(bottomEdges);
            
            // Only the first bottom edge is used to reach the bottom face; First throws
            // InvalidOperationException if no bottom edge was keyed.
            var bottomFaces = SetRKBottomFace(bottomEdges.First());

            // Throws in the same way if the bottom edge had no sheet face, because SetRKBottomFace
            // then returns an empty dictionary.
            var topFaces = SetRKTopFace(bottomFaces.First());

            // Runs only after every key has been set on its native entity, so the model receives
            // the full set in one call.
            Service.AssignRefKeysToNative3dModel(m_solid.MPtr.ToNativePtr());

            // The release happens after the native assignment, so the keys and items stay alive
            // while the model still reads them.
            this.ReleaseResurces(bottomVerticies);
            this.ReleaseResurces(bottomEdges);
            this.ReleaseResurces(sideFaces);
            this.ReleaseResurces(topEdges);
            this.ReleaseResurces(bottomFaces);
            this.ReleaseResurces(topFaces);


        }

        private Dictionary<RefKeyFEV, MbVertex> SetRKBottomVerticies()
        {
            // The offset points against the plane normal and its length is the extrusion distance.
            // With normal (0,0,1) and distance 10, the vector is (0,0,-10), so a profile point at
            // z=0 lands at z=-10.
            var mbVector = (this.m_sketchProfile.GetProfile().Plane.Normal * -this.m_extrusionDistance).ConvertVector3d();

            var unmovedPoints = this.m_sketchProfile.GetProfile().GetDataPoints();

            var movedPoints = this.ShiftPoints(mbVector, unmovedPoints);

            var result = new Dictionary<RefKeyFEV, MbVertex>();

            foreach (var vertex in this.m_vertices)
            {
                // Matching uses the Service.dTol3d tolerance; when no point matches,
                // FirstOrDefault returns a default pair whose Key is null.
                var point = movedPoints.FirstOrDefault(k=>k.Key.IsSame(vertex.cartPoint,Service.dTol3d));

                if(point.Key != null)
                {
                    RefKeyFEV refKeyFEV = new RefKeyFEV();

                    // The vertex takes its element ID from the matched profile point's long value,
                    // narrowed to int.
                    refKeyFEV.InitByElemID(Topology.Vertex,(int)point.Value);

                    refKeyFEV.SetToNativeFEV(vertex.MPtr.ToNativePtr());

                    result.Add(refKeyFEV,vertex);
                }
            }

            return result;
        }

        /// <summary>
        /// Each moved point keeps the ID of its source point, so IDs survive the shift unchanged.
        /// </summary>
        private Dictionary<MbCartPoint3D,long> ShiftPoints(MbVector3D mbVector, Dictionary<MbCartPoint3D, long> points)
        {
            var result = new Dictionary<MbCartPoint3D, long>();

            foreach (var point in points)
            {
                var movedPoint = point.Key.Move(mbVector);

                result.Add(movedPoint,point.Value);
            }

            return result;
        }

        private Dictionary<RefKeyFEV, MbCurveEdge> SetRKTopEdges(IEnumerable<KeyValuePair<RefKeyFEV, MbCurveEdge>> bottomEdges)
        {
            var result = new Dictionary<RefKeyFEV, MbCurveEdge>();

            foreach (var bottomEdge in bottomEdges)
            {
                // The top edge is not searched by geometry; it is the pair of the bottom edge, and
                // its key reuses the bottom edge's key under the current feature ID.
                var topEdge = bottomEdge.Value.GetPairEdge();

                var refKeyFEV = new RefKeyFEV();

                refKeyFEV.InitByFeatureID(Topology.Edge);

                refKeyFEV.AppendReuse(bottomEdge.Key, RefKeyFEV.CurrentFeatureID);

                refKeyFEV.SetToNativeFEV(topEdge.MPtr.ToNativePtr());

                result.Add(refKeyFEV,topEdge);
            }

            return result;
        }

        private Dictionary<RefKeyFEV, MbFace> SetRKTopFace(KeyValuePair<RefKeyFEV, MbFace> bottomFace)
        {
            // A missing pair face leaves the result empty, so the top face simply gets no key.
            var face = ActionSheet.FindPairBendFace(bottomFace.Value);

            var result = new Dictionary<RefKeyFEV, MbFace>();

            if(face != null)
            {
                var refKeyFEV = new RefKeyFEV();

                refKeyFEV.InitByFeatureID(Topology.Face);

                refKeyFEV.AppendReuse(bottomFace.Key, RefKeyFEV.CurrentFeatureID);

                refKeyFEV.SetToNativeFEV(face.MPtr.ToNativePtr());

                result.Add(refKeyFEV,face);
            }

            return result;
        }

        private Dictionary<RefKeyFEV, MbFace> SetRKBottomFace(KeyValuePair<RefKeyFEV, MbCurveEdge> bottomEdge)
        {
            var face = bottomEdge.Value.GetSheetFaces().FirstOrDefault();

            var result = new Dictionary<RefKeyFEV, MbFace>();

            if(face != null)
            {
                var refKeyFEV = new RefKeyFEV();

                refKeyFEV.InitByFeatureID(Topology.Face);

                // A single bottom face is expected, so its key carries the constant data 0 instead
                // of reusing an edge key.
                refKeyFEV.AppendData(0u);

                refKeyFEV.SetToNativeFEV(face.MPtr.ToNativePtr());

                result.Add(refKeyFEV,face);
            }

            return result;
        }

        private Dictionary<RefKeyFEV,MbFace> SetRKSideFaces(IEnumerable<KeyValuePair<RefKeyFEV,MbCurveEdge>> bottomEdges)
        {
            var result = new Dictionary<RefKeyFEV, MbFace>();

            foreach (var bottomEdge in bottomEdges)
            {                
                // Only the first side face of each edge is keyed; edges with no side face
                // contribute nothing to the result.
                var face = bottomEdge.Value.GetSideFaces().FirstOrDefault();

                if(face != null)
                {
                    var refKeyFEV = new RefKeyFEV();

                    refKeyFEV.InitByFeatureID(Topology.Face);

                    refKeyFEV.AppendReuse(bottomEdge.Key, RefKeyFEV.CurrentFeatureID);

                    refKeyFEV.SetToNativeFEV(face.MPtr.ToNativePtr());

                    result.Add(refKeyFEV,face);
                }
                
            }

            return result;
        }

        private Dictionary<RefKeyFEV,MbCurveEdge> SetRKBottomEdges(IEnumerable<KeyValuePair<RefKeyFEV,MbVertex>> bottomVerticies)
        {
            var result = new Dictionary<RefKeyFEV, MbCurveEdge>();

            foreach (var vertex in bottomVerticies)
            {
                // At most one edge is chosen per vertex: the first sheet-side edge that begins at
                // that vertex. It inherits the vertex's element ID, so a vertex keyed with ID 3
                // gives an edge keyed with ID 3.
                var edge = vertex.Value.GetEdges(this.m_edges).Where(x=>x.begVertex.EqualsPtr(vertex.Value)).Where(x=>x.IsSheetSide()).FirstOrDefault();

                if (edge != null)
                {
                    var refKeyFEV = new RefKeyFEV();

                    refKeyFEV.InitByElemID(Topology.Edge,vertex.Key.ElementID);

                    refKeyFEV.SetToNativeFEV(edge.MPtr.ToNativePtr());

                    result.Add(refKeyFEV,edge);
                }

            }
            
            return result;
        }

        /// <summary>
        /// Disposes both halves of each entry, the reference key and the topology wrapper.
        /// </summary>
        private void ReleaseResurces<TKey,TValue>(IEnumerable<KeyValuePair<TKey,TValue>> items) where TKey: RefKeyFEV where TValue: MbTopologyItem
        {
            foreach (var item in items)
            {
                item.Key.Dispose();

                item.Value.Dispose();
            }
        }

        #endregion

    }
}
