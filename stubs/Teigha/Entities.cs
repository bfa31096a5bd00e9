// Stand-in for the Teigha .NET entities (Teigha.DatabaseServices): common properties (colour, layer,
// linetype, lineweight, visibility), geometry of lines, arcs, circles, polylines, points and texts,
// extents and transformation, computed in managed code.
using System;
using System.Collections.Generic;
using Teigha.Colors;
using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  /// <summary>
  /// Entity geometry is computed in managed code. Each entity type yields bounding points from its
  /// own fields, and the base turns them into extents. TransformBy checks write access and maps
  /// those fields through a matrix. Layer and linetype are kept as a name and an id side by side,
  /// resolved through the database's symbol tables.
  /// </summary>
  public enum LineWeight
  {
    ByLayer = -1, ByBlock = -2, ByLineWeightDefault = -3, LineWeight000 = 0, LineWeight005 = 5, LineWeight009 = 9,
    LineWeight013 = 13, LineWeight015 = 15, LineWeight018 = 18, LineWeight020 = 20, LineWeight025 = 25, LineWeight030 = 30,
    LineWeight035 = 35, LineWeight040 = 40, LineWeight050 = 50, LineWeight053 = 53, LineWeight060 = 60, LineWeight070 = 70,
    LineWeight080 = 80, LineWeight090 = 90, LineWeight100 = 100, LineWeight106 = 106, LineWeight120 = 120, LineWeight140 = 140,
    LineWeight158 = 158, LineWeight200 = 200, LineWeight211 = 211,
  }

  public partial struct Extents3d
  {
    public Extents3d(Point3d min, Point3d max) { MinPoint = min; MaxPoint = max; }
    public Point3d MinPoint { get; private set; }
    public Point3d MaxPoint { get; private set; }
    public void AddPoint(Point3d p)
    {
      MinPoint = new Point3d(Math.Min(MinPoint.X, p.X), Math.Min(MinPoint.Y, p.Y), Math.Min(MinPoint.Z, p.Z));
      MaxPoint = new Point3d(Math.Max(MaxPoint.X, p.X), Math.Max(MaxPoint.Y, p.Y), Math.Max(MaxPoint.Z, p.Z));
    }
    public void AddExtents(Extents3d e) { AddPoint(e.MinPoint); AddPoint(e.MaxPoint); }
    internal static Extents3d Of(IEnumerable<Point3d> points)
    {
      bool first = true; var e = new Extents3d();
      foreach (Point3d p in points) { if (first) { e = new Extents3d(p, p); first = false; } else e.AddPoint(p); }
      if (first) throw new Runtime.Exception(ErrorStatus.InvalidInput, "Empty extents");
      return e;
    }
    public override string ToString() => $"({MinPoint},{MaxPoint})";
  }

  public partial struct Extents2d
  {
    public Extents2d(Point2d min, Point2d max) { MinPoint = min; MaxPoint = max; }
    public Extents2d(double minX, double minY, double maxX, double maxY) : this(new Point2d(minX, minY), new Point2d(maxX, maxY)) { }
    public Point2d MinPoint { get; }
    public Point2d MaxPoint { get; }
  }

  public abstract partial class Entity : DBObject
  {
    internal Color m_color = Color.FromColorIndex(ColorMethod.ByLayer, 256);
    internal ObjectId m_layerId, m_linetypeId;
    internal string m_layer = "0", m_linetype = "ByLayer";

    protected internal Entity(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    protected Entity() { }

    public Color Color { get => m_color; set { AssertWriteEnabled(); m_color = value; } }
    public short ColorIndex { get => m_color.ColorIndex; set => Color = Color.FromColorIndex(ColorMethod.ByAci, value); }
    /// <summary>
    /// An unknown layer name leaves a null id here, unlike the library, which rejects a name that
    /// is not in the layer table.
    /// </summary>
    public string Layer { get => m_layer; set { AssertWriteEnabled(); m_layer = value; m_layerId = Lookup(m_db?.LayerTableId, value); } }
    public ObjectId LayerId { get => m_layerId; set { AssertWriteEnabled(); m_layerId = value; m_layer = ((SymbolTableRecord)value.m_obj).m_name; } }
    public string Linetype { get => m_linetype; set { AssertWriteEnabled(); m_linetype = value; m_linetypeId = Lookup(m_db?.LinetypeTableId, value); } }
    public ObjectId LinetypeId { get => m_linetypeId; set { AssertWriteEnabled(); m_linetypeId = value; m_linetype = ((SymbolTableRecord)value.m_obj).m_name; } }
    /// <summary>
    /// LinetypeScale, LineWeight and Visible are set without the write check that the library
    /// applies to an entity open only for read.
    /// </summary>
    public double LinetypeScale { get; set; } = 1;
    public LineWeight LineWeight { get; set; } = LineWeight.ByLayer;
    public bool Visible { get; set; } = true;
    public ObjectId BlockId => OwnerId;
    public string BlockName => OwnerId.IsNull ? "" : ((BlockTableRecord)OwnerId.m_obj).m_name;

    static ObjectId Lookup(ObjectId? table, string name)
    {
      if (table == null) return ObjectId.Null;
      var t = (SymbolTable)table.Value.m_obj;
      return t.Has(name) ? t[name] : ObjectId.Null;
    }

    public void SetDatabaseDefaults() => SetDatabaseDefaults(m_db ?? HostApplicationServices.WorkingDatabase);
    public void SetDatabaseDefaults(Database db)
    {
      if (db == null) return;
      if (!db.Clayer.IsNull) { m_layerId = db.Clayer; m_layer = ((SymbolTableRecord)db.Clayer.m_obj).m_name; }
      m_linetypeId = Lookup(db.LinetypeTableId, m_linetype);
    }

    internal override IEnumerable<ObjectId> References() { yield return m_layerId; yield return m_linetypeId; }

    /// <summary>Points that bound the entity; the extents are taken from them.</summary>
    internal virtual IEnumerable<Point3d> ExtentPoints() { yield break; }
    public virtual Extents3d GeometricExtents => Extents3d.Of(ExtentPoints());

    /// <summary>
    /// Entities without their own override, such as regions, solids and dimensions, throw here,
    /// unlike the library, which transforms them.
    /// </summary>
    public virtual void TransformBy(Matrix3d transform) => throw new Runtime.Exception(ErrorStatus.NotImplementedYet);
    public virtual Entity GetTransformedCopy(Matrix3d transform) { var c = (Entity)Clone(); c.TransformBy(transform); return c; }

    /// <summary>A copy outside any database.</summary>
    public override object Clone()
    {
      var c = (Entity)CopyState();
      c.m_db = null; c.m_handle = 0; c.m_owner = ObjectId.Null; c.m_erased = false; c.m_extDict = ObjectId.Null;
      return c;
    }
  }

  public abstract partial class Curve : Entity
  {
    protected internal Curve(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    protected Curve() { }
    public virtual Point3d StartPoint { get; set; }
    public virtual Point3d EndPoint { get; set; }
    public virtual bool Closed { get => false; set { } }
    public virtual double Length => 0;
    /// <summary>
    /// Line, Arc and Polyline keep this zero, so even a closed polyline reports no area, unlike the
    /// library.
    /// </summary>
    public virtual double Area => 0;
  }

  public partial class Line : Curve
  {
    public Line() { }
    public Line(Point3d pointer1, Point3d pointer2) { StartPoint = pointer1; EndPoint = pointer2; }
    public Vector3d Normal { get; set; } = Vector3d.ZAxis;
    public double Thickness { get; set; }
    public Vector3d Delta => EndPoint - StartPoint;
    public override double Length => Delta.Length;
    public double Angle { get { double a = Math.Atan2(Delta.Y, Delta.X); return a < 0 ? a + 2 * Math.PI : a; } }
    internal override IEnumerable<Point3d> ExtentPoints() { yield return StartPoint; yield return EndPoint; }
    public override void TransformBy(Matrix3d m) { AssertWriteEnabled(); StartPoint = m * StartPoint; EndPoint = m * EndPoint; Normal = (m * Normal).GetNormal(); }
  }

  public partial class Circle : Curve
  {
    public Circle() { }
    public Circle(Point3d center, Vector3d normal, double radius) { Center = center; Normal = normal; Radius = radius; }
    public Point3d Center { get; set; }
    public double Radius { get; set; }
    public Vector3d Normal { get; set; } = Vector3d.ZAxis;
    public double Thickness { get; set; }
    public double Diameter => 2 * Radius;
    public double Circumference => 2 * Math.PI * Radius;
    public override double Length => Circumference;
    public override double Area => Math.PI * Radius * Radius;
    public override bool Closed => true;
    public override Point3d StartPoint => Center + Matrix3d.PlaneToWorld(Normal) * Vector3d.XAxis * Radius;
    public override Point3d EndPoint => StartPoint;
    /// <summary>
    /// This gives a cube of side 2r around the centre, whatever the normal, so a flat circle gets a
    /// Z range, unlike the library, whose extents follow the drawn curve.
    /// </summary>
    internal override IEnumerable<Point3d> ExtentPoints() { yield return Center - new Vector3d(Radius, Radius, Radius); yield return Center + new Vector3d(Radius, Radius, Radius); }
    public override void TransformBy(Matrix3d m)
    {
      AssertWriteEnabled();
      Point3d c = m * Center;
      Radius = (m * StartPoint).DistanceTo(c); Center = c; Normal = (m * Normal).GetNormal();
    }
  }

  public partial class Arc : Curve
  {
    public Arc() { }
    public Arc(Point3d center, double radius, double startAngle, double endAngle) : this(center, Vector3d.ZAxis, radius, startAngle, endAngle) { }
    public Arc(Point3d center, Vector3d normal, double radius, double startAngle, double endAngle)
    { Center = center; Normal = normal; Radius = radius; StartAngle = startAngle; EndAngle = endAngle; }
    public Point3d Center { get; set; }
    public double Radius { get; set; }
    public Vector3d Normal { get; set; } = Vector3d.ZAxis;
    public double Thickness { get; set; }
    public double StartAngle { get; set; }
    public double EndAngle { get; set; }
    public double TotalAngle { get { double a = (EndAngle - StartAngle) % (2 * Math.PI); return a <= 0 ? a + 2 * Math.PI : a; } }
    public override double Length => Radius * TotalAngle;
    Point3d At(double angle) => Center + Matrix3d.PlaneToWorld(Normal) * new Vector3d(Math.Cos(angle), Math.Sin(angle), 0) * Radius;
    public override Point3d StartPoint => At(StartAngle);
    public override Point3d EndPoint => At(EndAngle);
    internal override IEnumerable<Point3d> ExtentPoints()
    {
      yield return StartPoint; yield return EndPoint;
      for (int q = 0; q < 8; q++)
      {
        double a = q * Math.PI / 2, d = (a - StartAngle) % (2 * Math.PI);
        if ((d < 0 ? d + 2 * Math.PI : d) < TotalAngle) yield return At(a);
      }
    }
    public override void TransformBy(Matrix3d m)
    {
      AssertWriteEnabled();
      Point3d s = m * StartPoint, e = m * EndPoint, c = m * Center;
      Vector3d n = (m * Normal).GetNormal();
      Matrix3d w = Matrix3d.WorldToPlane(n);
      Center = c; Normal = n; Radius = s.DistanceTo(c);
      Vector3d vs = w * (s - c), ve = w * (e - c);
      StartAngle = Math.Atan2(vs.Y, vs.X); EndAngle = Math.Atan2(ve.Y, ve.X);
    }
  }

  public partial class DBPoint : Entity
  {
    public DBPoint() { }
    public DBPoint(Point3d position) { Position = position; }
    public Point3d Position { get; set; }
    public Vector3d Normal { get; set; } = Vector3d.ZAxis;
    public double Thickness { get; set; }
    internal override IEnumerable<Point3d> ExtentPoints() { yield return Position; }
    public override void TransformBy(Matrix3d m) { AssertWriteEnabled(); Position = m * Position; }
  }

  /// <summary>Lightweight polyline: 2D vertices with bulges and widths in the plane of Normal at Elevation.</summary>
  public partial class Polyline : Curve
  {
    internal struct Vertex { public Point2d Point; public double Bulge, StartWidth, EndWidth; }
    internal List<Vertex> m_vertices = new List<Vertex>();
    internal override DBObject CopyState() { var c = (Polyline)base.CopyState(); c.m_vertices = new List<Vertex>(m_vertices); return c; }
    public Polyline() { }
    public Polyline(int vertices) { }
    public int NumberOfVertices => m_vertices.Count;
    public override bool Closed { get; set; }
    public double Elevation { get; set; }
    public Vector3d Normal { get; set; } = Vector3d.ZAxis;
    public double Thickness { get; set; }
    /// <summary>
    /// The value is only stored and vertex widths stay unchanged, unlike the library, where setting
    /// it gives every segment that width.
    /// </summary>
    public double ConstantWidth { get; set; }
    public void AddVertexAt(int index, Point2d pt, double bulge, double startWidth, double endWidth)
    { AssertWriteEnabled(); m_vertices.Insert(index, new Vertex { Point = pt, Bulge = bulge, StartWidth = startWidth, EndWidth = endWidth }); }
    public void RemoveVertexAt(int index) { AssertWriteEnabled(); m_vertices.RemoveAt(index); }
    Vertex At(int index) { if (index < 0 || index >= m_vertices.Count) throw new Runtime.Exception(ErrorStatus.InvalidIndex); return m_vertices[index]; }
    public Point2d GetPoint2dAt(int index) => At(index).Point;
    public Point3d GetPoint3dAt(int index) { Point2d p = At(index).Point; return Matrix3d.PlaneToWorld(Normal) * new Point3d(p.X, p.Y, Elevation); }
    public double GetBulgeAt(int index) => At(index).Bulge;
    public double GetStartWidthAt(int index) => At(index).StartWidth;
    public double GetEndWidthAt(int index) => At(index).EndWidth;
    public void SetPointAt(int index, Point2d pt) { var v = At(index); v.Point = pt; m_vertices[index] = v; }
    public void SetBulgeAt(int index, double bulge) { var v = At(index); v.Bulge = bulge; m_vertices[index] = v; }
    public override Point3d StartPoint => GetPoint3dAt(0);
    public override Point3d EndPoint => Closed ? StartPoint : GetPoint3dAt(m_vertices.Count - 1);
    int Segments => Closed ? m_vertices.Count : m_vertices.Count - 1;
    /// <summary>Length of each segment: a chord, or an arc of included angle 4*atan(bulge).</summary>
    public override double Length
    {
      get
      {
        double len = 0;
        for (int i = 0; i < Segments; i++)
        {
          double c = m_vertices[i].Point.DistanceTo(m_vertices[(i + 1) % m_vertices.Count].Point), b = m_vertices[i].Bulge;
          len += b == 0 ? c : c / 2 / Math.Sin(2 * Math.Atan(Math.Abs(b))) * 4 * Math.Atan(Math.Abs(b));
        }
        return len;
      }
    }
    internal override IEnumerable<Point3d> ExtentPoints() { for (int i = 0; i < m_vertices.Count; i++) yield return GetPoint3dAt(i); }
    public override void TransformBy(Matrix3d m)
    {
      AssertWriteEnabled();
      Vector3d n = (m * Normal).GetNormal();
      Matrix3d w = Matrix3d.WorldToPlane(n);
      for (int i = 0; i < m_vertices.Count; i++)
      {
        Point3d p = w * (m * GetPoint3dAt(i));
        var v = m_vertices[i]; v.Point = new Point2d(p.X, p.Y); m_vertices[i] = v;
        Elevation = p.Z;
      }
      Normal = n;
    }
  }

  public partial class DBText : Entity
  {
    public DBText() { }
    public Point3d Position { get; set; }
    public Point3d AlignmentPoint { get; set; }
    public string TextString { get; set; } = "";
    public double Height { get; set; }
    public double Rotation { get; set; }
    public double WidthFactor { get; set; } = 1;
    public double Oblique { get; set; }
    public ObjectId TextStyleId { get; set; }
    public Vector3d Normal { get; set; } = Vector3d.ZAxis;
    /// <summary>
    /// Extents are estimated as character count times height times width factor, ignoring font,
    /// oblique and alignment, unlike the library, which measures the drawn text.
    /// </summary>
    internal override IEnumerable<Point3d> ExtentPoints() { yield return Position; yield return Position + new Vector3d(Math.Cos(Rotation), Math.Sin(Rotation), 0) * Height * WidthFactor * TextString.Length + new Vector3d(-Math.Sin(Rotation), Math.Cos(Rotation), 0) * Height; }
    public override void TransformBy(Matrix3d m) { AssertWriteEnabled(); Position = m * Position; AlignmentPoint = m * AlignmentPoint; }
  }

  public partial class MText : Entity
  {
    public MText() { }
    public Point3d Location { get; set; }
    public string Contents { get; set; } = "";
    public string Text => Contents;
    public double TextHeight { get; set; }
    public double Width { get; set; }
    public double Rotation { get; set; }
    public ObjectId TextStyleId { get; set; }
    public Vector3d Normal { get; set; } = Vector3d.ZAxis;
    /// <summary>
    /// Only the insertion point is used, so MText extents have no size, unlike the library, which
    /// covers the text.
    /// </summary>
    internal override IEnumerable<Point3d> ExtentPoints() { yield return Location; }
    public override void TransformBy(Matrix3d m) { AssertWriteEnabled(); Location = m * Location; }
  }

  public partial class Region : Entity
  {
    public Region() { }
    protected internal Region(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    /// <summary>
    /// Area is zero unless set from inside the assembly, unlike the library, which computes it from
    /// the region.
    /// </summary>
    public double Area { get; internal set; }
  }

  public partial class Solid3d : Entity
  {
    public Solid3d() { }
    protected internal Solid3d(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
  }

  public partial class Surface : Entity
  {
    public Surface() { }
    protected internal Surface(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
  }

  public abstract partial class Dimension : Entity
  {
    protected internal Dimension(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
    protected Dimension() { }
    public ObjectId DimensionStyle { get; set; }
    public string DimensionText { get; set; } = "";
  }
}
