using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
  public sealed partial class MbSheetMetalBend_RPArray : IEnumerable<MbSheetMetalBend>, IDisposable
  {
    // Use Block40Record51 in calls to unmanaged functions
    unsafe internal Block40Record51* MbSheetMetalBend_RPArrayNPtr () { return m_na; }

    // Use Block40Record51 in calls to unmanaged functions
    unsafe internal Block40Record51* MbSheetMetalBend_RPArrayNRef () { return m_na; }

    // Internal constructor of wrapper
    unsafe internal MbSheetMetalBend_RPArray (Block40Record51* src, bool pointerOwner)
    {
      // The hold map starts empty; wrappers are created lazily by the indexer or by Update.
      m_na = src;
      m_pointerOwner = pointerOwner; m_holdWrappers = new TelvoVel.SheetMetalBendWrapperMap();
    }

    unsafe internal void Update (bool needWrapElems)
    {
      AdjustHoldWrappers ();
      if(needWrapElems)
      {
        // Wraps every element that has no wrapper yet, with ownership true; elements that already
        // have one keep it.
        for (ulong i = 0UL; i < Module1.nki(m_na); i++)
        {
          if(!m_holdWrappers.ContainsKey(new IntPtr(*Module1.nlh(m_na, i))))
          {
            // These wrappers are created as owners, unlike those made by the indexer, which are
            // created with ownership false.
            MbSheetMetalBend wItem = new MbSheetMetalBend(*Module1.nlh (m_na, i), true);
            m_holdWrappers.Add(new IntPtr(*Module1.nlh(m_na, i)), wItem);
          }
        }
      }
      GC.KeepAlive (this);
    }

    public IEnumerator<MbSheetMetalBend> GetEnumerator ()
    {
      return new Enumerator (this);
    }

    internal IEnumerator __GetEnumerator ()
    {
      return this.GetEnumerator ();
    }

    IEnumerator IEnumerable.GetEnumerator ()
    {
      return this.__GetEnumerator ();
    }

    // ADAPTIVE BASE API


    // Always use NPtr below
    unsafe public ushort Delta { get  {var __ret__ = Module1.nkj (m_na); GC.KeepAlive (this); return __ret__; } set {Module1.nkj (m_na, value); GC.KeepAlive (this); }  }

    // Upper bound of allocated memory - this is actual upper limit in array
    // Always use NPtr below
    unsafe public SizeT Upper { get  {var __ret__ = (SizeT)Module1.nkk (m_na); GC.KeepAlive (this); return __ret__; }  }

    // Always use NPtr below
    unsafe public bool Empty { [return: MarshalAs(UnmanagedType.U1)] get  {var __ret__ = Module1.nkh (m_na); GC.KeepAlive (this); return __ret__; }  }

    // Always use NPtr below
    unsafe public SizeT Size { get  {var __ret__ = (SizeT)Module1.nkg (m_na); GC.KeepAlive (this); return __ret__; }  }

    // Always use NPtr below
    unsafe public SizeT Reserve { set  {Module1.nkf (m_na, value.Value); GC.KeepAlive (this); }  }

    // Always use NPtr below
    unsafe public SizeT Capacity { get  {var __ret__ = (SizeT)Module1.nke (m_na); GC.KeepAlive (this); return __ret__; }  }

    // In debug build checks that i < Size and throws exception if not.
    // Returns reference to wrapper of object existing at position "i" in array
    // Always use NPtr below
    unsafe public MbSheetMetalBend this[SizeT i]
    {
      get
      {
        MbSheetMetalBend item;
        // Returns the stored wrapper when one exists, so repeated indexing of the same element
        // yields the same object.
        if (m_holdWrappers.ContainsKey(new IntPtr(*Module1.nlh(m_na, i.Value))))
        {
          item = m_holdWrappers[new IntPtr(*Module1.nlh(m_na, i.Value))];
        }

        else
        {
          // A first access wraps the element without ownership and stores that wrapper for later
          // calls.
          item = new MbSheetMetalBend (*Module1.nlh (m_na, i.Value), false);
          m_holdWrappers.Add(new IntPtr(*Module1.nlh(m_na, i.Value)), item);
        }

        GC.KeepAlive (this);
        return item;
      }
    }

    // Tries to append the object (possibly inheritor) to end of array (i.e. index == Size).
    // Tries allocate memory for array increase - so can raise memory exception in case of low memory.
    // Function is dims: created and released in an one module (programm or dll).
    // Always use NPtr below
    unsafe public void Add (MbSheetMetalBend obj)
    {
    // The element is appended natively before its wrapper is recorded; the key is the element's
    // native address.
    Module1.nlb(m_na, obj.NPtr);
    IntPtr vk = new IntPtr(obj.NPtr);
    m_holdWrappers.Add(vk, obj);
    GC.KeepAlive (this);
    }

    // Just another name for Add()
    public void PushBack (MbSheetMetalBend obj)
    {
    this.Add (obj);
   }

    // Inserts the object (possibly inheritor) before given index (index len is allowed and is adding at end).
    // Tries allocate memory for array increase - so can raise memory exception in case of low memory.
    // Returns an outcome of operation: because of memory problems.
    // In debug build checks that index <= Size and throws exception if not.
    // Function is dims: created and released in an one module (programm or dll).
    // Always use NPtr below
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public bool Insert (SizeT index, MbSheetMetalBend obj) { 
     IntPtr vk = new IntPtr(obj.NPtr);
    // The wrapper is recorded before the native insert and stays recorded even when the insert
    // returns false.
    m_holdWrappers.Add(vk, obj);
    SizeT __index = index;var __ret__ = Module1.nlc(m_na, __index.Value, obj.NPtr); GC.KeepAlive (this); return __ret__; }//+ Insert before given index

    // DOS API


    // Precaution to avoid Release of array w/o element releasing because then they will leak
    // Always use NPtr below
    unsafe public void DetachAll ()
    {
    // Detaches natively first and then forgets every wrapper, so the map does not keep addresses
    // the array no longer holds.
    Module1.nle (m_na);
    m_holdWrappers.DetachAll ();
    GC.KeepAlive (this);
    }

    // In debug build check for NULL element to exclude it will check that i < Size and throws exception if not.
    // Removes one object at index order preserved O(n):.
    // Splits off a wrapper from the object. Wrapper should take care of releasing object.
    // Always use NPtr below
    unsafe public void RemoveInd (SizeT index)
    {
    // The key is the address returned by the native removal; only that wrapper is dropped from the
    // map.
    IntPtr vk = new IntPtr(Module1.nlg(m_na, index.Value));
    m_holdWrappers.Detach(vk);
    GC.KeepAlive (this);
    }

    // Removes excess of reserved memory: Reserve = Max(Upper(), GetSize(), Reserve())
    unsafe public void Adjust ()
    {
    Module1.nlf (m_na);
    // The native array is compacted first and the wrapper map is then brought back in line with
    // it.
    AdjustHoldWrappers ();
    GC.KeepAlive (this);
    }

    [HandleProcessCorruptedStateExceptions]
    protected void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      if (disposing)
      {
        // Both branches release through xia.
        this.xia ();
      }

      else
      {
        this.xia ();
      }
    }

    public void Dispose ()
    {
      this.Dispose (true);
      GC.SuppressFinalize (this);
    }

    // Enumerator

    public sealed class Enumerator : IEnumerator<MbSheetMetalBend>
    {
      internal unsafe Enumerator (MbSheetMetalBend_RPArray a)
      {
        m_a = a;
        // The single reused wrapper does not own any element; Current only repoints it.
        m_item = new MbSheetMetalBend (0, false);

        this.Reset ();
      }

      [return: MarshalAs(UnmanagedType.U1)]
      public bool MoveNext ()
      {
        var s = m_a.Size;

        if (m_index >= s.Value)
        {
          return false;
        }

        if (m_resetState)
        {
          m_resetState = false;
        }

        else
        {
          ++m_index;
        }

        s = m_a.Size;
        return m_index < s.Value;
      }

      public void Reset ()
      {
        m_resetState = true;
        m_index = 0L;
      }

      unsafe public MbSheetMetalBend Current
      {
        get
        {
          // Repoints the shared wrapper to the element at the current index without ownership; the
          // stored per-element wrappers are not returned here.
          m_item.ReplaceNPtr(*Module1.nlh (m_a.MbSheetMetalBend_RPArrayNRef (), m_index), false, false);
          GC.KeepAlive (this);
          return m_item;
        }
      }

      object IEnumerator.Current
      {
        get  {return this.Current; }
      }

      [HandleProcessCorruptedStateExceptions]
      protected void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
      }

      public void Dispose ()
      {
        this.Dispose (true);
        GC.SuppressFinalize (this);
      }

      // Private data

      private MbSheetMetalBend_RPArray m_a;
      private MbSheetMetalBend m_item;
      private bool m_resetState;
      private ulong m_index;
    }

    // Private data

    unsafe private Block40Record51* m_na;
    private bool m_pointerOwner;
    private readonly TelvoVel.SheetMetalBendWrapperMap m_holdWrappers;
  }
}
