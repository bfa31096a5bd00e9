// Geometry members called by 042_SeldaRia (the model-check engine). The polyline lives in the native
// geometry engine (mcsPline3d), which is not served here: these answer plainly (no intersection,
// no projection, no polyline read from text).
using System.Collections.Generic;

namespace Pelvira.Geometry
{
    public partial class Polyline3d
    {
        public Polyline3d(List<Point3d> points) : this() { points.ForEach(Points.Add); }
        public Polyline3d(Curve3d curve) : this() { AddGeometry(curve); }
        public static Polyline3d CreateFromString(string text) => FromString(text);
        public bool IntersectWith(Polyline3d other, ref List<Point3d> points, Tolerance tol) { return false; }
        public bool IsCoplanarWith(Polyline3d other, out Plane3d plane, Tolerance tol) { plane = null; return false; }
        public GeEntity3d OrthoProject(Plane3d plane, Tolerance tol) { return null; }
    }

    public partial class Pline3dVertex
    {
        public unsafe Point3d Point => m_pUmObj == null ? default(Point3d) : new Point3d(&m_pUmObj->pt);
    }
}
