/*
 * Gives an owner menu's child list an IList face without storing any items itself. Every read and
 * edit goes to m_owner.m_menuItems, so changes appear in the menu and in any other collection made
 * for that menu. The object overloads cast to IMenuItem, and the indexer casts back to MenuItem.
 */
using Teigha.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using HostMgd.Internal.API;

namespace HostMgd.Windows;

public sealed class MenuItemCollection : IList, IEnumerable<IMenuItem>
{
	public MenuItemCollection(Menu owner)
	{
		this.m_owner = owner;
	}

	public int Add(MenuItem value)
	{
		m_owner.m_menuItems.Add(value);
		// Returns the new item's index: adding to 2 items makes Count 3, so 2 comes back.
		return m_owner.m_menuItems.Count - 1;
	}

	public int Add(object value)
	{
		m_owner.m_menuItems.Add((IMenuItem)value);
		return m_owner.m_menuItems.Count - 1;
	}

	public void Clear()
	{
		m_owner.m_menuItems.Clear();
	}

	public bool Contains(MenuItem value)
	{
		return m_owner.m_menuItems.Contains(value);
	}

	public bool Contains(object value)
	{
		return m_owner.m_menuItems.Contains((IMenuItem)value);
	}

	/// <summary>
	/// Copies items 0 to Count-1 into the array starting at index; for example, 3 items with index
	/// 2 fill slots 2 to 4, so the array needs index + Count slots.
	/// </summary>
	public void CopyTo(MenuItem[] array, int index)
	{
		int count = 0;
		if (0 < Count)
		{
			do
			{
				array[count + index] = this[count];
				count++;
			}
			while (count < Count);
		}
	}

	public void CopyTo(Array Array, int index)
	{
	}

	public IEnumerator<IMenuItem> GetEnumerator()
	{
		return m_owner.m_menuItems.GetEnumerator();
	}

	internal IEnumerator IEnumerableGetEnumerator()
	{
		return GetEnumerator();
	}

	/// <summary>
	/// Non-generic enumeration goes through the generic enumerator of the owner's list.
	/// </summary>
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return IEnumerableGetEnumerator();
	}

	public int IndexOf(MenuItem value)
	{
		return m_owner.m_menuItems.IndexOf(value);
	}

	public int IndexOf(object value)
	{
		return m_owner.m_menuItems.IndexOf((IMenuItem)value);
	}

	public void Insert(int index, MenuItem value)
	{
		m_owner.m_menuItems.Insert(index, value);
	}

	public void Insert(int index, object value)
	{
		m_owner.m_menuItems.Insert(index, (IMenuItem)value);
	}

	public void Remove(MenuItem value)
	{
		m_owner.m_menuItems.Remove(value);
	}

	public void Remove(object value)
	{
		m_owner.m_menuItems.Remove((IMenuItem)value);
	}

	public void RemoveAt(int index)
	{
		m_owner.m_menuItems.RemoveAt(index);
	}

	public int Count
	{
		get { return m_owner.m_menuItems.Count; }
	}

	public bool IsFixedSize
	{
		get { return false; }
	}

	public bool IsReadOnly
	{
		get { return false; }
	}

	public MenuItem this[int index]
	{
		// Items of any other IMenuItem type fail this cast when read.
		get { return (MenuItem)m_owner.m_menuItems[index]; }
		set { m_owner.m_menuItems[index] = value; }
	}

	object IList.this[int index]
	{
		get { return this[index]; }
		set
		{
			// Only an object whose exact type is MenuItem is stored; a subclass or any other
			// object is silently ignored.
			if (value.GetType() == typeof(MenuItem))
				this[index] = (MenuItem)value;
		}
	}

	bool System.Collections.ICollection.IsSynchronized
	{
		get { return false; }
	}

	object System.Collections.ICollection.SyncRoot
	{
		get { return null; }
	}

	internal Menu m_owner;
}
