/*
 * Wraps native dimension data, a collection of it, and the arguments for a changed dimension
 * value. The collection exposes its elements through its indexer and Count. It copies them into
 * arrays one element at a time and enumerates them with a position-based enumerator that rereads
 * Count at every step.
 */
using System;
using System.Collections;

using Teigha.Geometry;
using Teigha.Runtime;

namespace Teigha.DatabaseServices
{
  [Wrapper("hstDimData")]
  public sealed partial class DynamicDimensionData : DisposableWrapper 
  {
    /// <summary>
    /// Internal use.
    /// </summary>
    internal DynamicDimensionData(IntPtr unmanagedPointer, bool autoDelete)
    : base(unmanagedPointer, autoDelete) {}

    internal unsafe hstDimData* GetImpObj()
    {
      return (hstDimData*)UnmanagedObject.ToPointer();
    }

    public static DynamicDimensionData Create(IntPtr unmanagedPointer, bool autoDelete)
    {
      return new DynamicDimensionData(unmanagedPointer, autoDelete);
    }

  }

  public sealed partial class DynamicDimensionDataCollection : DisposableWrapper, ICollection
  {
    /// <summary>
    /// Internal use.
    /// </summary>
    internal unsafe NativeSlot* GetImpObj()
    {
        return (NativeSlot*)UnmanagedObject.ToPointer();
    }

    /// <summary>
    /// The typed overload simply routes to the explicit ICollection implementation, so both copy
    /// the same way.
    /// </summary>
    public void CopyTo(DynamicDimensionData[] arr, int index)
    {
      ((ICollection)this).CopyTo(arr, index);
    }

    public IEnumerator GetEnumerator()
    {
      return new DynamicDimensionDataCollectionEnumerator(this);
    }

    /// <summary>
    /// Writes elements from arr[index] onward. With Count 3 and index 2, they land at positions 2,
    /// 3 and 4. Count is read once, before the loop starts.
    /// </summary>
    void ICollection.CopyTo(Array arr, int index)
    {
      int i;
      int countLocal = this.Count;
      for (i = 0; i < countLocal; i++)
      {
        arr.SetValue(this[i], index);
        index++;
      }
    }

    bool ICollection.IsSynchronized
    {
      get { return false; }
    }

    object ICollection.SyncRoot
    {
      get { return null; }
    }
  }

  public sealed class DynamicDimensionChangedEventArgs
  {
    Int32 m_iIndex;
    double m_dValue;
    
    /// <summary>
    /// Carries the position of the changed dimension and the new value it received.
    /// </summary>
    public DynamicDimensionChangedEventArgs(int index, double value)
    {
      m_iIndex = index;
      m_dValue = value;
    }

    /// <summary>
    /// Index of the dimension that was changed. 
    /// </summary>
    public int Index { get { return m_iIndex; } }
    
    /// <summary>
    /// New value. 
    /// </summary>
    public double Value { get { return m_dValue;} }
  }

  internal class DynamicDimensionDataCollectionEnumerator : IEnumerator
  {
    DynamicDimensionDataCollection m_col;
    int m_i;

    protected internal DynamicDimensionDataCollectionEnumerator(DynamicDimensionDataCollection collection)
    {
      m_col = collection;
      // -1 means before the first element, so MoveNext must be called before Current.
      m_i = -1;
    }

    public virtual bool MoveNext()
    {
      m_i++;
      return m_i < m_col.Count;
    }

    public virtual void Reset()
    {
      m_i = -1;
    }

    public virtual object Current
    {
      get
      {
        if (m_i >= 0)
        {
          int i = m_i;
          // Each read checks the index against the current Count and fetches the element fresh
          // from the collection.
          if (i < m_col.Count)
            return m_col[i];
        }
        throw new System.InvalidOperationException();
      }
    }
  }
}
