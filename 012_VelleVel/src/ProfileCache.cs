/*
 * Tracks sketch profiles by ID so they can later be erased from the database together. Clear and
 * Dispose both erase every tracked profile that still resolves, then empty the set.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Mc3D;

namespace VelleVel
{
    class ProfileCache : IDisposable
    {
        readonly HashSet<McObjectId> m_profileCache = new HashSet<McObjectId>();

        public void Add(SketchProfile profile)
        {
            // Null profiles are ignored, and the set drops duplicate IDs.
            if (profile != null)
            {
                m_profileCache.Add(profile.ID);
            }
        }

        public void Clear()
        {
            foreach (var item in m_profileCache)
            {
                var profile = item.GetObjectOfType<SketchProfile>();
                // IDs that no longer resolve to a profile are skipped.
                profile?.DbEntity.Erase();
            }

            m_profileCache.Clear();
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
