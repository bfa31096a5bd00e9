// Stand-in for the Teigha .NET geometry value types (Teigha.Geometry): points, vectors, matrices,
// tolerance and the geometry collections, with real arithmetic done in managed code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Teigha.Geometry
{
  public partial struct Tolerance
  {
    internal double m_equalVector, m_equalPoint;
    public Tolerance(double equalVector, double equalPoint) { m_equalVector = equalVector; m_equalPoint = equalPoint; }
    public double EqualVector => m_equalVector;
    public double EqualPoint => m_equalPoint;
    public static Tolerance Global { get; set; } = new Tolerance(1e-10, 1e-10);
  }

  public partial struct Point2d
  {
    public double X, Y;
    public Point2d(double x, double y) { X = x; Y = y; }
    public static Point2d Origin => new Point2d(0, 0);
    public double DistanceTo(Point2d p) => (p - this).Length;
    public Vector2d GetVectorTo(Point2d p) => p - this;
    public bool IsEqualTo(Point2d p) => IsEqualTo(p, Tolerance.Global);
    public bool IsEqualTo(Point2d p, Tolerance t) => DistanceTo(p) <= t.EqualPoint;
    public Point2d Add(Vector2d v) => this + v;
    public double[] ToArray() => new[] { X, Y };
    public static Point2d operator +(Point2d p, Vector2d v) => new Point2d(p.X + v.X, p.Y + v.Y);
    public static Point2d operator -(Point2d p, Vector2d v) => new Point2d(p.X - v.X, p.Y - v.Y);
    public static Vector2d operator -(Point2d a, Point2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
    public static bool operator ==(Point2d a, Point2d b) => a.X == b.X && a.Y == b.Y;
    public static bool operator !=(Point2d a, Point2d b) => !(a == b);
    public override bool Equals(object o) => o is Point2d p && p == this;
    public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() * 31;
    public override string ToString() => $"({X},{Y})";
  }

  public partial struct Vector2d
  {
    public double X, Y;
    public Vector2d(double x, double y) { X = x; Y = y; }
    public static Vector2d XAxis => new Vector2d(1, 0);
    public static Vector2d YAxis => new Vector2d(0, 1);
    public double Length => Math.Sqrt(X * X + Y * Y);
    public double Angle => Math.Atan2(Y, X) < 0 ? Math.Atan2(Y, X) + 2 * Math.PI : Math.Atan2(Y, X);
    public Vector2d GetNormal() => this / Length;
    public double DotProduct(Vector2d v) => X * v.X + Y * v.Y;
    public bool IsZeroLength() => Length <= Tolerance.Global.EqualVector;
    public static Vector2d operator +(Vector2d a, Vector2d b) => new Vector2d(a.X + b.X, a.Y + b.Y);
    public static Vector2d operator -(Vector2d a, Vector2d b) => new Vector2d(a.X - b.X, a.Y - b.Y);
    public static Vector2d operator -(Vector2d a) => new Vector2d(-a.X, -a.Y);
    public static Vector2d operator *(Vector2d a, double s) => new Vector2d(a.X * s, a.Y * s);
    public static Vector2d operator *(double s, Vector2d a) => a * s;
    public static Vector2d operator /(Vector2d a, double s) => new Vector2d(a.X / s, a.Y / s);
    public static bool operator ==(Vector2d a, Vector2d b) => a.X == b.X && a.Y == b.Y;
    public static bool operator !=(Vector2d a, Vector2d b) => !(a == b);
    public override bool Equals(object o) => o is Vector2d v && v == this;
    public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() * 31;
    public override string ToString() => $"({X},{Y})";
  }

  public partial struct Point3d
  {
    public double X, Y, Z;
    public Point3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    public Point3d(double[] xyz) : this(xyz[0], xyz[1], xyz.Length > 2 ? xyz[2] : 0) { }
    public static Point3d Origin => new Point3d(0, 0, 0);
    public double DistanceTo(Point3d p) => (p - this).Length;
    public Vector3d GetVectorTo(Point3d p) => p - this;
    public Vector3d GetAsVector() => new Vector3d(X, Y, Z);
    public Point3d TransformBy(Matrix3d m) => m * this;
    public Point3d Add(Vector3d v) => this + v;
    public Point3d Subtract(Vector3d v) => this - v;
    public Point3d MultiplyBy(double s) => new Point3d(X * s, Y * s, Z * s);
    public Point2d Convert2d() => new Point2d(X, Y);
    public bool IsEqualTo(Point3d p) => IsEqualTo(p, Tolerance.Global);
    public bool IsEqualTo(Point3d p, Tolerance t) => DistanceTo(p) <= t.EqualPoint;
    public double[] ToArray() => new[] { X, Y, Z };
    public static Point3d operator +(Point3d p, Vector3d v) => new Point3d(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
    public static Point3d operator -(Point3d p, Vector3d v) => new Point3d(p.X - v.X, p.Y - v.Y, p.Z - v.Z);
    public static Vector3d operator -(Point3d a, Point3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Point3d operator *(Matrix3d m, Point3d p) => new Point3d(
      m[0, 0] * p.X + m[0, 1] * p.Y + m[0, 2] * p.Z + m[0, 3],
      m[1, 0] * p.X + m[1, 1] * p.Y + m[1, 2] * p.Z + m[1, 3],
      m[2, 0] * p.X + m[2, 1] * p.Y + m[2, 2] * p.Z + m[2, 3]);
    public static bool operator ==(Point3d a, Point3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Point3d a, Point3d b) => !(a == b);
    public override bool Equals(object o) => o is Point3d p && p == this;
    public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() * 31 ^ Z.GetHashCode() * 17;
    public override string ToString() => $"({X},{Y},{Z})";
  }

  public partial struct Vector3d
  {
    public double X, Y, Z;
    public Vector3d(double x, double y, double z) { X = x; Y = y; Z = z; }
    public Vector3d(double[] xyz) : this(xyz[0], xyz[1], xyz.Length > 2 ? xyz[2] : 0) { }
    public static Vector3d XAxis => new Vector3d(1, 0, 0);
    public static Vector3d YAxis => new Vector3d(0, 1, 0);
    public static Vector3d ZAxis => new Vector3d(0, 0, 1);
    public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);
    public Vector3d GetNormal() => this / Length;
    public Vector3d Negate() => -this;
    public Vector3d MultiplyBy(double s) => this * s;
    public Vector3d DivideBy(double s) => this / s;
    public double DotProduct(Vector3d v) => X * v.X + Y * v.Y + Z * v.Z;
    public Vector3d CrossProduct(Vector3d v) => new Vector3d(Y * v.Z - Z * v.Y, Z * v.X - X * v.Z, X * v.Y - Y * v.X);
    public double GetAngleTo(Vector3d v) => Math.Atan2(CrossProduct(v).Length, DotProduct(v));
    public Vector3d TransformBy(Matrix3d m) => new Vector3d(
      m[0, 0] * X + m[0, 1] * Y + m[0, 2] * Z, m[1, 0] * X + m[1, 1] * Y + m[1, 2] * Z, m[2, 0] * X + m[2, 1] * Y + m[2, 2] * Z);
    public Vector3d GetPerpendicularVector() => Math.Abs(X) < 1.0 / 64 && Math.Abs(Y) < 1.0 / 64 ? YAxis.CrossProduct(this) : ZAxis.CrossProduct(this);
    public Point3d ToPoint() => new Point3d(X, Y, Z);
    public bool IsZeroLength() => IsZeroLength(Tolerance.Global);
    public bool IsZeroLength(Tolerance t) => Length <= t.EqualVector;
    public bool IsParallelTo(Vector3d v) => IsParallelTo(v, Tolerance.Global);
    public bool IsParallelTo(Vector3d v, Tolerance t) => GetNormal().CrossProduct(v.GetNormal()).Length <= t.EqualVector;
    public bool IsPerpendicularTo(Vector3d v) => Math.Abs(GetNormal().DotProduct(v.GetNormal())) <= Tolerance.Global.EqualVector;
    public bool IsEqualTo(Vector3d v) => IsEqualTo(v, Tolerance.Global);
    public bool IsEqualTo(Vector3d v, Tolerance t) => (this - v).Length <= t.EqualVector;
    public double[] ToArray() => new[] { X, Y, Z };
    public static Vector3d operator +(Vector3d a, Vector3d b) => new Vector3d(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
    public static Vector3d operator -(Vector3d a, Vector3d b) => new Vector3d(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
    public static Vector3d operator -(Vector3d a) => new Vector3d(-a.X, -a.Y, -a.Z);
    public static Vector3d operator *(Vector3d a, double s) => new Vector3d(a.X * s, a.Y * s, a.Z * s);
    public static Vector3d operator *(double s, Vector3d a) => a * s;
    public static Vector3d operator *(Matrix3d m, Vector3d v) => v.TransformBy(m);
    public static Vector3d operator /(Vector3d a, double s) => new Vector3d(a.X / s, a.Y / s, a.Z / s);
    public static bool operator ==(Vector3d a, Vector3d b) => a.X == b.X && a.Y == b.Y && a.Z == b.Z;
    public static bool operator !=(Vector3d a, Vector3d b) => !(a == b);
    public override bool Equals(object o) => o is Vector3d v && v == this;
    public override int GetHashCode() => X.GetHashCode() ^ Y.GetHashCode() * 31 ^ Z.GetHashCode() * 17;
    public override string ToString() => $"({X},{Y},{Z})";
  }

  /// <summary>4x4 affine matrix, row-major, acting on column vectors.</summary>
  public partial struct Matrix3d
  {
    double[] m;
    public Matrix3d(double[] data) { m = (double[])data.Clone(); }
    double[] M => m ?? (m = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });
    public double this[int row, int column] => M[row * 4 + column];
    public static Matrix3d Identity => new Matrix3d(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 });
    public double[] ToArray() => (double[])M.Clone();
    public Vector3d Translation => new Vector3d(M[3], M[7], M[11]);
    public static Matrix3d Displacement(Vector3d v) => new Matrix3d(new double[] { 1, 0, 0, v.X, 0, 1, 0, v.Y, 0, 0, 1, v.Z, 0, 0, 0, 1 });
    public static Matrix3d Scaling(double s, Point3d c) =>
      new Matrix3d(new double[] { s, 0, 0, c.X * (1 - s), 0, s, 0, c.Y * (1 - s), 0, 0, s, c.Z * (1 - s), 0, 0, 0, 1 });
    /// <summary>Rotation by angle (radians, right-hand rule) about axis through center.</summary>
    public static Matrix3d Rotation(double angle, Vector3d axis, Point3d center)
    {
      Vector3d u = axis.GetNormal();
      double c = Math.Cos(angle), s = Math.Sin(angle), t = 1 - c;
      var r = new Matrix3d(new double[] {
        t * u.X * u.X + c, t * u.X * u.Y - s * u.Z, t * u.X * u.Z + s * u.Y, 0,
        t * u.X * u.Y + s * u.Z, t * u.Y * u.Y + c, t * u.Y * u.Z - s * u.X, 0,
        t * u.X * u.Z - s * u.Y, t * u.Y * u.Z + s * u.X, t * u.Z * u.Z + c, 0, 0, 0, 0, 1 });
      return Displacement(center.GetAsVector()) * r * Displacement(-center.GetAsVector());
    }
    /// <summary>Reflection through the point.</summary>
    public static Matrix3d Mirroring(Point3d p) => Scaling(-1, p);
    /// <summary>Maps the coordinate system (fromOrigin, fromX, fromY, fromZ) onto (toOrigin, toX, toY, toZ).</summary>
    public static Matrix3d AlignCoordinateSystem(Point3d fromOrigin, Vector3d fromXAxis, Vector3d fromYAxis, Vector3d fromZAxis,
      Point3d toOrigin, Vector3d toXAxis, Vector3d toYAxis, Vector3d toZAxis)
      => CoordinateSystem(toOrigin, toXAxis, toYAxis, toZAxis) * CoordinateSystem(fromOrigin, fromXAxis, fromYAxis, fromZAxis).Inverse();
    static Matrix3d CoordinateSystem(Point3d o, Vector3d x, Vector3d y, Vector3d z) =>
      new Matrix3d(new double[] { x.X, y.X, z.X, o.X, x.Y, y.Y, z.Y, o.Y, x.Z, y.Z, z.Z, o.Z, 0, 0, 0, 1 });
    /// <summary>World to the plane coordinate system with the given normal (arbitrary-axis rule).</summary>
    public static Matrix3d WorldToPlane(Vector3d normal) => PlaneToWorld(normal).Inverse();
    public static Matrix3d PlaneToWorld(Vector3d normal)
    {
      Vector3d z = normal.GetNormal();
      Vector3d x = (Math.Abs(z.X) < 1.0 / 64 && Math.Abs(z.Y) < 1.0 / 64 ? Vector3d.YAxis : Vector3d.ZAxis).CrossProduct(z).GetNormal();
      return CoordinateSystem(Point3d.Origin, x, z.CrossProduct(x), z);
    }
    public static Matrix3d operator *(Matrix3d a, Matrix3d b)
    {
      var r = new double[16];
      for (int i = 0; i < 4; i++)
        for (int j = 0; j < 4; j++)
          for (int k = 0; k < 4; k++) r[i * 4 + j] += a[i, k] * b[k, j];
      return new Matrix3d(r);
    }
    public Matrix3d PreMultiplyBy(Matrix3d left) => left * this;
    public Matrix3d PostMultiplyBy(Matrix3d right) => this * right;
    public Matrix3d Transpose()
    {
      var r = new double[16];
      for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) r[j * 4 + i] = this[i, j];
      return new Matrix3d(r);
    }
    /// <summary>Inverse by Gauss-Jordan elimination; a singular matrix throws.</summary>
    public Matrix3d Inverse()
    {
      double[] a = ToArray(), r = Identity.ToArray();
      for (int c = 0; c < 4; c++)
      {
        int p = c;
        for (int i = c + 1; i < 4; i++) if (Math.Abs(a[i * 4 + c]) > Math.Abs(a[p * 4 + c])) p = i;
        if (Math.Abs(a[p * 4 + c]) < 1e-300) throw new Teigha.Runtime.Exception(Teigha.Runtime.ErrorStatus.InvalidInput);
        for (int j = 0; j < 4; j++) { (a[c * 4 + j], a[p * 4 + j]) = (a[p * 4 + j], a[c * 4 + j]); (r[c * 4 + j], r[p * 4 + j]) = (r[p * 4 + j], r[c * 4 + j]); }
        double d = a[c * 4 + c];
        for (int j = 0; j < 4; j++) { a[c * 4 + j] /= d; r[c * 4 + j] /= d; }
        for (int i = 0; i < 4; i++)
          if (i != c)
          {
            double f = a[i * 4 + c];
            for (int j = 0; j < 4; j++) { a[i * 4 + j] -= f * a[c * 4 + j]; r[i * 4 + j] -= f * r[c * 4 + j]; }
          }
      }
      return new Matrix3d(r);
    }
    public bool IsEqualTo(Matrix3d b) { for (int i = 0; i < 16; i++) if (Math.Abs(M[i] - b.M[i]) > Tolerance.Global.EqualVector) return false; return true; }
    public static bool operator ==(Matrix3d a, Matrix3d b) => a.IsEqualTo(b);
    public static bool operator !=(Matrix3d a, Matrix3d b) => !a.IsEqualTo(b);
    public override bool Equals(object o) => o is Matrix3d b && IsEqualTo(b);
    public override int GetHashCode() => Translation.GetHashCode();
  }

  public partial class Point3dCollection : Collection<Point3d>
  {
    public Point3dCollection() { }
    public Point3dCollection(Point3d[] points) : base(new List<Point3d>(points)) { }
    public Point3d[] ToArray() => new List<Point3d>(this).ToArray();
  }

  public partial class Point2dCollection : Collection<Point2d>
  {
    public Point2dCollection() { }
    public Point2dCollection(Point2d[] points) : base(new List<Point2d>(points)) { }
  }

  public partial class DoubleCollection : Collection<double>
  {
    public DoubleCollection() { }
    public DoubleCollection(double[] values) : base(new List<double>(values)) { }
    public double[] ToArray() => new List<double>(this).ToArray();
  }

  public partial class KnotCollection : Collection<double>
  {
    public double Tolerance { get; set; } = Teigha.Geometry.Tolerance.Global.EqualPoint;
  }
}
