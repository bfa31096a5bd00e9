// Stand-in for the remaining Teigha .NET wrapper types that 039 derives from or names and that are
// defined nowhere: geometry entity bases, graphics traits, filers, overrules, event handlers and
// enums. Plain: only the shape the callers need.
using System;
using Teigha.Runtime;

namespace Teigha.Core { internal static class NativeNamespace { } }
namespace Teigha.ColorSchemes { internal static class NativeNamespace { } }
namespace Teigha.PlotSettings { internal static class NativeNamespace { } }
namespace Teigha.TD_ModelingHybrid { internal static class NativeNamespace { } }
namespace Teigha.TD_AssocRoot { internal static class NativeNamespace { } }
namespace Teigha.Runtime.Export { internal static class NativeNamespace { } }
namespace Memory { internal static class NativeNamespace { } }

namespace Teigha.ComponentModel
{
  public partial class TypeDescriptionProvider<T> : System.ComponentModel.TypeDescriptionProvider { }
}

namespace Teigha.Runtime
{
  public partial class DynamicLinkerEventArgs : EventArgs
  {
    public DynamicLinkerEventArgs(string fileName) { FileName = fileName; }
    public string FileName { get; }
  }
  public delegate void ModuleLoadedEventHandler(object sender, DynamicLinkerEventArgs e);
  public delegate void ModuleLoadingEventHandler(object sender, DynamicLinkerEventArgs e);
  public delegate void ModuleLoadAbortedEventHandler(object sender, DynamicLinkerEventArgs e);
  public delegate void ModuleUnloadedEventHandler(object sender, DynamicLinkerEventArgs e);
  public delegate void ModuleUnloadingEventHandler(object sender, DynamicLinkerEventArgs e);
  public delegate void ModuleUnloadAbortedEventHandler(object sender, DynamicLinkerEventArgs e);
  public partial class Module : RXObject { protected internal Module(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public partial interface IMenuItem { }
}

namespace Teigha.Geometry
{
  public enum KnotParameterizationEnum { Chord = 0, SqrtChord = 1, Uniform = 2, CustomParameterization = 15, NotDefinedKnotParam = 16 }
  public abstract partial class Entity3d : RXObject { protected internal Entity3d(IntPtr p) : base(p, true) { } protected internal Entity3d(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public abstract partial class Curve3d : Entity3d { protected internal Curve3d(IntPtr p) : base(p) { } }
  public abstract partial class LinearEntity3d : Curve3d { protected internal LinearEntity3d(IntPtr p) : base(p) { } }
  public abstract partial class SplineEntity3d : Curve3d { protected internal SplineEntity3d(IntPtr p) : base(p) { } }
  public abstract partial class PointEntity3d : Entity3d { protected internal PointEntity3d(IntPtr p) : base(p) { } }
  public abstract partial class Surface : Entity3d { protected internal Surface(IntPtr p) : base(p) { } }
  public abstract partial class Entity2d : RXObject { protected internal Entity2d(IntPtr p) : base(p, true) { } }
  public abstract partial class Curve2d : Entity2d { protected internal Curve2d(IntPtr p) : base(p) { } }
  public abstract partial class LinearEntity2d : Curve2d { protected internal LinearEntity2d(IntPtr p) : base(p) { } }
  public abstract partial class SplineEntity2d : Curve2d { protected internal SplineEntity2d(IntPtr p) : base(p) { } }
  public abstract partial class PointEntity2d : Entity2d { protected internal PointEntity2d(IntPtr p) : base(p) { } }
}

namespace Teigha.BoundaryRepresentation
{
  public abstract partial class BrepEntity : RXObject { protected internal BrepEntity(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  /// <summary>Traversal of the native B-rep topology, which the stand-in does not hold: it yields nothing.</summary>
  public abstract partial class BrepTraverser<T> : System.Collections.Generic.IEnumerator<T>
  {
    public T Current => default(T);
    object System.Collections.IEnumerator.Current => Current;
    public bool MoveNext() => false;
    public void Reset() { }
    public void Dispose() { }
  }
  public sealed partial class BrepComplexEnumerator : BrepTraverser<Complex> { internal BrepComplexEnumerator(object owner, object start) { } }
  public sealed partial class BrepEdgeEnumerator : BrepTraverser<Edge> { internal BrepEdgeEnumerator(object owner, object start) { } }
  public sealed partial class BrepFaceEnumerator : BrepTraverser<Face> { internal BrepFaceEnumerator(object owner, object start) { } }
  public sealed partial class BrepShellEnumerator : BrepTraverser<Shell> { internal BrepShellEnumerator(object owner, object start) { } }
  public sealed partial class BrepVertexEnumerator : BrepTraverser<Vertex> { internal BrepVertexEnumerator(object owner, object start) { } }
  public sealed partial class ComplexShellEnumerator : BrepTraverser<Shell> { internal ComplexShellEnumerator(object owner, object start) { } }
  public sealed partial class EdgeLoopEnumerator : BrepTraverser<BoundaryLoop> { internal EdgeLoopEnumerator(object owner, object start) { } }
  public sealed partial class Element2dNodeEnumerator : BrepTraverser<Node> { internal Element2dNodeEnumerator(object owner, object start) { } }
  public sealed partial class FaceLoopEnumerator : BrepTraverser<BoundaryLoop> { internal FaceLoopEnumerator(object owner, object start) { } }
  public sealed partial class LoopEdgeEnumerator : BrepTraverser<Edge> { internal LoopEdgeEnumerator(object owner, object start) { } }
  public sealed partial class LoopVertexEnumerator : BrepTraverser<Vertex> { internal LoopVertexEnumerator(object owner, object start) { } }
  public sealed partial class Mesh2dElement2dEnumerator : BrepTraverser<Element2d> { internal Mesh2dElement2dEnumerator(object owner, object start) { } }
  public sealed partial class ShellFaceEnumerator : BrepTraverser<Face> { internal ShellFaceEnumerator(object owner, object start) { } }
  public sealed partial class VertexEdgeEnumerator : BrepTraverser<Edge> { internal VertexEdgeEnumerator(object owner, object start) { } }
  public sealed partial class VertexLoopEnumerator : BrepTraverser<BoundaryLoop> { internal VertexLoopEnumerator(object owner, object start) { } }
}

namespace Teigha.GraphicsInterface
{
  public enum RegenType { InvalidRegenType = 0, StandardDisplay = 2, HideOrShadeCommand = 3, RenderCommand = 4, ForExplode = 5, SaveWorldDrawForProxy = 6 }
  public enum DeviationType { ChordHeight = 0, MaxDevForCircle = 1, MaxDevForCurve = 2, MaxDevForBoundary = 3, MaxDevForIsoline = 4, MaxDevForFacet = 5 }
  public enum VisualStyleType { Flat = 0, FlatWithEdges, Gouraud, GouraudWithEdges, Wireframe2D, Wireframe3D, Hidden, Basic, Realistic, Conceptual, Custom }
  public enum Linetype { Solid = 1, Dashed, Dotted, DashDot, ShortDash, MediumDash, LongDash, DoubleShortDash, DoubleMediumDash, DoubleLongDash, MediumLongDash, SparseDot }
  public enum AttenuationType { None = 0, InverseLinear = 1, InverseSquare = 2 }
  [Flags] public enum AdvancedSupportFlags { None = 0 }
  public abstract partial class SubEntityTraits : RXObject { protected internal SubEntityTraits(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public abstract partial class DrawableTraits : SubEntityTraits { protected internal DrawableTraits(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public abstract partial class NonEntityTraits : RXObject { protected internal NonEntityTraits(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public abstract partial class Geometry : RXObject { protected internal Geometry(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public abstract partial class WorldGeometry : Geometry { protected internal WorldGeometry(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public abstract partial class ViewportGeometry : Geometry { protected internal ViewportGeometry(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public abstract partial class MaterialTexture : RXObject { protected internal MaterialTexture(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
}

namespace Teigha.GraphicsSystem
{
  public delegate void ViewWasCreatedEventHandler(object sender, EventArgs e);
  public delegate void ViewToBeDestroyedEventHandler(object sender, EventArgs e);
  public delegate void GsToBeUnloadedEventHandler(object sender, EventArgs e);
  public abstract partial class ImpModule : RXObject { protected internal ImpModule(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
}

namespace Teigha.LayerManager
{
  public abstract partial class LayerFilter : RXObject { protected internal LayerFilter(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public partial class LayerCollection { internal LayerCollection(object owner) { } }
}

namespace Teigha.DatabaseServices
{
  public enum DragStatus { DragStart = 0, DragEnd = 1, DragAbort = 2 }
  public partial class LayoutEventArgs : EventArgs { }
  public delegate void LayoutEventHandler(object sender, LayoutEventArgs e);
  public delegate void LayoutCopiedEventHandler(object sender, EventArgs e);
  public delegate void LayoutRenamedEventHandler(object sender, EventArgs e);
  public delegate void PlotStyleTableChangedEventHandler(object sender, EventArgs e);
  public abstract partial class StreamBuf : RXObject { protected internal StreamBuf(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public partial class AuditInfo : RXObject { protected internal AuditInfo(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public abstract partial class DxfFiler : RXObject { protected internal DxfFiler(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public abstract partial class DwgFiler : RXObject { protected internal DwgFiler(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public partial class LayerStateManager : RXObject { protected internal LayerStateManager(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public partial class DynamicBlockReferencePropertyCollection { }
  public partial class DBObjectEventExtender { }
  public abstract partial class Graph : RXObject { protected internal Graph(IntPtr p, bool autoDelete) : base(p, autoDelete) { } }
  public abstract partial class TransformOverrule : Overrule { protected TransformOverrule() : base(RXObject.NewPointer(), true) { } }
  public abstract partial class SubentityOverrule : Overrule { protected SubentityOverrule() : base(RXObject.NewPointer(), true) { } }
  public abstract partial class LayoutPaperPE : RXObject { }
  public partial class GripData : RXObject { }
  public abstract partial class FieldEvaluator : RXObject { }
  public abstract partial class FieldEvaluatorLoader : RXObject { }
  public partial class CMgdDatabaseEventImpl
  {
    internal static EventHandler m_pDatabaseConstructedEvent, m_pXrefAttachAbortedEvent;
  }
  public sealed partial class Database
  {
    /// <summary>
    /// Both arguments are ignored here. The stub goes to its (false, true) constructor rather than
    /// wrapping the native database at unmanagedPointer, as the Teigha wrapper does.
    /// </summary>
    internal Database(IntPtr unmanagedPointer, bool autoDelete) : this(false, true) { }
  }
}
