using System.Collections.Generic;
using System.Linq.Expressions;
using Pelvira.Geometry;

namespace VelleVel.Extensions
{
    static class Curve3DExtension
    {
        public static IEnumerable<Point3d> GetLimitingPoints(this Curve3d curve)
        {
            // Because this is an iterator, the null check runs only on first enumeration.
            if (curve == null)
            {
                throw new System.ArgumentNullException(Pelvira.Util.GetNameOf(() => curve));
            }

            // The Has* return values are checked. A curve without a start or end point
            // yields only the points it actually has.
            if (curve.HasStartPoint(out Point3d startPoint))
            {
                yield return startPoint;
            }

            if (curve.HasEndPoint(out Point3d endPoint))
            {
                yield return endPoint;
            }
        }
    }
}
