/*
 * Walks a PaletteSet by index. Reset puts the position at -1, and each MoveNext steps forward and
 * compares the position against the set's live Count. Current asks the set's indexer, which yields
 * null for any position outside 0 to Count-1.
 */
using System;
using System.Collections;
using HostMgd.Windows;

internal sealed class PaletteEnumerator : IEnumerator
{
    private int m_position;
    private PaletteSet m_paletteSet;
    #region CONSTRUCTORS
    internal PaletteEnumerator(PaletteSet paletteSet)
    {
        m_paletteSet = paletteSet;
        this.Reset();
    }
    #endregion

    #region IEnumerator Members
    public bool MoveNext()
    {
        ++m_position;
        return (m_position < m_paletteSet.Count);
    }

    public void Reset()
    {
        m_position = -1;
    }

    public Object Current
    {
        get
        {
            return m_paletteSet[m_position];
        }
    }
    #endregion
}
