using System;
using Teigha.Geometry;
using HostMgd.Internal.API;

#nullable enable

namespace HostMgd.EditorInput
{

  /// <summary>
  /// Provides description and origin of the subentity selected in crossing or window selection mode.
  /// </summary>

  public sealed class CrossingOrWindowSelectedSubObject : SelectedSubObject
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="CrossingOrWindowSelectedSubObject"/> class.
    /// </summary>
    /// <param name="path">The subentity path value.</param>
    /// <param name="method">The selection method used for entity selection.</param>
    /// <param name="gsMarker">
    /// An integer value to specify the graphics marker of this selected subentity.
    /// </param>
    public CrossingOrWindowSelectedSubObject(System.ValueType path, SelectionMethod method, int gsMarker)
      : base(path, method, gsMarker)
    {
    }

    /// <summary>Returns the points selected.</summary>
    /// <returns>An empty array of <see cref="PickPointDescriptor"/>.</returns>
    public PickPointDescriptor[]? GetPickPoints()
    {
      // A new empty array on every call, never null, so callers can iterate without a check.
      return new PickPointDescriptor[0];
    }

    /// <summary>
    /// Returns a string that represents this object, formatted with the given provider.
    /// </summary>
    /// <param name="provider">The format provider.</param>
    /// <returns>Always an empty string.</returns>
    public new string? ToString(IFormatProvider? provider)
    {
      // Returns an empty string rather than null, unlike the other selected-subobject classes.
      return "";
    }

    /// <summary>
    /// Returns a string that represents this object.
    /// </summary>
    /// <returns>Always an empty string.</returns>
    public sealed override string? ToString()
    {
      // An empty string, so printing this object produces no text.
      return "";
    }
  }
}
