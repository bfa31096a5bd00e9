/*
 * Walks a palette set by position. On each step it checks the set's live Count, and it produces
 * palettes through the set's indexer.
 */
using System;
using System.Collections;

/// <summary>
/// Enumerator item for PaletteSet.
/// </summary>
internal sealed class PaletteEnumeratorAvalonia : IEnumerator
{
    private int m_position;
    private HostMgd.Windows.PaletteSetAvalonia m_paletteSet;

    internal PaletteEnumeratorAvalonia(HostMgd.Windows.PaletteSetAvalonia paletteSet)
    {
        m_paletteSet = paletteSet;
        this.Reset();
    }

    public bool MoveNext()
    {
        m_position++;
        return (m_position < m_paletteSet.Count);
    }

    public void Reset()
    {
        m_position = -1;
    }

    public object Current
    {
        get
        {
            // Before the first MoveNext or after the end, the position is out of range, and the
            // indexer returns null instead of throwing.
            return this.m_paletteSet[this.m_position];
        }
    }
}
