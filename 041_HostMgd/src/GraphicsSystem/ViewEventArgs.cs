using System;
using System.Reflection;
using CLI;
using Teigha.GraphicsSystem;
using HostMgd.Internal.API;

namespace HostMgd.GraphicsSystem;

/// <summary>
/// View always reads null, so handlers receive no view.
/// </summary>
public sealed class ViewEventArgs : EventArgs
{
	/// <summary>
	/// Class used to Hold the values in an event for a GsManager.ViewWasCreated and ViewToBeDestroyed events (View representing the event).
	/// </summary>
	public ViewEventArgs()
	{
	}

	public View View
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return null;
		}
	}
}
