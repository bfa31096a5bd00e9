namespace Teigha.DatabaseServices
{
  using System;
  using System.Collections;
  using System.Runtime.InteropServices;
  using Teigha.Colors;
#pragma warning disable 1591
  /// <summary>
  /// Structure describes information for mlinestyle element.
  /// </summary>
  public struct MlineStyleElement
  {
    /// <summary>
    /// Offset of this element from the multiline centre line.
    /// </summary>
    internal double m_offset;
    internal Color m_color;
    internal ObjectId m_linetypeId;
    
    public MlineStyleElement( double offset, Color color, ObjectId linetypeId)
    {
      m_offset = offset;
      m_color = color;
      m_linetypeId = linetypeId;
    }
    
    public string ToString(IFormatProvider provider)
    {
      return string.Format(provider, "({0},{1},{2})", m_offset, m_color.ToString(provider), m_linetypeId.ToString(provider)); 
    }
    
    public override string ToString()
    {
      return ToString(null);
    }
    
    /// <summary>
    /// A default-constructed struct has a null colour, so the getter creates one on first access.
    /// Because this is a struct, that new colour is kept only in the copy the getter ran on.
    /// </summary>
    public Color Color
    {
      get
      {
        if (m_color == null)
          m_color = new Color();
        return m_color;
      }
    }

    public ObjectId LinetypeId
    { get { return m_linetypeId; } }

    public double Offset
    { get { return m_offset; } }
  }

    /// <summary>
    /// Collection of mline style elements
    /// </summary>
    public sealed partial class MlineStyleElementCollection : ICollection
    {
        /// <summary>
        /// The elements live in the native style; this collection keeps no copy of them.
        /// </summary>
        MlineStyle m_style;

        // constructor is not accessible from the outside
        internal MlineStyleElementCollection(MlineStyle style)
        {
            m_style = style;
        }

        /// <summary>
        /// Copy this collection to one-dimensional Array object, using the specified index of it.
        /// </summary>
        /// <param name="arr">One-dimensional Array object</param>
        /// <param name="index">Index to start copying</param>
        public void CopyTo(MlineStyleElement[] arr, int index)
        {
            ((ICollection)this).CopyTo(arr, index);
        }

        /// <summary>
        /// Returns an enumerator that can iterate the collection.
        /// </summary>
        /// <returns></returns>
        public MlineStyleElementCollectionEnumerator GetEnumerator()
        {
            return new MlineStyleElementCollectionEnumerator(this);
        }

        /// <summary>
        /// Element i goes to arr[i + index], so the array needs Count + index slots at least.
        /// </summary>
        void ICollection.CopyTo(Array arr, int index)
        {
            int count = Count;

            for (int i = 0; i < count; i++)
            {
                MlineStyleElement element = this[i];
                arr.SetValue(element, i + index);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return new MlineStyleElementCollectionEnumerator(this);
        }

        /// <summary>
        /// Remove element pointed by the given index.
        /// </summary>
        /// <param name="index">Index to remove</param>
        public unsafe void RemoveAt(int index)
        {
          // Removes the element from the native style right away; any enumerator still running
          // sees the shorter Count.
          OdDbMlineStyle_removeAt(m_style.GetImpObj(), index);
          GC.KeepAlive(this);
        }

        /// <summary>
        /// Gets number of elements in this collection
        /// </summary>
        public unsafe int Count
        {
           get
           {
             // Asks the native style for its count on every read.
             int ret = OdDbMlineStyle_elements(m_style.GetImpObj());
             GC.KeepAlive(this);
             return ret;
           }
        }

        bool ICollection.IsSynchronized
        {
          [return: MarshalAs(UnmanagedType.U1)]
          get { return false; }
        }

        object ICollection.SyncRoot
        {
          get { return null; }
        }
    }

    /// <summary>
    /// Enumerator for MlineStyleElementCollection
    /// </summary>
    public sealed class MlineStyleElementCollectionEnumerator : IEnumerator
    {
        /// <summary>
        /// Starts at -1; reading Current before MoveNext uses index -1.
        /// </summary>
        MlineStyleElementCollection m_col;
        int m_i;

        /// <summary>
        /// Constructor of enumerotor
        /// </summary>
        /// <param name="col">Collection to enumerate</param>
        public MlineStyleElementCollectionEnumerator(MlineStyleElementCollection col)
        {
            m_col = col;
            m_i = -1;
        }

        /// <summary>
        /// Advances the enumerator to the next element of the collection.
        /// </summary>
        /// <returns>True if the enumerator was successfully advanced to the next element;
        /// false if the enumerator has passed the end of the collection.</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool MoveNext()
        {
            m_i ++;
            // Compares against the current Count, so removing items while enumerating ends the
            // loop early.
            return m_i < m_col.Count;
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the first element in the collection.
        /// </summary>
        public void Reset()
        {
            m_i = -1;
        }

        /// <summary>
        /// Gets the current element in the collection.
        /// </summary>
        public MlineStyleElement Current 
        {
          get { return m_col[m_i]; } 
        }

        object IEnumerator.Current 
        {
          get { return m_col[m_i]; } 
        }
    }
#pragma warning restore 1591
}
