/*
 * Walks a DoubleCollection by position, starting at -1, before the first element. MoveNext
 * advances and reports whether the index is still below Count, and both Current properties read
 * the collection at that index.
 */
using System.Collections;

namespace Teigha.Geometry
{
  /// <summary>
  /// Enumerates the values of a DoubleCollection.
  /// </summary>
  public class DoubleCollectionEnumerator : IEnumerator
  {
    DoubleCollection m_col;
    int m_i;

    internal DoubleCollectionEnumerator(DoubleCollection col)
    {
      m_col = col;
      m_i = -1;
    }

    public bool MoveNext()
    {
      m_i++;
      return m_i < m_col.Count;
    }

    public void Reset()
    {
      m_i = -1;
    }

    public double Current
    {
      get { return m_col[m_i]; }
    }

    object IEnumerator.Current
    {
      get { return m_col[m_i]; }
    }
  }
}
