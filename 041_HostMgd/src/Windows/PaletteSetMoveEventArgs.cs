using System;

namespace HostMgd.Windows;

public sealed class PaletteSetMoveEventArgs : EventArgs
{
	/// <summary>Class to hold and initialize the values on move event</summary>
	/// <param name="x">New position X</param>
	/// <param name="y">New position Y</param>
	public PaletteSetMoveEventArgs(int x, int y)
	{
		m_x = x;
		m_y = y;
	}

	public int X => m_x;
	public int Y => m_y;

	private int m_x;
	private int m_y;
}
