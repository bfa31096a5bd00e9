// Stand-in for the native-backed members of 039 wrappers whose native half is missing: plain overrides (generated).
#pragma warning disable
namespace Teigha.DatabaseServices {
  partial class Assoc2dConstraintCallback {
    /// <summary>
    /// Empty here, so disposing the wrapper frees nothing. In the library this override releases
    /// the native object the wrapper holds. The other empty DeleteUnmanagedObject overrides in this
    /// file behave the same way.
    /// </summary>
    protected override void DeleteUnmanagedObject() {  }
  }
}
namespace Teigha.GraphicsSystem {
  partial class SelectionReactor {
    protected override void DeleteUnmanagedObject() {  }
  }
}
namespace Teigha.GraphicsSystem {
  partial class ImpDevice {
    /// <summary>
    /// Every member of this device does nothing and returns the default value: null views, models
    /// and bitmaps, zero sizes and false. The library's device instead forwards each call to its
    /// native graphics device. Here CreateView and ViewAt give null, and NumViews stays 0 after
    /// Add.
    /// </summary>
    public override void Add(global::Teigha.GraphicsSystem.View pView) {  }
    public override void Invalidate(global::System.Drawing.Rectangle screenRect) {  }
    public override void Invalidate() {  }
    public override void Update(global::System.Drawing.Rectangle pUpdatedRect) {  }
    public override void Update() {  }
    public override void OnSize(global::Teigha.DatabaseServices.Extents2d outputRect) {  }
    public override void OnSize(global::System.Drawing.Rectangle outputRect) {  }
    public override void OnSize(global::System.Drawing.Size size) {  }
    public override global::System.Drawing.Size GetSize() { return default; }
    public override global::System.Drawing.Rectangle GetSizeRect() { return default; }
    public override global::Teigha.DatabaseServices.Extents2d GetSizeExt() { return default; }
    public override global::System.Drawing.Bitmap GetSnapshot(global::System.Drawing.Rectangle rectangle) { return default; }
    public override void OnRealizeForegroundPalette() {  }
    public override void OnRealizeBackgroundPalette() {  }
    public override void OnDisplayChange(int bitsPerPixel, int xPixels, int yPixels) {  }
    public override global::Teigha.GraphicsSystem.View CreateView(global::Teigha.GraphicsSystem.ClientViewInfo pViewInfo, bool enableLayerVisibilityPerView) { return default; }
    public override global::Teigha.GraphicsSystem.View CreateView(global::Teigha.GraphicsSystem.ClientViewInfo pViewInfo) { return default; }
    public override global::Teigha.GraphicsSystem.View CreateView() { return default; }
    public override void InsertView(int viewIndex, global::Teigha.GraphicsSystem.View pView) {  }
    public override global::Teigha.GraphicsSystem.Model CreateModel() { return default; }
    public override bool Erase(int viewIndex) { return default; }
    public override bool Erase(global::Teigha.GraphicsSystem.View pView) { return default; }
    public override void EraseAll() {  }
    public override global::Teigha.GraphicsSystem.View ViewAt(int viewIndex) { return default; }
    /// <summary>
    /// The palette is only kept in a field that nothing reads, so it has no effect on background
    /// colour or drawing. The library hands the palette to the native device.
    /// </summary>
    public override void SetLogicalPalette(global::System.Drawing.Color[] logicalPalette) { m_logicalPalette = logicalPalette; }
    global::System.Drawing.Color[] m_logicalPalette;
    public override global::Teigha.GraphicsInterface.Context UserGiContext { get => default; set { } }
    public override bool IsValid { get => default; }
    public override int NumViews { get => default; }
    public override global::System.Drawing.Color BackgroundColor { get => default; set { } }
  }
}
namespace Teigha.BoundaryRepresentation {
  partial class Hit {
    protected override void DeleteUnmanagedObject() {  }
  }
}
namespace Teigha.BoundaryRepresentation {
  partial class Element2d {
    protected override void DeleteUnmanagedObject() {  }
  }
}
namespace Teigha.DatabaseServices {
  partial class SectionManagerIterator {
    protected override void DeleteUnmanagedObject() {  }
    object global::System.Collections.IEnumerator.Current { get => default; }
  }
}
namespace Teigha.BoundaryRepresentation {
  partial class Mesh2dControl {
    protected override void DeleteUnmanagedObject() {  }
  }
}
namespace Teigha.BoundaryRepresentation {
  partial class Mesh2dFilter {
    protected override void DeleteUnmanagedObject() {  }
  }
}
namespace Teigha.BoundaryRepresentation {
  partial class Mesh2d {
    protected override void DeleteUnmanagedObject() {  }
  }
}
namespace Teigha.BoundaryRepresentation {
  partial class Node {
    protected override void DeleteUnmanagedObject() {  }
  }
}
namespace Teigha.Runtime {
  partial class DictionaryIterator {
    object global::System.Collections.IDictionaryEnumerator.Key { get => default; }
    object global::System.Collections.IDictionaryEnumerator.Value { get => default; }
    /// <summary>
    /// Always false, so enumerating this iterator yields no entries, and Key and Value give null.
    /// The library's iterator steps through the dictionary's entries.
    /// </summary>
    bool global::System.Collections.IEnumerator.MoveNext() { return default; }
  }
}
namespace Teigha.DatabaseServices {
  partial class DynamicDimensionData {
    protected override void DeleteUnmanagedObject() {  }
  }
}
namespace Teigha.DatabaseServices {
  partial class DynamicDimensionDataCollection {
    protected override void DeleteUnmanagedObject() {  }
    int global::System.Collections.ICollection.Count { get => default; }
  }
}
namespace Teigha.GraphicsInterface {
  partial class ImpWorldDraw {
    public override global::Teigha.GraphicsInterface.WorldGeometry Geometry { get => default; }
    public override double Deviation(global::Teigha.GraphicsInterface.DeviationType deviationType, global::Teigha.Geometry.Point3d pointOnCurve) { return default; }
    public override global::Teigha.GraphicsInterface.Context Context { get => default; }
    public override bool IsDragging { get => default; }
    public override int NumberOfIsolines { get => default; }
    public override global::Teigha.GraphicsInterface.Geometry RawGeometry { get => default; }
    public override bool RegenAbort { get => default; }
    public override global::Teigha.GraphicsInterface.RegenType RegenType { get => default; }
    public override global::Teigha.GraphicsInterface.SubEntityTraits SubEntityTraits { get => default; }
  }
}
namespace Teigha.GraphicsInterface {
  partial class ImpContext {
    public override global::Teigha.DatabaseServices.Database Database { get => default; }
    public override bool IsPlotGeneration { get => default; }
  }
}
namespace Teigha.GraphicsInterface {
  partial class ContextForDbDatabase {
    public override global::Teigha.DatabaseServices.Database Database { get => default; }
    public override bool IsPlotGeneration { get => default; }
  }
}
namespace Teigha.GraphicsInterface {
  partial class LinetypeCollectionEnumerator {
    object global::System.Collections.IEnumerator.Current { get => default; }
  }
}
namespace Teigha.GraphicsInterface {
  partial class LinetypeCollection {
    void global::System.Collections.IList.Clear() {  }
    void global::System.Collections.IList.RemoveAt(int index) {  }
    int global::System.Collections.ICollection.Count { get => default; }
  }
}
namespace Teigha.GraphicsInterface {
  partial class ImpViewportDraw {
    public override global::Teigha.GraphicsInterface.Viewport Viewport { get => default; }
    public override global::Teigha.GraphicsInterface.ViewportGeometry Geometry { get => default; }
    public override int SequenceNumber { get => default; }
    public override global::Teigha.DatabaseServices.ObjectId ViewportObjectId { get => default; }
    public override double Deviation(global::Teigha.GraphicsInterface.DeviationType deviationType, global::Teigha.Geometry.Point3d pointOnCurve) { return default; }
    public override global::Teigha.GraphicsInterface.Context Context { get => default; }
    public override bool IsDragging { get => default; }
    public override int NumberOfIsolines { get => default; }
    public override global::Teigha.GraphicsInterface.Geometry RawGeometry { get => default; }
    public override bool RegenAbort { get => default; }
    public override global::Teigha.GraphicsInterface.RegenType RegenType { get => default; }
    public override global::Teigha.GraphicsInterface.SubEntityTraits SubEntityTraits { get => default; }
  }
}
namespace Teigha.GraphicsInterface {
  partial class ImpViewport {
    public override global::Teigha.Geometry.Point3d DoInversePerspective(global::Teigha.Geometry.Point3d value) { return default; }
    public override global::Teigha.Geometry.Point3d DoPerspective(global::Teigha.Geometry.Point3d value) { return default; }
    public override global::Teigha.Geometry.Point2d GetNumPixelsInUnitSquare(global::Teigha.Geometry.Point3d givenWorldPoint) { return default; }
    public override int AcadWindowId { get => default; }
    public override global::Teigha.Geometry.Point3d CameraLocation { get => default; }
    public override global::Teigha.Geometry.Point3d CameraTarget { get => default; }
    public override global::Teigha.Geometry.Vector3d CameraUpVector { get => default; }
    public override global::Teigha.DatabaseServices.Extents2d DeviceContextViewportCorners { get => default; }
    public override global::Teigha.Geometry.Matrix3d EyeToModelTransform { get => default; }
    public override global::Teigha.Geometry.Matrix3d EyeToWorldTransform { get => default; }
    public override global::Teigha.GraphicsInterface.FrontAndBackClipping FrontAndBackClipping { get => default; }
    public override bool IsPerspective { get => default; }
    public override double LinetypeGenerationCriteria { get => default; }
    public override double LinetypeScaleMultiplier { get => default; }
    public override global::Teigha.Geometry.Matrix3d ModelToEyeTransform { get => default; }
    public override global::System.IntPtr ViewportId { get => default; }
    public override global::Teigha.Geometry.Matrix3d WorldToEyeTransform { get => default; }
  }
}
