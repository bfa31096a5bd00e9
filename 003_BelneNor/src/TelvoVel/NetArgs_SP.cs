/*
 * Exposes two native vectors, one of doubles and one of double pairs, as disposable .NET
 * collections. Each wrapper keeps a native vector pointer and an ownership flag. The public
 * constructors allocate, construct and own a vector, while the internal pointer constructors
 * borrow one and never free it. Each member forwards to a Module1 vector call and then calls
 * GC.KeepAlive, so the wrapper cannot be finalized, and the vector freed, during that call. Each
 * vector has a nested enumerator that walks indexes and reads Size again at every step.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace TelvoVel {
  public sealed partial class Double_StdVector : System.Collections.Generic.IEnumerable<double>, IDisposable {
    /// <summary>
    /// The native vector that every member reads and writes. It becomes null once FreeNative has
    /// released an owned vector, and it stays null if allocation returned null.
    /// </summary>
    unsafe private Native.LayoutRecord111* m_nv;
    /// <summary>
    /// True only for a vector this wrapper constructed. FreeNative clears it after destroying the
    /// vector.
    /// </summary>
    private bool m_pointerOwner;
    public Double_StdVector() {
      unsafe {
        // The same constant 24 goes to Module1.delete in FreeNative. If the allocation returns
        // null, construction is skipped and m_nv stays null.
        Native.LayoutRecord111* nObj = (Native.LayoutRecord111*)Module1.@new(24);
        m_nv = nObj != null ? Module1.ConstructDoubleVector(nObj) : null;
        m_pointerOwner = true;
        GC.KeepAlive(this);
      }
    }
    /// <summary>
    /// Borrows an existing vector. The wrapper never frees it, so the native vector must outlive
    /// every use of this wrapper.
    /// </summary>
    unsafe internal Double_StdVector(Native.LayoutRecord111* src) {
      m_nv = src;
      m_pointerOwner = false;
    }
    unsafe internal Native.LayoutRecord111* Double_StdVectorNPtr() {
      return m_nv;
    }
    unsafe internal Native.LayoutRecord111* Double_StdVectorNRef() {
      return m_nv;
    }
    ~Double_StdVector() {
      FreeNative();
    }
    /// <summary>
    /// Destructs and deletes an owned vector, then nulls m_nv and clears ownership. A second call,
    /// or any call on a borrowed wrapper, does nothing.
    /// </summary>
    unsafe private void FreeNative() {
      if (m_pointerOwner) {
        unsafe {
          Native.LayoutRecord111* nObj;
          nObj = m_nv;
          if (nObj != null) {
            Module1.DestructDoubleVector(nObj);
            Module1.delete(nObj, 24);
            m_nv = null;
            m_pointerOwner = false;
          }
        }
      }
      GC.KeepAlive(this);
    }//unsafe private void FreeNative()
    private void ReleaseNative() {
      FreeNative();
    }
    public IEnumerator<double> GetEnumerator() {
      return new Enumerator(this);
    }//public IEnumerator GetEnumerator()
    internal IEnumerator __GetEnumerator() {
      return GetEnumerator();
    }
    IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return __GetEnumerator();
    }

    /// <summary>
    /// Reads and writes go through the element pointer that DoubleVectorAt returns. The setter
    /// stores straight into native memory, so any wrapper over the same vector sees the new value.
    /// </summary>
    unsafe public double this[BelneNor.SizeT i] {
      get {
        double ret;
        BelneNor.SizeT di = i;
        ret = *Module1.DoubleVectorAt(m_nv, di.Value);
        GC.KeepAlive(this);
        return ret;
      }
      set {
        BelneNor.SizeT di = i;
        *Module1.DoubleVectorAt(m_nv, di.Value) = value;
        GC.KeepAlive(this);
      }
    }
    /// <summary>
    /// Front and Back read or write the first and last elements in place, through the pointers the
    /// native calls return.
    /// </summary>
    unsafe public double Front {
      get {
        double ret;
        ret = *Module1.DoubleVectorFront(m_nv);
        GC.KeepAlive(this);
        return ret;
      }
      set {
        *Module1.DoubleVectorFront(m_nv) = value;
        GC.KeepAlive(this);
      }
    }
    unsafe public double Back {
      get {
        double ret;
        ret = *Module1.DoubleVectorBack(m_nv);
        GC.KeepAlive(this);
        return ret;
      }
      set {
        *Module1.DoubleVectorBack(m_nv) = value;
        GC.KeepAlive(this);
      }
    }

    unsafe public bool Empty {
      get {
        bool ret;
        ret = Module1.DoubleVectorEmpty(m_nv);
        GC.KeepAlive(this);
        return ret;
      }
    }
    unsafe public BelneNor.SizeT Size {
      get {
        BelneNor.SizeT ret = (BelneNor.SizeT)Module1.DoubleVectorSize(m_nv);
        GC.KeepAlive(this);
        return ret;
      }
    }
    unsafe public BelneNor.SizeT MaxSize {
      get {
        BelneNor.SizeT ret = (BelneNor.SizeT)Module1.DoubleVectorMaxSize(m_nv);
        GC.KeepAlive(this);
        return ret;
      }
    }
    /// <summary>
    /// Write-only: assigning passes the requested capacity to the native vector, and Capacity reads
    /// the current capacity back.
    /// </summary>
    unsafe public BelneNor.SizeT Reserve {
      set {
        BelneNor.SizeT dvalue = value;
        Module1.DoubleVectorReserve(m_nv, dvalue.Value);
        GC.KeepAlive(this);
      }
    }
    unsafe public BelneNor.SizeT Capacity {
      get {
        BelneNor.SizeT ret = (BelneNor.SizeT)Module1.DoubleVectorCapacity(m_nv);
        GC.KeepAlive(this);
        return ret;
      }
    }

    unsafe public void ShrinkToFit() {
      Module1.DoubleVectorShrinkToFit(m_nv);
      GC.KeepAlive(this);
    }
    unsafe public void Clear() {
      Module1.DoubleVectorClear(m_nv);
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Forwards to PushBack. Together with IEnumerable&lt;double&gt;, this lets a collection
    /// initializer of doubles fill the vector.
    /// </summary>
    public void Add(double v) {
      PushBack(v);
    }
    unsafe public void PopBack() {
      Module1.DoubleVectorPopBack(m_nv);
      GC.KeepAlive(this);
    }
    unsafe public void Resize(BelneNor.SizeT newSize) {
      BelneNor.SizeT dnewSize = newSize;
      Module1.DoubleVectorResize(m_nv, dnewSize.Value);
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Both branches end in FreeNative, so explicit disposal and finalization release an owned
    /// vector the same way.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected void Dispose(bool disposing) {
      if (disposing) {
        ReleaseNative();
      } else {
        FreeNative();
      }
    }//protected void Dispose(bool disposing)
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }//public void Dispose()

    /// <summary>
    /// Keeps only an index and fetches the element through DoubleVectorAt on every Current read. No
    /// native iterator is held between steps.
    /// </summary>
    public sealed class Enumerator : System.Collections.Generic.IEnumerator<double> {
      private Double_StdVector m_v;
      /// <summary>
      /// True from Reset until the next MoveNext, which then stays on index 0 instead of advancing.
      /// </summary>
      private bool m_resetState;
      private ulong m_index;
      internal Enumerator(Double_StdVector v) {
        m_v = v;
        Reset();
      }

      /// <summary>
      /// The first call after Reset stays on index 0, and later calls advance by one. For Size 3
      /// the calls yield indexes 0, 1 and 2, then false with m_index at 3. An empty vector returns
      /// false at once, because 0 &gt;= 0.
      /// </summary>
      public bool MoveNext() {
        BelneNor.SizeT count;
        ulong iindex;
        if ((iindex = m_index) >= (count = m_v.Size).Value) return false;
        if (m_resetState) {
          m_resetState = false;
        } else {
          m_index = iindex + 1;
        }
        // Size is read again after advancing, so an element appended during iteration is still
        // visited.
        return m_index < m_v.Size.Value;
      }
      public void Reset() {
        m_resetState = true;
        m_index = 0;
      }
      /// <summary>
      /// Meaningful only after MoveNext has returned true. It reads whatever element sits at
      /// m_index at that moment.
      /// </summary>
      unsafe public double Current {
        get {
          double ret;
          ret = *Module1.DoubleVectorAt(m_v.Double_StdVectorNRef(), m_index);
          GC.KeepAlive(this);
          return ret;
        }
      }
      object System.Collections.IEnumerator.Current {
        get {
          return Current;
        }
      }
      /// <summary>
      /// The enumerator owns no native resource, so disposing it does nothing to the vector.
      /// </summary>
      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected void Dispose(bool disposing) {
      }//protected void Dispose(bool disposing)
      public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
      }//public void Dispose()
    }//public sealed class Enumerator : System.Collections.Generic.IEnumerator<double>
  }//public sealed partial class Double_StdVector : System.Collections.Generic.IEnumerable<double>, IDisposable

  public sealed partial class DoubleDouble_StdPair_StdVector : System.Collections.Generic.IEnumerable<DoubleDouble_StdPair>, IDisposable {
    /// <summary>
    /// Uses the same ownership model as Double_StdVector. The public constructors own the vector,
    /// and the internal pointer constructor only borrows it.
    /// </summary>
    unsafe private Native.LayoutRecord122* m_nv;
    private bool m_pointerOwner;
    /// <summary>
    /// Reserves c.Count slots, then appends the native reference of each element, keeping c's
    /// enumeration order. A null c throws at c.Count after the vector has already been allocated
    /// and marked owned.
    /// </summary>
    public DoubleDouble_StdPair_StdVector(ICollection<DoubleDouble_StdPair> c) {
      unsafe {
        Native.LayoutRecord122* nObj = (Native.LayoutRecord122*)Module1.@new(24);
        m_nv = nObj != null ? Module1.ConstructDoublePairVector(nObj) : null;
        m_pointerOwner = true;
        Module1.DoublePairVectorReserve(m_nv, (ulong)c.Count);
        var e = c.GetEnumerator();
        while (e.MoveNext()) {
          Module1.DoublePairVectorPushBack(m_nv, e.Current.DoubleDouble_StdPairNRef);
        }
        GC.KeepAlive(this);
      }
    }
    public DoubleDouble_StdPair_StdVector() {
      unsafe {
        Native.LayoutRecord122* nObj = (Native.LayoutRecord122*)Module1.@new(24);
        m_nv = nObj != null ? Module1.ConstructDoublePairVector(nObj) : null;
        m_pointerOwner = true;
        GC.KeepAlive(this);
      }
    }
    unsafe internal DoubleDouble_StdPair_StdVector(Native.LayoutRecord122* src) {
      m_nv = src;
      m_pointerOwner = false;
    }
    unsafe internal Native.LayoutRecord122* DoubleDouble_StdPair_StdVectorNPtr {
      get { return m_nv; }
    }
    unsafe internal Native.LayoutRecord122* DoubleDouble_StdPair_StdVectorNRef {
      get { return m_nv; }
    }
    ~DoubleDouble_StdPair_StdVector() {
      FreeNative();
    }
    unsafe private void FreeNative() {
      if (m_pointerOwner) {
        unsafe {
          Native.LayoutRecord122* nObj;
          nObj = m_nv;
          if (nObj != null) {
            Module1.DestructDoublePairVector(nObj);
            Module1.delete(nObj, 24);
            m_nv = null;
            m_pointerOwner = false;
          }
        }
      }
      GC.KeepAlive(this);
    }//unsafe private void FreeNative()
    public IEnumerator<DoubleDouble_StdPair> GetEnumerator() {
      return new Enumerator(this);
    }//public IEnumerator GetEnumerator()
    /// <summary>
    /// Returns the concrete Enumerator, so callers can reach MoveTo, which the IEnumerator
    /// interface does not expose.
    /// </summary>
    public Enumerator GetEnumeratorEx() {
      return new Enumerator(this);
    }
    internal IEnumerator __GetEnumerator() {
      return GetEnumerator();
    }
    IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return __GetEnumerator();
    }

    unsafe public bool Empty {
      get {
        bool ret;
        ret = Module1.DoublePairVectorEmpty(m_nv);
        GC.KeepAlive(this);
        return ret;
      }
    }
    unsafe public BelneNor.SizeT Size {
      get {
        BelneNor.SizeT ret = (BelneNor.SizeT)Module1.DoublePairVectorSize(m_nv);
        GC.KeepAlive(this);
        return ret;
      }
    }
    unsafe public BelneNor.SizeT MaxSize {
      get {
        BelneNor.SizeT ret = (BelneNor.SizeT)Module1.DoublePairVectorMaxSize(m_nv);
        GC.KeepAlive(this);
        return ret;
      }
    }
    unsafe public BelneNor.SizeT Reserve {
      set {
        BelneNor.SizeT dvalue = value;
        Module1.DoublePairVectorReserve(m_nv, dvalue.Value);
        GC.KeepAlive(this);
      }
    }
    unsafe public BelneNor.SizeT Capacity {
      get {
        BelneNor.SizeT ret = (BelneNor.SizeT)Module1.DoublePairVectorCapacity(m_nv);
        GC.KeepAlive(this);
        return ret;
      }
    }

    unsafe public void ShrinkToFit() {
      Module1.DoublePairVectorShrinkToFit(m_nv);
    }
    unsafe public void Clear() {
      Module1.DoublePairVectorClear(m_nv);
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Accepts a KeyValuePair of doubles rather than a DoubleDouble_StdPair and hands it to
    /// PushBack.
    /// </summary>
    public void Add(KeyValuePair<double, double> v) {
      PushBack(v);
    }
    unsafe public void PopBack() {
      Module1.DoublePairVectorPopBack(m_nv);
      GC.KeepAlive(this);
    }
    unsafe public void Resize(BelneNor.SizeT newSize) {
      BelneNor.SizeT dnewSize = newSize;
      Module1.DoublePairVectorResize(m_nv, dnewSize.Value);
      GC.KeepAlive(this);
    }
    /// <summary>
    /// Disposal does not branch here: explicit disposal and finalization both call FreeNative
    /// directly.
    /// </summary>
    [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
    protected void Dispose(bool disposing) {
      FreeNative();
    }//protected void Dispose(bool disposing)
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }//public void Dispose()

    public sealed class Enumerator : System.Collections.Generic.IEnumerator<DoubleDouble_StdPair> {
      private DoubleDouble_StdPair_StdVector m_v;
      /// <summary>
      /// One pair wrapper is reused for every Current read. It starts empty and is repointed at the
      /// current element on each read.
      /// </summary>
      private DoubleDouble_StdPair m_item;
      private bool m_resetState;
      private ulong m_index;
      unsafe internal Enumerator(DoubleDouble_StdPair_StdVector v) {
        m_v = v;
        m_item = new DoubleDouble_StdPair(null, false);
        Reset();
      }

      public bool MoveNext() {
        BelneNor.SizeT count;
        ulong iindex;
        if ((iindex = m_index) >= (count = m_v.Size).Value) return false;
        if (m_resetState) {
          m_resetState = false;
        } else {
          m_index = iindex + 1;
        }
        return m_index < m_v.Size.Value;
      }
      /// <summary>
      /// Jumps to an index and clears the reset state. Current then reads that element, and the
      /// next MoveNext moves past it. For Size 4, MoveTo(2) makes Current element 2 and the next
      /// MoveNext goes to 3. MoveTo(4) throws IndexOutOfRangeException and leaves the position
      /// unchanged.
      /// </summary>
      public void MoveTo(BelneNor.SizeT index) {
        BelneNor.SizeT count, dindex;
        if (index.Value >= (count = m_v.Size).Value)
          throw new System.IndexOutOfRangeException();
        dindex = index;
        m_index = dindex.Value;
        m_resetState = false;
      }
      public void Reset() {
        m_resetState = true;
        m_index = 0;
      }
      /// <summary>
      /// Repoints the shared m_item at the element's native storage, with both flags false, and
      /// returns that same object. A caller that keeps a returned pair sees it change at the next
      /// Current read.
      /// </summary>
      unsafe public DoubleDouble_StdPair Current {
        get {
          Native.LayoutRecord122* nPtr;
          nPtr = m_v.DoubleDouble_StdPair_StdVectorNPtr;
          m_item.ReplaceNPtr(Module1.DoublePairVectorAt(nPtr, m_index), false, false);
          GC.KeepAlive(this);
          return m_item;
        }
      }
      object System.Collections.IEnumerator.Current {
        get {
          return Current;
        }
      }
      [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
      protected void Dispose(bool disposing) {
      }//protected void Dispose(bool disposing)
      public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
      }//public void Dispose()
    }//public sealed class Enumerator : System.Collections.Generic.IEnumerator<DoubleDouble_StdPair>
  }//public sealed partial class DoubleDouble_StdPair_StdVector : System.Collections.Generic.IEnumerable<DoubleDouble_StdPair>, IDisposable
}
