using System;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using HostMgd.Internal.API;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Provides description and origin of the object selected in crossing or window selection mode.
  /// </summary>

  public sealed class CrossingOrWindowSelectedObject : SelectedObject
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CrossingOrWindowSelectedObject"/> class.
    /// </summary>
    /// <param name="id">The object id value.</param>
    /// <param name="method">The selection method used for entity selection.</param>
    /// <param name="gsMarker">An integer value to specify the graphics marker of this selected entity.</param>

    public CrossingOrWindowSelectedObject(ObjectId id,
                                          SelectionMethod method, int gsMarker)
      : base(id, method, gsMarker)
    {
    }

    /// <summary>
    /// Returns the points selected.
    /// </summary>
    /// <returns>An empty array of <see cref="PickPointDescriptor"/>.</returns>

    public PickPointDescriptor[]? GetPickPoints()
    {
      // A new empty array each call, never null.
      return new PickPointDescriptor[0];
    }

    /// <summary>
    /// Returns a string that represents this object, formatted with the given provider.
    /// </summary>
    /// <param name="provider">The format provider.</param>
    /// <returns>Always an empty string.</returns>

    public new string? ToString(IFormatProvider? provider)
    {
      // Reports the call, then returns an empty string rather than null.
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return "";
    }

    /// <summary>
    /// Returns a string that represents this object.
    /// </summary>
    /// <returns>Always an empty string.</returns>

    public sealed override string? ToString()
    {
      // Reports the call, then returns an empty string.
      Logger.Report(Logger.Error, System.Reflection.MethodBase.GetCurrentMethod()!.Name, Logger.MsgNotImplemented);
      return "";
    }
  }
}
