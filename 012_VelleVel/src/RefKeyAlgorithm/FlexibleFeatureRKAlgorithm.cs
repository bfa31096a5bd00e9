/*
 * Re-keys topology in a solid, starting from faces that have no key and are not stamp rib bends.
 * Each such face leads to its single adjacent sheet face named as an outer bend. Around each
 * distinct outer bend face, the bends and hole edges get keys that reuse that face's key. Items
 * that already have a key keep it with the current feature appended. New keys carry a 10-bit bend
 * number and a 6-bit item index. The stored non-overlapping items are then passed to
 * AddModificationTag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelleVel.Extensions;
using Pelvira;
using BelneNor;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    internal class FlexibleFeatureRKAlgorithm : RKAlgorithmBase
    {
        /// <summary>
        /// 10 + 6 bits fill the default 16-bit field, so a bend number above 1023 or an item index
        /// above 63 makes Push throw.
        /// </summary>
        private const byte BendNumberBitsCount = 10;
        private const byte ItemNumberBitsCount = 6;
        private readonly List<MbTopologyItem> m_notOverlapingTopologyItems;

        public FlexibleFeatureRKAlgorithm(MbSolid solid, IEnumerable<MbTopologyItem> notOverlapingTopologyItems) : base(solid)
        {
            m_notOverlapingTopologyItems = notOverlapingTopologyItems.ToList();
        }

        protected override void StartAlgorithm()
        {
            ICollection<MbFace> faces = new List<MbFace>();
            CreatedSolid.GetFaces(faces);

            var unOperatedBendFaces = faces.Where(x => SmUtils.GetRefKeyFEV(x).IsNull && !x.name.IsStampRibBend()).ToList();

            var outerBendAdjacentFaces = new List<MbFace>();
            foreach (MbFace unOperatedBendFace in unOperatedBendFaces)
            {
                // Single throws unless exactly one adjacent sheet face is named as an outer bend.
                MbFace adjacentSheetFaces = unOperatedBendFace.GetAdjacentSheetFaces().Single(x => x.name.IsOuterBend());
                outerBendAdjacentFaces.Add(adjacentSheetFaces);
            }

            // Several keyless faces can share one outer bend face; Distinct by topology makes sure
            // each one is processed once.
            List<MbFace> outerBendFaces = outerBendAdjacentFaces.Distinct(new TopologyItemEqualityComparer<MbFace>()).ToList();

            uint bendNumber = 0;
            foreach (MbFace outerBendFace in outerBendFaces)
            {
                TopologyElementFinder.FindTopologyItemsForUnbend(outerBendFace, out var bends, out var holeEdges);
                
                Pelvira.RefKeyFEV reuse = SmUtils.GetRefKeyFEV(outerBendFace);
                // bendNumber rises twice per face, giving bends even numbers and hole edges odd
                // ones: the first face uses 0 and 1, the second uses 2 and 3.
                AssignKeysToTopologyItem(bends, reuse, bendNumber++);
                AssignKeysToTopologyItem(holeEdges, reuse, bendNumber++);
            }
            
             AddModificationTag(m_notOverlapingTopologyItems);
        }

        private void AssignKeysToTopologyItem<T>(List<T> topItems, Pelvira.RefKeyFEV reuse, uint bendNumber) where T : MbTopologyItem
        {
            if (!topItems.Any())
            {
                return;
            }

            // itemNumber grows only for items without a key, so keyed items leave no gap. For
            // example, bend 2 with item 5 gives (2 << 6) | 5 = 133.
            uint itemNumber = 0;
            foreach (var topItem in topItems)
            {
                RefKeyFEV fev;
                Pelvira.RefKeyFEV refKey = SmUtils.GetRefKeyFEV(topItem);
                if (refKey.IsNull)
                {
                    uint data = new BitDataBuilder()
                        .Push(bendNumber, BendNumberBitsCount)
                        .Push(itemNumber++, ItemNumberBitsCount)
                        .Result();

                    fev = new RefKeyFEV();

                    RefKeyFEV.Topology topology = topItem.MapToRefKeyTopology();
                    fev.InitByFeatureID(topology);
                    fev.AppendReuse(reuse,RefKeyFEV.CurrentFeatureID);
                    fev.AppendData(data);
                }
                else
                {
                    // An existing key is copied and extended, not replaced.
                    fev = new RefKeyFEV(refKey);
                    fev.AppendFeatureID(RefKeyFEV.CurrentFeatureID, RefKeyFEV.FeatureMode.none);
                }

                SetRefKeyToTopologyElement(fev, topItem, true);
            }
        }
    }
}
