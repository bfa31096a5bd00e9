/*
 * Tries to read the segment of a DbLine referenced by an object id. It returns false for a null
 * id, an object of another type, or a line whose Line is null.
 */
using Pelvira;
using Pelvira.DatabaseServices.StandardObjects;
using Pelvira.Geometry;

namespace VelleVel.Extensions
{
    /// <summary>
    /// Расширения для <see cref="McObjectId"/>
    /// </summary>
    internal static class McObjectIdExtension
    {
        public static bool TryGetLineSeg3d(this McObjectId id, out LineSeg3d? lineSegment)
        {
            lineSegment = null;
            if (id.IsNull)
            {
                return false;
            }

            var line = id.GetObjectOfType<DbLine>();
            if (line == null)
            {
                return false;
            }

            lineSegment = line.Line;
            return lineSegment != null;
        }
    }
}
