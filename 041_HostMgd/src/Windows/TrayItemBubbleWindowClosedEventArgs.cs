/*
 * Arguments for a closed tray bubble window; CloseReason traces not-implemented and always reports
 * NoIcons.
 */
using System;
using System.Reflection;
using HostMgd.Internal.API;

namespace HostMgd.Windows;

public sealed class TrayItemBubbleWindowClosedEventArgs : EventArgs
{
	public TrayItemBubbleWindowClosedEventArgs()
	{
	}

	public TrayItemBubbleWindowCloseReason CloseReason
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return TrayItemBubbleWindowCloseReason.NoIcons;
		}
	}
}
