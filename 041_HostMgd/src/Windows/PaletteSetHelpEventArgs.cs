using System;

namespace HostMgd.Windows;

/// <summary>
/// Carries no data; raising the event is the whole signal.
/// </summary>
public sealed class PaletteSetHelpEventArgs : EventArgs
{
	/// <summary>Class to hold and initialize the values on Help event</summary>
	public PaletteSetHelpEventArgs()
	{
	}
}
