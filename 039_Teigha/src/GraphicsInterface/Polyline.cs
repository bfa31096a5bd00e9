/*
 * Holds managed forms of graphics polylines. Polyline carries a point collection, a normal vector
 * and a base sub-entity marker. PolylineCollection is a growable list over an array, whose logical
 * size m_count is kept apart from its capacity m_imp.Length. Every index check uses m_count, so
 * slots beyond it are never read through the indexer.
 */
namespace Teigha.GraphicsInterface
{
  using System;

  using Runtime;
  using Teigha.Geometry;
#pragma warning disable 1591

#region OdGiPolyline

  [WrapperAttribute("OdGiPolyline")]
  public class Polyline
  {
    #region OdGiSubEntityTraits accessors

    internal IntPtr m_ipBaseSubEntMarker; // : (IntPtr) OdGiSubEntityTraits::m_ulSubEntMarker   // or value OdDbEntity::anonymous_sub_mark

    #endregion

    #region OdGiVertexData accessors
    internal Vector3d m_vNormal;
    internal Point3dCollection m_arPoints;


    #endregion

    public Polyline(Point3dCollection pPoints, Vector3d normal, IntPtr pBaseSubEntMarker)
    {
      m_ipBaseSubEntMarker = pBaseSubEntMarker;
      m_vNormal = normal;
      m_arPoints = pPoints;
    }

    public Polyline()
    {
      // The default marker is -1, with a zero normal and an empty point collection.
      m_ipBaseSubEntMarker = new IntPtr( -1 );
      m_vNormal = new Vector3d( 0, 0, 0 );
      m_arPoints = new Point3dCollection();
    }

    public IntPtr BaseSubEntMarker
    {
      get { return m_ipBaseSubEntMarker; }
      set { m_ipBaseSubEntMarker = value; }
    }

    public Vector3d Normal
    {
      get { return m_vNormal; }
      set { m_vNormal = value; }
    }

    public Point3dCollection Points
    {
      get { return m_arPoints; }
      set { m_arPoints = value; }
    }
  }

#endregion

#region OdGiPolylineArray
  [WrapperAttribute("OdGiPolylineArray")]
  public class PolylineCollection
  {
    #region internal
    /// <summary>
    /// The number of slots in use; only m_imp[0..m_count-1] are elements.
    /// </summary>
    internal int m_count;
    internal Polyline[] m_imp;

    internal Polyline[] GetInternalArray()
    {
      return m_imp;
    }
    #endregion

    /// <summary>
    /// Sets the starting capacity; the collection starts empty, and a negative size makes array
    /// creation throw OverflowException.
    /// </summary>
    public PolylineCollection(int size)
    {
      m_imp = new Polyline[size];
    }

    public PolylineCollection()
    {
      m_imp = new Polyline[10];
    }

    public virtual int Add(Polyline value)
    {
      // Grows only when full; with the default capacity of 10, the eleventh Add grows the array to
      // 20.
      if (m_count == m_imp.Length)
        Grow(1);
      m_imp[m_count] = value;
      // Returns the index the value was stored at, then counts it.
      return m_count ++;
    }

    public virtual void Clear()
    {
      // Only the count is reset; old references stay in the array until they are overwritten.
      m_count = 0;
    }
  
    public virtual void RemoveAt(int index)
    {
      if (index < 0 || index >= m_count)
        throw new ArgumentOutOfRangeException("index");
      Polyline[] imp = m_imp;
      // Shifts the later elements down by one; with 5 elements, removing index 1 moves indexes 2
      // to 4 into 1 to 3.
      Array.Copy(imp, index + 1, imp, index, m_count - index - 1);
      m_count--;
    }
 
    public virtual int Count
    {
      get { return m_count; }
    }

    public Polyline this[int index]
    {
      get
      {
        // Checked against m_count, so unused capacity slots count as out of range.
        if (index < 0 || index >= m_count)
          throw new ArgumentOutOfRangeException("index");
        return m_imp[index];
      }
      set
      {
        if (index < 0 || index >= m_count)
          throw new ArgumentOutOfRangeException("index");
        m_imp[index] = value;
      }
    }

    private void Copy(Polyline[] source, int sourceIndex, Polyline[] destination, int destinationIndex, int length)
    {
      Array.Copy(source, sourceIndex, destination, destinationIndex, length);
    }

    private void CopyTo(Polyline[] array, int index)
    {
      // Copies only the m_count elements in use, not the whole capacity.
      Array.Copy(m_imp, 0, array, index, m_count);
    }

    private void Grow(int hint)
    {
      Polyline[] imp = m_imp;
      // Doubles the capacity; for an empty array the doubled value is 0, so the hint of 1 is used
      // instead.
      int mod = imp.Length << 1;
      Polyline[] grown = new Polyline[(mod > hint) ? mod : hint];
      // Only the used elements are copied into the larger array.
      Array.Copy(imp, 0, grown, 0, m_count);
      m_imp = grown;
    }
  }

#endregion

#pragma warning restore 1591
}
