/*
 * Exposes a sequence of McObjectId values as OverlappingSolidFevIds.
 */
using Pelvira;
using System.Collections.Generic;

namespace VelleVel
{
    internal interface IOverlappingSolidFevs
    {
        IEnumerable<McObjectId> OverlappingSolidFevIds { get; }
    }
}
