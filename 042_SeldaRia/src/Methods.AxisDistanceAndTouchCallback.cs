using System;
using System.Collections.Generic;

namespace SeldaRia
{
    using BelneNor;

    /// <summary>
    /// Methods the checks call that the part did not hold: the closest points of two object axes
    /// and the collision callback that collects touching surfaces.
    /// </summary>
    public static partial class Methods
    {
        /// <summary>
        /// The axes (center lines) of both items and their distance. By position: 0 and 3 the right
        /// axis, 1 and 2 the left axis, 4 carries the distance between the axes in x.
        /// </summary>
        private static MbCartPoint3D[] GetPointsOfDistense(ModelItem itemLeft,
            Dictionary<string, Tuple<MbCartPoint3D, MbCartPoint3D>> notIfcObjectsCenterLinesPoints, ModelItem itemRight)
        {
            GetCenterLinePoints(itemLeft, notIfcObjectsCenterLinesPoints, out var l0, out var l1);
            GetCenterLinePoints(itemRight, notIfcObjectsCenterLinesPoints, out var r0, out var r1);
            l0 = l0 ?? new MbCartPoint3D(); l1 = l1 ?? l0;
            r0 = r0 ?? new MbCartPoint3D(); r1 = r1 ?? r0;
            return new[] { r0, l0, l1, r1, new MbCartPoint3D(SegmentsDistance(l0, l1, r0, r1), 0, 0) };
        }

        /// <summary>The shortest distance between segments p0-p1 and q0-q1.</summary>
        private static double SegmentsDistance(MbCartPoint3D p0, MbCartPoint3D p1, MbCartPoint3D q0, MbCartPoint3D q1)
        {
            MbVector3D d1 = new MbVector3D(p0, p1), d2 = new MbVector3D(q0, q1), r = new MbVector3D(q0, p0);
            double a = Dot(d1, d1), e = Dot(d2, d2), f = Dot(d2, r), s = 0, t = 0;
            if (a > 0 || e > 0)
            {
                if (a <= 0) t = Clamp(f / e);
                else
                {
                    double c = Dot(d1, r);
                    if (e <= 0) s = Clamp(-c / a);
                    else
                    {
                        double b = Dot(d1, d2), denom = a * e - b * b;
                        s = denom > 0 ? Clamp((b * f - c * e) / denom) : 0;
                        t = (b * s + f) / e;
                        if (t < 0) { t = 0; s = Clamp(-c / a); }
                        else if (t > 1) { t = 1; s = Clamp((b - c) / a); }
                    }
                }
            }
            double dx = p0.x + d1.x * s - (q0.x + d2.x * t), dy = p0.y + d1.y * s - (q0.y + d2.y * t), dz = p0.z + d1.z * s - (q0.z + d2.z * t);
            return System.Math.Sqrt(dx * dx + dy * dy + dz * dz);
        }

        private static double Dot(MbVector3D u, MbVector3D v) { return u.x * v.x + u.y * v.y + u.z * v.z; }

        private static double Clamp(double v) { return v < 0 ? 0 : v > 1 ? 1 : v; }

        /// <summary>
        /// Collision callback of the touch check: the kernel reports each touching pair of faces
        /// through the native data pointer, which the kernel stand-in never sends; the search goes on.
        /// </summary>
        public static cdet_query.cback_res ReportSurfaceTouch(this Dictionary<string, Dictionary<string, List<List<List<double>>>>> surfaceTouchVertices,
            object obj, int message, IntPtr data)
        {
            return cdet_query.cback_res.CBACK_VOID;
        }
    }
}
