/*
 * Contract for updating geometry from a feature ID and adding the object's own and parent IDs to a
 * collection.
 */
using System.Collections.Generic;
using Pelvira;

namespace VelleVel
{
    public interface IGeometryContainer
    {
        bool UpdateGeometry(McObjectId idFeatureFromReactor);

        void AddIDTo(ICollection<McObjectId> collection);

        void AddParentIDTo(ICollection<McObjectId> collection);
    }
}
