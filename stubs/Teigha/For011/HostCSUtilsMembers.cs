// Stand-in for the Teigha .NET members that 011_HostCSUtils (DeleteDuplicates) calls and the
// in-memory database does not otherwise hold: extents, planes, transparency and view sizes of
// entities, their persistent reactors and highlighting (the console host draws nothing).
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Teigha.Geometry;

namespace Teigha.Colors
{
  /// <summary>Transparency of an entity: by layer (the default), by block or an alpha value.</summary>
  public partial struct Transparency
  {
    public Transparency(TransparencyMethod method) { Method = method; Alpha = 255; }
    public Transparency(byte alpha) { Method = TransparencyMethod.ByAlpha; Alpha = alpha; }
    public TransparencyMethod Method { get; }
    public byte Alpha { get; }
    public static bool operator ==(Transparency a, Transparency b) => a.Method == b.Method && (a.Method != TransparencyMethod.ByAlpha || a.Alpha == b.Alpha);
    public static bool operator !=(Transparency a, Transparency b) => !(a == b);
    public override bool Equals(object o) => o is Transparency t && t == this;
    public override int GetHashCode() => (int)Method ^ Alpha << 8;
  }

  public enum TransparencyMethod { ByLayer = 0, ByBlock = 1, ByAlpha = 2 }
}

namespace Teigha.DatabaseServices
{
  public abstract partial class DBObject
  {
    /// <summary>Objects that react to this one; nothing in the stand-in attaches persistent reactors.</summary>
    public ObjectIdCollection GetPersistentReactorIds() => new ObjectIdCollection();
  }

  public abstract partial class Entity
  {
    internal Teigha.Colors.Transparency m_transparency;

    public Teigha.Colors.Transparency Transparency { get => m_transparency; set { AssertWriteEnabled(); m_transparency = value; } }

    /// <summary>The console host shows no drawing: highlighting changes nothing.</summary>
    public void Highlight() { }
    public void Unhighlight() { }

    /// <summary>The extents, or null for an entity that has none.</summary>
    public Extents3d? Bounds
    {
      get { try { return GeometricExtents; } catch (Runtime.Exception) { return null; } }
    }

    Vector3d? PlaneNormal => this switch
    {
      Line l => l.Normal, Circle c => c.Normal, Arc a => a.Normal, Polyline p => p.Normal, DBPoint d => d.Normal, _ => (Vector3d?)null,
    };

    public bool IsPlanar => PlaneNormal.HasValue;

    /// <summary>The plane the entity lies in, normal to its Normal.</summary>
    public Plane GetPlane()
    {
      if (!IsPlanar) throw new Runtime.Exception(Runtime.ErrorStatus.NotApplicable);
      return PlaneData.Make(PlaneNormal.Value);
    }
  }

  public partial struct Extents3d
  {
    /// <summary>Bounds the eight transformed corners.</summary>
    public void TransformBy(Matrix3d transform)
    {
      var corners = new List<Point3d>();
      foreach (double x in new[] { MinPoint.X, MaxPoint.X })
        foreach (double y in new[] { MinPoint.Y, MaxPoint.Y })
          foreach (double z in new[] { MinPoint.Z, MaxPoint.Z })
            corners.Add(transform * new Point3d(x, y, z));
      this = Of(corners);
    }
  }

  public partial class ViewTableRecord
  {
    public Point2d CenterPoint { get; set; }
    public double Height { get; set; }
    public double Width { get; set; }
  }
}

namespace Teigha.Geometry
{
  public partial struct Point2d
  {
    public double GetDistanceTo(Point2d point) => DistanceTo(point);
  }

  /// <summary>The normal of a Plane (the stand-in's Plane class, sealed and not partial, holds no geometry of its own).</summary>
  public static class PlaneData
  {
    static readonly ConditionalWeakTable<Plane, StrongBox<Vector3d>> s_normals = new ConditionalWeakTable<Plane, StrongBox<Vector3d>>();

    internal static Plane Make(Vector3d normal)
    {
      var plane = new Plane();
      s_normals.Add(plane, new StrongBox<Vector3d>(normal.GetNormal()));
      return plane;
    }

    extension(Plane plane)
    {
      public Vector3d Normal => s_normals.TryGetValue(plane, out StrongBox<Vector3d> n) ? n.Value : Vector3d.ZAxis;
    }
  }
}
