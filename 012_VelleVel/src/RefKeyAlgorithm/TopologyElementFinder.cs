using VelleVel.Extensions;
using BelneNor;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    public static class TopologyElementFinder
    {
        /// <summary>
        /// Возвращает все смежные плоскости (подготопологию) и соединяющие их кривые,
        /// относящиеся к переданной грани.
        /// </summary>
        public static void FindTopologyItemsAround(MbFace face, out List<MbFace> faces,
            out List<MbCurveEdge> edges, out List<MbVertex> vertices)
        {
            faces = new List<MbFace>();
            edges = new List<MbCurveEdge>();

            faces.Add(face);
            // Edges shared by the bend face, its pair face and side faces may be added more than
            // once; only the vertices are deduplicated.
            edges.AddRange(face.GetAllEdges());

            var pairBendFace = face.GetPairBendFace();
            faces.Add(pairBendFace);
            edges.AddRange(pairBendFace.GetAllEdges());

            var linkedFaces = face.GetAdjacentSideFaces().ToList();
            faces.AddRange(linkedFaces);

            var linkedEdges = linkedFaces.SelectMany(x => x.GetAllEdges()).Where(x => x.IsConnectTwoSideFaces()).ToList();
            edges.AddRange(linkedEdges);

            // Vertices are compared with the topology-item comparer, so a vertex shared by several
            // faces appears once.
            vertices = faces.SelectMany(x => x.GetAllVertices()).Distinct(new TopologyItemEqualityComparer<MbVertex>()).ToList();
        }

        /// <summary>
        /// Возвращает совокупность смежных плоскостей и кривых, включающую переданную сгибающую грань, 
        /// сопряженную ей гиб-грань, грани тела, примыкающие к этим гиб-граням перпендикулярно, и кривые 
        /// ребра соединения этих смежных граней с граями тела. 
        /// Результат используется для разгиба - вычисления развертки пластины.
        /// </summary>
        public static void FindTopologyItemsForUnbend(MbFace face, out List<MbFace> faces,
            out List<MbCurveEdge> edges)
        {
            faces = new List<MbFace>();
            edges = new List<MbCurveEdge>();

            faces.Add(face);

            var pairBendFace = face.GetPairBendFace();
            faces.Add(pairBendFace);

            var sideFaces = face.GetAdjacentSideFaces().ToList();
            faces.AddRange(sideFaces);

            // Unlike FindTopologyItemsAround, this takes no edges of the bend faces themselves,
            // only side-face edges joining a sheet face.
            var linkedEdges = sideFaces.SelectMany(x => x.GetAllEdges()).Where(x => x.IsJointSheetFaceAndSideFace()).ToList();
            edges.AddRange(linkedEdges);
        }
    }
}
