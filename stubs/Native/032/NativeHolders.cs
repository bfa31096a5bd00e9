// Stand-in for the native halves of the COM pointer holders and wrappers of 032 (the part the native
// engine compiled): a holder takes the pointer it is given as its interface pointer, and Release
// lets go of it. Generated from the call sites.
#pragma warning disable
internal partial class AlienEntityWrapper
{
    internal unsafe AlienEntityWrapper(global::IUnknown* a0) { NativePointer = (global::IMcAlienEntity*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class AngularDimensionHandle
{
    internal unsafe AngularDimensionHandle(global::IUnknown* a0) { Pointer = (global::IMcAngularDimension*)a0; }
}
internal partial class AnnotationComPtr
{
    internal unsafe AnnotationComPtr(global::IUnknown* a0) { NativePointer = (global::IMcAnnotation*)a0; }
    internal unsafe void FreePointer() { NativePointer = null; }
}
internal partial class ArcDimensionHandle
{
    internal unsafe ArcDimensionHandle(global::IUnknown* a0) { Pointer = (global::IMcArcDimension*)a0; }
}
internal partial class ArcWrapper
{
    internal unsafe ArcWrapper(global::IUnknown* a0) { NativePointer = (global::IMcArc*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class ArrowsExtensionComPtr
{
    internal unsafe ArrowsExtensionComPtr(global::IUnknown* a0) { NativePointer = (global::IMcArrowsExtension*)a0; }
    internal unsafe void FreePointer() { NativePointer = null; }
}
internal partial class AssocMoveFeatureHandle
{
    internal unsafe AssocMoveFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dAssocMoveFeature*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class AssocRotateFeatureHandle
{
    internal unsafe AssocRotateFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dAssocRotateFeature*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class AssocScaleFeatureHandle
{
    internal unsafe AssocScaleFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dAssocScaleFeature*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class AxisHandle
{
    internal unsafe AxisHandle(global::IUnknown* a0) { p = (global::IMc3dWorkAxis*)a0; }
    internal unsafe void Release() { p = null; }
}
internal partial class BaseLeaderComPtr
{
    internal unsafe BaseLeaderComPtr(global::IUnknown* a0) { NativePointer = (global::IMcBaseLeader*)a0; }
    internal unsafe void FreePointer() { NativePointer = null; }
}
internal partial class BasePrjNodePtr
{
    internal unsafe BasePrjNodePtr(global::IUnknown* a0) { Pointer = (global::IMcBasePrjNode*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class BaseRodPointer
{
    internal unsafe BaseRodPointer(global::IUnknown* a0) { Pointer = (global::ISpdsBaseRod*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class BlockRefWrapper
{
    internal unsafe BlockRefWrapper(global::IUnknown* a0) { NativePointer = (global::IMcBlockRef*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class BooleanFeatureHandle
{
    internal unsafe BooleanFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dBooleanFeature*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class BreakHandle
{
    internal unsafe BreakHandle(global::IUnknown* a0) { NativePointer = (global::IMcBreak*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class ChamferFeatureHandle
{
    internal unsafe ChamferFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dChamferFeature*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class CircleWrapper
{
    internal unsafe CircleWrapper(global::IUnknown* a0) { NativePointer = (global::IMcCircle*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class CircPatFeatureHandle
{
    internal unsafe CircPatFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dCircPatFeature*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class ClampPointer
{
    internal unsafe ClampPointer(global::IUnknown* a0) { Pointer = (global::ISpdsClamp*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class ComPointerHolder
{
    internal unsafe ComPointerHolder(global::IUnknown* a0) { NativePointer = (global::IMcTable2*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class ComPointerHolder2
{
    internal unsafe ComPointerHolder2(global::IUnknown* a0) { Pointer = (global::IMcPropertySource*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class CoordSysHandle
{
    internal unsafe CoordSysHandle(global::IUnknown* a0) { CoordSysPointer = (global::IMc3dCoordSysObject*)a0; }
    internal unsafe void ReleasePointer() { CoordSysPointer = null; }
}
internal partial class CoordSystemHandle
{
    internal unsafe CoordSystemHandle(global::IUnknown* a0) { NativePointer = (global::IMcCoordSystem*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class CurveWrapper
{
    internal unsafe CurveWrapper(global::IUnknown* a0) { NativePointer = (global::IMcCurve*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class DatumIdentifierHandle
{
    internal unsafe DatumIdentifierHandle(global::IUnknown* a0) { NativePointer = (global::IMcDatumIdentifier*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class DatumTargetHandle
{
    internal unsafe DatumTargetHandle(global::IUnknown* a0) { NativePointer = (global::IMcDatumTarget*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class DbEntityPtr
{
    internal unsafe DbEntityPtr(global::IUnknown* a0) { Pointer = (global::IMcDbEntity*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class DbObjectPointer
{
    internal unsafe DbObjectPointer(global::IUnknown* a0) { Pointer = (global::IMcDbObject*)a0; }
    internal unsafe void afez() { }
}
internal partial class DiametralDimensionHandle
{
    internal unsafe DiametralDimensionHandle(global::IUnknown* a0) { Pointer = (global::IMcDiametralDimension*)a0; }
}
internal partial class DimensionHandle
{
    internal unsafe DimensionHandle(global::IUnknown* a0) { Pointer = (global::IMcDimension*)a0; }
}
internal partial class DimNumberHandle
{
    internal unsafe DimNumberHandle(global::IUnknown* a0) { Pointer = (global::IMcDimNumber*)a0; }
}
internal partial class DimStyleHandle
{
    internal unsafe DimStyleHandle(global::IUnknown* a0) { Pointer = (global::IMcDimStyle*)a0; }
}
internal partial class DistributionPointer
{
    internal unsafe DistributionPointer(global::IUnknown* a0) { Pointer = (global::ISpdsDistribution*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class DistributionZonePointer
{
    internal unsafe DistributionZonePointer(global::IUnknown* a0) { Pointer = (global::IMcRfDistributionZone*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class DocPlotterWrapper
{
    internal unsafe DocPlotterWrapper(global::IUnknown* a0) { NativePointer = (global::IMcDocPlotter*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class DocumentPointer
{
    internal unsafe DocumentPointer(global::IUnknown* a0) { Pointer = (global::IMcDocument*)a0; }
    internal unsafe void afev() { }
}
internal partial class DotPointer
{
    internal unsafe DotPointer(global::IUnknown* a0) { Pointer = (global::ISpdsDot*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class DynamicDimensionContainerPtr
{
    internal unsafe DynamicDimensionContainerPtr(global::IUnknown* a0) { Pointer = (global::IMcDynamicDimensionContainer*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class EdgeFeatureHandle
{
    internal unsafe EdgeFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dEdgeFeatureType*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class ElementaryParamBodyHandle
{
    internal unsafe ElementaryParamBodyHandle(global::IUnknown* a0) { NativePointer = (global::IMcPb3dFeature*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class EllipticArcWrapper
{
    internal unsafe EllipticArcWrapper(global::IUnknown* a0) { NativePointer = (global::IMcEllipticArc*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class EntityRoughnessHandle
{
    internal unsafe EntityRoughnessHandle(global::IUnknown* a0) { Pointer = (global::IMcEntityRoughness*)a0; }
}
internal partial class EntitySurfHandle
{
    internal unsafe EntitySurfHandle(global::IUnknown* a0) { Pointer = (global::IMcEntitySurf*)a0; }
}
internal partial class ExtrudeFeatureHandle
{
    internal unsafe ExtrudeFeatureHandle(global::IUnknown* a0) { p = (global::IMc3dExtrudeFeature*)a0; }
    internal unsafe void Release() { p = null; }
}
internal partial class FeatureEntityHandle
{
    internal unsafe FeatureEntityHandle(global::IUnknown* a0) { p = (global::IMcFeatureEntity*)a0; }
    internal unsafe void Release() { p = null; }
}
internal partial class FeatureIdentifierHandle
{
    internal unsafe FeatureIdentifierHandle(global::IUnknown* a0) { NativePointer = (global::IMcFeatureIdentifier*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class FilletFeatureHandle
{
    internal unsafe FilletFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dFilletFeature*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class FixHandle
{
    internal unsafe FixHandle(global::IUnknown* a0) { NativePointer = (global::IMcFix*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class FramePointer
{
    internal unsafe FramePointer(global::IUnknown* a0) { Pointer = (global::ISpdsReFrame*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class GradientHandle
{
    internal unsafe GradientHandle(global::IUnknown* a0) { Pointer = (global::IMcGradient*)a0; }
}
internal partial class HistoryItemHandle
{
    internal unsafe HistoryItemHandle(global::IUnknown* a0) { HistoryItemPointer = (global::IMc3dHistoryItem*)a0; }
    internal unsafe void ReleasePointer() { HistoryItemPointer = null; }
}
internal partial class HoleFeatureHandle
{
    internal unsafe HoleFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dHole*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class HoleFillHandle
{
    internal unsafe HoleFillHandle(global::IUnknown* a0) { Pointer = (global::IMcEntityHoleFill*)a0; }
}
internal partial class HugeRadialDimensionHandle
{
    internal unsafe HugeRadialDimensionHandle(global::IUnknown* a0) { Pointer = (global::IMcHugeRadialDimension*)a0; }
}
internal partial class ImageRefWrapper
{
    internal unsafe ImageRefWrapper(global::IUnknown* a0) { NativePointer = (global::IMcImageRef*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class InsertionNodePtr
{
    internal unsafe InsertionNodePtr(global::IUnknown* a0) { Pointer = (global::IMcInsertionNode*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class IsoWeldHandle
{
    internal unsafe IsoWeldHandle(global::IUnknown* a0) { NativePointer = (global::IMcIsoWeld*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class LayerHandle
{
    internal unsafe LayerHandle(global::IUnknown* a0) { Pointer = (global::IMcLayer*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class LinearDimensionHandle
{
    internal unsafe LinearDimensionHandle(global::IUnknown* a0) { Pointer = (global::IMcLinearDimension*)a0; }
}
internal partial class LinearMarkHandle
{
    internal unsafe LinearMarkHandle(global::IUnknown* a0) { NativePointer = (global::IMcEntityLinearMark*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class LoftFeatureHandle
{
    internal unsafe LoftFeatureHandle(global::IUnknown* a0) { p = (global::IMc3dLoftFeature*)a0; }
    internal unsafe void Release() { p = null; }
}
internal partial class MarkHandle
{
    internal unsafe MarkHandle(global::IUnknown* a0) { NativePointer = (global::IMcEntityMark*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class Mc3dConstraintHandle
{
    internal unsafe Mc3dConstraintHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dConstraint*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class McFormatHandle
{
    internal unsafe McFormatHandle(global::IUnknown* a0) { Pointer = (global::IMcFormat*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class McGroupHandle
{
    internal unsafe McGroupHandle(global::IUnknown* a0) { Pointer = (global::IMcGroup*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class McUMarkerHandle
{
    internal unsafe McUMarkerHandle(global::IUnknown* a0) { Pointer = (global::IMcUMarker*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class MirrorFeatureHandle
{
    internal unsafe MirrorFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dMirrorFeature*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class NativeAlienSolidPtr
{
    internal unsafe NativeAlienSolidPtr(global::IUnknown* a0) { Handle = (global::IMc3dAlienSolid*)a0; }
    internal unsafe void Release() { Handle = null; }
}
internal partial class NativeBimAccessRef
{
    internal unsafe NativeBimAccessRef(global::IUnknown* a0) { p = (global::IMcBimAccess*)a0; }
    internal unsafe void ReleasePointer() { p = null; }
}
internal partial class NativeCalculatorManagerRef
{
    internal unsafe NativeCalculatorManagerRef(global::IUnknown* a0) { p = (global::IMcCalculatorManager*)a0; }
    internal unsafe void ReleasePointer() { p = null; }
}
internal partial class NativeCalculatorRef
{
    internal unsafe NativeCalculatorRef(global::IUnknown* a0) { p = (global::IMcCalculator*)a0; }
    internal unsafe void ReleasePointer() { p = null; }
}
internal partial class NativeCdEntityRef
{
    internal unsafe NativeCdEntityRef(global::IUnknown* a0) { CdEntityPointer = (global::IMcNetMcCdEntity*)a0; }
    internal unsafe void ReleasePointer() { CdEntityPointer = null; }
}
internal partial class NativeCircArrIppPtr
{
    internal unsafe NativeCircArrIppPtr(global::IUnknown* a0) { Handle = (global::m3dCircArrIPP*)a0; }
    internal unsafe void Release() { Handle = null; }
}
internal partial class NativeColumnRef
{
    internal unsafe NativeColumnRef(global::IUnknown* a0) { NativePointer = (global::IMcPTColumn*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class NativeContourBuilderRef
{
    internal unsafe NativeContourBuilderRef(global::IUnknown* a0) { Pointer = (global::IMcContourBuilder*)a0; }
}
internal partial class NativeCutterRef
{
    internal unsafe NativeCutterRef(global::IUnknown* a0) { Pointer = (global::ICutter*)a0; }
}
internal partial class NativeDocHistoryPtr
{
    internal unsafe NativeDocHistoryPtr(global::IUnknown* a0) { Handle = (global::IMc3dDocHistory*)a0; }
    internal unsafe void Release() { Handle = null; }
}
internal partial class NativeDrawingViewPtr
{
    internal unsafe NativeDrawingViewPtr(global::IUnknown* a0) { Handle = (global::IMc3dDrawingView*)a0; }
    internal unsafe void Release() { Handle = null; }
}
internal partial class NativeEntityEViewHandle
{
    internal unsafe NativeEntityEViewHandle(global::IUnknown* a0) { Pointer = (global::IMcEntityEView*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NativeEntityRef
{
    internal unsafe NativeEntityRef(global::IUnknown* a0) { EntityPointer = (global::IMcNetMcEntity*)a0; }
    internal unsafe void ReleasePointer() { EntityPointer = null; }
}
internal partial class NativeEntitySectionHandle
{
    internal unsafe NativeEntitySectionHandle(global::IUnknown* a0) { Pointer = (global::IMcEntitySection*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NativeEntityVSHandle
{
    internal unsafe NativeEntityVSHandle(global::IUnknown* a0) { Pointer = (global::IMcEntityVS*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NativeEntityVSLegendHandle
{
    internal unsafe NativeEntityVSLegendHandle(global::IUnknown* a0) { Pointer = (global::IMcEntityVSLegend*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NativeFeatureHandle
{
    internal unsafe NativeFeatureHandle(global::IUnknown* a0) { Pointer = (global::IMcNet3dFeatureEntity*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class NativeGearGostCalculatorRef
{
    internal unsafe NativeGearGostCalculatorRef(global::IUnknown* a0) { p = (global::IMcGearGOSTCalculator*)a0; }
    internal unsafe void ReleasePointer() { p = null; }
}
internal partial class NativeGeometryBuilderRef
{
    internal unsafe NativeGeometryBuilderRef(global::IUnknown* a0) { Pointer = (global::IMcGeometryBuilder*)a0; }
}
internal partial class NativeHoledAreaCutterRef
{
    internal unsafe NativeHoledAreaCutterRef(global::IUnknown* a0) { Pointer = (global::IHoledAreaCutter*)a0; }
}
internal partial class NativeIfcEntityHandle
{
    internal unsafe NativeIfcEntityHandle(global::IUnknown* a0) { Pointer = (global::IMcIfcEntityImpl*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NativeInObjectPainterRef
{
    internal unsafe NativeInObjectPainterRef(global::IUnknown* a0) { Pointer = (global::IMcInObjectPainter*)a0; }
}
internal partial class NativeIppDefPtr
{
    internal unsafe NativeIppDefPtr(global::IUnknown* a0) { Handle = (global::m3dIPPDef*)a0; }
    internal unsafe void Release() { Handle = null; }
}
internal partial class NativeMaterialLibraryRef
{
    internal unsafe NativeMaterialLibraryRef(global::IUnknown* a0) { NativePointer = (global::IMcMaterialLibrary*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class NativeMechWizardRef
{
    internal unsafe NativeMechWizardRef(global::IUnknown* a0) { Pointer = (global::IMechWizard*)a0; }
}
internal partial class NativeNetCalculatorRef
{
    internal unsafe NativeNetCalculatorRef(global::IUnknown* a0) { p = (global::IMcNetCalculator*)a0; }
    internal unsafe void ReleasePointer() { p = null; }
}
internal partial class NativeNoteCombHandle
{
    internal unsafe NativeNoteCombHandle(global::IUnknown* a0) { Pointer = (global::IMcEntityNoteComb*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NativeNoteHandle
{
    internal unsafe NativeNoteHandle(global::IUnknown* a0) { Pointer = (global::IMcEntityNote*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NativePainterHandle
{
    internal unsafe NativePainterHandle(global::IUnknown* a0) { Pointer = (global::IMcPainter*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NativePanelCalculatorHandle
{
    internal unsafe NativePanelCalculatorHandle(global::IUnknown* a0) { Pointer = (global::IMcPanelCalculator*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NativePolyWallRef
{
    internal unsafe NativePolyWallRef(global::IUnknown* a0) { NativePointer = (global::IMcPTPolyWall*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class NativeRectArrIppPtr
{
    internal unsafe NativeRectArrIppPtr(global::IUnknown* a0) { Handle = (global::m3dRectArrIPP*)a0; }
    internal unsafe void Release() { Handle = null; }
}
internal partial class NativeSectionPtr
{
    internal unsafe NativeSectionPtr(global::IUnknown* a0) { Handle = (global::IMc3dSection*)a0; }
    internal unsafe void Release() { Handle = null; }
}
internal partial class NativeSolidPtr
{
    internal unsafe NativeSolidPtr(global::IUnknown* a0) { Handle = (global::IMc3dSolid*)a0; }
    internal unsafe void Release() { Handle = null; }
}
internal partial class NativeSquareHandle
{
    internal unsafe NativeSquareHandle(global::IUnknown* a0) { Pointer = (global::ISpdsEntitySquare*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NativeStairRef
{
    internal unsafe NativeStairRef(global::IUnknown* a0) { NativePointer = (global::IMcPTStair*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class NativeViewHandle
{
    internal unsafe NativeViewHandle(global::IUnknown* a0) { p = (global::IMcsNativeView*)a0; }
    internal unsafe void ReleaseNative() { p = null; }
}
internal partial class NativeVSSorterHandle
{
    internal unsafe NativeVSSorterHandle(global::IUnknown* a0) { Pointer = (global::IMcVSSorter*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NativeWallRef
{
    internal unsafe NativeWallRef(global::IUnknown* a0) { NativePointer = (global::IMcPTWall*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class NativeWeldHandle
{
    internal unsafe NativeWeldHandle(global::IUnknown* a0) { Pointer = (global::IMcWeld*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NativeWindowRef
{
    internal unsafe NativeWindowRef(global::IUnknown* a0) { NativePointer = (global::IMcPTWindow*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class NativeXmlSourceRef
{
    internal unsafe NativeXmlSourceRef(global::IUnknown* a0) { XmlSourcePointer = (global::IMcMgdXmlPropertySrc*)a0; }
    internal unsafe void ReleasePointer() { XmlSourcePointer = null; }
}
internal partial class NodeGroupPtr
{
    internal unsafe NodeGroupPtr(global::IUnknown* a0) { Pointer = (global::IMcNodeGroup*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class NoteChainHandle
{
    internal unsafe NoteChainHandle(global::IUnknown* a0) { NativePointer = (global::IMcEntityNoteChain*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class NoteKnotHandle
{
    internal unsafe NoteKnotHandle(global::IUnknown* a0) { NativePointer = (global::IMcEntityNoteKnot*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class NoteMultiLayerHandle
{
    internal unsafe NoteMultiLayerHandle(global::IUnknown* a0) { NativePointer = (global::IMcEntityNoteMultiLayer*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class NotePositionHandle
{
    internal unsafe NotePositionHandle(global::IUnknown* a0) { NativePointer = (global::IMcEntityNotePosition*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class NoteSecantHandle
{
    internal unsafe NoteSecantHandle(global::IUnknown* a0) { NativePointer = (global::IMcEntityNoteSecant*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class ObjectAdapterPtr
{
    internal unsafe ObjectAdapterPtr(global::IUnknown* a0) { Pointer = (global::IMcObjectAdapter*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class ObjectContainerHandle
{
    internal unsafe ObjectContainerHandle(global::IUnknown* a0) { Pointer = (global::IDBObjectContainer*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class ObjNodePtr
{
    internal unsafe ObjNodePtr(global::IUnknown* a0) { Pointer = (global::IMcObjNode*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class OrdinateDimensionHandle
{
    internal unsafe OrdinateDimensionHandle(global::IUnknown* a0) { Pointer = (global::IMcOrdinateDimension*)a0; }
}
namespace Pelvira.ApplicationServices
{
    public partial class McExportFileParameters
    {
        internal unsafe void Uninit() { }
    }
}
namespace Pelvira.ApplicationServices
{
    partial class McNotificatorCtrlWindow
    {
        internal unsafe void ReleaseNative() { m_pNativeWnd = null; }
    }
}
namespace Pelvira.ApplicationServices
{
    public partial class McsProgress
    {
        internal unsafe void ReleaseNative() { m_pUmObj = null; }
    }
}
namespace Pelvira.ApplicationServices
{
    public partial class McTabManager
    {
        internal unsafe void Uninit() { }
    }
}
namespace Pelvira.Architecture
{
    public partial class McPTWall
    {
        private partial class WallMaterialLayerCollection
        {
            internal unsafe WallMaterialLayerCollection(global::Pelvira.Architecture.McPTWall a0) { }
        }
    }
}
namespace Pelvira.BimControls
{
    public partial class McNetBimTreeViewCallBack
    {
        internal unsafe void ReleaseNative() { m_pNative = null; }
    }
}
namespace Pelvira.DatabaseServices.Constraints
{
    public sealed partial class ConstraintInfo
    {
        internal unsafe ConstraintInfo(global::Pelvira.DatabaseServices.Constraints.ConstraintType a0, global::Pelvira.McObjectId a1, global::Pelvira.McObjectId a2, global::Pelvira.Geometry.Point3d a3, global::Pelvira.Geometry.Point3d a4) { }
        internal unsafe ConstraintInfo(global::Pelvira.DatabaseServices.Constraints.ConstraintType a0, global::Pelvira.McObjectId a1, global::Pelvira.McObjectId a2, global::Pelvira.Geometry.Point3d a3) { }
        internal unsafe ConstraintInfo(global::Pelvira.DatabaseServices.Constraints.ConstraintType a0, global::Pelvira.McObjectId a1, global::Pelvira.McObjectId a2) { }
        internal unsafe ConstraintInfo(global::Pelvira.DatabaseServices.Constraints.ConstraintType a0, global::Pelvira.McObjectId a1, global::Pelvira.Geometry.Point3d a2) { }
        internal unsafe ConstraintInfo(global::Pelvira.DatabaseServices.Constraints.ConstraintType a0, global::Pelvira.McObjectId a1) { }
    }
}
namespace Pelvira.DatabaseServices.Constraints
{
    public sealed partial class Constraints2D
    {
        internal unsafe void afer() { }
    }
}
namespace Pelvira.DatabaseServices.DocumentVariables
{
    public sealed partial class DocumentVariablesManager
    {
        internal unsafe void afet() { }
    }
}
namespace Pelvira.DatabaseServices
{
    public partial class DynamicDimensionValuesEventArgs
    {
        internal unsafe DynamicDimensionValuesEventArgs(uint* a0, double* a1, uint a2) { }
    }
}
namespace Pelvira.DatabaseServices
{
    public partial class InputJig
    {
        internal unsafe void Release() { m_pMonitor = null; }
    }
}
namespace Pelvira.DatabaseServices
{
    public partial class McDbEntity
    {
        protected internal McDbEntity() { }
        internal unsafe McDbEntity(global::IMcDbEntity* a0) { m_pPtr = (global::IMcObject*)a0; m_pClass = (global::IMcDbEntity*)a0; }
    }
}
namespace Pelvira.DatabaseServices
{
    public partial class McDbObject
    {
        protected internal McDbObject() { }
        internal unsafe McDbObject(global::IMcDbObject* a0) { m_pPtr = (global::IMcObject*)a0; m_pClass = (global::IMcDbObject*)a0; }
    }
}
namespace Pelvira.DatabaseServices
{
    public partial class McEntity
    {
        protected internal McEntity() { }
        internal unsafe McEntity(global::IMcEntity* a0) { m_pPtr = (global::IMcObject*)a0; }
    }
}
namespace Pelvira.DatabaseServices
{
    public partial class McGeomParam
    {
        internal unsafe McGeomParam(object a0) { }
        internal unsafe McGeomParam(global::McGeometryParam* a0) { }
        internal unsafe void Sync() { }
    }
}
namespace Pelvira.DatabaseServices
{
    public partial class McTextStyle
    {
        protected internal McTextStyle() { }
        internal unsafe McTextStyle(global::IMcTextStyle* a0) { m_pPtr = (global::IMcObject*)a0; m_pClass = (global::IMcTextStyle*)a0; }
    }
}
namespace Pelvira.DatabaseServices
{
    public partial class McUndoPoint
    {
        public McUndoPoint() { }
        internal unsafe McUndoPoint(global::IMcUndoPoint* a0) { m_pPtr = (global::IMcObject*)a0; m_pClass = (global::IMcUndoPoint*)a0; }
        public unsafe void Stop() { }
    }
}
namespace Pelvira.DatabaseServices.StandardObjects
{
    public partial class McBlockRef
    {
        internal unsafe global::Pelvira.DatabaseServices.McDocument GetBlock() { return default; }
        internal unsafe global::Pelvira.McObjectId GetOrderAsmObjBefore() { return default; }
    }
}
namespace Pelvira.DatabaseServices.StandardObjects
{
    public partial class R2VConvertorParams
    {
        internal unsafe void ReleaseNative() { m_pUmObj = null; }
    }
}
namespace Pelvira.DataServices
{
    public partial class Document
    {
        internal unsafe Document(object a0, bool a1) { }
    }
}
namespace Pelvira.DataServices
{
    public partial class Element
    {
        internal unsafe Element(global::IDBElement* a0, bool a1) { m_pElement = (global::IDBElement*)a0; }
    }
}
namespace Pelvira.DataServices
{
    public partial class McNetDBElementFilterCtrl
    {
        internal unsafe void ReleaseNative() { m_pNative = null; }
    }
}
namespace Pelvira.DataServices
{
    public partial class McNetNotebookService
    {
        internal unsafe void ReleaseNative() { m_pNative = null; }
    }
}
namespace Pelvira.DataServices
{
    public partial class McNetNotebookTableService
    {
        internal unsafe void ReleaseNative() { m_pNative = null; }
    }
}
namespace Pelvira.DataServices
{
    public partial class ObjectContainerManager
    {
        internal unsafe void ReleaseContainer() { m_pContainer = null; }
    }
}
namespace Pelvira.Dimensions
{
    public partial class McFitsDataTable
    {
        internal unsafe void LoadFitTable() { }
    }
}
namespace Pelvira.Graphics
{
    public partial class McCxImage
    {
        internal unsafe void ReleaseImage() { m_pImage = null; }
    }
}
namespace Pelvira.Graphics
{
    public partial class McTransientGraphics
    {
        public unsafe void HideAll() { }
    }
}
namespace Pelvira.Mc3D
{
    public partial class BooleanFeature
    {
        internal unsafe global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetOtherItems() { return default; }
    }
}
namespace Pelvira.Mc3D
{
    public partial class CoordSysObject
    {
        internal unsafe global::System.Collections.Generic.List<global::Pelvira.DatabaseServices.McGeomParam> GetDefinitionParams() { return default; }
    }
}
namespace Pelvira.Mc3D
{
    public partial class DocHistory
    {
        internal unsafe global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetDrawingViews() { return default; }
        internal unsafe global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetSections() { return default; }
    }
}
namespace Pelvira.Mc3D
{
    public partial class DrawingView
    {
        internal unsafe global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetAll3dEntitiesInView() { return default; }
    }
}
namespace Pelvira.Mc3D
{
    public partial class EdgeFeature
    {
        internal unsafe global::System.Collections.Generic.List<global::Pelvira.McObjectId> GetEdges() { return default; }
    }
}
namespace Pelvira.Mc3D
{
    public partial class HistoryItem
    {
        public unsafe global::Pelvira.McObjectId GetOrderObjBefore() { return default; }
        public unsafe global::Pelvira.McObjectId GetOrderAsmObjBefore() { return default; }
    }
}
namespace Pelvira.Mc3D
{
    public partial class Mc3dSolid
    {
        protected internal Mc3dSolid() { }
        internal unsafe Mc3dSolid(global::IMc3dSolid* a0) { m_pPtr = (global::IMcObject*)a0; m_pClass = (global::IMc3dSolid*)a0; }
        internal unsafe global::Pelvira.McObjectId GetLastPartItem() { return default; }
        internal unsafe global::Pelvira.Mc3D.AssocMoveFeature AddAssocMoveFeature() { return default; }
        internal unsafe global::Pelvira.Mc3D.AssocRotateFeature AddAssocRotateFeature() { return default; }
        internal unsafe global::Pelvira.Mc3D.AssocScaleFeature AddAssocScaleFeature() { return default; }
    }
}
namespace Pelvira.Mc3D
{
    internal partial class SolidBodyProp
    {
        internal unsafe void ReleaseNative() { mpBC = null; }
    }
}
namespace Pelvira.Objects
{
    public partial class McEntityExtension
    {
        protected internal McEntityExtension() { }
        internal unsafe McEntityExtension(global::Pelvira.Objects.McCustomNativeBase a0, global::System.Guid a1) { }
    }
}
namespace Pelvira.Objects
{
    public partial class McParser
    {
        internal unsafe void ReleaseProvider() { m_pParserProvider = null; }
    }
}
namespace Pelvira.Objects
{
    public partial class McQuickCalc
    {
        internal unsafe void ReleaseNative() { m_pUmObj = null; }
    }
}
namespace Pelvira.PanelCalculator
{
    public partial class McPanelCalculator
    {
        protected internal McPanelCalculator() { }
        internal unsafe McPanelCalculator(global::IMcPanelCalculator* a0) { m_pPtr = (global::IMcObject*)a0; m_pClass = (global::IMcPanelCalculator*)a0; }
        internal unsafe void ReleaseCalculator() { m_pClass = null; }
    }
}
namespace Pelvira.Projects
{
    public partial class McBasePrjNode
    {
        protected internal McBasePrjNode() { m_id = new global::Pelvira.McObjectId(global::System.Guid.NewGuid()); } // each node has its id from the start
        internal unsafe McBasePrjNode(object a0) { }
        internal unsafe McBasePrjNode(global::IMcBasePrjNode* a0) { m_pPtr = (global::IMcObject*)a0; m_pClass = (global::IMcBasePrjNode*)a0; }
    }
}
namespace Pelvira.Projects
{
    public partial class McNodeGroup
    {
        protected internal McNodeGroup() { }
        internal unsafe McNodeGroup(object a0) { }
        internal unsafe McNodeGroup(global::IMcNodeGroup* a0) { m_pPtr = (global::IMcObject*)a0; m_pClass = (global::IMcNodeGroup*)a0; }
    }
}
namespace Pelvira.Projects
{
    public partial class McPrjNode
    {
        protected internal McPrjNode() { }
        internal unsafe McPrjNode(global::IMcPrjNode* a0) { m_pPtr = (global::IMcObject*)a0; m_pClass = (global::IMcPrjNode*)a0; }
        internal unsafe McPrjNode(object a0) { }
        internal unsafe global::Pelvira.Projects.McInsertionNode GetFirstInsertion() { return default; }
    }
}
namespace Pelvira.Projects
{
    public partial class McProjectCtrl
    {
        internal unsafe void ReleaseControl() { m_pCtrl = null; }
    }
}
namespace Pelvira.Symbols
{
    public partial class McArrow
    {
        internal unsafe void Sync() { }
    }
}
namespace Pelvira.Symbols
{
    public partial class McBLSegment
    {
        internal unsafe McBLSegment(global::IMcBaseLeader* a0, int a1) { }
    }
}
namespace Pelvira.Symbols
{
    public partial class McBLSegmentList
    {
        internal unsafe McBLSegmentList(global::IMcBaseLeader* a0, int a1) { }
    }
}
namespace Pelvira.Symbols
{
    public partial class McPointCollection
    {
        internal unsafe void Sync() { }
    }
}
internal partial class PerpendicularTrajectoryPointer
{
    internal unsafe PerpendicularTrajectoryPointer(global::IUnknown* a0) { Pointer = (global::IMcPerpendicularTrajectory*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class PlanarSketchHandle
{
    internal unsafe PlanarSketchHandle(global::IUnknown* a0) { p = (global::IMcPlanarSketch*)a0; }
    internal unsafe void Release() { p = null; }
}
internal partial class PlaneHandle
{
    internal unsafe PlaneHandle(global::IUnknown* a0) { p = (global::IMc3dWorkPlane*)a0; }
    internal unsafe void Release() { p = null; }
}
internal partial class PointWrapper
{
    internal unsafe PointWrapper(global::IUnknown* a0) { NativePointer = (global::IMcPoint*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class PolylineBasedEntityHandle
{
    internal unsafe PolylineBasedEntityHandle(global::IUnknown* a0) { Pointer = (global::IMcPolylineBasedEntity*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class PolylineTrajectoryPointer
{
    internal unsafe PolylineTrajectoryPointer(global::IUnknown* a0) { Pointer = (global::IMcPolylineTrajectory*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class PolylineWrapper
{
    internal unsafe PolylineWrapper(global::IUnknown* a0) { NativePointer = (global::IMcPolyline*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class PrjNodePtr
{
    internal unsafe PrjNodePtr(global::IUnknown* a0) { Pointer = (global::IMcPrjNode*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class ProjectionSketchEntHandle
{
    internal unsafe ProjectionSketchEntHandle(global::IUnknown* a0) { p = (global::IMcProjSketchEnt*)a0; }
    internal unsafe void Release() { p = null; }
}
internal partial class ProjectPtr
{
    internal unsafe ProjectPtr(global::IUnknown* a0) { Pointer = (global::IMcProject*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class PtBaseWallHandle
{
    internal unsafe PtBaseWallHandle(global::IUnknown* a0) { Pointer = (global::IMcPTBaseWall*)a0; }
}
internal partial class PtObjectHandle
{
    internal unsafe PtObjectHandle(global::IUnknown* a0) { Pointer = (global::IMcPTObject*)a0; }
}
internal partial class RadialDimensionHandle
{
    internal unsafe RadialDimensionHandle(global::IUnknown* a0) { Pointer = (global::IMcRadialDimension*)a0; }
}
internal partial class RayTrajectoryPointer
{
    internal unsafe RayTrajectoryPointer(global::IUnknown* a0) { Pointer = (global::IMcRayTrajectory*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class RayWrapper
{
    internal unsafe RayWrapper(global::IUnknown* a0) { NativePointer = (global::IMcRay*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class RecentValuesHandle
{
    internal unsafe RecentValuesHandle(global::IUnknown* a0) { p = (global::IMcRecentValues*)a0; }
    internal unsafe void ReleaseNative() { p = null; }
}
internal partial class RectPatFeatureHandle
{
    internal unsafe RectPatFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dRectPatFeature*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class ReferenceItemPtr
{
    internal unsafe ReferenceItemPtr(global::IUnknown* a0) { Pointer = (global::IMcReferenceItem*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class ReportManagerPtr
{
    internal unsafe ReportManagerPtr(global::IUnknown* a0) { Pointer = (global::IMcReportManager*)a0; }
    internal unsafe void ReleasePointer() { Pointer = null; }
}
internal partial class RevolveFeatureHandle
{
    internal unsafe RevolveFeatureHandle(global::IUnknown* a0) { p = (global::IMc3dRevolveFeature*)a0; }
    internal unsafe void Release() { p = null; }
}
internal partial class RodPointer
{
    internal unsafe RodPointer(global::IUnknown* a0) { Pointer = (global::ISpdsRod*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class RodTrajectoryPointer
{
    internal unsafe RodTrajectoryPointer(global::IUnknown* a0) { Pointer = (global::ISpdsRodTrajectory*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class RoomHandle
{
    internal unsafe RoomHandle(global::IUnknown* a0) { Pointer = (global::IMcRoom*)a0; }
}
internal partial class SchematicViewPointer
{
    internal unsafe SchematicViewPointer(global::IUnknown* a0) { Pointer = (global::IMcRfSchematicView*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class ScriptObjectHandle
{
    internal unsafe ScriptObjectHandle(global::IUnknown* a0) { ScriptObjectPointer = (global::IMcScriptObject*)a0; }
    internal unsafe void ReleasePointer() { ScriptObjectPointer = null; }
}
internal partial class SketchProfileHandle
{
    internal unsafe SketchProfileHandle(global::IUnknown* a0) { p = (global::IMcSketchProfile*)a0; }
    internal unsafe void Release() { p = null; }
}
internal partial class SpecLeaderHandle
{
    internal unsafe SpecLeaderHandle(global::IUnknown* a0) { Pointer = (global::IMcSpcLeader*)a0; }
}
internal partial class SpecNativeHandle
{
    internal unsafe SpecNativeHandle(global::IUnknown* a0) { Pointer = (global::IMcSpecNativeCodeUtilities*)a0; }
}
internal partial class SpecObjectHandle
{
    internal unsafe SpecObjectHandle(global::IUnknown* a0) { Pointer = (global::IMcSpecificationObject*)a0; }
}
internal partial class SplineWrapper
{
    internal unsafe SplineWrapper(global::IUnknown* a0) { NativePointer = (global::IMcSpline*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class StdPartHandle
{
    internal unsafe StdPartHandle(global::IUnknown* a0) { StdPartPointer = (global::IMcStdPart*)a0; }
    internal unsafe void ReleasePointer() { StdPartPointer = null; }
}
internal partial class SweepFeatureHandle
{
    internal unsafe SweepFeatureHandle(global::IUnknown* a0) { p = (global::IMc3dSweepFeature*)a0; }
    internal unsafe void Release() { p = null; }
}
internal partial class TextStyleHandle
{
    internal unsafe TextStyleHandle(global::IUnknown* a0) { Pointer = (global::IMcTextStyle*)a0; }
}
internal partial class TextWrapper
{
    internal unsafe TextWrapper(global::IUnknown* a0) { NativePointer = (global::IMcText*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class ThicknessFeatureHandle
{
    internal unsafe ThicknessFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dThicknessFeature*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class ThreadFeatureHandle
{
    internal unsafe ThreadFeatureHandle(global::IUnknown* a0) { NativePointer = (global::IMc3dThreadFeature*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class ToleranceHandle
{
    internal unsafe ToleranceHandle(global::IUnknown* a0) { NativePointer = (global::IMcEntityTolerance*)a0; }
    internal unsafe void ReleasePointer() { NativePointer = null; }
}
internal partial class TrajectoryPointer
{
    internal unsafe TrajectoryPointer(global::IUnknown* a0) { Pointer = (global::IMcTrajectory*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
internal partial class UndoPointWrapper
{
    internal unsafe UndoPointWrapper(global::IUnknown* a0) { NativePointer = (global::IMcUndoPoint*)a0; }
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class WeldJointHandle
{
    internal unsafe WeldJointHandle(global::IUnknown* a0) { Pointer = (global::IMcWeldJoint*)a0; }
}
internal partial class WorkPointHandle
{
    internal unsafe WorkPointHandle(global::IUnknown* a0) { WorkPointPointer = (global::IMc3dWorkPoint*)a0; }
    internal unsafe void ReleasePointer() { WorkPointPointer = null; }
}
internal partial class XLineWrapper
{
    internal unsafe void Release() { NativePointer = null; }
}
internal partial class ZonePointer
{
    internal unsafe ZonePointer(global::IUnknown* a0) { Pointer = (global::IMcRfZone*)a0; }
    internal unsafe void Release() { Pointer = null; }
}
