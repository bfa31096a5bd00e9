/*
 * Maps native curve addresses to their managed MbCurve wrappers in a Dictionary, so an array
 * holding this cache can return one wrapper per native element.
 */
using System;
using System.Collections.Generic;
using MbCurveHoldDictionary = System.Collections.Generic.Dictionary<System.IntPtr, BelneNor.MbCurve>;

namespace TelvoVel
{
  class CurveWrapperCache
  {
    public readonly MbCurveHoldDictionary Entries = new MbCurveHoldDictionary();

    /// <summary>
    /// Throws KeyNotFoundException for an address that is not cached; check with ContainsKey first.
    /// </summary>
    public BelneNor.MbCurve this[IntPtr key]
    {
      get { return Entries[key]; }
    }

    /// <summary>
    /// Copies the entries into a new dictionary, while the wrapper objects themselves stay shared
    /// with other.
    /// </summary>
    public CurveWrapperCache(CurveWrapperCache other)
    {
      Entries = new MbCurveHoldDictionary(other.Entries);
    }

    public CurveWrapperCache(int size)
    {
      Entries = new MbCurveHoldDictionary(size);
    }

    public CurveWrapperCache()
    {
    }

    /// <summary>
    /// An address that is already present keeps its first wrapper, and mObj is dropped.
    /// </summary>
    public void Add(IntPtr key, BelneNor.MbCurve mObj)
    {
      if (!this.Entries.ContainsKey(key))
      {
        this.Entries.Add(key, mObj);
      }
    }

    public MbCurveHoldDictionary.KeyCollection GetKeys()
    {
      return this.Entries.Keys;
    }

    public bool ContainsKey(IntPtr key)
    {
      return this.Entries.ContainsKey(key);
    }

    /// <summary>
    /// Removing an address that is not cached does nothing.
    /// </summary>
    public void Detach(IntPtr key)
    {
      this.Entries.Remove(key);
    }

    public void DetachAll()
    {
      this.Entries.Clear();
    }
  }
}
