using System;

namespace Pelvira.Geometry
{
    /// <summary>
    /// 4x4 transformation matrix acting on column vectors (p' = M * p, translation in column 3).
    /// The default value is the identity.
    /// </summary>
    [Serializable]
    public partial struct Matrix3d : IEquatable<Matrix3d>
    {
        // Row-major elements; null stands for the identity, so default(Matrix3d) is the identity.
        // Never changed after construction, which keeps the struct a value.
        private readonly double[] m;

        private Matrix3d(double[] elements) { m = elements; }

        internal unsafe Matrix3d(McGeMatrix3d* p) : this()
        {
            if (p != null)
            {
                m = new double[16];
                for (int i = 0; i < 16; i++) m[i] = p->entry[i];
            }
        }

        internal double this[int row, int col] => m == null ? (row == col ? 1.0 : 0.0) : m[row * 4 + col];

        public static Matrix3d Identity => new Matrix3d();

        public static Matrix3d Displacement(Vector3d v) => MakeTranslation(v.X, v.Y, v.Z);
        public static Matrix3d MakeTranslation(Vector3d v) => MakeTranslation(v.X, v.Y, v.Z);
        public static Matrix3d MakeTranslation(double x, double y, double z) =>
            new Matrix3d(new double[] { 1, 0, 0, x, 0, 1, 0, y, 0, 0, 1, z, 0, 0, 0, 1 });

        /// <summary>Uniform scaling by factor about center.</summary>
        public static Matrix3d Scaling(double factor, Point3d center)
        {
            double t = 1 - factor;
            return new Matrix3d(new double[] { factor, 0, 0, center.X * t, 0, factor, 0, center.Y * t, 0, 0, factor, center.Z * t, 0, 0, 0, 1 });
        }

        /// <summary>Rotation by angle (radians, right-hand rule) about the axis through center.</summary>
        public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
        {
            Vector3d u = axis.GetNormal();
            double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
            var r = new Matrix3d(new double[] {
                t * u.X * u.X + c, t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0,
                t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z - s * u.X, 0,
                t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c, 0,
                0, 0, 0, 1 });
            Vector3d c0 = center.GetAsVector();
            return Displacement(c0) * r * Displacement(-c0);
        }

        /// <summary>Reflection in the plane.</summary>
        public static Matrix3d Mirroring(Plane3d plane)
        {
            Vector3d n = plane.Normal.GetNormal();
            double d = plane.PointOnPlane.GetAsVector().DotProduct(n);
            return new Matrix3d(new double[] {
                1 - 2 * n.X * n.X, -2 * n.X * n.Y, -2 * n.X * n.Z, 2 * d * n.X,
                -2 * n.X * n.Y, 1 - 2 * n.Y * n.Y, -2 * n.Y * n.Z, 2 * d * n.Y,
                -2 * n.X * n.Z, -2 * n.Y * n.Z, 1 - 2 * n.Z * n.Z, 2 * d * n.Z,
                0, 0, 0, 1 });
        }

        /// <summary>Reflection in the line (a half turn about it).</summary>
        public static Matrix3d Mirroring(Line3d line) => Rotation(Math.PI, line.Direction, line.PointOnLine);

        /// <summary>Maps the plane's own system (origin, arbitrary-axis X and Y, normal as Z) to the world.</summary>
        public static Matrix3d PlaneToWorld(Plane3d plane)
        {
            Vector3d z = plane.Normal.GetNormal();
            Vector3d x = z.GetPerpendicularVector();
            return SetCoordinateSystem(plane.PointOnPlane, x, z.CrossProduct(x), z);
        }

        public static Matrix3d WorldToPlane(Plane3d plane) => PlaneToWorld(plane).Inverse();

        /// <summary>Maps world coordinates to the system (origin, x, y, z): origin goes to the origin point, the world axes to x, y and z.</summary>
        public static Matrix3d SetCoordinateSystem(Point3d origin, Vector3d x, Vector3d y, Vector3d z) =>
            new Matrix3d(new double[] { x.X, y.X, z.X, origin.X, x.Y, y.Y, z.Y, origin.Y, x.Z, y.Z, z.Z, origin.Z, 0, 0, 0, 1 });

        /// <summary>Takes the system (fromOrigin, fromX...) onto the system (toOrigin, toX...).</summary>
        public static Matrix3d AlignCoordinateSystem(Point3d fromOrigin, Vector3d fromX, Vector3d fromY, Vector3d fromZ,
                                                     Point3d toOrigin, Vector3d toX, Vector3d toY, Vector3d toZ) =>
            SetCoordinateSystem(toOrigin, toX, toY, toZ) * SetCoordinateSystem(fromOrigin, fromX, fromY, fromZ).Inverse();

        /// <summary>Transform from the system 'from' into the system 'to' (both given as system-to-world matrices).</summary>
        public static Matrix3d MakeRelative(Matrix3d from, Matrix3d to) => to.Inverse() * from;

        public void GetCoordinateSystem(ref Point3d origin, ref Vector3d xAxis, ref Vector3d yAxis, ref Vector3d zAxis)
        {
            origin = new Point3d(this[0, 3], this[1, 3], this[2, 3]);
            xAxis = new Vector3d(this[0, 0], this[1, 0], this[2, 0]);
            yAxis = new Vector3d(this[0, 1], this[1, 1], this[2, 1]);
            zAxis = new Vector3d(this[0, 2], this[1, 2], this[2, 2]);
        }

        public Vector3d Translation => new Vector3d(this[0, 3], this[1, 3], this[2, 3]);

        /// <summary>The largest scale factor the matrix applies along an axis.</summary>
        public double GetScale()
        {
            double s = 0;
            for (int c = 0; c < 3; c++)
                s = Math.Max(s, new Vector3d(this[0, c], this[1, c], this[2, c]).Length);
            return s;
        }

        public Matrix3d Inverse()
        {
            // Gauss-Jordan elimination with partial pivoting.
            double[] a = new double[16], inv = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++) { a[i * 4 + j] = this[i, j]; inv[i * 4 + j] = i == j ? 1 : 0; }
            for (int col = 0; col < 4; col++)
            {
                int piv = col;
                for (int r = col + 1; r < 4; r++)
                    if (Math.Abs(a[r * 4 + col]) > Math.Abs(a[piv * 4 + col])) piv = r;
                if (a[piv * 4 + col] == 0.0)
                    throw new InvalidOperationException("Matrix is singular");
                for (int k = 0; k < 4; k++)
                {
                    double t = a[col * 4 + k]; a[col * 4 + k] = a[piv * 4 + k]; a[piv * 4 + k] = t;
                    t = inv[col * 4 + k]; inv[col * 4 + k] = inv[piv * 4 + k]; inv[piv * 4 + k] = t;
                }
                double p = a[col * 4 + col];
                for (int k = 0; k < 4; k++) { a[col * 4 + k] /= p; inv[col * 4 + k] /= p; }
                for (int r = 0; r < 4; r++)
                {
                    if (r == col) continue;
                    double f = a[r * 4 + col];
                    if (f == 0.0) continue;
                    for (int k = 0; k < 4; k++) { a[r * 4 + k] -= f * a[col * 4 + k]; inv[r * 4 + k] -= f * inv[col * 4 + k]; }
                }
            }
            return new Matrix3d(inv);
        }

        /// <summary>leftSide * this: this transform first, then leftSide.</summary>
        public Matrix3d PreMultiplyBy(Matrix3d leftSide) => leftSide * this;
        /// <summary>this * rightSide: rightSide first, then this transform.</summary>
        public Matrix3d PostMultiplyBy(Matrix3d rightSide) => this * rightSide;

        public bool IsIdentity() => IsIdentity(Tolerance.Global);
        public bool IsIdentity(Tolerance tol) => IsEqualTo(Identity, tol);

        public bool IsEqualTo(Matrix3d other) => IsEqualTo(other, Tolerance.Global);
        public bool IsEqualTo(Matrix3d other, Tolerance tol)
        {
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    if (Math.Abs(this[i, j] - other[i, j]) > (j == 3 ? tol.EqualPoint : tol.EqualVector))
                        return false;
            return true;
        }

        public static Matrix3d operator *(Matrix3d a, Matrix3d b)
        {
            double[] r = new double[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i * 4 + j] = a[i, 0] * b[0, j] + a[i, 1] * b[1, j] + a[i, 2] * b[2, j] + a[i, 3] * b[3, j];
            return new Matrix3d(r);
        }

        public static bool operator ==(Matrix3d a, Matrix3d b)
        {
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    if (a[i, j] != b[i, j]) return false;
            return true;
        }
        public static bool operator !=(Matrix3d a, Matrix3d b) => !(a == b);

        public bool Equals(Matrix3d other) => this == other;
        public override bool Equals(object obj) => obj is Matrix3d o && this == o;
        public override int GetHashCode() => Translation.GetHashCode() ^ this[0, 0].GetHashCode();

        /// <summary>Native copy of the matrix for a call into the engine.</summary>
        internal unsafe McGeMatrix3d* op_Implicit()
        {
            McGeMatrix3d* p = NativeScratch.Matrix();
            for (int i = 0; i < 16; i++) p->entry[i] = this[i / 4, i % 4];
            return p;
        }
    }
}
