/*
 * Wraps native 3D modeling objects (work axes, work planes, planar sketches, projections, profiles
 * and features) in managed classes. Each wrapper's GetImpObj builds a short-lived handle from the
 * object's IUnknown pointer on first use, copies the typed interface pointer out of it into
 * m_pClass, and returns that cached pointer on later calls. mcs_reset clears the cache before the
 * base reset, so the next GetImpObj fetches the pointer again. Most public members are overloads
 * that forward to fuller overloads with fixed defaults, or list properties that turn a null result
 * into an empty list. The rest are small value types (a normalized rectangle, local-cut data, a
 * two-part array index) and a profile selector that relays mouse-move hits to a managed handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using Pelvira;
using Pelvira.Geometry;
using Pelvira.DatabaseServices;
using Pelvira.Runtime;
using Pelvira.Globalization;
using System.Windows;

namespace Pelvira.Mc3D
{
  public class WorkAxis : CoordSysObject
  {
    /// <summary>
    /// Cached typed native pointer; null until GetImpObj first runs and again after mcs_reset.
    /// NonSerialized keeps the raw pointer out of serialized state.
    /// </summary>
    [NonSerialized()]
    internal unsafe IMc3dWorkAxis* m_pClass;

    /// <summary>
    /// Returns the cached pointer when set; otherwise derives it once from GetIntPtr and caches it,
    /// so repeated calls do no further lookup until a reset.
    /// </summary>
    internal unsafe IMc3dWorkAxis* GetImpObj()
    {
      if (m_pClass == null)
      {
        // The pointer is copied out through the implicit operator on the next line while the
        // handle is still alive; leaving the using block then disposes the handle, which runs its
        // Release.
        using (AxisHandle handle = new AxisHandle((IUnknown*)GetIntPtr()))
        {
          m_pClass = handle;
        }
      }
      return m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      // Clearing the cache before calling the base reset means no later GetImpObj can return the
      // pointer that belonged to the object being reset.
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }
  }
}

internal partial class AxisHandle : IDisposable
{
  /// <summary>
  /// Typed pointer that the owning wrapper copies out through the implicit conversion below.
  /// </summary>
  public unsafe IMc3dWorkAxis* p;

  private void ReleaseOnFinalize()
  {
    Release();
  }

  /// <summary>
  /// Lets the handle be assigned straight to an IMc3dWorkAxis pointer; a null handle throws
  /// NullReferenceException here.
  /// </summary>
  public static unsafe implicit operator IMc3dWorkAxis *(AxisHandle n)
  {
    return n.p;
  }

  /// <summary>
  /// The disposing flag is not consulted, so Release runs the same way whether called from Dispose
  /// or elsewhere.
  /// </summary>
  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    Release();
  }

  /// <summary>
  /// Standard dispose pattern: release, then tell the GC not to run the finalizer for this
  /// instance.
  /// </summary>
  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

namespace Pelvira.Mc3D
{
  public partial class WorkPlane : CoordSysObject
  {
    [NonSerialized()]
    internal unsafe IMc3dWorkPlane* m_pClass;

    /// <summary>
    /// Same lazy fetch and cache as the axis wrapper, typed as IMc3dWorkPlane through PlaneHandle.
    /// </summary>
    internal unsafe IMc3dWorkPlane* GetImpObj()
    {
      if (m_pClass == null)
      {
        using (PlaneHandle handle = new PlaneHandle((IUnknown*)GetIntPtr()))
        {
          m_pClass = handle;
        }
      }
      return m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }

    /// <summary>
    /// Each read calls GetBoundedPosition again; nothing is cached, so callers wanting a stable
    /// value should keep the returned object.
    /// </summary>
    public PlanarRectangularArea BoundedPosition
    {
      get
      {
        return this.GetBoundedPosition();
      }
    }

    /// <summary>
    /// Axis-aligned rectangle stored as a lower-left origin plus non-negative width and height,
    /// together with the plane it belongs to; the corner properties rebuild points from these four
    /// numbers.
    /// </summary>
    public class PlanarRectangularArea
    {
      private Plane3d _plane;
      private double _originX;
      private double _originY;
      private double _width;
      private double _height;

      public Plane3d Plane
      {
        get
        {
          // Returned exactly as given to the constructor; the corner values are not derived from
          // it.
          return this._plane;
        }
      }

      public Point3d TopLeft
      {
        get
        {
          // Every corner has Z set to 0.0 whatever Z the constructor's points had; only X and Y of
          // the inputs survive.
          return new Point3d(this._originX, this._height + this._originY, 0.0);
        }
      }

      public Point3d TopRight
      {
        get
        {
          return new Point3d(this._width + this._originX, this._height + this._originY, 0.0);
        }
      }

      public Point3d BottomRight
      {
        get
        {
          return new Point3d(this._width + this._originX, this._originY, 0.0);
        }
      }

      public Point3d BottomLeft
      {
        get
        {
          return new Point3d(this._originX, this._originY, 0.0);
        }
      }

      public double Width
      {
        get
        {
          return this._width;
        }
      }

      public double Height
      {
        get
        {
          return this._height;
        }
      }

      /// <summary>
      /// Accepts the two corners in any order. Example: first (5,1), second (2,4) gives origin
      /// (2,1), width 3, height 3, so TopLeft is (2,4,0), TopRight (5,4,0), BottomRight (5,1,0),
      /// BottomLeft (2,1,0). Equal X or Y values give zero width or height.
      /// </summary>
      public PlanarRectangularArea(Plane3d plane, Point3d firstCorner, Point3d secondCorner)
      {
        this._plane = plane;
        this._originX = Math.Min(firstCorner.X, secondCorner.X);
        this._originY = Math.Min(firstCorner.Y, secondCorner.Y);
        // Math.Abs keeps width and height non-negative, so the corner properties never need to
        // reorder points.
        this._width = Math.Abs(firstCorner.X - secondCorner.X);
        this._height = Math.Abs(firstCorner.Y - secondCorner.Y);
      }
    }
  }
}

internal partial class PlaneHandle : IDisposable
{
  public unsafe IMc3dWorkPlane* p;

  private void ReleaseOnFinalize()
  {
    Release();
  }

  public static unsafe implicit operator IMc3dWorkPlane *(PlaneHandle n)
  {
    return n.p;
  }

  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

namespace Pelvira.Mc3D
{
  public partial class PlanarSketch : HistoryItem, IMc3dConstraintApplicable
  {
    [NonSerialized()]
    internal unsafe IMcPlanarSketch* m_pClass;

    internal unsafe IMcPlanarSketch* GetImpObj()
    {
      if (m_pClass == null)
      {
        using (PlanarSketchHandle handle = new PlanarSketchHandle((IUnknown*)GetIntPtr()))
        {
          m_pClass = handle;
        }
      }
      return m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }

    /// <summary>
    /// Forwards with the second argument fixed to true; use the two-argument overload to pass
    /// false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool SetPlane(Plane3d newBasePlane)
    {
      return this.SetPlane(newBasePlane, true);
    }

    /// <summary>
    /// Forwards with false as the only argument; the WorldToSketchTransform property goes through
    /// this same overload.
    /// </summary>
    public Matrix3d GetWorldToSketchTransform()
    {
      return this.GetWorldToSketchTransform(false);
    }

    public Matrix3d WorldToSketchTransform
    {
      get
      {
        return this.GetWorldToSketchTransform();
      }
    }

    public Matrix3d SketchToWorldTransform
    {
      get
      {
        return this.GetSketchToWorldTransform();
      }
    }

    /// <summary>
    /// Fixes the third flag to false; the parameterless overload below passes true for both
    /// inclusion flags, so GetContainingObjects() ends up calling GetContainingObjects(true, true,
    /// false).
    /// </summary>
    public List<McObjectId> GetContainingObjects([MarshalAs(UnmanagedType.U1)] bool inclObjects, [MarshalAs(UnmanagedType.U1)] bool inclProjections)
    {
      return this.GetContainingObjects(inclObjects, inclProjections, false);
    }

    public List<McObjectId> GetContainingObjects()
    {
      return this.GetContainingObjects(true, true);
    }

    public List<McObjectId> ContainingObjects
    {
      get
      {
        // A null result from the underlying call becomes a new empty list, so callers can
        // enumerate without a null check; each read makes a fresh call.
        List<McObjectId> containingObjects = this.GetContainingObjects();
        if (containingObjects != null)
        {
          return containingObjects;
        }
        return new List<McObjectId>();
      }
    }

    /// <summary>
    /// The single-id, list and geometry add methods below all forward with a trailing true.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool AddObject(McObjectId id)
    {
      return this.AddObject(id, true);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool AddObjects(IEnumerable<McObjectId> ids)
    {
      return this.AddObjects(ids, true);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool AddGeometry(McObjectId id, EntityGeometry NewGeom)
    {
      return this.AddGeometry(id, NewGeom, true);
    }

    /// <summary>
    /// Both ProjectObject overloads forward with true as the trailing argument.
    /// </summary>
    public ProjectionSketchEnt ProjectObject(McGeomParam objectExRef)
    {
      return this.ProjectObject(objectExRef, true);
    }

    public ProjectionSketchEnt ProjectObject(McObjectId idObject)
    {
      return this.ProjectObject(idObject, true);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool HasProjectionOf(McGeomParam objectExRef)
    {
      // True when GetIdProjectionOf returns a non-null id; this only reports whether a projection
      // exists and does not create one.
      return this.GetIdProjectionOf(objectExRef).IsNull ? false : true;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    public bool HasProjectionOf(McObjectId idObject)
    {
      return this.GetIdProjectionOf(idObject).IsNull ? false : true;
    }

    public List<McObjectId> Profiles
    {
      get
      {
        // Same null-to-empty rule as ContainingObjects, applied to GetProfiles.
        List<McObjectId> profiles = this.GetProfiles();
        if (profiles != null)
        {
          return profiles;
        }
        return new List<McObjectId>();
      }
    }

    /// <summary>
    /// Both lookup overloads forward with a trailing true; the marker variant hands its out
    /// parameter straight through.
    /// </summary>
    public McObjectId GetSketchEntityByGeom(EntityGeometry geometry)
    {
      return this.GetSketchEntityByGeom(geometry, true);
    }

    public McObjectId GetSketchEntityByGsMarker(long gsm, out EntityGeometry geom)
    {
      return this.GetSketchEntityByGsMarker(gsm, out geom, true);
    }

    /// <summary>
    /// Mutable holder for four values: two object ids, a point and a depth. Properties read and
    /// write the fields directly with no checks.
    /// </summary>
    public class McLocalCutData
    {
      private McObjectId m_idDV;
      private McObjectId m_idDVPt;
      private Point3d m_depthDefPoint;
      private double m_depth;

      public McLocalCutData(McObjectId idDV, McObjectId idDVPt, Point3d depthDefPoint, double depth)
      {
        this.m_idDV = idDV;
        this.m_idDVPt = idDVPt;
        this.m_depthDefPoint = depthDefPoint;
        this.m_depth = depth;
      }

      /// <summary>
      /// Every field gets its type's default, so the depth is 0.0 and both ids hold
      /// default(McObjectId).
      /// </summary>
      public McLocalCutData()
      {
        this.m_idDV = default(McObjectId);
        this.m_idDVPt = default(McObjectId);
        this.m_depthDefPoint = default(Point3d);
        this.m_depth = 0.0;
      }

      public McObjectId IdDrawingView
      {
        get
        {
          return this.m_idDV;
        }
        set
        {
          this.m_idDV = value;
        }
      }

      public McObjectId IdViewDepthPoint
      {
        get
        {
          return this.m_idDVPt;
        }
        set
        {
          this.m_idDVPt = value;
        }
      }

      public Point3d DepthPoint
      {
        get
        {
          return this.m_depthDefPoint;
        }
        set
        {
          this.m_depthDefPoint = value;
        }
      }

      public double DepthLocalCut
      {
        get
        {
          return this.m_depth;
        }
        set
        {
          this.m_depth = value;
        }
      }
    }
  }
}

internal partial class PlanarSketchHandle : IDisposable
{
  public unsafe IMcPlanarSketch* p;

  private void ReleaseOnFinalize()
  {
    Release();
  }

  public static unsafe implicit operator IMcPlanarSketch *(PlanarSketchHandle n)
  {
    return n.p;
  }

  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

namespace Pelvira.Mc3D
{
  public partial class ProjectionSketchEnt : HistoryItem
  {
    [NonSerialized()]
    internal unsafe IMcProjSketchEnt* m_pClass;

    internal unsafe IMcProjSketchEnt* GetImpObj()
    {
      if (m_pClass == null)
      {
        using (ProjectionSketchEntHandle handle = new ProjectionSketchEntHandle((IUnknown*)GetIntPtr()))
        {
          m_pClass = handle;
        }
      }
      return m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }
  }
}

internal partial class ProjectionSketchEntHandle : IDisposable
{
  public unsafe IMcProjSketchEnt* p;

  private void ReleaseOnFinalize()
  {
    Release();
  }

  public static unsafe implicit operator IMcProjSketchEnt *(ProjectionSketchEntHandle n)
  {
    return n.p;
  }

  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

namespace Pelvira.Mc3D
{
  public partial class SketchProfile : HistoryItem
  {
    [NonSerialized()]
    internal unsafe IMcSketchProfile* m_pClass;

    /// <summary>
    /// Same lazy fetch and cache pattern, typed as IMcSketchProfile through SketchProfileHandle.
    /// </summary>
    internal unsafe IMcSketchProfile* GetImpObj()
    {
      if (m_pClass == null)
      {
        using (SketchProfileHandle handle = new SketchProfileHandle((IUnknown*)GetIntPtr()))
        {
          m_pClass = handle;
        }
      }
      return m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }

    /// <summary>
    /// Public alias that passes the line to AddOrRemoveRegionByLine and returns its result
    /// unchanged.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool ProcessByLine(Line3d line)
    {
      return this.AddOrRemoveRegionByLine(line);
    }

    /// <summary>
    /// Flags enum: the first three values are single bits and can be combined; several later names
    /// are aliases that share the same numeric values.
    /// </summary>
    [Flags]
    public enum GeomType
    {
      /// <summary>
      /// Because Undefined is zero, Enum.HasFlag(Undefined) is true for every value, so test it
      /// with == instead.
      /// </summary>
      Undefined = 0,
      SingleOpenCurve = 1,
      ClosedSimpleRegion = 2,
      ClosedComplexRegion = 4,
      /// <summary>
      /// Any is 7, the three low bits (1|2|4) combined; the bits from 8 up to 256 fall outside it,
      /// so (x &amp; Any) drops them.
      /// </summary>
      Any = 7
        , All = Any, Area = ClosedSimpleRegion | ClosedComplexRegion, CONTOUR_EDGES = Area, CONTOUR_LINES = Area, Contour = Area, Curve = SingleOpenCurve, External = 8, Internal = 16, KeyCurve = 32, NonBuiltIn = 64, NotDefined = Undefined, ProfileGeomTypeAll = Any, ProfileGeomTypeArea = Area, ProfileGeomTypeClosedLine = ClosedSimpleRegion, ProfileGeomTypeLineField = SingleOpenCurve, Region = Area, Sketch = 128, WallCurve = 256 // names 012 uses: areas, contours, regions = the closed-region bits, a closed line = one loop, a curve or line field = the open curve; sources and roles = bits of their own
        , PlanarRegion = ClosedSimpleRegion | ClosedComplexRegion // 019's: a closed planar region, simple or complex
    }
  }
}

internal partial class SketchProfileHandle : IDisposable
{
  public unsafe IMcSketchProfile* p;

  private void ReleaseOnFinalize()
  {
    Release();
  }

  public static unsafe implicit operator IMcSketchProfile *(SketchProfileHandle n)
  {
    return n.p;
  }

  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

namespace Pelvira.Mc3D
{
  public partial class SketchProfileSelector : IDisposable
  {
    /// <summary>
    /// Native sink pointer; the constructor sets it to null.
    /// </summary>
    internal unsafe m3dProfileSelectionSinkEx* m_pNativeProfileSelector;
    /// <summary>
    /// Starts true in the constructor.
    /// </summary>
    internal bool m_bAllowChangeSketch;
    internal unsafe IEntityMonitor* m_pEM;
    internal SketchProfile m_pNetProfile;
    /// <summary>
    /// Public delegate field, not an event, so outside code can replace or clear it; FireMouseMove
    /// invokes whatever it holds at that moment.
    /// </summary>
    public EventHandler<InputEventArgs> MouseMove;

    /// <summary>
    /// Starts with every native pointer and the profile reference null.
    /// </summary>
    public unsafe SketchProfileSelector()
    {
      this.m_pNativeProfileSelector = null;
      this.m_pEM = null;
      this.m_pNetProfile = null;
      this.m_bAllowChangeSketch = true;
    }

    /// <summary>
    /// Both this and ReleaseOnFinalize end up in Reset, the same step Dispose runs.
    /// </summary>
    private void ReleaseNative()
    {
      this.Reset();
    }

    private void ReleaseOnFinalize()
    {
      this.ReleaseNative();
    }

    /// <summary>
    /// Forwards with EntityGeomType.sketchEntities as the third argument.
    /// </summary>
    public InputResult.ResultCode Select(string Prompt, string Commands)
    {
      return this.Select(Prompt, Commands, EntityGeomType.sketchEntities);
    }

    /// <summary>
    /// With no handler, *fHighlight is left untouched. Otherwise the handler sees the incoming
    /// value as Accept and can change it; whatever Accept holds afterwards is written back through
    /// the pointer.
    /// </summary>
    internal unsafe void FireMouseMove(EM_Entity* eminfo, bool* fHighlight)
    {
      if (!(this.MouseMove == null))
      {
        // The second argument is passed as null.
        InputEventArgs inputEventArgs = new InputEventArgs(eminfo, null);
        inputEventArgs.Accept = *fHighlight;
        this.MouseMove(this, inputEventArgs);
        *fHighlight = inputEventArgs.Accept;
      }
    }

    /// <summary>
    /// Like the handles above, ignores disposing and always calls Reset.
    /// </summary>
    protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      this.Reset();
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
  }
}

namespace Pelvira.Mc3D
{
  public partial class FeatureEntity : HistoryItem
  {
    [NonSerialized()]
    internal unsafe IMcFeatureEntity* m_pClass;

    /// <summary>
    /// Same lazy fetch and cache pattern, typed as IMcFeatureEntity.
    /// </summary>
    internal unsafe IMcFeatureEntity* GetImpObj()
    {
      if (m_pClass == null)
      {
        using (FeatureEntityHandle handle = new FeatureEntityHandle((IUnknown*)GetIntPtr()))
        {
          m_pClass = handle;
        }
      }
      return m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }

    /// <summary>
    /// The base feature's default filter is visibleEntities, unlike the extrude, revolve, sweep and
    /// loft overloads below, which pass solidEntities.
    /// </summary>
    public List<McObjectId> GetFEV()
    {
      return this.GetFEV(EntityGeomType.visibleEntities);
    }

    /// <summary>
    /// Read-only view of DoesStartNewBody, evaluated again on each read.
    /// </summary>
    public bool IsNewBodyFeature
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        return this.DoesStartNewBody();
      }
    }
  }
}

internal partial class FeatureEntityHandle : IDisposable
{
  public unsafe IMcFeatureEntity* p;

  private void ReleaseOnFinalize()
  {
    Release();
  }

  public static unsafe implicit operator IMcFeatureEntity *(FeatureEntityHandle n)
  {
    return n.p;
  }

  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

namespace Pelvira.Mc3D
{
  public partial class ExtrudeFeature : FeatureEntity
  {
    [NonSerialized()]
    internal unsafe IMc3dExtrudeFeature* m_pClass;

    /// <summary>
    /// The extrude wrapper keeps its own typed m_pClass field, separate from the one in
    /// FeatureEntity; each GetImpObj returns the field of its own class.
    /// </summary>
    internal unsafe IMc3dExtrudeFeature* GetImpObj()
    {
      if (m_pClass == null)
      {
        using (ExtrudeFeatureHandle handle = new ExtrudeFeatureHandle((IUnknown*)GetIntPtr()))
        {
          m_pClass = handle;
        }
      }
      return m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }

    /// <summary>
    /// Start, end and side queries all forward with EntityGeomType.solidEntities.
    /// </summary>
    public List<McObjectId> GetStartFEV()
    {
      return this.GetStartFEV(EntityGeomType.solidEntities);
    }

    public List<McObjectId> GetEndFEV()
    {
      return this.GetEndFEV(EntityGeomType.solidEntities);
    }

    public List<McObjectId> GetSideFEV()
    {
      return this.GetSideFEV(EntityGeomType.solidEntities);
    }

    /// <summary>
    /// Assigns angle, then distance, then direction through the properties and returns true
    /// unconditionally; the result does not depend on what the setters did, and an exception from a
    /// setter propagates before later values are set.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool SetParameters(double distance, double angle, FeatureExtentDirection direction)
    {
      this.Angle = angle;
      this.Distance = distance;
      this.Direction = direction;
      return true;
    }
  }
}

internal partial class ExtrudeFeatureHandle : IDisposable
{
  public unsafe IMc3dExtrudeFeature* p;

  private void ReleaseOnFinalize()
  {
    Release();
  }

  public static unsafe implicit operator IMc3dExtrudeFeature *(ExtrudeFeatureHandle n)
  {
    return n.p;
  }

  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

namespace Pelvira.Mc3D
{
  public partial class RevolveFeature : FeatureEntity
  {
    [NonSerialized()]
    internal unsafe IMc3dRevolveFeature* m_pClass;

    /// <summary>
    /// Same pattern, typed as IMc3dRevolveFeature through RevolveFeatureHandle.
    /// </summary>
    internal unsafe IMc3dRevolveFeature* GetImpObj()
    {
      if (m_pClass == null)
      {
        using (RevolveFeatureHandle handle = new RevolveFeatureHandle((IUnknown*)GetIntPtr()))
        {
          m_pClass = handle;
        }
      }
      return m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }

    public List<McObjectId> GetStartFEV()
    {
      return this.GetStartFEV(EntityGeomType.solidEntities);
    }

    public List<McObjectId> GetEndFEV()
    {
      return this.GetEndFEV(EntityGeomType.solidEntities);
    }

    public List<McObjectId> GetSideFEV()
    {
      return this.GetSideFEV(EntityGeomType.solidEntities);
    }
  }
}

internal partial class RevolveFeatureHandle : IDisposable
{
  public unsafe IMc3dRevolveFeature* p;

  private void ReleaseOnFinalize()
  {
    Release();
  }

  public static unsafe implicit operator IMc3dRevolveFeature *(RevolveFeatureHandle n)
  {
    return n.p;
  }

  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

namespace Pelvira.Mc3D
{
  public partial class ExtrudeAlongPathFeature : FeatureEntity
  {
    [NonSerialized()]
    internal unsafe IMc3dSweepFeature* m_pClass;

    /// <summary>
    /// This class's interface type and handle are the sweep ones, IMc3dSweepFeature and
    /// SweepFeatureHandle.
    /// </summary>
    internal unsafe IMc3dSweepFeature* GetImpObj()
    {
      if (m_pClass == null)
      {
        using (SweepFeatureHandle handle = new SweepFeatureHandle((IUnknown*)GetIntPtr()))
        {
          m_pClass = handle;
        }
      }
      return m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }

    public List<McObjectId> GetStartFEV()
    {
      return this.GetStartFEV(EntityGeomType.solidEntities);
    }

    public List<McObjectId> GetEndFEV()
    {
      return this.GetEndFEV(EntityGeomType.solidEntities);
    }

    public List<McObjectId> GetSideFEV()
    {
      return this.GetSideFEV(EntityGeomType.solidEntities);
    }
  }
}

internal partial class SweepFeatureHandle : IDisposable
{
  public unsafe IMc3dSweepFeature* p;

  private void ReleaseOnFinalize()
  {
    Release();
  }

  public static unsafe implicit operator IMc3dSweepFeature *(SweepFeatureHandle n)
  {
    return n.p;
  }

  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

namespace Pelvira.Mc3D
{
  public partial class LoftFeature : FeatureEntity
  {
    [NonSerialized()]
    internal unsafe IMc3dLoftFeature* m_pClass;
    /// <summary>
    /// Public static and writable, so a change affects every reader in the process.
    /// </summary>
    public static int BaseSectionIndex = -2;

    internal unsafe IMc3dLoftFeature* GetImpObj()
    {
      if (m_pClass == null)
      {
        using (LoftFeatureHandle handle = new LoftFeatureHandle((IUnknown*)GetIntPtr()))
        {
          m_pClass = handle;
        }
      }
      return m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }

    /// <summary>
    /// Adding passes -1 as the index together with the given rails.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool AddGuideRailsParams(ICollection<McGeomParam> paramsRails)
    {
      return this.SetGuideRailsParams(-1, paramsRails);
    }

    /// <summary>
    /// Removal reuses the same setter with the caller's index and a new empty list.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public bool RemoveGuideRailsParams(int index)
    {
      return this.SetGuideRailsParams(index, new List<McGeomParam>());
    }

    public List<McObjectId> GetStartFEV()
    {
      return this.GetStartFEV(EntityGeomType.solidEntities);
    }

    public List<McObjectId> GetEndFEV()
    {
      return this.GetEndFEV(EntityGeomType.solidEntities);
    }

    public List<McObjectId> GetSideFEV()
    {
      return this.GetSideFEV(EntityGeomType.solidEntities);
    }
  }
}

internal partial class LoftFeatureHandle : IDisposable
{
  public unsafe IMc3dLoftFeature* p;

  private void ReleaseOnFinalize()
  {
    Release();
  }

  public static unsafe implicit operator IMc3dLoftFeature *(LoftFeatureHandle n)
  {
    return n.p;
  }

  protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
  {
    Release();
  }

  public void Dispose()
  {
    Dispose(true);
    GC.SuppressFinalize(this);
  }
}

namespace Pelvira.Mc3D
{
  public partial class ArrayFeature : FeatureEntity
  {
    [NonSerialized()]
    internal unsafe IMc3dArrFeatureType* m_pClass;

    /// <summary>
    /// Same pattern, typed as IMc3dArrFeatureType through ArrayFeatureHandle.
    /// </summary>
    internal unsafe IMc3dArrFeatureType* GetImpObj()
    {
      if (m_pClass == null)
      {
        using (ArrayFeatureHandle handle = new ArrayFeatureHandle((IUnknown*)GetIntPtr()))
        {
          m_pClass = handle;
        }
      }
      return m_pClass;
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override unsafe void mcs_reset([MarshalAs(UnmanagedType.U1)] bool bCallFromDispose)
    {
      m_pClass = null;
      base.mcs_reset(bCallFromDispose);
    }

    /// <summary>
    /// Single-index form; the second index is fixed to 0, which matches the one-argument
    /// ElementIndex constructor.
    /// </summary>
    public Matrix3d GetItemTransform(int index1)
    {
      return this.GetItemTransform(index1, 0);
    }

    /// <summary>
    /// Two-part index into the array feature's items. Equality compares both parts; Equals is not
    /// overridden here.
    /// </summary>
    public struct ElementIndex
    {
      public int Index1;
      public int Index2;

      public ElementIndex(int index1, int index2)
      {
        this.Index1 = index1;
        this.Index2 = index2;
      }

      /// <summary>
      /// Index2 defaults to 0, so ElementIndex(5) == ElementIndex(5, 0).
      /// </summary>
      public ElementIndex(int index)
      {
        this.Index1 = index;
        this.Index2 = 0;
      }

      /// <summary>
      /// Passes the given native index pointer with Index1 and Index2 to Module1.aeit, then returns
      /// that same pointer so the call can be used inline.
      /// </summary>
      internal unsafe mc3dArrIndex* op_Implicit(mc3dArrIndex* a)
      {
        Module1.aeit(a, this.Index1, this.Index2);
        return a;
      }

      /// <summary>
      /// Packs Index2 into the high 16 bits and Index1 into the low bits: Index1 3 and Index2 2
      /// give (2 &lt;&lt; 16) | 3 = 131075. An Index1 outside 0..65535 overlaps Index2's bits; with
      /// Index1 = -1 every bit is set, so the hash is -1 whatever Index2 is.
      /// </summary>
      public override int GetHashCode()
      {
        return this.Index2 << 16 | this.Index1;
      }

      /// <summary>
      /// Field-by-field comparison; equal values always have equal hash codes.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      public static bool operator ==(ArrayFeature.ElementIndex a, ArrayFeature.ElementIndex b)
      {
        return a.Index1 == b.Index1 && a.Index2 == b.Index2;
      }

      /// <summary>
      /// Exact negation of ==, written out in full rather than calling it.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      public static bool operator !=(ArrayFeature.ElementIndex a, ArrayFeature.ElementIndex b)
      {
        return !(a.Index1 == b.Index1 && a.Index2 == b.Index2);
      }
    }
  }
}
