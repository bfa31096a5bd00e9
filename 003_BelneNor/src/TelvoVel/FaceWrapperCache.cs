/*
 * Maps native face addresses to their managed MbFace wrappers in a Dictionary, so an array holding
 * this cache can return one wrapper per native element.
 */
using System;
using System.Collections.Generic;
using MbFaceHoldDictionary = System.Collections.Generic.Dictionary<System.IntPtr, BelneNor.MbFace>;

namespace TelvoVel
{
  class FaceWrapperCache
  {
    public readonly MbFaceHoldDictionary Entries = new MbFaceHoldDictionary();

    /// <summary>
    /// Throws KeyNotFoundException for an uncached address; call ContainsKey first.
    /// </summary>
    public BelneNor.MbFace this[IntPtr key]
    {
      get { return Entries[key]; }
    }

    /// <summary>
    /// The dictionary is new, but the wrapper objects in it are shared with other.
    /// </summary>
    public FaceWrapperCache(FaceWrapperCache other)
    {
      Entries = new MbFaceHoldDictionary(other.Entries);
    }

    public FaceWrapperCache(int size)
    {
      Entries = new MbFaceHoldDictionary(size);
    }

    public FaceWrapperCache()
    {
    }

    /// <summary>
    /// If the address already has a wrapper, that wrapper stays and mObj is dropped.
    /// </summary>
    public void Add(IntPtr key, BelneNor.MbFace mObj)
    {
      if (!this.Entries.ContainsKey(key))
      {
        this.Entries.Add(key, mObj);
      }
    }

    public MbFaceHoldDictionary.KeyCollection GetKeys()
    {
      return this.Entries.Keys;
    }

    public bool ContainsKey(IntPtr key)
    {
      return this.Entries.ContainsKey(key);
    }

    /// <summary>
    /// An address that is not cached is ignored.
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
