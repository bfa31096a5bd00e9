/*
 * Wraps a native vector of shared MbCurve3D pointers held in m_nv. Each size, capacity or edit
 * member forwards to a Module1 call, then calls GC.KeepAlive so the wrapper stays reachable until
 * that call returns. The public constructor allocates and owns the vector, while the internal one
 * only borrows a pointer, so ReleaseNativeVector frees memory only in the first case. The nested
 * Enumerator walks indices 0 to Size-1 and builds each element through ActualTypeObjFactory.
 */
namespace NetMELROZO {
  using System;
  using System.Runtime.ConstrainedExecution;
  using System.Runtime.ExceptionServices;
  using System.Collections;
  using System.Collections.Generic;
  
  
  /// <summary>
  /// Native vector of MbCurve3D shared pointers C#
  /// </summary>
  public sealed unsafe partial class MbCurve3DSPtr_StdVector :
    IEnumerable
    , IEnumerable<MbCurve3D>
    , IDisposable {
    
    /// <summary>
    /// Native vector block; null if the allocation returned null or after ReleaseNativeVector has
    /// run.
    /// </summary>
    private Native.LayoutRecord89* m_nv;
    
    /// <summary>
    /// True only for a vector this wrapper allocated itself, and it decides whether
    /// ReleaseNativeVector frees m_nv.
    /// </summary>
    private bool m_pointerOwner;
    
    public MbCurve3DSPtr_StdVector() {
      Native.LayoutRecord89* created;
      // Allocates 24 bytes, the same size later passed to delete; mro runs only on a non-null
      // block, otherwise m_nv stays null.
      Native.LayoutRecord89* ptr0 = ((Native.LayoutRecord89*)(Module1.@new(24)));
      if ((ptr0 == null) == false) {
        created = Module1.mro(ptr0);
      }
      else {
        created = null;
      }
      m_nv = created;
      m_pointerOwner = true;
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Borrows an existing native vector without taking ownership, so disposing this wrapper leaves
    /// src in place for its owner.
    /// </summary>
    internal MbCurve3DSPtr_StdVector(Native.LayoutRecord89* src) {
      m_nv = src;
      m_pointerOwner = false;
    }

    internal Native.LayoutRecord89* MbCurve3DSPtr_StdVectorNPtr() {
      return m_nv;
    }

    internal Native.LayoutRecord89* MbCurve3DSPtr_StdVectorNRef() {
      return m_nv;
    }

    /// <summary>
    /// Runs mvu and frees the block only when it is owned and non-null; clearing both fields makes
    /// a repeated call do nothing.
    /// </summary>
    private void ReleaseNativeVector() {
      if (m_pointerOwner) {
        Native.LayoutRecord89* ptr0 = m_nv;
        if ((ptr0 == null) == false) {
          Module1.mvu(ptr0);
          Module1.delete(((void*)(ptr0)), 24);
          m_nv = null;
          m_pointerOwner = false;
        }
      }
      GC.KeepAlive(this);
    }

    public IEnumerator<MbCurve3D> GetEnumerator() {
      /* type: MbCurve3DSPtr_StdVector.Enumerator */
      return new MbCurve3DSPtr_StdVector.Enumerator(this);
    }

    public MbCurve3DSPtr_StdVector.Enumerator GetEnumeratorEx() {
      /* type: MbCurve3DSPtr_StdVector.Enumerator */
      return new MbCurve3DSPtr_StdVector.Enumerator(this);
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
        bool crv = Module1.nsx(m_nv);
        GC.KeepAlive(this);
        return crv;
      }
    }

    /// <summary>
    /// Virtual size of vector
    /// </summary>
    public SizeT Size {
      get {
        SizeT crv = (SizeT)Module1.msn(m_nv);
        GC.KeepAlive(this);
        return crv;
      }
    }

    /// <summary>
    /// Maximal size of vector
    /// </summary>
    public SizeT MaxSize {
      get {
        SizeT crv = (SizeT)Module1.ntb(m_nv);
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
        Module1.ntc(m_nv, param0.Value);
        GC.KeepAlive(this);
      }
    }

    /// <summary>
    /// Physical size of vector
    /// </summary>
    public SizeT Capacity {
      get {
        SizeT crv = (SizeT)Module1.nta(m_nv);
        GC.KeepAlive(this);
        return crv;
      }
    }

    /// <summary>
    /// Shrink Capacity to current size
    /// </summary>
    public void ShrinkToFit() {
      Module1.nsg(m_nv);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Clear vector elements without release memory buffer
    /// </summary>
    public void Clear() {
      Module1.nsw(m_nv);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Copy insertion of the element to the end of vector
    /// </summary>
    public void Add(MbCurve3D v) {
      // Delegates to PushBack, which lets collection initializer syntax fill the vector.
      this.PushBack(v);
    }

    /// <summary>
    /// Erasing of the element at the end of vector
    /// </summary>
    public void PopBack() {
      Module1.nsf(m_nv);
      GC.KeepAlive(this);
    }

    /// <summary>
    /// Resize of vector
    /// </summary>
    public void Resize(SizeT newSize) {
      SizeT param0 = newSize;
      Module1.nsh(m_nv, param0.Value);
      GC.KeepAlive(this);
    }

    [HandleProcessCorruptedStateExceptions]
    protected void Dispose(bool disposing) {
      // The disposing flag is not consulted, so explicit disposal and any other caller release the
      // same way.
      ReleaseNativeVector();
    }

    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Useful enumerating class
    /// </summary>
    public sealed unsafe class Enumerator : IEnumerator<MbCurve3D> {
      
      private MbCurve3DSPtr_StdVector m_v;
      
      private MbCurve3D m_item;
      
      private bool m_resetState;
      
      private ulong m_index;
      
      /// <summary>
      /// Reset places the enumerator before the first element, as foreach expects.
      /// </summary>
      internal Enumerator(MbCurve3DSPtr_StdVector v) {
        m_v = v;
        m_item = new MbCurve3D(IntPtr.Zero);
        Reset();
      }

      /// <summary>
      /// With Size 2, successive calls return true at index 0 (the first call only clears
      /// m_resetState), then true at 1, then false at 2; later calls stay false without
      /// incrementing. On an empty vector the first call returns false and m_resetState stays set.
      /// </summary>
      public bool MoveNext() {
        ulong ind = m_index;
        if ((ind < m_v.Size.Value) == false) {
          return false;
        }
        if (m_resetState) {
          m_resetState = false;
        }
        else {
          m_index = (ind + 1);
        }
        return (m_index < m_v.Size.Value);
      }

      /// <summary>
      /// Throws for any index not below Size; clearing m_resetState makes the next MoveNext advance
      /// past index rather than stay on it.
      /// </summary>
      public void MoveTo(SizeT index) {
        if ((index.Value < m_v.Size.Value) == false) {
          throw new System.IndexOutOfRangeException();
        }
        SizeT cse = index;
        m_index = cse.Value;
        m_resetState = false;
      }

      public void Reset() {
        m_resetState = true;
        m_index = 0;
      }

      public MbCurve3D Current {
        get {
          // Reads the element at m_index through msm and nsy, and ActualTypeObjFactory.wjv turns
          // the result into the MbCurve3D that is returned.
          MbCurve3D rv0 = ((MbCurve3D)(ActualTypeObjFactory.wjv(Module1.nsy(Module1.msm(m_v.MbCurve3DSPtr_StdVectorNRef(), m_index)))));
          GC.KeepAlive(this);
          return rv0;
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
