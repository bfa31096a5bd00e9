namespace Pelvira.Symbols
{
  using Pelvira.DatabaseServices;
  using Pelvira.Geometry;
  using System;
  using System.Reflection;
  using System.Collections.ObjectModel;

  /// <summary>
  /// The McPointCollection class implements a list of points in space stored in collection.
  /// </summary>
  [DefaultMember( "Item" )]
  public partial class McPointCollection : Collection<Point3d>
  {

    /// <summary>
    /// Used internally to subscribe an owner to change notifications when the collection is
    /// created. The public constructor registers no handler.
    /// </summary>
    internal McPointCollection(
      EventHandler<McPointChangedEventArgs> handler ) : base()
    {
      m_Changed += handler;
    }

    /// <summary>
    /// Default McPointCollection constructor.
    /// </summary>
    public McPointCollection() : base()
    {
    }

    /// <summary>
    /// Handling of the change points event.
    /// </summary>
    public class McPointChangedEventArgs : EventArgs
    {
      /// <summary>
      /// Provides access to the unmanaged client-side objects.
      /// </summary>
      unsafe public mu* units;

      unsafe public McPointChangedEventArgs( mu* pUnits )
      {
        units = pUnits;
      }
    }

    /// <summary>
    /// Handling of the change points event.
    /// </summary>
    public event EventHandler<McPointChangedEventArgs> m_Changed;

    /// <summary>
    /// Handling of the change points event.
    /// </summary>
    /// <param name="value0">Sender.</param>
    /// <param name="value1">Parameters.</param>
    protected void raise_m_Changed(object value0, McPointChangedEventArgs value1)
    {
      // The event field is read twice. If the last handler is removed concurrently, the invocation
      // can see null.
      if (m_Changed != null)
      {
        m_Changed(value0, value1);
      }
    }

    /// <summary>
    /// The Add method appends one point at the end of the collection.
    /// </summary>
    /// <param name="x">Coordinate X.</param>
    /// <param name="y">Coordinate Y.</param>
    /// <param name="z">Coordinate Z.</param>
    public void Add(double x, double y, double z)
    {
      // A convenience overload. It goes through Add(Point3d) and therefore InsertItem, so Sync
      // still runs.
      Point3d point = new Point3d(x, y, z);
      Add(point);
    }

    /// <summary>
    /// Adds a point at the specified index of the collection.
    /// </summary>
    /// <param name="index">Specified index.</param>
    /// <param name="newItem">Point.</param>
    protected override void InsertItem(int index, Point3d newItem)
    {
      // Every mutation goes through these overrides. Sync runs only after the base list has
      // changed, so it always sees the new contents.
      base.InsertItem(index, newItem);
      Sync();
    }

    /// <summary>
    /// Sets the point at the specified index in the collection.
    /// </summary>
    /// <param name="index">Specified index.</param>
    /// <param name="newItem">Point.</param>
    protected override void SetItem(int index, Point3d newItem)
    {
      base.SetItem(index, newItem);
      Sync();
    }

    /// <summary>
    /// Deletes a point at the specified index from collection.
    /// </summary>
    /// <param name="index">Specified index.</param>
    protected override void RemoveItem(int index)
    {
      base.RemoveItem(index);
      Sync();
    }

    /// <summary>
    /// Erases all points.
    /// </summary>
    protected override void ClearItems()
    {
      // Clear also triggers a single Sync after all points have been removed.
      base.ClearItems();
      Sync();
    }
  }
}
