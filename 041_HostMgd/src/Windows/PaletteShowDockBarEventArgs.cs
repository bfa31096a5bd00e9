using System;
using System.Reflection;
using HostMgd.Internal.API;

namespace HostMgd.Windows;

public sealed class PaletteShowDockBarEventArgs : EventArgs
{
	/// <summary>Class to hold and initialize the values on show dock bar event</summary>
	public PaletteShowDockBarEventArgs(bool bShowDockBar)
	{
	}

	/// <summary>Class to hold and initialize the values on show dock bar event</summary>
	public PaletteShowDockBarEventArgs()
	{
	}

	public bool ShowDockBar
	{
		get
		{
			// Records the use and always returns false.
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return false;
		}
	}
}
