/*
 * Arguments for a status-bar mouse press that store nothing; every property traces not-implemented
 * and returns a default value.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using HostMgd.Internal.API;

namespace HostMgd.Windows;

public sealed class StatusBarMouseDownEventArgs : EventArgs
{
	/// <summary>
	/// Class used to Hold the values in an event for the StatusBarForm.MouseDown event.
	/// </summary>
	public StatusBarMouseDownEventArgs()
	{
	}

	public MouseButtons Button
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			// The default MouseButtons value is 0, which is MouseButtons.None.
			return new MouseButtons();
		}
	}

	public bool DoubleClick
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return false;
		}
	}

	/// <summary>
	/// Because X and Y are both 0, the press always reads as being at the origin.
	/// </summary>
	public int X
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return 0;
		}
	}

	public int Y
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return 0;
		}
	}
}
