using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
  public sealed partial class MbSMBendNames_RPArray : IEnumerable<MbSMBendNames>, IDisposable
  {
    // Use Block40Record49 in calls to unmanaged functions
    unsafe internal Block40Record49* MbSMBendNames_RPArrayNPtr () { return m_na; }

    // Use Block40Record49 in calls to unmanaged functions
    unsafe internal Block40Record49* MbSMBendNames_RPArrayNRef () { return m_na; }

    // Internal constructor of wrapper
    unsafe internal MbSMBendNames_RPArray (Block40Record49* src, bool pointerOwner)
    {
      m_na = src;
      // The hold map starts empty and fills as elements are indexed, added or updated.
      m_pointerOwner = pointerOwner; m_holdWrappers = new TelvoVel.SMBendNamesWrapperMap();
    }

    unsafe internal void Update (bool needWrapElems)
    {
      AdjustHoldWrappers ();
      if(needWrapElems)
      {
        // Wraps every element that has no wrapper yet as an owner; existing wrappers are left as
        // they are.
        for (ulong i = 0UL; i < Module1.nkw(m_na); i++)
        {
          if(!m_holdWrappers.ContainsKey(new IntPtr(*Module1.nln(m_na, i))))
          {
            MbSMBendNames wItem = new MbSMBendNames(*Module1.nln (m_na, i), true);
            m_holdWrappers.Add(new IntPtr(*Module1.nln(m_na, i)), wItem);
          }
        }
      }
      GC.KeepAlive (this);
    }

    public IEnumerator<MbSMBendNames> GetEnumerator ()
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
    unsafe public ushort Delta { get  {var __ret__ = Module1.nkx (m_na); GC.KeepAlive (this); return __ret__; } set {Module1.nkx (m_na, value); GC.KeepAlive (this); }  }

    // Upper bound of allocated memory - this is actual upper limit in array
    // Always use NPtr below
    unsafe public SizeT Upper { get  {var __ret__ = (SizeT)Module1.nky (m_na); GC.KeepAlive (this); return __ret__; }  }

    // Always use NPtr below
    unsafe public bool Empty { [return: MarshalAs(UnmanagedType.U1)] get  {var __ret__ = Module1.nkv (m_na); GC.KeepAlive (this); return __ret__; }  }

    // Always use NPtr below
    unsafe public SizeT Size { get  {var __ret__ = (SizeT)Module1.nku (m_na); GC.KeepAlive (this); return __ret__; }  }

    // Always use NPtr below
    unsafe public SizeT Reserve { set  {Module1.nkt (m_na, value.Value); GC.KeepAlive (this); }  }

    // Always use NPtr below
    unsafe public SizeT Capacity { get  {var __ret__ = (SizeT)Module1.nks (m_na); GC.KeepAlive (this); return __ret__; }  }

    // In debug build checks that i < Size and throws exception if not.
    // Returns reference to wrapper of object existing at position "i" in array
    // Always use NPtr below
    unsafe public MbSMBendNames this[SizeT i]
    {
      get
      {
        MbSMBendNames item;
        // A stored wrapper is returned when present, so the same object comes back for the same
        // element.
        if (m_holdWrappers.ContainsKey(new IntPtr(*Module1.nln(m_na, i.Value))))
        {
          item = m_holdWrappers[new IntPtr(*Module1.nln(m_na, i.Value))];
        }

        else
        {
          // A first access creates a non-owning wrapper and stores it.
          item = new MbSMBendNames (*Module1.nln (m_na, i.Value), false);
          m_holdWrappers.Add(new IntPtr(*Module1.nln(m_na, i.Value)), item);
        }

        GC.KeepAlive (this);
        return item;
      }
    }

    // Tries to append the object (possibly inheritor) to end of array (i.e. index == Size).
    // Tries allocate memory for array increase - so can raise memory exception in case of low memory.
    // Function is dims: created and released in an one module (programm or dll).
    // Always use NPtr below
    unsafe public void Add (MbSMBendNames obj)
    {
    // Appends natively before recording the wrapper under the element's native address.
    Module1.nlj(m_na, obj.NPtr);
    IntPtr vk = new IntPtr(obj.NPtr);
    m_holdWrappers.Add(vk, obj);
    GC.KeepAlive (this);
    }

    // Just another name for Add()
    public void PushBack (MbSMBendNames obj)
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
    unsafe public bool Insert (SizeT index, MbSMBendNames obj) { 
     IntPtr vk = new IntPtr(obj.NPtr);
    // The wrapper is recorded before the native insert, even if the insert returns false.
    m_holdWrappers.Add(vk, obj);
    SizeT __index = index;var __ret__ = Module1.nlk(m_na, __index.Value, obj.NPtr); GC.KeepAlive (this); return __ret__; }//+ Insert before given index

    // Merges two arrays inaccurate (with adding to end)
    // Tries allocate memory for array increase - so can raise memory exception in case of low memory.
    // Returns an outcome of operation about the memory.
    // Function is dims: created and released in an one module (programm or dll).
    // Always use NPtr below for other.
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public bool AddArray (MbSMBendNames_RPArray arr)
    {
      ulong position = 0;
     uint position1 = 0;
    // Records a wrapper for each of arr's elements before the native merge; these are the same
    // wrappers arr's indexer returns, so both arrays share them.
    while(position < Module1.nku(arr.m_na))
    {
      SizeT vn, vi;
      vn.Value = position;
      vi.Value = position;
     IntPtr vk = new IntPtr(arr[vi].NPtr);
    // Keys that are already present keep their earlier wrapper, because Add ignores duplicates.
    m_holdWrappers.Add(vk, arr[vn]);
    position1 = position1 + 1;
    position = position1;
    }
    // Merges natively after the wrappers are recorded; the outcome is returned as reported and the
    // recorded wrappers stay when it is false.
    Block40Record49* __arr = arr.m_na; var __ret__ = Module1.nll(m_na, __arr); GC.KeepAlive(this); return __ret__;
    }

    // DOS API


    // Precaution to avoid Release of array w/o element releasing because then they will leak
    // Always use NPtr below
    unsafe public void DetachAll ()
    {
    // Detaches natively first, then empties the wrapper map.
    Module1.nly (m_na);
    m_holdWrappers.DetachAll ();
    GC.KeepAlive (this);
    }

    // In debug build check for NULL element to exclude it will check that i < Size and throws exception if not.
    // Removes one object at index order preserved O(n):.
    // Splits off a wrapper from the object. Wrapper should take care of releasing object.
    // Always use NPtr below
    unsafe public void RemoveInd (SizeT index)
    {
    // Drops only the wrapper of the address returned by the native removal.
    IntPtr vk = new IntPtr(Module1.nlx(m_na, index.Value));
    m_holdWrappers.Detach(vk);
    GC.KeepAlive (this);
    }

    // Removes excess of reserved memory: Reserve = Max(Upper(), GetSize(), Reserve())
    unsafe public void Adjust ()
    {
    Module1.nlm (m_na);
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
        // Both branches release through xig.
        this.xig ();
      }

      else
      {
        this.xig ();
      }
    }

    public void Dispose ()
    {
      this.Dispose (true);
      GC.SuppressFinalize (this);
    }

    // Enumerator

    public sealed class Enumerator : IEnumerator<MbSMBendNames>
    {
      internal unsafe Enumerator (MbSMBendNames_RPArray a)
      {
        m_a = a;
        // One reused non-owning wrapper serves every step.
        m_item = new MbSMBendNames (0, false);

        this.Reset ();
      }

      [return: MarshalAs(UnmanagedType.U1)]
      public bool MoveNext ()
      {
        // Size is read on every call, so changes during enumeration move where the loop stops.
        var s = m_a.Size;

        if (m_index >= s.Value)
        {
          return false;
        }

        // The first step after Reset stays at index 0 so that element is visited.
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

      unsafe public MbSMBendNames Current
      {
        get
        {
          // Repoints the shared wrapper; references kept from earlier steps now show the current
          // element.
          m_item.ReplaceNPtr(*Module1.nln (m_a.MbSMBendNames_RPArrayNRef (), m_index), false, false);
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

      private MbSMBendNames_RPArray m_a;
      private MbSMBendNames m_item;
      private bool m_resetState;
      private ulong m_index;
    }

    // Private data

    unsafe private Block40Record49* m_na;
    private bool m_pointerOwner;
    private readonly TelvoVel.SMBendNamesWrapperMap m_holdWrappers;
  }
}
