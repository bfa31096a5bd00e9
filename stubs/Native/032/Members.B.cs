// Stand-in for the native halves of 032's partial classes (members the native engine compiled): plain members
// with the signatures of their call sites, doing nothing and returning default. Generated from the call sites.
#pragma warning disable
internal unsafe partial class AngularDimensionHandle
{
    internal void ahmq() { }
}
internal unsafe partial class ArcDimensionHandle
{
    internal void ahms() { }
}
internal unsafe partial class DiametralDimensionHandle
{
    internal void ahmo() { }
}
internal unsafe partial class DimensionHandle
{
    internal void ahmg() { }
}
internal unsafe partial class DimNumberHandle
{
    internal void ajps() { }
}
internal unsafe partial class DimStyleHandle
{
    internal void ahme() { }
}
internal unsafe partial class EntityRoughnessHandle
{
    internal void ajpy() { }
}
internal unsafe partial class EntitySurfHandle
{
    internal void ajpw() { }
}
internal unsafe partial class GradientHandle
{
    internal void ajpu() { }
}
internal unsafe partial class HoleFillHandle
{
    internal void ajqc() { }
}
internal unsafe partial class HugeRadialDimensionHandle
{
    internal void ahmm() { }
}
internal unsafe partial class LinearDimensionHandle
{
    internal void ahmi() { }
}
internal unsafe partial class Module1
{
    internal static bool OptionBit1Flag1;
    internal static bool OptionBit0Flag1;
    internal static bool OptionBit2Flag1;
    internal static bool OptionBit1Flag2;
    internal static bool OptionBit0Flag2;
    internal static bool OptionBit2Flag2;
    internal static bool OptionBit0Flag3;
    internal static bool OptionBit2Flag3;
    internal static bool OptionBit0Flag4;
    internal static bool OptionBit2Flag4;
    internal static bool OptionBit1Flag3;
    internal static bool OptionBit0Flag5;
    internal static bool OptionBit2Flag5;
    internal static bool OptionBit1Flag4;
    internal static bool OptionBit0Flag6;
    internal static bool OptionBit2Flag6;
    internal static object VariantToObject(global::MCSVariant* a0, global::System.ComponentModel.TypeConverter a1) { return default; }
    internal static bool OptionBit1Flag5;
    internal static bool OptionBit0Flag7;
    internal static bool OptionBit2Flag7;
    internal static void delete(void* a0) { }
    internal static bool OptionBit1Flag6;
    internal static bool OptionBit0Flag8;
    internal static bool OptionBit2Flag8;
    internal static bool gft;
    internal static bool gfw;
    internal static bool gfy;
    internal static bool gmz;
    internal static bool gnc;
    internal static bool gne;
    internal static bool gqw;
    internal static bool gqz;
    internal static bool grb;
    internal static bool gsb;
    internal static bool gsd;
    internal static bool gxj;
    internal static bool gyi;
    internal static bool gyk;
    internal static bool hez;
    internal static bool hfc;
    internal static bool hfe;
    internal static bool arrOptionsBit1;
    internal static bool arrOptionsBit0;
    internal static bool arrOptionsBit2;
    internal static bool arrOptionsBit0Alt;
    internal static bool arrOptionsBit2Alt;
    internal static uint gDwMainThreadID;
    internal static bool jhu;
    internal static bool jhx;
    internal static bool jhz;
    internal static global::Pelvira.McObjectId[] ReadObjectIdArray(global::mcsWorkIDArray* a0, int a1) { return default; }
    internal static bool jre;
    internal static bool jrh;
    internal static bool jrj;
    internal static bool jww;
    internal static bool jwz;
    internal static bool jxb;
    internal static bool kaq;
    internal static bool kat;
    internal static bool kav;
    internal static bool kdy;
    internal static bool keb;
    internal static bool ked;
    internal static bool arrayOptionBit1A;
    internal static bool arrayOptionBit0A;
    internal static bool arrayOptionBit2A;
    internal static bool arrayOptionBit1B;
    internal static bool arrayOptionBit0B;
    internal static bool arrayOptionBit2B;
    internal static bool arrayOptionBit1C;
    internal static bool arrayOptionBit0C;
    internal static bool arrayOptionBit2C;
    internal static bool arrayOptionBit0D;
    internal static bool arrayOptionBit2D;
    internal static bool arrayOptionBit1E;
    internal static bool arrayOptionBit0E;
    internal static bool arrayOptionBit2E;
    internal static bool arrayOptionBit1F;
    internal static bool arrayOptionBit0F;
    internal static bool arrayOptionBit2F;
    internal static bool arrayOptionBit1G;
    internal static bool arrayOptionBit0G;
    internal static bool arrayOptionBit2G;
    internal static bool arrayOptionBit0H;
    internal static bool arrayOptionBit2H;
    internal static bool arrayOptionBit1L;
    internal static bool arrayOptionBit0L;
    internal static bool arrayOptionBit2L;
    internal static bool arrayOptionBit1I;
    internal static bool arrayOptionBit0I;
    internal static bool arrayOptionBit2I;
    internal static bool arrayOptionBit1J;
    internal static bool arrayOptionBit0J;
    internal static bool arrayOptionBit2J;
    internal static bool arrayOptionBit1K;
    internal static bool arrayOptionBit0K;
    internal static bool msv;
    internal static bool nxc;
    internal static bool nxf;
    internal static bool nxh;
    internal static int ppr;
    internal static bool pmq;
    internal static bool pvk;
    internal static bool psk;
    internal static bool qpz;
    internal static bool qqc;
    internal static bool qqg;
    internal static bool qzv;
    internal static bool qzy;
    internal static bool rac;
    internal static bool reh;
    internal static bool rek;
    internal static bool reo;
    internal static bool firstOptionFlag;
    internal static bool secondOptionFlag;
    internal static bool unitOptionBit1;
    internal static bool unitOptionBit0;
    internal static bool unitOptionBit2;
    internal static bool hookOptionBit1;
    internal static bool hookOptionBit0;
    internal static bool hookOptionBit2;
    internal static bool caz;
    internal static bool cbg;
    internal static bool cbn;
    internal static bool cll;
    internal static bool clo;
    internal static bool clq;
    internal static bool ctj;
    internal static bool cuv;
    internal static bool cux;
}
internal unsafe partial class NativeContourBuilderRef
{
    internal void ReleasePointer() { }
}
internal unsafe partial class NativeCutterRef
{
    internal void ReleasePointer() { }
}
internal unsafe partial class NativeGeometryBuilderRef
{
    internal void ReleasePointer() { }
}
internal unsafe partial class NativeHoledAreaCutterRef
{
    internal void ReleasePointer() { }
}
internal unsafe partial class NativeInObjectPainterRef
{
    internal void ReleasePointer() { }
}
internal unsafe partial class NativeMechWizardRef
{
    internal void ReleasePointer() { }
}
internal unsafe partial class OrdinateDimensionHandle
{
    internal void ahmu() { }
}
namespace Pelvira.AplicationServices
{
    public static unsafe partial class McParamManager
    {
        internal static object _GetParam(int a0, global::Pelvira.Standarts a1) { return default; }
        public static bool SetParam(object a0, int a1, global::Pelvira.Standarts a2) { return default; }
    }
}
namespace Pelvira.DatabaseServices.Constraints
{
    public sealed unsafe partial class ConstraintInfo
    {
        internal global::Pelvira.Geometry.Point3d PointDimPosition { get; set; }
    }
}
namespace Pelvira.DatabaseServices.Constraints
{
    public sealed unsafe partial class Constraints2D
    {
        public global::Pelvira.McObjectId AddConstraint(global::Pelvira.DatabaseServices.Constraints.ConstraintInfo a0, bool a1, bool a2) { return default; }
        public bool ApplyAllConstraints(bool a0, bool a1) { return default; }
    }
}
namespace Pelvira.DatabaseServices.Constraints
{
    public sealed unsafe partial class Constraints3D
    {
        internal static bool ApplyConsrtaints(bool a0) { return default; }
    }
}
namespace Pelvira.DatabaseServices.DocumentVariables
{
    public sealed unsafe partial class DocumentVariablesManager
    {
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetAllVariables(global::Pelvira.DatabaseServices.DocumentVariables.DocumentVariableType a0) { return default; }
        public bool SetVariableValue(global::Pelvira.McObjectId a0, double a1, bool a2) { return default; }
        public global::Pelvira.McObjectId AddVariable(string a0, double a1) { return default; }
        public bool DeleteVariable(global::Pelvira.McObjectId a0, global::Pelvira.DatabaseServices.DocumentVariables.DeletionMethod a1) { return default; }
        public bool EvaluateAllVariables(bool a0) { return default; }
    }
}
namespace Pelvira.DatabaseServices
{
    public unsafe partial class InputEventArgs
    {
        internal InputEventArgs(global::EM_Entity* a0, global::Pelvira.DatabaseServices.InputJig a1) { m_Owner = a1; m_bAccept = true; }
    }
    public unsafe partial class InputJig
    {
        public static bool CustomInput(global::Pelvira.McObjectId a0, global::Pelvira.McObjectComplexId a1, bool a2, bool a3) { return default; }
        // A point is asked on the command line. A jig without a prompt (one that only keeps the
        // application's loop running under a modeless window) has nothing to ask: it serves the
        // windows' messages until Terminate ends it or no window is shown, and ends as Cancel.
        public global::Pelvira.DatabaseServices.InputResult GetPoint(string a0)
        {
            if (a0 != null)
                return ReadPoint(a0);
            m_terminated = false;
            while (!m_terminated && global::System.Linq.Enumerable.Any(global::System.Linq.Enumerable.Cast<global::System.Windows.Forms.Form>(global::System.Windows.Forms.Application.OpenForms), f => f.Visible))
            {
                global::System.Windows.Forms.Application.DoEvents();
                global::System.Threading.Thread.Sleep(10);
            }
            return new global::Pelvira.DatabaseServices.InputResult(0.0, this, -1);
        }
        internal bool m_terminated;
        public global::Pelvira.DatabaseServices.InputResult GetAngle(string a0) { return default; }
        public global::Pelvira.DatabaseServices.InputResult GetDistance(string a0) { return default; }
        public bool GetRealNumber(string a0, out double a1, double a2) { a1 = default; return default; }
    }
}
namespace Pelvira.DatabaseServices
{
    public unsafe partial class McDbEntity
    {
        public byte[] SerializeToBytes(bool a0) { return default; }
        public static global::Pelvira.DatabaseServices.McDbEntity DeserializeNewFromBytes(byte[] a0, out global::System.Collections.Generic.List<global::Pelvira.DatabaseServices.McDbEntity> a1) { a1 = default; return default; }
    }
}
namespace Pelvira.DatabaseServices
{
    public unsafe partial class McDbObject
    {
        public object Clone(bool a0) { return default; }
    }
}
namespace Pelvira.DatabaseServices
{
    public unsafe partial class McDocument
    {
        public global::Pelvira.DatabaseServices.McDocument CreateSheet(string a0) { return default; }
        public int RepairBlockName(string a0, char a1, long a2, global::Pelvira.DatabaseServices.McDocument.BlockNameRepairMode a3, out string a4) { a4 = default; return default; }
        public global::Pelvira.DatabaseServices.Constraints.Constraints2D Get2dConstraintsManager(global::Pelvira.DatabaseServices.Constraints.Constraint2dNetType a0, global::Pelvira.McObjectId a1, global::Pelvira.Geometry.Plane3d a2) { return default; }
        internal global::Pelvira.DatabaseServices.Constraints.Constraints2D Get2dConstraintsManager(global::Pelvira.DatabaseServices.Constraints.Constraint2dNetType a0, global::Pelvira.McObjectId a1, void* a2) { return default; }
        public global::Pelvira.DatabaseServices.DocumentVariables.DocumentVariablesManager GetDocumentVariablesManager(global::Pelvira.DatabaseServices.Constraints.Constraint2dNetType a0) { return default; }
    }
}
namespace Pelvira.DatabaseServices
{
    public unsafe partial class McLayer
    {
        internal McLayer(global::IMcLayer* a0) { }
    }
}
namespace Pelvira.DatabaseServices
{
    public unsafe partial struct ReferenceInfo
    {
        public bool EditFormula(global::System.IntPtr a0) { return default; }
    }
}
namespace Pelvira.DatabaseServices
{
    public unsafe partial class ReferenceInfoCollection
    {
        internal void Init(global::McRefEntryMap* a0) { }
    }
}
namespace Pelvira.DatabaseServices.StandardObjects
{
    public unsafe partial class DbCircArc
    {
        internal global::Pelvira.Geometry.CircArc3d Arc { get; set; }
    }
}
namespace Pelvira.DatabaseServices.StandardObjects
{
    public unsafe partial class DbCircle
    {
        internal global::Pelvira.Geometry.CircArc3d Arc { get; set; }
    }
}
namespace Pelvira.DatabaseServices.StandardObjects
{
    public unsafe partial class DbEllipticArc
    {
        internal global::Pelvira.Geometry.EllipArc3d EllipArc { get; set; }
    }
}
namespace Pelvira.DatabaseServices.StandardObjects
{
    public unsafe partial class DbPolyline
    {
        public global::Pelvira.Geometry.Polyline3d Polyline { get; set; }
    }
}
namespace Pelvira.DatabaseServices.StandardObjects
{
    public unsafe partial class DbSpline
    {
        public global::Pelvira.Geometry.NurbCurve3d Spline { get; set; }
    }
}
namespace Pelvira.DatabaseServices.StandardObjects
{
    public unsafe partial class DbText
    {
        internal global::Pelvira.Geometry.TextGeom Text { get; set; }
    }
}
namespace Pelvira.DatabaseServices.StandardObjects
{
    public unsafe partial class McBlockRef
    {
        internal void SetOrderAsmObjBefore(global::Pelvira.McObjectId a0, bool a1) { }
    }
}
namespace Pelvira.DataServices
{
    public unsafe partial class Connection
    {
        public global::Pelvira.DataServices.Folder GetRoot(string a0, bool a1) { return default; }
        public global::Pelvira.DataServices.Element ShowCreateElementDialog(global::System.IntPtr a0, string a1, string a2) { return default; }
        public global::Pelvira.DataServices.Element ShowCreateElementDialog(global::System.Windows.Forms.IWin32Window a0, string a1, string a2) { return default; }
        public global::System.Collections.Generic.ICollection<global::Pelvira.DataServices.Element> ShowElementBrowseDialog(global::Pelvira.DataServices.ElementFilter a0, global::System.Windows.Forms.IWin32Window a1) { return default; }
        public global::Pelvira.DataServices.Folder ShowFolderBrowseDialog(string a0, string a1, global::System.Windows.Forms.IWin32Window a2) { return default; }
    }
}
namespace Pelvira.DataServices
{
    public unsafe partial class Element
    {
        public string Name { get; set; }
    }
}
namespace Pelvira.DataServices
{
    public unsafe partial class Folder
    {
        public string Name { get; set; }
    }
}
namespace Pelvira.Projects
{
    public unsafe partial class McBasePrjNode
    {
        public global::System.Collections.Generic.List<global::Pelvira.Projects.McNodeGroup> GroupedBy(string a0) { return default; }
    }
}
namespace Pelvira.Projects
{
    public unsafe partial class McInsertionNode
    {
        internal McInsertionNode(global::IMcInsertionNode* a0) { }
        internal McInsertionNode(int a0) { }
    }
}
namespace Pelvira.Projects
{
    public unsafe partial class McObjNode
    {
        internal McObjNode(int a0) { }
        internal McObjNode(global::IMcObjNode* a0) { }
    }
}
namespace Pelvira.Projects
{
    public unsafe partial class McPrjNode
    {
        public global::Pelvira.Projects.McInsertionNode CreateInsertion(string a0) { var ins = new global::Pelvira.Projects.McInsertionNode(0) { m_owner = this }; m_insertions.Add(ins); return ins; }
        public bool SetObject(global::Pelvira.DatabaseServices.McDbEntity a0, int a1, string a2) { return default; }
        public bool SetObjects(global::System.Collections.Generic.ICollection<global::Pelvira.McObjectId> a0, string a1) { return default; }
        internal global::Pelvira.Projects.McObjNode GetFirstObjectNode(int a0) { return default; }
        public global::System.Collections.Generic.List<global::Pelvira.Projects.McNodeGroup> GetGroups(string a0, bool a1) { return default; }
        public global::Pelvira.Projects.McNodeGroup GetGroup(string a0, string a1) { return default; }
    }
}
namespace Pelvira.Projects
{
    public unsafe partial class McProject
    {
        internal McProject(global::IMcProject* a0) { }
    }
}
namespace Pelvira.Projects
{
    public sealed unsafe partial class McProjectManager
    {
        // The engine's projects: here one a document and root name, kept in memory, made on the first ask
        // whose type makes one (Auto/MgdProject or CreateNew, the bits 1 and 8).
        static readonly global::System.Collections.Generic.Dictionary<string, global::Pelvira.Projects.McProject> s_projects = new global::System.Collections.Generic.Dictionary<string, global::Pelvira.Projects.McProject>();
        public static global::Pelvira.Projects.McProject GetProject(global::Pelvira.DatabaseServices.McDocument a0, global::Pelvira.Projects.McProjectManager.GetPrjType a1, string a2, string a3)
        {
            a0 = a0 ?? global::Pelvira.DatabaseServices.McDocumentsManager.GetActiveDoc();
            string key = a0?.ID + "|" + a2;
            if (a0 != null && !s_projects.ContainsKey(key) && ((int)a1 & 9) != 0)
                s_projects[key] = new global::Pelvira.Projects.McProject(null);
            return s_projects.TryGetValue(key, out var prj) ? prj : null;
        }
    }
}
namespace Pelvira.Services
{
    public unsafe partial class ContourBuilder
    {
        public global::Pelvira.Geometry.Polyline3d GetOuterContour(global::System.Collections.Generic.ICollection<global::Pelvira.Geometry.EntityGeometry> a0, double a1) { return default; }
        public global::System.Collections.Generic.List<global::Pelvira.Geometry.Polyline3d> GetOuterContours(global::System.Collections.Generic.ICollection<global::Pelvira.Geometry.EntityGeometry> a0, double a1) { return default; }
        public global::Pelvira.Geometry.Polyline3d GetInnerContour(global::Pelvira.Geometry.Point3d a0, global::System.Collections.Generic.ICollection<global::Pelvira.Geometry.EntityGeometry> a1, double a2) { return default; }
        public global::Pelvira.Geometry.Polyline3d GetInnerContourByPoint(global::Pelvira.Geometry.Point3d a0, double a1) { return default; }
    }
}
namespace Pelvira.Services
{
    public sealed unsafe partial class ContourBuildEventArgs
    {
        internal ContourBuildEventArgs(global::McGePoint3d* a0, global::CHoledAreaArray* a1) { }
    }
}
namespace Pelvira.Services
{
    public unsafe partial class CutterParameters
    {
        internal void Init(global::CutterParams* a0) { }
    }
}
namespace Pelvira.Services
{
    public sealed unsafe partial class FirstContourPointSelectedEventArgs
    {
        internal FirstContourPointSelectedEventArgs(global::McGePoint3d* a0) { }
    }
}
namespace Pelvira.Services
{
    public sealed unsafe partial class FirstContourPointSelectingEventArgs
    {
        internal FirstContourPointSelectingEventArgs(global::McGePoint3d* a0) { }
    }
}
namespace Pelvira.Services
{
    public unsafe partial class McHoledAreaCutter
    {
        internal global::System.Collections.Generic.ICollection<global::Pelvira.McObjectId> GetInsideEntities(global::Pelvira.Symbols.LocationLoops a0, global::Pelvira.DatabaseServices.ObjectFilter a1, global::Pelvira.Services.CutterParameters a2, bool a3) { return default; }
    }
}
internal unsafe partial class PtBaseWallHandle
{
    internal void ajqw() { }
}
internal unsafe partial class PtObjectHandle
{
    internal void ajqu() { }
}
internal unsafe partial class RadialDimensionHandle
{
    internal void ahmk() { }
}
internal unsafe partial class RoomHandle
{
    internal void ajqs() { }
}
internal unsafe partial class SpecLeaderHandle
{
    internal void ajqo() { }
}
internal unsafe partial class SpecNativeHandle
{
    internal void ajqq() { }
}
internal unsafe partial class SpecObjectHandle
{
    internal void ajqm() { }
}
internal unsafe partial class TextStyleHandle
{
    internal void ahmc() { }
}
internal unsafe partial class WeldJointHandle
{
    internal void ajqa() { }
}
internal unsafe partial class Module1
{
    internal static void McsCoreDisposeObject(global::IDBTable* a0, uint a1) { }
    internal static void McsCoreDisposeObject(global::IDBDocument* a0, uint a1) { }
    internal static void McsCoreDisposeObject(global::IDBElement* a0, uint a1) { }
    internal static void McsCoreDisposeObject(global::IDBFolder* a0, uint a1) { }
    internal static void SetElementInfo(global::IDBObjectContainer* a0, global::IDBElement* a1) { }
}
namespace Pelvira.ApplicationServices
{
    public static unsafe partial class McNativeGate
    {
        // The managed document knows its objects: an id is of a kind when its object or the object its primitive draws is.
        public static bool QuickKindOf(global::Pelvira.McObjectId a0, global::System.Guid a1)
        {
            global::Pelvira.McObject obj = global::Pelvira.DatabaseServices.McObjectManager.FindObject(a0);
            return obj != null && (obj.IsKindOf(a1) || ((obj as global::Pelvira.DatabaseServices.McDbEntity)?.Entity?.IsKindOf(a1) ?? false));
        }
    }
}
namespace Pelvira.Services
{
    public unsafe partial class McContourBuilder
    {
        internal global::Pelvira.Services.ContourBuildMethod GetLastMethod() { return default; }
        // The engine asks the user for the contour; here its corners are typed on the command line until
        // Enter, and they close into the outer loop (none for fewer than three).
        public virtual global::Pelvira.Symbols.LocationLoops BuildContour(global::Pelvira.Services.ContourBuildMethod a0)
        {
            var input = new global::Pelvira.DatabaseServices.InputJig();
            var outline = new global::Pelvira.Geometry.Polyline3d();
            global::Pelvira.DatabaseServices.InputResult res;
            while ((res = input.ReadPoint("Contour point")).Result == global::Pelvira.DatabaseServices.InputResult.ResultCode.Normal)
                outline.Points.Add(res.Point);
            if (outline.Points.Count < 3)
                return null;
            outline.SetClosed(true);
            return new global::Pelvira.Symbols.LocationLoops(outline);
        }
        public virtual global::System.Collections.Generic.List<global::Pelvira.Symbols.LocationLoops> BuildContours(global::Pelvira.Services.ContourBuildMethod a0) { return default; }
    }
}
namespace Pelvira
{
    public unsafe partial class McProperties
    {
        // The engine keeps an object's properties; here each set is a table of values on the object
        // (an entity's primitive shares the entity's), and a property exists once it has a value.
        internal global::System.Collections.Generic.Dictionary<string, object> Values
        {
            get
            {
                global::Pelvira.McPropertySource owner = (m_pPtr as global::Pelvira.DatabaseServices.McDbEntity)?.m_entity ?? m_pPtr;
                if (owner == null)
                    return new global::System.Collections.Generic.Dictionary<string, object>();
                if (!owner.m_propertyValues.TryGetValue(m_iPropType, out var values))
                    owner.m_propertyValues[m_iPropType] = values = new global::System.Collections.Generic.Dictionary<string, object>();
                return values;
            }
        }
        public global::System.Collections.Generic.List<global::Pelvira.McProperty> GetProps()
        {
            var props = new global::System.Collections.Generic.List<global::Pelvira.McProperty>();
            foreach (string name in Values.Keys)
                props.Add(new global::Pelvira.McProperty(name, this));
            return props;
        }
        // A project node keeps the engine's variants: an unsigned number comes back as int.
        public object this[string name] { get { return Values.TryGetValue(name, out object value) ? value : null; } set { Values[name] = value is uint u && m_pPtr is global::Pelvira.Projects.McBasePrjNode ? (int)u : value; } }
    }

    public partial class McPropertySource
    {
        internal readonly global::System.Collections.Generic.Dictionary<mcsPropertyType, global::System.Collections.Generic.Dictionary<string, object>> m_propertyValues = new global::System.Collections.Generic.Dictionary<mcsPropertyType, global::System.Collections.Generic.Dictionary<string, object>>();
    }
}
