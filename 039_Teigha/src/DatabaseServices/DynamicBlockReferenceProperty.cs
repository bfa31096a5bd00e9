/*
 * Gives managed access to dynamic block reference properties by position. Each property object
 * stores its owning collection and an index instead of its own data. The enumerator builds a new
 * property object for the current index every time Current is read.
 */
namespace Teigha.DatabaseServices
{
  using System;
  using System.Collections;

  using Teigha.Geometry;
  using Teigha.Runtime;

  /// <summary>   
  /// .NET wrapper class for the native class OdDbDynBlockReferenceProperty.
  /// 
  /// <para>Corresponding C++ classes: <see cref="OdDbDynBlockReferenceProperty"/></para>
  /// </summary>
  [Wrapper("OdDbDynBlockReferenceProperty")]
  public sealed partial class DynamicBlockReferenceProperty
  {
        int mIndex;

        /// <summary>
        /// (Internal use only)
        /// </summary>
        internal DynamicBlockReferenceProperty(DynamicBlockReferencePropertyCollection a, int index)
        {
            mIndex = index;
            mpArray = a;
        } 
  }

  /// <summary>
  /// (Internal class)
  /// </summary>
  public sealed partial class DynamicBlockReferencePropertyCollectionEnumerator : IEnumerator
  {
        int m_i;

        internal DynamicBlockReferencePropertyCollectionEnumerator(DynamicBlockReferencePropertyCollection collection)
        {
        m_col = collection;
        // Starting at -1 makes the first MoveNext land on index 0. Reading Current before that
        // call throws.
        m_i = -1;
        }

        public bool MoveNext()
        {
        m_i++;
        // Count is read again on every step. With an empty collection the very first call returns
        // false.
        return m_i < m_col.Count;
        }

        public void Reset()
        {
        m_i = -1;
        }

        public object Current
        {
        get
        {
            // Both bounds are checked on each read: after Reset, and after MoveNext has run past
            // Count, Current throws InvalidOperationException.
            if (m_i >= 0)
            {
            int i = m_i;
            if (i < m_col.Count)
                return new DynamicBlockReferenceProperty(m_col, i);
            }
            throw new System.InvalidOperationException();
        }
        }
  }
}
