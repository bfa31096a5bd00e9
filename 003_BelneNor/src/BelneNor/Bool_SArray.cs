/*
 * Wraps a native boolean array in a managed collection. Each member passes the stored native
 * pointer to a Module1 routine, and each such call is followed by GC.KeepAlive so the wrapper
 * cannot be finalized while the call runs. Elements are read as a byte at the address the native
 * accessor returns, and any nonzero byte means true. A nested enumerator walks indices from zero
 * up to the current size. Both the Dispose path and the finalizer path end in DestroyNativeObject.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections;

namespace BelneNor {
  public sealed partial class Bool_SArray : IEnumerable<bool>, IDisposable {
    #region Member 
    /// <summary>
    /// Native array that every accessor below hands to Module1.
    /// </summary>
    unsafe NativeBool* m_na;
    private bool m_pointerOwner;
    #endregion
    #region Ctor

    /// <summary>
    /// Stores the given pointer as is; nothing is copied.
    /// </summary>
    internal unsafe Bool_SArray(NativeBool* src, [MarshalAs(UnmanagedType.U1)]bool pointerOwner) {
      m_na = src;
      m_pointerOwner = pointerOwner;
    }
    #endregion
    #region Methods

    internal unsafe NativeBool* Bool_SArrayNPtr() {
      return m_na;
    }
    /// <summary>
    /// Returns the same pointer as Bool_SArrayNPtr; the enumerator reads elements through this one.
    /// </summary>
    internal unsafe NativeBool* Bool_SArrayNRef() {
      return m_na;
    }

    /// <summary>
    /// Managed-dispose route; it reaches the same DestroyNativeObject call that the finalizer route
    /// makes directly.
    /// </summary>
    private void Destroy() {
      DestroyNativeObject();
    }
    #endregion

    /// <summary>
    /// Runs only when Dispose was never called, because Dispose suppresses finalization.
    /// </summary>
    ~Bool_SArray() {
      Dispose(false);
    }
    #region Operators, Properties

    public unsafe bool this[SizeT i] {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
        bool v;
        SizeT iTmp = i;
        // The byte at the element address returned by the native accessor is read, and any nonzero
        // value reads as true. The index is not range-checked on the managed side.
        v = *(byte*) Module1.BoolSArrayAt(m_na, iTmp.Value) == 0 ? false : true;
        // Keeps this wrapper reachable until the native read returns, so the finalizer cannot run
        // against m_na mid-call.
        GC.KeepAlive(this);
        return v;
      }
      [param: MarshalAs(UnmanagedType.U1)]
      set {
        SizeT iTmp = i;
        *Module1.BoolSArrayAt(m_na, iTmp.Value) = value;
        GC.KeepAlive(this);
      }
    }
    #endregion
    #region IEnumerable<bool> Member
    /// <summary>
    /// Index-based cursor over the live array. It asks for Size on every step instead of taking a
    /// snapshot, so resizing the array between steps changes where iteration stops.
    /// </summary>
    public sealed class Enumerator : IEnumerator<bool> {
      #region Member Vars
      Bool_SArray m_a;
      /// <summary>
      /// Set by Reset so that the first MoveNext stays on index 0 instead of advancing, which lets
      /// the unsigned index start at the first element.
      /// </summary>
      bool m_resetState;
      UInt64 m_index;
      #endregion
      #region Ctor

      internal Enumerator(Bool_SArray a) {
        m_a = a;
        Reset();
      }
      #endregion
      #region IEnumerator<bool> Member

      ~Enumerator() {
        Dispose(false);
      }
      #endregion
      #region IEnumerator Member

      /// <summary>
      /// With Size 2: call one clears the flag and returns 0 &lt; 2, true; call two moves to 1 and
      /// returns true; call three moves to 2 and returns false; later calls fail the first check
      /// and do not move. With Size 0, the first check returns false at once.
      /// </summary>
      [return: MarshalAs(UnmanagedType.U1)]
      public bool MoveNext() {
        UInt64 hits;
        SizeT s = m_a.Size;
        hits = m_index;
        if (hits >= s.Value) {
          return false;
        }
        if (m_resetState) {
          m_resetState = false;
        } else {
          m_index = hits + 1;
        }
        s = m_a.Size;
        return m_index < s.Value;
      }

      public void Reset() {
        m_resetState = true;
        m_index = 0;
      }

      /// <summary>
      /// Reads the element at m_index in the same way as the indexer does, so reading it before the
      /// first MoveNext yields element 0.
      /// </summary>
      public bool Current
      {
        [return: MarshalAs(UnmanagedType.U1)]
        get {
          unsafe {
            bool v;
            v = *(byte*) Module1.BoolSArrayAt(m_a.Bool_SArrayNRef(), m_index) == 0 ? false : true;
            GC.KeepAlive(this);
            return v;
          }
        }
      }
      object IEnumerator.Current
      {
        get {
          return Current;
        }
      }
      #endregion
      #region IDisposable Member
      /// <summary>
      /// The enumerator holds no native resource, so disposing it does nothing beyond suppressing
      /// finalization.
      /// </summary>
      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute]
      protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing) {
      }
      public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
      #endregion
    }

    public IEnumerator<bool> GetEnumerator() {
      return new Enumerator(this);
    }
    /// <summary>
    /// Serves the non-generic IEnumerable path with the same Enumerator type.
    /// </summary>
    internal IEnumerator __GetEnumerator() {
      return GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator() {
      return __GetEnumerator();
    }
    #endregion
    #region Methods

    /// <summary>
    /// Asks the native array directly instead of comparing Size with zero.
    /// </summary>
    public unsafe bool Empty
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get {
        bool ret = Module1.BoolSArrayEmpty(m_na);
        GC.KeepAlive(this);
        return ret;
      }
    }

    public unsafe SizeT Size
    {
      get {
        UInt64 ret = Module1.BoolSArraySize(m_na);
        GC.KeepAlive(this);
        return (SizeT)ret;
      }
    }

    /// <summary>
    /// Set-only; the value goes straight to the native reserve routine.
    /// </summary>
    public unsafe SizeT Reserve
    {
      set {
        SizeT iTmp = value;
        Module1.BoolSArrayReserve(m_na, iTmp.Value);
        GC.KeepAlive(this);
      }
    }

    public unsafe SizeT Capacity
    {
      get {
        UInt64 ret = Module1.BoolSArrayCapacity(m_na);
        GC.KeepAlive(this);
        return (SizeT)ret;
      }
    }

    public unsafe void ShrinkToFit() {
      Module1.BoolSArrayShrinkToFit(m_na);
      GC.KeepAlive(this);
    }

    public unsafe void Clear() {
      Module1.BoolSArrayClear(m_na);
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Together with IEnumerable&lt;bool&gt;, this method lets collection-initializer syntax fill
    /// the array. It forwards to PushBack.
    /// </summary>
    public void Add([MarshalAs(UnmanagedType.U1)]bool v) {
      PushBack(v);
    }
    public unsafe void PopBack() {
      Module1.BoolSArrayPopBack(m_na);
      GC.KeepAlive(this);
    }

    public unsafe void Resize(SizeT newSize, [MarshalAs(UnmanagedType.U1)]bool iniVal) {
      SizeT kTmp = newSize;
      Module1.BoolSArrayResize(m_na, kTmp.Value, iniVal);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Same as the two-argument overload with false as the fill value.
    /// </summary>
    public unsafe void Resize(SizeT newSize) {
      SizeT kTmp = newSize;
      Module1.BoolSArrayResize(m_na, kTmp.Value, false);
      GC.KeepAlive(this);
    }

    public unsafe SizeT Upper() {
      UInt64 ret = Module1.BoolSArrayUpper(m_na);
      GC.KeepAlive(this);
      return (SizeT)ret;
    }

    /// <summary>
    /// The getter and the setter go to two overloads of the same native routine.
    /// </summary>
    public unsafe ushort Delta
    {
      get {
        ushort ret = Module1.BoolSArrayDelta(m_na);
        GC.KeepAlive(this);
        return ret;
      }
      set {
        Module1.BoolSArrayDelta(m_na, value);
        GC.KeepAlive(this);
      }
    }

    public unsafe void RemoveInd(SizeT index) {
      SizeT kTmp = index;
      Module1.BoolSArrayRemoveInd(m_na, kTmp.Value);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// The first index is passed before the last index, in that order.
    /// </summary>
    public unsafe void RemoveInd(SizeT firstIndex, SizeT lastIndex) {
      SizeT jTmp;
      SizeT kTmp = lastIndex;
      jTmp = firstIndex;
      Module1.BoolSArrayRemoveInd(m_na, jTmp.Value, kTmp.Value);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// The count comes before the start index and reaches the native routine in that order. The
    /// native result is returned unchanged.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool FillZero(SizeT fillCount, SizeT startIndex) {
      bool ret;
      SizeT iTmp;
      SizeT kTmp = startIndex;
      iTmp = fillCount;
      ret = Module1.BoolSArrayFillZero(m_na, iTmp.Value, kTmp.Value);
      GC.KeepAlive(this);
      return ret;
    }
    #endregion

    #region IDisposable Member

    /// <summary>
    /// Both branches reach DestroyNativeObject: the managed branch goes through Destroy, and the
    /// finalizer branch calls it directly.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptionsAttribute]
    protected void Dispose([MarshalAs(UnmanagedType.U1)]bool disposing) {
      if (disposing) {
        Destroy();
      } else {
        DestroyNativeObject();
      }
    }

    /// <summary>
    /// Suppressing finalization here stops the finalizer from running a second native release.
    /// </summary>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    #endregion
  }
  }
