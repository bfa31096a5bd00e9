using System;
using System.Collections.Generic;
using HostMgd.Internal.API;
using System.Reflection;

namespace HostMgd.Windows;

/// <summary>
/// Each read of a member is recorded with the logger before the stored value is returned.
/// </summary>
public sealed class PaletteAddContextMenuEventArgs : EventArgs
{
	/// <summary>Class to hold and initialize the values on Add context menu event</summary>
	/// <param name="menuItems">Menu items to add to the context menu.</param>
	/// <param name="removeMenuItems">Menu items to remove from the context menu.</param>
	/// <param name="hitFlag">Context menu type.</param>
	/// <param name="rightClickTab">The tab that was right clicked.</param>
	public PaletteAddContextMenuEventArgs(List<MenuItem> menuItems, List<int> removeMenuItems, int hitFlag, int rightClickTab)
	{
		// Records that this constructor was used.
		Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);

		m_HitFlag = hitFlag;
		m_MenuItems = menuItems;
		m_RemoveMenuItems = removeMenuItems;
		m_RightClickTab = rightClickTab;
	}

	public int HitFlag
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return m_HitFlag;
		}
	}

	public List<MenuItem> MenuItems
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return m_MenuItems;
		}
	}

	public List<int> RemoveMenuItems
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return m_RemoveMenuItems;
		}
	}

	public int RightClickTab
	{
		get
		{
			Logger.Report(Logger.Error, MethodBase.GetCurrentMethod().Name, Logger.MsgNotImplemented);
			return m_RightClickTab;
		}
	}

	private int m_HitFlag;
	private List<MenuItem> m_MenuItems;
	private List<int> m_RemoveMenuItems;
	private int m_RightClickTab;
}
