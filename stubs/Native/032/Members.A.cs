// Stand-in for the native halves of 032's wrapper classes (tables, 3D features, sketches, symbols,
// grips, specifications...): the members their managed halves call, which the native engine held.
// Plain: they do nothing and return default (GetFEVGeometry: an empty geometry, no face/edge/vertex is known here). Generated from the call sites, then typed by hand.
#pragma warning disable
using Pelvira.Geometry;
partial class BaseLeaderComPtr
{
    internal unsafe void op_Assign(global::IMcBaseLeader* a0) { }
}
namespace Pelvira.ApplicationServices
{
    partial class McTabManager
    {
        public unsafe bool Show(global::Pelvira.DataServices.IMgdBaseDialog a0, bool a1) { return default; }
    }
}
namespace Pelvira.Architecture
{
    partial class McPTWallObjectBase
    {
        internal unsafe McPTWallObjectBase(global::IMcPTWindow* a0) { m_pPtr = (global::IMcObject*)a0; }
        internal unsafe McPTWallObjectBase(global::_GUID a0, long a1) { }
    }
}
namespace Pelvira.CustomObjectBase
{
    partial class GeometryBuilder
    {
        public unsafe bool Draw3dImage(global::Pelvira.Graphics.McCxImage a0, global::System.Drawing.Color a1, global::System.Drawing.Color a2) { return default; }
        public unsafe void DrawLine(global::Pelvira.Geometry.Point3d a0, global::Pelvira.Geometry.Point3d a1, double a2, int a3) { }
    }
}
namespace Pelvira.CustomObjectBase
{
    partial class McBaseGrip
    {
        internal unsafe McBaseGrip(global::Pelvira.Geometry.Point3d a0) { }
        internal unsafe McBaseGrip(int a0, global::Pelvira.Geometry.Point3d a1) { }
    }
}
namespace Pelvira.CustomObjectBase
{
    partial class McContourSmartGrip<T>
    {
        public global::Pelvira.Geometry.Vector3d Direction { get; set; }
        public global::Pelvira.CustomObjectBase.McSmartGrip<T>.GetCycleModeDelegate OnGetCycleMode { get; set; }
        public global::Pelvira.CustomObjectBase.McSmartGrip<T>.GetCycleModesDelegate OnGetCycleModes { get; set; }
    }
}
namespace Pelvira.CustomObjectBase
{
    partial class McCustomBase
    {
        public unsafe void OnDeserializedInternalMethod(global::System.Runtime.Serialization.StreamingContext a0) { }
    }
}
namespace Pelvira.CustomObjectBase
{
    partial class McSmartGrip<T>
    {
        internal unsafe McSmartGrip(int a0, global::Pelvira.Geometry.Point3d a1, global::Pelvira.CustomObjectBase.McBaseGrip.GripAppearance a2, double a3, string a4, global::Pelvira.CustomObjectBase.McSmartGrip<T>.MoveGripDelegate a5) { }
    }
}
namespace Pelvira.CustomObjectBase.Serialization
{
    partial class McSurrogateSelector
    {
        public static unsafe void SetObjectDataForType(object a0, global::System.Type a1, global::System.Runtime.Serialization.SerializationInfo a2, global::System.Runtime.Serialization.StreamingContext a3) { }
    }
}
namespace Pelvira.DatabaseServices
{
    partial class McCdEntity
    {
        protected internal McCdEntity() { }
        internal unsafe McCdEntity(IMcCdEntity* a0) { m_pPtr = (global::IMcObject*)a0; }
    }
}
namespace Pelvira.Geometry.UI
{
    partial class HatchPropertiesEditor
    {
        public static unsafe bool ShowDialog(global::Pelvira.Geometry.EntityGeometry a0, global::System.Windows.Forms.IWin32Window a1, global::Pelvira.Geometry.UI.HatchPropertiesEditor.Fields a2, global::Pelvira.Geometry.UI.HatchPropertiesEditor.Fields a3) { return default; }
    }
}
namespace Pelvira.Mc3D
{
    partial class ArrayFeature
    {
        public unsafe void AddObject(global::Pelvira.McObjectId a0, bool a1) { }
        public unsafe global::Pelvira.Geometry.Matrix3d GetItemTransform(int a0, int a1) { return default; }
    }
}
namespace Pelvira.Mc3D
{
    partial class DrawingView
    {
        public bool AlignOnParent { get; set; }
        public unsafe void AppendChild(global::Pelvira.McObjectId a0) { }
        public global::Pelvira.Mc3D.DrawingView.ViewDirectionType DirectionType { get; set; }
        public bool IsSlice { get; set; }
        public global::Pelvira.McObjectId ParentViewID { get; set; }
        public global::Pelvira.Geometry.Plane3d ProjPlane { get; set; }
        public global::Pelvira.McObjectId SectionID { get; set; }
        public unsafe void Set3dEntsIds(global::System.Collections.Generic.List<global::Pelvira.McObjectId> a0, bool a1) { }
        public unsafe void SetIsSection(bool a0) { }
        public global::Pelvira.Geometry.Plane3d ViewPlane { get; set; }
    }
}
namespace Pelvira.Mc3D
{
    partial class ExtrudeAlongPathFeature
    {
        public global::Pelvira.McObjectId ProfileID { get; set; }
        public unsafe void SetPath(global::System.Collections.Generic.ICollection<global::Pelvira.DatabaseServices.McGeomParam> a0) { }
    }
}
namespace Pelvira.Mc3D
{
    partial class ExtrudeFeature
    {
        public double Angle { get; set; }
        public global::Pelvira.Mc3D.FeatureExtentDirection Direction { get; set; }
        public double Distance { get; set; }
        public global::Pelvira.McObjectId ProfileID { get; set; }
    }
}
namespace Pelvira.Mc3D
{
    partial class FeatureEntity
    {
        public unsafe bool DoesStartNewBody() { return default; }
    }
}
namespace Pelvira.Mc3D
{
    partial class HistoryItem
    {
        public unsafe bool CanAcceptTransform(bool a0) { return default; }
        public unsafe global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetDependsOn(bool a0, bool a1) { return default; }
        public unsafe bool SetOrderAsmObjBefore(global::Pelvira.McObjectId a0, bool a1) { return false; }
        public unsafe bool SetOrderObjBefore(global::Pelvira.McObjectId a0, bool a1) { return false; }
        public unsafe bool Suppress(bool a0) { return default; }
        public unsafe bool Unsuppress(bool a0) { return default; }
    }
}
namespace Pelvira.Mc3D
{
    partial class IppDefinition
    {
        public global::Pelvira.McObjectId FirstPartID { get; set; }
        public unsafe bool GetDepth(out double a0, int a1, int a2, int a3) { a0 = default; return default; }
        public unsafe global::Pelvira.hresult GetPosition(out global::Pelvira.Geometry.Matrix3d a0, int a1, int a2) { a0 = default; return default; }
        public global::Pelvira.McObjectId TargetPlaneId { get; set; }
    }
}
namespace Pelvira.Mc3D
{
    partial class LoftFeature
    {
        public unsafe void AddSection(global::Pelvira.McObjectId a0) { }
        public global::Pelvira.McObjectId ProfileID { get; set; }
        public unsafe bool SetGuideRailsParams(int a0, global::System.Collections.Generic.ICollection<global::Pelvira.DatabaseServices.McGeomParam> a1) { return default; }
        public unsafe bool SetGuideRailsParams(int a0, global::System.Collections.Generic.List<global::Pelvira.DatabaseServices.McGeomParam> a1) { return default; }
    }
}
namespace Pelvira.Mc3D
{
    partial class Mc3dConstraint
    {
        public global::Pelvira.Mc3D.Constraint3dType ConstraintType { get; set; }
    }
}
namespace Pelvira.Mc3D
{
    partial class Mc3dSolid
    {
        public global::Pelvira.Mc3D.ChamferFeature AddChamferFeature() { return default; }
        public global::Pelvira.McObjectId HostSolidID { get; set; }
    }
}
namespace Pelvira.Mc3D
{
    partial class McCustom3dFeature
    {
        public unsafe global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetDependsOn(bool a0, bool a1) { return default; }
        internal NativeCustom3dFeatureModule NativeModule { get { return new NativeCustom3dFeatureModule(); } }
    }
}
namespace Pelvira.Mc3D
{
    partial class PlanarSketch
    {
        public unsafe bool AddGeometry(global::Pelvira.McObjectId a0, global::Pelvira.Geometry.EntityGeometry a1, bool a2) { return default; }
        public unsafe bool AddObject(global::Pelvira.McObjectId a0, bool a1) { return default; }
        public unsafe bool AddObjects(global::System.Collections.Generic.IEnumerable<global::Pelvira.McObjectId> a0, bool a1) { return default; }
        public unsafe global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetContainingObjects(bool a0, bool a1, bool a2) { return default; }
        public unsafe global::Pelvira.McObjectId GetIdProjectionOf(global::Pelvira.DatabaseServices.McGeomParam a0) { return default; }
        public unsafe global::Pelvira.McObjectId GetIdProjectionOf(global::Pelvira.McObjectId a0) { return default; }
        public unsafe global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetProfiles() { return default; }
        public unsafe global::Pelvira.McObjectId GetSketchEntityByGeom(global::Pelvira.Geometry.EntityGeometry a0, bool a1) { return default; }
        public unsafe global::Pelvira.McObjectId GetSketchEntityByGsMarker(long a0, out global::Pelvira.Geometry.EntityGeometry a1, bool a2) { a1 = default; return default; }
        public unsafe global::Pelvira.Geometry.Matrix3d GetSketchToWorldTransform() { return default; }
        public unsafe global::Pelvira.Geometry.Matrix3d GetWorldToSketchTransform(bool a0) { return default; }
        public unsafe global::Pelvira.Mc3D.ProjectionSketchEnt ProjectObject(global::Pelvira.DatabaseServices.McGeomParam a0, bool a1) { return default; }
        public unsafe global::Pelvira.Mc3D.ProjectionSketchEnt ProjectObject(global::Pelvira.McObjectId a0, bool a1) { return default; }
        public unsafe bool SetPlane(global::Pelvira.Geometry.Plane3d a0, bool a1) { return default; }
    }
}
namespace Pelvira.Mc3D
{
    partial class RectangularPatternFeature
    {
        public double DistancesX { get; set; }
        public double DistancesY { get; set; }
        public unsafe bool SetDirection(int a0, global::Pelvira.DatabaseServices.McGeomParam a1) { return default; }
        public int SizeX { get; set; }
        public int SizeY { get; set; }
    }
}
namespace Pelvira.Mc3D
{
    partial class RevolveFeature
    {
        public double Angle { get; set; }
        public global::Pelvira.DatabaseServices.McGeomParam Axis { get; set; }
        public global::Pelvira.McObjectId ProfileID { get; set; }
    }
}
namespace Pelvira.Mc3D
{
    partial class Service
    {
        public static unsafe global::Pelvira.Mc3D.PlanarSketch GetActiveEditSketch(global::Pelvira.DatabaseServices.McDocument a0) { return default; }
        public static unsafe global::Pelvira.McObjectId GetActiveEditSketchID(global::Pelvira.DatabaseServices.McDocument a0) { return default; }
        public static unsafe global::Pelvira.Geometry.EntityGeometry GetFEVGeometry(global::Pelvira.McObjectId a0, global::Pelvira.Mc3D.FEVGeometryQueryMode a1) { return new global::Pelvira.Geometry.EntityGeometry(); }
        public static unsafe global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetLinkedFEVsToObject(global::Pelvira.McObjectId a0, global::Pelvira.Geometry.EntityGeomType a1, bool a2) { return default; }
    }
}
namespace Pelvira.Mc3D
{
    partial class SketchProfile
    {
        public unsafe bool AddOrRemoveRegionByLine(global::Pelvira.Geometry.Line3d a0) { return default; }
        public static global::System.Guid TypeID { get; set; }
    }
}
namespace Pelvira.Mc3D
{
    partial class SketchProfileSelector
    {
        public unsafe void Reset() { }
    }
}
namespace Pelvira.Mc3D
{
    partial class SolidBody
    {
        public unsafe bool Clear(bool a0) { return default; }
        public unsafe int GetFeatureCode(int a0, bool a1) { return default; }
        public unsafe global::System.Drawing.Color GetFeatureEdgesColor(int a0) { return default; }
        public unsafe global::System.Drawing.Color GetFeatureFacesColor(int a0) { return default; }
        public unsafe long[] GetSubentsByMask(global::Pelvira.Geometry.EntityGeomType a0) { return default; }
        public unsafe void SetFeatureEdgesColor(global::System.Drawing.Color a0, int a1) { }
        public unsafe void SetFeatureFacesColor(global::System.Drawing.Color a0, int a1) { }
    }
}
namespace Pelvira.Mc3D
{
    partial class ThreadFeature
    {
        public bool IsRight { get; set; }
        public unsafe bool SetThreadFaceId(global::Pelvira.McObjectId a0, global::System.Collections.Generic.IEnumerable<global::Pelvira.McObjectId> a1, bool a2, bool a3) { return default; }
        public global::Pelvira.McObjectId ThreadFaceId { get; set; }
    }
}
namespace Pelvira.Mc3D
{
    partial class WorkPlane
    {
        public unsafe global::Pelvira.Mc3D.WorkPlane.PlanarRectangularArea GetBoundedPosition() { return default; }
    }
}
namespace Pelvira.Objects
{
    partial class ExValueCollection
    {
        internal unsafe global::mcsExValueArray* getArr() { return default; }
    }
}
namespace Pelvira.Objects
{
    partial class McEntityExtension
    {
        public unsafe global::Pelvira.Geometry.EntityGeometry GetAsPrimitive() { return default; }
        public unsafe global::Pelvira.Geometry.BoundBlock GetBound() { return default; }
        public unsafe global::System.Collections.Generic.List<global::Pelvira.DatabaseServices.ContextMenuItem> GetContextMenu() { return default; }
        public unsafe bool GetECS(out global::Pelvira.Geometry.Matrix3d a0) { a0 = default; return default; }
        public unsafe bool GetGripPoints(global::Pelvira.CustomObjectBase.GripPointsInfo a0) { return default; }
        public unsafe global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetObjectsOnPrimitive() { return default; }
        public unsafe global::Pelvira.McProperties GetProperties(global::Pelvira.McProperties.PropertyType a0) { return default; }
        public unsafe string GetProperyNameByGSMarker(int a0) { return default; }
        public unsafe void OnDraw(global::Pelvira.CustomObjectBase.GeometryBuilder a0) { }
        public unsafe global::Pelvira.hresult OnEdit(global::Pelvira.Geometry.Point3d a0, global::Pelvira.DatabaseServices.McEntity.EditFlags a1) { return default; }
        public unsafe void OnErase() { }
        public unsafe global::Pelvira.hresult OnEvent(global::Pelvira.DatabaseServices.McEntity.Events a0, object a1) { return default; }
        public unsafe global::Pelvira.hresult OnEventEx(global::Pelvira.DatabaseServices.McEntity.EventsEx a0, object a1, object a2) { return default; }
        public unsafe global::System.Collections.Generic.List<global::Pelvira.DatabaseServices.McDbEntity> OnExplode() { return default; }
        public unsafe global::System.Collections.Generic.List<global::Pelvira.Geometry.EntityGeometry> OnGetExplodedGeometry() { return default; }
        public unsafe global::System.Collections.Generic.List<global::Pelvira.Geometry.Point3d> OnGetGripPoints() { return default; }
        public unsafe bool OnGetOsnapPoints(global::Pelvira.DatabaseServices.OsnapMode a0, global::Pelvira.Geometry.Point3d a1, global::Pelvira.Geometry.Point3d a2, global::System.Collections.Generic.List<global::Pelvira.Geometry.Point3d> a3) { return default; }
        public unsafe global::Pelvira.DatabaseServices.McGeomParam OnGetParamAtPoint(global::Pelvira.Geometry.Point3d a0) { return default; }
        public unsafe global::Pelvira.hresult OnGetPointAtParam(ref global::Pelvira.Geometry.Point3d a0, global::Pelvira.DatabaseServices.McGeomParam a1, ref global::Pelvira.Geometry.EntityGeometry a2) { return default; }
        public unsafe bool OnMatchProperties(global::Pelvira.DatabaseServices.McEntity a0, global::Pelvira.DatabaseServices.McEntity.MatchPropEnum a1) { return default; }
        public unsafe void OnMoveGripPoints(global::System.Collections.Generic.List<int> a0, global::Pelvira.Geometry.Vector3d a1, bool a2) { }
        public unsafe void OnPersistentReactor(global::Pelvira.DatabaseServices.McDbObject a0, bool a1) { }
        public unsafe void OnTransform(global::Pelvira.Geometry.Matrix3d a0) { }
        public unsafe global::Pelvira.hresult OnUpdate() { return default; }
        public unsafe global::Pelvira.hresult PlaceObject(global::Pelvira.DatabaseServices.McEntity.PlaceFlags a0) { return default; }
        public unsafe global::Pelvira.CustomObjectBase.UpdateLevel QueryUpdateLevel() { return default; }
        public unsafe bool SetAsPrimitive(global::Pelvira.Geometry.EntityGeometry a0, global::System.Collections.Generic.List<global::Pelvira.McObjectId> a1) { return default; }
    }
}
namespace Pelvira.Objects
{
    partial class McParametricObject
    {
        public unsafe bool CallMethod(string a0, global::System.Collections.Generic.ICollection<global::Pelvira.ExValue> a1) { return default; }
        public static unsafe global::Pelvira.Objects.McParametricObject CreateJointInteractive(global::System.Collections.Generic.IEnumerable<double> a0, int a1, bool a2) { return default; }
    }
}
namespace Pelvira.Objects
{
    partial class McParser
    {
        public unsafe bool ExecuteScript(string a0) { return default; }
        public unsafe bool GetPointVariableValue(string a0, out global::Pelvira.Geometry.Point3d a1) { a1 = default; return default; }
        public unsafe bool GetRealVariableValue(string a0, out double a1) { a1 = default; return default; }
        public unsafe object GetVariableValue(string a0) { return default; }
        public unsafe bool GetVectorVariableValue(string a0, out global::Pelvira.Geometry.Vector3d a1) { a1 = default; return default; }
        public unsafe void SetVariableValue(string a0, double a1) { }
        public unsafe void SetVariableValue(string a0, object a1) { }
    }
}
namespace Pelvira.Symbols
{
    partial class LocationLoops
    {
                    }
}
namespace Pelvira.Symbols
{
    partial class LocationLoopsCollection
    {
        public unsafe void Init() { }
    }
}
namespace Pelvira.Symbols
{
    partial class McArrowsExtension
    {
        internal unsafe McArrowsExtension(global::IMcArrowsExtension* a0) { m_pPtr = (global::IMcObject*)a0; }
    }
}
namespace Pelvira.Symbols
{
    partial class McNoteKnot
    {
        public bool Circle { get; set; }
    }
}
namespace Pelvira.Symbols
{
    partial class McNoteSecant
    {
        public bool SingleStroke { get; set; }
    }
}
namespace Pelvira.Symbols
{
    partial class McSectionVS
    {
        internal void ChangedHandler(object sender, global::Pelvira.Symbols.McPointCollection.McPointChangedEventArgs e) { }
    }
}
namespace Pelvira.Symbols.Specification
{
    partial class McSpecification
    {
        public unsafe void ajql() { }
        public unsafe bool Copy(global::Pelvira.Symbols.Specification.SpecRecord a0, int a1, object a2) { return default; }
        public unsafe int FindRecord(string a0, string a1, int a2, bool a3, int a4) { return default; }
        public unsafe global::System.Collections.Generic.List<int> Select(global::Pelvira.Symbols.Specification.SpecSelectionType a0, uint a1) { return default; }
        public unsafe void SortPartition(int a0, int a1) { }
    }
}
namespace Pelvira.Symbols.Specification
{
    partial class McSpecLeader
    {
        public unsafe void setHeadType(global::Pelvira.Symbols.Specification.SpecLeaderHeadType a0) { }
        public unsafe void setOriginType(global::Pelvira.Symbols.Specification.SpecLeaderOriginType a0) { }
        public unsafe bool UpdateSpecification(global::Pelvira.Symbols.Specification.McSpecification a0, bool a1) { return default; }
    }
}
namespace Pelvira.Symbols.Specification
{
    partial class SpecLinkedFileManager
    {
        public unsafe void ajqg() { }
        public unsafe int Open(string a0, global::System.DateTime a1, global::Pelvira.McObjectId a2, bool a3, bool a4) { return default; }
    }
}
namespace Pelvira.Symbols.Specification
{
    partial class SpecRecord
    {
        public unsafe void ajqf() { }
    }
}
namespace Pelvira.Symbols.Specification
{
    partial class SpecStyle
    {
        public unsafe void ajqi() { }
        public unsafe int GetFieldWidth(int a0, bool a1) { return default; }
        public unsafe int InsertPartition(int a0, int a1, string a2, bool a3) { return default; }
        public unsafe bool IsFieldVisible(int a0, bool a1) { return default; }
        public unsafe bool SetFieldVisible(int a0, bool a1, bool a2) { return default; }
        public unsafe bool SetPartitionHasPositions(int a0, bool a1) { return default; }
    }
}
namespace Pelvira.Symbols.Tables
{
    partial class McTable
    {
        public unsafe bool AddSection(int a0, global::Pelvira.Symbols.Tables.SectionTypeEnum a1, int a2) { return default; }
        public unsafe bool CopyCol(int a0, int a1, int a2, bool a3) { return default; }
        public unsafe bool CopyRow(int a0, int a1, int a2, bool a3) { return default; }
        public unsafe bool DelPageBreak(int a0) { return default; }
        public unsafe bool GetColHidden(int a0) { return default; }
        public unsafe double GetColumnWidth(int a0) { return default; }
        public unsafe global::Pelvira.Geometry.HorizTextAlign GetHorizAlign() { return default; }
        public unsafe global::Pelvira.Symbols.Tables.HorizontalFitsEnum GetHorzFit() { return default; }
        public unsafe global::Pelvira.Geometry.BoundBlock GetPageBounds(int a0) { return default; }
        public unsafe int GetPageCount() { return default; }
        public unsafe global::Pelvira.Symbols.McFormat GetPageFrame(int a0) { return default; }
        public unsafe double GetPageHeight() { return default; }
        public unsafe int GetPageLength() { return default; }
        public unsafe global::Pelvira.Symbols.Tables.PageModeEnum GetPageMode() { return default; }
        public unsafe int GetPageOfRow(int a0) { return default; }
        public unsafe global::Pelvira.Geometry.Point3d GetPageOrigin(int a0) { return default; }
        public unsafe double GetRowHeight(int a0) { return default; }
        public unsafe bool GetRowHiddenAbs(int a0) { return default; }
        public unsafe global::Pelvira.McObjectId GetRowObject(int a0) { return default; }
        public unsafe int[] GetSectionPos(int a0) { return default; }
        public unsafe global::Pelvira.Symbols.Tables.SectionTypeEnum GetSectionType(int a0) { return default; }
        public unsafe double GetSufficientColWidth(int a0) { return default; }
        public unsafe global::System.Drawing.Color GetTextColor() { return default; }
        public unsafe double GetTextHeight() { return default; }
        public unsafe double GetTextIndent() { return default; }
        public unsafe double GetTextScale() { return default; }
        public unsafe string GetTextStyle() { return default; }
        public unsafe int GetTextWeight() { return default; }
        public unsafe global::Pelvira.Geometry.VertTextAlign GetVertAlign() { return default; }
        public unsafe global::Pelvira.Symbols.Tables.VerticalFitsEnum GetVertFit() { return default; }
        public unsafe bool MakeReportSectionStatic(int a0) { return default; }
        public unsafe bool MoveCol(int a0, int a1, int a2) { return default; }
        public unsafe bool MoveRow(int a0, int a1, int a2) { return default; }
        public unsafe bool SetCellGraphics(int a0, int a1, global::System.Collections.Generic.ICollection<global::Pelvira.Geometry.EntityGeometry> a2, bool a3, bool a4) { return default; }
        public unsafe void SetColHidden(int a0, bool a1) { }
        public unsafe void SetColumnWidth(int a0, double a1) { }
        public unsafe void SetHorizAlign(global::Pelvira.Geometry.HorizTextAlign a0) { }
        public unsafe void SetHorzFit(global::Pelvira.Symbols.Tables.HorizontalFitsEnum a0) { }
        public unsafe bool SetPageBreak(int a0) { return default; }
        public unsafe bool SetPageHeight(double a0) { return default; }
        public unsafe void SetPageLength(int a0) { }
        public unsafe bool SetPageOrigin(int a0, global::Pelvira.Geometry.Point3d a1) { return default; }
        public unsafe bool SetPageSingle() { return default; }
        public unsafe void SetRowHeight(int a0, double a1) { }
        public unsafe void SetTextColor(global::System.Drawing.Color a0) { }
        public unsafe void SetTextHeight(double a0) { }
        public unsafe void SetTextIndent(double a0) { }
        public unsafe void SetTextScale(double a0) { }
        public unsafe void SetTextStyle(string a0) { }
        public unsafe void SetTextWeight(int a0) { }
        public unsafe void SetVertAlign(global::Pelvira.Geometry.VertTextAlign a0) { }
        public unsafe void SetVertFit(global::Pelvira.Symbols.Tables.VerticalFitsEnum a0) { }
        public unsafe bool UpdateSystemRow() { return default; }
        public unsafe bool UpToDown() { return default; }
        public unsafe void UpToDown(bool a0) { }
    }
}
namespace Pelvira.Symbols
{
    // External and Internal of a loop bound to a collection slot are kept in the slot, which the
    // native collection held; here the slot is these two fields.
    partial class LocationLoops
    {
        private Polyline3d m_slotExternal;
        private System.Collections.Generic.List<Polyline3d> m_slotInternal;
        public Polyline3d External { get { return m_pUmObj == null ? m_External : m_slotExternal; } set { if (m_pUmObj == null) m_External = value; else m_slotExternal = value; } }
        public System.Collections.Generic.List<Polyline3d> Internal { get { return m_pUmObj == null ? m_Internal : m_slotInternal; } set { if (m_pUmObj == null) m_Internal = value; else m_slotInternal = value; } }
    }
}
internal unsafe partial class Module1
{
    // Class ids of the architecture objects created by McPTWallModifier, McPTDoor and McPTWindow.
    internal static global::_GUID qlc, qld, qle;
}
// The native module object behind McCustom3dFeature.
internal class NativeCustom3dFeatureModule
{
    internal unsafe bool needAddVarsToDependsOnList(global::IMcNet3dFeatureEntity* a0, bool a1) { return default; }
}
namespace Pelvira.Symbols
{
    partial class McEntityVS
    {
        protected internal McEntityVS() { }
        internal unsafe McEntityVS(global::IMcEntityVS* a0) : base((global::IMcEntity*)a0) { }
    }
    partial class McUMarker
    {
        public McUMarker() { }
    }
}
namespace Pelvira.Mc3D
{
    partial class AssocMoveFeature
    {
        public global::Pelvira.Geometry.Vector3d AssocOffset { get; set; }
        public bool IsCreateCopy { get; set; }
    }
}
namespace Pelvira.Mc3D
{
    partial class AssocRotateFeature
    {
        public unsafe void SetBasePointParam(global::Pelvira.DatabaseServices.McGeomParam a0) { }
    }
}
namespace Pelvira.Mc3D
{
    partial class AssocScaleFeature
    {
        public double AssocScale { get; set; }
        public unsafe void SetBasePointParam(global::Pelvira.DatabaseServices.McGeomParam a0) { }
    }
}
namespace Pelvira.Mc3D
{
    partial class ChamferFeature
    {
        public double Angle { get; set; }
        public global::Pelvira.Mc3D.ChamferSetbackType ChamferSetbackType { get; set; }
        public global::Pelvira.Mc3D.ChamferType ChamferType { get; set; }
        public double Distance { get; set; }
        public double Distance2 { get; set; }
        public unsafe void SetEdges(global::System.Collections.Generic.IEnumerable<global::Pelvira.McObjectId> a0) { }
    }
}
namespace Pelvira.Mc3D
{
    partial class CircularPatternFeature
    {
        public double Angle { get; set; }
        public unsafe void SetAxis(global::Pelvira.DatabaseServices.McGeomParam a0) { }
        public int Size { get; set; }
    }
}
namespace Pelvira.Mc3D
{
    partial class FilletFeature
    {
        public double Radius { get; set; }
        public unsafe void SetEdges(global::System.Collections.Generic.IEnumerable<global::Pelvira.McObjectId> a0) { }
    }
}
namespace Pelvira.Mc3D
{
    partial class HoleFeature
    {
        public global::Pelvira.Mc3D.HoleFeatureType HoleType { get; set; }
        public unsafe void SetPlacement(global::Pelvira.Mc3D.IppDefinition a0) { }
    }
}
namespace Pelvira.Mc3D
{
    partial class MirrorFeature
    {
        public unsafe void SetPlane(global::Pelvira.McObjectId a0) { }
    }
}
// The pointer holder of ArrayFeature, like those of the other features.
internal class ArrayFeatureHandle : System.IDisposable
{
    public unsafe global::IMc3dArrFeatureType* p;
    internal unsafe ArrayFeatureHandle(global::IUnknown* a0) { p = (global::IMc3dArrFeatureType*)a0; }
    public static unsafe implicit operator global::IMc3dArrFeatureType*(ArrayFeatureHandle n) { return n.p; }
    public unsafe void Dispose() { p = null; }
}
// The pointer holder of McOrfReinforcedArea, like those of the other reinforcement objects.
internal unsafe class ReinforcedAreaPointer : System.IDisposable
{
    public global::ISpdsReinforcedArea* Pointer;
    internal ReinforcedAreaPointer(global::IUnknown* a0) { Pointer = (global::ISpdsReinforcedArea*)a0; }
    public void Dispose() { Pointer = null; }
}
namespace Pelvira.Mc3D
{
    // The features the native solid creates empty, for the Add...Feature overloads to fill in.
    partial class Mc3dSolid
    {
        public ExtrudeFeature AddExtrudeFeature() { return default; }
        public RevolveFeature AddRevolveFeature() { return default; }
        public ExtrudeAlongPathFeature AddExtrudeAlongPathFeature() { return default; }
        public LoftFeature AddLoftFeature() { return default; }
        public CircularPatternFeature AddCircularPatternFeature() { return default; }
        public RectangularPatternFeature AddRectangularPatternFeature() { return default; }
        public MirrorFeature AddMirrorFeature() { return default; }
        public FilletFeature AddFilletFeature() { return default; }
        public ThreadFeature AddThreadFeature() { return default; }
        public HoleFeature AddHoleFeature() { return default; }
    }
}
namespace Pelvira.CustomObjectBase
{
    // The native grip data of a managed grip.
    partial struct McNetGripData
    {
        internal static unsafe McNetGripData* Create(McBaseGrip a0) { return default; }
        internal unsafe void InitFromExt(global::McGripData* a0) { }
    }
}
namespace Pelvira.Objects
{
    partial class ExValueCollection
    {
        protected ExValue getValue(string a0) { return default; }
    }
    partial class McEntityExtension
    {
        internal bool bind(global::Pelvira.DatabaseServices.McEntity a0, global::_GUID a1) { return default; }
    }
}
namespace Pelvira.Mc3D
{
    partial class SolidBody
    {
        public virtual bool Extrude(global::System.Collections.Generic.ICollection<EntityGeometry> geomSet, Vector3d dir, double distance, BoolOperType operationType, double taperAngle) { return default; }
    }
    partial class HistoryItem
    {
        partial class StatusInfoData
        {
            partial class InfoRecord
            {
                internal unsafe InfoRecord(global::Mc3dHistItemErroInfo* a0, int a1) { }
            }
        }
    }
}
internal unsafe partial class Module1
{
    internal static global::_GUID GUID_NULL;
}
namespace Pelvira.Mc3D
{
    partial class DrawingView
    {
        public global::System.Collections.Generic.List<global::Pelvira.Geometry.EntityGeometry> GetProjectedGeometryForObject(global::Pelvira.McObjectComplexId a0, bool a1, bool a2) { return new global::System.Collections.Generic.List<global::Pelvira.Geometry.EntityGeometry>(); }
    }
    partial class FeatureEntity
    {
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
    }
    partial class ExtrudeFeature
    {
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetStartFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetEndFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetSideFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
    }
    partial class RevolveFeature
    {
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetStartFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetEndFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetSideFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
    }
    partial class ExtrudeAlongPathFeature
    {
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetStartFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetEndFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetSideFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
    }
    partial class LoftFeature
    {
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetStartFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetEndFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
        public global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetSideFEV(global::Pelvira.Geometry.EntityGeomType a0) { return new global::System.Collections.Generic.List<global::Pelvira.McObjectId>(); }
    }
}
