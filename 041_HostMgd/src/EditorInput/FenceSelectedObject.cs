using System;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using HostMgd.Internal.API;

#nullable enable

namespace HostMgd.EditorInput
{
  /// <summary>
  /// Provides description of the object selected in fence selection mode.
  /// </summary>

  public sealed class FenceSelectedObject : SelectedObject
  {
    /// <summary>
    /// The caller's array is kept by reference.
    /// </summary>
    private PickPointDescriptor[] m_descriptors;

    /// <summary>
    /// Initializes a new instance of the <see cref="FenceSelectedObject"/> class.
    /// </summary>
    /// <param name="id">The object id value.</param>
    /// <param name="method">The selection method used for entity selection.</param>
    /// <param name="gsMarker">An integer value to specify the graphics marker of this selected entity.</param>
    /// <param name="descriptors">The fence intersection points.</param>

    public FenceSelectedObject(ObjectId id,
                               SelectionMethod method, int gsMarker,
                               PickPointDescriptor[] descriptors)
      : base(id, method, gsMarker)
    {
      // Null is not rejected and comes back from GetIntersectionPoints.
      m_descriptors = descriptors;
    }

    /// <summary>
    /// Returns the fence intersection points.
    /// </summary>
    /// <returns>An array of <see cref="PickPointDescriptor"/> that specifies the fence intersection points.</returns>
    /// <remarks>
    /// Each element of the returned array is an infinite line that describes one fence intersection point.<br/>
    /// Use the kind data member to determine if the segment is part of the object or a general polyline segment.
    /// </remarks>

    public PickPointDescriptor[]? GetIntersectionPoints()
    {
      // Returns the stored array itself; changes to it change this object.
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
