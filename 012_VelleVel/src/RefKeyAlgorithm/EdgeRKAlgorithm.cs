/*
 * Derives reference keys for the topology around each bend. For every map entry it finds the one
 * listed edge that touches a bend face. All items around that bend face are keyed as face 0, and
 * all items around the sheet face across the bend are keyed as face 1. Each of these keys reuses
 * the key of the entry's key edge. Per-item data packs the face number into the top bit and a
 * running item index into the low 15 bits. Finally, a face-1 marker is appended to one side face
 * of the last remaining listed edge.
 */
using System.Collections.Generic;
using System.Linq;
using VelleVel.Extensions;
using Pelvira;
using BelneNor;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    internal class EdgeRKAlgorithm : RKAlgorithmBase
    {
        /// <summary>
        /// 1 + 15 bits exactly fill the default 16-bit BitDataBuilder field.
        /// </summary>
        private const byte FaceNumberBitsCount = 1;
        private const byte ItemNumberBitsCount = 15;

        private const uint FirstFace = 0;
        private const uint SecondFace = 1;

        private readonly IDictionary<MbCurveEdge, List<MbCurveEdge>> m_bendEdges;

        public EdgeRKAlgorithm(MbSolid newSolid, IDictionary<MbCurveEdge, List<MbCurveEdge>> bendEdges) : base(newSolid)
        {
            m_bendEdges = bendEdges;
        }

        protected override void StartAlgorithm()
        {
            for (var counter = 0; counter < m_bendEdges.Count; counter++)
            {
                // Single throws unless exactly one edge with two sheet faces has an adjacent bend
                // face.
                MbCurveEdge keyEdge = m_bendEdges.ElementAt(counter).Value
                        .Where(x => x.GetSheetFaces().Count() == 2)
                        .Single(x => x.FindAdjacentBendFaces().Any());

                Pelvira.RefKeyFEV fevBend = SmUtils.GetRefKeyFEV(m_bendEdges.ElementAt(counter).Key);

                MbFace bendFace = keyEdge.GetFaces().First(x => x.IsBendFace());

                TopologyElementFinder.FindTopologyItemsAround(bendFace, out var faces, out var edges, out var vertices);
                AssignKeysToTopologyItem(faces, fevBend, FirstFace);
                AssignKeysToTopologyItem(edges, fevBend, FirstFace);
                AssignKeysToTopologyItem(vertices, fevBend, FirstFace);

                MbFace firstFace = keyEdge.GetFaces().FirstOrDefault(x => !x.IsBendFace());
                // The far side is the bend face's other adjacent sheet face, found by removing
                // keyEdge's non-bend face; Single needs exactly one face to remain.
                TopologyElementFinder.FindTopologyItemsAround(
                    bendFace.GetAdjacentSheetFaces().Except(new[] {firstFace}, new TopologyItemEqualityComparer<MbFace>()).Single(), out faces, out edges, out vertices);
                AssignKeysToTopologyItem(faces, fevBend, SecondFace);
                AssignKeysToTopologyItem(edges, fevBend, SecondFace);
                AssignKeysToTopologyItem(vertices, fevBend, SecondFace);

                IEnumerable<MbCurveEdge> otherKeyEdges = m_bendEdges
                    .ElementAt(counter)
                    .Value
                    .Except(new[] {keyEdge}, new TopologyItemEqualityComparer<MbCurveEdge>());

                if (otherKeyEdges.Any())
                {
                    // Only the last side face of the last remaining edge gets the marker; when
                    // that edge has no side face, the step is skipped.
                    MbFace bendRelevantFaces = otherKeyEdges.Last().GetSideFaces().LastOrDefault();
                    if (bendRelevantFaces != default)
                    {
                        Pelvira.RefKeyFEV fev = SmUtils.GetRefKeyFEV(bendRelevantFaces);
                        fev.AppendData(SecondFace);
                        SetRefKeyToTopologyElement(fev, bendRelevantFaces, true);
                    }
                }
            }
        }

        private void AssignKeysToTopologyItem<T>(List<T> topItems, Pelvira.RefKeyFEV reuse, uint faceNumber) where T : MbTopologyItem
        {
            if (!topItems.Any())
            {
                return;
            }
            // Numbering restarts on each call, so faces, edges and vertices each count from 0. For
            // example, face 1 with item 3 gives 0x8003, and an index above 32767 makes Push throw.
            uint itemNumber = 0;
            foreach (var topItem in topItems)
            {
                uint data = new BitDataBuilder()
                    .Push(faceNumber, FaceNumberBitsCount)
                    .Push(itemNumber++, ItemNumberBitsCount)
                    .Result();

                RefKeyFEV.Topology topology = ((MbTopologyItem) topItem).MapToRefKeyTopology();

                Pelvira.RefKeyFEV fev = new Pelvira.RefKeyFEV();
                fev.InitByFeatureID(topology);
                fev.AppendReuse(reuse, RefKeyFEV.CurrentFeatureID);
                fev.AppendData(data);

                SetRefKeyToTopologyElement(fev, topItem, true);
            }
        }
    }
}
