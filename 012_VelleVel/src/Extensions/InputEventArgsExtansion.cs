/*
 * Extracts a straight 3D segment from picked input. For a planar sketch it uses the picked
 * sub-geometry; otherwise the object must be a DbLine. Any curve that is not a LineSeg3d gives
 * null.
 */
using Pelvira.DatabaseServices;
using Pelvira.Geometry;
using Pelvira.Mc3D;
using Pelvira.DatabaseServices.StandardObjects;

namespace VelleVel.Extensions
{
    /// <summary>
    /// Расширения для <see cref="InputEventArgs"/>
    /// </summary>
    internal static class InputEventArgsExtansion
    {
        public static LineSeg3d? AsLineSeg3d(this InputEventArgs e)
        {
            Curve3d? curve;
            if (e.ObjectId.GetObjectOfType<PlanarSketch>() != null)
            {
                // A GSMarker of -1 returns null before AsCurve is ever called.
                if (e.Geometry.GSMarker == -1)
                {
                    return null;
                }

                curve = e.Geometry.AsCurve();
            }
            else
            {
                var line = e.ObjectId.GetObjectOfType<DbLine>();
                if (line == null)
                {
                    return null;
                }

                curve = line.Line;
            }

            return curve as LineSeg3d;
        }
    }
}
