/*
 * Wraps a native array of curve pointers, reached through m_na, as an enumerable collection of
 * managed MbCurve objects. Reads go through the indexer, which builds a wrapper for an element on
 * first access and stores it in a CurveWrapperCache keyed by the element's native address, so
 * later reads of that element return the same object. RemoveInd, DetachAll and Update keep that
 * cache in step with the native array, and the nested enumerator reads through the same indexer.
 * Each native access is followed by GC.KeepAlive(this), so the finalizer, which releases the
 * native side, cannot run while m_na is still in use.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

using System.Collections.Generic;

namespace BelneNor
{
  public sealed partial class ConstMbCurve_RPArray : IEnumerable<BelneNor.MbCurve>, IDisposable
  {
    private unsafe global::Block40Record12* m_na;
    /// <summary>
    /// Records whether the wrapper was given ownership of m_na, as passed to the constructor.
    /// </summary>
    private bool m_pointerOwner;
    /// <summary>
    /// Maps each element's native address to its managed wrapper, so one native curve gets one
    /// MbCurve object.
    /// </summary>
    private readonly TelvoVel.CurveWrapperCache m_holdWrappers;

    /// <summary>
    /// Calls Factory.DeleteNPtr on each slot from index 0 to m_na-&gt;Size - 1; with an empty array
    /// the loop does nothing.
    /// </summary>
    private unsafe void DeleteItems()
    {
      for (ulong i = 0; i < m_na->Size; i++)
      {
        Factory.DeleteNPtr(m_na->At(i));
      }

      GC.KeepAlive(this);
    }

    internal unsafe ConstMbCurve_RPArray(global::Block40Record12* src, bool pointerOwner)
    {
      m_na = src;

      m_pointerOwner = pointerOwner;

      m_holdWrappers = new TelvoVel.CurveWrapperCache();
    }

    internal unsafe global::Block40Record12* ConstMbCurve_RPArrayNPtr()
    {
      return m_na;
    }

    /// <summary>
    /// Returns the same m_na pointer as ConstMbCurve_RPArrayNPtr.
    /// </summary>
    internal unsafe global::Block40Record12* ConstMbCurve_RPArrayNRef()
    {
      return m_na;
    }

    /// <summary>
    /// First runs AdjustHoldWrappers, then wraps each element whose reference count, read through
    /// Factory.GetRefCount, is zero, and caches that wrapper under the element's address. Because
    /// the cache's Add skips a key it already holds, an element cached earlier keeps its first
    /// wrapper.
    /// </summary>
    internal unsafe void Update(bool needWrapElems)
    {
      AdjustHoldWrappers();
      for (ulong i = 0; i < m_na->Size; i++)
      {
        global::MbCurve** element = m_na->At(i);

        if (0 == Factory.GetRefCount((byte*)*element + 24))
        {
          MbCurve newElement = (MbCurve)ActualTypeObjFactory.CreateMapObject(*m_na->At(i));
          global::MbCurve** key = m_na->At(i);
          m_holdWrappers.Add(new global::System.IntPtr(*key), newElement);
        }
      }

      GC.KeepAlive(this);
    }

    /// <summary>
    /// Runs Dispose(false), which ends in ReleaseNative just as Dispose() does.
    /// </summary>
    ~ConstMbCurve_RPArray()
    {
      Dispose(false);
    }

    #region IEnumerable members

    public IEnumerator<MbCurve> GetEnumerator()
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

    public unsafe SizeT Upper
    {
      get
      {
        SizeT res = (SizeT)m_na->Upper;
        GC.KeepAlive(this);
        return res;
      }
    }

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

    #region Operators
    /// <summary>
    /// Looks the element's address up in the cache and builds a new wrapper only on a miss.
    /// Example: reading this[2] twice gives the same MbCurve object, because the first read stored
    /// it under the address held in slot 2.
    /// </summary>
    public unsafe MbCurve this[SizeT i]
    {
      get
      {
        MbCurve res;
        SizeT iN = i;
        global::MbCurve** element = m_na->At(iN.Value);
        IntPtr elementPtr = new global::System.IntPtr(*element);

        if (m_holdWrappers.ContainsKey(elementPtr))
        {
          res = m_holdWrappers[elementPtr];
        }
        else
        {
          SizeT idx = i;
          res = (MbCurve)ActualTypeObjFactory.CreateMapObject(*m_na->At(idx.Value));
          m_holdWrappers.Add(elementPtr, res);
        }

        GC.KeepAlive(this);
        return res;
      }
    }
    #endregion Operators

    #region Methods
    public void PushBack(BelneNor.MbCurve obj)
    {
      Add(obj);
    }

    /// <summary>
    /// DeleteItems runs first because it walks the elements through m_na-&gt;At up to
    /// m_na-&gt;Size; the native array is detached after that, and the cache is then cleared so no
    /// wrapper stays keyed by an address the array no longer holds.
    /// </summary>
    public unsafe void DetachAll()
    {
      DeleteItems();

      m_na->DetachAll();
      m_holdWrappers.DetachAll();

      GC.KeepAlive(this);
    }

    public unsafe void RemoveInd(SizeT index)
    {
      SizeT indexN = index;
      // The native RemoveInd returns the removed element's pointer, which serves as the key for
      // dropping that element's wrapper; an address with no cached wrapper leaves the cache
      // unchanged.
      m_holdWrappers.Detach(new global::System.IntPtr(m_na->RemoveInd(indexN.Value)));

      GC.KeepAlive(this);
    }

    public unsafe void Adjust()
    {
      // The native array is adjusted before AdjustHoldWrappers runs, so the cache is checked
      // against the array in its new state.
      m_na->Adjust();
      AdjustHoldWrappers();

      GC.KeepAlive(this);
    }
    #endregion Methods

    #region IDisposable members

    /// <summary>
    /// Both Dispose() and the finalizer arrive here; the flag is not consulted and ReleaseNative
    /// runs either way.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected void Dispose(bool disposing)
    {
      ReleaseNative();
    }

    public void Dispose()
    {
      Dispose(true);
      // Stops the finalizer from calling ReleaseNative a second time after an explicit Dispose.
      GC.SuppressFinalize(this);
    }
    #endregion IDisposable members

    sealed public class Enumerator : IEnumerator<BelneNor.MbCurve>
    {
      private ConstMbCurve_RPArray m_a;
      private bool m_resetState;
      private ulong m_index;

      internal Enumerator(ConstMbCurve_RPArray a)
      {
        m_a = a;
        Reset();
      }

      ~Enumerator()
      {
        Dispose(false);
      }

      #region IEnumerator members

      /// <summary>
      /// The first call after Reset keeps index 0 and later calls step forward, with Size reread
      /// each time. Example with Size 3: calls return true at indices 0, 1 and 2, then false at 3,
      /// and every call after that returns false at the first check. With Size 0 the first call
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

      public void Reset()
      {
        m_resetState = true;
        m_index = 0;
      }

      public MbCurve Current
      {
        get
        {
          // Reads through the array's indexer, so it yields the same cached wrapper that
          // this[index] returns.
          SizeT indexN = (SizeT)m_index;
          return m_a[indexN];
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
