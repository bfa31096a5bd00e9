/*
 * Models an application menu tree. A Menu exposes its entries through a MenuItemCollection, and
 * each MenuItem is itself a Menu, so an item can carry a submenu. The collection wraps a List of
 * IMenuItem, offers members typed as MenuItem, and routes the non-generic IList members to them by
 * casting object arguments to MenuItem. Disposal moves downward: disposing a MenuItem disposes its
 * icon and its child collection, which clears its list. Click handlers run when OnClicked is
 * called.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Teigha.Runtime
{
  /// <summary>
  /// Implements abstraction of a menu in the application.
  /// Corresponding C++ class AcRxMenu
  /// </summary>
  public abstract class Menu
  {
    public abstract MenuItemCollection MenuItems { get; }
  }

  /// <summary>
  /// Represents an ordered collection of menu items.
  /// </summary>
  public class MenuItemCollection : IList, IEnumerable<IMenuItem>, IDisposable
  {
    Menu m_owner;

    // This is a typed list of elements that our collection contains.
    List<IMenuItem> m_items;

    public MenuItemCollection(Menu owner)
    {
      m_owner = owner;
      m_items = new List<IMenuItem>();
    }

    #region "IList interface implementation"

    /// <summary>
    /// Entries only arrive through members typed as MenuItem, so the getter's cast back from
    /// IMenuItem holds.
    /// </summary>
    public virtual MenuItem this[int index] { get { return (MenuItem)m_items[index]; } set { m_items[index] = value; } }

    public virtual bool IsReadOnly { get { return false; } }

    public virtual bool IsFixedSize { get { return false; } }

    public virtual int Add(MenuItem value)
    {
      m_items.Add(value);
      // Returns the index of the appended item. Adding to a collection of two items returns 2.
      return m_items.Count - 1;
    }

    public virtual void Clear()
    {
      m_items.Clear();
    }

    public virtual bool Contains(MenuItem value)
    {
      // Matching uses the list's equality check, so an item counts as present if IndexOf finds it.
      return m_items.IndexOf(value) != -1;
    }

    public virtual void CopyTo(MenuItem[] arr, int index)
    {
      m_items.CopyTo(arr, index);
    }

    public virtual int Count { get { return m_items.Count; } }

    public virtual IEnumerator<IMenuItem> GetEnumerator()
    {
      return m_items.GetEnumerator();
    }

    public virtual int IndexOf(MenuItem value)
    {
      return m_items.IndexOf(value);
    }

    public virtual void Insert(int index, MenuItem value)
    {
      m_items.Insert(index, value);
    }

    public virtual void Remove(MenuItem value)
    {
      // Only the first matching entry is removed, and an absent item leaves the list unchanged.
      m_items.Remove(value);
    }

    public virtual void RemoveAt(int index)
    {
      m_items.RemoveAt(index);
    }
    #endregion

    #region "ICollection interface implementation"
    bool ICollection.IsSynchronized { get { return false; } }

    object ICollection.SyncRoot { get { return null; } }

    #endregion

    #region IDisposable interface implementation
    /// <summary>
    /// Clears the list but does not dispose the items it held. Subclasses extend cleanup by
    /// overriding this method.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        m_items.Clear();
        if (m_items is IDisposable)
          ((IDisposable)m_items).Dispose();
      }
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion

    #region "internal implementation of IList interface"
    /// <summary>
    /// Each explicit IList member casts its object argument to MenuItem, so an argument of another
    /// type throws InvalidCastException.
    /// </summary>
    int IList.Add(object value) { return Add((MenuItem)value); }

    bool IList.Contains(object value) { return Contains((MenuItem)value); }

    object IList.this[int index] { get { return this[index]; } set { this[index] = (MenuItem)value; } }

    /// <summary>
    /// The array must be a MenuItem[] or the cast throws before any copying happens.
    /// </summary>
    void ICollection.CopyTo(System.Array arr, int index) { CopyTo((MenuItem[])arr, index); }

    IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

    int IList.IndexOf(object value) { return IndexOf((MenuItem)value); }

    void IList.Insert(int index, object value) { Insert(index, (MenuItem)value); }

    void IList.Remove(object value) { Remove((MenuItem)value); }
    #endregion


  }

  /// <summary>
  /// Implements abstraction of a menu item in the application.
  /// Corresponding C++ class AcRxMenuItem
  /// </summary>
  public class MenuItem : Menu, IMenuItem, IDisposable
  {
    private string m_value;
    private System.Drawing.Icon m_icon;
    private bool m_checked;
    private bool m_visible;
    private bool m_enabled;
    private MenuItemCollection m_items;

    #region "IDisposable interface implementation"
    /// <summary>
    /// The icon and the child collection are disposed only on the disposing path, and each is
    /// skipped when null.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (m_icon != null)
          m_icon.Dispose();
        if (m_items != null)
          m_items.Dispose();
      }
    }
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion

    public virtual System.Drawing.Icon Icon { get { return m_icon; } set { m_icon = value; } }

    public virtual bool Checked { get { return m_checked; } set { m_checked = value; } }

    public virtual bool Visible { get { return m_visible; } set { m_visible = value; } }

    public virtual bool Enabled { get { return m_enabled; } set { m_enabled = value; } }

    public virtual string Text { get { return m_value; } set { m_value = value; } }

    public virtual IEnumerable<IMenuItem> Items { get { return m_items; } }

    public override MenuItemCollection MenuItems { get { return m_items; } }

    public virtual event EventHandler Click;

    protected virtual void raise_Click(System.Object sender, System.EventArgs e)
    {
      // Copying the event to a local first means a handler removed between the null check and the
      // call cannot cause a null invocation.
      EventHandler handler = this.Click;
      if (handler != null)
      {
        handler(sender, e);
      }
    }    

    public virtual void OnClicked(EventArgs eventArgs)
    {
      // The item itself is always passed as the sender, whoever calls OnClicked.
      this.raise_Click(this, eventArgs);
    }
  }
}
