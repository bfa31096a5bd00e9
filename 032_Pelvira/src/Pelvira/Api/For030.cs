// Members of the Pelvira API that 030_McNet3dCmnObjects (WeldDbHandler, KmWeldInst, KmWeldSpecification,
// WeldSpecTableExt, WeldUtil, BoundedSurface) calls and no file held. The native database, the solid
// modeller, the 2D cutter and the drawing engine are not here: their members are plain stand-ins;
// the table's cells, the document's objects and the grips' data are kept in managed code.
using System;
using System.Collections.Generic;
using System.Drawing;
using Pelvira.Geometry;

namespace Pelvira.DataServices
{
    public partial class Connection
    {
        public Element GetElement(long id) => null;
    }

    public partial class Element
    {
        public DBTable GetDataTable(int index) => null;
    }

    public partial class DBTable
    {
        public int RowsCount => 0;
        public void LoadAll() { }
        public void ResetSorting() { }
        public string GetColumnName(int index) => null;
        public int GetColIdxByName(string name) => -1;
        public object GetCell(int row, int col) => null;
    }
}

namespace Pelvira
{
    /// <summary>Configuration bits the weld objects check (set by the product's configuration).</summary>
    public static class ConfigurationValue
    {
        public const ConfigurationID WeldsProtection = (ConfigurationID)0x40;
    }
}

namespace Pelvira.AplicationServices
{
    /// <summary>Ids of the current drawing settings kept by the parameter manager.</summary>
    public enum StringParameters { ParamCurrentLayer = 1, ParamCurrentColor, ParamCurrentLineWeight }

    public static partial class McParamManager
    {
        public static string GetStringParam(int idParam) => "";
    }
}

namespace Pelvira.ApplicationServices
{
    public partial class NativeView
    {
        public CameraData Camera => new CameraData();
        public Vector3d GetCameraLookDir() => -Vector3d.ZAxis;
        public double GetPixelSize(Point3d pnt) => 1;
    }

    public static partial class McNativeGate
    {
        public static Graphics.McCxImage GetImageForObject(McObjectId id) => null;
    }
}

namespace Pelvira.DatabaseServices
{
    /// <summary>Parts of an object a change touched (McDbObject.ChangesMask).</summary>
    [Flags]
    public enum ChangeMask : uint { Geometry = 1, Properties = 2, Cloned = 4 }

    public partial class McDbObject
    {
        public uint ChangesMask { get; set; }
    }

    public partial class McDbEntity
    {
        readonly List<McObjectId> m_reactors = new List<McObjectId>();

        /// <summary>Registers id on this object (GetReactors lists it); the engine's change notices to it are not here.</summary>
        public void AddReactor(McObjectId id, bool persistent)
        {
            if (!m_reactors.Contains(id))
                m_reactors.Add(id);
        }
        public List<EntityGeometry> Explode() => new List<EntityGeometry>();
        public McGeomParam GetParamAtPoint(Point3d pnt) => null;
    }

    public partial class McEntity
    {
        public SysFlag SysFlags { get; set; }
    }

    /// <summary>Kinds of objects InputJig.GetEntity may pick.</summary>
    [Flags]
    public enum SelFilter : uint { Surfaces = 0x1, Libs = 0x2, Users = 0x4, Curves = 0x8 }

    public partial class InputJig
    {
        public bool For3d { get; set; }
        public bool AutoHighlight { get; set; }
        public void ExcludeObject(McObjectId id) { }
    }

    public static partial class McObjectManager
    {
        public static bool IsInGroupOperation(McObjectId id) => false;
        public static bool Add2Document(McDbObject obj, McDocument doc) => Add2Document((McObject)obj, doc);
    }

    public partial class McDocument
    {
        public Matrix3d UCS => Matrix3d.Identity;
    }

    public partial class ObjectFilter
    {
        public ObjectFilter AddType(Type type) => AddType(type.GUID);
    }
}

namespace Pelvira.CustomObjectBase
{
    public partial class GeometryBuilder
    {
        public int LineWidth { get; set; }
        public int LineType { get; set; }
        public Color Color { get; set; }
        public bool Is3d { get; set; }
        /// <summary>Drawing goes to the engine's display (plain stand-in).</summary>
        public void Clear() { }
        public bool DrawGeometry(EntityGeometry geom) => geom != null;
    }

    public partial class McBaseGrip
    {
        public int Id { get; set; }
        public Point3d Position { get; set; }
        public bool AlignCamera { get; set; }
        public GripType Type { get; set; }
        public Vector3d Direction { get; set; }
    }

    public partial class McSmartGrip<T>
    {
        public McSmartGrip(Point3d position, GripAppearance appearance, double angle, string toolTip, Color color) : base(position) { Position = position; }

        public McSmartGrip(McGripPoint.GripType type, int id, Point3d position, McGripPoint.GripAppearance appearance, double angle, string toolTip, Color color)
            : base(id, position) { Id = id; Position = position; }
    }

    /// <summary>Kinds and looks of grips of the native grip point.</summary>
    public static class McGripPoint
    {
        public enum GripType { Simple = 0, Execute = 2 }

        [Flags]
        public enum GripAppearance { SquareDown = 0x100, HighlightCrosshair = 0x200 }
    }

    public partial class McOverlappedBase
    {
        /// <summary>The object's geometry before other objects cut it (the engine's draw cache).</summary>
        public List<EntityGeometry> BeforeCutGeometry => new List<EntityGeometry>();
    }
}

namespace Pelvira.Mc3D
{
    /// <summary>Modelling operations of the solid kernel (plain stand-ins: the body stays empty).</summary>
    public partial class SolidBody
    {
        public bool IsEmpty => true;
        public bool ExtrudeAlongPath(List<EntityGeometry> profiles, EntityGeometry path, BoolOperType oper) => false;
        public bool Revolve(List<EntityGeometry> profiles, Line3d axis, double angle, BoolOperType oper) => false;
        public bool AppendModelFrom(SolidBody other) => false;
        public void TransformBy(Matrix3d tfm) { }
        public Graphics.McCxImage GetModelPreview(PreviewType type, int feature) => null;
    }

    public partial class Service
    {
        public static BoundBlock GetFEVExtent(McObjectId id) => new BoundBlock();

        public static int IntersectSurfaces(EntityGeometry surf1, EntityGeometry surf2, out Curve3d[] curves, out Point3d[] points, Tolerance tol)
        {
            curves = new Curve3d[0];
            points = new Point3d[0];
            return 0;
        }

        public static bool RayTest3dEntity(McObjectId id, Point3d from, Vector3d dir, double tol, out List<Point3d> pnts, out List<Vector3d> dirs, out List<McObjectId> ids)
        {
            pnts = new List<Point3d>();
            dirs = new List<Vector3d>();
            ids = new List<McObjectId>();
            return false;
        }
    }
}

namespace Pelvira.Graphics
{
    public partial class McCxImage
    {
        public List<Image3d> Get3dImages() => new List<Image3d>();

        public bool ToGeomEntArray(out List<EntityGeometry> geoms)
        {
            geoms = new List<EntityGeometry>();
            return false;
        }
    }
}

namespace Pelvira.Services
{
    /// <summary>The 2D cutter: nothing overlaps in the stand-in engine, so the outer geometry is what was given.</summary>
    public partial class McCutter
    {
        private List<EntityGeometry> m_outer;

        public int Cut(List<EntityGeometry> geometries, List<Polyline3d> contours)
        {
            m_outer = geometries;
            return 0;
        }

        public List<EntityGeometry> GetOuterGeometry() => m_outer;
    }
}

namespace Pelvira.Symbols
{
    /// <summary>Settings of the weld symbol (drawing data of the native entity).</summary>
    public partial class McWeld
    {
        public int WeldType { get; set; }
        public Polyline3d Polyline { get; set; } = new Polyline3d();
        public double WeldSmallMarkHeight { get; set; }
        public double WeldMarkStep { get; set; }
        public double WeldSeriesLength { get; set; }
        public double WeldEmptySpaceLength { get; set; }
        public double WeldInterval { get; set; }
        public double WeldSmallCrossHeight { get; set; }
        public double WeldSmallCrossStep { get; set; }
        public double WeldBigMarkHeight { get; set; }
        public double WeldBigCrossHalfHeight { get; set; }
        public double WeldBigCrossStep { get; set; }
        public double WeldBaseLineThickness { get; set; }
        public bool IsWeldBaseLineVisibile { get; set; }

        /// <summary>Names of the weld symbol templates (the engine's list).</summary>
        public List<string> getAllWeldTypes() => new List<string>();
    }

    public partial class McBaseLeader
    {
        public bool AddSegmentToObject(Point3d pnt, DatabaseServices.McGeomParam param) => false;
    }
}

namespace Pelvira.Symbols.Tables
{
    public partial class McTable
    {
        /// <summary>Loads a table template stored in the reference database (not here: none is found).</summary>
        public bool LoadFromBase(long id) => false;

        public bool SetCellText(int row, int col, string text)
        {
            if (row < 0 || row >= m_grid.Count || col < 0 || col >= m_cols)
                return false;
            CellAt(row, col).Value = text ?? "";
            return true;
        }
    }

    public partial class Cell
    {
        public VertTextAlign VerticalTextAlign { get; set; }
        public HorizTextAlign HorizontalTextAlign { get; set; }
    }
}

namespace Pelvira.Objects
{
    public partial class McEntityExtension
    {
        private readonly HashSet<string> m_locked = new HashSet<string>();

        /// <summary>Marks a method of the extension as running; false when it already is.</summary>
        public bool LockMethodInExtention(string method) => m_locked.Add(method);
        public void UnlockMethodInExtention(string method) => m_locked.Remove(method);

        /// <summary>The data of the native object the extension wraps is the engine's: none is written, reading it succeeds.</summary>
        public override hresult write(McStream stream) => hresult.s_Ok;
        public override hresult read(McStream stream) => hresult.s_Ok;
    }
}

namespace Pelvira.DatabaseServices
{
    public partial class McLayerStyle
    {
        public double Scale { get; set; } = 1;
        public double MeasureScale { get; set; } = 1;
    }
}

namespace Pelvira.Geometry
{
    /// <summary>Unit helpers that WeldDataSelectionService imports statically.</summary>
    public static partial class Unit { }
}

namespace Pelvira
{
    public static partial class Globals { }
}

namespace Pelvira.DatabaseServices.StandardObjects
{
    public partial class McView { }
}
