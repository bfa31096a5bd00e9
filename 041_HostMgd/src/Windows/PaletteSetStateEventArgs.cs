using System;

namespace HostMgd.Windows;

public sealed class PaletteSetStateEventArgs : EventArgs
{
	/// <summary>Class to hold and initialize the values on StateChanged event</summary>
	/// <param name="newState">PaletteSet new state</param>
	public PaletteSetStateEventArgs(StateEventIndex newState)
	{
		m_NewState = newState;
	}

	public StateEventIndex NewState => m_NewState;

	private StateEventIndex m_NewState;
}
