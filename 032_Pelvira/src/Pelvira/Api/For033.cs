// Pelvira API members that 033_McConnection (engineering networks) calls.
namespace Pelvira.Constants.ObjectOverlays
{
    /// <summary>How an overlapping object cuts the objects under it (contours, bounds, both) or swaps with them.</summary>
    public enum OverlayModeEnum { NoneMode = 0, eContoursBoundsOnly, eBothContoursAndBounds, Both, Swopped, Percentage, IntLowestCross_IntArea_FakeIntCross_IntFakeArea, BordersAreAlwaysCut = 7 }
}

namespace Pelvira.CustomObjectBase
{
    using Pelvira.Constants.ObjectOverlays;

    public partial class McCustomBase
    {
        /// <summary>Announces a change of the object's data (changesMask: numbers of the changes) before it is made.</summary>
        public virtual void TryModify(uint changesMask) { }
    }

    public partial class McOverlappedBase
    {
        public McOverlappedBase() { }

        public McOverlappedBase(OverlayModeEnum mode) { OverlayMode = mode; }

        public OverlayModeEnum OverlayMode { get; set; }
    }
}

namespace Pelvira
{
    /// <summary>Result codes under the name 033's serialization returns them.</summary>
    public static class ErrorStatus
    {
        public const hresult OK = hresult.s_Ok;
    }

    /// <summary>Extension forms of Util's comparisons and conversion.</summary>
    public static class UtilExtensions
    {
        public static string ObjectToString(this object value) => Util.ObjectToString(value);

        /// <summary>Less than or equal within the global tolerance.</summary>
        public static bool FLE(this double a, double b) => a <= b + Pelvira.Geometry.Tolerance.Global.EqualPoint;
    }
}

namespace Pelvira.Geometry
{
    using System.Collections.Generic;

    public sealed partial class BoundBlock
    {
        /// <summary>True when the boxes lie apart by more than tol on one of the axes.</summary>
        public bool IsDisjoint(BoundBlock other, double tol)
        {
            Point3d a0 = MinPoint, a1 = MaxPoint, b0 = other.MinPoint, b1 = other.MaxPoint;
            return a1.X + tol < b0.X || b1.X + tol < a0.X || a1.Y + tol < b0.Y || b1.Y + tol < a0.Y || a1.Z + tol < b0.Z || b1.Z + tol < a0.Z;
        }
    }
}

namespace Pelvira.Geometry
{
    using System.Collections.Generic;

    public partial class Curve3d
    {
        /// <summary>The segments of a polyline (indexes: none kept), or the curve itself.</summary>
        public List<Curve3d> Explode(ref int[] indexes)
        {
            indexes = null;
            var list = new List<Curve3d>();
            if (this is Polyline3d pl)
                foreach (Curve3d c in pl.Segments)
                    list.Add(c);
            else
                list.Add(this);
            return list;
        }

        /// <summary>The curve projected on a plane along a direction: the kernel's work, none here.</summary>
        public GeEntity3d Project(Plane3d plane, Vector3d dir, Tolerance tol) => null;
    }

    public partial class EntityGeometry
    {
        public static implicit operator EntityGeometry(Hatch hatch) => hatch == null ? null : new EntityGeometry();
        public Arrow ArrowGeom => null;

        /// <summary>The direction of a line or arrow geometry.</summary>
        public Vector3d GetDirection() => LineSeg != null ? LineSeg.Direction : new Vector3d();

        public bool IntersectBy(EntityGeometry other, ref List<Point3d> points, Tolerance tol) => false;
    }

    public partial class Arrow
    {
        public Vector3d Direction => new Vector3d();
    }

    public sealed partial class BoundBlock
    {
        public void ExtendTo(Point3d pnt) { }
    }

    public partial struct Point3d
    {
        public bool IsEqualTo(Point3d p, double tol) => DistanceTo(p) <= tol;
    }

    public partial class Plane3d
    {
        /// <summary>The plane through three points.</summary>
        public Plane3d(Point3d p1, Point3d p2, Point3d p3) : this(p1, (p2 - p1).CrossProduct(p3 - p1)) { }
    }

    public partial class Hatch
    {
        /// <summary>A hatch of a closed contour (pattern angle and scale; doubled lines).</summary>
        public unsafe Hatch(Polyline3d contour, double angle, double scale, bool doubled) : this(NativeHeap.New<mcsHatch>(), GeEntityDelFlag.kOwnIt) { }
    }

    public partial class Interval
    {
        public void GetBounds(ref double lower, ref double upper) { lower = Lower; upper = Upper; }
    }

    public partial class LineSeg3d
    {
        public Line3d Line => new Line3d(StartPoint, EndPoint);
    }

    public partial class PlaneEnt3d
    {
        public Vector3d Normal => new Vector3d(0, 0, 1);
    }

    public partial class Plane3d
    {
        public Point3d Origin => new Point3d();
    }

    public partial class Polyline3d
    {
        public partial class SegmentDataOfPolyline
        {
            public void AddCurve(Curve3d curve) => owner.AddGeometry(curve);
            public void AddSegment(Curve3d curve) => owner.AddGeometry(curve);
            public LineSeg3d GetLineSegAt(uint index) => this[(int)index] as LineSeg3d;
            public CircArc3d GetArcSegAt(uint index) => this[(int)index] as CircArc3d;
        }

        public partial class VertexDataOfPolyline
        {
            public List<Pline3dVertex> GetVertices() => new List<Pline3dVertex>(this);
        }

        public void AddGeometry(Curve3d curve, double startWidth, double endWidth) => AddGeometry(curve);

        public List<Polyline3d> GetTrimmedOffset(double distance) => GetTrimmedOffset(new PolylineOffsetData { Distance = distance });
    }
}

namespace Pelvira.NativeLineTypes
{
    using System.Collections.Generic;
    using Pelvira.CustomObjectBase;
    using Pelvira.DatabaseServices;
    using Pelvira.Geometry;

    /// <summary>One parameter of a line type: its kind, its measure kind and value.</summary>
    public class LinetypeParameter
    {
        public LinetypeParameterTypes typeParam;
        public MeasureParameterTypes typeMeasure;
        public object Value;
    }

    public class LinetypeParameterCollection : List<LinetypeParameter>
    {
    }

    /// <summary>The maker of a line type's drawing: thickness and corner angle.</summary>
    public class McLinetypeMaker
    {
        public double Thickness { get; set; }
        public double ChamferAngle { get; set; }
    }

    /// <summary>
    /// The engine's helper of long (path) objects: it keeps the path polyline and the line type of
    /// the object, draws it and answers its grips, snaps and parameters.
    /// </summary>
    public class McLongObjectAssistant : IMcSerializable
    {
        private McEntity m_object;

        public Polyline3d Polyline { get; set; } = new Polyline3d();
        public LineTypes Linetype { get; set; }
        public string LinetypeName => Linetype.ToString();
        public McLinetypeMaker Maker { get; } = new McLinetypeMaker();
        public LinetypeParameterCollection Parameters { get; set; } = new LinetypeParameterCollection();

        public void SetLongObject(McEntity obj) => m_object = obj;
        public McEntity GetLongObject() => m_object;
        public string GetParamSystemName(LinetypeParameterTypes type) => type.ToString();
        public string GetParamLocalName(LinetypeParameterTypes type) => type.ToString();
        public LinetypeParameterTypes GetParamType(string name) => System.Enum.TryParse(name, out LinetypeParameterTypes t) ? t : default;

        public void OnDraw(GeometryBuilder builder) => builder.DrawPolyline(Polyline, 0);
        public hresult OnEvent(McEntity.Events ev, object param) => hresult.s_Ok;
        public void OnTransform(Matrix3d tfm) => Polyline.TransformBy(tfm);
        public List<Point3d> OnGetGripPoints() => new List<Point3d>(Polyline.Points);
        public void OnMoveGripPoints(List<int> indexes, Vector3d offset, bool stretch) { }
        public bool OnGetOsnapPoints(OsnapMode mode, Point3d pickPoint, Point3d lastPoint, List<Point3d> points) => false;
        public McGeomParam OnGetParamAtPoint(Point3d pnt) => null;
        public hresult OnGetPointAtParam(ref Point3d pnt, McGeomParam param, ref EntityGeometry geom) => hresult.e_Fail;
        public void OnPersistentReactor(McDbObject ent, bool erased) { }
        /// <summary>
        /// Places the path by points (or objects) given one by one until Enter: each is shown to the
        /// jig's MouseMove, fixes the path's last (rubber) vertex and starts the next one from it (the
        /// first gives the start and the rubber vertex), then goes to the jig's MouseClick; the jig may
        /// stop the input (StopJig). The object is in the document once two points were given (a path
        /// being extended has its start); fewer cancel the placing.
        /// </summary>
        public hresult PlaceObject(McEntity.PlaceFlags flags, List<ExValue> parameters, CustomJig jig)
        {
            var input = new InputJig();
            int count = Polyline.Points.Count > 0 ? 1 : 0;
            while (jig == null || !jig.StopJig)
            {
                InputResult res = input.ReadPoint(count == 0 ? "Start point" : "Next point");
                if (res.Result != InputResult.ResultCode.Normal)
                    break;
                var args = new InputEventArgs { Point = res.Point, RawPoint = res.RawPoint, ObjectId = res.ObjectId };
                jig?.MouseMove?.Invoke(jig, args);
                if (Polyline.Points.Count == 0)
                    Polyline.Points.Add(res.Point);
                Polyline.Points.Add(Polyline.Points.LastPoint);
                jig?.MouseClick?.Invoke(jig, args);
                count++;
            }
            if (count < 2)
                return hresult.e_Fail;
            if (m_object != null && m_object.DbEntity.DocumentID.IsNull)
                m_object.DbEntity.AddToCurrentDocument();
            return hresult.s_Ok;
        }
        public bool SetAsPrimitive(EntityGeometry ent, List<McObjectId> ids) => false;
        public EntityGeometry GetAsPrimitive() => Polyline;

        public hresult OnMcSerialization(McSerializationInfo info)
        {
            info.Add("Linetype", (int)Linetype);
            info.Add("Polyline", Polyline);
            return hresult.s_Ok;
        }

        public hresult OnMcDeserialization(McSerializationInfo info)
        {
            if (info.GetValue("Linetype", out int lt))
                Linetype = (LineTypes)lt;
            var poly = new Polyline3d();
            if (info.GetObject("Polyline", poly))
                Polyline = poly;
            return hresult.s_Ok;
        }
    }
}

namespace Pelvira.NativeLineTypes
{
    using System;
    using System.Collections.Generic;
    using Pelvira.DatabaseServices;

    public partial class CustomJig : IDisposable
    {
        public EventHandler<InputEventArgs> MouseMove;
        public EventHandler<InputEventArgs> MouseClick;
        public bool For3d { get; set; }
        public bool StopJig { get; set; }
        public string OffsetPrompt { get; set; }
        public List<Guid> OffsetTypes { get; set; }
        public void Dispose() { }
    }
}

namespace Pelvira.DataServices
{
    using System.Collections.Generic;
    using Pelvira.Graphics;

    // The engineering database (its folders, elements and their documents) is the native engine's:
    // the stand-in has none, so lookups find nothing and changes are refused.
    public partial class Connection
    {
        public ICollection<Element> GetElements(ElementFilter filter) => new List<Element>();
        public Folder GetFolder(int id) => null;
        public string GetFullPath(int folderId) => string.Empty;
        public UserRoleType GetUserRole() => default;
    }

    public partial class Element
    {
        public int DataType { get; set; }
        public int FolderID { get; set; }
        public System.DateTime ModifiedTime { get; set; }
        public bool IsValid() => false;
        public bool IsEditable() => false;
        public bool CheckOut() => false;
        public void CheckIn() { }
        public void Delete() { }
        public void Update() { }
        public void SetPreview(McCxImage image) { }
        public Document CreateDocument(string sysName, Document.DocType type) => null;
        public List<Document> GetDocuments(Document.DocType type) => new List<Document>();
        public List<Document> GetDocuments(Document.DocType type, int version) => new List<Document>();
    }

    public partial class Folder
    {
        public int ID { get; set; }
        public int ParentID { get; set; }
        public bool IsValid() => false;
        public ICollection<Element> GetElements(ElementFilter filter) => new List<Element>();
        public ICollection<Element> GetElements() => new List<Element>();
        public Element CreateElement(string name) => null;
    }

    public partial class Document
    {
        public string SysName { get; set; }
        public string LocalizedName { get; set; }
        public string Text { get; set; }
        public byte[] BinaryData { get; set; }
        public void Update() { }
    }

    public partial class ObjectContainerManager
    {
        public bool Init(Element element) => false;
        public Pelvira.DatabaseServices.McDbEntity GetObject() => null;
    }
}

namespace Pelvira.DatabaseServices
{
    using System;
    using System.Collections.Generic;
    using Pelvira.Geometry;

    public partial class InputJig
    {
        public partial class PropertyInpector
        {
            /// <summary>The object the property inspector shows while a jig runs.</summary>
            public static object Source { get; private set; }
            public static void SetSource(object source) => Source = source;
            public static void UpdateProperties() { }
        }
    }

    public partial class McDbEntity
    {
        /// <summary>Ids of the objects inside this one (an equipment's connectors).</summary>
        public List<McObjectId> ChildrenIds { get; } = new List<McObjectId>();

        public Pelvira.Projects.McObjNode ProjectNode { get; internal set; }
        public void Highlight(bool highlight, System.Drawing.Color color) => Highlight(highlight);
        /// <summary>The objects registered on this one (AddReactor), in order.</summary>
        public List<McObjectId> GetReactors() => new List<McObjectId>(m_reactors);
        public void RemoveReactor(McObjectId id, bool persistent) => m_reactors.Remove(id);
    }

    public partial class McDbObject
    {
        /// <summary>The custom object this database object holds.</summary>
        public McEntity Entity => (this as McDbEntity)?.Entity;
    }

    public partial class McEntity
    {
        /// <summary>The object in the engine's binary form: none without the engine.</summary>
        public byte[] SerializeToBytes() => null;
        public byte[] SerializeToBytes(bool withChildren) => null;
        public string SerializeToBase64String() => null;
        public static McEntity DeserializeNewFromBytes(byte[] data) => null;
        public static McEntity DeserializeNewFromBytes(byte[] data, out List<McEntity> children) { children = null; return null; }
        public static McEntity DeserializeNewFromBase64String(string data) => null;
    }

    public partial class ObjectFilter
    {
        public BoundBlock Bound { get; set; }
    }
}

namespace Pelvira.AplicationServices
{
    using System;
    using System.Collections.Generic;

    public sealed partial class EditObjectsArgs
    {
        /// <summary>The edited objects of one type (or of a type derived from it).</summary>
        public List<McObjectId> GetObjectsByType(Guid type) => m_ids.FindAll(id => Pelvira.ApplicationServices.McNativeGate.QuickKindOf(id, type));
    }

    public static partial class McParamManager
    {
        /// <summary>The layer name of the current profile for a layer: the name itself without profiles.</summary>
        public static string GetProfiledLayerName(string layer) => layer;
    }
}

namespace Pelvira.CustomObjectBase
{
    using System.Collections.Generic;
    using Pelvira.Geometry;

    public partial class GeometryBuilder
    {
        private readonly List<EntityGeometry> m_container = new List<EntityGeometry>();

        /// <summary>The geometry drawn since the last Clear.</summary>
        public List<EntityGeometry> GetContainer() => new List<EntityGeometry>(m_container);
        public void DrawPolyline(Polyline3d pline) => DrawPolyline(pline, 0);
        public void DrawGeometry(EntityGeometry geom, int gsMarker) { geom.GSMarker = gsMarker; m_container.Add(geom); }
        public void PointNotPrinted(Point3d pnt) => PointNotPrinted(pnt, 0);
        public void DrawPolyline(Polyline3d pline, int gsMarker) => m_container.Add(new EntityGeometry(pline) { GSMarker = gsMarker });
        public void Hatch(Polyline3d contour, double angle, double scale, bool doubled, int gsMarker) => m_container.Add(new EntityGeometry(contour) { GSMarker = gsMarker });
        public void PointNotPrinted(Point3d pnt, int gsMarker) => m_container.Add(new EntityGeometry(pnt) { GSMarker = gsMarker });
    }

    public partial class McBaseGrip
    {
        public Point3d AltPosition { get; set; }
        public GripAppearance Appearance { get; set; }
        public System.Drawing.Color Color { get; set; }
        public bool DrawRubber { get; set; }
        public bool IsMovable { get; set; } = true;
        public string ToolTip { get; set; }
    }

    public partial class McContourSmartGrip<T>
    {
        /// <summary>Moves the contour's vertex or segment this grip stands for; true when the contour changed.</summary>
        public bool SmartMouseMove(T obj, Polyline3d contour, Vector3d offset) => false;
    }
}

namespace Pelvira.Painter
{
    using System.Collections.Generic;
    using Pelvira.Geometry;
    using Pelvira.Graphics;

    // The painter draws into the engine's views: the stand-in keeps what it is given and draws nothing.
    public partial class McPainter
    {
        private readonly List<object> m_items = new List<object>();

        public void Init(object view, OverlayTypes overlay, DrawingModes mode) { }
        public bool Init(System.Windows.Forms.Control control, OverlayTypes overlay, DrawingModes mode, bool fit) => true;
        public void Reset() => m_items.Clear();
        public void RemoveAll() => m_items.Clear();
        public void Update() { }
        public void FitAll() { }
        public void SetBkColor(System.Drawing.Color color) { }
        public void SyncPositionBy(System.IntPtr hwnd) { }
        public void AddObject(McObjectId id) => m_items.Add(id);
        public void AddCustom(List<EntityGeometry> items) => m_items.AddRange(items);
        public McCxImage GetImage() => null;
    }
}

namespace Pelvira.Projects
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Pelvira.DatabaseServices;

    // The project tree is the engine's: the stand-in keeps it in memory (For021's nodes and children,
    // Members.B's projects); an insertion binds a node to a drawn object through an object node.
    public partial class McPrjNode
    {
        internal readonly List<McInsertionNode> m_insertions = new List<McInsertionNode>();

        public static Guid XType => typeof(McPrjNode).GUID;
        public McPrjNode Parent => m_parentNode;
        /// <summary>Takes the node, with what hangs on it, out of the tree.</summary>
        public void Erase(bool withChildren) { m_parentNode?.m_childNodes.Remove(this); m_parentNode = null; }
        public List<McInsertionNode> GetInsertions(bool all) => new List<McInsertionNode>(m_insertions);
        /// <summary>The child of that type, made when there is none.</summary>
        public McPrjNode GetOrCreateChild(string name) => GetChildNode(name) ?? Create(name);
        public McPrjNode SelectSingleNode(string query, bool deep) => SelectNodes(query, deep).FirstOrDefault();
        public void SetAdapterCLSID(Guid clsid) { }
    }

    public partial class McProject
    {
        /// <summary>The project itself or the node under it with that id.</summary>
        public McPrjNode GetNode(Guid id) => ID.ToGuid() == id ? this : SelectNodes(null, true).Find(n => n.ID.ToGuid() == id);
        public McPrjNode GetNode(McObjectId id) => GetNode(id.ToGuid());
        /// <summary>The project's root node of that name, made on the first ask that creates.</summary>
        public McPrjNode GetRootNode(string name, bool create) => create ? GetOrCreateChild(name) : GetChildNode(name);
    }

    public partial class McInsertionNode
    {
        internal McPrjNode m_owner;
        McObjNode m_object;

        public static Guid XType => typeof(McInsertionNode).GUID;
        public McPrjNode Parent => m_owner;
        public McDocument GetDocument(bool open, bool activate) => m_object?.m_entity.m_ownerDoc;
        public List<McObjectId> GetObjectIDs() => GetObjects().ConvertAll(o => o.GetDBObjectID(false));
        public List<McObjNode> GetObjects() => m_object == null ? new List<McObjNode>() : new List<McObjNode> { m_object };
        /// <summary>Binds the drawn object: its node here is the object's ProjectNode.</summary>
        public bool SetObject(McDbEntity ent) { if (ent != null) ent.ProjectNode = m_object = new McObjNode(0) { m_owner = this, m_entity = ent }; return ent != null; }
    }

    public partial class McObjNode
    {
        internal McInsertionNode m_owner;
        internal McDbEntity m_entity;

        public static Guid XType => typeof(McObjNode).GUID;
        public McInsertionNode Parent => m_owner;
        /// <summary>The bound object's id while it is in a document; null once it is erased.</summary>
        public McObjectId GetDBObjectID(bool openDocument) => m_entity.m_ownerDoc == null ? McObjectId.Null : m_entity.ID;
    }

    public partial class McProjectCtrl
    {
        /// <summary>How the application's side bar shows a sub-window under its name (its stand-in, the host, sets it).</summary>
        internal static Action<string, IMgdProjectSubWindow> ShowSubWindow;

        public void SetSubWindow(string name, IMgdProjectSubWindow window) => ShowSubWindow?.Invoke(name, window);
    }

    public sealed partial class McProjectManager
    {
        /// <summary>The project side bar, once the application has made it.</summary>
        internal static McProjectCtrl SideBar;

        public static McProjectCtrl GetSideBar() => SideBar;
    }
}

namespace Pelvira.Symbols
{
    public partial class McUMarker
    {
        /// <summary>Reads the marker stored in the engineering database: none in the stand-in.</summary>
        public bool LoadFromBase(long id) => false;
    }
}

namespace Renlelia.PlacingService
{
    using System;
    using System.Collections.Generic;
    using Pelvira;

    /// <summary>The placing-rules service of the application: it marks objects by its rules (none here).</summary>
    public static class PlacingService
    {
        public static void InitializeExternalTypesForRules(Type[] types) { }
        public static IDictionary<McObjectId, IDictionary<long, McObjectId>> MarkObjects(Dictionary<McObjectId, IEnumerable<KeyValuePair<long, McObjectId>>> markers) => new Dictionary<McObjectId, IDictionary<long, McObjectId>>();
    }
}

namespace Pelvira
{
    using System;

    /// <summary>Class ids of the engine's own object types (engine data: none in the stand-in).</summary>
    public static class ObjectTypes
    {
        public static readonly Guid McPolyline = Guid.Empty;
        public static readonly Guid McAreaEntity = Guid.Empty;
        public static readonly Guid McContourEntity = Guid.Empty;
        public static readonly Guid McNativeLongObject = Guid.Empty;
    }

    public sealed partial class McSerializationInfo
    {
        /// <summary>GetValue with the variable passed by ref: the typed GetValue(name, out T) of its type.</summary>
        public bool GetValue<T>(string name, ref T value)
        {
            var mi = typeof(McSerializationInfo).GetMethod("GetValue", new[] { typeof(string), typeof(T).MakeByRefType() });
            var args = new object[] { name, null };
            if (mi == null || !(bool)mi.Invoke(this, args))
                return false;
            value = (T)args[1];
            return true;
        }
    }
}

namespace Pelvira.CustomObjectBase
{
    /// <summary>What a TryModify announces: nothing in particular (kNone).</summary>
    public enum ModifyFlags : uint { kNone = 0 }

    public partial class McCustomBase
    {
        public void TryModify(ModifyFlags flags) => TryModify((uint)flags);
    }
}

namespace Pelvira.DatabaseServices
{
    using System;
    using System.Linq;
    using Pelvira.CustomObjectBase;
    using Pelvira.Geometry;

    public partial class InputJig
    {
        /// <summary>GetPoint with a rubber line from a base point.</summary>
        public InputResult GetPoint(string prompt, Point3d basePoint) => ReadPoint(prompt);

        /// <summary>
        /// Asks for a point on the application's command line ("x,y" or "x,y,z"), or for an object by its
        /// handle ("0x1F": the cursor on that object): the jig's MouseMove sees it as the cursor, then the
        /// result holds it. An empty answer is Enter, anything else Cancel.
        /// </summary>
        internal InputResult ReadPoint(string prompt)
        {
            Console.Write(prompt + " ");
            string line = Console.In.ReadLine();
            if (line != null && line.StartsWith("0x") && long.TryParse(line.Substring(2), System.Globalization.NumberStyles.HexNumber, null, out long handle)
                && !McObjectId.FromHandle(handle).IsNull)
            {
                var picked = new InputEventArgs { ObjectId = McObjectId.FromHandle(handle) };
                MouseMove?.Invoke(this, picked);
                return new InputResult(0.0, this, 0) { ObjectId = picked.ObjectId };
            }
            double[] xyz = (line ?? "").Split(',').Select(t => double.TryParse(t, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double v) ? v : double.NaN).ToArray();
            if (xyz.Length < 2 || xyz.Length > 3 || xyz.Any(double.IsNaN))
                return new InputResult(0.0, this, line == "" ? 1 : -1);
            var pnt = new Point3d(xyz[0], xyz[1], xyz.Length > 2 ? xyz[2] : 0.0);
            MouseMove?.Invoke(this, new InputEventArgs { Point = pnt, RawPoint = pnt });
            return new InputResult(0.0, this, 0) { Point = pnt, RawPoint = pnt };
        }
    }
}

namespace Pelvira.DatabaseServices
{
    using System;
    using System.Linq;
    using Pelvira.CustomObjectBase;

    public static partial class McObjectManager
    {
        /// <summary>Selects one object of the given type.</summary>
        public static McObjectId SelectObject(string prompt, Guid type) =>
            SelectObjects(prompt).FirstOrDefault(id => id.GetObject() is McCustomBase o && McCustomBase.GetTypeID(o.GetType()) == type);
    }
}
