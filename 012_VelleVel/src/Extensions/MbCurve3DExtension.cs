using System;
using System.Collections.Generic;
using BelneNor;

namespace VelleVel.Extensions
{
    using BelneNor; // here, so the wrappers come before the native stand-ins of the same names in the global namespace
    static class MbCurve3DExtension
    {
        public static IEnumerable<MbCartPoint3D> GetLimitingPoints(this MbCurve3D curve)
        {
            // Because this is an iterator, the null check runs only when enumeration starts, not
            // at the call.
            if (curve == null)
            {
                throw new ArgumentNullException(Pelvira.Util.GetNameOf(() => curve));
            }

            // Parameters 1 and 2 select the curve's two limit points, in that order.
            yield return curve.GetLimitPoint(1);
            yield return curve.GetLimitPoint(2);
        }
    }
}
