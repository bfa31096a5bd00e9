using Teigha.Runtime;
using System;
using System.Collections.Generic;
using HostMgd.Internal.API;

namespace HostMgd.Windows;

public class ContextMenuExtension : Menu, IDisposable
{
	/// <summary>
	/// A null native context marks the extension as not registered, which Dispose requires.
	/// </summary>
	public unsafe ContextMenuExtension()
	{
		m_imp = null;
		m_title = "";
		m_imp = null;
	}

	private unsafe void CheckUnregistered()
	{
		if (m_imp != null)
		{
			// Registration must be undone before this point, or the operation fails.
			throw new InvalidOperationException("Menu extension was not unregistered");
		}
	}

	public string Title
	{
		get { return m_title; }
		set { m_title = value; }
	}

	/// <summary>Occurs when a context menu is about to be displayed.</summary>
	public event EventHandler Popup
	{
		add
		{
			m_pPopupEvent = (EventHandler)Delegate.Combine(m_pPopupEvent, value);
		}
		remove
		{
			m_pPopupEvent = (EventHandler)Delegate.Remove(m_pPopupEvent, value);
		}
	}

	/// <summary>
	/// Reading the field once before the call makes a null check enough when no handlers are
	/// attached.
	/// </summary>
	internal void FirePopup(EventArgs e)
	{
		if (m_pPopupEvent != null)
		{
			m_pPopupEvent(this, e);
		}	
	}


	/// <summary>
	/// The counter is static, so ids are unique across all extensions in the process. The first id
	/// issued is 1001.
	/// </summary>
	internal override uint IssueMenuId()
	{
	   m_menuID = m_menuID+1;
	   return m_menuID;
	}


	internal IList<IMenuItem> getMenuItems()
	{
		return m_menuItems;
	}

	static uint m_menuID = 1000;

	/// <summary>
	/// The console host shows no context menus: registering only takes a native context, which
	/// marks the extension as registered until Unregister frees it.
	/// </summary>
	internal unsafe void Register()
	{
		CheckUnregistered();
		m_imp = (HostMgdUIContext*)Module1.aui(8);
	}

	internal unsafe void Unregister()
	{
		if (m_imp != null)
			Module1.FreeBuffer(m_imp);
		m_imp = null;
	}

	/// <summary>
	/// Throws while still registered; the finalizer path, with disposing false, never throws.
	/// </summary>
	protected virtual unsafe void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (m_imp != null)
			{
				throw new InvalidOperationException("Menu extension was not unregistered");
			}
		}
	}

	public void Dispose()
	{
		Dispose(true);
		GC.SuppressFinalize(this);
	}

	private unsafe HostMgdUIContext* m_imp;
	private System.EventHandler m_pPopupEvent;
	private string m_title;
}
