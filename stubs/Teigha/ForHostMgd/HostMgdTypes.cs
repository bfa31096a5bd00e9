// Teigha .NET members and types that the HostMgd layer (041, 043, 045, 047) names and the Teigha
// stand-in does not otherwise hold: drawable overridables, plot settings enums, the drawing's
// measurement system, a transaction made over a native pointer.
using System;

namespace Teigha.GraphicsInterface
{
  public abstract partial class Drawable
  {
    public virtual Teigha.DatabaseServices.ObjectId Id => Teigha.DatabaseServices.ObjectId.Null;
    public virtual bool IsPersistent => false;
    protected internal virtual int SubSetAttributes(DrawableTraits traits) => 0;
    protected internal virtual bool SubWorldDraw(WorldDraw wd) => false;
    protected internal virtual void SubViewportDraw(ViewportDraw vd) { }
    protected internal virtual int SubViewportDrawLogicalFlags(ViewportDraw vd) => 0;
  }

  public enum TransientDrawingMode { DirectTopmost = 0, DirectShortTerm = 1, Highlight = 2, Main = 3, Sprite = 4, Contrast = 5 }
}

namespace Teigha.DatabaseServices
{
  public enum MeasurementValue { English = 0, Metric = 1 }

  public sealed partial class Database
  {
    /// <summary>MEASUREMENT of the drawing: imperial or metric units.</summary>
    public MeasurementValue Measurement { get; set; } = MeasurementValue.Metric;
  }

  public partial class Transaction
  {
    protected internal Transaction(IntPtr unmanagedPointer, bool autoDelete) : base(unmanagedPointer, autoDelete) { }
  }

  public struct FullSubentityPath
  {
    private readonly ObjectId[] m_ids;
    public FullSubentityPath(ObjectId[] objectIds) { m_ids = objectIds; }
    public ObjectId[] GetObjectIds() => m_ids;
  }

  public class PlotSettings : DBObject { }

  public enum PlotType { AcDbDisplay = 0, AcDbExtents = 1, AcDbLimits = 2, AcDbView = 3, AcDbWindow = 4, AcDbLayout = 5 }
  public enum PlotRotation { Degrees000 = 0, Degrees090 = 1, Degrees180 = 2, Degrees270 = 3 }
  public enum PlotPaperUnit { Inches = 0, Millimeters = 1, Pixels = 2 }
  public sealed class PlotStyleInterfaceOverrides { }
  public sealed class Image : IDisposable { public void Dispose() { } }
  public class Field : DBObject { }
}

namespace Teigha.PlottingServices { internal static class NativeNamespace { } }
namespace Teigha.Windows { internal static class NativeNamespace { } }

namespace Teigha.DatabaseServices
{
  public partial struct ObjectId
  {
    /// <summary>The native object id as a number (the wrapped object's pointer).</summary>
    public long OldId => (long)OldIdPtr;
  }

  public sealed partial class ResultBuffer
  {
    /// <summary>Wraps a native result-buffer chain; the stand-in has no native chain, so the buffer is empty.</summary>
    public static ResultBuffer Create(IntPtr unmanagedPointer, bool autoDelete) => new ResultBuffer();
  }
}
