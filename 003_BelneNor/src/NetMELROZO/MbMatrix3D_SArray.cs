/*
 * Presents a native array of MbMatrix3D values, held as a NativeBlock40Part65 pointer, as a
 * managed enumerable collection. Each member passes m_na to a Module1 routine and then calls
 * GC.KeepAlive(this). Counts and indices cross the boundary as SizeT values, unwrapped with
 * .Value. The nested Enumerator reads elements by index through the array's native pointer and
 * reuses one borrowed MbMatrix3D wrapper, repointing it on every read of Current. Dispose and the
 * finalizer both go through _NET_DESTRUCTOR_IMPL.
 */
namespace NetMELROZO
{
  using System;
  using System.Runtime.InteropServices;
  using System.Runtime.Versioning;
  using System.Runtime.ConstrainedExecution;
  using System.Runtime.ExceptionServices;
  using System.Security.Permissions;
  using System.Collections;
  using System.Collections.Generic;
  
  public sealed partial class MbMatrix3D_SArray : IEnumerable<MbMatrix3D>, IDisposable
  {
    /// <summary>
    /// Native array pointer passed to every Module1 call in this class.
    /// </summary>
    private unsafe NativeBlock40Part65* m_na;
    
    private bool m_pointerOwner;
    
    // internal
    internal unsafe MbMatrix3D_SArray(NativeBlock40Part65* src, [MarshalAs(UnmanagedType.U1)] bool pointerOwner)
    {
      // Stores the pointer and flag as given. No native call is made here.
      m_na = src;
      m_pointerOwner = pointerOwner;
    }
    
    // internal
    internal unsafe NativeBlock40Part65* MbMatrix3D_SArrayNPtr()
    {
      NativeBlock40Part65* __ret = m_na;
      return __ret;
    }
    
    // internal
    internal unsafe NativeBlock40Part65* MbMatrix3D_SArrayNRef()
    {
      return m_na;
    }
    
    // Destructor
    ~MbMatrix3D_SArray()
    {
      _NET_DESTRUCTOR_IMPL();
    }
    
    // public
    public IEnumerator<MbMatrix3D> GetEnumerator()
    {
      // Each call returns a new enumerator that starts at index 0 in reset state. GetEnumeratorEx
      // returns the concrete type, which also offers MoveTo.
      return new Enumerator(this);
    }
    
    // public
    public Enumerator GetEnumeratorEx()
    {
      return new Enumerator(this);
    }
    
    internal IEnumerator __GetEnumerator()
    {
      return GetEnumerator();
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
      return __GetEnumerator();
    }
    
    // public
    public unsafe bool Empty
    {
      [return: MarshalAs(UnmanagedType.U1)]
      get
      {
        // Asked of native code on each read, not derived from Size here.
        bool __ret = Module1.oue(m_na);
        GC.KeepAlive(this);
        return __ret;
      }
    }
    
    // public
    public unsafe SizeT Size
    {
      get
      {
        SizeT __ret = (SizeT) Module1.oud(m_na);
        GC.KeepAlive(this);
        return __ret;
      }
    }
    
    // public
    public unsafe SizeT Reserve
    {
      set
      {
        SizeT _value = value;
        // Write-only: the requested capacity goes to native code. Capacity reads the result back.
        Module1.ouc(m_na, _value.Value);
        GC.KeepAlive(this);
      }
    }
    
    // public
    public unsafe SizeT Capacity
    {
      get
      {
        SizeT __ret = (SizeT) Module1.oub(m_na);
        GC.KeepAlive(this);
        return __ret;
      }
    }
    
    // public
    public unsafe void ShrinkToFit()
    {
      Module1.otx(m_na);
      GC.KeepAlive(this);
    }
    
    // public
    public unsafe void Clear()
    {
      Module1.oty(m_na);
      GC.KeepAlive(this);
    }
    
    // public
    public unsafe void PushBack(MbMatrix3D v)
    {
      NativeBlock40Part65* _this = m_na;
      global::MbMatrix3D* _v = v.NPtr;
      Module1.oua(_this, _v);
      GC.KeepAlive(this);
    }
    
    public void Add(MbMatrix3D v)
    {
      // Lets collection initializers append through PushBack.
      PushBack(v);
    }
    
    // public
    public unsafe void PopBack()
    {
      Module1.otz(m_na);
      GC.KeepAlive(this);
    }
    
    // public
    public unsafe SizeT Upper()
    {
      SizeT __ret = (SizeT) Module1.oug(m_na);
      GC.KeepAlive(this);
      return __ret;
    }
    
    /// <summary>
    /// The getter and the setter both go through Module1.ouf, using separate overloads for reading
    /// and writing.
    /// </summary>
    public unsafe ushort Delta
    {
      get
      {
        ushort __ret = Module1.ouf(m_na);
        GC.KeepAlive(this);
        return __ret;
      }
      set
      {
        Module1.ouf(m_na, value);
        GC.KeepAlive(this);
      }
    }
    
    // public
    public unsafe void InsertInd(SizeT index, MbMatrix3D v)
    {
      NativeBlock40Part65* _this = m_na;
      global::MbMatrix3D* _v = v.NPtr;
      SizeT _index = index;
      // Module1.ovv takes the index before the element, the reverse of this method's parameter
      // order.
      Module1.ovv(_this, _index.Value, _v);
      GC.KeepAlive(this);
    }
    
    // public
    public unsafe void RemoveInd(SizeT index)
    {
      SizeT _index = index;
      Module1.ovw(m_na, _index.Value);
      GC.KeepAlive(this);
    }
    
    // public
    public unsafe void RemoveInd(SizeT firstIndex, SizeT lastIndex)
    {
      SizeT _lastIndex = lastIndex;
      SizeT _firstIndex = firstIndex;
      // The range bounds are passed as first then last, to the two-index overload of Module1.ovw.
      Module1.ovw(m_na, _firstIndex.Value, _lastIndex.Value);
      GC.KeepAlive(this);
    }
    
    // public
    [return: MarshalAs(UnmanagedType.U1)]
    public unsafe bool FillZero(SizeT fillCount, SizeT startIndex)
    {
      NativeBlock40Part65* _this = m_na;
      SizeT _startIndex = startIndex;
      SizeT _fillCount = fillCount;
      // The count is passed before the start index, in the same order as the parameters. The
      // native bool result is returned unchanged.
      bool __ret = Module1.ovx(_this, _fillCount.Value, _startIndex.Value);
      GC.KeepAlive(this);
      return __ret;
    }
    
    // Do not copy this function when creating new
    // wrappers for big classes, but customize manually
    [HandleProcessCorruptedStateExceptions]    // .NET 4 specific
    protected void Dispose([MarshalAs(UnmanagedType.U1)] bool _NET_DISPOSE_NATIVE_OBJECT)
    {
      if (_NET_DISPOSE_NATIVE_OBJECT)
      {
        _NET_RELEASE_IMPL();
      }
      else
      {
        _NET_DESTRUCTOR_IMPL();
      }
    }
    
    private void _NET_RELEASE_IMPL()
    {
      // Disposal and finalization go through the same routine, so the bool passed to Dispose
      // changes nothing.
      _NET_DESTRUCTOR_IMPL();
    }
    
    public void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }
    
    /// <summary>
    /// Walks the array by a ulong index and rereads Size on every step, so elements added or
    /// removed during the walk change where it stops.
    /// </summary>
    public sealed class Enumerator : IEnumerator<MbMatrix3D>
    {
      private MbMatrix3D_SArray m_a;
      
      private MbMatrix3D m_item;
      
      private bool m_resetState;
      
      private ulong m_index;
      
      // internal
      internal unsafe Enumerator(MbMatrix3D_SArray a)
      {
        m_a = a;
        // Begins as an empty, non-owning wrapper. Current repoints it each time rather than
        // creating new objects.
        m_item = new MbMatrix3D(null, false);
        Reset();
      }
      
      // public
      [return: MarshalAs(UnmanagedType.U1)]
      public unsafe bool MoveNext()
      {
        ulong currentIndex;
        SizeT actualSize = m_a.Size;
        currentIndex = m_index;
        // An index already at or past the end stops at once. For an empty array, the first call
        // returns false and reset state stays set.
        if (currentIndex >= actualSize.Value)
        {
          return false;
        }
        // The first call after Reset or construction does not advance, so element 0 is visited.
        // Example with Size 3: the calls return true at 0, 1 and 2, then the index moves to 3 and
        // the result is false.
        if (m_resetState)
        {
          m_resetState = false;
        }
        else
        {
          m_index = (currentIndex + 1);
        }
        SizeT lastActualSize = m_a.Size;
        // The result is checked against a fresh read of Size, taken after the index has advanced.
        return m_index < lastActualSize.Value;
      }
      
      // public
      public void MoveTo(SizeT index)
      {
        SizeT newIndex;
        SizeT indexValue;
        SizeT actualSize = m_a.Size;
        indexValue = index;
        // Rejects indices at or past Size with IndexOutOfRangeException. For example, MoveTo(3) on
        // a 3-element array throws.
        if (indexValue.Value >= actualSize.Value)
        {
          throw new System.IndexOutOfRangeException();
        }
        newIndex = index;
        m_index = newIndex.Value;
        // Clears reset state, so Current reads the chosen index at once and the next MoveNext
        // moves to index + 1.
        m_resetState = false;
      }
      
      // public
      public void Reset()
      {
        // Sets the index back to 0. The reset flag makes the next MoveNext stay on 0 rather than
        // advance.
        m_resetState = true;
        m_index = ((ulong) (0));
      }
      
      // public
      public unsafe MbMatrix3D Current
      {
        get
        {
          MbMatrix3D item = m_item;
          global::MbMatrix3D* itemPtr;
          ulong index = m_index;
          // Module1.ovy is given the array pointer and the current index. No bounds check is made
          // here, so reading Current before MoveNext, or after it returned false, still passes
          // that index to native code.
          itemPtr = Module1.ovy(m_a.MbMatrix3D_SArrayNRef(), index);
          // Borrowed, not owned: the element stays part of the array, and the shared wrapper must
          // never free it.
          item.ReplaceNPtr(itemPtr, false, false);
          GC.KeepAlive(this);
          // Returns the same shared object every time. A value kept across iterations changes with
          // the next read of Current unless the caller copies it.
          return m_item;
        }
      }
      
      object System.Collections.IEnumerator.Current
      {
        get
        {
          // The non-generic Current boxes nothing extra and returns the same shared wrapper as the
          // typed property.
          return Current;
        }
      }
      
      // Do not copy this function when creating new
      // wrappers for big classes, but customize manually
      [HandleProcessCorruptedStateExceptions]    // .NET 4 specific
      protected void Dispose([MarshalAs(UnmanagedType.U1)] bool _NET_DISPOSE_NATIVE_OBJECT)
      {
      }
      
      public void Dispose()
      {
        // The protected overload is empty, so this only suppresses finalization. The array is not
        // released by the enumerator.
        Dispose(true);
        GC.SuppressFinalize(this);
      }
    }
  }
}
