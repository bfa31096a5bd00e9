// Stand-in for members of 039 wrappers whose native half is missing: the native collections,
// iterators and copies behind them are not there, so these are plain.
#pragma warning disable
using System;
using Teigha.Runtime;

public partial struct OdBrMeshControl { public static bool operator ==(OdBrMeshControl a, OdBrMeshControl b) => true; public static bool operator !=(OdBrMeshControl a, OdBrMeshControl b) => false; public override bool Equals(object o) => o is OdBrMeshControl; public override int GetHashCode() => 0; }
public partial struct OdBrHit { public static bool operator ==(OdBrHit a, OdBrHit b) => true; public static bool operator !=(OdBrHit a, OdBrHit b) => false; public override bool Equals(object o) => o is OdBrHit; public override int GetHashCode() => 0; }

namespace Teigha.DatabaseServices
{
  public sealed partial class DynamicBlockReferenceProperty { DynamicBlockReferencePropertyCollection mpArray; }
  public sealed partial class DynamicBlockReferencePropertyCollectionEnumerator { DynamicBlockReferencePropertyCollection m_col; }
  public partial class DynamicBlockReferencePropertyCollection { public int Count => 0; public DynamicBlockReferenceProperty this[int index] => new DynamicBlockReferenceProperty(this, index); }
  public sealed partial class DynamicDimensionDataCollection { public int Count => 0; public DynamicDimensionData this[int index] => null; }
  public partial struct ObjectId
  {
    internal unsafe DBObject openObjectAndCheckLayer(OpenMode mode, bool openErased, bool forceOpenOnLockedLayer, ObjectId* layerId) => GetObject(mode, openErased, forceOpenOnLockedLayer);
  }
  public sealed partial class ResultBuffer { internal unsafe OdDbEvalVariant* GetImpObj() => (OdDbEvalVariant*)UnmanagedObject.ToPointer(); }
  public partial class ObjectIdCollection : IDisposable { public void Dispose() { } }
}

namespace Teigha.GraphicsInterface
{
  public abstract partial class Drawable { internal unsafe OdGiDrawable* GetImpObj() => (OdGiDrawable*)UnmanagedObject.ToPointer(); }
  public abstract partial class DrawableTraits { internal unsafe OdGiDrawableTraits* GetImpObj() => (OdGiDrawableTraits*)UnmanagedObject.ToPointer(); }
  public sealed partial class DisplayStyle { public DisplayStyle() : this(RXObject.NewPointer(), true) { } }
  public sealed partial class FaceStyle { public FaceStyle() : this(RXObject.NewPointer(), true) { } }
  public partial class GIRasterImage
  {
    /// <summary>
    /// Gives null in this stub, whatever the arguments, whereas the real Teigha
    /// GIRasterImage.Convert returns a converted copy of the image.
    /// </summary>
    public GIRasterImage Convert(bool convertPaletteToRGB, double brightness, double contrast, double fade, System.Drawing.Color backgroundColor, bool flipX, bool flipY, bool flipXandY) => null;
  }
  public sealed partial class LinetypeCollection
  {
    readonly System.Collections.Generic.List<Linetype> m_items = new System.Collections.Generic.List<Linetype>();
    public int Count => m_items.Count;
    public void Clear() => m_items.Clear();
    public void RemoveAt(int index) => m_items.RemoveAt(index);
    public Linetype this[int index] { get => m_items[index]; set => m_items[index] = value; }
  }
}

namespace Teigha.GraphicsSystem
{
  public partial class View { public virtual void SetView(Teigha.Geometry.Point3d position, Teigha.Geometry.Point3d target, Teigha.Geometry.Vector3d upVector, double fieldWidth, double fieldHeight, Projection projection) { } }
}

namespace Teigha.Runtime
{
  public partial class DictionaryIterator { public object Key => null; public object Value => null; }
  public abstract partial class DisposableWrapper
  {
    internal void Attach(IntPtr unmanagedPointer, bool autoDelete) { nativePointer = unmanagedPointer; m_autoDelete = autoDelete; }
  }
}
