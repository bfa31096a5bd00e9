/*
 * Wraps a native array of face pointers, reached through m_na, as an enumerable collection of
 * managed MbFace objects. The indexer creates a wrapper for an element the first time it is read
 * and keeps it in a FaceWrapperCache keyed by the element's native address, so repeated reads
 * return one object per element. RemoveInd, DetachAll and Update keep that cache aligned with the
 * native array, and the nested enumerator reads through the same indexer. GC.KeepAlive(this) after
 * every native access keeps the finalizer, which releases the native side, from running mid-call.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Security;

using System.Collections.Generic;

namespace BelneNor
{
  public sealed partial class ConstMbFace_RPArray : IEnumerable<BelneNor.MbFace>, IDisposable
  {
    private unsafe global::Block40Record20* m_na;
    /// <summary>
    /// Records whether the wrapper was given ownership of m_na, as passed to the constructor.
    /// </summary>
    private bool m_pointerOwner;
    /// <summary>
    /// Maps each element's native address to its managed wrapper, giving one MbFace object per
    /// native face.
    /// </summary>
    private readonly TelvoVel.FaceWrapperCache m_holdWrappers;

    /// <summary>
    /// Calls Factory.DeleteNPtr on each slot from index 0 to m_na-&gt;Size - 1; an empty array
    /// skips the loop.
    /// </summary>
    private unsafe void DeleteItems()
    {
      for (ulong i = 0; i < m_na->Size; i++)
      {
        Factory.DeleteNPtr(m_na->At(i));
      }

      GC.KeepAlive(this);
    }

    internal unsafe ConstMbFace_RPArray(global::Block40Record20* src, bool pointerOwner)
    {
      m_na = src;

      m_pointerOwner = pointerOwner;

      m_holdWrappers = new TelvoVel.FaceWrapperCache();
    }

    internal unsafe global::Block40Record20* ConstMbFace_RPArrayNPtr()
    {
      return m_na;
    }

    /// <summary>
    /// Returns the same m_na pointer as ConstMbFace_RPArrayNPtr.
    /// </summary>
    internal unsafe global::Block40Record20* ConstMbFace_RPArrayNRef()
    {
      return m_na;
    }

    /// <summary>
    /// Runs AdjustHoldWrappers, then wraps each element whose reference count from
    /// Factory.GetRefCount is zero and caches the wrapper under the element's address. The cache's
    /// Add ignores an address it already holds, so an earlier wrapper is kept.
    /// </summary>
    internal unsafe void Update(bool needWrapElems)
    {
      AdjustHoldWrappers();
      for (ulong i = 0; i < m_na->Size; i++)
      {
        global::MbFace** element = m_na->At(i);

        if (0 == Factory.GetRefCount((byte*)*element))
        {
          MbFace newElement = (MbFace)ActualTypeObjFactory.CreateMapObject(*m_na->At(i));
          global::MbFace** key = m_na->At(i);
          m_holdWrappers.Add(new global::System.IntPtr(*key), newElement);
        }
      }

      GC.KeepAlive(this);
    }

    /// <summary>
    /// Runs Dispose(false), which ends in ReleaseNative just as Dispose() does.
    /// </summary>
    ~ConstMbFace_RPArray()
    {
      Dispose(false);
    }

    #region IEnumerable members

    public IEnumerator<MbFace> GetEnumerator()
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
    /// Returns the cached wrapper for the element's address when there is one, otherwise builds one
    /// and caches it. Example: two reads of this[0] return the same MbFace, since the first read
    /// stored it under slot 0's address.
    /// </summary>
    public unsafe MbFace this[SizeT i]
    {
      get
      {
        MbFace res;
        SizeT iN = i;
        global::MbFace** element = m_na->At(iN.Value);
        IntPtr elementPtr = new global::System.IntPtr(*element);

        if (m_holdWrappers.ContainsKey(elementPtr))
        {
          res = m_holdWrappers[elementPtr];
        }
        else
        {
          SizeT idx = i;
          res = (MbFace)ActualTypeObjFactory.CreateMapObject(*m_na->At(idx.Value));
          m_holdWrappers.Add(elementPtr, res);
        }

        GC.KeepAlive(this);
        return res;
      }
    }
    #endregion Operators

    #region Methods
    public void PushBack(BelneNor.MbFace obj)
    {
      Add(obj);
    }

    /// <summary>
    /// DeleteItems must run before the native DetachAll because it reaches the elements through
    /// m_na-&gt;At up to m_na-&gt;Size; the cache is cleared afterwards so no wrapper stays keyed
    /// by a detached address.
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
      // The pointer returned by the native RemoveInd keys the wrapper to drop; if none is cached,
      // nothing changes.
      m_holdWrappers.Detach(new global::System.IntPtr(m_na->RemoveInd(indexN.Value)));

      GC.KeepAlive(this);
    }

    public unsafe void Adjust()
    {
      // Adjusting the native array first lets AdjustHoldWrappers work on the array in its new
      // state.
      m_na->Adjust();
      AdjustHoldWrappers();

      GC.KeepAlive(this);
    }
    #endregion Methods

    #region IDisposable members

    /// <summary>
    /// Reached from both Dispose() and the finalizer; the flag is ignored and ReleaseNative runs
    /// either way.
    /// </summary>
    [HandleProcessCorruptedStateExceptions]
    protected void Dispose(bool disposing)
    {
      ReleaseNative();
    }

    public void Dispose()
    {
      Dispose(true);
      // Prevents the finalizer from releasing the native side again after an explicit Dispose.
      GC.SuppressFinalize(this);
    }
    #endregion IDisposable members

    sealed public class Enumerator : IEnumerator<BelneNor.MbFace>
    {
      private ConstMbFace_RPArray m_a;
      private bool m_resetState;
      private ulong m_index;

      internal Enumerator(ConstMbFace_RPArray a)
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
      /// The first call after Reset stays at index 0, later calls advance, and Size is reread each
      /// time. Example with Size 2: true at 0, true at 1, false at 2, then false on every later
      /// call. With Size 0 the first call returns false.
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

      public MbFace Current
      {
        get
        {
          // Goes through the array's indexer, so enumeration yields the same cached wrappers as
          // indexing.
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
