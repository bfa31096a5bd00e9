/*
 * Adds object ids to a collection only when they are not null and not already present, and reports
 * through the return value whether anything was added.
 */
using Pelvira;
using System.Collections.Generic;

namespace VelleVel
{
    internal class GeometryContainerHelpers
    {
        public static bool AddDistinctID(McObjectId id, ICollection<McObjectId> collection)
        {
            if (id.IsNull)
                return false;
            if (collection.Contains(id))
                return false;
            var mcObjectId = id;
            // The flag is set after the duplicate check, so the lookup uses the id as it was
            // passed in.
            mcObjectId.IsInexactFEV = true;
            collection.Add(mcObjectId);
            return true;
        }

        public static bool AddDistinctParentID(McObjectId id, ICollection<McObjectId> collection)
        {
            var lastCount = collection.Count;
            var ids = new[] { id.GetHostFeatureOrParentId() };
            foreach (var n in ids)
            {
                if (!n.IsNull && !collection.Contains(n))
                    collection.Add(n);
            }
            return collection.Count != lastCount;
        }
    }
}
