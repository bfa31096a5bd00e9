/*
 * Wraps a native array of MbAnyBend values, reached through m_na, as an enumerable collection
 * whose push, insert, remove, reserve and fill operations forward straight to the native array. No
 * wrapper cache is kept: the enumerator holds one MbAnyBend wrapper and repoints it at the current
 * element each time Current is read. Values passed to PushBack and InsertInd are handed over as
 * their native pointers. Each native call is followed by GC.KeepAlive(this) so the finalizer
 * cannot release the native side while the call is running.
 */
using TelvoVel.Marshal;
using System;
using System.Runtime.ExceptionServices;
using System.Security;

using System.Collections.Generic;

namespace BelneNor
{
  public sealed partial class MbAnyBend_SArray : IEnumerable<BelneNor.MbAnyBend>, IDisposable
  {
    private unsafe global::Block40Record83* m_na;
    /// <summary>
    /// Records whether the wrapper was given ownership of m_na, as passed to the constructor.
    /// </summary>
    private bool m_pointerOwner;

    internal unsafe MbAnyBend_SArray(global::Block40Record83* src, bool pointerOwner)
    {
      m_na = src;
      m_pointerOwner = pointerOwner;
    }

    internal unsafe global::Block40Record83* MbAnyBend_SArrayNPtr()
    {
      return m_na;
    }

    internal unsafe global::Block40Record83* MbAnyBend_SArrayNRef()
    {
      return m_na;
    }

    /// <summary>
    /// The explicit-disposal path; it ends in the same ReleaseNative call that the finalizer path
    /// makes.
    /// </summary>
    private void Destruct()
    {
      ReleaseNative();
    }

    ~MbAnyBend_SArray()
    {
      Dispose(false);
    }

    #region IEnumerable members

    public IEnumerator<MbAnyBend> GetEnumerator()
    {
      return new Enumerator(this);
    }

    /// <summary>
    /// Returns the concrete Enumerator type so callers can reach MoveTo, which IEnumerator does not
    /// expose.
    /// </summary>
    public Enumerator GetEnumeratorEx()
    {
      return new Enumerator(this);
    }

    internal global::System.Collections.IEnumerator __GetEnumerator()
    {
      return GetEnumerator();
    }

    global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
    {
      return this.__GetEnumerator();
    }

    #endregion IEnumerable members

    #region Properties

    public unsafe bool Empty
    {
      get
      {
        bool res = m_na->Empty;
        GC.KeepAlive(this);
        return res;
      }
    }

    public unsafe SizeT Size
    {
      get
      {
        SizeT res = (SizeT)m_na->Size;
        GC.KeepAlive(this);
        return res;
      }
    }

    public unsafe SizeT Reserve
    {
      set
      {
        SizeT resN = value;
        m_na->Reserve = resN.Value;
        GC.KeepAlive(this);
      }
    }

    public unsafe SizeT Capacity
    {
      get
      {
        SizeT res = (SizeT)m_na->Capacity;
        GC.KeepAlive(this);
        return res;
      }
    }

    #endregion Properties

    #region Methods

    public unsafe void ShrinkToFit()
    {
      m_na->ShrinkToFit();
      GC.KeepAlive(this);
    }

    public unsafe void Clear()
    {
      m_na->Clear();
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Passes v's native pointer, not the managed wrapper, to the native PushBack.
    /// </summary>
    public unsafe void PushBack(MbAnyBend v)
    {
      global::MbAnyBend* resN = v.NPtr;
      m_na->PushBack(resN);

      GC.KeepAlive(this);
    }

    public void Add(MbAnyBend v)
    {
      PushBack(v);
    }

    public unsafe void PopBack()
    {
      m_na->PopBack();

      GC.KeepAlive(this);
    }

    public unsafe SizeT Upper()
    {
      SizeT res = (SizeT)m_na->Upper();
      GC.KeepAlive(this);
      return res;
    }

    public unsafe ushort Delta
    {
      get
      {
        ushort res = m_na->Delta;
        GC.KeepAlive(this);
        return res;
      }

      set
      {
        m_na->Delta = value;
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Like PushBack, hands the native array v's pointer rather than the wrapper.
    /// </summary>
    public unsafe void InsertInd(SizeT index, MbAnyBend v)
    {
      global::MbAnyBend* vN = v.NPtr;
      SizeT indexN = index;
      m_na->InsertInd(indexN.Value, vN);

      GC.KeepAlive(this);
    }

    public unsafe void RemoveInd(SizeT index)
    {
      SizeT indexN = index;
      m_na->RemoveInd(indexN.Value);

      GC.KeepAlive(this);
    }

    /// <summary>
    /// The bounds reach the native call in the order first, last, whatever order the locals are
    /// declared in.
    /// </summary>
    public unsafe void RemoveInd(SizeT firstIndex, SizeT lastIndex)
    {
      SizeT lastIndexN = lastIndex;
      SizeT firstIndexN = firstIndex;
      m_na->RemoveInd(firstIndexN.Value, lastIndexN.Value);

      GC.KeepAlive(this);
    }

    /// <summary>
    /// fillCount comes first both here and in the native call; the native boolean result is
    /// returned unchanged.
    /// </summary>
    public unsafe bool FillZero(SizeT fillCount, SizeT startIndex)
    {
      bool res;
      SizeT startIndexN = startIndex;
      SizeT fillCountN = fillCount;
      res = m_na->FillZero(fillCountN.Value, startIndexN.Value);

      GC.KeepAlive(this);
      return res;
    }

    #endregion Methods

    #region IDisposable members

    /// <summary>
    /// Both branches end in ReleaseNative: disposing goes through Destruct, while the finalizer
    /// path calls it directly.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected void Dispose(bool disposing)
    {
      if (disposing)
      {
        Destruct();
      }
      else
      {
        ReleaseNative();
      }
    }

    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion IDisposable members

    sealed public class Enumerator : IEnumerator<BelneNor.MbAnyBend>
    {
      private MbAnyBend_SArray m_a;
      /// <summary>
      /// The single wrapper object that Current repoints and returns for every element.
      /// </summary>
      private MbAnyBend m_item;
      private bool m_resetState;
      private ulong m_index;

      internal unsafe Enumerator(MbAnyBend_SArray a)
      {
        m_a = a;
        // Starts with a zero native pointer and receives an element address only when Current is
        // read.
        m_item = new MbAnyBend((IntPtr)0, false);
        Reset();
      }

      ~Enumerator()
      {
        Dispose(false);
      }

      #region IEnumerator members

      /// <summary>
      /// The first call after Reset keeps index 0; later calls advance. Example with Size 3: true
      /// at 0, 1 and 2, false at 3, then false on every later call. With Size 0 the first call
      /// returns false.
      /// </summary>
      public bool MoveNext()
      {
        if (m_index >= m_a.Size.Value)
          return false;
        if (m_resetState)
          m_resetState = false;
        else
          m_index++;
        return m_index < m_a.Size.Value;
      }

      /// <summary>
      /// Clears the reset flag, so Current reads this index and the next MoveNext moves to index +
      /// 1. An index at or past Size throws IndexOutOfRangeException, which means every index
      /// throws when Size is 0.
      /// </summary>
      public void MoveTo(SizeT index)
      {
        if (index.Value >= m_a.Size.Value)
          throw new IndexOutOfRangeException();

        m_index = index.Value;
        m_resetState = false;
      }

      public void Reset()
      {
        m_resetState = true;
        m_index = 0;
      }

      /// <summary>
      /// Fetches the address of slot m_index and repoints m_item at it with ReplaceNPtr, returning
      /// the same m_item object every time. A caller that keeps the returned object holds the one
      /// that later reads of Current repoint.
      /// </summary>
      public unsafe MbAnyBend Current
      {
        get
        {
          global::MbAnyBend* resN;
          resN = ((global::Block40Record83*)(m_a.MbAnyBend_SArrayNRef()))->At(m_index);

          m_item.ReplaceNPtr(resN, false, false);
          GC.KeepAlive(this);
          return m_item;
        }
      }

      object System.Collections.IEnumerator.Current { get { return Current; } }

      #endregion IEnumerator members

      #region IDisposable members

      [HandleProcessCorruptedStateExceptions]
      protected void Dispose(bool disposing)
      {
      }

      public void Dispose()
      {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
      #endregion IDisposable members
    }
  }
}
