/*
 * Gives a newly built solid its reference keys on the native model. It then stamps the current
 * feature onto the key of each given non-overlapping topology item, writing each key back to its
 * native object.
 */
using System.Collections.Generic;
using System.Linq;
using Pelvira;
using Pelvira.Mc3D;
using BelneNor;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    internal class DefaultRKAlgorithm : RKAlgorithmBase
    {
        private readonly IEnumerable<MbTopologyItem> m_notOverlappingTopItem;
        private readonly MbSolid m_newSolid;

        public DefaultRKAlgorithm(IEnumerable<MbTopologyItem> notOverlappingTopItem, MbSolid newSolid) : base(newSolid)
        {
            m_notOverlappingTopItem = notOverlappingTopItem;
            m_newSolid = newSolid;
        }

        protected override void StartAlgorithm()
        {
            Service.AssignRefKeysToNative3dModel(SmUtils.ToNativePtr(m_newSolid.MPtr));
            // The sequence is read into a list once, before any native item is written.
            foreach (MbTopologyItem topologyItem in m_notOverlappingTopItem.ToList())
            {
                // The key object is disposed once it has been written back.
                using (var fev = SmUtils.GetRefKeyFEV(topologyItem))
                {
                    fev.AppendFeatureID(RefKeyFEV.CurrentFeatureID, RefKeyFEV.FeatureMode.none);
                    fev.SetToNativeFEV(SmUtils.ToNativePtr(topologyItem.MPtr));
                }
            }
        }
    }
}
