/*
 * A menu entry that is also a menu, so entries nest through the inherited child list. OnCommand
 * walks that tree and raises Click on a leaf whose id matches, with every Click handler combined
 * into one delegate.
 */
using Teigha.Runtime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace HostMgd.Windows;

public class MenuItem : Menu, IMenuItem
{
	public MenuItem(string value, Icon icon)
	{
		this.m_text = value;
		this.m_visible = true;
		this.m_enabled = true;
		this.m_checked = false;
		this.m_value = "";
		this.m_id = 0;
		this.m_icon = icon;
	}

	public MenuItem(string value)
	{
		this.m_text = value;
		this.m_visible = true;
		this.m_enabled = true;
		this.m_checked = false;
		this.m_value = "";
		this.m_id = 0;
	}

	public virtual bool Checked
	{
		get { return this.m_checked; }
		set { this.m_checked = value; }
	}

	public virtual bool Enabled
	{
		get { return this.m_enabled; }
		set { this.m_enabled = value; }
	}

	public virtual Icon Icon
	{
		get { return this.m_icon; }
		set { this.m_icon = value; }
	}

	public virtual string Text
	{
		get {  return this.m_text; }
		// Trim drops outer white space, so "  Open " is stored as "Open", whereas the constructors
		// store their text untrimmed.
		set  { this.m_text = value.Trim(); }
	}

	public virtual bool Visible
	{
		get { return this.m_visible; }
		set { this.m_visible = value; }
	}

	/// <summary>
	/// Each read builds a new collection view over the same child list.
	/// </summary>
	public virtual IEnumerable<IMenuItem> Items => MenuItems;

	public virtual void OnClicked(EventArgs eventArgs)
	{
		if (this.m_pClickEvent != null)
		{
			this.m_pClickEvent(this, eventArgs);
		}
	}

	internal void OnCommand(uint id)
	{
		// A parent never tests its own id; it forwards to every child, and each child has to be a
		// MenuItem for the cast to succeed.
		if (m_menuItems.Count != 0)
		{
			using (var enumerator = this.m_menuItems.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					((MenuItem)enumerator.Current).OnCommand(id);
				}
			}
		}
		else
		{
			// Both constructors leave the id at 0, so only a command id of 0 reaches OnClicked
			// here.
			if (id == m_id)
			{
				OnClicked(EventArgs.Empty);
			}
		}
	}

	public virtual event EventHandler Click
	{
		add
		{
			m_pClickEvent = (EventHandler)Delegate.Combine(m_pClickEvent, value);
		}
		remove
		{
			m_pClickEvent = (EventHandler)Delegate.Remove(m_pClickEvent, value);
		}
	}

	private bool m_checked;
	private Boolean m_enabled;
	private Icon m_icon;
	private uint m_id;
	private String m_text;
	private String m_value;
	private bool m_visible;
	private EventHandler m_pClickEvent;
}
