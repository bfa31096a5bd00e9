using VelleVel.Extensions;
using Pelvira;
using BelneNor;
using System;
using System.Collections.Generic;
using System.Linq;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    /// <summary>
    /// Базовый класс для алгоритмов расстановки рефкеев по линии сгиба
    /// </summary>
    internal abstract class BendLineRKAlgorithmBase : RKAlgorithmBase
    {
        /// <summary>
        /// Counter for bend numbers. It grows once per new (flat face, bend edge) pair in this run,
        /// so the first pair gets 0, the next gets 1, and so on.
        /// </summary>
        private uint m_bendNumber;
        private readonly List<MbCurveEdge> m_bendEdges;
        private readonly HashSet<BendData> m_mainFacesData = new HashSet<BendData>();
        private readonly List<MbTopologyItem> m_notOverlappingGeometry;

        /// <summary>
        /// The three widths add up to 16 bits per item key: 2 + 9 + 5. Values beyond a field's
        /// width cannot be told apart, so more than 4 face numbers, 512 bends or 32 items around
        /// one face exceed their fields.
        /// </summary>
        private const byte FaceNumberBitsCount = 2; // вмещает 2^2 = 4 варианта
        private const byte BendNumberBitsCount = 9; // вмещает 2^9 = 512 варианта
        private const byte ItemNumberBitsCount = 5; // вмещает 2^5 = 32 варианта

        /// <summary>
        /// Алгоритм расстановки рефкеев по линии сгиба
        /// </summary>
        /// <param name="solid">Твердое тело</param>
        /// <param name="bendEdges">Грани линии сгиба</param>
        /// <param name="notOverlappingGeometry">Геометрия, которая не пересекает геометрию в заготовленном состоянии</param>
        protected BendLineRKAlgorithmBase(MbSolid solid, IEnumerable<MbCurveEdge> bendEdges, 
            IEnumerable<MbTopologyItem> notOverlappingGeometry)
            : base(solid)
        {
            // Both sequences are copied into lists once, so later enumeration does not re-run the
            // caller's query.
            m_bendEdges = bendEdges.ToList();
            m_notOverlappingGeometry = notOverlappingGeometry.ToList();
        }

        /// <summary>
        /// Грани линии сгиба
        /// </summary>
        public IReadOnlyList<MbCurveEdge> BendEdges => m_bendEdges;

        
        /// <summary>
        /// Назначает рефкей грани и всем граням разделки по контуру, образованному грани под гибом и исключающим часть контура, образованную <paramref name="bendEdge"/>
        /// </summary>
        /// <param name="mainFace">Одна из граней, образующих <paramref name="bendEdge"/></param>
        /// <param name="bendEdge">Грань линии сгиба</param>
        /// <param name="assignedFace">Грань, для которой назначается рефкей</param>
        /// <param name="faceNumber">Номер грани</param>
        protected void AssignKeysAround(MbFace mainFace, MbCurveEdge bendEdge, MbFace assignedFace, uint faceNumber)
        {
            if (mainFace == null)
            {
                throw new ArgumentNullException(Util.GetNameOf(() => mainFace));
            }
            
            if (bendEdge == null)
            {
                throw new ArgumentNullException(Util.GetNameOf(() => bendEdge));
            }

            if (assignedFace == null)
            {
                throw new ArgumentNullException(Util.GetNameOf(() => assignedFace));
            }

            // The same flat face and bend edge always reuse one bend number. This keeps keys from
            // repeated calls on one bend consistent.
            var faceData = FindOrCreateFaceData(mainFace, bendEdge);

            TopologyElementFinder.FindTopologyItemsAround(assignedFace, out List<MbFace> faces, out List<MbCurveEdge> edges, out List<MbVertex> vertices);

            // All three item kinds share the flat face's soft key and the bend number. Only the
            // item index inside each list separates them.
            AssignKeysToTopologyItem(faces, faceData.PlanarFaceRefKey.SoftKey(),  faceData.BendNumber, faceNumber);
            AssignKeysToTopologyItem(edges, faceData.PlanarFaceRefKey.SoftKey(), faceData.BendNumber, faceNumber);
            AssignKeysToTopologyItem(vertices, faceData.PlanarFaceRefKey.SoftKey(), faceData.BendNumber, faceNumber);
        }

        /// <summary>
        /// Начало работы алгоритма
        /// </summary>
        protected override void StartAlgorithm()
        {
            AddModificationTag(m_notOverlappingGeometry);
        }

        private void AssignKeysToTopologyItem<T>(List<T> topItems, RefKeyFEV reuse, uint bendNumber, uint faceNumber) where T : MbTopologyItem
        {
            // With an empty list nothing is assigned, and the item counter is not started.
            if (!topItems.Any())
            {
                return;
            }

            // The index restarts at 0 for each list, so an item's key depends on where it appears
            // in the list returned by FindTopologyItemsAround.
            var itemNumber = 0U;
            foreach (var topItem in topItems)
            {
                // Field order is face, bend, item. For example, face 0, bend 3 and item 5 pack
                // those three numbers into fields of 2, 9 and 5 bits.
                var data = new BitDataBuilder(BaseElementRKAlgorithm.MaxItemDataBitsCount)
                    .Push(faceNumber, FaceNumberBitsCount)
                    .Push(bendNumber, BendNumberBitsCount)
                    .Push(itemNumber++, ItemNumberBitsCount)
                    .Result();

                var feTopoopy = topItem.MapToRefKeyTopology();
                var fev = new RefKeyFEV();
                fev.InitByFeatureID(feTopoopy);
                // The flat face's key is attached as the reuse part, which anchors this key to
                // geometry that persists across rebuilds.
                fev.AppendReuse(reuse, RefKeyFEV.CurrentFeatureID);
                fev.AppendData(data);
                
                SetRefKeyToTopologyElement(fev, topItem, true);
            }
        }

        private BendData FindOrCreateFaceData(MbFace mainFace, MbCurveEdge bendEdge)
        {
            // SingleOrDefault throws if two entries match. FindOrCreateFaceData only adds an entry
            // after finding none, so at most one entry exists per pair.
            var data = m_mainFacesData.SingleOrDefault(x => x.IsSame(mainFace, bendEdge));

            if (data == null)
            {
                // The counter is post-incremented, so the first bend seen in this run gets number
                // 0.
                data = new BendData(mainFace, bendEdge, m_bendNumber++);
                m_mainFacesData.Add(data);
            }

            return data;
        }

        private class BendData
        {
            public BendData(MbFace planarFace, MbCurveEdge bendEdge, uint bendNumber)
            {
                if (planarFace == null)
                {
                    throw new ArgumentNullException(Util.GetNameOf(() => planarFace));
                }

                PlanarFace = planarFace;
                BendEdge = bendEdge;
                BendNumber = bendNumber;
                // The flat face's key is read once, when the entry is created, and is reused for
                // every later call on the same bend.
                PlanarFaceRefKey = SmUtils.GetRefKeyFEV(planarFace);
            }

            /// <summary>
            /// Рефкей плоской грани
            /// </summary>
            public RefKeyFEV PlanarFaceRefKey { get; private set; }

            /// <summary>
            /// Плоская грань
            /// </summary>
            public MbFace PlanarFace { get; private set; }

            /// <summary>
            /// Грань линии сгиба
            /// </summary>
            public MbCurveEdge BendEdge { get; private set; }

            /// <summary>
            /// Номер гиба. Используем его, чтобы различать разные гибы одной и той же грани
            /// </summary>
            public uint BendNumber { get; private set; }

            public bool IsSame(MbFace face, MbCurveEdge edge)
            {
                // Comparison is by object identity, not by geometric equality.
                return PlanarFace.EqualsPtr(face) && BendEdge.EqualsPtr(edge);
            }
        }
    }
}
