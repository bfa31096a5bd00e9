using System;
using Teigha.DatabaseServices;
using HostMgd.Internal.API;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Provides description of the object selected in pick point selection mode.
  /// </summary>

  public sealed class PickPointSelectedObject : SelectedObject
  {
    /// <summary>
    /// Set once by the constructor; null is accepted.
    /// </summary>
    private PickPointDescriptor m_descriptor;

    /// <summary>
    /// Initializes a new instance of the <see cref="PickPointSelectedObject"/> class.
    /// </summary>
    /// <param name="id">The object id value.</param>
    /// <param name="method">The selection method used for entity selection.</param>
    /// <param name="gsMarker">An integer value to specify the graphics marker of this selected entity.</param>
    /// <param name="descriptor">A PickPointDescriptor that specifies the pick point location and the picking direction.</param>

    public PickPointSelectedObject(ObjectId id,
                                   SelectionMethod method, int gsMarker,
                                   PickPointDescriptor descriptor)
      : base(id, method, gsMarker)
    {
      // The descriptor is stored without validation.
      m_descriptor = descriptor;
    }

    /// <summary>
    /// Returns the infinite ray describing the pick point and the pick direction.
    /// </summary>
    /// <returns>
    /// The <see cref="PickPointDescriptor"/>.
    /// </returns>

    public PickPointDescriptor? PickPoint
    {
      // May be null if null was passed to the constructor.
      get { return m_descriptor; }
    }

    /// <summary>
    /// Returns a string that represents this object, formatted with the given provider.
    /// </summary>
    /// <param name="provider">The format provider.</param>
    /// <returns>Always <see langword="null"/>.</returns>

    public new string? ToString(IFormatProvider? provider)
    {
      // Always null, after reporting the call.
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return null;
    }

    /// <summary>
    /// Returns a string that represents this object.
    /// </summary>
    /// <returns>Always <see langword="null"/>.</returns>

    public sealed override string? ToString()
    {
      // Always null, after reporting the call.
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return null;
    }
  }
}
