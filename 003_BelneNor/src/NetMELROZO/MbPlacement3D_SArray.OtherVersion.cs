using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace NetMELROZO
{
  public sealed partial class MbPlacement3D_SArray : IEnumerable<MbPlacement3D>, IDisposable
  {
    // Use Block40Record101 in calls to unmanaged functions
    unsafe internal Block40Record101* MbPlacement3D_SArrayNPtr () { return m_na; }

    // Use Block40Record101 in calls to unmanaged functions
    unsafe internal Block40Record101* MbPlacement3D_SArrayNRef () { return m_na; }

    // Internal constructor of wrapper
    unsafe internal MbPlacement3D_SArray (Block40Record101* src, bool pointerOwner) { m_na = src; m_pointerOwner = pointerOwner; }

    private void Destroy ()
    {
      // Releases the native array through xhw; the dispose path calls this when disposing and xhw
      // directly otherwise, so both paths reach the same release.
      xhw ();
    }

    /// <summary>
    /// Each call returns a new enumerator positioned before the first element, so separate loops
    /// over the same array do not share a position.
    /// </summary>
    public IEnumerator<MbPlacement3D> GetEnumerator ()
    {
      return new Enumerator (this);
    }

    public Enumerator GetEnumeratorEx ()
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
    unsafe public bool Empty { [return: MarshalAs(UnmanagedType.U1)] get  {var __ret__ = Module1.nnn (m_na); GC.KeepAlive (this); return __ret__; }  }

    // Always use NPtr below
    unsafe public SizeT Size { get  {var __ret__ = (SizeT)Module1.nnm (m_na); GC.KeepAlive (this); return __ret__; }  }

    // Always use NPtr below
    unsafe public SizeT Reserve { set  {Module1.nnl (m_na, value.Value); GC.KeepAlive (this); }  }

    // Always use NPtr below
    unsafe public SizeT Capacity { get  {var __ret__ = (SizeT)Module1.nnk (m_na); GC.KeepAlive (this); return __ret__; }  }

    // Always use NPtr below
    unsafe public void ShrinkToFit ()
    {
    Module1.nnh (m_na);
    GC.KeepAlive (this);
    }

    // Always use NPtr below
    unsafe public void Clear ()
    {
    Module1.nni (m_na);
    GC.KeepAlive (this);
    }

    // Always use NPtr below
    unsafe public void PushBack (MbPlacement3D v)
    {
    // Passes the native pointer of the placement, so the array receives the element that pointer
    // refers to and not the managed wrapper.
    global::MbPlacement3D* __v = v.NPtr; 
    Module1.nrg (m_na,__v);
    GC.KeepAlive (this);
    }

    public void Add (MbPlacement3D v)
    {
    this.PushBack (v);
    }

    // Always use NPtr below
    unsafe public void PopBack ()
    {
    Module1.nnj (m_na);
    GC.KeepAlive (this);
    }

    // Always use NPtr below
    unsafe public SizeT Upper () { var __ret__ = (SizeT)Module1.nnp (m_na); GC.KeepAlive (this); return __ret__; }  // Upper bound of allocated memory - this is actual upper limit in array

    // Always use NPtr below
    unsafe public ushort Delta { get  {var __ret__ = Module1.nno (m_na); GC.KeepAlive (this); return __ret__; } set {Module1.nno (m_na, value); GC.KeepAlive (this); }  }

    // Inserts the object before given index (index len is allowed and is adding at end).
    // In debug build checks that object replacing NULL, otherwise raises exception
    // Always use NPtr below
    unsafe public void InsertInd (SizeT index, MbPlacement3D v)
    {
    global::MbPlacement3D* __v = v.NPtr; 
    // Index may equal Size, which appends at the end; any larger index is outside the allowed
    // range.
    SizeT __index = index;Module1.nqf (m_na,__index.Value,__v);
    GC.KeepAlive (this);
    }

    // In debug build checks that object in *this is not NULL, otherwise raises exception
    // Always use NPtr below
    unsafe public void RemoveInd (SizeT index)
    {
    SizeT __index = index;Module1.nqg (m_na,__index.Value);
    GC.KeepAlive (this);
    }

    // Removes the object with inclusive indexes firstIndex - lastIndex.
    // In debug build checks that object in *this is not NULL, otherwise raises exception
    // Always use NPtr below
    unsafe public void RemoveInd (SizeT firstIndex, SizeT lastIndex)
    {
    // Both bounds are inclusive, so firstIndex 2 and lastIndex 4 remove three elements.
    SizeT __lastIndex;SizeT __firstIndex;__lastIndex = lastIndex;__firstIndex = firstIndex;Module1.nqg (m_na,__firstIndex.Value,__lastIndex.Value);
    GC.KeepAlive (this);
    }

    // Compulsory set of "fillCount" items starting with "startIndex". Fills it with zero.
    // Does not change an actual size: to avoid indeterminate capacity of points arrays.
    // Returns an outcome of operation: failed due to incorrect input likely.
    // Always use NPtr below
    [return: MarshalAs(UnmanagedType.U1)]
    unsafe public bool FillZero (SizeT fillCount, SizeT startIndex) { SizeT __fillCount;SizeT __startIndex;__startIndex = startIndex;__fillCount = fillCount;var __ret__ = Module1.nqh (m_na,__fillCount.Value,__startIndex.Value); GC.KeepAlive (this); return __ret__; }

    [HandleProcessCorruptedStateExceptions]
    protected void Dispose ([MarshalAs(UnmanagedType.U1)] bool disposing)
    {
      // Both branches release the native array; only the route differs, Destroy on an explicit
      // Dispose and xhw directly otherwise.
      if (disposing)
      {
        this.Destroy ();
      }

      else
      {
        this.xhw ();
      }
    }

    public void Dispose ()
    {
      this.Dispose (true);
      // Suppresses finalization because the native array has already been released by the call
      // above.
      GC.SuppressFinalize (this);
    }

    // Enumerator

    public sealed class Enumerator : IEnumerator<MbPlacement3D>
    {
      internal unsafe Enumerator (MbPlacement3D_SArray a)
      {
        m_a = a;
        // One placement wrapper, built over a zero pointer, is reused for every element; Current
        // repoints it instead of allocating a wrapper per step.
        m_item = new MbPlacement3D (0, false);

        this.Reset ();
      }

      [return: MarshalAs(UnmanagedType.U1)]
      public bool MoveNext ()
      {
        // Size is read again on every call, so elements added or removed during enumeration change
        // where the loop stops.
        var s = m_a.Size;

        if (m_index >= s.Value)
        {
          return false;
        }

        // The first MoveNext after Reset keeps index 0 so that the first element is visited; later
        // calls step forward by one.
        if (m_resetState)
        {
          m_resetState = false;
        }

        else
        {
          ++m_index;
        }

        s = m_a.Size;
        // Returns false once the index reaches Size; on an empty array the first call already
        // stops at the check above.
        return m_index < s.Value;
      }

      public void MoveTo (SizeT index)
      {
        // Accepts only indices below the current Size; the position is set directly and is not
        // stepped by the next MoveNext.
        if (index.Value >= m_a.Size.Value)
        {
          throw new IndexOutOfRangeException ();
        }

        m_index = index.Value;
        m_resetState = false;
      }

      public void Reset ()
      {
        m_resetState = true;
        m_index = 0L;
      }

      unsafe public MbPlacement3D Current
      {
        get
        {
          // Repoints the shared wrapper without ownership, so a reference kept from an earlier
          // step now shows the current element.
          m_item.ReplaceNPtr(Module1.nqi (m_a.MbPlacement3D_SArrayNRef (), m_index), false, false);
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

      private MbPlacement3D_SArray m_a;
      /// <summary>
      /// Shared by every step of this enumerator; see Current.
      /// </summary>
      private MbPlacement3D m_item;
      private bool m_resetState;
      private ulong m_index;
    }

    // Private data

    unsafe private Block40Record101* m_na;
    private bool m_pointerOwner;
  }
}
