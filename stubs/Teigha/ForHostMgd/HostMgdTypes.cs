// Teigha .NET members and types that the HostMgd layer (041, 043, 045, 047) names and the Teigha
// stand-in does not otherwise hold: drawable overridables, plot settings enums, the drawing's
// measurement system, a transaction made over a native pointer.
using System;

namespace Teigha.GraphicsInterface
{
  public abstract partial class Drawable
  {
    public virtual Teigha.DatabaseServices.ObjectId Id => Teigha.DatabaseServices.ObjectId.Null;
    public virtual bool IsPersistent => false;
    protected internal virtual int SubSetAttributes(DrawableTraits traits) => 0;
    protected internal virtual bool SubWorldDraw(WorldDraw wd) => false;
    protected internal virtual void SubViewportDraw(ViewportDraw vd) { }
    protected internal virtual int SubViewportDrawLogicalFlags(ViewportDraw vd) => 0;
  }

  public enum TransientDrawingMode { DirectTopmost = 0, DirectShortTerm = 1, Highlight = 2, Main = 3, Sprite = 4, Contrast = 5 }
}

namespace Teigha.DatabaseServices
{
  public enum MeasurementValue { English = 0, Metric = 1 }

  public sealed partial class Database
  {
    /// <summary>MEASUREMENT of the drawing: imperial or metric units.</summary>
    public MeasurementValue Measurement { get; set; } = MeasurementValue.Metric;
  }

  public partial class TransactionManager
  {
    static readonly System.Collections.Generic.Dictionary<IntPtr, WeakReference> s_byPointer = new System.Collections.Generic.Dictionary<IntPtr, WeakReference>();

    void Register() { lock (s_byPointer) s_byPointer[UnmanagedObject] = new WeakReference(this); }

    /// <summary>A second wrapper over a database's transaction manager (found by its pointer): it shares that manager's database and transactions.</summary>
    protected internal TransactionManager(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete)
    {
      TransactionManager owner;
      lock (s_byPointer) owner = s_byPointer.TryGetValue(unmanagedPointer, out WeakReference w) ? w.Target as TransactionManager : null;
      if (owner == null) throw new Runtime.Exception(Runtime.ErrorStatus.NoDatabase);
      m_db = owner.m_db;
      m_stack = owner.m_stack;
    }
  }

  /// <summary>The plot devices the drawing can use: the console host has no printers, only "None".</summary>
  public sealed class PlotSettingsValidator
  {
    public static PlotSettingsValidator Current { get; } = new PlotSettingsValidator();
    public System.Collections.Specialized.StringCollection GetPlotDeviceList() => new System.Collections.Specialized.StringCollection { "None" };
  }

  public partial class Transaction
  {
    protected internal Transaction(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
  }

  public struct FullSubentityPath
  {
    private readonly ObjectId[] m_ids;
    public FullSubentityPath(ObjectId[] objectIds) { m_ids = objectIds; }
    public ObjectId[] GetObjectIds() => m_ids;
  }

  public class PlotSettings : DBObject { }

  public enum PlotType { AcDbDisplay = 0, AcDbExtents = 1, AcDbLimits = 2, AcDbView = 3, AcDbWindow = 4, AcDbLayout = 5 }
  public enum PlotRotation { Degrees000 = 0, Degrees090 = 1, Degrees180 = 2, Degrees270 = 3 }
  public enum PlotPaperUnit { Inches = 0, Millimeters = 1, Pixels = 2 }
  public sealed class PlotStyleInterfaceOverrides { }
  public sealed class Image : IDisposable { public void Dispose() { } }
  public class Field : DBObject { }
}

namespace Teigha.Geometry
{
  public partial struct Point3d
  {
    public string ToString(IFormatProvider provider) => string.Format(provider, "({0},{1},{2})", X, Y, Z);
  }

  /// <summary>A 2D affine transform: x' = m0 x + m1 y + m2, y' = m3 x + m4 y + m5 (16_HostMgdDCL draws slides with it).</summary>
  public struct Matrix2d
  {
    readonly double[] m;
    Matrix2d(double[] m) { this.m = m; }

    /// <summary>Maps coordinates in the from-system (origin and axes) to the same coordinates in the to-system.</summary>
    public static Matrix2d AlignCoordinateSystem(Point2d fromOrigin, Vector2d fromXAxis, Vector2d fromYAxis, Point2d toOrigin, Vector2d toXAxis, Vector2d toYAxis)
    {
      double det = fromXAxis.X * fromYAxis.Y - fromXAxis.Y * fromYAxis.X;
      // Inverse of the from-axes: (a, b) = inv * (p - fromOrigin).
      double i00 = fromYAxis.Y / det, i01 = -fromYAxis.X / det, i10 = -fromXAxis.Y / det, i11 = fromXAxis.X / det;
      double a0 = toXAxis.X * i00 + toYAxis.X * i10, a1 = toXAxis.X * i01 + toYAxis.X * i11;
      double b0 = toXAxis.Y * i00 + toYAxis.Y * i10, b1 = toXAxis.Y * i01 + toYAxis.Y * i11;
      return new Matrix2d(new[] { a0, a1, toOrigin.X - a0 * fromOrigin.X - a1 * fromOrigin.Y, b0, b1, toOrigin.Y - b0 * fromOrigin.X - b1 * fromOrigin.Y });
    }

    internal Point2d Apply(Point2d p) => m == null ? p : new Point2d(m[0] * p.X + m[1] * p.Y + m[2], m[3] * p.X + m[4] * p.Y + m[5]);
  }

  public partial struct Point2d
  {
    public Point2d TransformBy(Matrix2d transform) => transform.Apply(this);
  }

  public class IntegerCollection : System.Collections.ObjectModel.Collection<int> { }

  /// <summary>A plane (the AEC layer, 035, takes cut planes of this type).</summary>
  public sealed class Plane : Entity3d
  {
    public Plane() : base(Runtime.RXObject.NewPointer()) { }
  }

  public partial struct Matrix3d
  {
    public string ToString(IFormatProvider provider)
    {
      var rows = new string[4];
      for (int r = 0; r < 4; r++) rows[r] = string.Format(provider, "({0},{1},{2},{3})", this[r, 0], this[r, 1], this[r, 2], this[r, 3]);
      return "(" + string.Join(",", rows) + ")";
    }
  }
}

namespace Teigha.PlottingServices { internal static class NativeNamespace { } }
namespace Teigha.Windows { internal static class NativeNamespace { } }

namespace Teigha.DatabaseServices
{
  public partial struct ObjectId
  {
    /// <summary>The native object id as a number (the wrapped object's pointer).</summary>
    public long OldId => (long)OldIdPtr;
  }

  public sealed partial class ResultBuffer
  {
    /// <summary>Wraps a native result-buffer chain; the stand-in has no native chain, so the buffer is empty.</summary>
    public static ResultBuffer Create(IntPtr unmanagedPointer, bool autoDelete) => new ResultBuffer();
  }
}

/// <summary>The engine's 3D point as HostMgd reads it (041's prompts take base points of this type).</summary>
public partial struct OdGePoint3d
{
  public double x, y, z;
  public static explicit operator Teigha.Geometry.Point3d(OdGePoint3d p) => new Teigha.Geometry.Point3d(p.x, p.y, p.z);
}

/// <summary>The native std containers that the point-cloud import (043) passes: sizes, file data, file types.</summary>
public partial struct std
{
  public struct Block24H { }
  public struct Block24I { }
  public struct Block24J { }
}
