/*
 * A 3D vector value type holding the dot and cross products, normalization, angles and the
 * tolerance-based parallel and perpendicular tests. Zero vectors have fixed outcomes: GetNormal
 * returns them unchanged, GetAngleTo gives 0, and the parallel and perpendicular tests give false.
 * Transforms use only the 3x3 part of a Matrix3d, so translation never moves a direction. Rotation
 * goes through Matrix3d.Rotation about the origin, and op_Implicit or the explicit pointer cast
 * copies the vector into NativeScratch for native calls.
 */
using System;

namespace Pelvira.Geometry
{
    /// <summary>
    /// 3D vector: the managed value type that the geometry API hands out and takes.
    /// </summary>
    [Serializable]
    public partial struct Vector3d : IEquatable<Vector3d>
    {
        public double X { get; set; }
        public double Y { get; set; }
        public double Z { get; set; }

        public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }

        /// <summary>
        /// A null pointer yields the zero vector.
        /// </summary>
        internal unsafe Vector3d(McGeVector3d* v) : this()
        {
            if (v != null) { X = v->x; Y = v->y; Z = v->z; }
        }

        public static Vector3d XAxis => new Vector3d(1, 0, 0);
        public static Vector3d YAxis => new Vector3d(0, 1, 0);
        public static Vector3d ZAxis => new Vector3d(0, 0, 1);
        /// <summary>Zero vector; callers use it as the "no direction" marker.</summary>
        public static Vector3d Identity => new Vector3d();

        public double Length => Math.Sqrt(LengthSqrd);
        public double LengthSqrd => X * X + Y * Y + Z * Z;

        /// <summary>Unit vector of the same direction; a zero vector stays zero.</summary>
        public Vector3d Normal => GetNormal();

        public Vector3d GetNormal()
        {
            double len = Length;
            // (3,4,0) has length 5 and becomes (0.6,0.8,0); an exact zero length returns the
            // vector itself instead of dividing by zero.
            return len == 0.0 ? this : this / len;
        }

        public bool IsZeroLength() => IsZeroLength(Tolerance.Global);
        /// <summary>
        /// The zero-length test measures against EqualPoint, not EqualVector.
        /// </summary>
        public bool IsZeroLength(Tolerance tol) => Length <= tol.EqualPoint;

        public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;

        public Vector3d CrossProduct(Vector3d v) =>
            new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);

        /// <summary>Angle in [0, pi] between the vectors.</summary>
        public double GetAngleTo(Vector3d v)
        {
            double den = Length * v.Length;
            // If either vector has zero length, the angle is defined as 0.
            if (den == 0.0)
                return 0.0;
            // atan2 of |a×b| and a·b lands in [0, pi] and, unlike acos of a ratio, keeps precision
            // near 0 and pi.
            return Math.Atan2(CrossProduct(v).Length, DotProduct(v));
        }

        /// <summary>Angle in [0, 2pi) from this vector to v, counter-clockwise seen from the tip of refVector.</summary>
        public double GetAngleTo(Vector3d v, Vector3d refVector)
        {
            double a = GetAngleTo(v);
            // When the cross product points away from refVector the angle is taken the long way: X
            // to Y is pi/2 with ref Z and 3pi/2 with ref -Z.
            if (CrossProduct(v).DotProduct(refVector) < 0.0)
                a = 2 * Math.PI - a;
            return a;
        }

        public bool IsParallelTo(Vector3d v) => IsParallelTo(v, Tolerance.Global);
        public bool IsParallelTo(Vector3d v, Tolerance tol)
        {
            // A vector within tolerance of zero is never parallel or perpendicular to anything.
            if (IsZeroLength(tol) || v.IsZeroLength(tol))
                return false;
            // The cross product of the unit vectors has length equal to the sine of the angle, so
            // opposite directions also count as parallel.
            return GetNormal().CrossProduct(v.GetNormal()).Length <= tol.EqualVector;
        }

        public bool IsCodirectionalTo(Vector3d v) => IsCodirectionalTo(v, Tolerance.Global);
        /// <summary>
        /// A positive dot product narrows parallel to same-direction.
        /// </summary>
        public bool IsCodirectionalTo(Vector3d v, Tolerance tol) => IsParallelTo(v, tol) && DotProduct(v) > 0.0;

        public bool IsPerpendicularTo(Vector3d v) => IsPerpendicularTo(v, Tolerance.Global);
        public bool IsPerpendicularTo(Vector3d v, Tolerance tol)
        {
            if (IsZeroLength(tol) || v.IsZeroLength(tol))
                return false;
            // The dot product of the unit vectors is the cosine of the angle, which must be near
            // zero.
            return Math.Abs(GetNormal().DotProduct(v.GetNormal())) <= tol.EqualVector;
        }

        /// <summary>A unit vector perpendicular to this one (arbitrary-axis rule).</summary>
        public Vector3d GetPerpendicularVector()
        {
            Vector3d n = GetNormal();
            // A vector within 1/64 of the Z axis is crossed with Y, and any other vector with Z:
            // (0,0,1) gives (1,0,0) and (1,0,0) gives (0,1,0). A zero vector gives zero.
            Vector3d axis = (Math.Abs(n.X) < 1.0 / 64 && Math.Abs(n.Y) < 1.0 / 64) ? YAxis : ZAxis;
            return axis.CrossProduct(n).GetNormal();
        }

        /// <summary>This vector rotated by angle (radians) about axis, right-hand rule.</summary>
        public Vector3d RotateBy(double angle, Vector3d axis) => TransformBy(Matrix3d.Rotation(angle, axis, Point3d.Origin));

        /// <summary>
        /// The translation column is ignored, because a vector is a direction, not a position.
        /// </summary>
        public Vector3d TransformBy(Matrix3d m) =>
            new Vector3d(m[0, 0] * X + m[0, 1] * Y + m[0, 2] * Z,
                         m[1, 0] * X + m[1, 1] * Y + m[1, 2] * Z,
                         m[2, 0] * X + m[2, 1] * Y + m[2, 2] * Z);

        /// <summary>Projection onto the plane with the given normal.</summary>
        public Vector3d OrthoProjectTo(Vector3d planeNormal)
        {
            Vector3d n = planeNormal.GetNormal();
            // Subtracts the component along the unit normal: (1,2,3) projected for normal (0,0,5)
            // is (1,2,0).
            return this - n * DotProduct(n);
        }

        public bool IsEqualTo(Vector3d v) => IsEqualTo(v, Tolerance.Global);
        /// <summary>
        /// Tolerant equality uses the length of the difference against EqualVector.
        /// </summary>
        public bool IsEqualTo(Vector3d v, Tolerance tol) => (this - v).Length <= tol.EqualVector;

        public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
        public static Vector3d operator *(Vector3d a, double k) => new Vector3d(a.X * k, a.Y * k, a.Z * k);
        public static Vector3d operator *(double k, Vector3d a) => a * k;
        public static Vector3d operator *(Matrix3d m, Vector3d a) => a.TransformBy(m);
        public static Vector3d operator /(Vector3d a, double k) => new Vector3d(a.X / k, a.Y / k, a.Z / k);
        public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
        public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);

        public bool Equals(Vector3d other) => this == other;
        public override bool Equals(object obj) => obj is Vector3d v && this == v;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397) ^ (Z.GetHashCode() * 7919);
        public override string ToString() => FormattableString.Invariant($"({X},{Y},{Z})");

        /// <summary>Native copy of the vector for a call into the engine.</summary>
        internal unsafe McGeVector3d* op_Implicit() => NativeScratch.Vector(X, Y, Z);
        /// <summary>
        /// Returns the same NativeScratch copy as op_Implicit, for code that needs an explicit
        /// pointer cast.
        /// </summary>
        public static unsafe explicit operator McGeVector3d*(Vector3d v) => v.op_Implicit();
    }
}
