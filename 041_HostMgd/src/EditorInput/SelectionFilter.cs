/*
 * Keeps selection-filter entries as a TypedValue array, either taken as given or converted from a
 * native resbuf chain through ResultBuffer.Create and AsArray; Add grows the array only for values
 * not already present.
 */
using System;
using CLI;

namespace HostMgd.EditorInput;

/// <summary>
/// A class to hold an array of TypedValue objects for
/// selection filtering.
/// </summary>
public class SelectionFilter
{
	public SelectionFilter(Teigha.DatabaseServices.TypedValue[] value)
	{
		m_filter = value;
	}

	internal unsafe SelectionFilter(CLI.resbuf* buf)
	{

		if (buf != null)
		{
			IntPtr @new = new(buf);
			m_filter = Teigha.DatabaseServices.ResultBuffer.Create(@new, true).AsArray();
		}
		else
		{
			m_filter = null;
		}
	}

	public Teigha.DatabaseServices.TypedValue[] GetFilter()
	{
		return m_filter;
	}

	internal bool Add(Teigha.DatabaseServices.TypedValue type)
	{
		// Lookup uses Equals through Array.IndexOf: a new value turns 2 entries into 3 and returns
		// true, while a duplicate returns false and leaves the array untouched.
		bool isNew = Array.IndexOf(m_filter, type) < 0;
		if (isNew)
		{
			int newLength = m_filter.GetLength(0) + 1;
			Array.Resize(ref m_filter, newLength);
			m_filter[newLength - 1] = type;
		}
		return isNew;
	}

	internal bool hasType(Teigha.DatabaseServices.TypedValue type)
	{
		return Array.IndexOf(m_filter, type) >= 0;
	}

	internal int Count()
	{
		return m_filter.GetLength(0);
	}

	private Teigha.DatabaseServices.TypedValue[] m_filter;
}
