using System;
using Teigha.Geometry;
using HostMgd.Internal.API;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Provides description and origin of the subentity selected in fence selection mode.
  /// </summary>

  public sealed class FenceSelectedSubObject : SelectedSubObject
  {
    /// <summary>
    /// The caller's array is kept by reference, so later changes to it show through
    /// GetIntersectionPoints.
    /// </summary>
    private PickPointDescriptor[] m_descriptors;

    /// <summary>
    /// Initializes a new instance of the <see cref="FenceSelectedSubObject"/> class.
    /// </summary>
    /// <param name="path">The subentity path value.</param>
    /// <param name="method">The selection method used for entity selection.</param>
    /// <param name="gsMarker">
    /// An integer value to specify the graphics marker of this selected subentity.
    /// </param>
    /// <param name="descriptors">
    /// An array of <see cref="PickPointDescriptor"/> that specifies the fence intersection points.
    /// </param>

    public FenceSelectedSubObject(
      System.ValueType path,
      SelectionMethod method,
      int gsMarker,
      PickPointDescriptor[] descriptors)
      : base(path, method, gsMarker)
    {
      // A null descriptors array is stored as is and returned later.
      m_descriptors = descriptors;
    }

    /// <summary>
    /// Returns the fence intersection points.
    /// </summary>
    /// <returns>An array of <see cref="PickPointDescriptor"/> that specifies the fence intersection points.</returns>
    /// <remarks>
    /// Each element of the returned array is an infinite line that describes one fence intersection point.
    /// Use the kind data member to determine if the segment is part of the object or a general polyline segment.
    /// </remarks>

    public PickPointDescriptor[]? GetIntersectionPoints()
    {
      // Returns the stored array itself, not a copy, so a caller editing it changes this object.
      return m_descriptors;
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
