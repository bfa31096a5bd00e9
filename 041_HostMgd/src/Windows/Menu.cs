/*
 * Base for menus: it owns the child list that MenuItemCollection edits, and IssueMenuId yields 0
 * unless it is overridden.
 */
using Teigha.Runtime;
using System.Collections.Generic;
using HostMgd.Internal.API;

namespace HostMgd.Windows;

public abstract class Menu
{
	protected Menu()
	{
		m_menuItems = new List<IMenuItem>();
	}

	internal virtual uint IssueMenuId()
	{
		return 0;
	}

	public virtual MenuItemCollection MenuItems
	{
		get
		{
			return new MenuItemCollection(this);
		}
	}

	internal IList<IMenuItem> m_menuItems;
}
