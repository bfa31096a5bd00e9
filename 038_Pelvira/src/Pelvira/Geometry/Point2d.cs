/*
 * Point2d is a 2D value with exact componentwise equality and an invariant-culture text form;
 * Vector2d holds only two coordinates, and Matrix2d has no members.
 */
using System;

namespace Pelvira.Geometry
{
    /// <summary>2D point (surface parameters, index pairs).</summary>
    [Serializable]
    public struct Point2d : IEquatable<Point2d>
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Point2d(double x, double y) { X = x; Y = y; }

        /// <summary>
        /// Exact comparison with no tolerance, so NaN coordinates never compare equal, not even
        /// with themselves.
        /// </summary>
        public static bool operator ==(Point2d a, Point2d b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Point2d a, Point2d b) => !(a == b);
        public bool Equals(Point2d other) => this == other;
        public override bool Equals(object obj) => obj is Point2d p && this == p;
        /// <summary>
        /// Multiplying Y by 397 makes the hash order-sensitive, so (1,2) and (2,1) do not simply
        /// XOR to the same value.
        /// </summary>
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 397);
        /// <summary>
        /// The invariant culture always gives a '.' decimal point and ',' separator, for example
        /// (1.5,2).
        /// </summary>
        public override string ToString() => FormattableString.Invariant($"({X},{Y})");
    }

    /// <summary>2D vector; callers only name the type.</summary>
    [Serializable]
    public struct Vector2d
    {
        public double X { get; set; }
        public double Y { get; set; }
        public Vector2d(double x, double y) { X = x; Y = y; }
    }

    /// <summary>2D transformation matrix; callers only name the type.</summary>
    [Serializable]
    public struct Matrix2d
    {
    }
}
