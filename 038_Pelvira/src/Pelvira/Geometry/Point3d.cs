/*
 * A 3D point value type built from coordinates or read from a native point pointer, with null
 * reading as the origin. It is transformed by the top three rows of a Matrix3d, so the translation
 * applies, and it is projected onto a Plane3d along a direction. Tolerance comparisons measure
 * distance against EqualPoint, while == is exact. op_Implicit hands a native copy to the engine
 * through NativeScratch.
 */
using System;

namespace Pelvira.Geometry
{
    /// <summary>
    /// 3D point: the managed value type that the geometry API hands out and takes.
    /// </summary>
    [Serializable]
    public partial struct Point3d : IEquatable<Point3d>
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        /// <summary>
        /// A null pointer leaves every coordinate at zero, giving the origin.
        /// </summary>
        internal unsafe Point3d(McGePoint3d* p) : this()
        {
            if (p != null) { X = p->x; Y = p->y; Z = p->z; }
        }

        public static Point3d Origin => new Point3d();
        /// <summary>A point that stands for "no point given".</summary>
        public static Point3d Unknown => new Point3d(double.NaN, double.NaN, double.NaN);

        public double DistanceTo(Point3d p) => (p - this).Length;
        public Vector3d GetVectorTo(Point3d p) => p - this;
        public Vector3d GetAsVector() => new Vector3d(X, Y, Z);

        /// <summary>
        /// The matrix's bottom row is ignored and there is no perspective divide; translation
        /// (1,2,3) moves (0,0,0) to (1,2,3).
        /// </summary>
        public Point3d TransformBy(Matrix3d m) =>
            new Point3d(m[0, 0] * X + m[0, 1] * Y + m[0, 2] * Z + m[0, 3],
                        m[1, 0] * X + m[1, 1] * Y + m[1, 2] * Z + m[1, 3],
                        m[2, 0] * X + m[2, 1] * Y + m[2, 2] * Z + m[2, 3]);

        /// <summary>This point rotated by angle (radians) about the axis through center.</summary>
        public Point3d RotateBy(double angle, Vector3d axis, Point3d center) => TransformBy(Matrix3d.Rotation(angle, axis, center));

        /// <summary>Projection of the point onto the plane along direction.</summary>
        public Point3d Project(Plane3d plane, Vector3d direction)
        {
            Vector3d n = plane.Normal;
            double den = direction.DotProduct(n);
            // A direction lying in the plane, or of near-zero length, has no intersection, so the
            // point comes back unchanged.
            if (Math.Abs(den) <= Tolerance.Global.EqualVector)
                return this;
            // Solves t = ((P0 - p)·n)/(d·n); with the plane z=0, normal (0,0,1), point (1,1,5) and
            // direction (0,0,-1), the denominator is -1 and the numerator -5, so t = 5 and the
            // result is (1,1,0).
            return this + direction * ((plane.PointOnPlane - this).DotProduct(n) / den);
        }

        public bool IsEqualTo(Point3d p) => IsEqualTo(p, Tolerance.Global);
        /// <summary>
        /// Compares the distance between the points, not each coordinate, against EqualPoint.
        /// </summary>
        public bool IsEqualTo(Point3d p, Tolerance tol) => DistanceTo(p) <= tol.EqualPoint;

        public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
        public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Point3d operator *(Matrix3d m, Point3d p) => p.TransformBy(m);
        /// <summary>
        /// Exact coordinate equality with no tolerance; use IsEqualTo for tolerant tests.
        /// </summary>
        public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Point3d a, Point3d b) => !(a == b);

        public bool Equals(Point3d other) => this == other;
        public override bool Equals(object obj) => obj is Point3d p && this == p;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => FormattableString.Invariant($"({X},{Y},{Z})");

        /// <summary>Native copy of the point for a call into the engine.</summary>
        internal unsafe McGePoint3d* op_Implicit() => NativeScratch.Point(X, Y, Z);
    }
}
