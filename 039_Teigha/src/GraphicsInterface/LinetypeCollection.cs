/*
 * Exposes a native array of edge-style line types as a non-generic IList. The object-typed IList
 * members cast to Linetype and forward to the typed members. The enumerator walks indexes against
 * Count. When the wrapper deletes its native object, it clears the collection first and then
 * destroys the array.
 */
namespace Teigha.GraphicsInterface
{
  using System;
  using System.Collections;
  using System.Runtime.InteropServices;
  using Teigha.Geometry;
  using Teigha.Runtime;
  using System.Runtime.CompilerServices;
#pragma warning disable 1591

  internal partial class LinetypeCollectionEnumerator : IEnumerator
  {
    private LinetypeCollection m_col;
    private int m_i;

    protected internal LinetypeCollectionEnumerator( LinetypeCollection collection )
    {
      m_col = collection;
      // Starts before the first element, so the first MoveNext moves to index 0.
      m_i = -1;
    }

    [return: MarshalAs( UnmanagedType.U1 )]
    public virtual bool MoveNext()
    {
      // Count is read on every call; with two elements the calls return true, true, then false.
      return ++m_i < m_col.Count;
    }

    public virtual void Reset()
    {
      m_i = -1;
    }
  }

  [WrapperAttribute("OdArray<OdGiEdgeStyle::LineType>")]
  public sealed partial class LinetypeCollection : Teigha.Runtime.DisposableWrapper, IList
  {
    #region internal
    internal unsafe NativeCounter* GetImpObj()
    {
      return (NativeCounter*) UnmanagedObject.ToPointer();
    }
    internal LinetypeCollection(IntPtr unamanagedPointer, [MarshalAs( UnmanagedType.U1 ), In] bool autoDelete) : base(unamanagedPointer, autoDelete)
    {
    }
    #endregion

    public IEnumerator GetEnumerator()
    { 
      return new LinetypeCollectionEnumerator(this);
    }

    protected sealed override unsafe void DeleteUnmanagedObject()
    {
      // The collection is emptied through the wrapper before the native array itself is destroyed.
      this.Clear( );
      var arrayPtr = GetImpObj();
      // With no native pointer there is nothing to delete, so only Clear runs.
      if( arrayPtr != null )
        OdGiEdgeStyleLinetypeArray_delDtor( arrayPtr, 1 );
    }

    void ICollection.CopyTo(Array array, int index)
    {
      int count = Count;
      for (int i = 0; i < count; ++i)
      {
        // Elements go to consecutive slots starting at index; the target must have room for Count
        // elements from there.
        array.SetValue(this[i], index);
        index ++;
      }
    }

    int IList.Add(object value)
    {
      // A value that is not a Linetype makes the cast throw before anything is added.
      return Add((Linetype)value);
    }

    [return: MarshalAs( UnmanagedType.U1 )]
    bool IList.Contains(object value)
    {
      return Contains((Linetype)value);
    }

    int IList.IndexOf(object value)
    {
      return IndexOf((Linetype)value);
    }

    void IList.Insert(int index, object value)
    {
      Insert(index, (Linetype)value);
    }

    void IList.Remove(object value)
    {
      Remove((Linetype)value);
    }

    public bool IsFixedSize
    {
      [return: MarshalAs( UnmanagedType.U1 )]
      get
      {
        return false;
      }
    }

    public bool IsReadOnly
    {
      [return: MarshalAs( UnmanagedType.U1 )]
      get
      {
        return false;
      }
    }

    bool ICollection.IsSynchronized
    {
      [return: MarshalAs( UnmanagedType.U1 )]
      get
      {
        return false;
      }
    }

    object IList.this[int index]
    {
      get
      {
        return this[index];
      }
      set
      {
        this[index] = (Linetype)value;
      }
    }

    object ICollection.SyncRoot
    {
      get
      {
        return null;
      }
    }
  }
#pragma warning restore 1591
}
