/*
 * Adapts a native dictionary iterator to IDictionaryEnumerator. Current and Entry build a fresh
 * DictionaryEntry from Key and Value on each read. Reset throws InvalidOperationException, so
 * enumerating again needs a new iterator.
 */
using System;
using System.Collections;

namespace Teigha.Runtime
{
  [Wrapper("OdDbDictionaryIterator")]
  /// <summary>
  /// Wrapper for RxDictionaryIterator
  /// </summary>
  public partial class DictionaryIterator : Teigha.Runtime.RXObject, System.Collections.IDictionaryEnumerator
  {
    internal unsafe OdRxDictionaryIterator* GetImpObj()
    {
      return (OdRxDictionaryIterator*)this.UnmanagedObject.ToPointer();
    }

    private bool m_bBeforeFirst = true;
    internal DictionaryIterator(System.IntPtr unmanagedPointer, bool autoDelete)
      : base(unmanagedPointer, autoDelete)
    {
    }

    #region IDictionaryEnumerator Members

    public virtual void Reset()
    {
      throw new InvalidOperationException();
    }

    public virtual object Current
    {
      get
      {
        // Returns the DictionaryEntry struct boxed as object, as the non-generic enumerator
        // contract requires.
        return Entry;
      }
    }

    public virtual System.Collections.DictionaryEntry Entry
    {
      get
      {
        return new System.Collections.DictionaryEntry(this.Key, this.Value);
      }
    }

    #endregion
  }
}
