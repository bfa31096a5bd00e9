namespace NetMELROZO {
  using System;
  using System.Runtime.ConstrainedExecution;
  using System.Runtime.ExceptionServices;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  
  
  /// <summary>
  /// Native adaptive array of MbEdgeFacesIndexes values C#
  /// </summary>
  public sealed unsafe partial class MbEdgeFacesIndexes_SArray :
    IEnumerable
    , IEnumerable<MbEdgeFacesIndexes>
    , IDisposable {
    
    private Block40Record88* m_na;
    
    private bool m_pointerOwner;
    
    /// <summary>
    /// Wraps an existing native array; pointerOwner records whether this wrapper is meant to own
    /// that memory.
    /// </summary>
    internal MbEdgeFacesIndexes_SArray(Block40Record88* src, bool pointerOwner) {
      m_na = src;
      m_pointerOwner = pointerOwner;
    }
    
    internal Block40Record88* MbEdgeFacesIndexes_SArrayNPtr() {
      return m_na;
    }

    internal Block40Record88* MbEdgeFacesIndexes_SArrayNRef() {
      return m_na;
    }

    public IEnumerator<MbEdgeFacesIndexes> GetEnumerator() {
      /* type: MbEdgeFacesIndexes_SArray.Enumerator */
      return new MbEdgeFacesIndexes_SArray.Enumerator(this);
    }

    public MbEdgeFacesIndexes_SArray.Enumerator GetEnumeratorEx() {
      /* type: MbEdgeFacesIndexes_SArray.Enumerator */
      return new MbEdgeFacesIndexes_SArray.Enumerator(this);
    }

    internal IEnumerator __GetEnumerator() {
      return GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return this.__GetEnumerator();
    }

    /// <summary>
    /// True if vector is empty
    /// </summary>
    public bool Empty {
      get {
        bool crv = Module1.nos(m_na);
        // Keeps this wrapper reachable until the native call returns, so a finalizer cannot free
        // the array while it is still in use.
        GC.KeepAlive(this);
        return crv;
      }
    }

    /// <summary>
    /// Virtual size of vector
    /// </summary>
    public SizeT Size {
      get {
        SizeT crv = (SizeT)Module1.noq(m_na);
        GC.KeepAlive(this);
        return crv;
      }
    }

    /// <summary>
    /// Preliminary reservation of certain number of elements
    /// </summary>
    public SizeT Reserve {
      set {
        SizeT param0 = value;
        Module1.nop(m_na, param0.Value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Physical size of vector
    /// </summary>
    public SizeT Capacity {
      get {
        SizeT crv = (SizeT)Module1.noo(m_na);
        GC.KeepAlive(this);
        return crv;
      }
    }

    /// <summary>
    /// Shrink Capacity to current size
    /// </summary>
    public void ShrinkToFit() {
      Module1.nok(m_na);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Clear vector elements without release memory buffer
    /// </summary>
    public void Clear() {
      Module1.nol(m_na);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Copy insertion of the element to the end of vector
    /// </summary>
    public void PushBack(MbEdgeFacesIndexes v) {
      // Only the native pointer of v is passed; the array copies the element, so v may be disposed
      // afterwards.
      global::MbEdgeFacesIndexes* param0 = v.NPtr;
      Module1.non(m_na, param0);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Copy insertion of the element to the end of vector
    /// </summary>
    public void Add(MbEdgeFacesIndexes v) {
      global::MbEdgeFacesIndexes* param0 = v.NPtr;
      Module1.non(m_na, param0);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Erasing of the element at the end of vector
    /// </summary>
    public void PopBack() {
      Module1.nom(m_na);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Last index in array.
    /// </summary>
    public SizeT Upper() {
      SizeT crv = (SizeT)Module1.nov(m_na);
      GC.KeepAlive(this);
      return crv;
    }

    /// <summary>
    /// Realloc deltta of container memory (When pushing new items physical size will grow to this)
    /// </summary>
    public ushort Delta {
      get {
        ushort crv = Module1.nou(m_na);
        GC.KeepAlive(this);
        return crv;
      }
      set {
        ushort param0 = value;
        Module1.nou(m_na, param0);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Insert into specified position.
    /// </summary>
    public void InsertInd(SizeT index, MbEdgeFacesIndexes v) {
      global::MbEdgeFacesIndexes* param0 = v.NPtr;
      SizeT param1 = index;
      // The index comes first and the element second in the native call, the reverse of this
      // method's parameter order.
      Module1.nqk(m_na, param1.Value, param0);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Remove the same position.
    /// </summary>
    public void RemoveInd(SizeT index) {
      SizeT param0 = index;
      Module1.nql(m_na, param0.Value);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Remove positions sequence [firstIndex, lastIndex).
    /// </summary>
    public void RemoveInd(SizeT firstIndex, SizeT lastIndex) {
      SizeT param1;
      SizeT param2 = lastIndex;
      param1 = firstIndex;
      // Removes the half-open range, so firstIndex 2 and lastIndex 5 remove positions 2, 3 and 4.
      Module1.nql(m_na, param1.Value, param2.Value);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Set fillCount default value of arrays at position fillCount. Not default fields was copy from
    /// default struct
    /// </summary>
    public bool FillZero(SizeT fillCount, SizeT startIndex) {
      bool crv;
      SizeT param1;
      SizeT param2 = startIndex;
      param1 = fillCount;
      // fillCount is passed before startIndex, the reverse of this method's parameter order.
      crv = Module1.nqm(m_na, param1.Value, param2.Value);
      GC.KeepAlive(this);
      return crv;
    }

    [HandleProcessCorruptedStateExceptions]
    protected void Dispose(bool disposing) {
      // Release goes through xzq, whichever of disposing or finalizing called it.
      xzq();
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Useful enumerating class
    /// </summary>
    public sealed unsafe class Enumerator : IEnumerator<MbEdgeFacesIndexes> {
      
      private MbEdgeFacesIndexes_SArray m_a;
      
      private MbEdgeFacesIndexes m_item;
      
      private bool m_resetState;
      
      private ulong m_index;
      
      internal Enumerator(MbEdgeFacesIndexes_SArray a) {
        m_a = a;
        // A single wrapper starts with a null pointer and no ownership, and each read of Current
        // repoints it.
        m_item = new MbEdgeFacesIndexes(IntPtr.Zero, false);
        Reset();
      }

      public bool MoveNext() {
        ulong ind = m_index;
        // Once the index reaches Size, every later call returns false, including on an empty
        // array.
        if ((ind < m_a.Size.Value) == false) {
          return false;
        }
        // The first call after Reset stays on index 0, so the first element is returned without
        // skipping it.
        if (m_resetState) {
          m_resetState = false;
        }
        else {
          m_index = (ind + 1);
        }
        // Size is read again here, so an array that shrinks during enumeration ends the loop
        // early.
        return (m_index < m_a.Size.Value);
      }

      public void MoveTo(SizeT index) {
        // Only indices below the current Size are accepted; for example, with Size 3, index 3
        // throws.
        if ((index.Value < m_a.Size.Value) == false) {
          throw new System.IndexOutOfRangeException();
        }
        SizeT cse = index;
        m_index = cse.Value;
        // Clearing the reset flag means the next MoveNext steps past the chosen index instead of
        // staying on it.
        m_resetState = false;
      }

      public void Reset() {
        m_resetState = true;
        m_index = 0;
      }

      public MbEdgeFacesIndexes Current {
        get {
          // Current returns the same wrapper every time, pointing into the array without owning
          // it, so a stored result changes after the next read and becomes invalid once the array
          // changes or is freed.
          m_item.ReplaceNPtr(Module1.nqn(m_a.MbEdgeFacesIndexes_SArrayNRef(), m_index), false, false);
          GC.KeepAlive(this);
          return m_item;
        }
      }

      object IEnumerator.Current {
        get {
          return Current;
        }
      }

      [HandleProcessCorruptedStateExceptions]
      protected void Dispose(bool disposing) {
      }

      public void Dispose() {
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
  }
}
