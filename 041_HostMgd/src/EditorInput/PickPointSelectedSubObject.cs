using System;
using HostMgd.Internal.API;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Provides description and origin of the subentity selected in pick point selection mode.
  /// </summary>

  public sealed class PickPointSelectedSubObject : SelectedSubObject
  {
    /// <summary>
    /// Stored as given; a null descriptor is accepted and returned by PickPoint.
    /// </summary>
    private PickPointDescriptor m_descriptor;

    /// <summary>
    /// Initializes a new instance of the <see cref="PickPointSelectedSubObject"/> class.
    /// </summary>
    /// <param name="path">The subentity path value.</param>
    /// <param name="method">The selection method used for entity selection.</param>
    /// <param name="gsMarker">
    /// An integer value to specify the graphics marker of this selected subentity.
    /// </param>
    /// <param name="descriptor">
    /// A <see cref="PickPointDescriptor"/> that specifies the pick point location and the picking direction.
    /// </param>

    public PickPointSelectedSubObject(
      System.ValueType path,
      SelectionMethod method,
      int gsMarker,
      PickPointDescriptor descriptor)
      : base(path, method, gsMarker)
    {
      // The descriptor is shared with the caller, but it cannot change because PickPointDescriptor
      // has no setters.
      m_descriptor = descriptor;
    }

    /// <summary>
    /// Returns the infinite ray describing the pick point and the pick direction.
    /// </summary>
    /// <value>
    /// The <see cref="PickPointDescriptor"/>.
    /// </value>

    public PickPointDescriptor? PickPoint
    {
      // May be null if the constructor was given null.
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
