/*
 * Keeps the IDs of sketch profiles passed to Add and erases their database entities when Clear or
 * Dispose runs. Null profiles and repeated IDs add nothing, and IDs that no longer give a
 * SketchProfile are skipped during erasing.
 */
using System;
using System.Collections.Generic;
using Pelvira;
using Pelvira.Mc3D;

namespace VelleVel
{
    internal class ProfileCache : IDisposable
    {
        private readonly HashSet<McObjectId> m_profileCache = new HashSet<McObjectId>();

        public void Add(SketchProfile profile)
        {
            if (profile != null)
            {
                m_profileCache.Add(profile.ID);
            }
        }

        public void Clear()
        {
            foreach (var profileId in m_profileCache)
            {
                profileId.GetObjectOfType<SketchProfile>()?.DbEntity.Erase();
            }

            m_profileCache.Clear();
        }

        public void Dispose()
        {
            Clear();
        }
    }
}
