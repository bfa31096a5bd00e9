using System;
using System.Runtime.InteropServices;
using Teigha.Geometry;
using Teigha.Runtime;
using HostMgd.Internal.API;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Describes the properties specifying an infinite-length line.
  /// </summary>

  public class PickPointDescriptor
  {
    /// <summary>
    /// These fields are set only in the constructor, so an instance never changes and is compared
    /// by value in IsEqualTo.
    /// </summary>
    private PickPointKind m_kind;
    private Point3d m_pointOnLine;
    private Vector3d m_direction;

    /// <summary>
    /// Initializes a new instance of the <see cref="PickPointDescriptor"/> class.
    /// </summary>
    /// <param name="kind">
    /// The type of line.
    /// </param>
    /// <param name="pointOnLine">
    /// A point on the line.
    /// </param>
    /// <param name="direction">
    /// The direction of the line.
    /// </param>

    public PickPointDescriptor(PickPointKind kind, Point3d pointOnLine, Vector3d direction)
    {
      // The values are stored as given; a zero or non-unit direction is not checked or normalized.
      m_kind = kind;
      m_pointOnLine = pointOnLine;
      m_direction = direction;
    }

    /// <summary>
    /// Gets the direction of the line.
    /// </summary>
    /// <value>
    /// A <see cref="Teigha.Geometry.Vector3d"/> value of the direction.
    /// </value>

    public Vector3d Direction
    {
      get { return m_direction; }
    }

    /// <summary>
    /// Gets the <see cref="PickPointKind"/> value.
    /// </summary>
    /// <value>
    /// The <see cref="PickPointKind"/> value.
    /// </value>

    public PickPointKind Kind
    {
      get { return m_kind; }
    }

    /// <summary>
    /// Gets the point on the line.
    /// </summary>
    /// <value>
    /// A <see cref="Point3d"/> value of the point.
    /// </value>

    public Point3d PointOnLine
    {
      get { return m_pointOnLine; }
    }

    /// <summary>
    /// (Overrides <see cref="System.Object.Equals(System.Object)"/>.)<br/>
    /// Determines whether the specified object is equal to the current object.
    /// </summary>
    /// <param name="obj">
    /// The object to compare with the current object.
    /// </param>
    /// <returns>
    /// A <see cref="System.Boolean"/> value:
    /// <para>
    /// <see langword="true"/> - if the specified object is the same type and
    /// <see cref="PickPointDescriptor.IsEqualTo(PickPointDescriptor, Tolerance)"/>
    /// with <see cref="Tolerance.Global"/> returns <see langword="true"/>;
    /// </para>
    /// <para>
    /// <see langword="false"/> - otherwise
    /// </para>
    /// </returns>
    /// <remarks>
    /// Compares the direction, the kind and the point on the line.
    /// </remarks>

    [return: MarshalAs(UnmanagedType.U1)]
    public override bool Equals(object? obj)
    {
      // The exact-type test means a derived class never equals a base instance, even when the
      // geometry matches.
      if (obj == null || obj.GetType() != typeof(PickPointDescriptor))
      {
        return false;
      }

      PickPointDescriptor other = (PickPointDescriptor)obj;
      Tolerance tolerance = Tolerance.Global;
      // Equals uses the global tolerance, so two descriptors equal here can differ slightly in
      // coordinates.
      return IsEqualTo(other, tolerance);
    }

    /// <summary>
    /// Determines whether the specified object is equal to this object with <see cref="Tolerance.Global"/>.
    /// </summary>
    /// <param name="other">
    /// The <see cref="PickPointDescriptor"/> object to be tested for equality.
    /// </param>
    /// <returns>
    /// A <see cref="System.Boolean"/> value:
    /// <see langword="true"/> if this object is equal to the <paramref name="other"/> parameter.
    /// </returns>

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsEqualTo(PickPointDescriptor other)
    {
      Tolerance tp = Tolerance.Global;
      return IsEqualTo(other, tp);
    }

    /// <summary>
    /// Determines whether the specified object is equal to this object.
    /// </summary>
    /// <param name="other">
    /// The <see cref="PickPointDescriptor"/>
    /// object to be tested for equality.
    /// </param>
    /// <param name="tolerance">Geometry tolerance value.</param>
    /// <returns>
    /// A <see cref="System.Boolean"/> value:
    /// <para>
    /// <see langword="true"/> - if this object is equal to the <paramref name="other"/> parameter;
    /// </para>
    /// <para>
    /// <see langword="false"/> - otherwise
    /// </para>
    /// </returns>

    [return: MarshalAs(UnmanagedType.U1)]
    public bool IsEqualTo(PickPointDescriptor other, Tolerance tolerance)
    {
      Vector3d v = other.m_direction;
      // The direction is compared first as a cheap early exit; the result would be the same in any
      // order because all three parts must match.
      if (!m_direction.IsEqualTo(v, tolerance))
      {
        return false;
      }

      // The kind must match exactly; no tolerance applies to it.
      if (m_kind != other.m_kind)
      {
        return false;
      }

      Point3d p = other.m_pointOnLine;
      // With the tolerance, points that differ by less than its equal-point value still count as
      // equal, so this equality is not transitive.
      return m_pointOnLine.IsEqualTo(p, tolerance);
    }

    /// <summary>
    /// Determines whether two specified <see cref="PickPointDescriptor"/> values are equal.
    /// </summary>
    /// <param name="a">
    /// A <see cref="PickPointDescriptor"/> object.
    /// </param>
    /// <param name="b">
    /// A <see cref="PickPointDescriptor"/> object.
    /// </param>
    /// <returns>
    /// A <see cref="System.Boolean"/> value:
    /// <para>
    /// <see langword="true"/> - if the value of <paramref name="a"/> is equal to the value of <paramref name="b"/>;
    /// </para>
    /// <para>
    /// <see langword="false"/> - otherwise
    /// </para>
    /// </returns>

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool operator ==(PickPointDescriptor a,
                                   PickPointDescriptor b)
    {
      // The null check on a comes first so a.Equals never runs on null; two nulls are equal, and
      // null against an instance is not.
      if (a is null)
      {
        return b is null;
      }

      return a.Equals(b);
    }

    /// <summary>
    /// 1. (Overrides <see cref="System.Object.GetHashCode()"/>.)<br/>
    /// 2. Returns the hash code for this object.
    /// </summary>
    /// <returns>
    /// An <see cref="System.Int32"/> value as a hash code for the current <see cref="System.Object"/>.
    /// </returns>

    public override int GetHashCode()
    {
      // Always 0, which keeps the rule that equal objects share a hash code but puts every
      // instance in one hash bucket.
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return 0;
    }

    /// <summary>
    /// Determines whether two specified <see cref="PickPointDescriptor"/> instances are not equal.
    /// </summary>
    /// <param name="a"> A <see cref="PickPointDescriptor"/> instance or null. </param>
    /// <param name="b"> A <see cref="PickPointDescriptor"/> instance or null. </param>
    /// <returns> A <see cref="System.Boolean"/> value, always <see langword="false"/>.
    /// </returns>

    [return: MarshalAs(UnmanagedType.U1)]
    public static bool operator !=(PickPointDescriptor a,
                                   PickPointDescriptor b)
    {
      // Always false and not the negation of ==, so a != b is false even when a == b is false; use
      // !(a == b) to test inequality.
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return false;
    }

    /// <summary>
    /// Returns a string that represents this object, formatted with the given provider.
    /// </summary>
    /// <param name="provider">The format provider.</param>
    /// <returns>Always <see langword="null"/>.</returns>

    public string? ToString(IFormatProvider? provider)
    {
      // Returns null, so string interpolation or concatenation of a descriptor gives an empty
      // string.
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return null;
    }

    /// <summary>
    /// Returns a string that represents this object.
    /// </summary>
    /// <returns>Always <see langword="null"/>.</returns>

    public override string? ToString()
    {
      // Returns null; callers formatting a descriptor get no text.
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return null;
    }
  }
}
