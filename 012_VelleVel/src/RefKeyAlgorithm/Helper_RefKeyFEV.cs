/*
 * Provides static helpers that build reference keys. A new key is initialised from a topology,
 * takes a reuse key under the current feature ID, and then takes optional data values. The
 * overloads that take an item map it to its topology and hand off to the topology overloads. A
 * missing or null reuse key yields null instead of a key. A key can also be split into a chain of
 * related keys.
 */
using System.Collections.Generic;
using VelleVel.Extensions;
using Pelvira;
using BelneNor;

namespace VelleVel.RefKeyAlgorithm
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    public class Helper_RefKeyFEV
    {
        /// <summary>
        /// Returns an empty list for a missing or null key. Otherwise it returns the key plus count
        /// - 1 suffixes, each split from the previous one: count 3 gives [key, s1, s2], and a count
        /// of 1 or less gives only [key].
        /// </summary>
        public static List<Pelvira.RefKeyFEV> GenerateSplitKeys(Pelvira.RefKeyFEV key, int count)
        {
            var result = new List<Pelvira.RefKeyFEV>();
            if (key == null || key.IsNull)
            {
                return result;
            }

            result.Add(key);
            Pelvira.RefKeyFEV k = key;
            for (uint i = 1; i < count; i++)
            {
                Pelvira.RefKeyFEV suffix = null;
                k.Split (out suffix, Pelvira.RefKeyFEV.CurrentFeatureID);
                result.Add(suffix);
                k = suffix;
            }

            return result;
        }

        public static Pelvira.RefKeyFEV CreateKey(MbTopologyItem item, Pelvira.RefKeyFEV refKeyReuse, uint data)
        {
            return CreateKey(item.MapToRefKeyTopology(), refKeyReuse, data);
        }

        public static  Pelvira.RefKeyFEV CreateKey(MbTopologyItem item, Pelvira.RefKeyFEV refKeyReuse, List<uint> data)
        {
            return CreateKey(item.MapToRefKeyTopology(), refKeyReuse, data);
        }

        /// <summary>
        /// Builds a fresh key for the item that reuses the item's own current key; a null item, or
        /// an item without a key, gives null.
        /// </summary>
        public static Pelvira.RefKeyFEV CreateModifyKey(MbTopologyItem item)
        {
            if (item == null)
            {
                return null;
            }

            Pelvira.RefKeyFEV fev = SmUtils.GetRefKeyFEV(item);
            if (fev.IsNull)
            {
                return null;
            }

            return CreateKey(item.MapToRefKeyTopology(), fev);
        }

        public static Pelvira.RefKeyFEV CreateKey(MbTopologyItem item, Pelvira.RefKeyFEV reuseKey) => CreateKey(item.MapToRefKeyTopology(), reuseKey);

        public static Pelvira.RefKeyFEV CreateKey(RefKeyFEV.Topology topology, Pelvira.RefKeyFEV reuseKey)
        {
            if (reuseKey == null || reuseKey.IsNull)
            {
                return null;
            }

            RefKeyFEV fev = new RefKeyFEV();
            fev.InitByFeatureID(topology);
            fev.AppendReuse(reuseKey, RefKeyFEV.CurrentFeatureID);
            return fev;
        }

        public static RefKeyFEV CreateKey(RefKeyFEV.Topology topology, Pelvira.RefKeyFEV reuseKey, uint data)
        {
            return Helper_RefKeyFEV.CreateKey(topology, reuseKey, new List<uint> { data });
        }

        /// <summary>
        /// Data values are appended in list order after the reuse, and a null from the base
        /// overload is passed on.
        /// </summary>
        public static Pelvira.RefKeyFEV CreateKey(RefKeyFEV.Topology topology, Pelvira.RefKeyFEV refKeyReuse, List<uint> data)
        {
            Pelvira.RefKeyFEV fev = CreateKey(topology, refKeyReuse);
            if (fev == null)
            {
                return null;
            }

            foreach (uint uint32 in data)
            {
                fev.AppendData(uint32);
            }

            return fev;
        }
    }
}
